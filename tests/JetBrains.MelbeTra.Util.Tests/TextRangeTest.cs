/*
 * Checks how TextRange orders, contains, intersects, joins and shifts small offsets, and that
 * Parse accepts only a parenthesized pair of integers separated by a comma.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Tests
{
  [TestFixture]
  public class TextRangeTest
  {
    [Test]
    public void RangesSortContainAndJoin()
    {
      List<TextRange> ranges = new List<TextRange>();
      ranges.Add(TextRange.InvalidRange);
      ranges.Add(new TextRange(5, 9));
      // Spaces around and inside the parentheses are accepted.
      ranges.Add(TextRange.Parse(" ( 5, 7 ) "));
      ranges.Add(new TextRange(2, 20));
      // The comparer orders by start and then by end, and puts InvalidRange (-1,-1) last rather
      // than first.
      ranges.Sort(TextRangeComparer.Default);
      Assert.AreEqual("(2,20) (5,7) (5,9) (-1,-1)", string.Join(" ", ranges.ConvertAll(r => r.ToString()).ToArray()));

      TextRange range = new TextRange(5, 9);
      Assert.IsTrue(range.Contains(9), "a caret at the end is inside");
      Assert.IsFalse(range.ContainsChar(9), "the char at the end is not");
      Assert.IsTrue(new TextRange(6, 8).StrictContainedIn(range));
      Assert.IsFalse(range.StrictContainedIn(range));
      Assert.IsTrue(range.Intersects(new TextRange(9, 12)), "touching ranges meet");
      Assert.IsFalse(range.Intersects(new TextRange(10, 12)));
      // Join covers both ranges, from the smaller start 2 to the larger end 9.
      Assert.AreEqual(new TextRange(2, 9), range.Join(new TextRange(2, 3)));
      // (5,9) and (8,30) overlap from 8 to 9.
      Assert.AreEqual(new TextRange(8, 9), range.Intersect(new TextRange(8, 30)));
      // Offset 12 lies 3 past the end offset 9.
      Assert.AreEqual(3, range.Distance(12));
      // Both ends are shifted by 10.
      Assert.AreEqual(new TextRange(15, 19), range.Move(10));
      Assert.IsFalse(TextRange.InvalidRange.IsValid);
    }

    [Test]
    public void ParseRejectsOtherText()
    {
      Assert.Throws<FormatException>(delegate { TextRange.Parse("(5;7)"); });
      Assert.Throws<FormatException>(delegate { TextRange.Parse("(a,7)"); });
    }
  }
}
