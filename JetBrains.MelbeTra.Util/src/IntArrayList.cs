using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Very simple arary list of integers - with only the common functions implemented.
  /// </summary>
  public class IntArrayList: ICollection
  {
    /// <summary>
    /// Also the floor for Capacity, so even an empty list holds at least 1024 ints.
    /// </summary>
    protected const int DefaultMinimumCapacity = 1024;

    /// <summary>
    /// Creates the array list.
    /// </summary>
    public IntArrayList()
    {}

    /// <summary>
    /// Creates an array list based on another array list.
    /// </summary>
    /// <param name="collection">The list whose elements are copied.</param>
    public IntArrayList( IntArrayList collection )
    {
      AddRange( collection );
    }

    /// <summary>
    /// Creates an array list based on a normal array.
    /// </summary>
    /// <param name="array">The array whose elements are copied.</param>
    public IntArrayList( int[] array )
    {
      AddRange( array );
    }

    /// <summary>
    /// The number of elements in the list.
    /// </summary>
    public int Count
    {
      get { return m_count; }
    }

    /// <summary>
    /// Copies the elements of the list to the specified array.
    /// </summary>
    public void CopyTo( Int32[] array )
    {
      CopyTo( array, 0 );
    }

    /// <summary>
    /// Reads the backing array directly without checking against Count, so it can return slots past
    /// the end that contain stale values.
    /// </summary>
    public Int32[] GetRange( int index, int length )
    {
      Int32[] result = new Int32[ length ];
      Array.Copy( m_array, index, result, 0, length );

      return result;
    }

    /// <summary>
    /// Copies the elements of the list to the specified array, starting
    /// at the specified index.
    /// </summary>
    public void CopyTo( Int32[] array, int start )
    {
      // Needs room for all Count elements from start. For example, 5 elements at start 3 need an
      // array of length 8 or more.
      if ( m_count > array.GetUpperBound( 0 ) + 1 - start )
      {
        throw new ArgumentException ( "Destination array was not long enough." );
      }

      Array.Copy( this.m_array, 0, array, start, m_count );
    }

    /// <summary>
    /// Gets or sets the value in the list at the specified index.
    /// </summary>
    /// <param name="index">The index of the element.</param>
    /// <returns>The element at the specified index.</returns>
    public Int32 this[int index]
    {
      get
      {
        return m_array[index];
      }
      set
      {
        m_array[index] = value;
      }
    }
    #region Array-Like Methods

    /// <summary>
    /// Adds an element to the list.
    /// </summary>
    /// <param name="item">The object to add to the end of the IntArrayList.</param>
    public Int32 Add( Int32 item )
    {
      // Capacity grows before writing, so m_array[m_count] is always in bounds.
      ProvideSpaceFor ( 1 );

      m_array [m_count]    = item;
      // Returns the index of the new element, its position before the increment.
      return m_count++;
    }

    /// <summary>
    /// Removes all items from the list.
    /// </summary>
    public void Clear()
    {
      // Allocates a fresh minimum-size array instead of keeping the grown one.
      m_array = new Int32 [ DefaultMinimumCapacity ];
      m_count = 0;
    }

    /// <summary>
    /// Checks if the list contains the specified element.
    /// </summary>
    /// <param name="item">The object to locate in the IntArrayList.</param>
    /// <returns>True if the element is found in the list, false otherwise.</returns>
    public bool Contains( Int32 item )
    {
      if ( IndexOf( item ) != -1 )
        return true;
      else return false;
    }

    /// <summary>
    /// Returns the index of the specified element if found.
    /// </summary>
    /// <param name="item">The object to locate in the IntArrayList.</param>
    public int IndexOf( Int32 item )
    {
      for ( int i = 0; i < m_count; i++ )
      {
        if (m_array[i].Equals(item))
        {
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// Inserts an item into the list at the specified index.
    /// </summary>
    /// <param name="position">The zero-based index at which value should be inserted.</param>
    /// <param name="item">The object to insert into the IntArrayList</param>
    public void Insert( int position, Int32 item )
    {
      // Position may equal Count, which appends.
      ValidateIndex( position, true ); // allow the position == Count case so that Insert() can be used to append

      ProvideSpaceFor( 1 );

      // Shifts the tail right by one. Array.Copy handles overlapping ranges within the same array.
      Array.Copy( this.m_array, position, this.m_array, position + 1, m_count - position );
      m_array[position] = item;
      m_count++;
    }

    /// <summary>
    /// Removes the first occurrence of an element from the list.
    /// </summary>
    /// <param name="item">The object to remove from the IntArrayList.</param>
    public void Remove( Int32 item )
    {
      int index = IndexOf ( item );
      
      if( index < 0 )
      {
        throw new ArgumentException( "Cannot remove the specified item because it was not found " + 
          "in the specified Collection." );
      }

      RemoveAt ( index );
    }

    /// <summary>
    /// Removes the element at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the element to remove.</param>
    public void RemoveAt( int index )
    {
      ValidateIndex( index );

      // Count is decremented first, so m_count - index is the number of tail elements to shift.
      --m_count;
      Array.Copy( this.m_array, index + 1, this.m_array, index, this.m_count - index );
      Trim();
    }

    /// <summary>
    /// Only the start index is checked. The end of the range, index + length, is not validated
    /// against Count.
    /// </summary>
    public void RemoveRange( int index, int length )
    {
      ValidateIndex( index );

      m_count -= length;
      Array.Copy( this.m_array, index + length, this.m_array, index, this.m_count - index );
      Trim();
    }

    /// <summary>
    /// Returns an enumerator that can iterate through the list.
    /// </summary>
    /// <returns>An IEnumerator for the entire IntArrayList.</returns>
    public Enumerator GetEnumerator()
    {
      return new Enumerator( this );
    }
    #endregion

    #region Non-Array-Like Methods and Properties

    /// <summary>
    /// Gets or sets the number of elements that the IntArrayList can contain.
    /// </summary>
    public int Capacity
    {
      get
      {
        return this.m_array.Length;
      }

      // Clamped up to both Count and the 1024 minimum. Setting the current length is a no-op.
      set
      {
        if ( value < m_count )
          value = m_count;
        if ( value < DefaultMinimumCapacity )
          value = DefaultMinimumCapacity;

        if (m_array.Length == value) return;

        Int32[] newarray = new Int32[ value ];
        Array.Copy( m_array, 0, newarray, 0, m_count );
        m_array = newarray;
      }
    }

    public void AddRange( IntArrayList collection )
    {
      AddRange( collection, 0, collection.Count );
    }

    /// <summary>
    /// The source range is read from the other list's backing array, not bounded by its Count.
    /// </summary>
    public void AddRange( IntArrayList collection, int srcindx, int length )
    {
      ProvideSpaceFor( length );

      Array.Copy( collection.m_array, srcindx, this.m_array, m_count, length );
      m_count += length;
    }

    public void AddRange( Int32[] array )
    {
      ProvideSpaceFor( array.Length );

      Array.Copy( array, 0, this.m_array, m_count, array.Length );
      m_count += array.Length;
    }

    /// <summary>
    /// Validates that an index is in the range of the list.
    /// </summary>
    /// <param name="index">The index value to validate.</param>
    private void ValidateIndex(int index)
    {
      ValidateIndex( index, false );
    }

    private void ValidateIndex(int index, bool allowEqualEnd)
    {
        int lastValidIndex = allowEqualEnd ? m_count : m_count - 1;
        if ( (index < 0) || ( index > lastValidIndex ) )
            throw new ArgumentOutOfRangeException( "Index was out of range.  Must be non-negative and " + 
                "less than the size of the collection.", index, 
                "Specified argument was out of the range of valid values.");
    }

    /// <summary>
    /// Enlarges the list if there is not enough room for new items.
    /// </summary>
    private void ProvideSpaceFor( int nItems )
    {
      // Doubles when the new total fits under twice the capacity, otherwise grows to the exact
      // size. With capacity 1024 and 1000 items, adding 100 gives 2048. Adding 3000 gives 4000.
      // Uses >=, so it grows even when the total exactly equals capacity.
      if ( m_count + nItems >= Capacity )
        if ( m_count + nItems < 2 * Capacity )
          Capacity *= 2;
        else Capacity = m_count + nItems;
    }

    private void Trim()
    {
      //We won't trim now, since it's not necessary and can waste memory.
    }
    #endregion

    #region Member Variables

    /// <summary>
    /// How many elements are in the list.
    /// </summary>
    protected int m_count = 0;

    /// <summary>
    /// The array containing the elements.
    /// </summary>
    protected Int32[] m_array = new Int32 [ DefaultMinimumCapacity ];

    #endregion

    #region Inner Class

    /// <summary>
    /// Enumerator inner class.
    /// </summary>
    public class Enumerator: IEnumerator
    {
      /// <summary>
      /// Live view over the list, not a snapshot: changes to the list during enumeration are seen
      /// and not detected.
      /// </summary>
      public Enumerator( IntArrayList tc )
      {
        m_collection = tc;
        m_index      = -1;
      }
      public int Current
      {
        get
        {
          // Valid only after MoveNext returns true, because index -1 or Count reads out of range
          // or stale data.
          return m_collection[m_index];
        }
      }

      /// <summary>
      /// Moves to the next element in the list.
      /// </summary>
      /// <returns>True if the enumerator was successfully advanced, false if the
      /// enumerator has reached the end of the list.</returns>
      public bool MoveNext()
      {
        m_index++;

        if ( m_index >= m_collection.Count )
        {
          return false;
        }
        return true;
      }

      public void Reset()
      {
        m_index = -1;
      }

      #region IEnumerator Proxy

      /// <summary>
      /// Gets the current element in the list.
      /// </summary>
      object IEnumerator.Current
      {
        get
        {
          return Current;
        }
      }

      #endregion

      private IntArrayList m_collection;
      private int          m_index;
    }

    #endregion

    #region ICollection Proxies

    bool ICollection.IsSynchronized
    {
      get
      {
        return m_array.IsSynchronized;
      }
    }

    object ICollection.SyncRoot
    {
      get
      {
        return m_array.SyncRoot;
      }
    }

    /// <summary>
    /// Throws InvalidCastException unless the target is an int[].
    /// </summary>
    void ICollection.CopyTo( Array array, int start )
    {
      CopyTo( (Int32[])array, start );
    }

    #endregion

    #region IEnumerable Proxies

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    #endregion
  }
}
