namespace JetBrains.MelbeTra.OptionsUI
{
  /// <summary>
  /// The options dialog as its pages see it: it makes each page with itself, and a page asks it
  /// for another by the id of its [OptionsPage].
  /// </summary>
  public interface IOptionsUI
  {
    IOptionsPage GetPage(string id);
  }
}
