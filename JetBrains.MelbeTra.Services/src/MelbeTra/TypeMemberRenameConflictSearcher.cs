using System.Collections;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	/// <summary>
	/// Finds what already holds the new name of a renamed member in its containing type: a nested
	/// type, a member of another kind, or a method with the same parameter types (methods that
	/// differ in their parameters overload each other).
	/// </summary>
	public class TypeMemberRenameConflictSearcher : IConflictSearcher
	{
		public TypeMemberRenameConflictSearcher(AtomicRename rename, RenameRefactoring renameRefactoring)
		{
			myMember = (ITypeMember)rename.DeclaredElement;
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
			ITypeElement containingType = myMember.GetContainingType();
			if (containingType == null)
				return;

			foreach (ITypeMember member in containingType.GetMembers(myNewName))
			{
				if (member == myMember)
					continue;
				if (member is IMethod && myMember is IMethod && !SameParameterTypes((IMethod)member, (IMethod)myMember))
					continue;
				myConflicts.Add(new ConflictWithDeclaredElement(member));
			}
			foreach (ITypeElement nestedType in containingType.NestedTypes)
			{
				if (nestedType.ShortName == myNewName)
					myConflicts.Add(new ConflictWithDeclaredElement(nestedType));
			}
		}

		#endregion

		private static bool SameParameterTypes(IMethod method1, IMethod method2)
		{
			IParameter[] parameters1 = method1.Parameters;
			IParameter[] parameters2 = method2.Parameters;
			if (parameters1.Length != parameters2.Length)
				return false;
			for (int i = 0; i < parameters1.Length; i++)
			{
				if (parameters1[i].Type.PresentableName != parameters2[i].Type.PresentableName)
					return false;
			}
			return true;
		}

		#region Member data
		ITypeMember myMember;
		string myNewName;
		ArrayList myConflicts = new ArrayList();
		#endregion
	}
}
