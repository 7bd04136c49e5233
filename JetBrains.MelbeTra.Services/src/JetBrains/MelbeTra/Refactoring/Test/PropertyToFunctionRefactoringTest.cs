/*
 * Runs the property-to-function conversion on the property under the caret in each sample and
 * compares every document the conversion reports against its expected file. The test methods pass
 * short sample names to the private DoTest, which expands them with GetFullTestName and hands
 * them, with LocalTestDataPath, to the base class. The overriding DoTest(TestProject) then reads
 * the property, uses its name to choose which accessor methods to generate, executes the
 * conversion and saves each reported document with a .tmp suffix for Check.
 */
using System;
using System.IO;
using System.Collections;

using NUnit.Framework;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Convert.FunctionToProperty;
using JetBrains.MelbeTra.Util;

using Psi = JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Refactoring.Test
{
	[TestFixture]
	public class PropertyToFunctionRefactoringTest : BaseTestWithEditor
	{
		#region Tests

		[Test]
		public void test01()
		{
			DoTest(
				"test01.cs"
				);
		}

		[Test]
		public void test02()
		{
			DoTest(
				"test02.cs"
				);
		}

		[Test]
		public void test03()
		{
			DoTest(
				"test03.cs"
				);
		}

		[Test]
		public void test04()
		{
			DoTest(
				"test04.cs"
				);
		}

		[Test]
		public void test05()
		{
			DoTest(
				"test05.cs"
				);
		}

		[Test]
		public void test06()
		{
			DoTest(
				"test06.cs"
				);
		}

		[Test]
		public void test07()
		{
			DoTest(
				"test07.cs"
				);
		}

		[Test]
		public void test08()
		{
			DoTest(
				"test08.cs"
				);
		}

		[Test]
		public void test09()
		{
			DoTest(
				"test09.cs"
				);
		}

		#endregion

		protected override string LocalTestDataPath 
    {
      // Folder under PathUtil.TestDataPath that holds the samples and expected files; the .tmp
      // results are saved into the same folder below.
      get { return @"actions\convert\propertyToFunction"; }
    }

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition position = GetCaretPosition();

      TestEditor editor = OpenEditor(testProject, position);
      IDataContext dataContext = GetDataContext(editor);
      
      Psi.IDeclaredElement elementToMove = (Psi.IDeclaredElement) dataContext.GetData("psiDeclaredElement");
      Assertion.Assert(elementToMove != null);

      ISolution solution = testProject.GetSolution();
      Assertion.Assert(solution != null);

      // The cast throws if the element under the caret is not a property, so every sample must put
      // the caret on one.
      Psi.IProperty prop = (Psi.IProperty) elementToMove;
      bool generateGetter = true;
      bool generateSetter = true;

      // A name containing "Add" switches off the getter unless it also contains "Getter", and
      // likewise the setter unless it contains "Setter". For example, AddGetter keeps only the
      // getter, and AddValue keeps neither.
      if ( prop.ShortName.IndexOf("Add") >= 0 && (prop.ShortName.IndexOf("Getter") == -1) )
      {
        generateGetter = false;
      }

      if ( prop.ShortName.IndexOf("Add") >= 0 && (prop.ShortName.IndexOf("Setter") == -1) ) 
      {
        generateSetter = false;
      }

      // The generated methods are always named GetProperty and SetProperty, so expected outputs
      // rely on those names. No conflict search is run before Execute here.
      PropertyToFunctionRefactoring convert = new PropertyToFunctionRefactoring(prop, "GetProperty", "SetProperty", generateGetter, generateSetter, NullProgressIndicator.INSTANCE);
      
      // The document list is taken before Execute, so the checks cover the files that held usages
      // before the change.
      IDocument[] documents = convert.GetDocuments();
      convert.Execute();
      
      foreach (IDocument document in documents)
      {
        DocumentImpl doc = (DocumentImpl)document;
        string location = doc.ProjectItem.Location;

        // A document at .../X.cs is saved as X.cs.tmp beside the expected files, and Check
        // compares it by the name X.cs.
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
	}
}
