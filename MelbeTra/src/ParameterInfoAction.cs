/*
 * Runs the parameter info command. Execute first records use of the feature and refuses to run
 * while VS completion is in use. If a popup for the current context already exists, it steps to
 * the next signature. If a lookup window is open, it hands over to a LookupSummaryTracker. Only
 * otherwise does it build a handler from the factory and open a new popup. IsAvailable defers
 * entirely to the same factory.
 */
#region Using directives

using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Tips;
using Resources = JetBrains.MelbeTra.Resources;

#endregion



namespace MelbeTra
{
    public class ParameterInfoAction : JetBrains.MelbeTra.Actions.Action
    {
        private IParameterInfoHandlerFactory myHandlerFactory = new ParameterInfoHandlerFactory();
        public static string ActionDescription
        {
            get { return Resources.Messages.GetMessage("IDS_ACTION_PARAMETERINFO");}
        }

        public override string Description
        {
            get { return ActionDescription; }
        }

        public override void Execute(IDataContext invocationContext)
        {
            TipsManager.Instance.FeatureIsUsed("ParameterInfo");

            if (CodeCompletionController.Instance.UseVSCompletion)
                throw new NotSupportedException();

            // Repeating the command while its popup is showing cycles through signatures, wrapping
            // from the last back to the first.
            if (ParameterInfoPopupController.Instance.IsParameterInfoAvailableInCurrentContext)
            {
                ParameterInfoPopupController.Instance.ShowDocForNextSignature();
                return;
            }

            ILookupWindow currLookup = LookupWindowManager.Instance.CurrentLookupWindow;
            if (currLookup != null)
            {
                new LookupSummaryTracker(currLookup, true);
                return;
            }
            
            IParameterInfoHandler handler = myHandlerFactory.CreateHandler(invocationContext);
            ParameterInfoPopupController.Instance.PopupParameterInfo(handler);
        }

        public override bool IsAvailable(IDataContext context)
        {
            return myHandlerFactory.IsAvailable(context);
        }
    }
}
