/*
 * Converts the method at the caret into a property named "Property" and checks each changed
 * document. The property role is chosen from the method name: a name starting with "Get" becomes a
 * getter, and any other name becomes a setter. The refactoring's document list is taken before
 * Execute, then each document is saved as a .tmp file in the test data folder and passed to Check.
 * The ten numbered tests differ only in their data file.
 */
using System;
using System.IO;
using System.Collections;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.Refactoring.Convert.FunctionToProperty;

using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.ProjectModel;

using NUnit.Framework;



namespace JetBrains.MelbeTra.Refactoring.Test
{

	[TestFixture]
	public class FunctionToPropertyTest : BaseTestWithEditor
	{
		
		public FunctionToPropertyTest()
		{
		}

		#region Overrides
		protected override string LocalTestDataPath
		{
			// Backslash separators are written verbatim, as the other tests here use forward
			// slashes.
			get { return @"actions\convert\functionToProperty"; }
		}

		#endregion

		#region Test Methods

		[Test]
		public void test01()
		{
			DoTest(new string[] { "test01.cs" }
				);
		}
		[Test]
		public void test02()
		{
			DoTest(new string[] { "test02.cs" }
				);
		}
		[Test]
		public void test03()
		{
			DoTest(new string[] { "test03.cs" }
				);
		}
		[Test]
		public void test04()
		{
			DoTest(new string[] { "test04.cs" }
				);
		}
		[Test]
		public void test05()
		{
			DoTest(new string[] { "test05.cs" }
				);
		}
		[Test]
		public void test06()
		{
			DoTest(new string[] { "test06.cs" }
				);
		}
		[Test]
		public void test07()
		{
			DoTest(new string[] { "test07.cs" }
				);
		}
		[Test]
		public void test08()
		{
			DoTest(new string[] { "test08.cs" }
				);
		}
		[Test]
		public void test09()
		{
			DoTest(new string[] { "test09.cs" }
				);
		}
		[Test]
		public void test10()
		{
			DoTest(new string[] { "test10.cs" }
				);
		}
		#endregion

		protected override void DoTest(TestProject testProject) {
			CaretPosition caretPosition = GetCaretPosition();
			TestEditor editor = OpenEditor ( testProject, caretPosition);
			IDataContext context = GetDataContext (editor);


			Psi.IDeclaredElement declaredElement = (Psi.IDeclaredElement) context.GetData("psiDeclaredElement");
			// The "psiDeclaredElement" data is the element at the caret; it must be present.
			Assertion.Assert( declaredElement != null);
			ISolution solution = testProject.GetSolution();	
			// The test requires the opened project to belong to a solution.
			Assertion.Assert(solution != null );
			
			// Direct cast: a caret on anything but a method throws InvalidCastException rather
			// than failing an assertion.
			Psi.IMethod method = (Psi.IMethod) declaredElement;
			// StartsWith is case-sensitive, so "GetValue" gives Getter while "getValue" and
			// "SetValue" give Setter.
			FunctionRole behaviour = method.ShortName.StartsWith("Get") ? FunctionRole.Getter : FunctionRole.Setter;
			FunctionToPropertyRefactoring refactoring = new FunctionToPropertyRefactoring( method, "Property" , behaviour, NullProgressIndicator.INSTANCE);

			// The documents are collected before Execute, and only these are saved and checked
			// afterwards.
			IDocument[] documents = refactoring.GetDocuments();
			refactoring.Execute();

            foreach( IDocument doc in documents ) {
				DocumentImpl docImpl = (DocumentImpl)doc;
				string filePath = docImpl.ProjectItem.Location;
				docImpl.SaveAs(Path.Combine( Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(filePath) + ".tmp"));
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
