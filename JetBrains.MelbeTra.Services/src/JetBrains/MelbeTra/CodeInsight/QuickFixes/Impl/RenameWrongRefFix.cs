/*
 * Rename fix for an unknown reference that collects the related reference expressions across the
 * whole containing file and uses the file-wide label message.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal class RenameWrongRefFix : RenameWrongRefFixBase
    {
        public RenameWrongRefFix(IReference reference)
            : base(reference)
        {
        }

        public override string Text
        {
            get { return Resources.Messages.GetMessage("IDS_QFIX_RENAME_UNKNOWN_REFERENCE", Reference.GetName()); }
        }

        protected override IReferenceExpression[] CollectReferenceExpressions(IReferenceExpression expression)
        {
            return QuickFixUtil.CollectReferenceExpressions(expression, expression.GetContainingFile());
        }
    }
}
