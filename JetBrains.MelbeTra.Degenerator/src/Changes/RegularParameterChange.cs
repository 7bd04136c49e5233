/*
 * Sets new types on a list of parameter declarations, pairing each declaration with the type at
 * the same index; derived changes pass in the parameter list of their own declaration.
 */
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
    public class RegularParameterChange<T> : Change<T> where T : ICSharpElement
    {
        private readonly IType[] myParameterTypes;
        private readonly IRegularParameterDeclaration[] myParameters;
        public RegularParameterChange(T parent, IRegularParameterDeclaration[] parameters, IType[] parameterTypes) : base(parent)
        {
            this.myParameterTypes = parameterTypes;
            myParameters = parameters;
        }
        
        public override void Do()
        {
            // The loop runs over the declarations, so the types array must be at least as long;
            // extra entries in a longer array are ignored.
            for (int i = 0; i < myParameters.Length; i++)
            {
                // A null entry keeps that parameter's current type.
                if (myParameterTypes[i] != null)
                    myParameters[i].SetType(myParameterTypes[i]);
            }
        }
    }
}
