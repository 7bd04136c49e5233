/*
 * Sets the declared type of a variable declaration, generic over the kind of declaration so that
 * callers keep a typed Element.
 */
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
    public class VariableDeclarationTypeChange<T> : Change<T> where T : IVariableDeclaration
    {
        private readonly IType myNewType;
        public VariableDeclarationTypeChange(T element,IType newType) : base(element)
        {
            this.myNewType = newType;
        }
        
        public override void Do()
        {
            Element.SetType(myNewType);
        }        
    }
}
