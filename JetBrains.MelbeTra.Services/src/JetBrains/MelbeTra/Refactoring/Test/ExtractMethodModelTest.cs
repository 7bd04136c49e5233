/*
 * Checks the model that extract-method builds for a text range, without running the refactoring.
 * The override DoTest(TestProject) takes the single caret movement marked in the data file as the
 * range and creates the model from the document. It writes whether the model uses instance
 * members, plus each parameter's name, transfer type, parameter type and type name, to a .tmp
 * file. Check is then called with the file's name. The private DoTest resolves file names for the
 * base class.
 */
using System.Collections;
using System.IO;

using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Services.Refactoring.ExtractMethod;

using NUnit.Framework;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.Refactoring.Test
{
	[TestFixture]
	public class ExtractMethodModelTest : BaseTestWithEditor
	{
		#region BaseTestWithEditor implementation

		protected override string LocalTestDataPath
    {
      get
      {
        return @"actions\extractMethod\model";
      }
    }

    [Test]
    public void test01()
    {
      DoTest(new string[] { "test01.cs" });
    }

    [Test]
    public void test02()
    {
      DoTest(new string[] { "test02.cs" });
    }

		[Test] 
		public void test03()
		{
			DoTest(new string[] { "test03.cs" });     
		}

		[Test] 
		public void test04()
		{
			DoTest(new string[] { "test04.cs" });     
		}

		[Test] 
		public void test05()
		{
			DoTest(new string[] { "test05.cs" });     
		}

		[Test] 
		public void test06()
		{
			DoTest(new string[] { "test06.cs" });     
		}

		[Test] 
		public void test07()
		{
			DoTest(new string[] { "test07.cs" });     
		}

		[Test] 
		public void test08()
		{
			DoTest(new string[] { "test08.cs" });     
		}

		[Test] 
		public void test09()
		{
			DoTest(new string[] { "test09.cs" });     
		}

		[Test] 
		public void test10()
		{
			DoTest(new string[] { "test10.cs" });     
		}

		[Test] 
		public void test11()
		{
			DoTest(new string[] { "test11.cs" });     
		}

		[Test] 
		public void test12()
		{
			DoTest(new string[] { "test12.cs" });     
		}

		[Test] 
		public void test13()
		{
			DoTest(new string[] { "test13.cs" });     
		}

		[Test] 
		public void test14()
		{
			DoTest(new string[] { "test14.cs" });     
		}

    protected override void DoTest(JetBrains.MelbeTra.ProjectModel.Test.TestProject testProject)
    {
      CaretMovement[] testCaretMovementArray = GetCaretMovements();
      // Exactly one caret movement is allowed: its source position opens the editor and starts the
      // range, and its target position ends it.
      Assertion.Assert(testCaretMovementArray.Length == 1);

      IEditor editor = OpenEditor(testProject, testCaretMovementArray[0].SourcePosition);
      // The range runs from source offset to target offset; for example, offsets 120 and 185
      // select the text between them, so the order of the marks in the file decides which end is
      // which.
      TextRange textRange = new TextRange(testCaretMovementArray[0].SourcePosition.Offset,
                                          testCaretMovementArray[0].TargetPosition.Offset);

      IExtractMethodModel model = ExtractMethodModelFactory.CreateExtractMethodModel(editor.Document, textRange);

      JetBrains.MelbeTra.ProjectModel.IProjectItem projectItem = editor.Document.ProjectItem;
	    
	    // The output file is named after the full test name plus .tmp, matching the name Check
	    // receives below apart from the suffix.
	    using (StreamWriter writer = new StreamWriter(GetFullTestName(projectItem.Name) + ".tmp"))
	    {
    	  writer.WriteLine("USES INSTANCE MEMBERS:" + model.UsesInstanceMembers);
	      writer.WriteLine("PARAMETERS:");

	      // Parameters are written in the order the model lists them, four tab-indented lines
	      // each; with no parameters only the two header lines appear.
	      foreach (IExtractMethodParameter parameter in model.ExtractMethodParameters)
	      {
		      writer.WriteLine("\tNAME: " + parameter.Name);
		      writer.WriteLine("\tTRANSFER TYPE: " + parameter.TransferType);
		      writer.WriteLine("\tPARAMETER TYPE: " + parameter.ParameterType);
		      writer.WriteLine("\tTYPE: " + parameter.Type.PresentableName);
	      }
	    }

	    Check(Path.GetFileName(projectItem.Location), "text mismatch");	
	  }

		/// <summary>
		/// Maps each bare file name to its full test name and passes the whole set to the base
		/// overload together with the data folder.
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
