/*
 * Retypes a method declaration's parameters through RegularParameterChange and then, when a return
 * type was given, its return type as well.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
    public class MethodDeclarationChange : RegularParameterChange<IMethodDeclaration>
    {
        private readonly IType myReturnType;
        public MethodDeclarationChange(IMethodDeclaration element, IType returnType ,IType[] parameters) : base(element, element.ParameterDeclarations , parameters)
        {
            this.myReturnType = returnType;
        }

        public override void Do()
        {
            base.Do();

            // Null leaves the return type untouched, just as a null entry in the parameter types
            // leaves that parameter untouched in the base class.
            if (myReturnType != null)
            {
                Element.SetReturnType(myReturnType);
            }
        }
    }
}
