/*
 * Opens a solution written to a temporary folder, shows a text control over one of its documents
 * in a form, and checks that typed characters edit the document, move the caret and shift a
 * highlighter, and that the highlighter's background is painted under its text. The shell starts
 * once for the fixture and is released, with the folder, at its end. The test closes its form and
 * solution in a finally block.
 */
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Services.Tests.ProjectModel;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Services.Tests.TextControl
{
  /// <summary>
  /// The WinForms text control on a C# file of a solution opened from disk, in a form under the
  /// test shell. Needs a display (Xvfb).
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class TextControlTest
  {
    private string myDirectory;

    [OneTimeSetUp]
    public void SetUp()
    {
      TheShell.InitUnitTestModel();
      TheShell.Instance.Startup();
      // A fresh GUID in the folder name keeps each run's files apart; TearDown deletes the folder
      // recursively.
      myDirectory = Path.Combine(Path.GetTempPath(), "textcontrol-" + System.Guid.NewGuid().ToString("N"));
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      TheShell.Release();
      Directory.Delete(myDirectory, true);
    }

    [Test]
    public void ShowsAFileWithAHighlighterAndTypingChangesTheDocument()
    {
      // SolutionFiles.Write fills the folder and answers the solution file's path, so the solution
      // is opened from disk.
      ISolution solution = SolutionManager.Instance.OpenSolution(new FileSystemPath(SolutionFiles.Write(myDirectory)), new SimpleTaskExecutor());
      IProjectFile file = (IProjectFile) solution.GetProject("Shapes").GetSubItem("Square.cs");
      IDocument document = DocumentManager.GetInstance(solution).GetDocument(file);
      IWinFormTextControl control = TextControlManager.Instance.CreateTextControl(document);
      Form form = new Form();
      form.ClientSize = new Size(400, 200);
      control.ContentControl.Dock = DockStyle.Fill;
      form.Controls.Add(control.ContentControl);
      // Showing the form sizes the control through Dock.Fill, and the bitmap below takes that
      // size.
      form.Show();
      try
      {
        int name = SolutionFiles.SquareSource.IndexOf("Square");
        IHighlighter highlighter = control.MarkupModel.AddHighlighter(null, new TextRange(name, name + "Square".Length), AreaType.EXACT_RANGE, 0,
          new HighlighterAttributes(Color.Black, Color.Yellow), ErrorStripeAttributes.Empty, null);
        control.CaretModel.MoveTo(document.GetLineStartOffset(2), TextControlScrollType.MakeVisible);
        control.WindowModel.Focus();
        control.SimulateCharTyped('/');
        control.SimulateCharTyped('/');

        // The two slashes go in before the line's existing text, so "  // a square" becomes "//
        // // a square".
        Assert.AreEqual("//  // a square", document.GetLine(2));
        Assert.AreEqual(document.GetLineStartOffset(2) + 2, control.CaretModel.Offset);
        // Text inserted before a highlighter's range shifts its start by the inserted length: name
        // + 2.
        Assert.AreEqual(name + 2, highlighter.Range.StartOffset);

        // The highlighter is drawn where its text stands.
        Point at = control.ContentControl.PointToClient(control.GetScreenPositionFromOffset(highlighter.Range.StartOffset + 1));
        using (Bitmap bitmap = new Bitmap(control.ContentControl.Width, control.ContentControl.Height))
        {
          control.ContentControl.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
          // The pixel one right and one down from the second highlighted character's position lies
          // inside the range's box, so it must show the yellow background.
          Assert.AreEqual(Color.Yellow.ToArgb(), bitmap.GetPixel(at.X + 1, at.Y + 1).ToArgb());
        }
      }
      finally
      {
        form.Dispose();
        SolutionManager.Instance.CloseSolution(solution);
      }
    }
  }
}
