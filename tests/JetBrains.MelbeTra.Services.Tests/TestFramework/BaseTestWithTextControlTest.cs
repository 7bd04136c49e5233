/*
 * Runs the marked-file test base on a single temporary file: the base turns the file into a
 * one-project solution and calls DoTest, which records the caret movements and the document text.
 * The test then checks that the markers were stripped from the text, while a brace pair that is
 * not a marker ("{0}") stays. It also checks that the source and target markers became one
 * movement with the expected offsets. The shell is started once for the fixture and released at
 * the end.
 */
using System.IO;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TestFramework;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Services.Tests.TestFramework
{
  /// <summary>
  /// The newer test base as the newer fixtures use it: a marked file becomes a one-project
  /// solution, and the fixture's DoTest(IProject) reads the caret movements of the markers.
  /// </summary>
  [TestFixture]
  public class BaseTestWithTextControlTest : BaseTestWithTextControl
  {
    /// <summary>
    /// Filled in by DoTest so the test can assert on them after DoTestFiles returns.
    /// </summary>
    private CaretMovement[] myMovements;
    private string myText;

    [OneTimeSetUp]
    public void Start()
    {
      TheShell.InitUnitTestModel();
      TheShell.Instance.Startup();
    }

    [OneTimeTearDown]
    public void Stop()
    {
      TheShell.Release();
    }

    /// <summary>
    /// Takes the file name from the first movement and reads that file's document text from the
    /// solution.
    /// </summary>
    protected override void DoTest(IProject project)
    {
      myMovements = GetCaretMovements();
      IProjectItem item = GetProjectFile(myMovements[0].SourcePosition.FileName);
      myText = DocumentManager.GetInstance(Solution).GetDocument(item).GetText();
    }

    [Test]
    public void MarkersBecomeCaretMovementsInTheSolutionsFile()
    {
      string file = Path.Combine(Path.GetTempPath(), "Marked" + System.Guid.NewGuid().ToString("N") + ".cs");
      // {source1} and {target1} mark a caret movement, {on:Make:static} is another marker, and
      // "{0}" inside the string literal is ordinary text that must survive.
      File.WriteAllText(file, "class {source1}A{target1} { int {on:Make:static}x; void F() {} string S = \"{0}\"; }");
      try
      {
        // The finally block deletes the temporary file even when DoTestFiles throws.
        DoTestFiles(file);
      }
      finally
      {
        File.Delete(file);
      }
      Assert.AreEqual("class A { int x; void F() {} string S = \"{0}\"; }", myText);
      Assert.AreEqual(1, myMovements.Length);
      // "class " is six characters, so the source marker sits at 6 and the target marker, after
      // "A", at 7.
      Assert.AreEqual(6, myMovements[0].SourcePosition.Offset);
      Assert.AreEqual(7, myMovements[0].TargetPosition.Offset);
    }
  }
}
