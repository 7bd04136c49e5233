/*
 * Pins down how FileSystemPath compares and splits paths. The asserts show that equality ignores
 * case, accepts both slash kinds, and ignores repeated and trailing separators. They also show
 * that Combine, Directory, the name parts, IsPrefixOf, IsSuffixOf and RemovePrefix work on whole
 * components under the same case-insensitive rule.
 */
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Test
{
    [TestFixture]
    public class FileSystemPathTest
    {
      [Test]
      public void TestEquals1() {
        FileSystemPath path1 = new FileSystemPath(@"C:\\Work\Temp");
        // Forward slashes and a doubled separator still give a path equal to path1.
        FileSystemPath path2 = new FileSystemPath(@"C:/Work//Temp");
        FileSystemPath path3 = new FileSystemPath(@"C:\\Work\Jdoe");
              
        Assert.IsTrue(path1.Equals(path2));
        Assert.IsTrue(!path1.Equals(path3));
      }

      [Test]
      public void TestEqualityOperator() {
        FileSystemPath path1 = new FileSystemPath(@"C:\temp/AA.txt");
        // This differs from path1 only in case and separator kind, so the two must be equal.
        FileSystemPath path2 = new FileSystemPath(@"C:/temp/aa.tXT");
        FileSystemPath path3 = new FileSystemPath(@"C:\temp2/aa.txt");
        
        Assert.AreEqual(path1, path2);
        Assert.IsTrue(path1 != path3);        
      }

      [Test]
      public void TestCombine() {
        FileSystemPath path1 = new FileSystemPath(@"C:\Dir");

        FileSystemPath result1 = path1.Combine("Dir2").Combine("2.txt");
        FileSystemPath result2 = new FileSystemPath(@"C:\Dir\Dir2\2.txt");
        
        Assert.AreEqual(result1, result2);        
      }

      [Test]
      public void TestRemoveLastComponent() {
        string path1 = @"C:\Test\Test2";
        FileSystemPath result = new FileSystemPath(path1);
        FileSystemPath expected = new FileSystemPath(@"C:\Test\");

        Assert.AreEqual(expected, result.Directory);
        // This is asserted twice, so a second read of Directory must give the same result as the
        // first.
        Assert.AreEqual(expected, result.Directory);
        // A trailing separator does not change equality.
        Assert.AreEqual(new FileSystemPath(@"C:/Test"), expected);
      }

      [Test]
      public void TestRemoveLastComponent2() {
        FileSystemPath path1 = new FileSystemPath(@"C:\");
        // The root keeps its trailing separator in FullPath.
        Assert.AreEqual(@"C:\", path1.FullPath);
        
        FileSystemPath result1 = new FileSystemPath(@"C:\\\temp\\temp2\");
        FileSystemPath expected1 = new FileSystemPath(@"C:\temp\temp2");
        Assert.AreEqual(result1, expected1);

        // The root has no parent directory, so Directory yields FileSystemPath.Empty.
        Assert.AreEqual(FileSystemPath.Empty, path1.Directory);        
      }

      [Test]
      public void TestNameExt() {
        FileSystemPath path = new FileSystemPath(@"c:\temp\name.ext");
        Assert.AreEqual("name.ext", path.Name);
        Assert.AreEqual("name", path.NameWithoutExtension);
        // Extension includes the leading dot.
        Assert.AreEqual(".ext", path.Extension);                
      }

      [Test]
      public void TestIsSuffixOf() {
        FileSystemPath path1 = new FileSystemPath(@"C:\Temp\TEst\Nested");
        FileSystemPath suffix1 = new FileSystemPath(@"Test\Nested\");

        Assert.IsTrue(suffix1.IsSuffixOf(path1));

        FileSystemPath suffix2 = new FileSystemPath(@"st\Nested");

        // Matching is by whole components: "st" is only part of "TEst", so this is not a suffix.
        Assert.IsFalse(suffix2.IsSuffixOf(path1));
      }

      [Test]
      public void TestIsPrefixOf() {
        FileSystemPath prefix1 = new FileSystemPath(@"c:\tEMP\test");
        FileSystemPath path = new FileSystemPath(@"c:\temp\TEst2");

        // "test" is a character prefix of "TEst2" but not the same component, so this is false.
        Assert.IsFalse(prefix1.IsPrefixOf(path));
        
        FileSystemPath path2 = new FileSystemPath(@"c:\TemP\teST\nested");

        Assert.IsTrue(prefix1.IsPrefixOf(path2));

        FileSystemPath prefix2 = new FileSystemPath(@"c:\TEmp\Test\");

        Assert.IsTrue(prefix2.IsPrefixOf(prefix1));
        // Paths that differ only by a trailing separator and case are prefixes of each other.
        Assert.IsTrue(prefix1.IsPrefixOf(prefix2));

        Assert.IsTrue(prefix1 == prefix2);        
      }

      [Test]
      public void TestRemovePrefix() {
        FileSystemPath path1 = new FileSystemPath(@"C:\HOME\Jdoe\Test");
        FileSystemPath prefix1 = new FileSystemPath(@"C:\home\JDOE");

        // The result is the remaining relative part, compared case-insensitively with "TEst".
        Assert.IsTrue(path1.RemovePrefix(prefix1) == new FileSystemPath(@"TEst"));
      }
    }
}
