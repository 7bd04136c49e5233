/*
 * Tests XML documentation support by walking the declarations of small C# test projects and
 * comparing text dumps against expected files. DoTest resets myDeclaredElements, fills it through
 * DeclaredElementCollector in tree order, and writes one line per element to a ".tmp" file before
 * calling Check. Each line is the shared presenter's text plus either the summary text or the
 * documentation ID, depending on myTestType. DoTestSource and DoTestTag set myTestType before
 * DoTestSolution runs, because DoTest reads it to choose the line form. Two further tests compare
 * XMLDocIndex lookups with summaries read straight from XML files, and dump doc-comment token
 * types by offset.
 */
using JetBrains.MelbeTra.Util.Test;
using System.Collections;
using System.IO;
using System.Xml;
using JetBrains.MelbeTra.Parsing;

using NUnit.Framework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;


namespace JetBrains.MelbeTra.Psi.Test
{
  [TestFixture]
  public class XMLDocTest : BaseTestWithSingleProject
  {
    enum TestType { SOURCE, TAG }
    /// <summary>
    /// Configured once in the static constructor and shared by every test, so all elements are
    /// printed in one fixed style that the expected files depend on.
    /// </summary>
    static DeclaredElementPresenter ourPresenter;
    TestType myTestType;

    static XMLDocTest()
    {
      ourPresenter = new DeclaredElementPresenter();
      ourPresenter.ShowParametersForDelegates = true;
      ourPresenter.ShowEntityKind = EntityKindForm.NORMAL;
      ourPresenter.ShowName = NameStyle.QUALIFIED;
      ourPresenter.ShowType = TypeStyle.BEFORE;
      ourPresenter.ShowParameterTypes = true;
      ourPresenter.ShowParameterNames = true;
      ourPresenter.ShowTypesQualified = true;
      ourPresenter.MemberContainerQualified = true;
    }

    protected override string LocalTestDataPath
    {
      get
      {
        return @"psi\XMLDoc";
      }
    }

    /// <summary>
    /// Replaced with a new list at the start of each DoTest, so elements from an earlier project
    /// never appear in a later dump.
    /// </summary>
    public ArrayList myDeclaredElements = null;

    class DeclaredElementCollector : JetBrains.MelbeTra.ProjectModel.RecursiveProjectVisitor
    {
      XMLDocTest myOwner;
      public DeclaredElementCollector(XMLDocTest owner)
      {
        myOwner = owner;
      }

      public override void VisitProjectItem(IProjectItem projectItem)
      {
        IFile file = PsiManager.PsiFile(projectItem);
        ProcessTreeNode(file.ToTreeNode());
      }

      /// <summary>
      /// Recurses depth-first and adds a declaration before its descendants. For example, a class C
      /// holding a method M yields C and then M.
      /// </summary>
      void ProcessTreeNode(ITreeNode node)
      {
        for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
        {
          IDeclaration declaration = child as IDeclaration;
          if (declaration != null)
          { 
            myOwner.myDeclaredElements.Add(declaration.DeclaredElement);
          }
          ProcessTreeNode(child);
        }
      }
    }

    protected override void DoTest(JetBrains.MelbeTra.ProjectModel.Test.TestProject testProject)
    {
      myDeclaredElements = new ArrayList();

      testProject.Accept(new DeclaredElementCollector(this));

      // The expected-file base is the test data directory plus LocalTestDataPath plus the first
      // project item's file name without its extension. For example, an item "tag03.cs" gives
      // "...\psi\XMLDoc\tag03".
      string actualFile = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), 
        Path.GetFileNameWithoutExtension(testProject.GetSubItems()[0].Location));

      StreamWriter output = new StreamWriter(actualFile + ".tmp");

      foreach( IDeclaredElement declaredElement in myDeclaredElements )
      {
        // If neither helper ran first, myTestType keeps its default value SOURCE.
        if( myTestType == TestType.SOURCE )
          output.WriteLine(ourPresenter.Format(declaredElement) + ": \"" + XMLDocUtil.StringPresenter(declaredElement.GetXMLDescriptionSummary(true)) + "\"");

        if( myTestType == TestType.TAG )
          output.WriteLine(ourPresenter.Format(declaredElement) + ": \"" + XMLDocUtil.GetXMLDocumentationID(declaredElement) + "\"");
      }
      // Closing flushes the buffered lines to disk, which must happen before Check reads the file.
      output.Close();

      Check(actualFile, "text mismatch");
    }

    private void DoTestSource(string test)
    {
      myTestType = TestType.SOURCE;
      DoTestSolution(LocalTestDataPath, GetFullTestName(test));
    }

    private void DoTestTag(string test)
    {
      myTestType = TestType.TAG;
      DoTestSolution(LocalTestDataPath, GetFullTestName(test));
    }

    [Test]
    public void testSource01()
    {
      DoTestSource("source01.cs");
    }
    [Test]
    public void testSource02()
    {
      DoTestSource("source02.cs");
    }

    [Test]
    public void testTag01()
    {
      DoTestTag("tag01.cs");
    }

    [Test]
    public void testTag02()
    {
      DoTestTag("tag02.cs");
    }

    [Test]
    public void testTag03()
    {
      DoTestTag("tag03.cs");
    }

    [Test]
    public void testTag04()
    {
      DoTestTag("tag04.cs");
    }
    [Test]
    public void testTag05()
    {
      DoTestTag("tag05.cs");
    }
    [Test]
    public void testTag06()
    {
      DoTestTag("tag06.cs");
    }
    [Test]
    public void testTag07()
    {
      DoTestTag("tag07.cs");
    }
    [Test]
    public void testTag08()
    {
      DoTestTag("tag08.cs");
    }
    [Test]
    public void testTag09()
    {
      DoTestTag("tag09.cs");
    }
    [Test]
    public void testTag10()
    {
      DoTestTag("tag10.cs");
    }
    [Test]
    public void testTag11()
    {
      DoTestTag("tag11.cs");
    }

    [Test]
    public void testIndexer()
    {
      string[] files = new string[] {GetFullTestName("testIndexer.xml"), GetFullTestName("testIndexer2.xml"), GetFullTestName("testIndexer3.xml") };
      // For each file, the summary taken directly from a member element must equal the summary
      // that XMLDocIndex returns for that member's name ID.
      foreach( string file in files )
      {
        XMLDocIndex index = new XMLDocIndex(file);
        
        XmlDocument doc = new XmlDocument();
        doc.Load(new XmlTextReader(file));

        XmlNode root = doc.SelectSingleNode("doc");
        // A file without a "doc" root or a "members" element is skipped rather than failed.
        if (root == null) 
          continue;
        XmlNode members = root.SelectSingleNode("members");
        if (members == null) 
          continue;
        foreach(XmlNode member in members.SelectNodes("member"))
        {
          string id = member.Attributes["name"].Value;
          string descr1 = XMLDocUtil.StringPresenter(XMLDocUtil.ExtractSummary(member));
          string descr2 = XMLDocUtil.StringPresenter(XMLDocUtil.ExtractSummary(index.GetXML(id)));

          // The first mismatch throws, which stops the check of the remaining members and files.
          if( descr1 != descr2 )
            throw new TestFailureException("ID: " + id + "XML description: " + descr1 + "IndexerDscr: " + descr2);
        }
      }
    }

    [Test]
    public void testGetXMLToken()
    {
      IFileNode fileNode = ParserService.ParseFile( GetFullTestName("GetXMLToken.cs") );
      StreamWriter output = new StreamWriter( GetFullTestName("GetXMLToken.tmp") );
      // Checks every character offset and climbs from the token at that offset to the nearest
      // enclosing doc-comment block. Offsets outside any doc comment write nothing.
      for(int i = 0; i < fileNode.GetLength(); i++)
      {
        ITreeNode node = fileNode.FindTokenAt(i);
        for( ; node != null; node = node.Parent)
          if( node is IDocCommentBlockNode )
            break;
        if( node != null )
        {
          int type = ((IDocCommentBlockNode)node).GetXMLTokenAt( i );
          output.WriteLine("Offset:" + i + "\t\tToken:" + type);
        }
      }
      output.Close();
      // Check receives the same base name that the ".tmp" file above was written under.
      Check( "GetXMLToken", "Text mismatch" );
    }
  }
}
