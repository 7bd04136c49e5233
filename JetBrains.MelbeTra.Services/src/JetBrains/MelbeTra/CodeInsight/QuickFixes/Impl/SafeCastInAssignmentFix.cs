/*
 * Assignment-cast fix that passes true to its base both as the constructor flag and through
 * AsCast.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal class SafeCastInAssignmentFix : CastInAssignmentBase
    {
        public SafeCastInAssignmentFix(IAssignmentExpression assignmentExpression)
            : base(assignmentExpression, true)
        {
        }

        protected override bool AsCast
        {
            get { return true; }
        }
    }
}
