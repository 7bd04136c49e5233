/*
 * Quick fix that drops the returned expression from a return statement. IsAvailableEx adds no
 * condition of its own, and only the statement itself is reported as affected.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal class RemoveReturnValueFix : FixBase
    {
        private IReturnStatement myReturnStatement;

        public RemoveReturnValueFix(IReturnStatement returnStatement)
        {
            myReturnStatement = returnStatement;
        }

        public override string Text
        {
            get { return Resources.ResourcesMessages.GetQFixRemoveReturnValue(); }
        }

        protected override bool IsValid
        {
            get { return Valid(myReturnStatement); }
        }

        protected override bool IsAvailableEx()
        {
            return true;
        }

        protected override void ExecuteEx(IEditor editor)
        {
            // Passing null removes the value expression instead of replacing it, so for example
            // "return x;" becomes "return;".
            myReturnStatement.SetValue(null);
        }

        protected override ICollection AffectedElements()
        {
            return new IElement[] { myReturnStatement };
        }
    }
}
