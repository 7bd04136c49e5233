/*
 * Runs extract-method on a marked text range and compares every changed document with expected
 * text, optionally editing the model's parameters first. Each [Test] method clears the shared
 * myActions list, adds any parameter edits and names one data file. The override
 * DoTest(TestProject) builds the model from the single caret movement, names the method MethodName
 * and applies the actions in list order. It then executes the refactoring and saves each document
 * it reports as a .tmp before calling Check. Each nested action class looks up one parameter by
 * name and changes it.
 */
using System.Collections;
using System.IO;

using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Services.Refactoring.ExtractMethod;

using NUnit.Framework;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;



namespace JetBrains.MelbeTra.Refactoring.Test
{
	[TestFixture]
	public class ExtractMethodTest : BaseTestWithEditor
	{
    /// <summary>
    /// Parameter edits applied to the model before the refactoring runs. The field lasts as long as
    /// the fixture object, so each test clears it first; without that, actions added by one test
    /// would also run in the next.
    /// </summary>
    ArrayList myActions = new ArrayList();

		#region BaseTestWithEditor implementation

		protected override string LocalTestDataPath
    {
      get
      {
        return @"actions\extractMethod";
      }
    }

    [Test]
    public void test01()
    {
      myActions.Clear();
      DoTest(new string[] { "test01.cs" });
    }

    [Test]
    public void test02()
    {
      myActions.Clear();
      DoTest(new string[] { "test02.cs" });
    }

		[Test] 
		public void test03()
		{
			myActions.Clear();
			DoTest(new string[] { "test03.cs" });  
		}

		[Test] 
		public void test04()
		{
			myActions.Clear();
			// Renames parameter a to t in the model before extraction.
			myActions.Add(new RenameParameter("a", "t"));
			DoTest(new string[] { "test04.cs" });     
		}

		[Test] 
		public void test05()
		{
			myActions.Clear();
			myActions.Add(new RenameParameter("a", "t"));
			// Actions run in list order, so SetIncluded must look up the new name t, because the
			// rename has already replaced a by the time it runs.
			myActions.Add(new SetIncluded("t", false));
			DoTest(new string[] { "test05.cs" });  
		}

		[Test] 
		public void test06()
		{
			myActions.Clear();
			// Switches parameter a to the ReturnValue transfer type.
			myActions.Add(new SetTransferType("a", TransferType.ReturnValue));

			DoTest(new string[] { "test06.cs" });     
		}

		[Test] 
		public void test07()
		{
			myActions.Clear();
			DoTest(new string[] { "test07.cs" });     
		}

		[Test] 
		public void test08()
		{
			myActions.Clear();
			DoTest(new string[] { "test08.cs" });     
		}

		[Test] 
		public void test09()
		{
			myActions.Clear();
			DoTest(new string[] { "test09.cs" });     
		}

		[Test] 
		public void test10()
		{
		}

		[Test] 
		public void test11()
		{
			myActions.Clear();
			DoTest(new string[] { "test11.cs" });     
		}

		[Test] 
		public void test12()
		{
			myActions.Clear();
			DoTest(new string[] { "test12.cs" });     
		}

		[Test] 
		public void test13()
		{
			myActions.Clear();
			DoTest(new string[] { "test13.cs" });     
		}

		[Test] 
		public void test14()
		{
			myActions.Clear();
			DoTest(new string[] { "test14.cs" });     
		}

		[Test] 
		public void test15()
		{
			myActions.Clear();
			DoTest(new string[] { "test15.cs" });     
		}

		[Test] 
		public void test16()
		{
			myActions.Clear();
			DoTest(new string[] { "test16.cs" });     
		}

		[Test] 
		public void test17()
		{
			myActions.Clear();
			DoTest(new string[] { "test17.cs" });     
		}

		[Test] 
		public void test18()
		{
			myActions.Clear();
			DoTest(new string[] { "test18.cs" });     
		}

		[Test] 
		public void test19()
		{
			myActions.Clear();
			DoTest(new string[] { "test19.cs" });     
		}

		[Test] 
		public void test20()
		{
			myActions.Clear();
			DoTest(new string[] { "test20.cs" });     
		}

		[Test] 
		public void test21()
		{
			myActions.Clear();
			DoTest(new string[] { "test21.cs" });     
		}

		[Test] 
		public void test22()
		{
			myActions.Clear();
			DoTest(new string[] { "test22.cs" });     
		}

		[Test] 
		public void test23()
		{
			myActions.Clear();
			DoTest(new string[] { "test23.cs" });     
		}

		protected override void DoTest(TestProject testProject)
    {
      CaretMovement[] testCaretMovementArray = GetCaretMovements();
      // Exactly one caret movement is allowed; its source and target offsets bound the text to
      // extract.
      Assertion.Assert(testCaretMovementArray.Length == 1);

      IEditor editor = OpenEditor(testProject, testCaretMovementArray[0].SourcePosition);
      TextRange textRange = new TextRange(testCaretMovementArray[0].SourcePosition.Offset,
                                          testCaretMovementArray[0].TargetPosition.Offset);

      IExtractMethodModel model = ExtractMethodModelFactory.CreateExtractMethodModel(editor.Document, textRange);
      // The method name is fixed, so every expected file uses MethodName; it is set before the
      // actions run.
      model.MethodName = "MethodName";

      // Actions run in the order the test added them, and each changes the same model object that
      // the refactoring is then built from.
      foreach (IAction action in myActions)
      {
        action.Execute(model);
      }
      ExtractMethodRefactoring refactoring = new ExtractMethodRefactoring(model);
      refactoring.Execute();

      // Only the documents the refactoring reports are saved and checked, unlike the other
      // refactoring tests, which walk all project items.
      foreach (IDocument document in refactoring.GetDocuments())
      {
	      DocumentImpl editorDocument = (DocumentImpl) document;
	      string filePath = editorDocument.ProjectItem.Location;

	      editorDocument.SaveAs(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(filePath) + ".tmp"));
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

    /// <summary>
    /// A single parameter edit, applied to the model before the refactoring is built.
    /// </summary>
    private interface IAction
    {
      void Execute(IExtractMethodModel extractMethodModel);
    }
    
    /// <summary>
    /// Renames the first parameter whose name equals the old name; if none matches, the model is
    /// left as it was.
    /// </summary>
    private class RenameParameter : IAction
    {
      string myOldName;
      string myNewName;

      public RenameParameter(string oldName, string newName)
      {
        myOldName = oldName; myNewName = newName;
      }

      public void Execute(IExtractMethodModel extractMethodModel)
      {
        foreach (IExtractMethodParameter parameter in extractMethodModel.ExtractMethodParameters)
        {
          // string.Equals is ordinal and case-sensitive, so A does not match a, and break stops
          // after the first hit, so a duplicated name changes only one parameter.
          if (parameter.Name.Equals(myOldName))
          {
            parameter.Name = myNewName;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Sets the transfer type of the first parameter with the given name; if nothing matches, the
    /// model is unchanged.
    /// </summary>
    private class SetTransferType : IAction
    {
      string myName;
      TransferType myTransferType;

      public SetTransferType(string name, TransferType transferType)
      {
        myName = name; myTransferType = transferType;
      }

      public void Execute(IExtractMethodModel extractMethodModel)
      {
        foreach (IExtractMethodParameter parameter in extractMethodModel.ExtractMethodParameters)
        {
          if (parameter.Name.Equals(myName))
          {
            parameter.TransferType = myTransferType;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Sets whether the first parameter with the given name is included; test05 uses it with false
    /// after renaming that parameter.
    /// </summary>
    private class SetIncluded : IAction
    {
      string myName;
      bool myIsIncluded;

      public SetIncluded(string name, bool isIncluded)
      {
        myName = name; myIsIncluded = isIncluded;
      }

      public void Execute(IExtractMethodModel extractMethodModel)
      {
        foreach (IExtractMethodParameter parameter in extractMethodModel.ExtractMethodParameters)
        {
          if (parameter.Name.Equals(myName))
          {
            parameter.Included = myIsIncluded;
            break;
          }
        }
      }
    }
    
		#endregion
  }
}
