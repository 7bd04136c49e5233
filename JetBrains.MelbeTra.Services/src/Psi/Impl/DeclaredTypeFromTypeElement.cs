/*
 * Wraps a type element that is already known, so there is nothing to resolve. The qualified name
 * and manager are taken eagerly from that element. The generic subclass adds a fixed substitution
 * and uses it in the presentable name.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Types;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class DeclaredTypeFromTypeElement : DeclaredTypeBase
	{
		internal DeclaredTypeFromTypeElement(ITypeElement declaredElement)
		{
			Logger.Assert(declaredElement != null, "Declared Element should be != null");

			myTypeElement = declaredElement;
			// Read once at construction, so the name is not looked up again later.
			myFullQualifiedName = declaredElement.QualifiedName;
			myManager = declaredElement.GetManager();
		}

		public override ITypeElement GetTypeElement()
		{
			return myTypeElement;
		}

		private ITypeElement myTypeElement;
	}

	/// <summary>
	/// A generic type with the types its type parameters stand for (IFoo&lt;int&gt;).
	/// </summary>
	internal class SubstitutedDeclaredType : DeclaredTypeFromTypeElement
	{
		private ISubstitution mySubstitution;

		internal SubstitutedDeclaredType(ITypeElement declaredElement, ISubstitution substitution) : base(declaredElement)
		{
			mySubstitution = substitution;
		}

		/// <summary>
		/// Returns the substitution given at construction unchanged.
		/// </summary>
		public override ISubstitution GetSubstitution()
		{
			return mySubstitution;
		}

		public override string PresentableName
		{
			get
			{
				// Appends each type parameter's substituted type to the base name, separated by
				// commas with no space. For a two-parameter type with K mapped to string and V
				// mapped to int, it appends "<string,int>".
				System.Text.StringBuilder builder = new System.Text.StringBuilder(base.PresentableName);
				ITypeParameter[] parameters = GetTypeElement().TypeParameters;
				for (int i = 0; i < parameters.Length; i++)
					builder.Append(i == 0 ? "<" : ",").Append(mySubstitution.Apply(TypeFactory.CreateType(parameters[i])).PresentableName);
				return builder.Append(">").ToString();
			}
		}
	}
}
