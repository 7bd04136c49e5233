/*
 * Offers a C# context action that rewrites a conditional ?: expression into an if/else statement
 * when the ternary is the value of a return, a local variable initializer, an assignment, a throw
 * or a yield return. The action is available only when the caret is on the '?' or ':' part of a
 * fully parsed ternary and some case accepts it. Execution finds the ternary again, takes the
 * first case that accepts it, and lets that case replace or extend the enclosing statement before
 * formatting the result. Parentheses and casts around the ternary are collected into a decorator
 * chain, so each case looks past them to the statement and re-applies the casts to both branches.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
	[CSharpContextAction]
	public class TernaryToIfAction : OneItemContextActionBase
	{
		public TernaryToIfAction(ICSharpContextActionDataProvider provider) : base(provider)
		{
		}

		/// <summary>
		/// CheckCases checks these in this order and runs the first one whose IsAvailable returns
		/// true, so an earlier case wins when several could match.
		/// </summary>
		private static readonly ICase[] ourCases = new ICase[]
			{
				new ReturnCase(),
				new VariableDeclarationCase(),
				new AssignmentCase(),
				new ThrowCase(),
				new YieldReturnCase()
			};
		
		/// <summary>
		/// Returns null when the selected element is not a conditional ternary, which
		/// IsAvailableInternal treats as unavailable.
		/// </summary>
		private IConditionalTernaryExpression FindConditionalTernaryExpression()
		{
			return GetSelectedElement(typeof(IConditionalTernaryExpression)) as IConditionalTernaryExpression;
		}

		/// <summary>
		/// Strips parentheses to any depth, e.g. ((a)) yields a, so the condition and branches go
		/// into the if template without redundant brackets.
		/// </summary>
		private static IExpression DeParenthize(IExpression expression)
		{
			if (expression is IParenthesizedExpression)
				return DeParenthize(((IParenthesizedExpression) expression).Expression);
			else
				return expression;
		}

		protected override bool IsAvailableInternal()
		{
			IConditionalTernaryExpression conditionalTernaryExpression = FindConditionalTernaryExpression();
			if (conditionalTernaryExpression == null)
				return false;
			
			// The tree-node view exposes the '?' and ':' tokens and the operand nodes, which the
			// expression interface does not.
			IConditionalTernaryExpressionNode conditionalTernaryExpressionNode = (IConditionalTernaryExpressionNode) conditionalTernaryExpression;

			//checking against non-parsed but parsable elements
			if (conditionalTernaryExpressionNode.Question == null || conditionalTernaryExpressionNode.Colon == null ||
			    conditionalTernaryExpressionNode.ConditionOperandNode == null ||
			    conditionalTernaryExpressionNode.ThenResultNode == null ||
			    conditionalTernaryExpressionNode.ElseResultNode == null)
				return false;

			// The two ranges below cover the gap from the end of the condition to the start of the
			// then-branch (around '?') and from the end of the then-branch to the start of the
			// else-branch (around ':'). For a ? b : c starting at offset 0, the first range is 1
			// to 4 and the second is 5 to 8.
			int condTextStart = conditionalTernaryExpressionNode.ConditionOperandNode == null
			                    	?
			                    		conditionalTernaryExpressionNode.GetTreeStartOffset()
			                    	: conditionalTernaryExpressionNode.ConditionOperandNode.GetTreeTextRange().EndOffset;
			int condTextEnd = conditionalTernaryExpressionNode.ThenResultNode == null
			                  ? conditionalTernaryExpressionNode.Colon.GetTreeTextRange().EndOffset
			                  : conditionalTernaryExpressionNode.ThenResultNode.GetTreeStartOffset();
			int trueTextStart =
				conditionalTernaryExpressionNode.ThenResultNode == null
					? conditionalTernaryExpressionNode.Question.GetTreeTextRange().EndOffset
					: conditionalTernaryExpressionNode.ThenResultNode.GetTreeTextRange().EndOffset;
			int falseTextEnd =
				conditionalTernaryExpressionNode.ElseResultNode == null
					? conditionalTernaryExpressionNode.GetTreeTextRange().EndOffset
					: conditionalTernaryExpressionNode.ElseResultNode.GetTreeStartOffset();

			TextRange text1 = new TextRange(condTextStart, condTextEnd);
			if (!text1.Contains(TreeOffset))
			{
				// The ':' gap is tried only when the caret misses the '?' gap.
				TextRange text2 = new TextRange(trueTextStart, falseTextEnd);
				if (!text2.Contains(TreeOffset))
					return false;
			}

			// A well-placed caret is not enough on its own: the ternary must also sit where one of
			// the cases can rewrite it.
			return CheckCases(conditionalTernaryExpression) != null;
		}

		protected override void ExecuteInternal()
		{
			// Relies on IsAvailableInternal having succeeded, so a ternary and a matching case are
			// assumed to exist here.
			IConditionalTernaryExpression conditionalTernaryExpression = FindConditionalTernaryExpression();
			ICase @case = CheckCases(conditionalTernaryExpression);
			// The decorator is rebuilt here rather than reused from CheckCases, and the case
			// returns the statement it inserted, which is then reformatted.
			IStatement statement = @case.Do(conditionalTernaryExpression, BuildDecorator(conditionalTernaryExpression));

			FormatWithDefaultProfile(statement);
		}

		public override string Text
		{
			get
			{
				return "Convert to if-statement";
			}
		}
		
		/// <summary>
		/// Builds a fresh decorator for each case, so every case sees the statement behind any
		/// parentheses or casts; returns null when no case applies.
		/// </summary>
		private static ICase CheckCases(IConditionalTernaryExpression expression)
		{
			foreach (ICase @case in ourCases)
			{
				if (@case.IsAvailable(expression, BuildDecorator(expression)))
					return @case;
			}
			return null;
		}

		#region Decorator

		/// <summary>
		/// These are prototype instances. Supports either returns the instance itself (parentheses)
		/// or a new cast decorator that carries the cast's type, so these shared instances are
		/// never altered.
		/// </summary>
		private static readonly IDecorator[] ourDecorators = new IDecorator[] {new ParenthsDecorator(), new CastExpressionDecorator()};

		/// <summary>
		/// Walks outward from the ternary through its containing expressions while each one is
		/// parenthesized or a cast, recording one decorator per wrapper from inner to outer.
		/// expression2 ends as the outermost wrapper, or as the ternary itself when there is none.
		/// For return (int)(c ? x : y); the list is parentheses then a cast to int, and the
		/// outermost wrapper is the cast expression.
		/// </summary>
		private static IDecorator BuildDecorator(IExpression rootExpression)
		{
			ArrayList decoratorsList = new ArrayList();
			IExpression expression1 = rootExpression;
			IExpression expression2 = rootExpression;

			bool flag = true;
			while (flag)
			{
				flag = false;
				expression2 = expression1;
				// When the containing expression is neither parenthesized nor a cast, no decorator
				// matches, flag stays false and the loop ends with expression2 one level below it.
				expression1 = expression1.GetContainingExpression();
				foreach (IDecorator decorator in ourDecorators)
				{
					IDecorator decorator2 = decorator.Supports(expression1);
					if (decorator2 != null)
					{
						decoratorsList.Add(decorator2);
						flag = true;
						break;
					}
				}
			}

			return new DecoratorsChain((IDecorator[]) decoratorsList.ToArray(typeof (IDecorator)), expression2, rootExpression);
		}

		/// <summary>
		/// Supports returns a decorator for the given expression or null, GetDecoratedExpression
		/// maps the inner expression to its wrapper, and Decorate re-applies the wrapper to a
		/// branch value.
		/// </summary>
		private interface IDecorator
		{
			IDecorator Supports(IExpression expression);
			IExpression GetDecoratedExpression(IExpression expression);
			IExpression Decorate(IExpression expr);
		}

		private class ParenthsDecorator : IDecorator
		{
			public IDecorator Supports(IExpression expression)
			{
				if (!(expression is IParenthesizedExpression))
					return null;

				return this;
			}

			public IExpression GetDecoratedExpression(IExpression expression)
			{
				return ParenthesizedExpressionNavigator.GetByExpression(expression);
			}

			/// <summary>
			/// Parentheses are dropped from the branches; only casts are re-applied.
			/// </summary>
			public IExpression Decorate(IExpression expr)
			{
				return expr;
			}
		}

		private class CastExpressionDecorator : IDecorator
		{
			private IType myCastType = null;

			public CastExpressionDecorator(IType castType)
			{
				myCastType = castType;
			}

			public CastExpressionDecorator()
			{
			}

			public IDecorator Supports(IExpression expression)
			{
				if (!(expression is ICastExpression))
					return null;

				// Captures the cast's type so that Decorate can wrap each branch in the same cast.
				return new CastExpressionDecorator(expression.Type());
			}

			public IExpression GetDecoratedExpression(IExpression expression)
			{
				return CastExpressionNavigator.GetByOp(expression);
			}

			public IExpression Decorate(IExpression expr)
			{
				ICSharpElementFactory csElementFactory = expr.GetManager().ElementFactory;
				// With myCastType int and branch x, this produces (int)x.
				return csElementFactory.CreateExpression("($0)$1", myCastType, expr);
			}
		}

		/// <summary>
		/// Combines the collected decorators: GetDecoratedExpression jumps straight from the
		/// ternary to its outermost wrapper, and Decorate applies every wrapper from inner to
		/// outer.
		/// </summary>
		private class DecoratorsChain : IDecorator
		{
			private IDecorator[] myDecorators;
			private IExpression myDecoratedExpression;
			private IExpression myRootExpression;

			public DecoratorsChain(IDecorator[] decorators, IExpression decoratedExpression, IExpression rootExpression)
			{
				myDecorators = decorators;
				myDecoratedExpression = decoratedExpression;
				myRootExpression = rootExpression;
			}

			public IDecorator Supports(IExpression expression)
			{
				// Single-wrapper decorators are found through Supports, while this chain is built
				// directly by BuildDecorator.
				throw new ArgumentException("This methos cann't be called");
			}

			public IExpression GetDecoratedExpression(IExpression expression)
			{
				// Valid only for the ternary this chain was built from.
				Logger.Assert(expression == myRootExpression);
				return myDecoratedExpression;
			}

			public IExpression Decorate(IExpression expr)
			{
				// Inner wrappers are applied first, so with parentheses followed by a cast to int,
				// branch x becomes (int)x.
				foreach (IDecorator decorator in myDecorators)
				{
					expr = decorator.Decorate(expr);
				}
				return expr;
			}
		}

		#endregion
		#region Cases

		/// <summary>
		/// IsAvailable tests whether the statement around the decorated ternary has the shape this
		/// case handles. Do performs the rewrite and returns the new statement, and it is called
		/// only after IsAvailable has returned true.
		/// </summary>
		private interface ICase
		{
			bool IsAvailable(IConditionalTernaryExpression expression, IDecorator decorator);
			IStatement Do(IConditionalTernaryExpression expression, IDecorator decorator);
		}

		private class ReturnCase : ICase
		{
			public bool IsAvailable(IConditionalTernaryExpression expression, IDecorator decorator)
			{
				IExpression decoratedExpression = decorator.GetDecoratedExpression(expression);
				return ReturnStatementNavigator.GetByValue(decoratedExpression) != null;
			}

			public IStatement Do(IConditionalTernaryExpression expr, IDecorator decorator)
			{
				IExpression decoratedExpression = decorator.GetDecoratedExpression(expr);
				IReturnStatement returnStatement = ReturnStatementNavigator.GetByValue(decoratedExpression);
				// For return c ? x : y; this yields if(c) return x; else return y; in place of the
				// return statement.
				return returnStatement.ReplaceBy(expr.GetManager().ElementFactory.CreateStatement("if($0) return $1; else return $2;", 
					DeParenthize(expr.ConditionOperand),
					decorator.Decorate(DeParenthize(expr.ThenResult)), 
					decorator.Decorate(DeParenthize(expr.ElseResult))));
			}
		}

		private class VariableDeclarationCase : ICase
		{
			/// <summary>
			/// Requires the decorated ternary to be a local variable's initializer and that
			/// declaration's statement to sit directly in a block, because Do inserts a new
			/// statement after it.
			/// </summary>
			public bool IsAvailable(IConditionalTernaryExpression expression, IDecorator decorator)
			{
				IExpression decoratedExpression = decorator.GetDecoratedExpression(expression);
				ILocalVariableDeclaration localVariableDecl =
					LocalVariableDeclarationNavigator.GetByInitial(ExpressionInitializerNavigator.GetByValue(decoratedExpression));
				return ((object) localVariableDecl != null) &&
				       (BlockNavigator.GetByStatement(
				       	DeclarationStatementNavigator.GetByVariableDeclaration(localVariableDecl)) != null);
			}

			public IStatement Do(IConditionalTernaryExpression expr, IDecorator decorator)
			{
				IExpression decoratedExpression = decorator.GetDecoratedExpression(expr);
				ILocalVariableDeclaration localVariableDecl =
					LocalVariableDeclarationNavigator.GetByInitial(ExpressionInitializerNavigator.GetByValue(decoratedExpression));

				IDeclarationStatement declStatement = DeclarationStatementNavigator.GetByVariableDeclaration(localVariableDecl);
				// The if statement is built before the initializer is cleared because its
				// condition and branches come from the ternary inside that initializer. For int v
				// = c ? x : y; the declaration becomes int v; followed by if(c) v=x; else v=y;.
				IStatement stmt = expr.GetManager().ElementFactory.CreateStatement("if($0) $1=$2; else $1=$3;", DeParenthize(expr.ConditionOperand), localVariableDecl,
				                                                                 decorator.Decorate(DeParenthize(expr.ThenResult)), decorator.Decorate(DeParenthize(expr.ElseResult)));
				localVariableDecl.SetInitial(null);
				return BlockNavigator.GetByStatement(declStatement).AddStatementAfter(stmt, declStatement);
			}
		}

		private class AssignmentCase : ICase
		{
			/// <summary>
			/// Requires the decorated ternary to be the right side of an assignment, the assignment
			/// to form a whole expression statement inside a block, and a target to be present.
			/// </summary>
			public bool IsAvailable(IConditionalTernaryExpression expression, IDecorator decorator)
			{
				IExpression decoratedExpression = decorator.GetDecoratedExpression(expression);
				IAssignmentExpression assignment = AssignmentExpressionNavigator.GetBySource(decoratedExpression);
				if (assignment == null)
					return false;

				if (ExpressionStatementNavigator.GetByExpression(assignment) == null ||
				    BlockNavigator.GetByStatement((IStatement)
				                                  ExpressionStatementNavigator.GetByExpression(assignment)) == null)
					return false;
				return assignment.Dest != null;
			}

			public IStatement Do(IConditionalTernaryExpression expr, IDecorator decorator)
			{
				IExpression decoratedExpression = decorator.GetDecoratedExpression(expr);
				IAssignmentExpression assignment = AssignmentExpressionNavigator.GetBySource(decoratedExpression);
				IExpressionStatement expStatement = ExpressionStatementNavigator.GetByExpression(assignment);
				// $4 is the assignment's operator text, so compound operators are kept: s += c ? x
				// : y; becomes if(c) s += x; else s += y;.
				return expStatement.ReplaceBy(expr.GetManager().ElementFactory.CreateStatement("if($0) $1 $4 $2; else $1 $4 $3;", DeParenthize(expr.ConditionOperand), DeParenthize(assignment.Dest),
					decorator.Decorate(DeParenthize(expr.ThenResult)), decorator.Decorate(DeParenthize(expr.ElseResult)), ((IAssignmentExpressionNode) assignment.ToTreeNode()).Operator.GetText()));
			}
		}

		private class ThrowCase : ICase
		{
			public bool IsAvailable(IConditionalTernaryExpression expression, IDecorator decorator)
			{
				IExpression decoratedExpression = decorator.GetDecoratedExpression(expression);
				return ThrowStatementNavigator.GetByException(decoratedExpression) != null;
			}

			public IStatement Do(IConditionalTernaryExpression expr, IDecorator decorator)
			{
				IExpression decoratedExpression = decorator.GetDecoratedExpression(expr);
				IThrowStatement throwStatement = ThrowStatementNavigator.GetByException(decoratedExpression);
				// throw c ? e1 : e2; becomes if(c) throw e1; else throw e2;.
				return throwStatement.ReplaceBy(expr.GetManager().ElementFactory.CreateStatement("if($0) throw $1; else throw $2;",
					DeParenthize(expr.ConditionOperand),
					decorator.Decorate(DeParenthize(expr.ThenResult)), 
					decorator.Decorate(DeParenthize(expr.ElseResult))));
			}
		}

		private class YieldReturnCase : ICase
		{
			public bool IsAvailable(IConditionalTernaryExpression expression, IDecorator decorator)
			{
				IExpression decoratedExpression = decorator.GetDecoratedExpression(expression);
				return YieldStatementNavigator.GetByExpression(decoratedExpression) != null;
			}

			public IStatement Do(IConditionalTernaryExpression expr, IDecorator decorator)
			{
				IExpression decoratedExpression = decorator.GetDecoratedExpression(expr);
				IYieldStatement yieldStatement = YieldStatementNavigator.GetByExpression(decoratedExpression);
				// yield return c ? x : y; becomes if(c) yield return x; else yield return y;.
				return yieldStatement.ReplaceBy(expr.GetManager().ElementFactory.CreateStatement("if($0) yield return $1; else yield return $2;",
					DeParenthize(expr.ConditionOperand),
					decorator.Decorate(DeParenthize(expr.ThenResult)),
					decorator.Decorate(DeParenthize(expr.ElseResult))));
			}
		}

		#endregion
	}
}
