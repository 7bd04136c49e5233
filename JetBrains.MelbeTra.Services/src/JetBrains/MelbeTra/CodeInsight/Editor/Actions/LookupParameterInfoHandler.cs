/*
 * Supplies parameter info for the item selected in a lookup window, taking the candidates from
 * that item with no current parameter (-1) and an invalid range. In automatic mode a change of
 * selected item detaches the handler. Otherwise the context is rebuilt for the new item, Escape in
 * the host editor detaches it, and any action also hides the popup. Each change raises
 * ContextChanged so the popup can update or close.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  public class LookupParameterInfoHandler : IParameterInfoHandler
  {
    private ILookupWindow myLookupWindow;
    private ParameterInfoContext myContext;
    private bool myIsAutomatic = false;

    public LookupParameterInfoHandler(ILookupWindow lookupWindow, bool automatic)
    {
      myLookupWindow = lookupWindow;
      myLookupWindow.CurrentItemChanged += new EventHandler(CurrentItemChanged);
      myLookupWindow.BeforeWindowClosed += new EventHandler(WindowClosed);
      myIsAutomatic = automatic;
      // Only the non-automatic mode listens for Escape; Detach removes that handler under the same
      // condition.
      if (!automatic)
      {
        EditorActionsManager.Instance.AddEscapeHandler(lookupWindow.HostEditor, new EditorEscapeHandler(EscapePressed));
      }
      EvaluateContext();      
    }

    private void EscapePressed(object sender, KeyPressedEventArgs e)
    {
      Detach();
      InvokeContextChanged();
    }

    public LookupParameterInfoHandler(ILookupWindow lookupWindow) : this(lookupWindow, true)
    {
    }

    private void EvaluateContext()
    {
      if (myLookupWindow == null)
      {
        Detach();
        return;
      }
      IParameterInfoProvider paramInfoProvider = myLookupWindow.CurrentItem as IParameterInfoProvider;
      // An item that does not provide parameter info detaches the handler and builds no new
      // context.
      if (paramInfoProvider == null)
      {        
        Detach();
        return;
      }

      myContext = new ParameterInfoContext(paramInfoProvider.Invocables, -1, TextRange.InvalidRange);
    }


    private void WindowClosed(object sender, EventArgs e)
    {
      Detach();
      InvokeContextChanged();
    }

    private void CurrentItemChanged(object sender, EventArgs e)
    {
      if (!myIsAutomatic)
      {
        EvaluateContext();
      }
      else
      {
        Detach();
      }
      InvokeContextChanged();            
    }

    private void InvokeContextChanged()
    {
      if (ContextChanged != null)
      {
        ContextChanged(this, EventArgs.Empty);
      }
    }

    public void Detach()
    {
      // Work happens only while a context exists, so a repeated call does nothing.
      if (myContext != null)
      {
        if (!myIsAutomatic)
        {
          EditorActionsManager.Instance.RemoveEscapeHandler(myLookupWindow.HostEditor, new EditorEscapeHandler(EscapePressed));
        }
        myContext = null;
        myLookupWindow.CurrentItemChanged -= new EventHandler(CurrentItemChanged);        
        myLookupWindow.BeforeWindowClosed -= new EventHandler(WindowClosed);
        myLookupWindow = null;
      }
    }

    public ParameterInfoContext Context
    {
      get
      {        
        if (myContext != null && myContext.Invocables.Length>0)
        {
          myContext.Invocables[0].GetManager().CommitAllDocuments();
        }
        return myContext;
      }
    }

    public event EventHandler ContextChanged;

    public HideFlags HideFlags
    {
      get
      {
        if (!myIsAutomatic)
        {
          return HideFlags.SelectionChanged | HideFlags.AnyAction;
        }
        else
        {
          return HideFlags.SelectionChanged;
        }
      }
    }

    public IPositionProvider PositionProvider
    {
      get
      {
        // The popup is placed to the right of the lookup window, with the Choose flag also set.
        return new LookupPositionProvider(new LookupView(myLookupWindow), RelativeLookupPosition.Right | RelativeLookupPosition.Choose);
      }
    }

    public void BeforeShowWindow()
    {
    }

    public void AfterShowWindow(IWindow window)
    {
    }

    /// <summary>
    /// Requires a window whose current item provides parameter info.
    /// </summary>
    public static bool ActionIsAvailable(ILookupWindow lookupWindow)
    {
      if (lookupWindow == null)
      {
        return false;
      }
      if (lookupWindow.CurrentItem == null)
      {
        return false;
      }
      if (!(lookupWindow.CurrentItem is IParameterInfoProvider))
      {
        return false;
      }
      return true;
    }

    public bool AdjustWindowLocation
    {
      get
      {
        return false;
      }
    }
  }
}
