/*
 * Runs the encapsulate-field refactoring on test data files and compares every project file
 * afterwards with expected text. Each [Test] method names one data file, which the private DoTest
 * resolves for the base class. The override DoTest(TestProject) reads the field under the caret
 * and four settings from the document text. It builds the refactoring with the fixed property name
 * PropertyName and public access, then executes it. Each file is saved as a .tmp in the test data
 * folder before Check is called with its name.
 */
using System;
using System.Collections;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Services.Refactoring.EncapsulateField;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;


namespace JetBrains.MelbeTra.Refactoring.Test
{
  using JetBrains.MelbeTra.Psi;


  [TestFixture]
	public class EncapsulateFieldRefactoringTest : BaseTestWithEditor
	{
		#region BaseTestWithEditor implementation

    protected override string LocalTestDataPath
    {
      get
      {
        return @"actions\EncapsulateField";
      }
    }

    [Test]
    public void TestSimple()
    {
      DoTest(new string[] { "TestSimple.cs" });
    }

    [Test]
    public void TestConflict()
    {
      DoTest(new string[] { "TestConflict.cs" });
    }

    [Test]
    public void TestReads()
    {
      DoTest(new string[] { "TestReads.cs" });
    }

    [Test]
    public void TestWrites()
    {
      DoTest(new string[] { "TestWrites.cs" });
    }

    [Test]
    public void TestReadsWrites()
    {
      DoTest(new string[] { "TestReadsWrites.cs" });
    }

    [Test]
    public void TestNone()
    {
      DoTest(new string[] { "TestNone.cs" });
    }

    [Test]
    public void TestExternal()
    {
      DoTest(new string[] { "TestExternal.cs" });
    }

    [Test]
    public void TestMakePrivate()
    {
      DoTest(new string[] { "TestMakePrivate.cs" });
    }

    [Test]
    public void TestStatic()
    {
      DoTest(new string[] { "TestStatic.cs" });
    }

    [Test]
    public void TestComments()
    {
      DoTest(new string[] { "TestComments.cs" });
    }


    protected override void DoTest(TestProject testProject)
    {
      Logger.Assert(testProject != null, "testProject != null");
      
      CaretPosition caretPosition = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, caretPosition);

      IDataContext dataContext = GetDataContext(editor);
      // The element under the caret is cast straight to a field, so a missing or non-field element
      // fails the test at this line.
      Psi.IField field = (Psi.IField)dataContext.GetData("psiDeclaredElement");
    
      string documentText = editor.Document.GetText();
      // ENCAPSULATE_READS and ENCAPSULATE_WRITES must be given as true or false in every data
      // file, because Boolean.Parse has no fallback here, unlike MAKE_FIELD_PRIVATE below.
      bool encapsulateReads = Boolean.Parse(GetSetting(documentText, "ENCAPSULATE_READS"));
      bool encapsulateWrites = Boolean.Parse(GetSetting(documentText, "ENCAPSULATE_WRITES"));
      string encapsulationMode = GetSetting(documentText, "ENCAPSULATION_MODE");
      string isMadePrivateSetting = GetSetting(documentText, "MAKE_FIELD_PRIVATE");

      // Only the exact, case-sensitive value External selects external references; any other value
      // keeps AllReferences.
      EncapsulateFieldRefactoring.EncapsulationMode mode = 
        EncapsulateFieldRefactoring.EncapsulationMode.AllReferences;
      
      if (encapsulationMode == "External") 
      {
        mode = EncapsulateFieldRefactoring.EncapsulationMode.ExternalReferences;
      }

      bool isMadePrivate = false;
      // An empty MAKE_FIELD_PRIVATE value passes false, so the field is not made private.
      if (isMadePrivateSetting.Length > 0)
      {
        isMadePrivate = Boolean.Parse(isMadePrivateSetting);
      }

      EncapsulateFieldRefactoring refactoring = new EncapsulateFieldRefactoring(
        field, "PropertyName", AccessRights.PUBLIC, mode, encapsulateReads, encapsulateWrites, isMadePrivate);

      refactoring.Execute();

      // All project items are saved, so edits to references in other files are compared along with
      // the field's own file.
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
