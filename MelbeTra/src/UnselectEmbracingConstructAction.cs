/*
 * Undoes one step of selection widening. The editor's current selection is passed to
 * SelectEmbracingConstructTracker.Pop, and the range it returns becomes the new selection. The
 * action is offered only when an editor exists and the tracker reports it can go back.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  /// <summary>
  /// Action to go back to the selection made before the last selection extension
  /// </summary>
  public class UnselectEmbracingConstructAction : JetBrains.MelbeTra.Actions.Action
  {
    public override string Description
    {
      get { return ResourcesMessages.GetActionUnselectEmbracingConstruct(); }
    }

    public override bool IsAvailable(IDataContext context)
    {
      if (context.GetData("editor") == null)
        return false;

      SelectEmbracingConstructTracker selectEmbracingConstructTracker = SelectEmbracingConstructTracker.GetInstance();
      return selectEmbracingConstructTracker.IsAvailable();
    }

    public override void Execute(IDataContext invocationContext)
    {
      IEditor editor = (IEditor) invocationContext.GetData("editor");
      TextRange selection = editor.SelectionModel.GetSelection();
      SelectEmbracingConstructTracker selectEmbracingConstructTracker = SelectEmbracingConstructTracker.GetInstance();
      // The current selection is handed to Pop along with the request, and the returned range is
      // applied as is.
      TextRange previousSelection = selectEmbracingConstructTracker.Pop(selection);
      editor.SelectionModel.SelectText(previousSelection);
    }
  }
}
