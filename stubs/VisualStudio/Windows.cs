// Stand-in for Visual Studio's windows (EnvDTE.Windows, EnvDTE.Window) and its Output window with
// its panes. The main window is a form of the host process; the Output window's panes keep their
// text and show it on the console.
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using EnvDTE;

namespace VisualStudio
{
  public partial class Windows : EnvDTE.Windows
  {
    private readonly Dte myDte;
    private readonly ArrayList myWindows = new ArrayList();

    public Windows(Dte dte)
    {
      myDte = dte;
      Add(new Window(dte, "Output", Constants.vsWindowKindOutput, new OutputWindow(dte)));
    }

    internal void Add(Window window)
    {
      myWindows.Add(window);
    }

    internal void Remove(Window window)
    {
      myWindows.Remove(window);
    }

    public int Count { get { return myWindows.Count; } }
    public EnvDTE.DTE DTE { get { return myDte; } }
    public EnvDTE.DTE Parent { get { return myDte; } }

    /// <summary>
    /// By one-based position, by caption, or by kind (a vsWindowKind constant); a window that is
    /// not there throws ArgumentException.
    /// </summary>
    public EnvDTE.Window Item(object index)
    {
      if (index is int)
        return (Window) myWindows[(int) index - 1];
      foreach (Window window in myWindows)
        if (window.Caption == (string) index || string.Compare(window.ObjectKind, (string) index, true) == 0)
          return window;
      throw new ArgumentException("No window " + index);
    }

    /// <summary>
    /// Over the windows open now: one may close while it is enumerated.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      return ((ArrayList) myWindows.Clone()).GetEnumerator();
    }
  }

  public partial class Window : EnvDTE.Window
  {
    private readonly Dte myDte;
    private readonly string myCaption;
    private readonly string myObjectKind;
    private readonly object myObject;
    private bool myVisible = true;

    /// <summary>
    /// The object is the window's content: a form for the main window, the Output window's object
    /// for it, the document's frame for a document window.
    /// </summary>
    public Window(Dte dte, string caption, string objectKind, object content)
    {
      myDte = dte;
      myCaption = caption;
      myObjectKind = objectKind;
      myObject = content;
    }

    public string Caption { get { return myCaption; } set { } }
    public string ObjectKind { get { return myObjectKind; } }
    public EnvDTE.vsWindowType Type { get { return myObject is Form ? vsWindowType.vsWindowTypeMainWindow : myObject is DocumentFrame ? vsWindowType.vsWindowTypeDocument : vsWindowType.vsWindowTypeToolWindow; } }
    public string Kind { get { return "Tool"; } }
    public object Object { get { return myObject is Form ? null : myObject; } }
    public EnvDTE.DTE DTE { get { return myDte; } }
    public EnvDTE.Windows Collection { get { return myDte.Windows; } }
    public EnvDTE.Document Document { get { return myObject is DocumentFrame ? ((DocumentFrame) myObject).Document : null; } }

    /// <summary>
    /// The handle of the window's form (the main window's); zero for a window without one.
    /// </summary>
    public IntPtr HWnd
    {
      get
      {
        Control control = myObject is DocumentFrame ? ((DocumentFrame) myObject).View : myObject as Control;
        return control == null ? IntPtr.Zero : control.Handle;
      }
    }

    public bool Visible
    {
      get { return myVisible; }
      set { myVisible = value; }
    }

    /// <summary>
    /// A document window is shown (and its view focused); any window becomes the active one.
    /// </summary>
    public void Activate()
    {
      if (myObject is DocumentFrame)
        ((DocumentFrame) myObject).Show();
      myDte.SetActiveWindow(this);
    }

    /// <summary>
    /// A document window closes its document.
    /// </summary>
    public void Close(vsSaveChanges SaveChanges)
    {
      Form form = myObject as Form;
      if (form != null)
        form.Close();
      if (myObject is DocumentFrame)
        ((DocumentFrame) myObject).Document.Close(SaveChanges);
      myVisible = false;
    }
  }

  public partial class OutputWindow : EnvDTE.OutputWindow
  {
    private readonly Dte myDte;
    private readonly OutputWindowPanes myPanes;

    public OutputWindow(Dte dte)
    {
      myDte = dte;
      myPanes = new OutputWindowPanes(dte);
    }

    public EnvDTE.OutputWindowPanes OutputWindowPanes { get { return myPanes; } }
    public EnvDTE.Window Parent { get { return myDte.Windows.Item(Constants.vsWindowKindOutput); } }
    public EnvDTE.DTE DTE { get { return myDte; } }
  }

  public partial class OutputWindowPanes : EnvDTE.OutputWindowPanes
  {
    private readonly Dte myDte;
    private readonly ArrayList myPanes = new ArrayList();

    public OutputWindowPanes(Dte dte)
    {
      myDte = dte;
    }

    public EnvDTE.OutputWindowPane Add(string Name)
    {
      OutputWindowPane pane = new OutputWindowPane(this, Name);
      myPanes.Add(pane);
      return pane;
    }

    /// <summary>
    /// By one-based position or by name; a pane that is not there throws ArgumentException.
    /// </summary>
    public EnvDTE.OutputWindowPane Item(object index)
    {
      if (index is int)
        return (OutputWindowPane) myPanes[(int) index - 1];
      foreach (OutputWindowPane pane in myPanes)
        if (pane.Name == (string) index)
          return pane;
      throw new ArgumentException("No output pane " + index);
    }

    public int Count { get { return myPanes.Count; } }
    public EnvDTE.DTE DTE { get { return myDte; } }
    public EnvDTE.OutputWindow Parent { get { return (EnvDTE.OutputWindow) myDte.Windows.Item(Constants.vsWindowKindOutput).Object; } }

    public IEnumerator GetEnumerator()
    {
      return myPanes.GetEnumerator();
    }
  }

  public partial class OutputWindowPane : EnvDTE.OutputWindowPane
  {
    private readonly OutputWindowPanes myPanes;
    private readonly string myName;
    private readonly string myGuid = "{" + System.Guid.NewGuid().ToString().ToUpper() + "}";
    private readonly StringBuilder myText = new StringBuilder();

    public OutputWindowPane(OutputWindowPanes panes, string name)
    {
      myPanes = panes;
      myName = name;
    }

    public string Name { get { return myName; } }
    public string Guid { get { return myGuid; } }
    public EnvDTE.DTE DTE { get { return myPanes.DTE; } }
    public EnvDTE.OutputWindowPanes Collection { get { return myPanes; } }

    public string Text
    {
      get { return myText.ToString(); }
    }

    public void OutputString(string Text)
    {
      myText.Append(Text);
      Console.Write(Text);
    }

    public void Clear()
    {
      myText.Length = 0;
    }

    public void Activate()
    {
    }
  }

  /// <summary>
  /// The status line of the main window: its text, and whether it is highlighted.
  /// </summary>
  public partial class StatusBar : EnvDTE.StatusBar
  {
    private readonly Dte myDte;
    private string myText = "";
    private bool myHighlighted;

    public StatusBar(Dte dte)
    {
      myDte = dte;
    }

    public EnvDTE.DTE DTE { get { return myDte; } }
    public EnvDTE.DTE Parent { get { return myDte; } }

    public string Text
    {
      get { return myText; }
      set { myText = value == null ? "" : value; }
    }

    public bool IsHighlighted
    {
      get { return myHighlighted; }
    }

    public void Highlight(bool Highlight)
    {
      myHighlighted = Highlight;
    }

    public void Clear()
    {
      myText = "";
      myHighlighted = false;
    }
  }
}
