/*
 * Runs a quick-fix against a test file and writes the edited text out for comparison. Each fixture
 * names its data folder and builds its fix from the element of a chosen type that encloses the
 * caret. DoTest opens the editor at the caret, applies the fix's first action only when the fix is
 * available, saves the document as a .tmp file in that folder, and then calls Check with the item
 * name.
 */
using System.IO;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel.Test;
using NUnit.Framework;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Test
{
  public abstract class QuickFixTestBase : BaseTestWithEditor
  {
    protected abstract IQuickFix CreateQuickFix(TestEditor editor);

    /// <summary>
    /// Named Assert so derived fixtures can write Assert(cond); a false condition fails with the
    /// message "Bad test data".
    /// </summary>
    protected static void Assert(bool cond)
    {
      Assertion.Assert("Bad test data", cond);
    }

    protected static string GetTipText(Psi.IElement element)
    {
      // Walks forward from the element's tree node and stops at the first comment node, since
      // Predicate skips every other node. If no comment is found, the as-cast yields null and the
      // assert fails.
      Psi.ICommentNode tipNode = element.ToTreeNode().FindNextNode(Predicate) as Psi.ICommentNode;
      Assert(tipNode != null);
      return tipNode.CommentText;
    }

    private static Psi.TreeNodeActionType Predicate(Psi.ITreeNode node)
    {
      if (!(node is Psi.ICommentNode)) return Psi.TreeNodeActionType.CONTINUE;
      return Psi.TreeNodeActionType.ACCEPT;
    }

    protected Psi.IElement GetTypedElementFromEditor(TestEditor editor, System.Type type)
    {
      Psi.ITreeNode intersectingToken = DataContextUtil.GetSourceTokenFromEditor(editor);
      return intersectingToken.ToElement().GetContainingElement(type, true);
    }

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition caretPosition = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, caretPosition);

      IQuickFix fix = CreateQuickFix(editor);

      // When the fix is unavailable, nothing is executed and the .tmp output is the unedited text.
      if (fix.IsAvailable())
        fix.Actions[0].Execute(editor);

      string location = Path.Combine(Path.Combine(Util.PathUtil.TestDataPath, LocalTestDataPath), editor.Document.ProjectItem.Name + ".tmp");
      ((JetBrains.MelbeTra.Editor.Impl.DocumentImpl) editor.Document).SaveAs(location);
      Check(editor.Document.ProjectItem.Name, "text mismatch");
    }

    protected override void DoOneTest(string testName)
    {
      // The test name gets a .cs suffix, so test01 is passed on as test01.cs before
      // GetFullTestName is applied.
      DoTest(LocalTestDataPath, new string[] { GetFullTestName(testName + ".cs") });
    }
  }

  [TestFixture]
  public class AddBodyTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\AddBody"; }
    }

    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      Psi.IMethodDeclaration methodDeclaration = (Psi.IMethodDeclaration)GetTypedElementFromEditor(editor, typeof(Psi.IMethodDeclaration));
      Assert(methodDeclaration != null);
      return new CodeInsight.QuickFixes.Impl.AddBodyFix(methodDeclaration);
    }

    [Test]
    public void test01()
    {
      DoNamedTest();
    }
  } 
  
  [TestFixture]
  public class AddBreakTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\AddBreak"; }
    }

    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      Psi.ISwitchLabelStatement stmt = (Psi.ISwitchLabelStatement)GetTypedElementFromEditor(
        editor, typeof(Psi.ISwitchLabelStatement));
      Assert(stmt != null);
      return new CodeInsight.QuickFixes.Impl.AddBreakFix(stmt);
    }

    [Test]
    public void test01()
    {
      DoNamedTest();
    }
  } 
  
  [TestFixture]
  public class AddReturnTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\AddReturn"; }
    }

    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      Psi.IFunctionDeclaration funcDeclaration = (Psi.IFunctionDeclaration)GetTypedElementFromEditor(editor, typeof(Psi.IFunctionDeclaration));
      Assert(funcDeclaration != null);
      return new CodeInsight.QuickFixes.Impl.AddReturnFix(funcDeclaration);
    }

    [Test]
    public void test01()
    {
      DoNamedTest();
    }
  }
}
