/*
 * An immutable pair of two values with value equality: Equals compares both parts with
 * object.Equals, and the hash combines them, counting a null part as 0, e.g. hashes 3 and 5 give 3
 * + 29*5 = 148.
 */
namespace JetBrains.MelbeTra.Degenerator
{
  public struct Pair<T1, T2>
  {
    public readonly T1 First;
    public readonly T2 Second;

    public Pair(T1 first, T2 second)
    {
      First = first;
      Second = second;
    }

    public override int GetHashCode()
    {
      return (First == null ? 0 : First.GetHashCode()) + 29*(Second == null ? 0 : Second.GetHashCode());
    }

    public override bool  Equals(object obj)
    {
      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      if (!(obj is Pair<T1, T2>))
      {
        return false;
      }

      Pair<T1, T2> other = (Pair<T1, T2>) obj;
      if (!Equals(First, other.First))
      {
        return false;
      }

      if (!Equals(Second, other.Second))
      {
        return false;
      }

      return true;
    }
  }
}
