using NUnit.Framework;

namespace JetBrains.MelbeTra.Vcs.Tests
{
  /// <summary>
  /// The first commit's fixtures of the diff algorithms (compiled in JetBrains.MelbeTra.Vcs), run here on their
  /// data in test/data/Vcs: the LCS fragments of two sequences, and the line and word fragments of two texts.
  /// </summary>
  [TestFixture]
  public class DiffFixturesTest : Diff.Test.DiffTest
  {
  }

  [TestFixture]
  public class DocumentDiffFixturesTest : Diff.Test.DocumentDiffTest
  {
  }
}
