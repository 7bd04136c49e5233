/*
 * Checks which elements UsingUtil.GetImportConflicts reports for a candidate using directive. A
 * comment at the caret supplies the namespace name. The nearest enclosing type or namespace holder
 * is the scope that is checked. A temporary copy of the file, with the using directive prepended,
 * resolves that name to an INamespace. Each conflict's text and start offset are written to a .tmp
 * file for Check.
 */
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Lexing;

using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Test
{
  [TestFixture]
  public class UsingUtilTest : BaseTestWithEditor
  {
    protected override string LocalTestDataPath { get { return @"psi\usingUtil"; } }
    public UsingUtilTest() {}

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition caretPosition = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, caretPosition);
      IDataContext dataContext = GetDataContext(editor);
      IProjectItem projectItem = (IProjectItem)dataContext.GetData("projectItem");

      IFile psiFile = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
      IFileNode fileNode = (IFileNode)psiFile.ToTreeNode();

      ITreeNode node = fileNode.FindTokenAt(caretPosition.Offset);
      Logger.Assert(node is ICommentNode);
      
      // The token at the caret must be a comment, and its text becomes the namespace in a using
      // directive such as using A.B; built as plain text.
      string text = "using " + ((ICommentNode)node).CommentText + ";";
      ITypeAndNamespaceHolder typeOrNode = null;

      // The walk climbs parents until an element is an ITypeAndNamespaceHolder. If none is found
      // before the root, typeOrNode stays null.
      for (; node != null; node = node.Parent)
      {
        typeOrNode = node.ToElement() as ITypeAndNamespaceHolder;
        
        if (typeOrNode != null)
          break;
      }

      // The directive text comes before the original file text, so in the temporary copy it is the
      // first import and Imports[0] resolves to the namespace being tested.
      IFile fileCopy = psiFile.GetManager().CreateTemporaryFile(projectItem.GetProject(),
        (text + psiFile.ToTreeNode().GetText()).ToCharArray());

      INamespace importedNamespace = (INamespace)((IUsingNamespaceDirective)fileCopy.Imports[0]).ImportedNamespace.Reference.Resolve();
      IElement[] result = null;

      // The conflicts are computed against the holder from the original tree, not from the
      // temporary copy.
      result = UsingUtil.GetImportConflicts(typeOrNode, importedNamespace);
      
      Logger.Assert(result != null);

      string data = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileNameWithoutExtension(projectItem.Location));
      StreamWriter writer = new StreamWriter(data + ".tmp");

      foreach (IElement element in result)
        writer.WriteLine(element.ToTreeNode().GetText() + " (at offset " + element.ToTreeNode().GetStartOffset() + ")");
      writer.Close();
      Check(data, "text mismatch");
    }
    
    [Test] public void testConflicts01() { DoTest(LocalTestDataPath, GetFullTestName("testConflicts01.cs")); }
    [Test] public void testConflicts02() { DoTest(LocalTestDataPath, GetFullTestName("testConflicts02.cs")); }
    [Test] public void testConflicts03() { DoTest(LocalTestDataPath, GetFullTestName("testConflicts03.cs")); }
    [Test] public void testConflicts04() { DoTest(LocalTestDataPath, GetFullTestName("testConflicts04.cs")); }
    [Test] public void testConflicts05() { DoTest(LocalTestDataPath, GetFullTestName("testConflicts05.cs")); }
    [Test] public void testConflicts06() { DoTest(LocalTestDataPath, GetFullTestName("testConflicts06.cs")); }
  }
}
