/*
 * Handles the collapse-callees and uncollapse-callees actions with one class: the attribute binds
 * both ids, and the id given to the constructor picks which data key is looked up. Update enables
 * the action when the context supplies that key's provider, and Execute toggles collapsing on it.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.dotTrace.Controls.PlainView
{
  [ActionHandler("CollapseCallees","UnCollapseCallees")]
  public class CollapseCalleesAction : IActionHandler
  {
    private string myParam = null;

    public CollapseCalleesAction(string param)
    {
      myParam = param;
    }
    #region IActionHandler Members

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      if (myParam == "CollapseCallees")
        return (context.GetData(DataConstants.COLLAPSE_CALLEES_PROVIDER) != null);
      else
        return (myParam == "UnCollapseCallees") && (context.GetData(DataConstants.UNCOLLAPSE_CALLEES_PROVIDER) != null);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      if (myParam == "CollapseCallees")
        ((PlainViewControl)context.GetData(DataConstants.COLLAPSE_CALLEES_PROVIDER)).ChangeCollapsingOfCallees();
      if (myParam == "UnCollapseCallees")
        ((PlainViewControl)context.GetData(DataConstants.UNCOLLAPSE_CALLEES_PROVIDER)).ChangeCollapsingOfCallees();
    }

    #endregion
  }
}
