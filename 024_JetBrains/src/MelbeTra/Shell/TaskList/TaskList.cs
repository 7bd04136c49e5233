using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Shell.TaskList
{
  public enum TaskPriority
  {
    NORMAL,
    HIGH
  }

  public interface ITask
  {
    string Description { get; }
    TaskPriority Priority { get; }
  }

  /// <summary>
  /// Registered as a shell component only in the VS_ADDIN configuration, so Instance resolves
  /// through the shell's component lookup.
  /// </summary>
  [ShellComponentInterface(ProgramConfigurations.VS_ADDIN)]
  public abstract class TaskList
  {
    public static TaskList Instance
    {
      get { return (TaskList) Shell.Instance.GetComponent(typeof(TaskList)); }
    }

    public abstract ITask AddTask(string description, TaskPriority priority);
    public abstract void RemoveTask(ITask task);
  }
}
