/*
 * Runs introduce field on the local variable or expression at the caret, with options read from
 * settings embedded in each data file's text. The field is always named "newField" and made
 * private. If a RefactoringException is thrown while the refactoring is built and configured, its
 * message is written to the .tmp file and checked instead of the refactored code. Otherwise
 * Execute runs and every project item's document is saved as .tmp and checked.
 */
using System;
using System.IO;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.IntroduceField;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using NUnit.Framework;
using JetBrains.MelbeTra.Actions;

namespace JetBrains.MelbeTra.Refactoring.Test
{
	[TestFixture]
	public class IntroduceFieldTest : BaseTestWithEditor
	{
		protected override string LocalTestDataPath
		{
			get
			{
				return "actions/IntroduceField";
			}
		}

		[Test]
		public void TestSimpleField()
		{
			DoTest(new string[] { "TestSimpleField.cs" });
		}

        [Test]
		public void TestSimpleFieldConflict()
        {
            DoTest(new string[] { "TestSimpleFieldConflict.cs" });
        }

		[Test]
		public void TestSimpleFieldInitializeInInitializer()
		{
			DoTest(new string[] { "TestSimpleFieldInitializeInInitializer.cs" });
		}

		[Test]
		public void TestSimpleFieldInitializeInConstructor1()
		{
			DoTest(new string[] { "TestSimpleFieldInitializeInConstructor1.cs" });
		}

		[Test]
		public void TestSimpleFieldInitializeInConstructor2()
		{
			DoTest(new string[] { "TestSimpleFieldInitializeInConstructor2.cs" });
		}

		[Test]
		public void TestReplaceAll()
		{
			DoTest(new string[] { "TestReplaceAll.cs" });
		}

		[Test]
		public void TestNotReplaceAll()
		{
			DoTest(new string[] { "TestNotReplaceAll.cs" });
		}

		[Test]
		public void TestDeclareFinal()
		{
			DoTest(new string[] { "TestDeclareFinal.cs" });
		}

		[Test]
		public void TestDeclareStatic()
		{
			DoTest(new string[] { "TestDeclareStatic.cs" });
		}

		[Test]
		public void TestFromVariable()
		{
			DoTest(new string[] { "TestFromVariable.cs" });
		}

		[Test]
		public void TestFromVariableReplaceAll()
		{
			DoTest(new string[] { "TestFromVariableReplaceAll.cs" });
		}

		[Test]
		public void TestFromVariableRemoveDeclaration()
		{
			DoTest(new string[] { "TestFromVariableRemoveDeclaration.cs" });
		}

		[Test]
		public void TestConstant()
		{
			DoTest(new string[] { "TestConstant.cs" });
		}

		[Test]
		public void TestPlacement()
		{
			DoTest(new string[] { "TestPlacement.cs" });
		}

		[Test]
		public void TestStaticConstructor()
		{
			DoTest(new string[] { "TestStaticConstructor.cs" });
		}

		[Test]
		public void TestExpressionStatement()
		{
			DoTest(new string[] { "TestExpressionStatement.cs" });
		}

		protected override void DoTest(TestProject testProject)
		{
		    Logger.Assert(testProject != null, "testProject != null");

			CaretPosition caretPosition = GetCaretPosition();
			TestEditor editor = OpenEditor(testProject, caretPosition);
			IDataContext context = GetDataContext(editor);

            String text = editor.Document.GetText();
			// bool.Parse throws on null or on text other than true/false, so REPLACE_ALL,
			// FROM_VARIABLE and DECLARE_FINAL must appear in every data file.
			bool replaceAllOccurences = bool.Parse(GetSetting(text, "REPLACE_ALL"));
            bool fromVariable = bool.Parse(GetSetting(text, "FROM_VARIABLE"));
            String initailizationContextS = GetSetting(text, "INITIALIZATION_CONTEXT");
            bool declareFinal = bool.Parse(GetSetting(text, "DECLARE_FINAL"));
            String declareConstantS = GetSetting(text, "DECLARE_CONSTANT");
            // DECLARE_CONSTANT is optional: when absent or empty it stays false instead of
            // reaching bool.Parse.
            bool declareConstant = false;
            if (declareConstantS != null && declareConstantS.Length > 0)
            {
                declareConstant = bool.Parse(declareConstantS);
            }

			IntroduceFieldRefactoring refactoring = null;

			// ClassConstructors is the default; only the exact, case-sensitive values
			// "CurrentMember" and "FieldInitializer" change it, so "currentMember" or a missing
			// setting keeps ClassConstructors.
			IntroduceFieldRefactoring.InitializationContext initializationContext =
				IntroduceFieldRefactoring.InitializationContext.ClassConstructors;
			if (initailizationContextS == "CurrentMember")
			{
				initializationContext = IntroduceFieldRefactoring.InitializationContext.CurrentMember;
			}
			else if (initailizationContextS == "FieldInitializer")
			{
				initializationContext = IntroduceFieldRefactoring.InitializationContext.FieldInitializer;
			}

			// Only construction and option setting are guarded; an exception from Execute, or any
			// exception other than RefactoringException, is not caught here.
			try
			{
				if (fromVariable)
				{
					// In the variable case, the element at the caret is cast directly, so anything
					// but a local variable throws InvalidCastException, which this catch does not
					// handle.
					Psi.ILocalVariable localVariable = (Psi.ILocalVariable) context.GetData("psiDeclaredElement");
					refactoring = new IntroduceFieldRefactoring(localVariable);
					// The field type comes from the variable's declared type here, and from
					// expression.Type() in the expression case.
					refactoring.Type = localVariable.Type;
				}
				else
				{
					Psi.IExpression expression = Psi.ExpressionNavigator.GetExpression(editor);
					refactoring = new IntroduceFieldRefactoring(expression);
					refactoring.Type = expression.Type();
				}
                refactoring.FieldName = "newField";
                refactoring.AccessRights = Psi.AccessRights.PRIVATE;
                refactoring.Context = initializationContext;
                refactoring.DeclareFinal = declareFinal;
                refactoring.ReplaceAllOccurences = replaceAllOccurences;
                refactoring.DeclareConstant = declareConstant;
			}
			catch (RefactoringException refactoringException)
			{
				// The message goes to the same .tmp path the success branch uses, so the data
				// file's expected output is either the error text or the refactored code.
				using (StreamWriter wr = new StreamWriter(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(editor.Document.ProjectItem.Location) + ".tmp")))
				{
					wr.WriteLine(refactoringException.Message);
				}
				Check(Path.GetFileName(editor.Document.ProjectItem.Location), "text mismatch");
				// Returning here skips Execute and the per-file saves.
				return;
			}

			// If construction failed with a refactoring exception, its message was checked above
			// and Execute is never reached.
			Logger.Assert(refactoring != null, "refactoring != null");
			// Only reached when no exception was caught, so no .tmp holding a message is
			// overwritten below.
			refactoring.Execute();

			// Every sub-item of the project is saved and checked, including files the refactoring
			// did not touch.
			foreach (IProjectItem projectItem in testProject.GetSubItems())
			{
				IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
				String filePath = projectItem.Location;
				// The cast to DocumentImpl is needed to reach SaveAs.
				DocumentImpl impl = (DocumentImpl) document;
				impl.SaveAs(Path.Combine( Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(filePath) + ".tmp"));
				Check(Path.GetFileName(filePath), "text mismatch");
			}
		}

		/// <summary>
		/// Maps each bare data file name to its full test name and passes the list, with
		/// LocalTestDataPath, to the base DoTest.
		/// </summary>
		private void DoTest(string[] testDataFiles)
		{
			ArrayList testFixtures = new ArrayList();
			foreach (string testDataFile in testDataFiles)
			{
				testFixtures.Add(GetFullTestName(testDataFile));
			}

			DoTest(LocalTestDataPath, (string[]) testFixtures.ToArray(typeof(string)));
		}
	}
}
