using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

using NUnit.Framework;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.IDE.Actions;

namespace IDE.Actions.Test
{

  [TestFixture]
  public class GotoClassNoReferencesTest : GotoClassTestBase
  {
    internal override GotoTypeActionHandler GetHandler()
    {
      return new GotoTypeActionHandler(false);
    }

    [Test]
    public void test1()
    {
      DoTest("test1");
    }
  }

  [TestFixture]
  public class GotoClassWithReferencesTest : GotoClassTestBase
  {
    internal override GotoTypeActionHandler GetHandler()
    {
      return new GotoTypeActionHandler(true);
    }

    [Test]
    public void test1()
    {
      DoTest("test2");
    }
  }

  public abstract class GotoClassTestBase: BaseTestWithSingleProject
  {
    protected string myRegExp = ".*";
    protected const string failureDescription = "incorrect cache contents";

    internal abstract GotoTypeActionHandler GetHandler();

    protected override string LocalTestDataPath
    {
      get
      {
        return @"actions\gotoClass";
      }
    }

    protected override void DoTest(TestProject project)
    {
      GotoTypeActionHandler handler = GetHandler();
      // The listing goes to a ".tmp" file beside the solution, which Check later compares with the
      // stored expected output.
      using (StreamWriter writer = new StreamWriter (GetFullTestName(project.GetSolution().SolutionFilePath + ".tmp")))
      {
        StringBuilder buffer = new StringBuilder ();
        // The ".*" pattern matches every type; -1 is passed as the limit argument, and each line
        // reads as "ShortName (QualifiedName)".
        foreach(IDeclaredElementInfo elementInfo in handler.GetClassElementInfos(new Regex (myRegExp), -1))
        {
          // Resetting the length reuses a single buffer for every line instead of building a new
          // one each time.
          buffer.Length = 0;
          buffer.Append(elementInfo.ShortName).Append(" (").Append(elementInfo.QualifiedName).Append(')');
          writer.WriteLine(buffer.ToString());           
        }          
      }
    }

    /// <summary>
    /// Writes all solutions where file name starts with filePrefix into the temporary file (one solution per line),
    /// and checks this file with one with test data.
    /// Before the first lines a list of underlying projects can be found. Consider
    /// this fact while updating test results!
    /// </summary>
    /// <param name="filePrefix">prefix of solution file names</param>
    protected void WriteOutput(string filePrefix)
    {
      ArrayList result = new ArrayList ();
      // Any file whose name starts with the prefix is passed in, so "test1" would also pick up
      // "test10…"; name test data with that in mind.
      foreach (FileInfo file in GetTestDirectory().GetFiles())
        if (file.Name.StartsWith(filePrefix))
          result.Add(file.FullName);
      DoTestSolution(filePrefix, (string[])result.ToArray(typeof(string)));
    }

    protected void DoTest(string testName)
    {
      WriteOutput (testName);
      Check(testName, failureDescription);
    }
  }
}
