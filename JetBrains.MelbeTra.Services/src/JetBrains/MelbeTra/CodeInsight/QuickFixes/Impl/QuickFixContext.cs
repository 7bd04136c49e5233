/*
 * Value handed to the quick-fix UI with what one display needs: the editor, the screen point,
 * whether the single entry is a popup fix, and per-fix enable and disable calls that go on to the
 * QuickFixManager.
 */
using System.Drawing;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal struct QuickFixContext : IUIQuickFixContext
  {
    private IEditor myEditor;
    private Point myPoint;
    private QuickFixManager myManager;
    private bool myShowPopup;

    public QuickFixContext(IEditor editor, Point point, QuickFixManager manager, bool showPopup)
    {
      myEditor = editor;
      myPoint = point;
      myManager = manager;
      myShowPopup = showPopup;
    }

    /// <summary>
    /// True when QuickFixManager chose a popup fix; the list shown then holds only that fix.
    /// </summary>
    public bool ShowPopup { get { return myShowPopup; } }

    public Point ScreenPoint
    {
      get { return myPoint; }
    }

    public IEditor Editor
    {
      get { return myEditor; }
    }

    public string QuickFixFamilyText(IQuickFix quickFix)
    {
      return quickFix.FamilyText;
    }

    public bool IsEnabled(IQuickFix quickFix)
    {
      return myManager.Enabled(quickFix);
    }

    public void Disable(IQuickFix quickFix)
    {
      myManager.Disable(quickFix);
    }

    public void Enable(IQuickFix quickFix)
    {
      myManager.Enable(quickFix);
    }
  }
}
