/*
 * Helpers over expression and statement trees: recognising an assignment of a literal to a Name
 * member of a field, inserting a statement before another even when the anchor has no enclosing
 * block, and finding the innermost statement under which a group of expressions is all covered.
 */
using System;

namespace JetBrains.MelbeTra.Psi {
	using JetBrains.MelbeTra.Util;

	public sealed class ExpressionUtil {
		private ExpressionUtil() { }

		public static IDeclaredElement GetComponentElementFromNameAssignment(IAssignmentExpression assignmentExpression) {
			var reference = assignmentExpression.Dest as IReferenceExpression;
			// Matches x.Name = literal and returns what x resolves to when that is a field; any
			// other shape, or a qualifier resolving to something other than a field, gives null.
			if (reference == null || reference.Reference == null || reference.Reference.GetName() != "Name")
				return null;
			var source = assignmentExpression.Source as ILiteralExpression;
			if (source == null)
				return null;
			var reference1 = reference.QualifierExpression as IReferenceExpression;
			if (reference1 != null) {
				var field = reference1.Reference.Resolve() as IField;
				return field;
			}
			return null;
		}

		public static IStatement InsertStatementBefore(IStatement statement, IStatement anchor) {
			Logger.Assert(statement != null, "statement != null");
			Logger.Assert(anchor != null, "anchor != null");
			IBlock block = BlockNavigator.GetByStatement(anchor);
			if (block != null)
				return ((_IBlock) block).AddStatementBefore(statement, anchor);
			// With no enclosing block, a new block holding statement then anchor is built and
			// replaces the anchor.
			block = anchor.GetManager().ElementFactory.CreateEmptyBlock();
			// Replacing the anchor yields new tree nodes, so the inserted statement is tagged with
			// persistent data under a fresh key and found again in the new block by that tag.
			Key RETURN_STATEMENT_KEY = new Key("RETURN_STATEMENT_KEY");
			IStatement returnStatement = block.AddStatementAfter(statement, null);
			returnStatement.PutPersistentData(RETURN_STATEMENT_KEY, new object());
			((_IBlock) block).AddStatementAfter(anchor, returnStatement);
			IBlock newBlock = (IBlock) anchor.ReplaceBy(block);
			foreach (IStatement newStatement in newBlock.Statements) {
				if (newStatement.GetPersistentData(RETURN_STATEMENT_KEY) != null)
					return newStatement;
			}
			return null;
		}

		/// <summary>
		/// Starts from the earliest statement, by start offset, that contains any of the
		/// expressions, then climbs outward until the statement, or else its enclosing block,
		/// contains every expression, and returns that statement. Expressions outside any statement
		/// are ignored; the result is null when none remain or no ancestor qualifies.
		/// </summary>
		public static IStatement GetStatementToBeVisibleFromAll(IExpression[] expressions) {
			Logger.Assert(expressions != null, "expressions != null");
			IStatement parent = null;
			foreach (IExpression expression in expressions) {
				IStatement curStatement = expression.GetContainingStatement();
				if (curStatement == null)
					continue;
				if (parent == null || curStatement.ToTreeNode().GetStartOffset() < parent.ToTreeNode().GetStartOffset())
					parent = curStatement;
			}
			if (parent == null)
				return null;
			IBlock ancestorBlock;
			do {
				bool containsParent = true;
				foreach (IExpression expression_ in expressions) {
					if (!parent.ToTreeNode().Contains(expression_.ToTreeNode())) {
						containsParent = false;
						break;
					}
				}
				ancestorBlock = BlockNavigator.GetByStatement(parent);
				// When the statement sits in a block, coverage of every expression by that block
				// is enough to accept it.
				if (ancestorBlock != null) {
					if (!containsParent) {
						containsParent = true;
						foreach (IExpression blockExpression in expressions) {
							if (!ancestorBlock.ToTreeNode().Contains(blockExpression.ToTreeNode())) {
								containsParent = false;
								break;
							}
						}
					}
					if (containsParent)
						return parent;
				} else if (containsParent)
					return parent;
				parent = parent.GetContainingStatement();
			} while (parent != null);
			return null;
		}
	}
}
