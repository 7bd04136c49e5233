/*
 * Abstract contract for the service that keeps registered templates and creates and runs them in
 * an editor. Callers reach the single registered implementation through Instance.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using JetBrains.MelbeTra.Component;
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.Util;

  public abstract class TemplateManager
  {
    protected TemplateManager()
    {
    }

    public static TemplateManager Instance
    {
      // Fetches the implementation registered in the shell's component container under the
      // TemplateManager type, on each access.
      get { return (TemplateManager) ((IComponentContainer)Shell.Instance).GetComponent(typeof(TemplateManager)); }
    }

    public abstract ITemplate[] Templates { get;}

    public abstract void RegisterTemplate(ITemplate template);

    public abstract void RemoveTemplate(ITemplate template);

    public abstract ITemplate CreateTemplate(string text, TemplateField[] templateFields, TemplateKind kind);

    public abstract TemplateFieldInfo CreateTemplateFieldInfo(TemplateField templateField, TextRange[] textRanges);

    public abstract string GetPossiblePrefix(IEditor editor);

    public abstract ITemplate GetTemplate(string shortcut);

    public abstract ITemplate[] GetTemplates(IEditor editor);

    public abstract ITemplate GetTemplateAndRemoveShortcut(IEditor editor);

    public abstract ITemplateResult ExecuteOver(TemplateFieldInfo[] templateFieldInfos, TextRange endSelectionRange, IEditor editor);

    public abstract ITemplateResult Execute(ITemplate template, IEditor editor);
  }
}
