/*
 * For each caret movement marked in the test file, opens an editor at the source position and
 * takes the token under the caret. It asks GotoNextMethodActionHandler for the next element and
 * asserts that the element's navigation offset equals the marked target offset.
 */
using NUnit.Framework;
using JetBrains.MelbeTra.Actions;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;


namespace IDE.Actions.Test
{
  [TestFixture]
  public class GotoNextMethod2Test: BaseTestWithEditor
  {
    protected override string LocalTestDataPath
    {
      get
      {
        return @"actions\gotoNextMethod2";
      }
    }

    [Test]
    public void test1()
    {
      DoTestFile("test1");
    }

    public void DoTestFile(string testName)
    {
      // Only the base name is passed in, and ".cs" is appended here before it is resolved to a
      // full test path.
      DoTest(LocalTestDataPath, GetFullTestName(testName + ".cs"));
    }

    protected override void DoTest(TestProject project)
    {
      foreach (CaretMovement movement in GetCaretMovements())
      {
        // A new editor is opened for every movement, so each check starts from its own source
        // position.
        IEditor editor = OpenEditor(project, movement.SourcePosition);
        ITreeNode token = DataContextUtil.GetSourceTokenFromEditor(editor);
        ITreeNode target = new GotoNextMethodActionHandler(token).GetNextElement();

        // The message includes both offsets and the text of the reached element, which shows where
        // navigation actually landed when the offsets differ.
        Assertion.Assert("Expected offset:" + movement.TargetPosition.Offset +
                      ", got offset:" + target.GetNavigationOffset() + "\nNavigated to the element:\n" +
                      target.GetText(),
          target.GetNavigationOffset () == movement.TargetPosition.Offset);

      }
    }
  }
}
