/*
 * Retypes the parameters of a delegate declaration, and optionally its return type, reusing the
 * index-paired parameter logic of RegularParameterChange on the declaration's own parameter list.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
    class DelegateDeclarationChange : RegularParameterChange<IDelegateDeclaration>
    {
        private readonly IType myReturnType;
        public DelegateDeclarationChange(IDelegateDeclaration parent, IType returnType, IType[] parameterTypes)
            : base(parent, parent.ParameterDeclarations, parameterTypes)
        {
            this.myReturnType = returnType;
        }

        public override void Do()
        {            
            // Parameter types are applied first by the base class.
            base.Do();

            // A null return type leaves the declared return type as it is.
            if (myReturnType != null)
            {
                Element.SetReturnType(myReturnType);
            }
        }
    }
}
