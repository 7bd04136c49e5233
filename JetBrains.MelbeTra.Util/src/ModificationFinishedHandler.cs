namespace JetBrains.MelbeTra.Util
{
#if false // a repeat of the BitsIncreasedHandler declared in IdsMap.cs, which is the one built
  /// <summary>
  /// Reports the old and new bit counts when the count grows.
  /// </summary>
  public delegate void BitsIncreasedHandler(int oldBitsCount, int newBitsCount);
#endif

  public delegate void ModificationFinishedHandler(ModificationCookie documentModificationCookie);
}
