/*
 * Wraps a template so it can be offered as a suggestion; IsAvailable answers false for any editor.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using JetBrains.MelbeTra.Editor;

  public class SuggestableTemplate
  {
    private ITemplate myTemplate;

    public ITemplate Template
    {
      get { return myTemplate; }
    }

    public SuggestableTemplate(ITemplate template)
    {
      myTemplate = template;
    }

    public bool IsAvailable(IEditor editor)
    {
      return false;
    }
  }
}
