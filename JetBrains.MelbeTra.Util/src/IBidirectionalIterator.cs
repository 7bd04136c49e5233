/*
 * Declares an iterator with Current, Reset, and forward or backward moves.
 */
namespace JetBrains.MelbeTra.Util
{
  public interface IBidirectionalIterator
  {
    object Current
    {
      get;
    }

    void Reset();
    bool MoveNext();
    bool MovePrev();
  }
}
