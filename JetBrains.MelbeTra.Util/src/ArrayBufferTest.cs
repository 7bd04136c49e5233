/*
 * Tests for ArrayBuffer that start from a capacity or an initial string, change the text with
 * Insert, Remove and Replace, and compare the result with the expected string. They read the text
 * back in three ways: all of it with GetText(), a part with GetText(TextRange), and single
 * characters with the indexer. Several tests put edits next to each other or reuse a position that
 * was just edited.
 */
using System;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util
{

  [TestFixture]
  public class ArrayBufferTest
  {
    [Test]
    public void test1()
    {
      string s = "This a text";
      // The int passed is exactly the text's length, so the three inserts below add characters
      // beyond that starting size.
      ArrayBuffer sb = new ArrayBuffer(s.Length);
      sb.SetText(s);
      // Position 5 of "This a text" is the 'a'. Putting "i", "s" and " " at 5, 6 and 7 places each
      // one right after the one before, giving "is " in front of the 'a'.
      sb.Insert(5, "i");
      sb.Insert(6, "s");
      sb.Insert(7, " ");
      Assert.AreEqual("This is a text", sb.GetText());
    }


    [Test]
    public void test2()
    {
      string s = "This is a";
      ArrayBuffer sb = new ArrayBuffer(s);
      // Appending works by inserting at an offset equal to the current length: 9, then 10, 11 and
      // so on.
      sb.Insert(s.Length, " ");
      sb.Insert(s.Length+1, "t");
      sb.Insert(s.Length+2, "e");
      sb.Insert(s.Length+3, "x");
      sb.Insert(s.Length+4, "t");
      Assert.AreEqual("This is a text", sb.GetText());
    }



    [Test]
    public void testFromScratch()
    {
      ArrayBuffer sb = new ArrayBuffer(128);
      // The buffer starts empty, so index 0 is its end, and every insert here also lands at the
      // end.
      sb.Insert(0, "T");
      sb.Insert(1, "e");
      sb.Insert(2, "s");
      sb.Insert(3, "t");
      Assert.AreEqual("Test", sb.GetText());
    }

    [Test]
    public void testRemoveAtInsertPoint()
    {
      string s = "This is a ";
      ArrayBuffer sb = new ArrayBuffer(s);
      sb.Insert(s.Length, "test !");
      // After the insert the text is "This is a test !", which has 16 characters. Removing 2 at 14
      // drops the trailing " !", right where the insert ended.
      sb.Remove(sb.Length-2, 2);
      Assert.AreEqual("This is a test", sb.GetText());
    }



    [Test]
    public void testRemoveNotAtInsertPoint()
    {
      string s = "This is a ";
      ArrayBuffer sb = new ArrayBuffer(s);
      sb.Insert(s.Length, "test !");
      // Characters 8 and 9 of "This is a test !" are "a ", away from where the last insert ended,
      // so the result is "This is test !".
      sb.Remove(8, 2);
      Assert.AreEqual("This is test !", sb.GetText());
    }



    [Test]
    public void testGetTextFromRange1()
    {
      string testString = "This is a text";
      string initial = "This text";
      ArrayBuffer sb = new ArrayBuffer(initial);
      sb.Insert(5,"is a ");
      string result = sb.GetText();
      Assert.AreEqual(testString, result);
      
      // TextRange takes a start and an end, and the end is not included: (1, 4) yields characters
      // 1 to 3, which is "his".
      string range = sb.GetText(new TextRange(1, 4));
      Assert.AreEqual("his", range);

      // The range 4 to 12 (8 characters) spans the inserted "is a " and the original text after
      // it.
      string range2 = sb.GetText(new TextRange(4, 12));
      Assert.AreEqual(range2, testString.Substring(4, 8));
    }



    [Test]
    public void testGetTextFromRange2()
    {
      string toInsert1 = "an old";
      string before = "This is ";
      string after = " text";
      string toInsert2 = "a new";
      string initialText = before+toInsert1+after;
      // we have a string built that contains toInsert.
      // then we remove toInsert and insert toInsert2 ("an old" and "a new" have the same length)
      // and check what we get when reading parts of the buffer
      ArrayBuffer sb = new ArrayBuffer(initialText);
      // "an old" starts at 8. Removing its 6 characters and then inserting the 5-character "a new"
      // at the same offset reuses that position.
      int startRemove = initialText.IndexOf(toInsert1);
      sb.Remove(startRemove, toInsert1.Length);
      Assert.AreEqual(before+after, sb.GetText());
      sb.Insert(startRemove, toInsert2);
      Assert.AreEqual(before+toInsert2+after, sb.GetText());
      // The range runs from 7 to 14, which is the space before, "a new", and the space after.
      Assert.AreEqual(" a new ", sb.GetText(new TextRange(startRemove-1, startRemove+toInsert2.Length+1)));
    }



    [Test]
    public void testGetTextFromRange3()
    {
      string toChange = "much bigger";
      string before = "This dog is ";
      string after = " than the cat";
      string toChange2 = "a bit smaller";
      string initialText = before+toChange+after;
      ArrayBuffer sb = new ArrayBuffer(initialText);
      Assert.AreEqual(initialText, sb.GetText());
      int startChange = initialText.IndexOf(toChange);
      // This swaps the 11-character "much bigger" at 12 for the 13-character "a bit smaller".
      // Everything after it moves right by 2, and the range reads below check text before, inside
      // and across that shift.
      sb.Replace(startChange, toChange.Length, toChange2);
      string finalTxt = before+toChange2+after;
      Assert.AreEqual(finalTxt, sb.GetText());

      int iDog = initialText.IndexOf("dog");
      Assert.AreEqual("dog", sb.GetText(new TextRange(iDog, iDog+("dog").Length)));
      Assert.AreEqual("bit", sb.GetText(new TextRange(startChange+2, startChange+2+("bit").Length)));
      Assert.AreEqual(" a bit ", sb.GetText(new TextRange(startChange-1, startChange-1+(" a bit ").Length)));
      string beforeToChange2 = "a bit ";
      // "smaller than" starts at 12 + 6 = 18 and crosses from the new text into the text that was
      // there before.
      Assert.AreEqual("smaller than", sb.GetText(new TextRange(startChange+beforeToChange2.Length, startChange+beforeToChange2.Length+("smaller than").Length)));
      int iThan = finalTxt.IndexOf("than");
      Assert.AreEqual("than", sb.GetText(new TextRange(iThan, iThan+("than").Length)));
    }



    [Test]
    public void testIndexer()
    {
      string initial = "This is the for indexer";
      string toInsert = "test ";
      int offsetFor = initial.IndexOf("for");
      ArrayBuffer sb = new ArrayBuffer(initial);
      // offsetFor is 12, so "test " goes in just before "for", and offsets 12 to 16 must now read
      // "test ".
      sb.Insert(offsetFor, toInsert);

      Assert.AreEqual('i', sb[2]);
      Assert.AreEqual('t', sb[offsetFor]);
      Assert.AreEqual('e', sb[offsetFor + 1]);
      Assert.AreEqual('s', sb[offsetFor + 2]);
      Assert.AreEqual('t', sb[offsetFor + 3]);
      Assert.AreEqual(' ', sb[offsetFor + 4]);
      
      // The last character is still the 'r' of "indexer", after the insert has shifted it.
      Assert.AreEqual('r', sb[sb.Length-1]);
    }



  } // class ArrayBufferTest
}
