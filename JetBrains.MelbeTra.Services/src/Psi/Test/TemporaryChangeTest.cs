/*
 * Three NUnit fixtures test the PSI tree layer. TemporaryChangeTest edits or reparses a project
 * file between StartTemporaryChange and FinishTemporaryChange, checks the changed text while the
 * change is open, and then asserts that the original tree text and file instance are back.
 * AddChildTest builds composite and leaf elements directly and runs the tree structure check after
 * each insertion or deletion. NextTokenTest walks a parsed file token by token alongside a
 * separate C# lexer over the same text, and requires the two sequences to match and to end
 * together.
 */
using System;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;

using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi.Test
{
  [TestFixture]
  public class TemporaryChangeTest : BaseTestWithEditor
  {
    private delegate void TestProcessor(TestProject testProject);
    /// <summary>
    /// Each test method sets this just before calling DoTest, and the DoTest override calls it with
    /// no null check, so one override serves both the namespace-editing and the reparse scenarios.
    /// </summary>
    private TestProcessor myTestProcessor = null;
    protected override string LocalTestDataPath { get { return @"psi\temporaryChange"; } }
    public TemporaryChangeTest() {}

    private void Process01(TestProject testProject)
    {
      // The first sub-item of the test project is the file under test, and the editor is opened on
      // it at offset 0.
      IProjectItem projectItem = testProject.GetSubItems()[0];
      string fileName = Path.GetFileName(projectItem.Location);
      
      TestEditor editor = OpenEditor(testProject, new CaretPosition(fileName, 0));

      PsiManager psiManager = PsiManager.GetInstance(projectItem.GetSolution());
      IFile psiFile = psiManager.GetPsiFile(projectItem);
      IFileNode fileNode = (IFileNode)psiFile.ToTreeNode();
      // This snapshot is taken before the temporary change begins. It is used to show that the
      // editor document stays untouched during the change and that the tree is restored
      // afterwards.
      string savedPsiText = fileNode.GetText();

      psiManager.StartTemporaryChange();
      
      INamespaceDeclaration nsDecl = psiManager.ElementFactory.CreateNamespaceDeclaration("XXX");
      psiFile.AddNamespaceDeclarationAfter(nsDecl, null);
      // NamespaceDeclarations is read after the insertion above, so index 1 counts the newly added
      // declaration.
      psiFile.RemoveNamespaceDeclaration(psiFile.NamespaceDeclarations[1]);

      // While the change is open, the editor document still holds the original text and only the
      // PSI tree differs; Check receives that modified tree text.
      Logger.Assert(savedPsiText == editor.Document.GetText());
      Check(fileName, "text mismatch", fileNode.GetText());

      psiManager.FinishTemporaryChange();

      // After FinishTemporaryChange, the same fileNode object must again yield the saved text, so
      // the edits are undone in the existing tree.
      Logger.Assert(savedPsiText == fileNode.GetText());
    }

    private void ProcessReparse(TestProject testProject)
    {
      CaretPosition caretPosition = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, caretPosition);
      IDataContext dataContext = GetDataContext(editor);
      IProjectItem projectItem = (IProjectItem)dataContext.GetData("projectItem");

      string fileName = Path.GetFileName(projectItem.Location);

      PsiManager psiManager = PsiManager.GetInstance(projectItem.GetSolution());
      IFile psiFile = psiManager.GetPsiFile(projectItem);
      string savedPsiText = psiFile.ToTreeNode().GetText();

      // The test file must begin with a comment token at offset 0, because its CommentText is the
      // text inserted. If that token is not a comment, the as cast yields null and the ReParse
      // call throws.
      ICommentNode commentNode = psiFile.ToTreeNode().FindTokenAt(0) as ICommentNode;
      psiManager.StartTemporaryChange();
      // The empty range at the caret makes this a pure insertion. The result is a separate IFile
      // whose text is checked while the change is still active.
      IFile changedFile = psiFile.ReParse(new TextRange(caretPosition.Offset, caretPosition.Offset), commentNode.CommentText);
      Check(fileName, "text mismatch", changedFile.ToTreeNode().GetText());
      psiManager.FinishTemporaryChange();
      
      // After finishing, the manager must still return the original IFile instance with its
      // original text, so a ReParse made under a temporary change does not replace the cached
      // file.
      Logger.Assert(object.ReferenceEquals(psiFile, psiManager.GetPsiFile(projectItem)));
      Logger.Assert(savedPsiText == psiFile.ToTreeNode().GetText());
    }
    
    protected override void DoTest(TestProject testProject)
    {
      myTestProcessor(testProject);
    }

    [Test]
    public void test01()
    {
      myTestProcessor = new TestProcessor(Process01);
      DoTest(LocalTestDataPath, GetFullTestName("test01.cs"));
    }

    [Test]
    public void testReparse01()
    {
      myTestProcessor = new TestProcessor(ProcessReparse);
      DoTest(LocalTestDataPath, GetFullTestName("testReparse01.cs"));
    }

    [Test]
    public void testReparse02()
    {
      myTestProcessor = new TestProcessor(ProcessReparse);
      DoTest(LocalTestDataPath, GetFullTestName("testReparse02.cs"));
    }
  }

  // Tests for internal Psi methods
  [TestFixture]
  public class AddChildTest : BaseTest
  {
    private static string Text1 = "public class Main { }";
    protected override string LocalTestDataPath { get { return @"psi"; } }
    public AddChildTest() {}

    private static int CountChildren(ITreeNode elem)
    {
      int i = 0;
      for (ITreeNode node = elem.FirstChild; node != null; node = node.NextSibling)
        i++;
      return i;
    }

    [Test]
    public void testAddChild()
    {
      CompositeElement parent = TreeElementFactory.CreateCompositeElement(212);
      CompositeElement childrenContainer = TreeElementFactory.CreateCompositeElement(212);

      TreeElement[] children = new TreeElement[10];

      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));
      
      // Ten leaves with one token type are built over Text1's characters. The last argument is i +
      // 21 / 10, which is i + 2, because Text1 has 21 characters and integer division truncates.
      for (int i = 0; i < children.Length; ++i)
        children[i] = TreeElementFactory.CreateLeafElement((short)61, Text1.ToCharArray(), i, i + Text1.Length / children.Length);

      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));
      
      // Clones are added instead of the array entries. Parent gets the first five and
      // childrenContainer gets the other five.
      for (int i = 0; i < children.Length / 2; ++i)
        parent.AddChild((ITreeNode)children[i].Clone());

      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));

      for (int i = children.Length / 2; i < children.Length; ++i)
        childrenContainer.AddChild((ITreeNode)children[i].Clone());

      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));

      // The container is cloned, and its whole child range is inserted into parent by one
      // AddChildRange call; the element that call returns is then deleted as a one-node range.
      TreeElement child = (TreeElement)childrenContainer.Clone();

      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));
      
      TreeElement inserted = (TreeElement)parent.AddChildRange(child.FirstChild, child.LastChild);

      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));
      
      parent.DeleteChildRange(inserted, inserted);

      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));
      parent.DeleteChildRange(parent.LastChild, parent.LastChild);
      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));
      // The first child is kept before it is deleted, so that a clone of it can be put back in
      // front of the node that becomes parent's second child.
      TreeElement firstChild = (TreeElement)parent.FirstChild;
      parent.DeleteChildRange(parent.FirstChild, parent.FirstChild);

      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));
      parent.AddChildBefore((ITreeNode)firstChild.Clone(), parent.FirstChild.NextSibling);
      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));

      firstChild = (TreeElement)parent.FirstChild.NextSibling;
      // This removes a three-node range, from the second child through the fourth, and then
      // inserts a clone of the former second child after the node that is now third.
      parent.DeleteChildRange(parent.FirstChild.NextSibling, parent.FirstChild.NextSibling.NextSibling.NextSibling);
      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));
      parent.AddChildAfter((ITreeNode)firstChild.Clone(), parent.FirstChild.NextSibling.NextSibling);
      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));

      Assertion.Assert(DebugUtil.PsiCheckTreeStructure(parent));

      Assertion.Assert(CountChildren(parent) == 5);
    }
  }

  // Tests for internal Psi methods
  [TestFixture]
  public class NextTokenTest : BaseTest
  {
    private static string[] ourTestNames = new string[] {"test1", "test2", "test3", "test5", "test6", "test7",
      "test8", "test9", "test10", "test11", "test12", "test13", "test14"};

    protected override string LocalTestDataPath
    {
      get { return @"parsing\csharp"; }
    }
    
    private IFileNode ParseFile(string testName)
    {
      return ParserService.ParseFile(GetFullTestName(testName) + ".cs");
    }
    
    private void DoTestOneFile(string testName)
    {
      IFileNode file = ParseFile(GetFullTestName(testName));
      string csFileText = new StreamReader(GetFullTestName(testName) + ".cs").ReadToEnd();
      ILexer csLexer = LanguageService.GetLanguageService(LanguageType.CSHARP).CreateLexer(csFileText.ToCharArray());

      // The walk starts from the token covering the first character; null here means the tree has
      // no token at offset 0.
      ITokenNode node = file.FindNodeAt(new TextRange(0, 1)) as ITokenNode;
      Assertion.Assert("No node at (0,1) found", node != null);

      // A negative TokenType marks the end of the lexer. The loop stops when either side runs out,
      // and the final assertion requires both to run out together.
      while (node != null && csLexer.TokenType >= 0)
      {
        short csLexerTokenType = csLexer.TokenType;
        short tokenType = node.GetTokenType();
        string csLexerTokenText = new string(csLexer.Buffer, csLexer.TokenStart, csLexer.TokenEnd - csLexer.TokenStart);
        // A type mismatch is tolerated only when the tree token's type is 5 and its text equals
        // the lexer token's text; any other mismatch fails and reports both type names.
        if (tokenType != csLexerTokenType)
        {
          // Not exactly due to multiline comments psi splitting
          if (tokenType != 5 || csLexerTokenText != node.GetText())
          {
            string tokenTypeName = TokenUtil.ToString(typeof(CSharpTokenType), tokenType);
            string csLexerTokenTypeName = TokenUtil.ToString(typeof(CSharpTokenType), csLexerTokenType);
            Assertion.Assert("Token '" + tokenTypeName + "' not equal token '" + csLexerTokenTypeName + "'", false);
          }
        }
        // Stepping back one token and then forward one must return to this node, so the previous
        // and next links agree.
        if (node.GetPrevToken() != null && node.GetPrevToken().GetNextToken() != node)
        {
          string n1 = node.GetPrevToken() == null ? "null" : TokenUtil.ToString(typeof(CSharpTokenType), node.GetPrevToken().GetTokenType());
          string n2 = TokenUtil.ToString(typeof(CSharpTokenType), csLexerTokenType);
          Assertion.Assert("node == '" + n1 + "' != '" + n2 + "'", false);
        }

        node = node.GetNextToken();
        csLexer.Advance();
      }

      Assertion.Assert(node == null && csLexer.TokenType < 0);
    }

    [Test] public void test1()   { DoTestOneFile("test1"); }
    [Test] public void test2()   { DoTestOneFile("test2"); }
    [Test] public void test3()   { DoTestOneFile("test3"); }
    [Test] public void test4()   { DoTestOneFile("test4"); }
    [Test] public void test5()   { DoTestOneFile("test5"); }
    [Test] public void test6()   { DoTestOneFile("test6"); }
    [Test] public void test7()   { DoTestOneFile("test7"); }
    [Test] public void test8()   { DoTestOneFile("test8"); }
    [Test] public void test9()   { DoTestOneFile("test9"); }
    [Test] public void test10()  { DoTestOneFile("test10"); }
    [Test] public void test11()  { DoTestOneFile("test11"); }
    [Test] public void test12()  { DoTestOneFile("test12"); }
    [Test] public void test13()  { DoTestOneFile("test13"); }
    [Test] public void test14()  { DoTestOneFile("test14"); }
  }
}
