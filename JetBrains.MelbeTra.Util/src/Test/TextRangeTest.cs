/*
 * Pins the ordering from TextRangeComparer.Default and the input forms that TextRange.Parse
 * accepts. The assertions expect exactly -1, 0 or 1, so they depend on the returned magnitude as
 * well as its sign. InvalidRange equals itself and sorts after a valid range. Parsing accepts
 * optional parentheses and surrounding whitespace, and it reads back ToString output.
 */
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Test
{
  [TestFixture]
  public class TextRangeTest
  {
    [Test]
    public void Test1()
    {
      TextRange range1 = new TextRange(1, 20);
      TextRange range2 = new TextRange(15, 30);
      
      // Overlapping ranges are still ordered: (1,20) comes before (15,30).
      Assert.AreEqual(-1, TextRangeComparer.Default.Compare(range1, range2));
    }

    [Test]
    public void Test2()
    {
      TextRange range1 = new TextRange(15, 20);
      TextRange range2 = new TextRange(15, 30);
      
      // Ranges with equal starts are ordered by end, 20 before 30.
      Assert.AreEqual(-1, TextRangeComparer.Default.Compare(range1, range2));
    }

    [Test]
    public void Test3()
    {
      TextRange range1 = new TextRange(15, 20);
      TextRange range2 = new TextRange(15, 20);
      
      Assert.AreEqual(0, TextRangeComparer.Default.Compare(range1, range2));
    }

    [Test]
    public void Test4()
    {
      TextRange range1 = TextRange.InvalidRange;
      TextRange range2 = TextRange.InvalidRange;
      
      Assert.AreEqual(0, TextRangeComparer.Default.Compare(range1, range2));
    }

    [Test]
    public void Test5()
    {
      TextRange range1 = new TextRange(15, 20);
      TextRange range2 = TextRange.InvalidRange;
      
      // A valid range sorts before InvalidRange, and Test6 checks that the reversed call gives 1.
      Assert.AreEqual(-1, TextRangeComparer.Default.Compare(range1, range2));
    }

    [Test]
    public void Test6()
    {
      TextRange range1 = new TextRange(15, 20);
      TextRange range2 = TextRange.InvalidRange;
      
      Assert.AreEqual(1, TextRangeComparer.Default.Compare(range2, range1));
    }

    [Test]
    public void Test7()
    {
      TextRange range1 = new TextRange(15, 20);
      // Parse gives the same range with or without parentheses and with spaces around the numbers,
      // as the next two tests also show.
      TextRange range2 = TextRange.Parse("(15,20)");
      
      Assert.AreEqual(0, TextRangeComparer.Default.Compare(range2, range1));
    }

    [Test]
    public void Test8()
    {
      TextRange range1 = new TextRange(15, 20);
      TextRange range2 = TextRange.Parse(" 15, 20 ");
      
      Assert.AreEqual(0, TextRangeComparer.Default.Compare(range2, range1));
    }

    [Test]
    public void Test9()
    {
      TextRange range1 = new TextRange(15, 20);
      TextRange range2 = TextRange.Parse(" ( 15, 20 ) ");
      
      Assert.AreEqual(0, TextRangeComparer.Default.Compare(range2, range1));
    }

    [Test]
    public void Test10()
    {
      TextRange range1 = new TextRange(15, 20);
      // Round trip: whatever ToString writes, Parse must read back to an equal range.
      TextRange range2 = TextRange.Parse(range1.ToString());
      
      Assert.AreEqual(0, TextRangeComparer.Default.Compare(range2, range1));
    }
  }
}
