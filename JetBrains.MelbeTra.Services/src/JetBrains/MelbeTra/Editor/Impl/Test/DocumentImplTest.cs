/*
 * Tests DocumentImpl's mapping between character offsets and line/column coordinates after
 * inserts, replacements, line merges and edits on an empty document. Each test checks the
 * coordinates of one offset, traced by hand against the resulting text, and most then call
 * Validate. One test reads a data file and round-trips every offset through coordinates and back.
 * Another uses MyHelper to check that an action queued with ExecuteAfterDocumentChanged runs after
 * the edit and can undo it.
 */
using System;
using System.Text;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor.Test;

namespace JetBrains.MelbeTra.Editor.Impl.Test
{
    [TestFixture]
    public class DocumentImplTest: BaseTest
    {
        #region Helper class

        /// <summary>
        /// Subscribes to DocumentChanged and, on the first change only, queues a deletion of the
        /// document's first character.
        /// </summary>
        class MyHelper
        {
            private DocumentImpl myDocument;
            /// <summary>
            /// Cleared on the first change, so the queued deletion, which raises DocumentChanged
            /// again, does not queue another deletion.
            /// </summary>
            private bool myRecursionSentinel = true;

            public MyHelper(DocumentImpl document)
            {
                myDocument = document;
                myDocument.DocumentChanged += new DocumentChangedEventHandler(myDocument_DocumentChanged);
            }

            private void DeleteInsertedText()
            {
                // Removes the single character at offset 0, which is the "A" inserted by
                // testExecuteActionAfterChange.
                myDocument.DeleteText(new TextRange(0, 1));            
            }

            private void myDocument_DocumentChanged(DocumentChangeEventArgs e)
            {
                if (myRecursionSentinel)
                {
                    myRecursionSentinel = false;
                    myDocument.ExecuteAfterDocumentChanged(new Shell.Action(DeleteInsertedText));
                }
            }
        }

        #endregion Helper class

        #region Test Text

        /// <summary>
        /// Offsets: A=0, A=1, \r=2, \n=3, B=4, B=5, so the first line is "AA" and the second is
        /// "BB".
        /// </summary>
        private const string ourTest1 = "AA\r\nBB";
        private const string ourTest2 = "CCD\r\nEE\r\nFF";
        #endregion

        #region LocalTestDataPath

        protected override string LocalTestDataPath
        {
            get { return @"editor"; }
        }

        #endregion

        #region testInsertNewLineAtEnd

        [Test]
        public void testInsertNewLineAtEnd()
        {
            DocumentImpl doc = new DocumentImpl(ourTest1);

            doc.InsertText(2, "\r\n");

            // checking result
            DocumentCoords coords = doc.GetCoordsByOffset(6);
            Assert.IsTrue(coords.Line == 2 && coords.Column == 0);
            doc.Validate();
        }

        #endregion

        #region testInsertChar

        [Test]
        public void testInsertChar()
        {
            DocumentImpl doc = new DocumentImpl(ourTest1);

            // The text becomes "ABA\r\nBB"; offset 3 is the '\r', so the end of a line is reported
            // as the column just past its last character.
            doc.InsertText(1, "B");

            // checking result
            DocumentCoords coords = doc.GetCoordsByOffset(3);
            Assert.IsTrue(coords.Line == 0 && coords.Column == 3);
            doc.Validate();
        }

        #endregion

        #region testReplaceWholeText

        [Test]
        public void testReplaceWholeText()
        {
            DocumentImpl doc = new DocumentImpl(ourTest1);

            doc.ReplaceText(new TextRange(0, doc.GetTextLength()), ourTest2);

            // checking result
            DocumentCoords coords = doc.GetCoordsByOffset(5);
            Assert.IsTrue(coords.Line == 1 && coords.Column == 0);
            doc.Validate();
        }

        #endregion

        #region testMergeLines

        [Test]
        public void testMergeLines()
        {
            DocumentImpl doc = new DocumentImpl(ourTest1);

            Assert.IsTrue(doc.GetLineCount() == 2);
            // Replacing the "\r\n" at offsets 2..4 with "CC" gives "AACCBB" on a single line.
            doc.ReplaceText(new TextRange(2, 4), "CC");

            // checking result
            Assert.IsTrue(doc.GetLineCount() == 1);
            DocumentCoords coords1 = doc.GetCoordsByOffset(2);
            Assert.IsTrue(coords1.Line == 0 && coords1.Column == 2);
            DocumentCoords coords2 = doc.GetCoordsByOffset(3);
            Assert.IsTrue(coords2.Line == 0 && coords2.Column == 3);
            doc.Validate();
        }

        #endregion

        #region testEmpty

        [Test]
        public void testEmpty()
        {
            DocumentImpl doc = new DocumentImpl(string.Empty);

            // An empty document reports zero lines, not one empty line.
            Assert.IsTrue(doc.GetLineCount() == 0);
            doc.InsertText(0, ourTest1);

            // checking result
            Assert.IsTrue(doc.GetLineCount() == 2);
            DocumentCoords coords = doc.GetCoordsByOffset(4);
            Assert.IsTrue(coords.Line == 1 && coords.Column == 0);
            doc.Validate();
        }

        #endregion

        #region testReplaceByEmpty

        [Test]
        public void testReplaceByEmpty()
        {
            DocumentImpl doc = new DocumentImpl(ourTest1);

            // Only checks that Validate holds after the whole text is cleared.
            doc.ReplaceText(new TextRange(0, doc.GetTextLength()), string.Empty);
            doc.Validate();
        }

        #endregion

        #region testDocumentImpl

        /// <summary>
        /// Base names of the data files; ".txt" is appended to the full test name of each one.
        /// </summary>
        private static string[] ourTestNames = new string[] { "test1" };

        [Test]
        public void testDocumentImpl()
        {
            foreach (string name in ourTestNames)
            {
                DocumentImpl doc = new DocumentImpl(new FileInfo(GetFullTestName(name) + ".txt"));

                char[] chars = doc.GetChars();
                // Every offset must survive a trip to coordinates and back unchanged.
                for (int i = 0; i < chars.Length; i++)
                {
                    DocumentCoords coords = doc.GetCoordsByOffset(i);
                    int newOffset = doc.GetOffsetByCoords(coords);
                    Assert.IsTrue(newOffset == i);
                }
                doc.Validate();
            }
        }

        #endregion

        #region testExecuteActionAfterChange

        [Test]
        public void testExecuteActionAfterChange()
        {
            DocumentImpl document = new DocumentImpl("text");
            string expected = document.GetText();

            MyHelper helper = new MyHelper(document);

            // The insert gives "Atext"; the queued deletion then removes the "A", so the text
            // equals the original again.
            document.InsertText(0, "A");

            // checking result
            Assert.IsTrue(document.GetText() == expected);
        }

        #endregion
    }
}
