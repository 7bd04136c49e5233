/*
 * Formats every declared element of a test project with a DeclaredElementPresenter and writes each
 * result, with its marking ranges, to a .tmp file that is then passed to Check. Each [Test] method
 * builds a presenter with its own options and sets myTestName, and DoTest reads both fields, so
 * they must be set before DoTestSolution. DoTest fills myDeclaredElements through the nested
 * DeclaredElementCollector, which walks each PSI tree depth first. It then dumps the full form of
 * each element, followed by every further form that MakeSmaller yields.
 */
using System;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.Editor;

using NUnit.Framework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Test
{
  [TestFixture]
  public class DeclaredElementPresenterTest : BaseTestWithSingleProject
  {
    /// <summary>
    /// Source file shared by all four tests, so every option set is applied to the same
    /// guinea-pig.cs.
    /// </summary>
    protected const string srcFileName = @"guinea-pig.cs";
    protected override string LocalTestDataPath => @"psi\declaredElementFormatter";

    /// <summary>
    /// Set by each test method before DoTestSolution; DoTest uses this one presenter, unchanged,
    /// for every element.
    /// </summary>
    private DeclaredElementPresenter myPresenter = null;
    /// <summary>
    /// Names the output: test01 writes test01.tmp under the data path, and Check gets that path
    /// without the extension.
    /// </summary>
    private string myTestName = null;

    /// <summary>
    /// Declared elements in the order the collector meets them; replaced by a new list at the start
    /// of each DoTest so runs do not share elements.
    /// </summary>
    public ArrayList myDeclaredElements = null;

    protected override void DoTest(JetBrains.MelbeTra.ProjectModel.Test.TestProject testProject)
    {
      myDeclaredElements = new ArrayList();

      // get all elements in document
      testProject.Accept(new DeclaredElementCollector(this));

      // For test02 this is TestDataPath\psi\declaredElementFormatter\test02, and the dump goes to
      // test02.tmp beside it.
      string dir = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), myTestName);
      StreamWriter sw = new StreamWriter(dir + ".tmp");

      // Filled by Format and then updated in place by MakeSmaller, so it always describes the
      // current str.
      DeclaredElementPresenterMarking marking;
      foreach( IDeclaredElement e in myDeclaredElements )
      {
        string str = myPresenter.Format(e, out marking);

        Dump(sw, "", str, marking);

        // While MakeSmaller returns true it rewrites str and marking through ref, and each new
        // pair is written with a tab prefix so it sits under the full form it came from.
        while( myPresenter.MakeSmaller(ref str, ref marking) )
          Dump(sw, "\t", str, marking);
      }

      // Close flushes the buffered writer, so the file is complete before Check is called with the
      // same base path.
      sw.Close();

      Check(dir, "text mismatch");
    }

    /// <summary>
    /// Writes one formatted string, then one line per marking range, each range through its
    /// ToString, with the given prefix plus "  &gt;&gt;"; a top-level entry therefore gets "
    /// &gt;&gt;" and a MakeSmaller entry gets a tab before it.
    /// </summary>
    private void Dump(StreamWriter sw, string prefix, string fmtStr, DeclaredElementPresenterMarking marking)
    {
      sw.WriteLine(prefix + fmtStr);

      prefix += "  >>";
      sw.WriteLine(prefix + "AccessRightsRange: " + marking.AccessRightsRange);
      sw.WriteLine(prefix + "StaticRange: " + marking.StaticRange);
      sw.WriteLine(prefix + "EntityKindRange: " + marking.EntityKindRange);
      sw.WriteLine(prefix + "TypeRange: " + marking.TypeRange);
      sw.WriteLine(prefix + "ScalarTypeRange: " + marking.ScalarTypeRange);
      sw.WriteLine(prefix + "NameRange: " + marking.NameRange);
      sw.WriteLine(prefix + "ParameterListRange: " + marking.ParameterListRange);

      // Null and empty parameter lists both print "none", so the output does not tell them apart.
      if( marking.ParameterRanges == null || marking.ParameterRanges.Length == 0 )
      {
        sw.WriteLine(prefix + "ParameterRanges: none");
      }
      else
      {
        // Each parameter prints five ranges tagged with its index, e.g.
        // ParameterRanges[1].NameRange for the second parameter.
        for (int i = 0; i < marking.ParameterRanges.Length; i ++)
        {
          sw.WriteLine(prefix + "ParameterRanges[" + i + "].Range: " + marking.ParameterRanges[i].Range);
          sw.WriteLine(prefix + "ParameterRanges[" + i + "].KindRange: " + marking.ParameterRanges[i].KindRange);
          sw.WriteLine(prefix + "ParameterRanges[" + i + "].TypeRange: " + marking.ParameterRanges[i].TypeRange);
          sw.WriteLine(prefix + "ParameterRanges[" + i + "].ScalarTypeRange: " + marking.ParameterRanges[i].ScalarTypeRange);
          sw.WriteLine(prefix + "ParameterRanges[" + i + "].NameRange: " + marking.ParameterRanges[i].NameRange);
        }
      }

      sw.WriteLine(prefix + "ContainerRange: " + marking.ContainerRange);
      sw.WriteLine(prefix + "ConstantValueRange: " + marking.ConstantValueRange);
    }

    /// <summary>
    /// Richest form: access rights, static, brackets, entity kind, qualified names and types,
    /// parameter types and names, and constant values are all shown.
    /// </summary>
    [Test] public void test01()
    {
      myPresenter = new DeclaredElementPresenter();
      myPresenter.ShowParametersForDelegates = true;
      myPresenter.ShowAccessRights = true;
      myPresenter.ShowStatic = true;
      myPresenter.ShowBrackets = true;
      myPresenter.ShowEntityKind = EntityKindForm.NORMAL;
      myPresenter.ShowName = NameStyle.QUALIFIED;
      myPresenter.ShowType = TypeStyle.BEFORE;
      myPresenter.ShowParameterTypes = true;
      myPresenter.ShowParameterNames = true;
      myPresenter.ShowTypesQualified = true;
      myPresenter.MemberContainerQualified = true;
      myPresenter.NoSpaceAfterComma = false;
      myPresenter.ShowConstantValue = true;

      myTestName = "test01";
      DoTestSolution(LocalTestDataPath, GetFullTestName(srcFileName));
    }

    /// <summary>
    /// Short names with the entity kind in brackets, parameter names only, and containers placed
    /// after in parentheses; commas carry no following space.
    /// </summary>
    [Test] public void test02()
    {
      myPresenter = new DeclaredElementPresenter();
      myPresenter.ShowParametersForDelegates = true;
      myPresenter.ShowBrackets = true;
      myPresenter.ShowAccessRights = true;
      myPresenter.ShowEntityKind = EntityKindForm.NORMAL_IN_BRACKETS;
      myPresenter.ShowName = NameStyle.SHORT;
      myPresenter.ShowType = TypeStyle.BEFORE;
      myPresenter.ShowParameterTypes = false;
      myPresenter.ShowParameterNames = true;
      myPresenter.ShowTypesQualified = false;
      myPresenter.ShowMemberContainer = MemberContainerStyle.AFTER_IN_PARENTHESIS_WITH_KIND;
      myPresenter.MemberContainerQualified = true;
      myPresenter.ShowTypeContainer = TypeContainerStyle.AFTER;
      myPresenter.ShowNamespaceContainer = NamespaceContainerStyle.AFTER_IN_PARENTHESIS;
      myPresenter.ShowParameterContainer = ParameterContainerStyle.AFTER_IN_PARENTHESIS;
      myPresenter.NoSpaceAfterComma = true;
      myPresenter.ShowConstantValue = false;

      myTestName = "test02";
      DoTestSolution(LocalTestDataPath, GetFullTestName(srcFileName));
    }

    /// <summary>
    /// No entity kind or brackets, type after the name, and all containers hidden; static and
    /// constant values are still shown.
    /// </summary>
    [Test] public void test03()
    {
      myPresenter = new DeclaredElementPresenter();
      myPresenter.ShowParametersForDelegates = false;
      myPresenter.ShowBrackets = false;
      myPresenter.ShowStatic = true;
      myPresenter.ShowEntityKind = EntityKindForm.NONE;
      myPresenter.ShowName = NameStyle.SHORT;
      myPresenter.ShowType = TypeStyle.AFTER;
      myPresenter.ShowParameterTypes = true;
      myPresenter.ShowParameterNames = true;
      myPresenter.ShowTypesQualified = true;
      myPresenter.ShowMemberContainer = MemberContainerStyle.NONE;
      myPresenter.MemberContainerQualified = true;
      myPresenter.ShowTypeContainer = TypeContainerStyle.NONE;
      myPresenter.ShowNamespaceContainer = NamespaceContainerStyle.NONE;
      myPresenter.NoSpaceAfterComma = false;
      myPresenter.ShowConstantValue = true;

      myTestName = "test03";
      DoTestSolution(LocalTestDataPath, GetFullTestName(srcFileName));
    }

    /// <summary>
    /// Parameter types only, no entity kind, with type and namespace containers shown after the
    /// name.
    /// </summary>
    [Test] public void test04()
    {
      myPresenter = new DeclaredElementPresenter();
      myPresenter.ShowParametersForDelegates = true;
      myPresenter.ShowBrackets = true;
      myPresenter.ShowEntityKind = EntityKindForm.NONE;
      myPresenter.ShowName = NameStyle.SHORT;
      myPresenter.ShowType = TypeStyle.BEFORE;
      myPresenter.ShowParameterTypes = true;
      myPresenter.ShowParameterNames = false;
      myPresenter.ShowTypesQualified = true;
      myPresenter.ShowMemberContainer = MemberContainerStyle.NONE;
      myPresenter.MemberContainerQualified = false;
      myPresenter.ShowTypeContainer = TypeContainerStyle.AFTER_IN_PARENTHESIS;
      myPresenter.ShowNamespaceContainer = NamespaceContainerStyle.AFTER;
      myPresenter.ShowParameterContainer = ParameterContainerStyle.AFTER;
      myPresenter.NoSpaceAfterComma = false;
      myPresenter.ShowConstantValue = false;

      myTestName = "test04";
      DoTestSolution(LocalTestDataPath, GetFullTestName(srcFileName));
    }

    /// <summary>
    /// Project visitor that copies each declaration's DeclaredElement into the owner's
    /// myDeclaredElements.
    /// </summary>
    private class DeclaredElementCollector : JetBrains.MelbeTra.ProjectModel.RecursiveProjectVisitor
    {
      private DeclaredElementPresenterTest myOwner;

      public DeclaredElementCollector(DeclaredElementPresenterTest owner)
      {
        myOwner = owner;
      }

      /// <summary>
      /// Called per project item; gets its PSI file through PsiManager and walks the tree starting
      /// from the root's children.
      /// </summary>
      public override void VisitProjectItem(JetBrains.MelbeTra.ProjectModel.IProjectItem projectItem)
      {
        IFile file = PsiManager.PsiFile(projectItem);
        ProcessTreeNode(file.ToTreeNode());
      }

      /// <summary>
      /// Depth-first pre-order walk: a declaration is added before anything nested inside it, so a
      /// class comes before its members. Children of a matched declaration are still visited, and
      /// duplicates are not filtered out.
      /// </summary>
      private void ProcessTreeNode(ITreeNode node)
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
  }
}
