using System;
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The user at the host's editor for the code insight and editing commands: typing into the view
  /// (through the editor's command filters), waiting as a user pauses, and reading the windows the
  /// commands show.
  /// </summary>
  internal class Editing
  {
    /// <summary>
    /// Types the text into the host's view of the editor's document, a character at a time; a line
    /// break is the Enter key.
    /// </summary>
    public static void Type(AddInHost host, IEditor editor, string text)
    {
      VisualStudio.TextView view = host.Dte.RunningDocuments.Find(editor.Document.ProjectItem.Location).View;
      foreach (char ch in text)
        view.ExecCommand(ch == '\n' ? 3u : 1u, ch == '\n' ? null : (object) ch);
      Pause();
    }

    /// <summary>
    /// Lets the host run a moment, as a user pauses: the requests typing leaves (the popups after
    /// a dot or a parenthesis, due at once) run while their shell is there.
    /// </summary>
    public static void Pause()
    {
      DateTime end = DateTime.Now.AddMilliseconds(100);
      while (DateTime.Now < end)
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(10);
      }
    }

    /// <summary>
    /// Presses Escape in the host's view of the editor's document (closing the editor's popups).
    /// </summary>
    public static void Escape(AddInHost host, IEditor editor)
    {
      host.Dte.RunningDocuments.Find(editor.Document.ProjectItem.Location).View.ExecCommand(103, null);
      Application.DoEvents();
    }

    /// <summary>
    /// Waits until the highlighter has gone over the editor's document as it stands.
    /// </summary>
    public static void Highlighted(IEditor editor)
    {
      HighlightingManager manager = HighlightingManager.GetInstance(editor.Document.ProjectItem.GetSolution());
      AddInHost.WaitFor(delegate { return manager.IsEditorUpToDate(editor); });
    }

    /// <summary>
    /// The texts of the items a list window shows.
    /// </summary>
    public static string[] Items(global::MelbeTra.ListForm list)
    {
      ArrayList items = new ArrayList();
      for (int i = 0; i < list.ItemCount; i++)
        items.Add(((global::MelbeTra.IListItemDescriptor) list.ElementByIndex(i)).RichText.Text);
      return (string[]) items.ToArray(typeof (string));
    }

    /// <summary>
    /// The visible list window of the class of this name (the add-in keeps most of them internal),
    /// once it shows.
    /// </summary>
    public static global::MelbeTra.ListForm List(string className)
    {
      global::MelbeTra.ListForm list = null;
      AddInHost.WaitFor(delegate
      {
        foreach (Form form in Application.OpenForms)
          if (form.Visible && form.GetType().Name == className)
            list = (global::MelbeTra.ListForm) form;
        return list != null;
      });
      return list;
    }

    /// <summary>
    /// The items of the completion list the editor shows.
    /// </summary>
    public static string[] LookupItems()
    {
      return Items((global::MelbeTra.LookupForm) LookupWindowManager.Instance.CurrentLookupWindow);
    }

    /// <summary>
    /// Closes the completion list and the list windows left open, as Escape does.
    /// </summary>
    public static void CloseWindows()
    {
      if (LookupWindowManager.Instance.CurrentLookupWindow != null)
        LookupWindowManager.Instance.HideLookup();
      foreach (Form form in new ArrayList(Application.OpenForms))
        if (form is global::MelbeTra.ListForm && form.Visible)
          HostUser.Press(form, Keys.Escape);
      Pause();
    }
  }
}
