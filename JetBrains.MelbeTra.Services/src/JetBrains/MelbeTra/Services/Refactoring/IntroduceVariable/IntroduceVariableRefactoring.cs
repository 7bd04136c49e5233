/*
 * Extracts a chosen expression into a new local variable or constant declaration. The constructor
 * requires the expression to sit inside a statement and collects matching occurrences within its
 * scope. The caller then sets Type and Name, and optionally ReplaceUsages and IntroduceConstant,
 * before calling Execute. Execute builds the declaration, replaces the usages with a reference to
 * the new name, inserts the declaration before a statement visible from every usage, and moves the
 * caret after it. GetUsages decides whether only the original expression or every found occurrence
 * is affected, and that choice also drives the conflict search and
 * ShouldCreateSeparateDeclaration.
 */
using System;
using System.Collections;

using EnvDTE;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;

namespace JetBrains.MelbeTra.Services.Refactoring.IntroduceVariable
{
	public class IntroduceVariableRefactoring
	{
		private IExpression myExpression;
		private bool myReplaceUsages;
		/// <summary>
		/// Starts as an empty array rather than null, so it stays non-null when FindUsages finds no
		/// scope node.
		/// </summary>
		private IExpression [] myUsages = new IExpression [] { };
		private bool myIntroduceConstant;
		private IType myType;
		private string myName;

		public bool CanIntroduceConstant
		{
			get { return myExpression.IsCompileTimeConstant(); }
		}

		public bool IntroduceConstant
		{
			get { return myIntroduceConstant; }
			set
			{
				// Setting true is asserted only for compile-time constant expressions; setting
				// false is always accepted.
				Logger.Assert(!value || CanIntroduceConstant);
				myIntroduceConstant = value;
			}
		}

		public bool ReplaceUsages
		{
			set { myReplaceUsages = value; }
			get { return myReplaceUsages; }
		}

		public IExpression [] Usages
		{
			get { return myUsages; }
		}

		public IType Type
		{
			get { return myType; }
			set { myType = value; }
		}

		public string Name
		{
			get { return myName; }
			set
			{
				// An invalid identifier throws before assignment, so Name keeps its previous
				// value.
				if (!LexingService.IsCSharpIdentifier(value))
					throw new InvalidNameException();

				myName = value;
			}
		}

		public IExpression Expression
		{
			get { return myExpression; }
		}
		
		public IntroduceVariableRefactoring(IExpression expression)
		{
		    if (expression.GetContainingStatement() == null)
		    {
				throw new ExpressionMustBePartOfAStatementException();
		    }

			PsiUtil.CheckExpression(expression);

		    myExpression = expression;
		    myIntroduceConstant = false;

			FindUsages();

			// ReplaceUsages is still false at this point, so GetUsages yields just the original
			// expression.
			IExpression[] usages = GetUsages();
		    if (usages == null || usages.Length == 0)
		    {
		        throw new NoReadUsagesFoundException();
		    }
		}

		/// <summary>
		/// Returns false only when the expression is the whole of an expression statement and is
		/// the single usage. In that case the declaration replaces that statement instead of being
		/// added beside code that keeps it.
		/// </summary>
		private bool ShouldCreateSeparateDeclaration()
		{
			IStatement containingStatement = myExpression.GetContainingStatement();
			IExpressionStatement expressionStatement = containingStatement as IExpressionStatement;
			IExpression[] usages = GetUsages();
			return expressionStatement == null || !expressionStatement.Expression.Equals(myExpression) ||
				!(usages.Length == 1);
		}

		private IExpression[] GetUsages()
		{
			// With ReplaceUsages off, only the original expression is replaced; otherwise every
			// occurrence FindUsages collected.
			return ReplaceUsages ? myUsages : new IExpression[] {myExpression};
		}

		private IConflictSearcher CreateConflictSearcher()
		{
			return CreateConflictSearcher(myName);
		}

		private IConflictSearcher CreateConflictSearcher(string name)
		{
			if (ShouldCreateSeparateDeclaration())
			{
				// With a separate declaration, conflicts are checked at the statement the
				// declaration will precede; otherwise at the expression's own statement.
				IStatement statement = ExpressionUtil.GetStatementToBeVisibleFromAll(GetUsages());
				return new IntroduceVariableConflictSearcher(statement, GetUsages(), name);
			}
			else
			{
				IStatement statement = myExpression.GetContainingStatement();
				return new IntroduceVariableConflictSearcher(statement, GetUsages(), name);
			}
		}

		public IConflictSearcher GetConflictSearcher()
		{
			return CreateConflictSearcher();
		}

		public void Execute()
		{
			// Does nothing until both Type and a non-empty Name have been set.
			if (myType == null || myName == null || myName.Length == 0)
				return;

			Logger.Assert(!(myType is UnknownType), "Type is unknown type");
			
			IStatement containingStatement = myExpression.GetContainingStatement();
			// Tags the original statement with persistent data so it can still be found after the
			// edits below rebuild the tree; the non-separate branch uses the tag to remove it.
			Key key = new Key("ORIGINAL_STATEMENT");
			containingStatement.PutPersistentData(key, new object());
			
			IExpression[] usages = GetUsages();
			

			IExpression expression = myExpression;
			
			// Unwraps one level of parentheses so the initializer is not written as "= (expr)".
			IParenthesizedExpression parenthesizedExpression = expression as IParenthesizedExpression;
			if (parenthesizedExpression != null)
				expression = parenthesizedExpression.Expression;

			IElementFactory factory = myExpression.GetManager().ElementFactory;
			// Placeholders $0, $1 and $2 receive the type, the name and the initializer. With
			// IntroduceConstant set, the statement is prefixed with "const ".
			IStatement statement = factory.CreateStatement((myIntroduceConstant ? "const ": "") + "$0 $1 = $2;", myType, myName, expression);

			// The decision and the conflict search run before any usage is replaced, while
			// myExpression is still attached to its original statement.
			bool separateDeclaration = ShouldCreateSeparateDeclaration();
			IConflictSearcher conflictSearcher = CreateConflictSearcher();
			conflictSearcher.SearchConflicts();

			// inserting statement
			IStatement visibleFromAll = ExpressionUtil.GetStatementToBeVisibleFromAll(usages);

			// One reference expression is passed to ReplaceBy for every usage.
			IExpression referenceToReplace = myExpression.GetManager().ElementFactory.CreateReferenceExpression(myName);
			
			foreach (IExpression usage in usages)
			{
				IStatement usageStatement = usage.GetContainingStatement();
				IExpressionStatement expressionStatement = usageStatement as IExpressionStatement;
				// A usage that forms a whole expression statement inside a block is not replaced.
				// That statement is removed after the declaration is inserted.
				if (expressionStatement != null && expressionStatement.Expression.Equals(myExpression))
				{
					IBlock oldBlock = BlockNavigator.GetByStatement(expressionStatement);
					if (oldBlock != null)
						continue; // then just remove it
				}

				// replacing occurences with reference
				usage.ReplaceBy(referenceToReplace);
			}


			IStatement inserted = ExpressionUtil.InsertStatementBefore(statement, visibleFromAll);

			// remove old statement
			containingStatement = myExpression.GetContainingStatement();
			IExpressionStatement oldExprStatement = containingStatement as IExpressionStatement;

			if (oldExprStatement != null && oldExprStatement.Expression.Equals(myExpression))
			{
				IBlock oldBlock = BlockNavigator.GetByStatement(oldExprStatement);
				if (oldBlock != null)
					oldBlock.RemoveStatement(oldExprStatement);
			}

			if (!separateDeclaration)
			{
				TipsManager tipsManager = TipsManager.Instance;
				if (tipsManager != null)
					tipsManager.FeatureIsUsed("IntroduceVariable.PutExpressionValue");

				// Finds the tagged original statement in the inserted declaration's block and
				// removes only the first match.
				IBlock block = BlockNavigator.GetByStatement(inserted);
				foreach (IStatement st in block.Statements)
				{
					if (st.GetPersistentData(key) != null)
					{
						block.RemoveStatement(st);
						break;
					}
				}
			}


			// Resolvable conflicts are fixed only after every edit, so the fixes see the final
			// tree.
			conflictSearcher.FixResolveableConflicts();

			Logger.Assert(inserted.IsValid());

			// open editor
			IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(inserted.GetContainingFile().ProjectItem);
			Logger.Assert(document != null);
			
			IEditor editor = Shell.Shell.Instance.EditorManager.OpenEditor(document);
			if (editor != null)
			{
				// Places the caret at the end offset of the inserted declaration.
				editor.CaretModel.MoveToOffset(inserted.ToTreeNode().GetRange().EndOffset);
			}
		}


		public static bool IsAvailable(JetBrains.MelbeTra.Editor.IEditor editor)
		{
			IExpression expression = ExpressionNavigator.GetExpression(editor);
			// Mirrors the constructor's precondition that the expression lies inside a statement.
			return expression != null && expression.GetContainingStatement() != null;
		}

		public static IExpression GetExpression(JetBrains.MelbeTra.Editor.IEditor editor)
		{
			return ExpressionNavigator.GetExpression(editor);
		}

		private void FindUsages()
		{
			// Occurrences are searched only inside the node returned by CodeInsightUtil.GetScope;
			// without that node, myUsages keeps its previous value.
			ITreeNode containingNode = CodeInsightUtil.GetScope(myExpression).ToTreeNode();
			if (containingNode != null)
			{
				ArrayList arrayList = new ArrayList();
				foreach(IExpression expression in CodeInsightUtil.FindOccurences(myExpression, containingNode))
					arrayList.Add(expression);
				myUsages = (IExpression[]) arrayList.ToArray(typeof(IExpression));
			}
		}
	}
}
