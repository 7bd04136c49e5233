namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Reports the old and new bit counts when the count grows.
  /// </summary>
  public delegate void BitsIncreasedHandler(int oldBitsCount, int newBitsCount);

  public delegate void ModificationFinishedHandler(ModificationCookie documentModificationCookie);
}
