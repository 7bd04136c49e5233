/*
 * Walks a caller's array in index order through IEnumerator<T>, keeping a reference to the array
 * and a cursor index; Reset rewinds the cursor and Dispose does nothing.
 */
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Util
{
    public class ArrayEnumerator<T> : IEnumerator<T>
    {
	    private T[] myArray;
	    private int myIndex;

	    public ArrayEnumerator(T[] array)
        {
		    myArray = array;
		    // -1 puts the cursor before the first element, so the first MoveNext moves to index 0
		    // and reading Current before that call goes out of range.
		    myIndex = -1;
	    }

        public bool MoveNext()
        {
            myIndex ++;
            return myIndex < myArray.Length;
        }

	    public T Current
	    {
		    get { return myArray[myIndex]; }
	    }

        public void Reset()
        {
            myIndex = -1;
        }

        public void Dispose()
        {
        }

        object System.Collections.IEnumerator.Current
        {
            get { return myArray[myIndex]; }
        }
    }
}
