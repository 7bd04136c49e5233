namespace JetBrains.MelbeTra.Util.Diff
{
  public enum DiffFragmentType
  {
    /// <summary>
    /// Each comment relates the fragment's lengths in the two texts; ADDED has zero length on the
    /// old side.
    /// </summary>
    EQUAL,   // X ==    Y
    ADDED,   // X ==  0+Y
    DELETED, // X ==    X+0
    MODIFIED // X != Y
  }
}
