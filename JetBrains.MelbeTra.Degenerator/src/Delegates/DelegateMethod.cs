/*
 * Turns an anonymous method expression into the source text of a named method. The constructor
 * builds a unique name from a shared counter, resolves the delegate type that the expression
 * converts to, and writes one declaration string from that type's return type, a parameter list
 * and the body; GetText returns it. Callers may pass the body text or let it be taken from the
 * expression, and may ask for a static method.
 */
using System;
using System.Text;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.Delegates
{
    public class DelegateMethod
    {
        /// <summary>
        /// Shared by all instances and incremented on each construction, so names keep rising
        /// across every DelegateMethod made; nothing here resets it.
        /// </summary>
        private static int myNumber = 1;
        private readonly string myNamePrefix = "_";
        private readonly string myNamePostfix = "Delegate";
        private readonly string myParameterPrefix = "delegateParameter";

        private string myName;
        private string myText;
        private IDelegate myType;
        private bool isNeedStatic;

        public string Name
        {
            get
            {
                return myName;
            }
        }
        
        public IDelegate Type
        {
            get
            {
                return myType;
            }
        }

        public DelegateMethod(IAnonymousMethodExpression expression, string contextName)
            : this(expression, expression.Body.GetText(), contextName,false)
        { }

        public DelegateMethod(IAnonymousMethodExpression expression, string body, string contextName)
            : this(expression, body, contextName,false)
        { }

        public DelegateMethod(IAnonymousMethodExpression expression, string contextName, bool needStatic)
            : this(expression , expression.Body.GetText() , contextName , needStatic)
        { }

        public DelegateMethod(IAnonymousMethodExpression expression, string body, string contextName, bool needStatic)
        {
            // With context name Foo, the first method gets the name _FooDelegate1 and the next one
            // _FooDelegate2, whatever their context names.
            myName = myNamePrefix + contextName + myNamePostfix + myNumber;
            myNumber++;
            this.isNeedStatic = needStatic;
            // The delegate type must be resolved before the text is built, because ConstructText
            // and SignatureToString read the return type and parameters from myType.
            myType = GetDelegateType(expression);
            myText = ConstructText(expression, body);
        }

        private string ConstructText(IAnonymousMethodExpression expression, string body)
        {
            StringBuilder builder = new StringBuilder();

            // The two branches differ only in the static modifier; for return type T, no
            // parameters and body { return x; } the result is "public T _FooDelegate1 () { return
            // x; }".
            if (!isNeedStatic)
            {
                builder.AppendFormat("public {0} {1} {2} {3}",
                                     TypeToString(myType.ReturnType),
                    myName,
                    SignatureToString(expression),
                    body);
            }
            else
            {
                builder.AppendFormat("public static {0} {1} {2} {3}",
                                     TypeToString(myType.ReturnType),
                    myName,
                    SignatureToString(expression),
                    body);
            }

            return builder.ToString();
        }


        /// <summary>
        /// Uses the parameter list written in the expression when there is one, otherwise generates
        /// one from the delegate type's parameters.
        /// </summary>
        private string SignatureToString(IAnonymousMethodExpression expression)
        {

            IAnonymousMethodExpressionNode node = expression.ToTreeNode() as IAnonymousMethodExpressionNode;
            // An anonymous method written without a parameter list has no signature node, so
            // parameters are named delegateParameter0, delegateParameter1 and so on.
            if (node.SignatureNode == null)
            {
                System.Text.StringBuilder builder = new StringBuilder();
                builder.Append("(");

                IParameter[] parameters = myType.Parameters;     
                int i=0;
                // All but the last parameter get a trailing comma and space; i is declared outside
                // the loop so the last parameter can be written after it. Types A and B give "(A
                // delegateParameter0, B delegateParameter1)".
                for ( i = 0; i < parameters.Length - 1; i++)
                    builder.AppendFormat("{0} {1}{2}, ", TypeToString(parameters[i].Type), myParameterPrefix, i);           
                // With no parameters the loop does not run and this step is skipped, leaving "()".
                if(parameters.Length!=0)
                    builder.AppendFormat("{0} {1}{2}", TypeToString(parameters[i].Type), myParameterPrefix, i);
                builder.Append(")");
                return builder.ToString();
            }
            else
            {
                return node.SignatureNode.GetText();
            }
        }

        private bool HasSameSignature(IDelegate type, IAnonymousMethodExpression declaration)
        {
            IParameter[] typeParameters = type.Parameters;
            IParameterDeclaration[] methodParameters = declaration.ParameterDeclarations;

            if (typeParameters.Length != methodParameters.Length)
                return false;

            for (int i = 0; i < typeParameters.Length; i++)
            {
                IParameter parameter = methodParameters[i].DeclaredElement as IParameter;

                if (!parameter.Type.Equals(typeParameters[i].Type))
                    return false; 
            }

            return true;
        }

        /// <summary>
        /// Takes the type the expression is implicitly converted to; only a declared type whose
        /// type element is a delegate is accepted.
        /// </summary>
        private IDelegate GetDelegateType(IAnonymousMethodExpression expression)
        {
            IType type = expression.GetImplicitlyConvertedTo();
            if (type is IDeclaredType)
            {
                ITypeElement typeElement = ((IDeclaredType)type).GetTypeElement();
                if (typeElement is IDelegate)
                    return (IDelegate)typeElement;
            }
            // LogCriticalException prints and then throws, so a failed lookup ends the constructor
            // with an exception.
            ExceptionLogger.Instance.LogCriticalException(new Exception("Cannot find appropriate delegate type..."));
            return null;
        }

        private string TypeToString(IType type)
        {
            return type.GetLongPresentableName();
        }

        /// <summary>
        /// Returns the text built once in the constructor.
        /// </summary>
        public string GetText()
        {
            return myText;
        }
        
    }
}
