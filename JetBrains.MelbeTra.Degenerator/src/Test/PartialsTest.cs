/*
 * Runs the degenerator over pairs of files from the Partials test data subfolder and checks each
 * .degen output against gold.
 */
using System.IO;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Degenerator.Test
{
  [TestFixture]
  public class PartialsTest : OneFileTestBase
  {
    protected override string RelativeTestDataPath
    {
      get
      {
        // With the base path this gives Degenerator\oneFileTest\Partials.
        return Path.Combine(base.RelativeTestDataPath, "Partials");
      }
    }

    [Test]
    public void Test_01_Files()
    {
      DoTestFromFiles(AssertType.CHECK_TO_GOLD, "test01_1.cs", "test01_2.cs");
    }

    [Test]
    public void Test_02_Files()
    {
      DoTestFromFiles(AssertType.CHECK_TO_GOLD, "test02_1.cs", "test02_2.cs");
    }

    [Test]
    public void Test_03_Files()
    {
      DoTestFromFiles(AssertType.CHECK_TO_GOLD, "test03_1.cs", "test03_2.cs");
    }
  }
}
