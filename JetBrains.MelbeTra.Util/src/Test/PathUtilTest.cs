/*
 * Checks PathUtil.ConvertToRelativePath, which expresses the first path relative to the second.
 * For example, from C:\Users\SampleUser\BaseDir, climbing two levels reaches C:\Users, which
 * yields ..\..\Common\Papers\DB\qq.pdf.
 */
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Test
{
  [TestFixture]
  public class PathUtilTest
  {
    [Test]
    public void Test1()
    {
      string sourcePath = @"C:\Users\SampleUser\MyDirectory1";
      string destPath = @"C:\Users\SampleUser\MyDirectory2";
      string relPath = PathUtil.ConvertToRelativePath(sourcePath, destPath);
      // MyDirectory1 and MyDirectory2 share a parent, so one ".." step is enough.
      Assertion.Assert("Relative path " + relPath + " is incorrect", relPath == @"..\MyDirectory1");
    }

    [Test]
    public void Test2()
    {
      string sourcePath = @"C:\Users\Common\Papers\DB\qq.pdf";
      string destPath = @"C:\Users\SampleUser\BaseDir";
      string relPath = PathUtil.ConvertToRelativePath(sourcePath, destPath);
      Assertion.Assert("Relative path " + relPath + " is incorrect", relPath == @"..\..\Common\Papers\DB\qq.pdf");
    }

  }
}
