/*
 * Declares typed storage keyed by Key<T>; GetData may return null.
 */
namespace JetBrains.MelbeTra.Util
{
  public interface IUserDataHolder
  {
    void PutData<T>(Key<T> key, T val) where T : class;
    [Nullable] T GetData<T>(Key<T> key) where T : class;
  }
}
