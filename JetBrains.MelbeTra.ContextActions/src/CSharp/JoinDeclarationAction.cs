/*
 * Offers to merge a local variable's bare declaration with a later assignment to it, so that the
 * assignment statement becomes an initialized declaration. IsAvailableInternal requires the caret
 * on the assignment's target and a target that resolves to a local declared without an
 * initializer. Through CheckReferences it also requires that no use of the variable comes before
 * the assignment and that every later use sits in the assignment's block or a block nested in it.
 * ExecuteInternal finds the assignment and declaration again from the current selection, builds
 * the new statement, replaces the assignment with it and deletes the old declaration statement.
 */
using System;
using JetBrains.MelbeTra.ContextActions;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
    [CSharpContextActionAttribute]
    public class JoinDeclarationAction : OneItemContextActionBase
    {
        public JoinDeclarationAction(ICSharpContextActionDataProvider provider)
            : base(provider)
        {
        }

        private IAssignmentExpression FindAssignmentExpression()
        {
            return (IAssignmentExpression) GetSelectedElement(typeof(IAssignmentExpression));
        }

        /// <summary>
        /// Gives the nearest block around a reference, so that a later use can be tested against
        /// the assignment's block.
        /// </summary>
        private IBlock FindBlockByReference(IReference rf)
        {
            return (IBlock) rf.GetElement().GetContainingElement(typeof (IBlock), true);
        }

        /// <summary>
        /// True when child is parent or is nested inside it, found by walking outward through the
        /// enclosing blocks. A null on either side gives false.
        /// </summary>
        private bool IsConsisted(IBlock parent, IBlock child)
        {
            if (parent == null || child == null)
            {
                return false;
            }
            for (TextRange tr = parent.GetTreeTextRange(); child != null; child = (IBlock) child.GetContainingElement(typeof (IBlock), false))
            {
                if (parent == child)
                {
                    return true;
                }

                // Every outer block's range covers child's range, so once that range leaves
                // parent's range, no block further out can be parent, and the walk stops.
                if (!tr.Contains(child.GetTreeTextRange()))
                {
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// False if any found reference breaks the move of the declaration down to the assignment
        /// statement.
        /// </summary>
        private bool CheckReferences(IDeclaredElement variable, IExpressionStatement assi)                                        
        {
            TextRange tr = assi.GetTreeTextRange();
            int startOffset = tr.StartOffset;
            IBlock block = BlockNavigator.GetByStatement(assi);
            // The search covers the project item of the variable's first declaration, with no
            // progress shown.
            IReference[] references = PsiManager.Finder.FindReferences(variable,
                                                                       SearchDomainFactory.CreateSearchDomain(
                                                                           variable.GetDeclarations()[0].GetContainingFile().ProjectItem),
                                                                       NullProgressIndicator.INSTANCE);
            foreach (IReference reference in references)
            {
                TextRange refTextRange = reference.GetRange();
                // A use ending before the statement starts, e.g. "Use(x);" above "x = 5;", would
                // be left ahead of the new declaration.
                if (refTextRange.IsLeftTo(startOffset))
                {
                    return false;
                }
                // A use after the statement must stay in the new declaration's scope: the
                // assignment's own block or one nested in it. Uses inside the statement itself,
                // such as the target x, match neither test and pass.
                if (tr.IsLeftTo(refTextRange.StartOffset))
                {
                    if (!IsConsisted(block, FindBlockByReference(reference)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }      

        protected override bool IsAvailableInternal()
        {
            IAssignmentExpression expr = FindAssignmentExpression();
            if (expr == null)
            {
                return false;
            }
            IExpressionStatement exprStatement = ExpressionStatementNavigator.GetByExpression(expr);
            // The assignment must be a statement in a block, which is the scope the later uses are
            // measured against.
            if (exprStatement == null || BlockNavigator.GetByStatement(exprStatement) == null)
            {
                return false;
            }
            IReferenceExpression refExpr = expr.Dest as IReferenceExpression;
            if (refExpr == null || expr.Source == null)
            {
                return false;
            }
            // Only the stretch from the target's start up to the source's start counts, e.g. in "x
            // = 5;" the caret on x or the "=" sign, not on 5.
            TextRange range = new TextRange(expr.Dest.GetTreeStartOffset(), expr.Source.GetTreeStartOffset());
            if (!range.Contains(TreeOffset))
            {
                return false;
            }
            IDeclaredElement variable = refExpr.Reference.Resolve();

            // Fields and parameters, and locals that already have an initializer, yield no
            // declaration here, so they are refused.
            if (FindSuitableLocalVariableDeclaration(variable) == null)            
            {
                return false;
            }
            return CheckReferences(variable, exprStatement);            
        }

        /// <summary>
        /// Returns the first local variable declaration that contains one of the element's
        /// declarations and has no initializer. Returns null for a null element or when none
        /// matches.
        /// </summary>
        private ILocalVariableDeclaration FindSuitableLocalVariableDeclaration(IDeclaredElement element)
        {
            if (element == null)
            {
                return null;
            }
            foreach (IDeclaration declaration in element.GetDeclarations())
            {
                ILocalVariableDeclaration variableDeclaration = (ILocalVariableDeclaration) declaration.GetContainingElement(typeof(ILocalVariableDeclaration), true);
                if (variableDeclaration != null && variableDeclaration.Initial == null)
                {
                    return variableDeclaration;
                }
            }
            return null;
        }

        /// <summary>
        /// Repeats IsAvailableInternal's target and source checks so that ExecuteInternal can
        /// recover the declaration from the selection alone.
        /// </summary>
        private ILocalVariableDeclaration FindDeclaration(IAssignmentExpression expr)
        {
            if (expr == null)
            {
                return null;
            }
            IReferenceExpression refExpr = expr.Dest as IReferenceExpression;
            if (refExpr == null || expr.Source == null)
            {
                return null;
            }
            IDeclaredElement variable = refExpr.Reference.Resolve();

            return FindSuitableLocalVariableDeclaration(variable);
        }

        /// <summary>
        /// "int x; ... x = 5;" becomes "... int x = 5;": the assignment under the caret turns into
        /// the variable's declaration with the assigned value, and the declaration without a value
        /// goes (the variable alone leaves a declaration of several, "int x, y;").
        /// </summary>
        protected override void ExecuteInternal()
        {
            IAssignmentExpression expr = FindAssignmentExpression();
            ILocalVariableDeclaration decl = FindDeclaration(expr);
            IExpressionStatement assignment = ExpressionStatementNavigator.GetByExpression(expr);

            // The variable is split out first, so the statement found next, its text and its
            // removal cover only this variable.
            MultipleDeclarationUtil.ExtractDeclaration((IMultipleDeclarationMemberNode) decl.ToTreeNode());
            IDeclarationStatement declarationStatement = DeclarationStatementNavigator.GetByVariableDeclaration(decl);
            string declarationText = declarationStatement.GetText();
            // The type text is whatever lies between the statement start and the variable's own
            // node. E.g. the statement "int x;" at offset 100 with the declaration at 104 gives
            // "int ", trimmed to "int".
            string type = declarationText.Substring(0, decl.GetTreeStartOffset() - declarationStatement.GetTreeStartOffset()).Trim();

            IStatement joined = PsiManager.ElementFactory.CreateStatement(type + " $0 = $1;", decl.DeclaredName, expr.Source);
            joined = assignment.ReplaceBy(joined);
            // The old statement is removed only after its type text was read above and the new
            // statement has taken the assignment's place.
            BlockNavigator.GetByStatement(declarationStatement).RemoveStatement(declarationStatement);
            FormatWithDefaultProfile(joined);
        }

        public override string Text
        {
            get
            {
                // Caption shown in the context-action menu.
                return "Join declaration and assignment";
            }
        }
    }
}
