/*
 * Maps a part of an if statement back to the statement. Condition, then-branch and else-branch
 * each sit directly under the statement, and each lookup requires its own role. Passing a
 * then-branch to the else lookup therefore returns null, even with the right parent.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class IfStatementNavigator
	{
		private IfStatementNavigator()
		{
		}

		public static IIfStatement GetByCondition(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is IfStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION) return null;
				else el = el.parent;
			else return null;

			return (IIfStatement)el;
		}

		/// <summary>
		/// In an else if chain the nested if statement is the else child, so this returns the outer
		/// statement for it.
		/// </summary>
		public static IIfStatement GetByElse(IStatement param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is IfStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ELSE) return null;
				else el = el.parent;
			else return null;

			return (IIfStatement)el;
		}

		/// <summary>
		/// One hop, in the CSHARP_THEN role, which marks the statement run when the condition
		/// holds.
		/// </summary>
		public static IIfStatement GetByThen(IStatement param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is IfStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_THEN) return null;
				else el = el.parent;
			else return null;

			return (IIfStatement)el;
		}
	}
}
