namespace JetBrains.MelbeTra.UI.PopupList
{
  /// <summary>
  /// What the popup lists share, and the lists that go with them: whether moving down from the last item goes to the
  /// first, and up from the first to the last.
  /// </summary>
  public sealed class PopupList
  {
    public static bool CyclicScroll = true;

    private PopupList()
    {
    }
  }
}
