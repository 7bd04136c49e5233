namespace JetBrains.MelbeTra.Component
{
  /// <summary>
  /// A component with nothing to set up or release; subclasses override what they need.
  /// </summary>
  public abstract class BaseComponent : IComponent
  {
    public virtual void Init()
    {
    }

    public virtual void Dispose()
    {
    }
  }
}
