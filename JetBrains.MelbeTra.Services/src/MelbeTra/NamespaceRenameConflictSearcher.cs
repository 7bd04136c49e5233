/*
 * Finds clashes when a namespace gets a new qualified name. SearchConflicts looks the new name up
 * in the solution-wide declarations cache. A free name gives no conflict, and a name held by a
 * non-namespace element gives one conflict. A name held by another namespace sends both namespaces
 * into a recursive comparison of their members by short name. Conflicts collect in a list that
 * NonResolveableConflicts copies out. FixResolveableConflicts does nothing, so every conflict
 * found is non-resolvable.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;

namespace MelbeTra
{
	public class NamespaceRenameConflictSearcher : IConflictSearcher
	{
		public NamespaceRenameConflictSearcher(AtomicRename rename, RenameRefactoring renameRefactoring)
		{
			mySolution = renameRefactoring.Solution;
			// myNamespace must be set before GetNewQualifiedName runs, because that method reads
			// its qualified and short names.
			myNamespace = (INamespace)rename.DeclaredElement;
			myNewQualifiedName = this.GetNewQualifiedName( rename );
		}

		/// <summary>
		/// Takes the complete new qualified name as given, with no joining to the old qualifier.
		/// </summary>
		public NamespaceRenameConflictSearcher(string newQualifiedName, INamespace ns)
		{
			myNewQualifiedName = newQualifiedName;
			myNamespace = ns;
			mySolution = myNamespace.GetManager().Solution;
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
			IDeclarationsCache cache = myNamespace.GetManager().GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(mySolution, true));

			IDeclaredElementInfo info = cache[myNewQualifiedName];

			if (info != null)
			{
				// An existing type or other element with the full new name blocks the rename as a
				// whole, so the search stops there.
				if (info.GetSymbolType() != DeclaredElementType.NAMESPACE)
				{
					myConflicts.Add(new ConflictWithDeclaredElement(info.GetDeclaredElement()));
					return;
				}

				INamespace ns = (INamespace)info.GetDeclaredElement();
				SearchConflictsInNamespaces(myNamespace, ns);
			}
		}

		#endregion

		/// <summary>
		/// Pairs every nested element of ns2 with every nested element of ns1 that has the same
		/// short name. Two namespaces with the same name are compared again one level down, because
		/// merging namespaces is not a clash in itself. Any other same-named pair, such as a type
		/// against a type or a type against a namespace, records ns2's element, which is the one
		/// already living under the target name.
		/// </summary>
		private void SearchConflictsInNamespaces(INamespace ns1, INamespace ns2)
		{	
			IDeclarationsCache cache = ns1.GetManager().GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(mySolution, true));

			IDeclaredElementInfo[] infos = ns1.GetNestedElements(cache);
			IDeclaredElementInfo[] infos2 = ns2.GetNestedElements(cache);

			foreach(IDeclaredElementInfo info2 in infos2)
			{
				foreach (IDeclaredElementInfo info1 in infos)
				{					
					if (info1.ShortName.Equals(info2.ShortName))
					{

						if (info1.GetSymbolType() == DeclaredElementType.NAMESPACE && 
							info2.GetSymbolType() == DeclaredElementType.NAMESPACE)
						{
							SearchConflictsInNamespaces((INamespace)info1.GetDeclaredElement(),
								(INamespace)info2.GetDeclaredElement());
						}
						else
						{
							myConflicts.Add(new ConflictWithDeclaredElement(info2.GetDeclaredElement()));
						}
					}
				}
			}
		}

		#region Member data
		string myNewQualifiedName;
		ISolution mySolution;
		INamespace myNamespace;
		ArrayList myConflicts = new ArrayList();
		#endregion

		/// <summary>
		/// Swaps the last segment of the old qualified name for the new short name. For example,
		/// "A.B.C" with short name "C" leaves the qualifier "A.B.", which is trimmed to "A.B", so a
		/// new name "D" gives "A.B.D". For a top-level "A" the qualifier is empty, so the result is
		/// just "D".
		/// </summary>
		private string GetNewQualifiedName(AtomicRename atomicRename)
		{
			string qualifierName = 
				myNamespace.QualifiedName.Substring(0, myNamespace.QualifiedName.Length-myNamespace.ShortName.Length);
			
			if (qualifierName.EndsWith("."))
			{
				// strip last '.'
				qualifierName = qualifierName.Substring(0, qualifierName.Length-1);
			}

			if (qualifierName.Length == 0)
			{
				return atomicRename.NewName;
			}

			return qualifierName + "." + atomicRename.NewName;
		}
	}
}
