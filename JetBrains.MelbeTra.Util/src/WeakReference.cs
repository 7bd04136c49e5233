namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// A typed weak reference that equals another one with the same target, so it can be a
  /// dictionary key (see <see cref="WeakToStrongDictionary{TKey,TValue}"/>).
  /// </summary>
  public class WeakReference<T> : EquableWeakReference where T : class
  {
    public WeakReference(T target) : base(target)
    {
    }

    /// <summary>
    /// null once the target has been collected.
    /// </summary>
    public new T Target
    {
      get { return (T) base.Target; }
    }
  }
}
