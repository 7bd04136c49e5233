using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Shell
{
#if false // repeat: the built ITask and TaskPriority are in the declaration file Services/CodeInsight/Editor/Highlighting/JetBrains.MelbeTra.Services.cs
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
#endif

  /// <summary>
  /// Registered as a shell component only in the VS_ADDIN configuration, so Instance resolves
  /// through the shell's component lookup.
  /// </summary>
  [ShellComponentInterface(ProgramConfigurations.VS_ADDIN)]
  public abstract class TaskList : IShellComponent
  {
    public virtual void Init()
    {
    }

    public virtual void Dispose()
    {
    }

    public static TaskList Instance
    {
      get { return (TaskList) Shell.Instance.GetComponent(typeof(TaskList)); }
    }

    public abstract ITask AddTask(string description, TaskPriority priority);
    public abstract void RemoveTask(ITask task);
  }
}
