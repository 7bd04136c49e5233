/*
 * Renames the namespace under the caret to the NEW_NAME setting read from each sample and compares
 * the outcome with expected files. The overriding DoTest searches conflicts before anything
 * changes. If unresolvable ones exist, it writes their descriptions to a .tmp file and stops;
 * otherwise it executes the rename and saves every reported document with a .tmp suffix for Check.
 * The private DoTest turns the short sample names used by the test methods into full test names
 * and passes them, with LocalTestDataPath, to the base class.
 */
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;

using NUnit.Framework;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Util;
using MelbeTra;

using Psi = JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Refactoring.Test
{
	[TestFixture]
	public class RenameNamespaceTest : BaseTestWithEditor
	{
		protected override string LocalTestDataPath 
    {
      get { return @"actions\renameNamespace"; }
    }

    /// <summary>
    /// A missing setting gives an empty string rather than null, because Regex.Match returns a
    /// failed match and never null.
    /// </summary>
    private string GetSetting(string text, string settingName)
    {
      // A setting is written in the sample as ${NAME:value}, and the value runs up to the first
      // '}', so it cannot contain one. For example, "${NEW_NAME:Foo.Bar}" yields "Foo.Bar".
      // settingName goes into the pattern as is, so it is matched as regex syntax.
      Regex fr = new Regex(@"\$\{" + settingName + @":(?<SettingValue>([^}]*))\}");
      Match m = fr.Match(text);
      if (m == null) 
      {
        return null;
      }
      return m.Groups["SettingValue"].Value;
    }

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition position = GetCaretPosition();

      TestEditor editor = OpenEditor(testProject, position);
      IDataContext dataContext = GetDataContext(editor);
      
      // The data context supplies the declared element at the caret position taken from the
      // sample.
      Psi.IDeclaredElement element = (Psi.IDeclaredElement) dataContext.GetData("psiDeclaredElement");
      Assertion.Assert(element != null);

      ISolution solution = testProject.GetSolution();
      Assertion.Assert(solution != null);
      
      // With "as", an element that is not a namespace becomes null and trips the assert below
      // instead of throwing a cast exception.
      Psi.INamespace elementToMove = element as Psi.INamespace;
      Logger.Assert(elementToMove != null);

      // NEW_NAME is passed as is; the sample must supply it, or the rename gets an empty name.
      string newName = GetSetting(editor.Document.GetText(), "NEW_NAME");

      // The refactoring gets no progress reporting, since NullProgressIndicator is passed.
      RenameNamespaceRefactoring refactoring = new RenameNamespaceRefactoring(elementToMove, newName, NullProgressIndicator.INSTANCE);

      JetBrains.MelbeTra.Services.Refactoring.Conflicts.IConflictSearcher searcher = refactoring.GetConflictSearcher();
      searcher.SearchConflicts();

      IConflict[] conflicts = searcher.NonResolveableConflicts;
      // When conflicts exist, their descriptions are the expected output and the rename is not
      // executed.
      if (conflicts.Length > 0)
      {
        IProjectItem projectItem = editor.Document.ProjectItem;

        // The .tmp name is built by GetFullTestName from the project item's name, while Check
        // below is given the file name of the item's location.
        using (StreamWriter writer = new StreamWriter(GetFullTestName(projectItem.Name) + ".tmp"))
        {
          writer.WriteLine("CONFLICTS FOUND:");
          foreach (IConflict conflict in conflicts)
          {
            writer.WriteLine(conflict.Description);
          }
        }

        Check(Path.GetFileName(projectItem.Location), "text mismatch");
        
        return;
      }

      refactoring.Execute();

      // The reported documents are compared after Execute, so a file that needed changes but was
      // not reported goes unchecked.
      foreach (IDocument document in refactoring.GetDocuments())
      {
        DocumentImpl doc = (DocumentImpl)document;
        string location = doc.ProjectItem.Location;

        // A document at .../X.cs is saved as X.cs.tmp in the LocalTestDataPath folder under
        // PathUtil.TestDataPath, next to the expected files that Check compares against.
        doc.SaveAs(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(location) + ".tmp"));
        Check(Path.GetFileName(location), "text mismatch");
      }
    }

    private void DoTest(params string[] testDataFiles)
		{
			ArrayList names = new ArrayList();
			foreach (string fileName in testDataFiles)
			{
				names.Add(GetFullTestName(fileName));
			}

			// The ArrayList is converted to string[] because that is the type the base class's
			// DoTest takes.
			DoTest(LocalTestDataPath, (string[]) names.ToArray(typeof(string)));
		}
    
    #region Tests

    /// <summary>
    /// Each test loads one sample, and the new name comes from that sample's NEW_NAME setting
    /// rather than from the test method.
    /// </summary>
    [Test]
    public void test1()
    {
      DoTest(
        "test1.cs"
        );
    }
    
    [Test]
    public void test2()
    {
      DoTest(
        "test2.cs"
        );
    }
    
    [Test]
    public void test3()
    {
      DoTest(
        "test3.cs"
        );
    }
    
    [Test]
    public void test4()
    {
      DoTest(
        "test4.cs"
        );
    }
    
    [Test]
    public void test5()
    {
      DoTest(
        "test5.cs"
        );
    }
    
    [Test]
    public void test6()
    {
      DoTest(
        "test6.cs"
        );
    }
    
    [Test]
    public void test7()
    {
      DoTest(
        "test7.cs"
        );
    }

    [Test]
    public void test8()
    {
      DoTest(
        "test8.cs"
        );
    }

    [Test]
    public void test9()
    {
      DoTest(
        "test9.cs"
        );
    }

    [Test]
    public void test10()
    {
      DoTest(
        "test10.cs"
        );
    }

    [Test]
    public void test11()
    {
      DoTest(
        "test11.cs"
        );
    }

    [Test]
    public void test12()
    {
      DoTest(
        "test12.cs"
        );
    }

    [Test]
    public void test13()
    {
      DoTest(
        "test13.cs"
        );
    }


    #endregion
  }
}
