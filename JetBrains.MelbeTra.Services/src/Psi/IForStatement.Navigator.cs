/*
 * Maps a part of a for statement back to the statement: its body, condition, initializer
 * declaration, initializer expression or iterator expression. Body and condition sit directly
 * under the statement, each in its own role. Initializer parts sit under a for-initializer and
 * iterator expressions under a for-iterator, so those lookups climb through the intermediate node.
 * Every step checks the parent's type and the child's role, and a failure returns null.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class ForStatementNavigator
	{
		private ForStatementNavigator()
		{
		}

		public static IForStatement GetByBody(IStatement param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// The body role tells the loop body apart from the other children of the statement, so
			// passing the condition here yields null.
			if (el.parent is ForStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_BODY) return null;
				else el = el.parent;
			else return null;

			return (IForStatement)el;
		}

		public static IForStatement GetByCondition(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is ForStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ATTRIBUTE_OR_E_D) return null;
				else el = el.parent;
			else return null;

			return (IForStatement)el;
		}

		/// <summary>
		/// Three hops: the multiple local variable declaration group, the for-initializer, then the
		/// for statement. A local declared inside the loop body has a different parent chain and
		/// yields null.
		/// </summary>
		public static IForStatement GetByInitializerDeclaration(ILocalVariableDeclaration param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			if (el.parent is MultipleLocalVariableDeclarationStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_COMMA_LIST) return null;
				else el = el.parent;
			else return null;

			if (el.parent is ForInitializerStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION) return null;
				else el = el.parent;
			else return null;

			if (el.parent is ForStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION) return null;
				else el = el.parent;
			else return null;

			return (IForStatement)el;
		}

		public static IForStatement GetByInitializerExpression(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// An initializer expression such as i = 0 sits inside the for-initializer, not
			// directly under the statement, so it takes two hops.
			if (el.parent is ForInitializerStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return null;
				else el = el.parent;
			else return null;

			if (el.parent is ForStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION) return null;
				else el = el.parent;
			else return null;

			return (IForStatement)el;
		}

		public static IForStatement GetByIteratorExpression(IExpression param)
		{
			if (param == null)
				return null;

			CompositeElement el = (CompositeElement)param;

			// An iterator expression such as i++ sits in the for-iterator node, which the
			// statement holds in the CSHARP_ITERATOR_OR_PARAMS role.
			if (el.parent is ForIteratorStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE) return null;
				else el = el.parent;
			else return null;

			if (el.parent is ForStatementStub)
				if (el.parent.GetChildRole(el) != ChildRole.CSHARP_ITERATOR_OR_PARAMS) return null;
				else el = el.parent;
			else return null;

			return (IForStatement)el;
		}
	}
}
