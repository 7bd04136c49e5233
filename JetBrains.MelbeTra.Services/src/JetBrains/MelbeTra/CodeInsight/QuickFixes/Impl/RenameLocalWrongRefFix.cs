/*
 * Rename fix for an unknown reference that collects the related references only within the
 * enclosing type member declaration and uses its own label message. It is offered only when that
 * narrower scope differs from the file-wide set.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal class RenameLocalWrongRefFix : RenameWrongRefFixBase
    {
        public RenameLocalWrongRefFix(IReference reference)
            : base(reference)
        {
        }

        public override string Text
        {
            get { return Messages.GetMessage("IDS_QFIX_RENAME_UNKNOWN_REFERENCE_LOCAL", Reference.GetName()); }
        }

        protected override bool IsAvailableEx()
        {
            if (!base.IsAvailableEx())
                return false;

            // Compares the member-scoped collection with the file-scoped one. For example, 2
            // references in this method against 5 in the file makes the fix available, while equal
            // counts mean the file-wide fix would edit the same references.
            IReferenceExpression[] references = ReferenceExpressions(myReferenceExpression);
            return references.Length < QuickFixUtil.CollectReferenceExpressions(myReferenceExpression, myReferenceExpression.GetContainingFile()).Length;
        }

        protected override IReferenceExpression[] CollectReferenceExpressions(IReferenceExpression expression)
        {
            return ReferenceExpressions(expression);
        }

        private IReferenceExpression[] ReferenceExpressions(IReferenceExpression expression)
        {
            ITypeMemberDeclaration declaration = expression.GetContainingTypeMemberDeclaration();
            return QuickFixUtil.CollectReferenceExpressions(expression, declaration);
        }
    }
}
