/*
 * NUnit fixture with seventeen single-file tests over test1.cs to test17.cs, each run through the
 * one-file harness with AssertType.COMPILE. COMPILE sets no flag bit, so each run processes the
 * file and deletes its .degen output without a gold comparison. Three tests carry Ignore("TBF").
 */
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Degenerator.Changes;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Degenerator.Test
{
  [TestFixture]
  public class OneFileTest : OneFileTestBase
  {
    [Test]
    public void Test_01_List_of_int()
    {
      // The name is resolved inside the Degenerator\oneFileTest test data folder. The harness adds
      // a System assembly reference and commits all documents before it processes the file.
      DoTestFromFiles(AssertType.COMPILE, "test1.cs");
    }

    [Test]
    public void Test_02_List_of_int_2()
    {
      DoTestFromFiles(AssertType.COMPILE, "test2.cs");
    }

    [Test]
    public void Test_03_Field()
    {
      DoTestFromFiles(AssertType.COMPILE, "test3.cs");
    }

    /// <summary>
    /// NUnit skips a test marked Ignore and reports the given reason instead of running it; Test_06
    /// and Test_12 carry the same marker.
    /// </summary>
    [Test, Ignore("TBF")]
    public void Test_04_Cast()
    {
      DoTestFromFiles(AssertType.COMPILE, "test4.cs");
    }

    [Test]
    public void Test_05_Huge()
    {
      DoTestFromFiles(AssertType.COMPILE, "test5.cs");
    }

    [Test, Ignore("TBF")]
    public void Test_06_Namespace_Amgiguty()
    {
      DoTestFromFiles(AssertType.COMPILE, "test6.cs");
    }

    [Test]
    public void Test_07_ArrayType()
    {
      DoTestFromFiles(AssertType.COMPILE, "test7.cs");
    }

    [Test]
    public void Test_08_Qualified()
    {
      DoTestFromFiles(AssertType.COMPILE, "test8.cs");
    }

    [Test]
    public void Test_09_ComplexItemNames()
    {
      DoTestFromFiles(AssertType.COMPILE, "test9.cs");
    }

    [Test]
    public void Test_10_StaticClass()
    {
      DoTestFromFiles(AssertType.COMPILE, "test10.cs");
    }

    [Test]
    public void Test_11_ToArrayCast()
    {
      DoTestFromFiles(AssertType.COMPILE, "test11.cs");
    }

    [Test, Ignore("TBF")]
    public void Test_12_DictionaryWithEnum()
    {
      DoTestFromFiles(AssertType.COMPILE, "test12.cs");
    }

    [Test]
    public void Test_13_AssignmentProblem()
    {
      DoTestFromFiles(AssertType.COMPILE, "test13.cs");
    }

    [Test]
    public void Test_14_MethodGroup()
    {
      DoTestFromFiles(AssertType.COMPILE, "test14.cs");
    }

    [Test]
    public void Test_15_MethodGroupPlus()
    {
      DoTestFromFiles(AssertType.COMPILE, "test15.cs");
    }

    [Test]
    public void Test_16_AssignablePlus()
    {
      DoTestFromFiles(AssertType.COMPILE, "test16.cs");
    }

    [Test]
    public void Test_17_IDictionaryContainsKey()
    {
      DoTestFromFiles(AssertType.COMPILE, "test17.cs");
    }
  }
}
