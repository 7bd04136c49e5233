/*
 * Checks bracket-match highlighting by running a highlighter over a test file at the caret
 * position and writing each highlight it reports as a text line. DoTest opens the editor and
 * builds the output path from the test data folder and the project item's file name. It then runs
 * TestBracketMatchHighlighting, whose constructor does all the highlighting and writing, and hands
 * the base output path to Check. TestBracketMatchHighlighting supplies its own lexer and accepts
 * any language, so the base highlighting logic runs on every test file.
 */
using System.IO;
using System.Collections;
using System.Text;
using NUnit.Framework;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Test;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using Lexing = JetBrains.MelbeTra.Lexing;
using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.CodeInsight.Test
{
    [TestFixture]
    public class BracketMatchTest : BaseTestWithEditor
    {
        protected override string LocalTestDataPath
        {
            get { return @"codeInsight\BracketMatch"; }
        }

        /// <summary>
        /// Holds the highlighter from the latest run; all of its output is already written by the
        /// time the constructor returns.
        /// </summary>
        private TestBracketMatchHighlighting myTestBracketMatchHighlighting = null;

        protected override void DoTest(ProjectModel.Test.TestProject testProject)
        {
            CaretPosition caretPosition = GetCaretPosition();
            TestEditor editor = OpenEditor(testProject, caretPosition);
            IDataContext dataContext = GetDataContext(editor);
            IProjectItem projectItem = (IProjectItem) dataContext.GetData("projectItem");

            // The output path is TestDataPath, then LocalTestDataPath, then the file name of the
            // opened item; the writer adds ".tmp" to it, and Check gets the path without that
            // suffix.
            string testOutputFile = Path.Combine (
                Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(projectItem.Location));

            StreamWriter streamWriter = new StreamWriter (testOutputFile + ".tmp");
            myTestBracketMatchHighlighting = new TestBracketMatchHighlighting (editor, caretPosition.Offset, streamWriter);
            // The writer must be closed before Check runs, or buffered lines may not be on disk
            // yet.
            streamWriter.Close();

            Check (testOutputFile, "text mismatch");
        }

        /// <summary>
        /// Turns short file names such as "test01.cs" into full test names with GetFullTestName,
        /// then passes them to the two-argument DoTest overload.
        /// </summary>
        protected void DoTest (string[] testDataFiles)
        {
            ArrayList tmp = new ArrayList();
            foreach (string s in testDataFiles)
                tmp.Add(GetFullTestName(s));

            DoTest(LocalTestDataPath, (string[]) tmp.ToArray (typeof (string)));
        }

        [Test] public void testBracketMatch01() { string[] tmp = {"test01.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch02() { string[] tmp = {"test02.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch03() { string[] tmp = {"test03.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch04() { string[] tmp = {"test04.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch05() { string[] tmp = {"test05.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch06() { string[] tmp = {"test06.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch07() { string[] tmp = {"test07.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch08() { string[] tmp = {"test08.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch09() { string[] tmp = {"test09.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch10() { string[] tmp = {"test10.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch11() { string[] tmp = {"test11.cs"}; DoTest(tmp); }
        [Test] public void testBracketMatch12() { string[] tmp = {"test12.cs"}; DoTest(tmp); }
        [Test] public void testEmptyString() { string[] tmp = {"testEmptyString.cs"}; DoTest(tmp); }
        [Test] public void testVerbatimLiteral() { string[] tmp = {"testVerbatimLiteral.cs"}; DoTest(tmp); }

        /// <summary>
        /// Test highlighter that reports highlights as text instead of drawing them.
        /// </summary>
        internal class TestBracketMatchHighlighting : BracketMatchHighlighting
        {
            StreamWriter mySW;

            /// <summary>
            /// Lexer built once, over the document text as it was at construction time.
            /// </summary>
            Lexing.CachingLexer myCachingLexer;

            protected override Lexing.CachingLexer CachingLexer
            {
                get { return myCachingLexer; }
            }

            /// <summary>
            /// Always true, so the language check never stops highlighting in tests.
            /// </summary>
            protected override bool IsValidLanguage
            {
                get { return true; }
            }

            public TestBracketMatchHighlighting (IEditor editor, int caretPos, StreamWriter sw)
            {
                mySW = sw;
                // The language service is picked from the extension of the document's file, for
                // example ".cs" for every file these tests use.
                Psi.LanguageService languageService = Psi.LanguageService.GetLanguageService(Psi.LanguageService.GetLanguageTypeByFileExtension (Path.GetExtension(editor.Document.ProjectItem.Location)));
                // The lexer is created before OnEditorChanged is called, so CachingLexer already
                // returns it if it is read during that call.
                myCachingLexer = languageService.CreateCachingLexer(editor.Document.GetChars());
                OnEditorChanged(editor);
            }

            /// <summary>
            /// Writes one line per highlight in the form "pos1-pos2: kind", for example "10-11:
            /// matched"; any highlight type other than the three named ones gets an empty kind.
            /// </summary>
            protected override void AddHighlighter(int pos1, int pos2, HighlightInfoType type)
            {
                mySW.WriteLine ("{0}-{1}: {2}", pos1, pos2,
                    type == HighlightInfoType.UNMATCHED_BRACKET ? "unmatched" :
                        (type == HighlightInfoType.MATCHED_BRACKET_OUTLINE ? "matched_outline" :
                            (type == HighlightInfoType.MATCHED_BRACKET ? "matched" : "")));
            }
        }
    }
}
