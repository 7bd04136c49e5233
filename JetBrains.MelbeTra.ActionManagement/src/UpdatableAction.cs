using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// An action with an id, a presentation and a chain of handlers. Update runs the chain from the
  /// handler added last: each handler sets the presentation and answers whether the action is
  /// available, or hands on to the next one (nextUpdate). A handler added or removed while the
  /// chain runs takes effect when it has run, and a handler removed meanwhile is skipped.
  /// </summary>
  public abstract class UpdatableAction : ActionBase, IUpdatableAction
  {
    private readonly string myId;
    private readonly ActionPresentation myDefaultPresentation;
    private ActionPresentation myPresentation;
    private string myOverridenAction;
    private readonly HandlersList myHandlers;

    protected UpdatableAction(string id, ActionPresentation defaultPresentation)
    {
      myId = id;
      myDefaultPresentation = defaultPresentation ?? new ActionPresentation();
      myPresentation = myDefaultPresentation.Clone();
      myHandlers = new HandlersList(id);
    }

    public string Id
    {
      get { return myId; }
    }

    /// <summary>
    /// The id of the host's command this action stands in for, run when no handler of the chain
    /// executes it; null for none.
    /// </summary>
    public string OverridenAction
    {
      get { return myOverridenAction; }
      set { myOverridenAction = value; }
    }

    /// <summary>
    /// The presentation the last Update left.
    /// </summary>
    public ActionPresentation Presentation
    {
      get { return myPresentation; }
    }

    public void AddHandler(IActionHandler handler)
    {
      myHandlers.AddHandler(handler);
    }

    public void RemoveHandler(IActionHandler handler)
    {
      myHandlers.RemoveHandler(handler);
    }

    /// <summary>
    /// Starts from the default presentation, runs the chain, keeps the presentation it sets and
    /// answers whether the action is available.
    /// </summary>
    public bool Update(IDataContext context)
    {
      ActionPresentation presentation = myDefaultPresentation.Clone();
      bool result;
      using (new HandlersList.Cookie(myHandlers))
        result = Update(context, presentation, myHandlers.Count - 1);
      myPresentation = presentation;
      return result;
    }

    private bool Update(IDataContext context, ActionPresentation presentation, int index)
    {
      index = SkipRemoved(index);
      if (index < 0)
        return IsAvailableWithoutHandlers;
      return myHandlers.GetHandler(index).Update(context, presentation,
        delegate { return Update(context, presentation, index - 1); });
    }

    /// <summary>
    /// What the chain answers when no handler (or none left) decides: an action is not available.
    /// </summary>
    protected virtual bool IsAvailableWithoutHandlers
    {
      get { return false; }
    }

    /// <summary>
    /// Runs the execute chain from the handler added last; at its end the overridden host command
    /// runs, if there is one.
    /// </summary>
    protected void ExecuteHandlers(IDataContext context)
    {
      using (new HandlersList.Cookie(myHandlers))
        Execute(context, myHandlers.Count - 1);
    }

    private void Execute(IDataContext context, int index)
    {
      index = SkipRemoved(index);
      if (index >= 0)
        myHandlers.GetHandler(index).Execute(context, delegate { Execute(context, index - 1); });
      else if (myOverridenAction != null)
        ActionManager.Instance.ExecuteOverridenAction((IExecutableAction) this);
    }

    private int SkipRemoved(int index)
    {
      while (index >= 0 && myHandlers.IsRemoved(myHandlers.GetHandler(index)))
        index--;
      return index;
    }

    public override string ToString()
    {
      return GetType().Name + " " + myId;
    }
  }
}
