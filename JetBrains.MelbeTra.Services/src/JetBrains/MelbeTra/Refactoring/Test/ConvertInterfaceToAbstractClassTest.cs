/*
 * Runs the interface-to-abstract-class refactoring on test data files and compares the results
 * with expected text. Each [Test] method passes one file name to the private DoTest, which
 * resolves it and hands it to the base class. The override DoTest(TestProject) finds the interface
 * under the caret and reads LEAVE_INTERFACE and SHOW_CONFLICTS from the document text. It then
 * either writes the sorted conflict descriptions or executes the refactoring and saves every
 * project file. Both branches write a .tmp file and then call Check with the matching file name.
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
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Convert.InterfaceToAbstractClass;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;



namespace JetBrains.MelbeTra.Refactoring.Test
{
	[TestFixture]
	public class ConvertInterfaceToAbstractClassTest : BaseTestWithEditor
	{
		#region BaseTestWithEditor implementation

		/// <summary>
		/// Relative test data folder, joined under PathUtil.TestDataPath when results are saved;
		/// the backslashes make it a Windows-style path.
		/// </summary>
		protected override string LocalTestDataPath
		{
			get
			{
				return @"actions\convert\InterfaceToAbstractClass";
			}
		}

		[Test] 
		public void TestSimpleInterface()
		{
			DoTest(new string[] { "TestSimpleInterface.cs" });
		}

		[Test] 
		public void TestInheritedClasses()
		{
			DoTest(new string[] { "TestInheritedClasses.cs" });
		}

		[Test] 
		public void TestInheritedStructs()
		{
			DoTest(new string[] { "TestInheritedStructs.cs" });
		}

		[Test]
        public void TestQuasi()
		{
			DoTest(new string[] { "TestQuasi.cs" });
		}

		[Test] 
		public void TestBaseInterfaces()
		{
			DoTest(new string[] { "TestBaseInterfaces.cs" });
		}

		[Test] 
		public void TestBaseQuasi()
		{
			DoTest(new string[] { "TestBaseQuasi.cs" });
		}

		[Test] 
		public void TestLeaveInterface()
		{
			DoTest(new string[] { "TestLeaveInterface.cs" });
		}

		[Test] 
		public void TestReferences()
		{
			DoTest(new string[] { "TestReferences.cs" });
		}

		[Test] 
		public void TestLeaveReferences()
		{
			DoTest(new string[] { "TestLeaveReferences.cs" });
		}

		[Test] 
		public void TestExplicitImplementation()
		{
			DoTest(new string[] { "TestExplicitImplementation.cs" });
		}

		[Test] 
		public void TestExtendingInterfaces()
		{
			DoTest(new string[] { "TestExtendingInterfaces.cs" });
		}

		[Test] 
		public void TestLeaveExtendingInterfaces()
		{
			DoTest(new string[] { "TestLeaveExtendingInterfaces.cs" });
		}

		[Test] 
		public void TestConflicts()
		{
			DoTest(new string[] { "TestConflicts.cs" });
		}

		[Test] 
		public void TestInnerClass()
		{
			DoTest(new string[] { "TestInnerClass.cs" });
		}


		protected override void DoTest(TestProject testProject)
		{
			Logger.Assert(testProject != null, "project != null");

			CaretPosition caretPosition = GetCaretPosition();
			TestEditor editor = OpenEditor(testProject, caretPosition);

			IDataContext dataContext = GetDataContext(editor);

			Psi.ITypeElement typeElement = dataContext.GetData("psiDeclaredElement") as Psi.ITypeElement;
			Assertion.Assert(typeElement != null);

			// The assertion above only rules out a missing or non-type element, so a class or
			// struct under the caret fails here with InvalidCastException.
			Psi.IInterface i = (Psi.IInterface) typeElement;

			bool leaveInterface = false;
			// A setting is on only when present, non-empty and parsing as true; Boolean.Parse
			// accepts only true or false in any letter case, so other text fails the test with
			// FormatException.
			string settingLeave = GetSetting(editor.Document.GetText(), "LEAVE_INTERFACE");
			if ((settingLeave != null) && (settingLeave.Length > 0) && Boolean.Parse(settingLeave))
			{
				leaveInterface = true;
			}

			bool showConflictsInterface = false;
			string settingConflicts = GetSetting(editor.Document.GetText(), "SHOW_CONFLICTS");
			if ((settingConflicts != null) && (settingConflicts.Length > 0) && Boolean.Parse(settingConflicts))
			{
				showConflictsInterface = true;
			}


			// References are searched once, before either branch, so the conflict search and
			// Execute both use that result; LeaveInterface is set after the search but before
			// either of them.
			InterfaceToAbstractClassRefactoring refactoring = new InterfaceToAbstractClassRefactoring(i);
			refactoring.SearchReferences(NullProgressIndicator.INSTANCE);
			refactoring.LeaveInterface = leaveInterface;

			// With SHOW_CONFLICTS on, the refactoring is never executed; only the conflicts that
			// cannot be resolved are written out.
			if (showConflictsInterface)
			{
				IConflictSearcher conflictSearcher = refactoring.GetConflictSearcher(NullProgressIndicator.INSTANCE);
				conflictSearcher.SearchConflicts();

				IProjectItem projectItem = editor.Document.ProjectItem;
				ArrayList sortedConflicts = new ArrayList();
				foreach(IConflict conflict in conflictSearcher.NonResolveableConflicts) 
				{
					sortedConflicts.Add(conflict.Description);
				}
				// Sorting makes the output independent of the order in which the searcher reports
				// conflicts, so the expected file can be a fixed list.
				sortedConflicts.Sort();

			    // Writes the header line, then one description per line; with no conflicts only
			    // the header appears.
			    using (StreamWriter writer = new StreamWriter(GetFullTestName(projectItem.Name) + ".tmp"))
			    {
			      writer.WriteLine("CONFLICTS FOUND:");
			      foreach (string s in sortedConflicts)
			      {
				writer.WriteLine(s);
			      }
			    }
			    
			    Check(Path.GetFileName(projectItem.Location), "text mismatch");
			}
			else
			{
				refactoring.Execute();

				// Every project item is saved, not only the file open in the editor, so changes
				// the refactoring makes in other files are compared too.
				foreach (IProjectItem file in testProject.GetSubItems())
				{
					IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(file);
					string filePath = file.Location;

					((DocumentImpl) document).SaveAs(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(filePath) + ".tmp"));
					Check(Path.GetFileName(filePath), "text mismatch");
				}
			}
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
