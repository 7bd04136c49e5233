using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.UI.PopupWindowManager
{
  /// <summary>
  /// A window context that popups follow: the window raises what happens in it (any action, a scroll, a selection
  /// change, losing the focus, Escape), and tells where its popups go by default (CreateDefaultPositionProvider).
  /// </summary>
  public abstract class PopupWindowContextBase : UserDataHolder, IPopupWindowContext
  {
    public event EventHandler AnyAction;
    public event EventHandler Scroll;
    public event EventHandler SelectionChanged;
    public event EventHandler Deactivated;
    public event EventHandler EscapePressed;

    public abstract IPositionProvider CreateDefaultPositionProvider();

    /// <summary>
    /// Lays a popup out at the default position of this context.
    /// </summary>
    public IPopupLayouter CreateLayouter()
    {
      return new DockingLayouter(new StaticAnchoringRect(CreateDefaultPositionProvider().GetPosition(System.Drawing.Size.Empty).Location));
    }

    protected void RaiseAnyAction()
    {
      Raise(AnyAction);
    }

    protected void RaiseScroll()
    {
      Raise(Scroll);
    }

    protected void RaiseSelectionChanged()
    {
      Raise(SelectionChanged);
    }

    protected void RaiseDeactivated()
    {
      Raise(Deactivated);
    }

    private void Raise(EventHandler handler)
    {
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    public void FireAnyAction()
    {
      RaiseAnyAction();
    }

    public void FireScroll()
    {
      RaiseScroll();
    }

    public void FireSelectionChanged()
    {
      RaiseSelectionChanged();
    }

    public void FireDeactivated()
    {
      RaiseDeactivated();
    }
  }
}
