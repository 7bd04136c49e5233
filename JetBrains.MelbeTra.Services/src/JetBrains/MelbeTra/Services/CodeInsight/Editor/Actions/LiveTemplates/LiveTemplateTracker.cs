/*
 * Watches the active editor and, after a delay of 500 following the last document change, checks
 * whether the text before the caret is the abbreviation of a template accepted in the caret's
 * context. If so, it shows a tooltip hint offering to expand it. Each new edit restarts the delay.
 * Switching editors, scrolling, or moving the caret or selection away from where the edit left it
 * cancels the pending check.
 */
using System.Drawing;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class LiveTemplateTracker : IShellComponent, IActiveEditorTracker
  {
    private int myExpectedOldOffset;
    /// <summary>
    /// Offset just past the newly inserted text; typing one character at 40 gives 41. Caret and
    /// selection events that match it count as the edit's own movement.
    /// </summary>
    private int myExpectedNewOffset;
    private Alarm myAlarm = new Alarm();

    public LiveTemplateTracker()
    {    
    }

    #region IShell Component Members
    public void OnShellStartup()
    {
    }
    #endregion


    #region IComponent Members
    /// <summary>
    /// Registers with ActiveEditorTrackerManager only when its instance exists; otherwise no events
    /// reach this tracker.
    /// </summary>
    public void Init()
    {
      ActiveEditorTrackerManager instance = ActiveEditorTrackerManager.GetInstance();
      if (instance != null)
      {
        instance.RegisterTracker(this);
      }
    }

    public void Dispose()
    {
      myAlarm.CancelAllRequests();
    }
    #endregion

    #region IActiveEditorTracker Members
    public void OnEditorChanged(IEditor editor)
    {
      myAlarm.CancelAllRequests();
    }

    public void OnCaretMoved(CaretMovedEventArgs args)
    {
      if (args.NewOffset != myExpectedNewOffset)
      {          
        myAlarm.CancelAllRequests();
      }
    }

    public void OnDocumentModified(DocumentChangeEventArgs args)
    {
      // Cancelling first means only the last edit of a burst leads to a check.
      myAlarm.CancelAllRequests();
      myAlarm.AddRequest(new AlarmRequest(CheckEditor), 500);
      myExpectedOldOffset = args.StartOffset + args.OldLength;
      myExpectedNewOffset = args.StartOffset + args.NewLength;
    }

    /// <summary>
    /// The hint names the template by its Description, or by its Abbreviation when the description
    /// is empty, and the tooltip is placed at the caret's screen position.
    /// </summary>
    private void CheckEditor()
    {      
      IEditor editor = Shell.Shell.Instance.EditorManager.GetActiveEditor();
      string possiblePrefix = TemplateManager.Instance.GetPossiblePrefix(editor);
      if (possiblePrefix != null && possiblePrefix.Length > 0)
      {
        ITemplate template = TemplateManager.Instance.GetTemplate(possiblePrefix);
        if (template != null)
        {
          TemplateContextAcceptor templateAcceptor = new TemplateContextAcceptor(editor);
          if (templateAcceptor.IsAccepted(template))
          {
            string templateName = template.Description;
            if (templateName.Length == 0)
            {
              templateName = template.Abbreviation;
            }
            RichText richText = new RichText(Resources.ResourcesMessages.GetHintToExpandTemplate(templateName), new RichTextParameters(FontsManager.Instance.TipFont));
            Point toolTipPos = editor.GetScreenPositionFromVisualPosition(editor.CaretModel.GetVisualPosition());
            UIManager.Instance.ShowToolTip(richText, editor, toolTipPos, RelativeToolTipPosition.Top);
          }
        }
      }
    }

    public void OnVisibleAreaChanged(VisibleAreaChangedEventArgs args)
    {
      myAlarm.CancelAllRequests();
    }

    public void OnSelectionChanged(SelectionChangedEventArgs args)
    {
      // Only an empty selection at the expected offset keeps the check pending.
      if (args.NewSelection.StartOffset != myExpectedNewOffset ||
        args.NewSelection.EndOffset != myExpectedNewOffset)
      {
        myAlarm.CancelAllRequests();
      }
    }
    #endregion
  }
}
