/*
 * A no-op action: it is never available, has an empty description, and its Execute does nothing.
 */
using JetBrains.MelbeTra.Actions;

namespace MelbeTra
{
  public class ShowQuickHelpAction : Action
  {
    public ShowQuickHelpAction()
    {
    }

    public override string Description
    {
      get { return ""; }
    }

    public override void Execute(IDataContext invocationContext)
    {
    }

    public override bool IsAvailable(IDataContext context)
    {
      return false;
    }
  }
}
