/*
 * Checks the parameter information offered at a caret position. Each test source holds one '$'
 * that marks the caret. preprocessFile removes it, writes the rest to a temporary file and returns
 * the caret offset, which DoTestOneFile stores before calling DoTestSolution. DoTest builds an
 * invocation context at the caret and writes three things to a ".tmp" file named after the
 * solution path: all invocables, the ones not filtered out, and the current parameter. It then
 * calls Check with that base name. The static presenter fixes the text format of every listed
 * invocable.
 */
using System.IO;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using NUnit.Framework;

using JetBrains.MelbeTra.Psi.Test;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Test
{
	[TestFixture]
	public class ParameterInfoTest : BaseTestWithSingleProject
	{
        private int myCaretPosition;
        /// <summary>
        /// Shared by all tests and configured once in the static constructor with qualified names,
        /// parameter types and names, and qualified containers, so each output line carries a full
        /// signature.
        /// </summary>
        private static DeclaredElementPresenter presenter;

        static ParameterInfoTest ()
        {
            presenter = new DeclaredElementPresenter();
            presenter.ShowName = NameStyle.QUALIFIED;
            presenter.ShowParameterTypes = true;
            presenter.ShowParameterNames = true;
            presenter.MemberContainerQualified = true;
        }

		protected override string LocalTestDataPath
		{
			get
			{
				return @"psi\parameterInfo";
			}
		}

		private string TemporaryFileName
		{
			get
			{
				return GetFullTestName ("parameterInfo.cs");
			}
		}


		// Tests:
		
		[Test]
		public void testMethod1()
		{
			DoTestOneFile("testMethod1");
		}
        
        [Test]
		public void testMethod2()
		{
			DoTestOneFile("testMethod2");
		}

        [Test]
		public void testMethod3()
		{
			DoTestOneFile("testMethod3");
		}

        [Test]
		public void testMethod4()
		{
			DoTestOneFile("testMethod4");
		}

        [Test]
		public void testMethod5()
		{
			DoTestOneFile("testMethod5");
		}
        
        [Test]
		public void testMethod6()
		{
			DoTestOneFile("testMethod6");
		}

        [Test]
		public void testMethod7()
		{
			DoTestOneFile("testMethod7");
		}

        [Test]
		public void testMethod8()
		{
			DoTestOneFile("testMethod8");
		}

        [Test]
		public void testMethod9()
		{
			DoTestOneFile("testMethod9");
		}

        [Test]
		public void testMethod10()
		{
			DoTestOneFile("testMethod10");
		}

        [Test]
		public void testIndexer1()
		{
			DoTestOneFile("testIndexer1");
		}

        [Test]
		public void testConstructor1()
		{
			DoTestOneFile("testConstructor1");
		}

        [Test]
		public void testConstructorInit1()
		{
			DoTestOneFile("testConstructorInit1");
		}

        [Test]
		public void testConstructorInit2()
		{
			DoTestOneFile("testConstructorInit2");
		}

        [Test]
		public void testAttribute1()
		{
			DoTestOneFile("testAttribute1");
		}

		/// <summary>
		/// The offset of the '$' is the caret offset in the stripped text, because removing the
		/// sign shifts only later characters: "Foo(a, $b)" yields 7 and the text "Foo(a, b)", with
		/// the caret before "b". Exactly one '$' is allowed.
		/// </summary>
		private int preprocessFile ( string testName )
		{
			StreamReader reader = new TextStreamReader (GetFullTestName(testName + ".cs"));
			string fileContent = reader.ReadToEnd();
			reader.Close();
			int offs = fileContent.IndexOf('$');
			Assertion.Assert (testName + ".cs does not contain $ sign", offs >= 0);
            fileContent = fileContent.Remove (offs, 1);
            Assertion.Assert(testName + ".cs contains extra $ sign", fileContent.IndexOf('$') == -1);

			StreamWriter writer = new StreamWriter (TemporaryFileName);
			writer.Write (fileContent);
			writer.Close();
			return offs;
		}
		
		protected override void DoTest (TestProject project)
		{
			ISolution solution = project.GetSolution();
			IProjectItem tempFile = project.GetSubItem (Path.GetFileName (TemporaryFileName));
			Assertion.Assert (tempFile != null);
			ITreeNode treeNode = PsiManager.GetInstance (solution).GetPsiFile (tempFile).ToTreeNode();
			// A zero-length range at the caret finds the node there, and the test fails if there
			// is none.
			ITreeNode nodeAtCursor = treeNode.FindNodeAt (new TextRange(myCaretPosition));
			Assertion.Assert ("There is no node here!", nodeAtCursor != null);
			TextRange[] dummy;

			// The output file is closed when the using block ends, so its text is flushed before
			// Check runs.
			using (StreamWriter testOutput = new StreamWriter (GetFullTestName(solution.SolutionFilePath) + ".tmp"))
			{
                InvocationContext invocationContext = InvocationContext.CreateInvocationContext (nodeAtCursor, -1);
                // A null context writes a single line, so a test can expect that no parameter info
                // is offered at a place.
                if (invocationContext == null)
                {
                    testOutput.WriteLine ("No ParameterInfo is available here");
                } 
                else
                {
                    testOutput.WriteLine ("ParameterInfo is available");

                    IInvocable[] invocabes = invocationContext.GetInvocables();
                    testOutput.WriteLine ("--- All invocables: ----");
                    foreach (IInvocable invocable in invocabes)
                    {
                       testOutput.WriteLine ((string)presenter.Format(invocable));
                    }

                    testOutput.WriteLine ("--- Accepted invocables: ---");
                    // Accepted invocables are those at indices where IsFilteredOut is false; the
                    // out ranges go to dummy and are not written.
                    ParameterInfoContext ctx = EditorParameterInfoHandler.CreateParameterContext (out dummy, invocationContext, myCaretPosition);
                    for (int i=0; i<ctx.Invocables.Length; i++)
                    {
                        if (!ctx.IsFilteredOut(i))
                        {
                            testOutput.WriteLine ((string)presenter.Format(ctx.Invocables[i]));
                        }
                    }
                    testOutput.WriteLine ("--- Parameter: ---");
                    // The parameter comes from the context built with the caret offset and is
                    // written after both invocable lists.
                    testOutput.WriteLine (ctx.Parameter);
                }
			}

			File.Delete (TemporaryFileName);
            Check (GetFullTestName (solution.SolutionFilePath), "Difference");
		}

        private void DoTestOneFile (string testName)
        {
            // The caret offset must be stored before DoTestSolution, because DoTest reads it.
            myCaretPosition = preprocessFile (testName);
            DoTestSolution (testName, TemporaryFileName);
        }
    }
}
