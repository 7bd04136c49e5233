/*
 * Argument-cast fix that passes true to its base both as a constructor flag and through AsCast.
 * MakeAction creates another instance of this fix for the same argument, carrying the given id.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal class SafeCastInArgumentFix : CastInArgumentBase
    {
        public SafeCastInArgumentFix(IArgument argument)
            : base(argument, true)
        {
        }

        public SafeCastInArgumentFix(IArgument argument, int id)
            : base(argument, true, id)
        {
        }

        protected override bool AsCast
        {
            get { return true; }
        }

        protected override IQuickFixAction MakeAction(int id)
        {
            return new SafeCastInArgumentFix(myArgument, id);
        }
    }
}
