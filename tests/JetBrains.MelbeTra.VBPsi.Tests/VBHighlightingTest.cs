/*
 * Starts the unit-test shell with the VB assembly loaded, writes a one-project solution whose only
 * source is a VB file, and opens it. The test checks that highlighting reports a syntax error and
 * a dead preprocessor branch at exact offsets, and that the document's syntax highlighting colors
 * a keyword blue. SetUp must run before the test so the shell and the directory name exist, and
 * TearDown releases the shell and deletes the directory. WriteSolution and Source are internal, so
 * other tests of the assembly can build the same solution.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.Impl;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.VBPsi.Tests
{
  /// <summary>
  /// A .vb file of a solution under the test shell with the VB assembly loaded: the core's
  /// highlighter runs the VB stage on it, and its text control colors VB keywords.
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class VBHighlightingTest
  {
    /// <summary>
    /// The Dim line ends after '=' with no initializer, which gives the syntax error, and the #If
    /// False block is the inactive branch; the test computes its expected offsets from this text.
    /// </summary>
    internal const string Source =
      "Module Program\n" +
      "  Sub Main()\n" +
      "    Dim x As Integer = \n" +
      "#If False Then\n" +
      "    x = 2\n" +
      "#End If\n" +
      "  End Sub\n" +
      "End Module\n";

    private string myDirectory;

    [OneTimeSetUp]
    public void SetUp()
    {
      TheShell.InitUnitTestModel();
      TheShell.Instance.Startup();
      TheShell.Instance.LoadAssemblies(typeof(VBLanguageService).Assembly);
      // The directory is only named here; WriteSolution creates it when the test runs.
      myDirectory = Path.Combine(Path.GetTempPath(), "vbhighlighting-" + System.Guid.NewGuid().ToString("N"));
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      TheShell.Release();
      Directory.Delete(myDirectory, true);
    }

    internal static string WriteSolution(string directory)
    {
      Directory.CreateDirectory(Path.Combine(directory, "App"));
      // A minimal solution file names one project, App\App.csproj, and that project lists
      // Program.vb as its only Compile item.
      File.WriteAllText(Path.Combine(directory, "App.sln"),
        "Microsoft Visual Studio Solution File, Format Version 9.00\n" +
        "Project(\"{F184B08F-C81C-45F6-A57F-5ABD9991F28F}\") = \"App\", \"App\\App.csproj\", \"{44444444-4444-4444-4444-444444444444}\"\nEndProject\n");
      File.WriteAllText(Path.Combine(directory, "App/App.csproj"),
        "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><ItemGroup>" +
        "<Compile Include=\"Program.vb\" /></ItemGroup></Project>");
      // Program.vb gets Source unchanged, so offsets into Source are offsets into the document.
      File.WriteAllText(Path.Combine(directory, "App/Program.vb"), Source);
      return Path.Combine(directory, "App.sln");
    }

    /// <summary>
    /// Gathers each highlighting as one string of type, original start-end offsets and tooltip
    /// text, so the test can compare them all in one assertion.
    /// </summary>
    private class Collector : AbstractHighlighter
    {
      public readonly ArrayList Infos = new ArrayList();

      public override void AddHighlightInfo(Key key, IHighlightInfo info)
      {
        Infos.Add(info.Type + " " + info.OriginalRange.StartOffset + "-" + info.OriginalRange.EndOffset + " " + info.ToolTipProvider.GetTipText(null));
      }
    }

    [Test]
    public void StageReportsSyntaxErrorsAndTheTextControlColorsKeywords()
    {
      // The solution is closed in finally, so a failed assertion does not leave it open in the
      // shell.
      ISolution solution = SolutionManager.Instance.OpenSolution(new FileSystemPath(WriteSolution(myDirectory)), new SimpleTaskExecutor());
      try
      {
        IProjectFile file = (IProjectFile) solution.GetProject("App").GetSubItem("Program.vb");
        IFile psiFile = PsiManager.PsiFile(file);
        Assert.IsInstanceOf(typeof(IVBFile), psiFile);

        Collector highlighter = new Collector();
        highlighter.DoHighlight(psiFile);
        // IndexOf finds the '=' of "= \n" and +1 moves to the space after it, so the error range
        // is that one space.
        int error = Source.IndexOf("= \n") + 1;
        // The dead range starts at the indentation of "x = 2" and ends where "#End If" begins.
        int dead = Source.IndexOf("    x = 2");
        // Exactly these two entries are expected, in this order, so any other highlighting
        // reported fails the test.
        Assert.AreEqual(new string[] {
          "ERROR " + error + "-" + (error + 1) + " Variable initializer expected",
          "DEADCODE " + dead + "-" + Source.IndexOf("#End If") + " Inactive preprocessor branch" }, highlighter.Infos.ToArray(typeof(string)));

        IDocument document = DocumentManager.GetInstance(solution).GetDocument(file);
        IWinFormTextControl control = TextControlManager.Instance.CreateTextControl(document);
        ISyntaxHighlighting syntax = SyntaxHighlightingProvider.ForDocument(document);
        Assert.IsNotNull(syntax, "the .vb file's text control is colored by VB");
        HighlighterAttributes attributes;
        int sub = Source.IndexOf("Sub Main");
        // The offset sub + 1 lies inside "Sub", and the returned range is the one the keyword's
        // attributes cover.
        TextRange range = syntax.GetAttributesForOffset(control, sub + 1, out attributes);
        Assert.AreEqual(new TextRange(sub, sub + 2), range);
        Assert.AreEqual(Color.Blue, attributes.ForeColor);
        syntax.GetAttributesForOffset(control, Source.IndexOf("Main"), out attributes);
        // "Main" is an identifier and gets no attributes, so the out value is null.
        Assert.IsNull(attributes);
        // The text control is disposed before the solution is closed in finally.
        control.Dispose();
      }
      finally
      {
        SolutionManager.Instance.CloseSolution(solution);
      }
    }
  }
}
