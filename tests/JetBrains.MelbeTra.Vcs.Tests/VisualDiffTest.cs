using System.Text;
using System.Threading;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.Vcs.Diff;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Vcs.Tests
{
  /// <summary>
  /// The local changes window: two versions of a file side by side in text controls, the changed lines and words
  /// marked in each, the panes kept in step as one scrolls.
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class VisualDiffTest
  {
    private AddInHost myHost;

    /// <summary>
    /// The window runs in the add-in's shell (its documents' markers and markup are the shell's).
    /// </summary>
    [SetUp]
    public void SetUp()
    {
      Shell.Shell.Release();
      myHost = new AddInHost("A.cs", "class A {}\n");
    }

    [TearDown]
    public void TearDown()
    {
      myHost.Dispose();
    }

    private static string Lines(int from, int to)
    {
      StringBuilder text = new StringBuilder();
      for (int i = from; i < to; i++)
        text.Append("  int field" + i + ";\n");
      return text.ToString();
    }

    private static IHighlighter Find(IDocument document, string text, AreaType area)
    {
      foreach (IRangeHighlighter highlighter in DocumentMarkupManager.Instance.GetMarkupModel(document).GetAllHighlighters())
      {
        IHighlighter marked = highlighter as IHighlighter;
        if (marked != null && marked.AreaType == area && document.GetText(marked.Range).Trim().StartsWith(text))
          return marked;
      }
      return null;
    }

    /// <summary>
    /// The local version has five lines more after line 10, "old" became "new" in a line and a line was
    /// removed near the end: the added lines are marked in the local pane only, the removed one in the
    /// repository pane only, the changed word in both. Scrolling the local pane past the added lines leaves
    /// the repository pane five lines higher.
    /// </summary>
    [Test]
    public void ShowsTwoVersionsWithTheChangesMarked()
    {
      IDocument repository = DocumentFactory.Instance.CreateDocumentFromText(
        "class A\n{\n" + Lines(0, 10) + "  string old;\n" + Lines(10, 40) + "  int gone;\n}\n");
      IDocument local = DocumentFactory.Instance.CreateDocumentFromText(
        "class A\n{\n" + Lines(0, 10) + Lines(100, 105) + "  string new;\n" + Lines(10, 40) + "}\n");
      VisualDiffForm form = new VisualDiffForm(repository, "Repository: A.cs", local, "Local: A.cs");
      try
      {
        form.Show();
        Application.DoEvents();

        Assert.IsNotNull(Find(local, "int field100;", AreaType.LINES_IN_RANGE), "added lines");
        Assert.IsNull(Find(repository, "int field100;", AreaType.LINES_IN_RANGE));
        Assert.IsNotNull(Find(repository, "int gone;", AreaType.LINES_IN_RANGE), "removed line");
        Assert.IsNull(Find(local, "int gone;", AreaType.LINES_IN_RANGE));
        Assert.IsNotNull(Find(repository, "old", AreaType.EXACT_RANGE), "changed word");
        Assert.IsNotNull(Find(local, "new", AreaType.EXACT_RANGE), "changed word");
        Assert.IsNull(Find(local, "int field20;", AreaType.LINES_IN_RANGE), "equal lines are not marked");

        ITextControl localControl = null, repositoryControl = null;
        foreach (Control control in AllControls(form))
          if (control is ITextControl)
          {
            if (((ITextControl) control).Document == local)
              localControl = (ITextControl) control;
            else
              repositoryControl = (ITextControl) control;
          }
        localControl.ScrollingModel.SetVerticalScrollPosition(30);
        Application.DoEvents();
        Assert.AreEqual(25, repositoryControl.ScrollingModel.VisibleArea.TopLeftCorner.VisualLine);
      }
      finally
      {
        form.Dispose();
      }
    }

    private static System.Collections.ArrayList AllControls(Control parent)
    {
      System.Collections.ArrayList all = new System.Collections.ArrayList();
      foreach (Control control in parent.Controls)
      {
        all.Add(control);
        all.AddRange(AllControls(control));
      }
      return all;
    }
  }
}
