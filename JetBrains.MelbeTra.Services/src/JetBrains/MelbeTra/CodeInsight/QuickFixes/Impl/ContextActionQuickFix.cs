using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  /// <summary>
  /// A context action on the light bulb's list beside the quick fixes of the errors at the caret:
  /// its items are the list's entries, run on the text control the action was made for.
  /// </summary>
  internal class ContextActionQuickFix : IQuickFix
  {
    private readonly IContextAction myAction;
    private readonly ISolution mySolution;
    private readonly ITextControl myTextControl;

    public ContextActionQuickFix(IContextAction action, ISolution solution, ITextControl textControl)
    {
      myAction = action;
      mySolution = solution;
      myTextControl = textControl;
    }

    public bool IsAvailable()
    {
      return myAction.IsAvailable();
    }

    public IQuickFixAction[] Actions
    {
      get
      {
        IBulbItem[] items = myAction.Items;
        IQuickFixAction[] actions = new IQuickFixAction[items.Length];
        for (int i = 0; i < items.Length; i++)
          actions[i] = new BulbItemAction(items[i], this);
        return actions;
      }
    }

    public string FamilyText
    {
      get { return "Context actions"; }
    }

    private class BulbItemAction : IQuickFixAction
    {
      private readonly IBulbItem myItem;
      private readonly ContextActionQuickFix myFix;

      public BulbItemAction(IBulbItem item, ContextActionQuickFix fix)
      {
        myItem = item;
        myFix = fix;
      }

      public string Text
      {
        get { return myItem.Text; }
      }

      public void Execute(IEditor editor)
      {
        myItem.Execute(myFix.mySolution, myFix.myTextControl);
      }
    }
  }
}
