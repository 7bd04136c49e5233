namespace JetBrains.MelbeTra.Util
{
	/// <summary>
	/// Structure that symbolizes a pair of variables.
	/// </summary>
	/// <typeparam name="T1">This type of pair's first box.</typeparam>
	/// <typeparam name="T2">This type of pair's second box.</typeparam>
	public struct Pair<T1, T2>
	{
    /// <summary>
    /// First value.
    /// </summary>
		public readonly T1 First;

    /// <summary>
    /// Second value.
    /// </summary>
		public readonly T2 Second;

		/// <summary>
		/// Construct pair from given elements.
		/// </summary>
		/// <param name="first">First pair element.</param>
		/// <param name="second">Second pair element.</param>
		public Pair(T1 first, T2 second)
		{
			First = first;
			Second = second;
		}

    /// <summary>
    /// Hashcode based on element hashcodes.
    /// </summary>
    /// <returns>HashCode.</returns>
    public override int GetHashCode()
    {
      // A null element adds 0. The factor 29 makes swapped values hash differently: element hashes
      // 1 and 2 give 59, swapped they give 31. Overflow wraps unless checked.
      return (First == null ? 0 : First.GetHashCode()) + 29 * (Second == null ? 0 : Second.GetHashCode());
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj))
        return true;
      if (!(obj is Pair<T1, T2>))
        return false;

      Pair<T1, T2> p = (Pair<T1, T2>)obj;
      // The static object.Equals accepts null on either side.
      if (!Equals(First, p.First))
        return false;
      if (!Equals(Second, p.Second))
        return false;
      return true;
    }
  }
}
