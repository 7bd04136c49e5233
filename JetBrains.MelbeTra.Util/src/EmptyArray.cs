namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// One shared zero-length array per element type, handed out instead of allocating new empty
  /// arrays.
  /// </summary>
  public static class EmptyArray<T>
  {
    public static readonly T[] Instance = new T[0];
  }
}
