/*
 * Provides a C# context action that inverts an if statement's condition and rearranges the code
 * around it. IsAvailableInternal offers the action only when the caret is on the if keyword of an
 * if statement that sits directly in a block. ExecuteInternal first tries to rewrite the if into a
 * single new if with swapped branches. Failing that, it inserts a new if with the inverted
 * condition after the original. DoInvert and DefaultInvert then fill it from the original
 * then-branch and the statements that follow, and the originals are deleted. Conditions are
 * inverted by cloning them and rewriting the clone in place through BuildInvertedExpression.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.ControlFlow2;
using JetBrains.MelbeTra.Psi.ControlFlow2.CSharp;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
    /// <summary>
    /// The class keeps no fields of its own; both entry points find the if statement at the caret
    /// again on each call.
    /// </summary>
    [CSharpContextAction]
    public class InvertIfAction : OneItemContextActionBase
    {
        public InvertIfAction(ICSharpContextActionDataProvider provider)
            : base(provider)
        {
        }

        #region OneItemActionBase Members

        /// <summary>
        /// Returns the selected if statement, or null when there is none; IsAvailableInternal
        /// checks for null but ExecuteInternal does not.
        /// </summary>
        private IIfStatement FindIfStatement()
        {
            return (IIfStatement)GetSelectedElement(typeof(IIfStatement));
        }

        protected override bool IsAvailableInternal()
        {
            IIfStatement ifStatement = FindIfStatement();
            if (ifStatement == null)
            {
                return false;
            }

            IIfStatementNode ifStatementNode = (IIfStatementNode)ifStatement.ToTreeNode();
            // An incomplete if is rejected because the caret range below is built from the keyword
            // and parenthesis offsets.
            if (ifStatementNode.IfKeyword == null ||
                ifStatementNode.ThenNode == null ||
                ifStatementNode.LPar == null)
            {
                return false;
            }

            // The action is offered only while the caret lies between the start of the if keyword
            // and the start of the opening parenthesis, so it stays hidden while the caret is in
            // the condition or body.
            TextRange exitRange = new TextRange(ifStatementNode.IfKeyword.GetTreeStartOffset(), ifStatementNode.LPar.GetTreeStartOffset());
            if (!exitRange.Contains(TreeOffset))
            {
                return false;
            }

            // The if must be a statement of a block, because ExecuteInternal inserts and removes
            // statements through that parent block.
            if (BlockNavigator.GetByStatement(ifStatement) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an expression from a template whose $n placeholders take the matching argument; a
        /// null operand is passed as a one-space string, so its placeholder still receives an
        /// argument.
        /// </summary>
        private IExpression SafeCreateExpression(string code, params IExpression[] objects)
        {
            ArrayList list = new ArrayList();
            foreach (IExpression expr in objects)
            {
                if (expr != null)
                    list.Add(expr);
                else
                    list.Add(" ");
            }

            return PsiManager.ElementFactory.CreateExpression(code, list.ToArray());
        }

        /// <summary>
        /// Wraps e in a factory-built parenthesized expression and returns its inner operand, so
        /// the in-place ReplaceBy edits of BuildInvertedExpression act on that new tree and not on
        /// the condition inside the original if.
        /// </summary>
        private IExpression Clone(IExpression e)
        {
            IExpression result = ((IParenthesizedExpression)e.GetManager().ElementFactory.CreateExpression("($0)", e)).Expression;
            return result;
        }

        /// <summary>
        /// Inverts by replacing nodes in the tree that holds expression and returns the node now
        /// standing in its place; callers must use the return value because most branches replace
        /// expression itself.
        /// </summary>
        private IExpression BuildInvertedExpression(IExpression expression)
        {
            if (expression == null)
            {
                return null;
            }
            // Parentheses are kept and only their content is inverted in place, e.g. (a && b)
            // becomes (!a || !b).
            if (expression is IParenthesizedExpression)
            {
                IParenthesizedExpression parenthesizedExpression = (IParenthesizedExpression)expression;
                BuildInvertedExpression(parenthesizedExpression.Expression);
                return parenthesizedExpression;
            }
            // De Morgan: a && b is first rewritten as a || b, then each operand of the new node is
            // inverted, giving !a || !b; the operands are read from the new node because that is
            // the one now in the tree.
            if (expression is IConditionalAndExpression)
            {
                IConditionalAndExpression conditionalAndExpression = (IConditionalAndExpression)expression;
                IBinaryExpression replaced = (IBinaryExpression)expression.ReplaceBy(
                    SafeCreateExpression("$0 || $1", conditionalAndExpression.LeftOperand, conditionalAndExpression.RightOperand));
                BuildInvertedExpression(replaced.LeftOperand);
                BuildInvertedExpression(replaced.RightOperand);
                return replaced;
            }
            if (expression is IConditionalOrExpression)
            {
                // Mirror case: a || b becomes a && b and then !a && !b.
                IConditionalOrExpression conditionalOrExpression = (IConditionalOrExpression)expression;
                IBinaryExpression replaced = (IBinaryExpression)conditionalOrExpression.ReplaceBy(
                    SafeCreateExpression("$0 && $1", conditionalOrExpression.LeftOperand, conditionalOrExpression.RightOperand));
                BuildInvertedExpression(replaced.LeftOperand);
                BuildInvertedExpression(replaced.RightOperand);
                return replaced;
            }
            if (expression is IUnaryOperatorExpression)
            {
                IUnaryOperatorExpression unaryExpression = (IUnaryOperatorExpression)expression;
                // A logical negation is dropped, so !ready becomes ready; any other unary operator
                // such as -x falls through to the final !$0 wrapping.
                if (unaryExpression.UnaryOperatorType == UnaryOperatorType.LOGICAL_NEGATION)
                {
                    return expression.ReplaceBy(unaryExpression.Operand);
                }
            }
            else if (expression is IEqualityExpression)
            {
                // Flips the operator by its text, e.g. a == b becomes a != b; an operator not
                // listed leaves the switch and reaches the final !$0 wrapping.
                IEqualityExpression equalityExpression = (IEqualityExpression)expression;
                IEqualityExpressionNode binaryNode = (IEqualityExpressionNode)equalityExpression.ToTreeNode();
                switch (binaryNode.OperationSign.GetText())
                {
                    case "==":
                        return expression.ReplaceBy(SafeCreateExpression("$0 != $1", equalityExpression.LeftOperand, equalityExpression.RightOperand));
                    case "!=":
                        return expression.ReplaceBy(SafeCreateExpression("$0 == $1", equalityExpression.LeftOperand, equalityExpression.RightOperand));
                    case "<":
                        return expression.ReplaceBy(SafeCreateExpression("$0 >= $1", equalityExpression.LeftOperand, equalityExpression.RightOperand));
                    case "<=":
                        return expression.ReplaceBy(SafeCreateExpression("$0 > $1", equalityExpression.LeftOperand, equalityExpression.RightOperand));
                    case ">":
                        return expression.ReplaceBy(SafeCreateExpression("$0 <= $1", equalityExpression.LeftOperand, equalityExpression.RightOperand));
                    case ">=":
                        return expression.ReplaceBy(SafeCreateExpression("$0 < $1", equalityExpression.LeftOperand, equalityExpression.RightOperand));
                }
            }
            else if (expression is IRelationalExpression)
            {
                // Each comparison maps to its complement, e.g. i < n becomes i >= n and i >= n
                // becomes i < n; an unlisted sign reaches the fallback.
                IRelationalExpression equalityExpression = (IRelationalExpression)expression;
                IRelationalExpressionNode binaryNode = (IRelationalExpressionNode)equalityExpression.ToTreeNode();
                switch (binaryNode.OperationSign.GetText())
                {
                    case "<":
                        return expression.ReplaceBy(SafeCreateExpression("$0 >= $1", equalityExpression.LeftOperand, equalityExpression.RightOperand));
                    case "<=":
                        return expression.ReplaceBy(SafeCreateExpression("$0 > $1", equalityExpression.LeftOperand, equalityExpression.RightOperand));
                    case ">":
                        return expression.ReplaceBy(SafeCreateExpression("$0 <= $1", equalityExpression.LeftOperand, equalityExpression.RightOperand));
                    case ">=":
                        return expression.ReplaceBy(SafeCreateExpression("$0 < $1", equalityExpression.LeftOperand, equalityExpression.RightOperand));
                }
            }
            else if (expression is IConditionalTernaryExpression)
            {
                // The condition is left as is and both results are inverted, so c ? x : y becomes
                // c ? !x : !y, which negates the value on either path; the same node is returned.
                IConditionalTernaryExpression conditionalTernaryExpression = (IConditionalTernaryExpression) expression;
                BuildInvertedExpression(conditionalTernaryExpression.ThenResult);
                BuildInvertedExpression(conditionalTernaryExpression.ElseResult);
                return conditionalTernaryExpression;
            }
            else if (expression is ILiteralExpression)
            {
                // Only the literal texts true and false are swapped; any other literal falls
                // through to the !$0 wrapping.
                ILiteralExpression literalExpression = (ILiteralExpression)expression;
                ILiteralExpressionNode literalNode = (ILiteralExpressionNode)literalExpression.ToTreeNode();
                // These literals are replaced in the tree by their opposite, like the other cases.
                if ((literalNode.Literal.GetText()) == "true")
                    return expression.ReplaceBy(SafeCreateExpression("false"));
                else if ((literalNode.Literal.GetText()) == "false")
                    return expression.ReplaceBy(SafeCreateExpression("true"));
            }
            // Fallback for everything not handled above, e.g. a call Check() becomes !Check().
            return expression.ReplaceBy(SafeCreateExpression("!$0", expression));
        }

        /// <summary>
        /// Inverts a copy of expr, so the original if's condition stays intact until the whole
        /// statement is replaced; a null condition gives null.
        /// </summary>
        internal IExpression InvertCondition(IExpression expr)
        {
            if (expr == null)
            {
                return null;
            }
            else
            {
                return BuildInvertedExpression(Clone(expr));
            }
        }

        /// <summary>
        /// Template for the new if that ExecuteInternal inserts: the inverted condition and an
        /// empty block as the then-branch, which AddNewThan fills or SetThen replaces later.
        /// </summary>
        private IIfStatement CreateIfStatement(IExpression condition)
        {
            return (IIfStatement)PsiManager.ElementFactory.CreateStatement("if ($0) {}", condition);
        }

        private IIfStatement CreateIfStatement(IExpression condition, IStatement than, IStatement @else)
        {
            ArrayList list = new ArrayList();
            if (condition != null)
            {
                list.Add(condition);
            }
            else
            {
                list.Add("");
            }
            if (than != null)
            {
                list.Add(than);
            }
            else
            {
                list.Add("{}");
            }
            if (@else != null)
            {
                list.Add(@else);
                return (IIfStatement)PsiManager.ElementFactory.CreateStatement("if ($0) $1 else $2", list.ToArray());
            }
            else
            {
                return (IIfStatement)PsiManager.ElementFactory.CreateStatement("if ($0) $1", list.ToArray());
            }
        }

        protected override void ExecuteInternal()
        {
            IIfStatement ifStatement = FindIfStatement();
            bool hasNoElse = ifStatement.Else == null;
            if (hasNoElse)
            {
                // hasNoElse is narrowed here: it stays true only when the if has no else and one
                // of its own exits is a JUMP, BREAK or CONTINUE; otherwise it is false and the
                // branch-swapping rewrites below are tried first.
                hasNoElse = false;
                ICSharpControlFlowStatement controlFlowStatement = FindControlFlowStatement(ifStatement);
                if (controlFlowStatement != null)
                {
                    // Only exits of the if statement itself are checked; ribs that are not C# ribs
                    // are skipped.
                    foreach (IControlFlowRib exitRib in controlFlowStatement.Exits)
                    {
                        ICSharpControlFlowRib rib = exitRib as ICSharpControlFlowRib;
                        if (rib == null)
                        {
                            continue;
                        }
                        if (rib.Type == CSharpControlFlowRibType.JUMP ||
                            rib.Type == CSharpControlFlowRibType.BREAK ||
                            rib.Type == CSharpControlFlowRibType.CONTINUE)
                        {
                            hasNoElse = true;
                            break;
                        }
                    }
                }
            }

            // elseMerger is the run of statements in the same block after the if, up to the end of
            // the block's last statement; with if (a) X; Y; Z; it covers Y and Z. These are the
            // statements that get moved into or around the new if.
            IBlock parentBlock = BlockNavigator.GetByStatement(ifStatement);
            IStatementsRange oldElseMerger = parentBlock.GetAllStatementsRange();
            IStatementsRange elseMerger;
            {
                IStatement[] statements = oldElseMerger.Statements;
                // With no statements, the end of the block itself is used as the range end.
                int elseMergerEnd = (statements.Length == 0) ? parentBlock.GetTreeTextRange().EndOffset : statements[statements.Length - 1].GetTreeTextRange().EndOffset;
                elseMerger = parentBlock.GetStatementsRange(new TextRange(ifStatement.GetTreeTextRange().EndOffset, elseMergerEnd));
            }

            if (!hasNoElse)
            {
                // With an else, the if is replaced by one with the inverted condition and swapped
                // branches: if (a) X else Y becomes if (!a) Y else X.
                if(ifStatement.Else != null)
                {
                    FormatWithDefaultProfile(ifStatement.ReplaceBy(
                        CreateIfStatement(InvertCondition(ifStatement.Condition), ifStatement.Else, ifStatement.Then)));
                    return;
                }
                else
                {
                    // Without an else but with following statements, the branch-swapping rewrite
                    // is used only when none of those statements is the source of a JUMP, CONTINUE
                    // or BREAK exit of the parent block. The set lookup matches whole top-level
                    // statements, not statements nested inside them.
                    if (elseMerger != null && elseMerger.Statements.Length > 0)
                    {
                        bool hasExits = false;
                        HashSet elseMergerHashSet = new HashSet(elseMerger.Statements);
                        ICSharpControlFlowStatement controlFlowStatement = FindControlFlowStatement(parentBlock);
                        // Find exits
                        if (controlFlowStatement != null)
                        {
                            foreach (IControlFlowRib exitRib in controlFlowStatement.Exits)
                            {
                                ICSharpControlFlowRib rib = exitRib as ICSharpControlFlowRib;
                                if (rib == null)
                                {
                                    continue;
                                }

                                // If there are jump, continue, break
                                if (rib.Type == CSharpControlFlowRibType.JUMP ||
                                    rib.Type == CSharpControlFlowRibType.CONTINUE ||
                                    rib.Type == CSharpControlFlowRibType.BREAK)
                                {
                                    // check is this in else part
                                    if (elseMergerHashSet.Contains(rib.SourceElement))
                                    {
                                        hasExits = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (!hasExits)
                        {
                            // Yields if (!a) {} else X, with the following statements left where
                            // they were.
                            FormatWithDefaultProfile(ifStatement.ReplaceBy(
                                CreateIfStatement(InvertCondition(ifStatement.Condition), ifStatement.Else, ifStatement.Then)));
                            return;
                        }
                    }
                }
            }

            // General path, reached when the if has a jump exit, has nothing after it, or a
            // following statement is the source of an exit. The new if (!cond) {} goes right after
            // the original and DoInvert fills it; newIf is passed by ref because DefaultInvert may
            // replace it. The originals are removed only afterwards because DoInvert copies from
            // them.
            IIfStatement newIf = (IIfStatement)parentBlock.AddStatementAfter(CreateIfStatement(InvertCondition(ifStatement.Condition)), ifStatement);
            DoInvert(parentBlock, elseMerger, ifStatement, ref newIf);
            FormatWithDefaultProfile(newIf);
            if(elseMerger != null)
            {
                parentBlock.RemoveStatementsRange(elseMerger);
            }
            parentBlock.RemoveStatement(ifStatement);
        }

        /// <summary>
        /// Chooses a rewrite from the kind of block. In a method or accessor body, if (a) return x;
        /// Y; becomes if (!a) { Y; } return x;, and a trailing if (a) { X; } in a void method
        /// becomes if (!a) return; X;. A loop body does the same with continue; all other cases go
        /// to DefaultInvert.
        /// </summary>
        private void DoInvert(IBlock block, IStatementsRange elseRange, IIfStatement ifStatement, ref IIfStatement newIf)
        {
            if (IsFunctionBody(block))
            {
                IReturnStatement returnStatement = FindReturnStatement(ifStatement.Then);
                if (returnStatement != null)
                {
                    AddNewThan(elseRange, newIf);
                    // A bare return; is not added back, since nothing follows the new if once the
                    // following statements are removed.
                    if (returnStatement.Value != null)
                    {
                        block.AddStatementAfter(returnStatement, newIf);
                    }
                    return;
                }
                else if (elseRange == null || elseRange.Statements.Length == 0)
                {
                    // The containing member's declared element decides whether it returns void; a
                    // member that is not an IFunction, or that returns a value, falls through to
                    // DefaultInvert.
                    IFunction func = ifStatement.GetContainingTypeMemberDeclaration().DeclaredElement as IFunction;
                    if (func != null && func.ReturnType == PsiManager.Predefined.Type.Void)
                    {
                        newIf.SetThen(PsiManager.ElementFactory.CreateStatement("return;"));
                        AddAllStatementsAfter(block, ifStatement, newIf);
                        return;
                    }
                }
            }
            else if (IsLoopBody(block))
            {
                IContinueStatement continueStatement = FindContinueStatement(ifStatement.Then);
                if (continueStatement != null)
                {
                    AddNewThan(elseRange, newIf);
                    return;
                }
                else if (elseRange == null || elseRange.Statements.Length == 0)
                {
                    newIf.SetThen(PsiManager.ElementFactory.CreateStatement("continue;"));
                    AddAllStatementsAfter(block, ifStatement, newIf);
                    return;
                }
            }
            DefaultInvert(ifStatement, ref newIf, elseRange);
        }
        /// <summary>
        /// Places the original then-branch after newIf, as the statements of a block branch or as
        /// the single statement itself, so the braces are not carried over.
        /// </summary>
        private static void AddAllStatementsAfter(IBlock block, IIfStatement ifStatement, IIfStatement newIf)
        {
            if (ifStatement.Then is IBlock)
            {
                var statementsRange = (ifStatement.Then as IBlock).GetAllStatementsRange();
                block.AddStatementsRangeAfter(statementsRange, newIf);
            }
            else
            {
                block.AddStatementAfter(ifStatement.Then, newIf);
            }
        }
        /// <summary>
        /// Fallback rewrite. If the only following statement is a return in a function body or a
        /// continue in a loop body, it becomes the new then-branch and the old then-branch moves
        /// after it: if (a) { X; } return; becomes if (!a) { return; } X;. Otherwise the result is
        /// if (!a) { following } else X.
        /// </summary>
        private void DefaultInvert(IIfStatement ifStatement, ref IIfStatement newIf, IStatementsRange elseRange)
        {
            var block = BlockNavigator.GetByStatement(newIf);
            if (elseRange != null && elseRange.Statements.Length == 1)
            {
                IStatement statement = elseRange.Statements[0];
                if ((FindReturnStatement(statement) != null && IsFunctionBody(block)) ||
                    (FindContinueStatement(statement) != null && IsLoopBody(block)))
                {
                    AddNewThan(elseRange, newIf);
                    AddAllStatementsAfter(block, ifStatement, newIf);
                    return;
                }
            }
            // newIf is replaced here, and the ref parameter is updated so ExecuteInternal formats
            // the node that is actually in the tree.
            newIf = (IIfStatement)newIf.ReplaceBy(CreateIfStatement(newIf.Condition, PsiManager.ElementFactory.CreateEmptyBlock(), ifStatement.Then));
            AddNewThan(elseRange, newIf);
        }

        /// <summary>
        /// Moves the following statements into newIf's then-branch; the cast to IBlock holds
        /// because each caller's newIf has a block then-branch that is still empty at this point. A
        /// null range adds nothing.
        /// </summary>
        private void AddNewThan(IStatementsRange elseRange, IIfStatement newIf)
        {
            if (elseRange != null)
            {
                IBlock newIfBlock = (IBlock)newIf.Then;
                newIfBlock.AddStatementsRangeAfter(elseRange, (IStatement) null);
            }
        }

        /// <summary>
        /// Finds a return that is the statement itself or the only statement of a block, looking
        /// through nested single-statement blocks such as { { return; } }; a block with zero or
        /// several statements gives null.
        /// </summary>
        private IReturnStatement FindReturnStatement(IStatement statement)
        {
            if (statement == null)
            {
                return null;
            }

            if (statement is IReturnStatement)
            {
                return (IReturnStatement)statement;
            }

            if (statement is IBlock)
            {
                IBlock block = (IBlock)statement;
                if (block.Statements.Length != 1)
                {
                    return null;
                }
                return FindReturnStatement(block.Statements[0]);
            }
            return null;
        }

        /// <summary>
        /// Same search as FindReturnStatement, applied to continue.
        /// </summary>
        private IContinueStatement FindContinueStatement(IStatement statement)
        {
            if (statement == null)
            {
                return null;
            }

            if (statement is IContinueStatement)
            {
                return (IContinueStatement)statement;
            }

            if (statement is IBlock)
            {
                IBlock block = (IBlock)statement;
                if (block.Statements.Length != 1)
                {
                    return null;
                }
                return FindContinueStatement(block.Statements[0]);
            }
            return null;
        }

        /// <summary>
        /// True only for method and accessor bodies as these navigators report them; any other
        /// block is not treated as a function body.
        /// </summary>
        private bool IsFunctionBody(IBlock block)
        {
            if (AccessorDeclarationNavigator.GetByBody(block) != null)
            {
                return true;
            }
            if (MethodDeclarationNavigator.GetByBody(block) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for the bodies of for, foreach, while and do loops, where a continue can skip the
        /// rest of the body.
        /// </summary>
        private bool IsLoopBody(IBlock block)
        {
            if (ForStatementNavigator.GetByBody(block) != null)
            {
                return true;
            }
            if (ForeachStatementNavigator.GetByBody(block) != null)
            {
                return true;
            }
            if (WhileStatementNavigator.GetByBody(block) != null)
            {
                return true;
            }
            if (DoStatementNavigator.GetByBody(block) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Caption of the action.
        /// </summary>
        public override string Text
        {
            get
            {
                return "Invert if";
            }
        }

        #endregion
    }
}
