/*
 * Collects the declarations that would clash if a type took its new name. The constructor captures
 * the solution, the type and the name. Each SearchConflicts call clears and refills the list that
 * NonResolveableConflicts copies out, and FixResolveableConflicts does nothing. A nested type is
 * checked only against its containing type's members and other nested types. Any other type is
 * looked up by its qualified name in the solution-wide declarations cache.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;

namespace MelbeTra
{
	/// <summary>
	/// Finds what already holds the new name of a renamed type: a member or nested type of its
	/// containing type, or a type or namespace of that qualified name in the solution.
	/// </summary>
	public class TypeRenameConflictSearcher : IConflictSearcher
	{
		public TypeRenameConflictSearcher(AtomicRename rename, RenameRefactoring renameRefactoring)
		{
			mySolution = renameRefactoring.Solution;
			myType = (ITypeElement)rename.DeclaredElement;
			myNewName = rename.NewName;
		}

		#region IConflictSearcher Members

		public IConflict[] NonResolveableConflicts
		{
			get
			{
				return (IConflict[])myConflicts.ToArray(typeof(IConflict));
			}
		}

		public void FixResolveableConflicts()
		{
		}

		public void SearchConflicts()
		{
			myConflicts.Clear();
			ITypeElement containingType = myType.GetContainingType();
			if (containingType != null)
			{
				foreach (ITypeMember member in containingType.GetMembers(myNewName))
					myConflicts.Add(new ConflictWithDeclaredElement(member));
				foreach (ITypeElement nestedType in containingType.NestedTypes)
				{
					// Skipping the type itself means that renaming it to its current name finds
					// nothing in this list.
					if (nestedType != myType && nestedType.ShortName == myNewName)
						myConflicts.Add(new ConflictWithDeclaredElement(nestedType));
				}
				return;
			}

			INamespace ns = myType.GetContainingNamespace();
			// Example: in namespace A.B the name C is looked up as 'A.B.C'; in the global
			// namespace, whose qualified name is empty, it is just 'C'.
			string newQualifiedName = (ns == null || ns.QualifiedName.Length == 0) ? myNewName : ns.QualifiedName + "." + myNewName;
			IDeclarationsCache cache = myType.GetManager().GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(mySolution, true));
			IDeclaredElementInfo info = cache[newQualifiedName];
			if (info != null)
				myConflicts.Add(new ConflictWithDeclaredElement(info.GetDeclaredElement()));
		}

		#endregion

		#region Member data
		ISolution mySolution;
		ITypeElement myType;
		string myNewName;
		ArrayList myConflicts = new ArrayList();
		#endregion
	}
}
