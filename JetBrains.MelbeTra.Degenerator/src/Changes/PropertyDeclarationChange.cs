/*
 * Changes the declared type of a property to a type stored at construction; nothing is edited
 * until Do runs.
 */
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
    class PropertyDeclarationChange : Change<IPropertyDeclaration>
    {
        private readonly IType myNewType;
        public PropertyDeclarationChange(IPropertyDeclaration element,IType newType) : base(element)
        {
            this.myNewType = newType;
        }
        
        public override void Do()
        {
            this.Element.SetType(myNewType);
        }        
    }
}
