/*
 * Single shared set of display switches for the type browser, read by the nodes' Children getters
 * while the tree is built. By default types and members are grouped by kind and assembly internals
 * are hidden. Each setter raises OptionsChanged only when the value actually changes, so setting
 * the current value notifies no one.
 */
using System;

namespace JetBrains.MelbeTra.TypeBrowser
{
  internal class ViewOptions
  {
    private bool myGroupMembersByKind = true;
    private bool myGroupTypesByKind = true;
    private bool myShowAssemblyInternals = false;

    public static ViewOptions Instance = new ViewOptions();

    public event EventHandler OptionsChanged;

    private void RaiseOptionsChanged()
    {
      if (OptionsChanged != null)
        OptionsChanged(this, EventArgs.Empty);
    }

    public bool GroupMembersByKind
    {
      get { return myGroupMembersByKind; }
      set
      {
        if (myGroupMembersByKind == value)
          return;
        myGroupMembersByKind = value;
        RaiseOptionsChanged();
      }
    }

    public bool GroupTypesByKind
    {
      get { return myGroupTypesByKind; }
      set
      {
        if (myGroupTypesByKind == value)
          return;
        myGroupTypesByKind = value;
        RaiseOptionsChanged();
      }
    }

    public bool ShowAssemblyInternals
    {
      get { return myShowAssemblyInternals; }
      set
      {
        if (myShowAssemblyInternals == value)
          return;
        myShowAssemblyInternals = value;
        RaiseOptionsChanged();
      }
    }
  }
}
