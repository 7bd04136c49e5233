/*
 * Base for editor tests that change the syntax tree at the caret: a derived test calls DoTest with
 * a data file and a delegate, and the inherited test run opens the file in an editor. The DoTest
 * override then finds the token under the caret and passes it to the delegate. It writes the
 * changed file text to a .tmp file, checks it against the expected file, and parses the text
 * again. The two trees are then compared node by node.
 */
using JetBrains.MelbeTra.Util.Test;
using System.IO;
using System.Runtime.InteropServices;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Parsing;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test {
  public abstract class BaseWriteInterfaceTest: BaseTestWithEditor {
    /// <summary>
    /// Full path of the Windows Forms assembly in the running runtime's own directory.
    /// </summary>
    public static readonly string WINFORMS_DLL = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "System.Windows.Forms.dll");
    


    protected override void DoTest(TestProject testProject) {
      testProject.AddAssemblyReference(WINFORMS_DLL);  // Необходмио в связи с появлением конфликтующих символов SizeF
 
      CaretPosition caretPosition = GetCaretPosition();
      TestEditor testEditor = OpenEditor(testProject, caretPosition);

      IDataContext dataContext = GetDataContext(testEditor);

      IProjectItem projectItem = (IProjectItem)dataContext.GetData("projectItem");
      IFile testFile = PsiManager.GetInstance(((IProjectModelElement)projectItem).GetSolution()).GetPsiFile(projectItem);
      IFileNode fileNode = (IFileNode)testFile.ToTreeNode();
      ITreeNode node = fileNode.FindTokenAt(caretPosition.Offset);

      if (node == null)
        throw new TestFailureException("Cannot find token under cursor");

      // The delegate is set only while DoTest(string, TestProcessor) runs; if this override is
      // entered with the field still null, this call throws NullReferenceException.
      testProcessor(node);

      string output = fileNode.GetText();                // Представление полученного дерева
                                                         // в виде string
      string fileName = Path.GetFileName(projectItem.Location);
                                                         // Сохранение полученного кода 
      StreamWriter writer = new StreamWriter(GetFullTestName(fileName+".tmp"));
      writer.Write(output);
      writer.Close();

      // The new parse is made from the written text alone, so the comparison below shows whether
      // the changed tree matches what a parser would build from its own text.
      IFileNode parsedFileNode = ParserService.ParseFile(output.ToCharArray(), LanguageType.CSHARP);

      Check(fileName, "text mismatch");                  // Сравнение с ожидаемым файлом
      
      CompareTrees(fileNode, parsedFileNode);            // Сравнение с результатами нового разбора
   }  

    /// <summary>
    /// Recursive structural check that throws TestFailureException at the first node whose text or
    /// type differs.
    /// </summary>
    private void CompareTrees(ITreeNode tree1, ITreeNode tree2) {
      if (tree1.GetText() != tree2.GetText())
        throw new TestFailureException("Tree text mismatch");

      // Node types may differ only when both nodes are IBlock.
      if (tree1.GetType() != tree2.GetType() && (!(tree1 is IBlock) || !(tree2 is IBlock)))
        throw new TestFailureException("Tree element types mismatch");

      // Children are walked in step; if one node has fewer children, a null reaches the recursive
      // call and GetText throws NullReferenceException.
      for (ITreeNode left=tree1.FirstChild, right=tree2.FirstChild; true; left=left.NextSibling, right=right.NextSibling) {
        if (left == null && right == null) 
          break;
        CompareTrees(left, right);
      }
    }

    protected delegate void TestProcessor(ITreeNode node);

    private TestProcessor testProcessor;

    public BaseWriteInterfaceTest() {
      testProcessor = null;
    }

    protected void DoTest(string testDataFile, TestProcessor testProcessor) {
      this.testProcessor = testProcessor;
      
      base.DoTest(LocalTestDataPath, 
             new string[] { GetFullTestName(testDataFile) });

      // Reset only when base.DoTest returns normally; an exception leaves the delegate stored.
      this.testProcessor = null;
    }
  }
}
