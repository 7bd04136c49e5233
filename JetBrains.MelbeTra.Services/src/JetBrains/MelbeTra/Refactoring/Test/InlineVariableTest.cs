/*
 * Inlines the variable at the caret with InlineVariableRefactoring and checks the result. The
 * refactoring's document list is taken before Execute, then each document is saved as a .tmp file
 * in the test data folder and passed to Check under its file name. The four numbered tests differ
 * only in their data file.
 */
using System.IO;
using System.Collections;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Services.Refactoring.Convert.FunctionToProperty;
using JetBrains.MelbeTra.Services.Refactoring.Inline;

using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.ProjectModel;

using NUnit.Framework;


namespace JetBrains.MelbeTra.Refactoring.Test {
	[TestFixture]
	public class InlineVariableTest : BaseTestWithEditor {
        
		public InlineVariableTest()
		{
		}

        #region Overrides
        protected override string LocalTestDataPath {
            get { return @"actions\inline\variable"; }
        }
        #endregion

        #region Test Methods
        [Test]
        public void test01() {
            DoTest(new string[] { "test01.cs" }
                );
        }
		[Test]
		public void test02() {
			DoTest(new string[] { "test02.cs" }
				);
		}
		[Test]
		public void test03() {
			DoTest(new string[] { "test03.cs" }
				);
		}
		[Test]
		public void test04() {
			DoTest(new string[] { "test04.cs" }
				);
		}
		#endregion

		

		protected override void DoTest(TestProject testProject) {
			CaretPosition caretPosition = GetCaretPosition();
			TestEditor editor = OpenEditor ( testProject, caretPosition);
			IDataContext context = GetDataContext (editor);


			// The "psiDeclaredElement" data is the element at the caret, which must be present
			// and, from the cast below, a variable.
			Psi.IDeclaredElement declaredElement = (Psi.IDeclaredElement) context.GetData("psiDeclaredElement");
			Assertion.Assert( declaredElement != null);
			ISolution solution = testProject.GetSolution();	
			Assertion.Assert(solution != null );
			
			// Direct cast: a caret on anything but a variable throws InvalidCastException.
			Psi.IVariable variable = (Psi.IVariable) declaredElement;
			InlineVariableRefactoring refactoring = new InlineVariableRefactoring(variable);
			// Documents are taken before Execute; only these are saved and compared.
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
