/*
 * Wraps a two-way iterator and stops only on items the filter accepts, skipping the others in
 * either direction. Current starts as the underlying Current, unfiltered, and becomes null after
 * Reset. When a move finds no accepted item it returns false, and Current keeps the last accepted
 * item.
 */
namespace JetBrains.MelbeTra.Util
{
	public class FilteredBidirectionalIterator : IBidirectionalIterator
	{
    private IFilter myFilter;
    private IBidirectionalIterator myIterator;
    private object myCurrentObject;

    public FilteredBidirectionalIterator(IBidirectionalIterator iterator, IFilter filter) {
      myIterator = iterator;
      myFilter = filter;
      myCurrentObject = myIterator.Current;
    }

    public object Current {
      get { return myCurrentObject; }
    }

    public void Reset() {
      myIterator.Reset();
      myCurrentObject = null;
    }

    public bool MoveNext() {
      bool res;
      while ( res = myIterator.MoveNext() )
      {
        if ( myFilter.Accept( myIterator.Current ) )
        {
          myCurrentObject = myIterator.Current;
          break;
        }
      }
      return res;
    }

    public bool MovePrev() {
      bool res;
      while ( res = myIterator.MovePrev() )
      {
        if ( myFilter.Accept( myIterator.Current ) )
        {
          myCurrentObject = myIterator.Current;
          break;
        }
      }
      return res;
    }
	}
}
