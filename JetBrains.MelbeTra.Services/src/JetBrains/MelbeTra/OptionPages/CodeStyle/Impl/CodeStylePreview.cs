using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;

namespace JetBrains.MelbeTra.OptionPages.CodeStyle.Impl
{
  /// <summary>
  /// A read-only text control that shows a page's sample as the page's settings lay it out: a
  /// language's PrepareText puts the text in the document and marks it.
  /// </summary>
  public abstract class CodeStylePreview
  {
    private readonly IDocument myDocument = DocumentFactory.Instance.CreateDocumentFromText("");
    private readonly IWinFormTextControl myTextControl;

    protected CodeStylePreview()
    {
      TextControlScheme scheme = TextControlScheme.SIMPLE_TEXT_CONTROL;
      scheme.ReadOnly = true;
      myTextControl = TextControlManager.Instance.CreateTextControl(myDocument, scheme, null);
    }

    public Control Control
    {
      get { return myTextControl.ContentControl; }
    }

    /// <summary>
    /// The highlighters that PrepareText added (with no key) for the text before go first.
    /// </summary>
    public void Show(CodeStylePreviewData data, object settings)
    {
      DocumentMarkupManager.Instance.GetMarkupModel(myDocument).RemoveHighlighters(null);
      PrepareText(myDocument, data.Text, data.ParseType, settings);
    }

    protected abstract void PrepareText(IDocument document, string text, CodeStylePreviewData.PreviewParseType type, object settings);
  }
}
