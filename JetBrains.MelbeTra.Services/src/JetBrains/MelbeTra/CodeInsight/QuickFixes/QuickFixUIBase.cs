/*
 * Base for a quick fix user interface. Subclasses supply showing, hiding and applying fixes plus
 * the import and implement popups, while the concrete members here forward to the QuickFixManager
 * instance. Each of those members tolerates a missing manager: reads report false, and writes and
 * forced shows do nothing.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
namespace JetBrains.MelbeTra.CodeInsight.QuickFixes
{
  /// <summary>
  /// The quick fix UI: this implements quick fix showing/hiding and applying.
  /// </summary>
  public abstract class QuickFixUIBase : IQuickFixUI
  {
    #region IQuickFixUI implementation

    public abstract void ShowQuickFixes(IQuickFix[] quickFixes, IUIQuickFixContext context);
    public abstract void HideQuickFixes();
    public abstract void ApplyQuickFixes();
    public abstract bool DoNotShowUI { get; }
    public abstract bool DoNotHideUI { get; }
    public abstract void ImportType(IEditor editor, IElement anchor, IDeclaredElementInfo[] alternatives, ImportTypeHandler handler);
    public abstract void ImplementMembers(Generator generator, string caption, int offset);
    public abstract bool ImportPopupIsShown();

    #endregion
    
    protected void ForceShowQuickFixes(bool hide)
    {
      QuickFixManager quickFixManager = QuickFixManager.Instance;
      if (quickFixManager != null)
        quickFixManager.ForceShowQuickFixes(hide);
    }

    public bool QuickFixesAvailable
    {
      get
      {
        QuickFixManager quickFixManager = QuickFixManager.Instance;
        return quickFixManager != null && quickFixManager.QuickFixesAvailable();
      }
    }

    /// <summary>
    /// While QuickFixManager.Instance is null the getter reports false and the setter has no
    /// effect.
    /// </summary>
    public bool ShowQuickFixPopup {
      get
      {
        QuickFixManager quickFixManager = QuickFixManager.Instance;
        return quickFixManager != null && quickFixManager.ShowPopup;
      }
      set
      {
        QuickFixManager quickFixManager = QuickFixManager.Instance;
        if (quickFixManager != null)
          quickFixManager.ShowPopup = value;
      }
    }
  }
}
