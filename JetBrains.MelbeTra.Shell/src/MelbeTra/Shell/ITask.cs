/*
 * Declares a task contract: a text description plus a normal or high priority.
 */
namespace JetBrains.MelbeTra.Shell
{
  public enum TaskPriority
  {
    NORMAL = 0,
    HIGH = 1
  }

  public interface ITask
  {
    string Description { get; }

    TaskPriority Priority { get; }
  }
}
