using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.TextControl
{
  /// <summary>
  /// Makes the WinForms text controls that show a document in a form of the program's own.
  /// </summary>
  public class TextControlManager
  {
    private static readonly TextControlManager ourInstance = new TextControlManager();

    private TextControlManager()
    {
    }

    public static TextControlManager Instance
    {
      get { return ourInstance; }
    }

    public IWinFormTextControl CreateTextControl(IDocument document)
    {
      return CreateTextControl(document, TextControlScheme.SIMPLE_TEXT_CONTROL);
    }

    /// <summary>
    /// Colored by the syntax highlighting the document's language registered, if any.
    /// </summary>
    public IWinFormTextControl CreateTextControl(IDocument document, TextControlScheme scheme)
    {
      return CreateTextControl(document, scheme, SyntaxHighlightingProvider.ForDocument(document));
    }

    /// <summary>
    /// The syntax highlighting, if any, colors the text below the highlighters.
    /// </summary>
    public IWinFormTextControl CreateTextControl(IDocument document, TextControlScheme scheme, ISyntaxHighlighting syntaxHighlighting)
    {
      return new WinFormTextControl(document, scheme, syntaxHighlighting);
    }
  }
}
