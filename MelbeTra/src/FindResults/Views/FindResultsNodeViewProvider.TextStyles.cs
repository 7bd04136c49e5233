namespace MelbeTra.FindResults.Views {
  using System.Drawing;
  using JetBrains.MelbeTra.UI.Fonts;
  using JetBrains.UI.RichText;

  /// <summary>
  /// The part of the provider that the first commit lacks: the font and styles its texts are
  /// formatted with (the list font; file names and the summary bold, coordinates and the invalid
  /// marker grey). The access kinds have no icon of their own.
  /// </summary>
  public partial class FindResultsNodeViewProvider {
    public FindResultsNodeViewProvider() {
      myFormattingParameters = new RichTextParameters(FontsManager.Instance.ListFont);
      myRootStyle = new TextStyle(FontStyle.Bold);
      myFileNameStyle = new TextStyle(FontStyle.Bold);
      mySummaryStyle = new TextStyle(FontStyle.Regular, Color.Gray);
      myStringStyle = new TextStyle(FontStyle.Regular);
      myCoordinatesStyle = new TextStyle(FontStyle.Regular, Color.Gray);
      myInvalidMarkerStyle = new TextStyle(FontStyle.Regular, Color.Red);
    }
  }
}
