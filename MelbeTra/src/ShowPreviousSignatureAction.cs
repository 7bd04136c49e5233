/*
 * Moves the parameter-info popup to the previous overload's signature whenever the popup
 * controller reports parameter info available in the current context.
 */
using Resources = JetBrains.MelbeTra.Resources;
namespace MelbeTra
{
    using System.Windows.Forms;

    /// <summary>
    /// Action to show signature info for the prevous overload
    /// </summary>
    public class ShowPreviousSignatureAction : JetBrains.MelbeTra.Actions.Action
    {
      public override string Description
      {
        get { return Resources.Messages.GetMessage(Resources.ResourcesMessages.GetGoToPreviousSignature()); }
      }

      /// <summary>
      /// Execute repeats the availability check, so invoking it where parameter info is unavailable
      /// does nothing.
      /// </summary>
      public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
      {
        if (JetBrains.MelbeTra.CodeInsight.Editor.Actions.ParameterInfoPopupController.Instance.IsParameterInfoAvailableInCurrentContext)
          JetBrains.MelbeTra.CodeInsight.Editor.Actions.ParameterInfoPopupController.Instance.ShowDocForPreviousSignature();
      }

      public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
      {
        return JetBrains.MelbeTra.CodeInsight.Editor.Actions.ParameterInfoPopupController.Instance.IsParameterInfoAvailableInCurrentContext;
      }
    }
}
