/*
 * Tracks the one lookup window currently attached and raises events around showing it. A window
 * reports NotifyBeforeWindowShown and then NotifyAfterWindowShown, and IsWindowShowing is true
 * between the two calls. CreateLookup only builds a LookupForm; the window becomes current when it
 * reports NotifyBeforeWindowShown. HideLookup detaches and forgets it, returning false when none
 * is current.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.UI.Components;
using JetBrains.MelbeTra.Util;

namespace MelbeTra {
  public class LookupWindowManagerImpl : ILookupWindowManager {
    #region Fields
    public event EventHandler LookupWindowShown;
    public event EventHandler BeforeLookupWindowShown;
    private bool myIsWindowShowing = false;
    private ILookupWindow myCurrentWindow = null;
    #endregion

    #region Implementation
    public LookupWindowManagerImpl() {
    }

    public ILookupWindow CurrentLookupWindow {
      get {
        return myCurrentWindow;
      }
    }

    public bool IsWindowShowing {
      get {
        return myIsWindowShowing;
      }
    }
    #endregion

    #region Interface ILookupWindowManager Members
    public ILookupWindow CreateLookup(IEditor editor, TextRange textRange, IList lookupItems) {
      LookupForm form = new LookupForm(editor, textRange, lookupItems);

      return form;
    }

    public bool HideLookup() {
      if (myCurrentWindow == null) {
        return false;
      }

      Hide();

      return true;
    }

    public void NotifyBeforeWindowShown(ILookupWindow window) {
      Logger.Assert(window != null);
      // Only one window may be current, so the previous one must be hidden before another is
      // shown.
      Logger.Assert(myCurrentWindow == null);

      myCurrentWindow = window;
      myIsWindowShowing = true;

      if (BeforeLookupWindowShown != null) {
        BeforeLookupWindowShown(this, EventArgs.Empty);
      }
    }

    public void NotifyAfterWindowShown(ILookupWindow window) {
      Logger.Assert(myCurrentWindow != null);

      if (LookupWindowShown != null) {
        LookupWindowShown(this, EventArgs.Empty);
      }

      // Cleared after the handlers run, so they still see IsWindowShowing as true.
      myIsWindowShowing = false;
    }
    #endregion

    private void Hide() {
      Logger.Assert(myCurrentWindow != null);

      try {
        myCurrentWindow.Detach();
      }
      finally {
        // Cleared in finally so the manager forgets the window even if Detach throws, letting a
        // new window register.
        myCurrentWindow = null;
      }
    }
  }
}
