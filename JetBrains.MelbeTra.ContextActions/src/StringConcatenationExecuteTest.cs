/*
 * Execute tests for StringConcatenationAction. They use the same "StringConcatenation" path string
 * as the availability fixture, but with plain testNN.cs file names. Each test builds a new action
 * through CreateContextAction and hands one file to ContextActionExecuteTestBase.DoTestOneFile.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class StringConcatenationExecuteTest : ContextActionExecuteTestBase
  {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
    {
      return new StringConcatenationAction(provider);
    }

    protected override String ExtraPath
    {
      get { return "StringConcatenation"; }
    }

    [Test]
    public void Test_01()
    {
      DoTestOneFile("test01.cs");
    }

    [Test]
    public void Test_02()
    {
      DoTestOneFile("test02.cs");
    }

    [Test]
    public void Test_03()
    {
      DoTestOneFile("test03.cs");
    }

    [Test]
    public void Test_04()
    {
      DoTestOneFile("test04.cs");
    }

    [Test]
    public void Test_05()
    {
      DoTestOneFile("test05.cs");
    }

    [Test]
    public void Test_06()
    {
      DoTestOneFile("test06.cs");
    }

    [Test]
    public void Test_07()
    {
      DoTestOneFile("test07.cs");
    }

    /// <summary>
    /// From this test on, the method names carry a call label such as Console.WriteLine or
    /// AppendFormat. That label only names the case, and the body stays the same one-line call.
    /// </summary>
    [Test]
    public void Test_08_TextWriter_WriteLine()
    {
      DoTestOneFile("test08.cs");
    }

    [Test]
    public void Test_09_Console_WriteLine()
    {
      DoTestOneFile("test09.cs");
    }

    [Test]
    public void Test_10_StringBuilder_Append()
    {
      DoTestOneFile("test10.cs");
    }

    [Test]
    public void Test_11_Console_Out_Write()
    {
      DoTestOneFile("test11.cs");
    }

    [Test]
    public void Test_12_Console_Write()
    {
      DoTestOneFile("test12.cs");
    }

    [Test]
    public void Test_13_AppendFormat()
    {
      DoTestOneFile("test13.cs");
    }

    /// <summary>
    /// Has the same AppendFormat label as Test_13 but runs a different data file, test14.cs.
    /// </summary>
    [Test]
    public void Test_14_AppendFormat()
    {
      DoTestOneFile("test14.cs");
    }
  }
}
