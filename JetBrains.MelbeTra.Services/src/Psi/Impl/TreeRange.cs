/*
 * Represents a run of sibling nodes bounded by First and Last, with an empty range encoded as null
 * bounds. Build trims whitespace nodes from both ends, and BuildByTextRange first narrows a node
 * range to the part that lies inside a text range, then trims through Build. StatementsRange and
 * TopLevelDeclarationsRange wrap a TreeRange and return the siblings within it that are statements
 * or declarations.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl
{
	public struct TreeRange
	{
		public readonly ITreeNode First;
		public readonly ITreeNode Last;

		public TreeRange(ITreeNode first, ITreeNode last)
		{
			First = first;
			Last = last;
		}

		public bool IsEmpty
		{
			get
			{
				// Only First is tested; Build and BuildByTextRange always null both bounds
				// together.
				return First == null;
			}
		}

		public static TreeRange Build(ITreeNode first, ITreeNode last)
		{
			if (first == null || last == null)
				return new TreeRange(null, null);
			// Trimming stops when the bounds meet, so [ws, a, ws] becomes (a, a).
			while (first is IWhitespaceNode && first != last)
				first = first.NextSibling;
			while (last is IWhitespaceNode && last != first)
				last = last.PrevSibling;
			// A range made only of whitespace collapses to the empty range.
			if (first == last && first is IWhitespaceNode)
				return new TreeRange(null, null);
			return new TreeRange(first, last);
		}

		public static TreeRange BuildByTextRange(TreeRange nodes, TextRange textRange)
		{
			ITreeNode first = nodes.First;
			ITreeNode last = nodes.Last;
			if (first == null || last == null)
				return new TreeRange(null, null);
			while (first != last)
			{
				TextRange firstRange = first.GetRange();
				// Nodes ending at or before the text start are skipped. A non-whitespace node that
				// starts before the text start yet reaches into it straddles the boundary, and the
				// result is empty: with text range 10..20, an identifier at 8..12 gives empty,
				// while whitespace at 8..12 is kept and later trimmed by Build.
				if (firstRange.EndOffset <= textRange.StartOffset)
				{
					first = first.NextSibling;
					continue;
				}
				if (firstRange.StartOffset < textRange.StartOffset && !(first is IWhitespaceNode))
					return new TreeRange(null, null);
				break;
			}

			while (last != first)
			{
				TextRange lastRange = last.GetRange();
				// Mirror of the leading loop: nodes starting at or after the text end are dropped,
				// and a non-whitespace node crossing the end yields empty.
				if (lastRange.StartOffset >= textRange.EndOffset)
				{
					last = last.PrevSibling;
					continue;
				}
				if (lastRange.EndOffset > textRange.EndOffset && !(last is IWhitespaceNode))
					return new TreeRange(null, null);
				break;
			}

			// A single remaining node must lie entirely inside the text range.
			if (first == last)
			{
				if (!first.GetRange().ContainedIn(textRange))
					return new TreeRange(null, null);
			}

			return TreeRange.Build(first, last);
		}
	}

	public class StatementsRange : IStatementsRange
	{
		private TreeRange myTreeRange;

		public StatementsRange(TreeRange treeRange)
		{
			myTreeRange = treeRange;
		}

		public TreeRange TreeRange
		{
			get { return myTreeRange; }
		}

		public IStatement[] Statements
		{
			get
			{
				// Walks the siblings from First up to and including Last, keeping only statements;
				// a null First gives an empty array.
				ITreeNode cur = myTreeRange.First;
				if (cur == null)
					return new IStatement[0];
				System.Collections.ArrayList statements = new System.Collections.ArrayList();
				do
				{
					IStatement statement = cur as IStatement;
					if (statement != null)
						statements.Add(statement);
					cur = cur.NextSibling;
				} while (cur != null && cur != myTreeRange.Last.NextSibling);
				return (IStatement[]) statements.ToArray(typeof (IStatement));
			}
		}
	}

	public class TopLevelDeclarationsRange : ITopLevelDeclarationsRange
	{
		private TreeRange myTreeRange;

		public TopLevelDeclarationsRange(TreeRange treeRange)
		{
			myTreeRange = treeRange;
		}

		public TreeRange TreeRange
		{
			get { return myTreeRange; }
		}

		public IDeclaration[] Declarations
		{
			get
			{
				// Same walk as Statements, keeping only declarations.
				ITreeNode cur = myTreeRange.First;
				if (cur == null)
					return new IDeclaration[0];
				System.Collections.ArrayList declarations = new System.Collections.ArrayList();
				do
				{
					IDeclaration declaration = cur as IDeclaration;
					if (declaration != null)
						declarations.Add(declaration);
					cur = cur.NextSibling;
				} while (cur != null && cur != myTreeRange.Last.NextSibling);
				return (IDeclaration[]) declarations.ToArray(typeof (IDeclaration));
			}
		}
	}

}
