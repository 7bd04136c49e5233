/*
 * Checks FileSystemPath and PathUtil on native paths built under a temp root, and the
 * qualified-name, split and plural helpers of StringUtil and NounUtil.
 */
using System.IO;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Tests
{
  [TestFixture]
  public class PathAndStringTest
  {
    private static readonly string ourRoot = Path.Combine(Path.GetTempPath(), "melbetra");

    private static string Native(string path)
    {
      // Test paths are written with '/' and converted, so the same expectations hold whatever the
      // platform's separator is.
      return path.Replace('/', Path.DirectorySeparatorChar);
    }

    [Test]
    public void PathsAreCanonicalAndRelative()
    {
      // The '..' and the trailing separator are expected to be folded away, leaving root/src/App.
      FileSystemPath project = new FileSystemPath(Path.Combine(ourRoot, Native("src/../src/App/")));
      FileSystemPath file = new FileSystemPath(Path.Combine(ourRoot, Native("lib/Util/A.cs")));
      Assert.AreEqual(Path.Combine(ourRoot, Native("src/App")), project.FullPath);
      // From root/src/App the path goes two steps up to root, then down into lib/Util.
      Assert.AreEqual(Native("../../lib/Util/A.cs"), file.ConvertToRelativePath(project).FullPath);
      Assert.AreEqual(Native("../../lib/Util/A.cs"), PathUtil.ConvertToRelativePath(file.FullPath, project.FullPath));
      Assert.IsTrue(new FileSystemPath(Path.Combine(ourRoot, "lib")).IsPrefixOf(file));
      Assert.IsFalse(new FileSystemPath(Path.Combine(ourRoot, "li")).IsPrefixOf(file), "only whole components");
      Assert.IsTrue(new FileSystemPath(Native("Util/A.cs")).IsSuffixOf(file));
      Assert.AreEqual("A.cs", file.Name);
      Assert.AreEqual(new FileSystemPath(Path.Combine(ourRoot, Native("lib/Util"))), file.Directory);
      // No common first component: no relative path.
      Assert.IsNull(PathUtil.ConvertToRelativePath(Native("lib/A.cs"), project.FullPath));
    }

    [Test]
    public void QualifiedNamesSplitAndJoin()
    {
      Assert.AreEqual(new string[] { "JetBrains.MelbeTra", "Util" }, StringUtil.SplitFQName("JetBrains.MelbeTra.Util"));
      // A name without a dot splits into an empty namespace part and the name itself.
      Assert.AreEqual(new string[] { "", "Util" }, StringUtil.SplitFQName("Util"));
      // Empty parts are skipped when joining, so no leading or doubled dots appear.
      Assert.AreEqual("A.B", StringUtil.MakeFQName(new string[] { "", "A", "", "B" }));
      // The second argument is a set of separator characters; with false, the empty piece between
      // the two commas is not returned.
      Assert.AreEqual(new string[] { "a", "b", "c" }, StringUtil.Split("a,,b;c", ",;", false));
      Assert.AreEqual("cats", NounUtil.GetPlural("cat"));
    }
  }
}
