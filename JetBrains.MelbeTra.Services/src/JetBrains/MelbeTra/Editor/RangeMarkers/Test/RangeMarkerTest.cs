/*
 * Checks how a range marker over the word "myMarker" in a small C# text responds to document
 * edits. Initialize must be called at the start of each test: it builds a new document, registers
 * it with the shell's test document manager and creates the marker. Edits before the marker shift
 * both ends by the change in length, and edits after it leave both ends in place. An insert
 * exactly at one end goes into the marker when that side is greedy, so the marker grows by 3.
 */
using System;

using NUnit.Framework;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Editor.Test;

namespace JetBrains.MelbeTra.Editor.RangeMarkers.Test
{
    [TestFixture]
    public class RangeMarkerTest: BaseTest
    {
        private string myText =
            "using System;\r\n" +
            "        \r\n" +
            "        namespace Sample\r\n" +
            "        {\r\n" +
            "          class A\r\n" +
            "          {\r\n" +
            "            public int myMarker;\r\n" +
            "          }\r\n" +
            "        }";

        private IDocument myDocument;
        private IRangeMarker myRangeMarker;
        /// <summary>
        /// Offsets of "myMarker" in myText before any edit; each test compares the marker's range
        /// with these.
        /// </summary>
        private int myStart;
        private int myEnd;

        #region LocalTestDataPath

        protected override string LocalTestDataPath
        {
            get { return @"editor"; }
        }

        #endregion

        /// <summary>
        /// Not marked as a setup method, so each test calls it first; it replaces all four fields,
        /// so no state carries over between tests.
        /// </summary>
        public void Initialize()
        {
            // The cast that follows throws unless the shell's DocumentManager is a
            // TestDocumentManager.
            myDocument = new DocumentImpl(myText);
            ((Editor.Test.TestDocumentManager) Shell.Shell.Instance.DocumentManager).RegisterDocument((DocumentImpl)myDocument);

            myStart = myText.IndexOf("myMarker");
            myEnd = myStart + "myMarker".Length;
            // The marker covers exactly the eight characters of "myMarker".
            myRangeMarker = myDocument.CreateRangeMarker(new TextRange(myStart, myEnd));
        }

        #region Range marker document change

        [Test]
        public void testRangeMarkerDocumentReplaceBeforeSameSize()
        {
            Initialize();
            // Offsets 3..7 lie inside "using System;", well before the marker; replacing 4
            // characters with 4 leaves the marker's offsets unchanged.
            myDocument.ReplaceText(new TextRange(3, 7), "abcd");
            Assert.AreEqual(myStart, myRangeMarker.Range.StartOffset, "Start offset should NOT change");
            Assert.AreEqual(myEnd, myRangeMarker.Range.EndOffset, "End offset should NOT change");
            Assert.IsTrue(myRangeMarker.IsValid);
        }

        [Test]
        public void testRangeMarkerDocumentReplaceBeforeLarger()
        {
            Initialize();
            // Replacing 4 characters with 5 adds one, so both ends move right by 1.
            myDocument.ReplaceText(new TextRange(3, 7), "abcde");
            Assert.AreEqual(myStart + 1, myRangeMarker.Range.StartOffset, "Start offset should change");
            Assert.AreEqual(myEnd + 1, myRangeMarker.Range.EndOffset, "End offset should change");
            Assert.IsTrue(myRangeMarker.IsValid);
        }

        [Test]
        public void testRangeMarkerDocumentReplaceBeforeSmaller()
        {
            Initialize();
            // Replacing 4 characters with 3 removes one, so both ends move left by 1.
            myDocument.ReplaceText(new TextRange(3, 7), "abc");
            Assert.AreEqual(myStart - 1, myRangeMarker.Range.StartOffset, "Start offset should change");
            Assert.AreEqual(myEnd - 1, myRangeMarker.Range.EndOffset, "End offset should change");
            Assert.IsTrue(myRangeMarker.IsValid);
        }

        [Test]
        public void testRangeMarkerDocumentInsertBefore()
        {
            Initialize();
            myDocument.InsertText(3, "abc");
            Assert.AreEqual(myStart + 3, myRangeMarker.Range.StartOffset, "Start offset should change");
            Assert.AreEqual(myEnd + 3, myRangeMarker.Range.EndOffset, "End offset should change");
            Assert.IsTrue(myRangeMarker.IsValid);
        }

        [Test]
        public void testRangeMarkerDocumentDeleteBefore()
        {
            Initialize();
            // Deleting 4 characters before the marker moves both ends left by 4.
            myDocument.DeleteText(new TextRange(3, 7));
            Assert.AreEqual(myStart - 4, myRangeMarker.Range.StartOffset, "Start offset should change");
            Assert.AreEqual(myEnd - 4, myRangeMarker.Range.EndOffset, "End offset should change");
            Assert.IsTrue(myRangeMarker.IsValid);
        }

        [Test]
        public void testRangeMarkerDocumentDeleteAfter()
        {
            Initialize();
            // The deleted span starts 3 characters after the marker's end, so the marker is
            // untouched.
            myDocument.DeleteText(new TextRange(myEnd + 3, myEnd + 7));
            Assert.AreEqual(myStart, myRangeMarker.Range.StartOffset, "Start offset should NOT change");
            Assert.AreEqual(myEnd, myRangeMarker.Range.EndOffset, "End offset should NOT change");
            Assert.IsTrue(myRangeMarker.IsValid);
        }

        [Test]
        public void testRangeMarkerDocumentInsertAfter()
        {
            Initialize();
            myDocument.InsertText(myEnd + 3, "aaa");
            Assert.AreEqual(myStart, myRangeMarker.Range.StartOffset, "Start offset should NOT change");
            Assert.AreEqual(myEnd, myRangeMarker.Range.EndOffset, "End offset should NOT change");
            Assert.IsTrue(myRangeMarker.IsValid);
        }

        #endregion

        #region Range marker greediness

        [Test]
        public void testRangeMarkerGreedyToLeft()
        {
            Initialize();
            // Greedy to the left, the text inserted right at the start becomes part of the marker:
            // the start stays and the end moves by 3.
            myRangeMarker.IsGreedyToLeft = true;
            myDocument.InsertText(myStart, "aaa");
            Assert.AreEqual(myStart, myRangeMarker.Range.StartOffset, "Start offset should NOT change");
            Assert.AreEqual(myEnd + 3, myRangeMarker.Range.EndOffset, "End offset should change");
            Assert.IsTrue(myRangeMarker.IsValid);
        }

        [Test]
        public void testRangeMarkerGreedyToRight()
        {
            Initialize();
            // Greedy to the right, the text inserted right at the end becomes part of the marker,
            // so the end moves by 3.
            myRangeMarker.IsGreedyToRight = true;
            myDocument.InsertText(myEnd, "aaa");
            Assert.AreEqual(myStart, myRangeMarker.Range.StartOffset, "Start offset should NOT change");
            Assert.AreEqual(myEnd + 3, myRangeMarker.Range.EndOffset, "End offset should change");
            Assert.IsTrue(myRangeMarker.IsValid);
        }

        #endregion
    }
}
