/*
 * Handles the "RemoveHighlighting" action. It is enabled only when the context supplies a find
 * provider that can go to a next found node. Running it clears the found nodes.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  [ActionHandler(new string[] { "RemoveHighlighting" })]
  public class RemoveHighlightingAction : IActionHandler
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      IFindProvider provider = context.GetData(DataConstants.FIND_BY_SIGNATURE_PROVIDER) as IFindProvider;

      if (provider == null)
        return false;

      return provider.CanGotoNextFindedNode();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Unlike Update, this has no null check: the context must supply a find provider.
      IFindProvider provider = context.GetData(DataConstants.FIND_BY_SIGNATURE_PROVIDER) as IFindProvider;
      provider.ClearFoundNodes();
    }
  }
}
