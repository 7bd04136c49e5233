/*
 * Checks the common-parent computation. Each line of a test data file is turned into a type within
 * the test project, and TypeOracle.CommonParents runs over all of those types. The long names of
 * the resulting types are written one per line to a ".tmp" file beside the data file, and Check
 * then compares under the "text mismatch" message. The test methods store their name in myTestName
 * before calling DoTestSolution, and DoTest reads that field to find the data file, so the name
 * has to be set first.
 */
using System.Collections;
using System.IO;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.Test
{
  [TestFixture]
  public class CommonSuperTypesTest : BaseTestWithSingleProject
  {
    /// <summary>
    /// Name of the data file for the current test; it stays null until a test method sets it.
    /// </summary>
    private string myTestName = null;

    public CommonSuperTypesTest()
    {
    }

    protected override string LocalTestDataPath
    {
      get
      {
        return "psi\\commonSuperTypes";
      }
    }

    protected override void DoTest(TestProject testProject)
    {
      // Load the types.
      System.Collections.ArrayList typeList = new ArrayList();
      // The same resolved path is the input here and, below, the stem of the ".tmp" output.
      StreamReader streamReader = new StreamReader(GetFullTestName(myTestName));
      string text;
      while ((text = streamReader.ReadLine()) != null)
      {
        // Each line is one type text given in the context of the test project; an empty line is
        // still passed to the factory.
        IType type = TypeFactory.CreateTypeInternal(text, testProject);
        typeList.Add(type);
      }
      streamReader.Close();

      // Compute the common super types and write them to a file called full_test_name.tmp
      IType[] superTypeArray = TypeOracle.CommonParents((IType[])typeList.ToArray(typeof(IType)));
      string fullTestName = GetFullTestName(myTestName);
      // The output name is the input path with ".tmp" appended, so for "test01" it sits next to
      // that data file.
      StreamWriter streamWriter = new StreamWriter(fullTestName + ".tmp");

      foreach (IType superType in superTypeArray)
      {
        streamWriter.WriteLine(superType.GetLongPresentableName());
      }

      streamWriter.Close();

      // Check the difference for this test
      Check(fullTestName, "text mismatch");
    }
    
    [Test]
    public void test01()
    {
      myTestName = "test01";
      string localTestDataPath = LocalTestDataPath;
      string[] solutionDir = new string[0];
      DoTestSolution(localTestDataPath, solutionDir);
    }
    
    [Test]
    public void test02()
    {
      myTestName = "test02";
      string localTestDataPath = LocalTestDataPath;
      string[] solutionDir = new string[0];
      DoTestSolution(localTestDataPath, solutionDir);
    }
  }
}
