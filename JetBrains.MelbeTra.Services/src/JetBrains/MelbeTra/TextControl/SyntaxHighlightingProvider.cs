using System.Collections;
using System.IO;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.TextControl
{
  /// <summary>
  /// The syntax highlighting each language registers for a solution; a text control made for a
  /// document of the solution colors it with its language's.
  /// </summary>
  public class SyntaxHighlightingProvider
  {
    private static readonly Hashtable ourInstances = new Hashtable();
    private readonly Hashtable myHighlightings = new Hashtable();

    public static SyntaxHighlightingProvider GetInstance(ISolution solution)
    {
      lock (ourInstances)
      {
        SyntaxHighlightingProvider provider = (SyntaxHighlightingProvider) ourInstances[solution];
        if (provider == null)
          ourInstances[solution] = provider = new SyntaxHighlightingProvider();
        return provider;
      }
    }

    public void RegisterHighlighter(LanguageType language, ISyntaxHighlighting highlighting)
    {
      myHighlightings[language] = highlighting;
    }

    public ISyntaxHighlighting GetHighlighting(LanguageType language)
    {
      return (ISyntaxHighlighting) myHighlightings[language];
    }

    /// <summary>
    /// The highlighting of the document's language (by its file's extension), or null.
    /// </summary>
    public static ISyntaxHighlighting ForDocument(IDocument document)
    {
      IProjectItem item = document == null ? null : document.ProjectItem;
      ISolution solution = item == null ? null : item.GetSolution();
      if (solution == null)
        return null;
      SyntaxHighlightingProvider provider;
      lock (ourInstances)
        provider = (SyntaxHighlightingProvider) ourInstances[solution];
      return provider == null ? null : provider.GetHighlighting(LanguageService.GetLanguageTypeByFileExtension(Path.GetExtension(item.Name)));
    }
  }
}
