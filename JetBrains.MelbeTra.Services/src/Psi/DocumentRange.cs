/*
 * Pairs a document with a text range in it as an immutable value. The project-file constructors
 * fetch the file's document from its solution's DocumentManager and then chain to the document
 * constructors, so every range holds a document and never a project file.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// A range of a document. Made for a project file, it is a range of the file's document.
  /// </summary>
  public struct DocumentRange
  {
    public static readonly DocumentRange InvalidRange = new DocumentRange((IDocument) null, TextRange.InvalidRange);

    private readonly IDocument myDocument;
    private readonly TextRange myTextRange;

    public DocumentRange(IDocument document, TextRange textRange)
    {
      myDocument = document;
      myTextRange = textRange;
    }

    public DocumentRange(IDocument document, int offset) : this(document, new TextRange(offset))
    {
    }

    public DocumentRange(IProjectFile projectFile, TextRange textRange)
      : this(DocumentManager.GetInstance(projectFile.GetSolution()).GetDocument(projectFile), textRange)
    {
    }

    public DocumentRange(IProjectFile projectFile, int offset) : this(projectFile, new TextRange(offset))
    {
    }

    public IDocument Document
    {
      get { return myDocument; }
    }

    public TextRange TextRange
    {
      get { return myTextRange; }
    }

    public bool IsValid
    {
      // Both parts are checked, so InvalidRange fails on its null document alone, whatever its
      // text range holds.
      get { return myDocument != null && myTextRange.IsValid; }
    }
  }
}
