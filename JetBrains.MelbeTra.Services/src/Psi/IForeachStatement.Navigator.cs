/*
 * Maps a foreach statement's body, collection or iteration variable back to the statement. The
 * body sits directly under the statement. The collection and the variable sit inside the foreach
 * header, which the statement holds in the CSHARP_CONDITIONAL_AND_EXPRESSION role. A wrong parent
 * type or role at any hop returns null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class ForeachStatementNavigator
	{
		private ForeachStatementNavigator()
		{
		}

		public static IForeachStatement GetByBody(IStatement param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// One hop: the statement must hold the given statement as its body.
			if (el.parent is ForeachStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_BODY) return null;
				else el = el.parent;
			else return null;

			return (IForeachStatement)el;
		}

		public static IForeachStatement GetByCollection(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// Two hops: the header, where the collection has its own role, then the statement that
			// owns the header.
			if (el.parent is ForeachHeaderStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION) return null;
				else el = el.parent;
			else return null;

			if (el.parent is ForeachStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION) return null;
				else el = el.parent;
			else return null;

			return (IForeachStatement)el;
		}

		public static IForeachStatement GetByIteratorDeclaration(IForeachVariableDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// The variable must hold the header's CSHARP_ARGLIST_OR_DECL_QUOTE role, which keeps
			// it apart from the collection before the same climb to the statement.
			if (el.parent is ForeachHeaderStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return null;
				else el = el.parent;
			else return null;

			if (el.parent is ForeachStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION) return null;
				else el = el.parent;
			else return null;

			return (IForeachStatement)el;
		}
	}
}
