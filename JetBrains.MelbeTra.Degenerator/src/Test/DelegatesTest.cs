/*
 * NUnit fixture with fourteen tests, each handing one delegate source file to the shared one-file
 * harness with AssertType.COMPILE. COMPILE is zero and sets no flag bit, so the harness runs the
 * degenerator over the file and then deletes its .degen output. No gold comparison is made.
 */
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Degenerator.Test
{
  [TestFixture]
  public class DelegatesTest : OneFileTestBase
  {
    [Test]
    public void Test_01_Simple()
    {
      // The file name is resolved inside the Degenerator\oneFileTest test data folder that the
      // base class sets. The harness adds a System assembly reference and commits all documents
      // before processing the file.
      DoTestFromFiles(AssertType.COMPILE, "delegate1.cs");
    }

    [Test]
    public void Test_02_MultipleDelegates()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate2.cs");
    }

    [Test]
    public void Test_03_MultipleMethods()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate3.cs");
    }

    [Test]
    public void Test_04_UsingFields()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate4.cs");
    }

    [Test]
    public void Test_05_DelegateDegeneration()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate5.cs");
    }

    [Test]
    public void Test_06_DelegateInFunciton()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate6.cs");
    }

    [Test]
    public void Test_07_MelbeTraResolveBugTest()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate7.cs");
    }

    [Test]
    public void Test_08_NewCreation()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate8.cs");
    }

    [Test]
    public void Test_09_BaseMembers()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate9.cs");
    }

    [Test]
    public void Test_10_FieldDelegates()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate10.cs");
    }

    [Test]
    public void Test_11_ForAndForeachVars()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate11.cs");
    }

    [Test]
    public void Test_12_DiffrentMethods()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate12.cs");
    }

    [Test]
    public void Test_13_StaticContext()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate13.cs");
    }

    [Test]
    public void Test_14_QualifiedMethodNames()
    {
      DoTestFromFiles(AssertType.COMPILE, "delegate14.cs");
    }

  }
}
