/*
 * Drives the Move refactoring, which moves the type element at the caret into another namespace,
 * and checks the results against test data. Test methods pass one or more data file names through
 * the private params DoTest overload to the inherited runner, which leads to the overridden
 * DoTest(TestProject). That method reads TARGET_NAMESPACE from the document text with its own
 * regex-based GetSetting, falling back to a default namespace, then searches conflicts.
 * Non-resolvable conflicts are written to a .tmp report and stop the run; otherwise the
 * refactoring executes and each document it returns is saved as .tmp and passed to Check.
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
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Services.Refactoring.Move;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Util;

using Psi = JetBrains.MelbeTra.Psi;


namespace JetBrains.MelbeTra.Refactoring.Test
{
	[TestFixture]
	public class MoveTest : BaseTestWithEditor
	{
		#region Tests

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

		[Test]
		public void test14()
		{
			DoTest(
				"test14.cs"
				);
		}

		[Test]
		public void test15()
		{
			DoTest(
				"test15.cs"
				);
		}

		/// <summary>
		/// The only multi-file case: three data files are passed, so the params overload builds a
		/// three-element name array.
		/// </summary>
		[Test]
		public void test16()
		{
			DoTest(
				"test16_1.cs",
				"test16_2.cs",
				"test16_3.cs"
				);
		}

		[Test]
		public void test17()
		{
			DoTest(
				"test17.cs"
				);
		}

		[Test]
		public void test18()
		{
			DoTest(
				"test18.cs"
				);
		}

		#endregion

		#region Auxiliary tests

		[Test]
		public void TestNestedNamespace()
		{
			DoTest(
				"TestNestedNamespace.cs"
				);
		}


		#endregion

		/// <summary>
		/// Relative data folder, also combined with PathUtil.TestDataPath to place result .tmp
		/// files.
		/// </summary>
		protected override string LocalTestDataPath 
    {
      get { return @"actions\move"; }
    }

    /// <summary>
    /// Finds the first "${NAME:value}" marker in the text; for "${TARGET_NAMESPACE:A.B}" it returns
    /// "A.B". The value ends at the first '}', and when nothing matches the group's Value is an
    /// empty string, which the caller treats as missing.
    /// </summary>
    private string GetSetting(string text, string settingName)
    {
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
      
      // The element at the caret is later cast to ITypeElement, so every data file must put the
      // caret on a type declaration.
      Psi.IDeclaredElement elementToMove = (Psi.IDeclaredElement)dataContext.GetData("psiDeclaredElement");
      Assertion.Assert(elementToMove != null);

      ISolution solution = testProject.GetSolution();
      Assertion.Assert(solution != null);
      
      // The code style settings live on a shared component instance, so this change applies to
      // everything that runs after this test, not just this case.
      Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.AddImportsToDeepestScope = true;

      string targetNamespace = GetSetting(editor.Document.GetText(), "TARGET_NAMESPACE");
      // A missing or empty TARGET_NAMESPACE setting moves the type into "XXX.ZZZ", so expected
      // outputs without the marker must use that namespace.
      if(targetNamespace == null || targetNamespace.Length==0)
      {
        targetNamespace = "XXX.ZZZ";
      }
      MoveRefactoring refactoring = new MoveRefactoring((Psi.ITypeElement)elementToMove, targetNamespace, NullProgressIndicator.INSTANCE);

      IConflictSearcher searcher = refactoring.ConflictSearcher;

      searcher.SearchConflicts();

      // Any non-resolvable conflict turns the case into a conflict-report test: the header and one
      // description per conflict are written, and Execute is skipped.
      IConflict[] conflicts = searcher.NonResolveableConflicts;
      if (conflicts.Length > 0)
      {
        IProjectItem projectItem = editor.Document.ProjectItem;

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

      refactoring.Execute(NullProgressIndicator.INSTANCE);

      // Only documents returned by the refactoring are saved and checked, so files it does not
      // report are not compared.
      foreach (IDocument document in refactoring.GetDocuments(NullProgressIndicator.INSTANCE))
      {
        DocumentImpl doc = (DocumentImpl)document;
        string location = doc.ProjectItem.Location;

        doc.SaveAs(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(location) + ".tmp"));
        Check(Path.GetFileName(location), "text mismatch");
      }
    }

    /// <summary>
    /// Converts short names with GetFullTestName and hands them, with LocalTestDataPath, to the
    /// inherited DoTest overload; test methods resolve to this params form.
    /// </summary>
    private void DoTest(params string[] testDataFiles)
		{
			ArrayList names = new ArrayList();
			foreach (string fileName in testDataFiles)
			{
				names.Add(GetFullTestName(fileName));
			}

			DoTest(LocalTestDataPath, (string[]) names.ToArray(typeof(string)));
		}
  }
}
