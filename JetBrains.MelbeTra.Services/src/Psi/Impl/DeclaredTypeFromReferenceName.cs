/*
 * Resolves a type from a name written in code by resolving that name's reference, and caches the
 * outcome, including a failed one. Type arguments written after the name become a substitution
 * over the resolved type's type parameters. The qualified name comes from the resolved element, or
 * falls back to the short name. The short name is shown unless aliases in the containing file make
 * it ambiguous.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl
{
	///<summary>Represents a declared type specified by IReferenceName, the name has
	///its own context from where it is initialized.</summary>
	internal class DeclaredTypeFromReferenceName : DeclaredTypeBase
	{
		/// <summary>
		/// A sentinel that marks a reference already tried and found unresolvable, so the cache
		/// field is no longer null and resolution is not repeated.
		/// </summary>
		private static object ourNullTypeElement = new object();

		internal DeclaredTypeFromReferenceName(IReferenceName referenceName)
		{
			Logger.Assert(referenceName != null, "DeclaredType(IReferenceName) critical error : referenceName == null");

			myReferenceName = referenceName;
			myManager = referenceName.GetManager();
		}

		public override ITypeElement GetTypeElement()
		{
			if(myTypeElement == null)
			{
				if(myReferenceName != null)
					myTypeElement = myReferenceName.Reference.Resolve() as ITypeElement;

				if(myTypeElement == null)
					myTypeElement = ourNullTypeElement;
			}
			
			// The cast turns the sentinel into null, so callers see an unresolved type as null.
			return myTypeElement as ITypeElement;
		}

		/// <summary>
		/// The type arguments written after the name, for the type parameters of the type it names.
		/// </summary>
		public override ISubstitution GetSubstitution()
		{
			ITypeElement element = GetTypeElement();
			// Pairs the resolved type's parameters with the written arguments by position. For
			// List<int>, T maps to int. An unresolved name or a name with no argument list gives
			// the empty substitution.
			Tree.TypeArgumentList arguments = Tree.TypeArgumentList.Of((Tree.CompositeElement) myReferenceName);
			if (element == null || arguments == null)
				return Substitution.EMPTY;
			ITypeUsageNode[] usages = arguments.TypeArguments;
			IType[] types = new IType[usages.Length];
			for (int i = 0; i < usages.Length; i++)
				types[i] = TypeFactory.CreateType(usages[i]);
			return new Substitution(element.TypeParameters, types);
		}

		public override string GetFullQualifiedName()
		{
			// The name is computed once; whatever is stored first, even the fallback, is returned
			// from then on.
			if(myFullQualifiedName == null)
			{
				ITypeElement element = GetTypeElement();
				if(element != null)
					myFullQualifiedName = element.QualifiedName;
			}

			if(myFullQualifiedName == null)
				myFullQualifiedName = myReferenceName.ShortName;

			return myFullQualifiedName;
		}
		
		public override string PresentableName
		{
			get
			{
				// If the short name has more than one possible alias in its file, the short text
				// alone is ambiguous, so the base presentation is used instead.
				IFile file = myReferenceName.Reference.GetAccessContext().GetAccessContainingFile();
				string text = myReferenceName.ShortName;

				if(file != null)
				{
					string[] allPossible = AliasUtil.GetAllPossibleAliases(new string[]{text}, file);

					if(allPossible.Length > 1)
					{
						return base.PresentableName;
					}
				}
				
				return text;
			}
		}

		private IReferenceName myReferenceName;
		private object myTypeElement;
	}
}
