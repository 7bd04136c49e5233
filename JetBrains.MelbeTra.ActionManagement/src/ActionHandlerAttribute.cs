using System;

namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// Marks an IActionHandler class as the handler of the actions with the given ids. The action
  /// manager finds such classes in the assemblies the shell loads and makes one handler for each id.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  public class ActionHandlerAttribute : Attribute
  {
    private readonly string[] myActionIds;

    public ActionHandlerAttribute(params string[] actionIds)
    {
      myActionIds = actionIds;
    }

    public int IdsCount
    {
      get { return myActionIds.Length; }
    }

    public string ActionId(int i)
    {
      return myActionIds[i];
    }
  }
}
