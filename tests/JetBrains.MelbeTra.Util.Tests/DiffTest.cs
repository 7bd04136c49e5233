/*
 * Checks the line diff: Diff splits each text on '\n', hands both line counts and a line-equality
 * delegate to Diff.Calc, and renders each fragment as its type followed by its old and new ranges.
 */
using JetBrains.MelbeTra.Vcs.Diff.Impl;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Tests
{
  [TestFixture]
  public class DiffTest
  {
    private static string Diff(string oldText, string newText)
    {
      // An empty text counts as no lines, not one empty line, so Diff("", "") gives no fragments
      // at all.
      string[] oldLines = oldText.Length == 0 ? new string[0] : oldText.Split('\n');
      string[] newLines = newText.Length == 0 ? new string[0] : newText.Split('\n');
      DiffFragment[] fragments = JetBrains.MelbeTra.Vcs.Diff.Impl.Diff.Calc(oldLines.Length, newLines.Length,
        delegate(int x, int y) { return oldLines[x] == newLines[y]; });
      return string.Join(" ", System.Array.ConvertAll(fragments, f => f.Type + f.Range(DiffSide.OLD).ToString() + f.Range(DiffSide.NEW)));
    }

    [Test]
    public void LinesOfTwoTexts()
    {
      // In this example, "class A" against "class B" gives MODIFIED(1,2)(1,2), the added "  int
      // y;" gives ADDED(4,4)(4,5), and the two trailing comment lines give DELETED(5,7)(6,6).
      Assert.AreEqual("EQUAL(0,1)(0,1) MODIFIED(1,2)(1,2) EQUAL(2,4)(2,4) ADDED(4,4)(4,5) EQUAL(4,5)(5,6) DELETED(5,7)(6,6)",
        Diff("using System;\nclass A\n{\n  int x;\n}\n// a\n// b", "using System;\nclass B\n{\n  int x;\n  int y;\n}"));
    }

    [Test]
    public void EmptySides()
    {
      Assert.AreEqual("", Diff("", ""));
      Assert.AreEqual("ADDED(0,0)(0,2)", Diff("", "a\nb"));
      Assert.AreEqual("DELETED(0,1)(0,0)", Diff("a", ""));
      Assert.AreEqual("EQUAL(0,2)(0,2)", Diff("a\nb", "a\nb"));
    }
  }
}
