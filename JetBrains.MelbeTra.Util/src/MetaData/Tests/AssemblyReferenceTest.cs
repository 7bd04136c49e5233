/*
 * Checks how MetaDataImporter.Distance ranks pairs of assembly names that share a simple name.
 * Identical versions must score zero, and any version difference must score above zero. A change
 * in the last version part must score less than a change in the major part.
 */
using System;
using System.Reflection;

using csUnit;

namespace JetBrains.MelbeTra.Util.MetaData.Tests
{
  [TestFixture]
  public class AssemblyReferenceTest
  {
    [Test]
    public void TestDistance1()
    {
      AssemblyName an1 = new AssemblyName();
      AssemblyName an2 = new AssemblyName();

      an1.Name = an2.Name = "MyAssembly";
      an1.Version = an2.Version = new Version (1, 2, 3, 4);

      Assert.True (MetaDataImporter.Distance (an1, an2) == 0);
    }

    [Test]
    public void TestDistance2()
    {
      AssemblyName an1 = new AssemblyName();
      AssemblyName an2 = new AssemblyName();
      AssemblyName an3 = new AssemblyName();

      an1.Name = an2.Name = an3.Name = "MyAssembly";
      an1.Version = new Version(1,2,3,4);
      an2.Version = new Version(1, 2, 3, 5);
      an3.Version = new Version (2, 1, 1, 1);

      Assert.True (MetaDataImporter.Distance (an1, an2) < MetaDataImporter.Distance (an2, an3) );
      Assert.True (MetaDataImporter.Distance (an1, an2) < MetaDataImporter.Distance (an1, an3) );
      Assert.True (MetaDataImporter.Distance (an1, an2) > 0);
    }

    [Test]
    public void TestDistance3()
    {
      AssemblyName an1 = new AssemblyName();
      AssemblyName an2 = new AssemblyName();

      an1.Name = an2.Name = "DevExpress.Utils";
      
      an1.Version = new Version (2, 1, 4, 0);
      an2.Version = new Version (2, 1, 2, 0);

      // The versions differ only in the build part (4 against 2), and that alone must give a
      // positive distance.
      Assert.True (MetaDataImporter.Distance (an1, an2) > 0);
    }
  }
}
