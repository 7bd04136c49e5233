/*
 * Drives the Introduce Parameter refactoring over annotated test data files and checks its output.
 * Each test method passes one data file name to the private params DoTest overload, which turns
 * names into full test names and hands them to the inherited runner. The overridden
 * DoTest(TestProject) reads settings from the opened document's text, builds the refactoring from
 * either the local variable or the expression at the caret, and searches references and then
 * conflicts. Unless conflicts are ignored, any non-resolvable conflicts are written to a .tmp
 * report and the refactoring is not run. Otherwise every project item's document is saved as a
 * .tmp file and passed to Check.
 */
using System;
using System.IO;
using System.Collections;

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
using JetBrains.MelbeTra.Services.Refactoring.IntroduceParameter;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

using Psi = JetBrains.MelbeTra.Psi;


namespace JetBrains.MelbeTra.Refactoring.Test
{
	/// <summary>
	/// Test methods differ only in the data file they name, so each case is defined by the markup
	/// and settings inside its file.
	/// </summary>
	[TestFixture]
	public class IntroduceParameterTest : BaseTestWithEditor
	{
		#region Constants
		[Test]
    public void TestConstant()
    {
      DoTest(
        @"TestConstant.cs"
        );
    }

		[Test]
    public void TestConstructor()
    {
      DoTest(
        @"TestConstructor.cs"
        );
    }

		[Test]
    public void TestConstructor2()
    {
      DoTest(
        @"TestConstructor2.cs"
        );
    }

		[Test]
    public void TestIndexer()
    {
      DoTest(
        @"TestIndexer.cs"
        );
    }
    
		[Test]
    public void TestParamsArray1()
    {
      DoTest(
        @"TestParamsArray1.cs"
        );
    }

		[Test]
    public void TestParamsArray2()
    {
      DoTest(
        @"TestParamsArray2.cs"
        );
    }
    
		[Test]
    public void TestParamsArray3()
    {
      DoTest(
        @"TestParamsArray3.cs"
        );
    }
		[Test]
    public void TestParamsArray4()
    {
      DoTest(
        @"TestParamsArray4.cs"
        );
    }
		[Test]
    public void TestParameterUsage1()
    {
      DoTest(
        @"TestParameterUsage1.cs"
        );
    }

		[Test]
    public void TestParameterUsage2()
    {
      DoTest(
        @"TestParameterUsage2.cs"
        );
    }

		[Test]
    public void TestParameterUsage3()
    {
      DoTest(
        @"TestParameterUsage3.cs"
        );
    }

		[Test]
    public void TestInstanceMemberUsage1()
    {
      DoTest(
        @"TestInstanceMemberUsage1.cs"
        );
    }
    
		[Test]
    public void TestInstanceMemberUsage2()
    {
      DoTest(
        @"TestInstanceMemberUsage2.cs"
        );
    }
    
		[Test]
    public void TestInstanceMemberUsage3()
    {
      DoTest(
        @"TestInstanceMemberUsage3.cs"
        );
    }
    
		[Test]
    public void TestInstanceMemberUsage4()
    {
      DoTest(
        @"TestInstanceMemberUsage4.cs"
        );
    }
    
		[Test]
    public void TestInstanceMemberUsage5()
    {
      DoTest(
        @"TestInstanceMemberUsage5.cs"
        );
    }
    
		[Test]
    public void TestInstanceMemberUsage6()
    {
      DoTest(
        @"TestInstanceMemberUsage6.cs"
        );
    }
    
		[Test]
    public void TestInstanceMemberUsage7()
    {
      DoTest(
        @"TestInstanceMemberUsage7.cs"
        );
    }
    
		[Test]
    public void TestDefaultConstructor()
    {
      DoTest(
        @"TestDefaultConstructor.cs"
        );
    }

		[Test]
    public void TestParameterNameConflict()
    {
      DoTest(
        @"TestParameterNameConflict.cs"
        );
    }
    
		[Test]
    public void TestStaticMemberUsage1()
    {
      DoTest(
        @"TestStaticMemberUsage1.cs"
        );
    }

		[Test]
    public void TestStaticMemberUsage2()
    {
      DoTest(
        @"TestStaticMemberUsage2.cs"
        );
    }


		[Test]
    public void TestBind()
    {
      DoTest(
        @"TestBind.cs"
        );
    }

    [Test]
    public void TestHardcore1()
    {
      DoTest(
        @"TestHardcore1.cs"
        );
    }

    [Test]
    public void TestHardcore2()
    {
      DoTest(
        @"TestHardcore2.cs"
        );
    }

    [Test]
    public void TestHardcore3()
    {
      DoTest(
        @"TestHardcore3.cs"
        );
    }

    [Test]
    public void TestHardcore4()
    {
      DoTest(
        @"TestHardcore4.cs"
        );
    }

    [Test]
    public void TestVariable1()
    {
      DoTest(
        @"TestVariable1.cs"
        );
    }

    [Test]
    public void TestVariable2()
    {
      DoTest(
        @"TestVariable2.cs"
        );
    }

    [Test]
    public void TestVariable3()
    {
      DoTest(
        @"TestVariable3.cs"
        );
    }

    [Test]
    public void TestBase1()
    {
      DoTest(
        @"TestBase1.cs"
        );
    }

    [Test]
    public void TestBase2()
    {
      DoTest(
        @"TestBase2.cs"
        );
    }

    #endregion

	  /// <summary>
	  /// Relative folder of this fixture's data; DoTest also combines it with PathUtil.TestDataPath
	  /// to decide where result .tmp files are written.
	  /// </summary>
	  protected override string LocalTestDataPath 
    {
      get { return "actions/IntroduceParameter"; }
    }

    /// <summary>
    /// Runs one case: the caret position from the test data decides which variable or expression is
    /// refactored, and the document text supplies the settings.
    /// </summary>
    protected override void DoTest(TestProject testProject)
    {
      Logger.Assert(testProject != null, "testProject != null");

      CaretPosition position = GetCaretPosition();

      TestEditor editor = OpenEditor(testProject, position);
      IDataContext dataContext = GetDataContext(editor);

      string documentText = editor.Document.GetText();
      // FROM_VARIABLE is mandatory: bool.Parse throws when the value is null or not
      // "true"/"false", so every data file for this fixture must carry it.
      bool fromVariable = bool.Parse(GetSetting(documentText, "FROM_VARIABLE"));
      bool replaceAll = false;
      bool ignoreConflicts = false;

      // REPLACE_ALL and IGNORE_CONFLICTS are optional: a null or empty value leaves the flag
      // false, and only a non-empty value is parsed.
      string replaceAllString = GetSetting(documentText, "REPLACE_ALL");
      if(replaceAllString != null && replaceAllString.Length>0 && bool.Parse(replaceAllString))
      {
        replaceAll = true;
      }

      string ignoreConflictsString = GetSetting(documentText, "IGNORE_CONFLICTS");
      if(ignoreConflictsString != null && ignoreConflictsString.Length>0 && bool.Parse(ignoreConflictsString))
      {
        ignoreConflicts = true;
      }

      IntroduceParameterRefactoring refactoring = null;
      
      // In variable mode the element under the caret must be a local variable, or the cast fails;
      // otherwise the expression at the caret is used. In both cases the new parameter's type is
      // copied from the source.
      if (fromVariable)
      {
        Psi.ILocalVariable variable = (Psi.ILocalVariable) dataContext.GetData("psiDeclaredElement");
        refactoring = new IntroduceParameterRefactoring(variable, null);
        refactoring.Type = variable.Type;
      }
      else
      {
	      Psi.IExpression expression = Psi.ExpressionNavigator.GetExpression(editor);
	      refactoring = new IntroduceParameterRefactoring(expression, null);
	      refactoring.Type = expression.Type();
      }

      Logger.Assert(refactoring != null, "refactoring != null");

      refactoring.ReplaceAllOccurences = replaceAll;
      // The parameter name is fixed, so expected outputs in the data files must use
      // "newParameter".
      refactoring.Name = "newParameter";
      
      // References are searched before the conflict searcher is requested, and the searcher is
      // then run, in that order, ahead of any execution.
      refactoring.SearchReferences(NullProgressIndicator.INSTANCE);
      IConflictSearcher searcher = refactoring.GetConflictSearcher(NullProgressIndicator.INSTANCE);
      
      searcher.SearchConflicts();

      // With IGNORE_CONFLICTS true this block is skipped and the refactoring runs even when
      // non-resolvable conflicts exist.
      if (!ignoreConflicts)
      {
	      if (searcher.NonResolveableConflicts.Length > 0)
	      {
		      IProjectItem projectItem = editor.Document.ProjectItem;
		      // The report starts with the header line followed by one description per conflict,
		      // so expected files for conflict cases hold exactly that text.
		      using (StreamWriter writer = new StreamWriter(GetFullTestName(projectItem.Name) + ".tmp"))
		      {
			      writer.WriteLine("CONFLICTS FOUND:");

			      foreach (IConflict conflict in searcher.NonResolveableConflicts)
			      {
				      writer.WriteLine(conflict.Description);
			      }
		      }

		      Check(Path.GetFileName(projectItem.Location), "text mismatch");

		      // Returning here means Execute is never called when conflicts are reported, and no
		      // other project item is checked.
		      return;
	      }
      }

      refactoring.Execute();
      
      // All sub-items of the test project are saved and checked, not only the edited document,
      // because the refactoring can change call sites in other files.
      foreach (IProjectItem projectItem in testProject.GetSubItems())
      {
        IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
        string projectItemPath = projectItem.Location;
        ((DocumentImpl)document).SaveAs(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(projectItemPath) + ".tmp"));
        Check(Path.GetFileName(projectItemPath), "text mismatch");
      }
    }

    /// <summary>
    /// Maps each short file name through GetFullTestName and passes the resulting array, together
    /// with LocalTestDataPath, to the inherited DoTest overload; test methods calling
    /// DoTest("x.cs") resolve to this params form.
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
