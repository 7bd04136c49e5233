/*
 * Checks the collection element types that TypeOracle suggests for a variable. The constructor
 * loads Patterns.xml into the shared TypeOracleSettings instance before any test runs. Each test
 * then resolves the reference at the caret to a variable and asks for collection types. The
 * resulting type names are written to a .tmp file next to the test data, which Check then
 * compares.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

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
  public class TypeOracleTest : BaseTestWithEditor
  {
    protected override string LocalTestDataPath { get { return @"psi\typeOracle"; } }
    /// <summary>
    /// The TypeOracle element of Patterns.xml configures the singleton settings, so every test in
    /// this fixture runs against the same configuration.
    /// </summary>
    public TypeOracleTest()
    {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(new TextStreamReader(GetFullTestName("Patterns.xml")).ReadToEnd());
      XmlElement section = (XmlElement)doc.SelectSingleNode("TypeOracle");
      ((IXmlConfigurable)TypeOracleSettings.Instance).ConfigureFromXml(section);
    }

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition caretPosition = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, caretPosition);
      IDataContext dataContext = GetDataContext(editor);
      IProjectItem projectItem = (IProjectItem)dataContext.GetData("projectItem");

      IFile psiFile = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
      IFileNode fileNode = (IFileNode)psiFile.ToTreeNode();

      // The caret must sit on a reference that resolves to a variable; the two assertions stop the
      // test before the oracle runs if it does not.
      IReference reference = fileNode.FindReferenceAt(caretPosition.Offset);
      IDeclaredElement element = reference.Resolve();
      Logger.Assert(element != null);
      IVariable variable = element as IVariable;
      Logger.Assert(variable != null);

      ITypeOracleResult collectionType = TypeOracle.SuggestCollectionType(variable, -1);

      // The output goes to the test-data folder under the test file's base name with a .tmp
      // extension, and Check is then given the same base path.
      string data = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileNameWithoutExtension(projectItem.Location));
      StreamWriter writer = new StreamWriter(data + ".tmp");
      
      // This case is tested first so that dictionary-like results write key types and value types
      // under separate >>>Keys: and >>>Values: headers; other results write a single list from
      // Types.
      if (collectionType is IDictionatyTypeOracleResult)
      {
        IDictionatyTypeOracleResult result = (IDictionatyTypeOracleResult)collectionType;
        writer.WriteLine(">>>Keys:");

        ArrayList types = new ArrayList();
        foreach (IType type in result.KeyTypes)
          types.Add(type.GetLongPresentableName());
        // The names are sorted before writing so that the output does not depend on the order in
        // which the oracle yields types.
        types.Sort();
        foreach (string type in types)
          writer.WriteLine(type);

        writer.WriteLine(">>>Values:");

        types = new ArrayList();
        foreach (IType type in result.ValueTypes)
          types.Add(type.GetLongPresentableName());
        types.Sort();
        foreach (string type in types)
          writer.WriteLine(type);
      }
      else
      {
        ArrayList types = new ArrayList();
        foreach (IType type in collectionType.Types)
          types.Add(type.GetLongPresentableName());
        types.Sort();
        foreach (string type in types)
          writer.WriteLine(type);
      }

      writer.Close();
      Check(data, "text mismatch");
    }

    [Test] public void test01() { DoTest(LocalTestDataPath, GetFullTestName("test01.cs")); }
    [Test] public void test02() { DoTest(LocalTestDataPath, GetFullTestName("test02.cs")); }
    [Test] public void test03() { DoTest(LocalTestDataPath, GetFullTestName("test03.cs")); }
    [Test] public void test04() { DoTest(LocalTestDataPath, GetFullTestName("test04.cs")); }
    [Test] public void test05() { DoTest(LocalTestDataPath, GetFullTestName("test05.cs")); }
    [Test] public void test06() { DoTest(LocalTestDataPath, GetFullTestName("test06.cs")); }
    [Test] public void test07() { DoTest(LocalTestDataPath, GetFullTestName("test07.cs")); }
    [Test] public void test08() { DoTest(LocalTestDataPath, GetFullTestName("test08.cs")); }
    [Test] public void test09() { DoTest(LocalTestDataPath, GetFullTestName("test09.cs")); }
    [Test] public void test10() { DoTest(LocalTestDataPath, GetFullTestName("test10.cs")); }
    [Test] public void test11() { DoTest(LocalTestDataPath, GetFullTestName("test11.cs")); }
    [Test] public void test12() { DoTest(LocalTestDataPath, GetFullTestName("test12.cs")); }
    [Test] public void test13() { DoTest(LocalTestDataPath, GetFullTestName("test13.cs")); }
    [Test] public void test14() { DoTest(LocalTestDataPath, GetFullTestName("test14.cs")); }
    [Test] public void test15() { DoTest(LocalTestDataPath, GetFullTestName("test15.cs")); }
    [Test] public void test16() { DoTest(LocalTestDataPath, GetFullTestName("test16.cs")); }
    [Test] public void test17() { DoTest(LocalTestDataPath, GetFullTestName("test17.cs")); }
    [Test] public void test18() { DoTest(LocalTestDataPath, GetFullTestName("test18.cs")); }
    [Test] public void test19() { DoTest(LocalTestDataPath, GetFullTestName("test19.cs")); }
  }
}
