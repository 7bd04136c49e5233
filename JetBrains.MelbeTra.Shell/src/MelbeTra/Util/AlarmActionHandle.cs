/*
 * Identifies one scheduled alarm action by reference and holds the action to run.
 */
namespace JetBrains.MelbeTra.Util
{
  using JetBrains.MelbeTra.Shell;

  public class AlarmActionHandle
  {
    private readonly Action myAction;

    public AlarmActionHandle(Action request)
    {
      myAction = request;
    }

    public Action Action
    {
      get
      {
        return myAction;
      }
    }
  }
}
