/*
 * Runs the extract-interface refactoring on test data and compares the resulting files with
 * expected text. The override DoTest(TestProject) takes the type under the caret and selects all
 * of its own available members and its interface supertypes. It extracts them into an interface
 * whose name is built from the first project file's name. Each project file is then saved as .tmp
 * and passed to Check.
 */
using System.Collections;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring.ExtractInterface;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;

using Psi = JetBrains.MelbeTra.Psi;


namespace JetBrains.MelbeTra.Refactoring.Test
{
	[TestFixture]
	public class ExtractInterfaceRefactoringTest : BaseTestWithEditor
	{
		#region BaseTestWithEditor implementation

    protected override string LocalTestDataPath
    {
      get
      {
        return @"actions\extractInterface";
      }
    }

    [Test] 
    public void TestEmptyClass()
    {
      DoTest(new string[] { "TestEmptyClass.cs" });
    }

    [Test] 
    public void TestEmptyClassInNamespace()
    {
      DoTest(new string[] { "TestEmptyClassInNamespace.cs" });
    }

    [Test] 
    public void TestClassWithMembers()
    {
      DoTest(new string[] { "TestClassWithMembers.cs" });
    }


    protected override void DoTest(TestProject testProject)	
    {
	    CaretPosition caretPosition = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, caretPosition);
      IDataContext dataContext = GetDataContext(editor);

      Psi.ITypeElement typeElement = dataContext.GetData("psiDeclaredElement") as Psi.ITypeElement;
      Assertion.Assert(typeElement != null);
     
      Logger.Assert(testProject.GetSubItems().Length > 0, "testProject.GetSubItems().Length > 0");
      // The test name is the first file's name up to its first dot: TestEmptyClass.cs gives
      // TestEmptyClass and the interface AAA.BBB.IExtractedInterface_TestEmptyClass. A name with
      // no dot makes IndexOf return -1 and Substring throw.
      string testName = testProject.GetSubItems()[0].Name;
      testName = testName.Substring(0, testName.IndexOf("."));
      
      ArrayList interfaceDeclaredElements = new ArrayList();

      // Only supertypes whose type element is an interface are kept and passed to the refactoring;
      // class supertypes are skipped.
      foreach (IDeclaredType subject in typeElement.GetSuperTypes()) 
      {
	      if (subject.GetTypeElement() is IInterface) interfaceDeclaredElements.Add(subject.GetTypeElement());
	    }

	    // Every member that GetAllAvailableSelfMembers returns is selected, so these tests always
	    // extract the full member set.
	    IOverridableMember[] selectedElements = ExtractInterfaceRefactoring.GetAllAvailableSelfMembers(typeElement);

	    ExtractInterfaceRefactoring extractInterfaceRefactoring = new ExtractInterfaceRefactoring(
		    typeElement, selectedElements, (IInterface[])interfaceDeclaredElements.ToArray(typeof(IInterface)),
		    "AAA.BBB.IExtractedInterface_" + testName);

	    extractInterfaceRefactoring.Execute();

      foreach (IProjectItem file in testProject.GetSubItems())
      {
	      IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(file);
	      string filePath = file.Location;

	      ((DocumentImpl) document).SaveAs(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(filePath) + ".tmp"));
	      Check(Path.GetFileName(filePath), "text mismatch");
	    }
    }

    /// <summary>
    /// Maps each bare file name to its full test name and passes the whole set to the base overload
    /// together with the data folder.
    /// </summary>
    private void DoTest(string[] testDataFiles)
    {
      ArrayList tests = new ArrayList();
      foreach (string testDataFile in testDataFiles)
      {
        tests.Add(GetFullTestName(testDataFile));
      }
      DoTest(LocalTestDataPath, (string[]) tests.ToArray(typeof(string)));
    }

		#endregion
	}
}
