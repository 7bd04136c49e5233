/*
 * Computes a hash and a statement count for a run of statements so that fragments that differ only
 * in local names or in parameterizable expressions hash alike. Initialize walks every statement of
 * a fragment, and AppendNextStatement extends the fragment by one statement and folds only that
 * statement into the running hash. ProcessNode shares myLocals across statements, so a local
 * declared earlier is recognized in later ones. Initialize must run before AppendNextStatement,
 * which reads the fragment it stored.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Psi;

namespace DupCodeSearch
{
	public class HashCodeCalculator
	{
		private CodeFragment myCodeFragment;
		private int myHashCode;
		private int myComplexity;
		/// <summary>
		/// Locals declared inside the fragment, in the order they were walked; a reference hashes
		/// as its position here, so renamed locals still match.
		/// </summary>
		private ArrayList myLocals;

		public void Initialize(IStatement[] statements, int startIndex)
		{
			Initialize(new CodeFragment (statements, startIndex, 1));
		}

		public void Initialize(CodeFragment fragment)
		{
			myCodeFragment = fragment;
			myHashCode = 0;
			myComplexity = 0;
			// A fresh list keeps local indices from a previous fragment from leaking into this
			// one.
			myLocals = new ArrayList();
			foreach (IStatement statement in fragment)
			{
				ProcessNode(statement.ToTreeNode());
			}
		}

		public bool AppendNextStatement()
		{
			if (!myCodeFragment.HasNextStatement())
				return false;
			// Because AddToHashCode is a running fold, hashing just the new last statement gives
			// the same result as rehashing the whole fragment.
			myCodeFragment = myCodeFragment.AppendNextStatement();
			ProcessNode (myCodeFragment.LastStatement.ToTreeNode());
			return true;
		}

		public CodeFragment CodeFragment
		{
			get
			{
				return myCodeFragment;
			}
		}

		public int HashCode
		{
			get
			{
				return myHashCode;
			}
		}

		public int Complexity
		{
			get
			{
				return myComplexity;
			}
		}

		private void ProcessNode(ITreeNode node)
		{
			if (node.ToElement() is IStatement)
				++myComplexity;
			IExpression expr = node.ToElement() as IExpression;
			// Such an expression counts as the constant 777 and its subtree is skipped, so
			// fragments differing in these expressions hash equally.
			if (expr != null && Util.CanExpressionBeParameter (expr, myLocals))
			{
				AddToHashCode (777);
				return;
			}
			else if (node is IIdentifierNode)
			{
				// A name being declared counts as 888 whatever its text.
				if (node.Parent is ILocalVariableDeclarationNode)
				{
					AddToHashCode (888);
					return;
				}
				else
				{
					AddToHashCode (node.GetText().GetHashCode());
					return;
				}
			}
			else if (node is ITokenNode)
			{
				AddToHashCode (((ITokenNode) node).GetTokenType());
				return;
			}
			else
			{
				IElement element = node.ToElement();
				if (element is IDeclarationStatement)
				{
					IDeclarationStatement decl = (IDeclarationStatement) element;
					foreach (ILocalVariableDeclaration lvd in decl.VariableDeclarations)
					{
						// There is no return here, so the child loop below still hashes the
						// declaration's tokens and initializers.
						myLocals.Add (((IDeclaration)lvd).DeclaredElement);
					}
				}
				else if (element is IReferenceExpression)
				{
					IReferenceExpression expr2 = (IReferenceExpression) element;
					if (expr2.QualifierExpression == null)
					{
						IDeclaredElement de = expr2.Reference.Resolve();
						int index = myLocals.IndexOf (de);
						if (index >= 0)
						{
							// For example, a reference to the first declared local adds 0 and one
							// to the second adds 1.
							AddToHashCode (index);
							return;
						}
					}
				}

				for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
				{
					// Skipping these keeps formatting and comments from affecting the hash.
					if (child is IWhitespaceNode || child is ICommentNode)
						continue;
					ProcessNode (child);
				}
			}
		}

		private void AddToHashCode(int value)
		{
			// Starting from 0, adding 3 then 5 gives 3 and then 3*29+5=92; overflow wraps unless
			// the build enables checked arithmetic.
			myHashCode *= 29;
			myHashCode += value;
		}
	}
}
