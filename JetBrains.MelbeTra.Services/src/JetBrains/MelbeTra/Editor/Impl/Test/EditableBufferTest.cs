/*
 * Tests the buffer type aliased as EditableBuffer, checking its whole text, range reads and
 * indexer after Insert, Remove, Replace and SetText calls. Several tests chain inserts at the
 * position just after the previous insert and then remove or read text near it, or away from it.
 * The expected strings are built by hand or from the same parts used for the edits, so each
 * assertion can be checked by tracing the offsets.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.Util;
using EditableBuffer = JetBrains.MelbeTra.Util.ArrayBuffer;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.Editor.Impl.Test
{
	[TestFixture]
	public class EditableBufferTest
	{
        [Test]
        public void test1()
        {
            string str1 = "This a text";
            // Built with a capacity equal to the text length, then filled by SetText.
            EditableBuffer buffer = new EditableBuffer(str1.Length);

            buffer.SetText(str1);

            // Inserting "i", "s" and " " at 5, 6 and 7 turns "This a text" into "This is a text".
            buffer.Insert(5, "i");
            buffer.Insert(6, "s");
            buffer.Insert(7, " ");
            Assert.IsTrue(buffer.GetText() == "This is a text");
        }

        [Test]
        public void test2()
        {
            string str1 = "This is a";
            EditableBuffer buffer = new EditableBuffer(str1);

            // Appends one character at a time at the current end of the text.
            buffer.Insert(str1.Length, " ");
            buffer.Insert(str1.Length + 1, "t");
            buffer.Insert(str1.Length + 2, "e");
            buffer.Insert(str1.Length + 3, "x");
            buffer.Insert(str1.Length + 4, "t");
            Assert.IsTrue(buffer.GetText() == "This is a text");
        }

        [Test]
        public void testFromScratch()
        {
            // Starts empty with capacity 128, so the first insert is at offset 0.
            EditableBuffer buffer = new EditableBuffer(128);

            buffer.Insert(0, "T");
            buffer.Insert(1, "e");
            buffer.Insert(2, "s");
            buffer.Insert(3, "t");
            Assert.IsTrue(buffer.GetText() == "Test");
        }

        [Test]
        public void testRemoveAtInsertPoint()
        {
            string str1 = "This is a ";
            EditableBuffer buffer = new EditableBuffer(str1);

            buffer.Insert(str1.Length, "test !");
            // "This is a " plus "test !" is 16 characters; removing 2 at offset 14 drops the
            // trailing " !".
            buffer.Remove(buffer.Length - 2, 2);
            Assert.IsTrue(buffer.GetText() == "This is a test");               
        }

        [Test]
        public void testRemoveNotAtInsertPoint()
        {
            string str1 = "This is a ";
            EditableBuffer buffer = new EditableBuffer(str1);

            buffer.Insert(str1.Length, "test !");
            // Removes "a " at offsets 8..9, before the inserted text, leaving "This is test !".
            buffer.Remove(8, 2);
            Assert.IsTrue(buffer.GetText() == "This is test !");
        }

        [Test]
        public void testGetTextFromRange1()
        {
            string str1 = "This is a text";
            string str2 = "This text";
            EditableBuffer buffer = new EditableBuffer(str2);

            buffer.Insert(5, "is a ");
            string r1 = buffer.GetText();
            Assert.IsTrue(r1 == str1);

            // TextRange excludes its end, so (1, 4) covers offsets 1 to 3, which is "his".
            string r2 = buffer.GetText(new TextRange(1, 4));
            Assert.IsTrue(r2 == "his");

            string r3 = buffer.GetText(new TextRange(4, 12));
            // (4, 12) covers 8 characters, the same as Substring(4, 8), which is " is a te".
            Assert.IsTrue(str1.Substring(4, 8) == r3);
        }

        [Test]
        public void testGetTextFromRange2()
        {
            string str1 = "an old";
            string str2 = "This is ";
            string str3 = " text";
            string str4 = "a new";
            string initStr = str2 + str1 + str3;

            EditableBuffer buffer = new EditableBuffer(initStr);
            // startIndex is 8 in "This is an old text"; removing 6 characters leaves "This is
            // text", and inserting "a new" at 8 gives "This is a new text".
            int startIndex = initStr.IndexOf(str1);
            buffer.Remove(startIndex, str1.Length);

            Assert.IsTrue(buffer.GetText() == str2 + str3);
            buffer.Insert(startIndex, str4);
            Assert.IsTrue(buffer.GetText() == str2 + str4 + str3);

            // Offsets 7..14 cover the space before "a new", the 5 inserted characters and the
            // space after them.
            Assert.IsTrue(buffer.GetText(new TextRange(startIndex - 1, startIndex + str4.Length + 1)) == " a new ");
        }

        [Test]
        public void testGetTextFromRange3()
        {
            string str1 = "much bigger";
            string str2 = "This dog is ";
            string str3 = " than the cat";
            string str4 = "a bit smaller";
            string initStr = str2 + str1 + str3;

            EditableBuffer buffer = new EditableBuffer(initStr);
            Assert.IsTrue(buffer.GetText() == initStr);
            // startIndex is 12; the 11-character "much bigger" is replaced by the 13-character "a
            // bit smaller".
            int startIndex = initStr.IndexOf(str1);
            buffer.Replace(startIndex, str1.Length, str4);
            string result = str2 + str4 + str3;
            Assert.IsTrue(buffer.GetText() == result);

            // "dog" lies before the replaced span, so its offset in initStr, 5, is still valid
            // after the replace.
            int n = initStr.IndexOf("dog");
            Assert.IsTrue(buffer.GetText(new TextRange(n, n + "dog".Length)) == "dog");
            Assert.IsTrue(buffer.GetText(new TextRange(startIndex + 2, startIndex + 2 + "bit".Length)) == "bit");
            Assert.IsTrue(buffer.GetText(new TextRange(startIndex - 1, startIndex - 1 + " a bit ".Length)) == " a bit ");

            string tmp = "a bit ";
            // "smaller than" spans the end of the replaced text and the original text after it, at
            // offsets 18..29.
            Assert.IsTrue(buffer.GetText(new TextRange(startIndex + tmp.Length, startIndex + tmp.Length + "smaller than".Length)) == "smaller than");

            int k = result.IndexOf("than");
            Assert.IsTrue(buffer.GetText(new TextRange(k, k + "than".Length)) == "than");
        }

        [Test]
        public void testIndexer()
        {
            string initStr = "This is the for indexer";
            string toInsert = "test ";
            // i is 12; inserting "test " there gives "This is the test for indexer", so buffer[i]
            // is the 't' of "test".
            int i = initStr.IndexOf("for");
            EditableBuffer buffer = new EditableBuffer(initStr);
            buffer.Insert(i, toInsert);

            // checking result
            Assert.IsTrue(buffer[2] == 'i');
            Assert.IsTrue(buffer[i] == 't');
            Assert.IsTrue(buffer[i + 1] == 'e');
            Assert.IsTrue(buffer[i + 2] == 's');
            Assert.IsTrue(buffer[i + 3] == 't');
            Assert.IsTrue(buffer[i + 4] == ' ');
            Assert.IsTrue(buffer[buffer.Length - 1] == 'r');
        }
    }
}
