/*
 * Quick fix that deletes a parameter by running the change-signature refactoring, instead of
 * editing the declaration text directly. The constructor keeps the variable only if it is an
 * IParameter.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring.ChangeSignature;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal class RemoveParameterFix : FixBase
    {
        private IParameter myParameter;

        public RemoveParameterFix(IVariable variable)
        {
            myParameter = variable as IParameter;
        }

        public override string Text
        {
            get { return Resources.ResourcesMessages.GetQFixRemoveParameter(); }
        }

        protected override bool IsValid
        {
            get { return Valid(myParameter, true); }
        }

        protected override bool IsAvailableEx()
        {
            return true;
        }

        protected override void ExecuteEx(IEditor editor)
        {
            IInvocable inv = myParameter.ContainingInvocable;
            // The model is built from the parameter's containing invocable. The parameter is
            // removed by its index in that invocable, and the refactoring runs with false and a
            // null progress indicator.
            ChangeSignatureModel model = new ChangeSignatureModel(inv);
            model.Remove(inv.GetParameterIndex(myParameter));
            new ChangeSignatureRefactoring(model, false, NullProgressIndicator.INSTANCE).Execute();
        }

        protected override ICollection AffectedElements()
        {
            return myParameter.GetDeclarations();
        }
    }
}
