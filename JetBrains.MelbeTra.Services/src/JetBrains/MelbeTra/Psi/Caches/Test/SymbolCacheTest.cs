/*
 * Checks the declarations cache against expected text. For each test, the .cs files in the test
 * folder whose names start with the test name go to DoTestSolution. DoTest then looks up in the
 * project's cache every qualified name listed in the .dat file and writes the sorted results to a
 * .tmp file, after which Check is called with the test name. SymbolCacheTest runs this on a fixed
 * set of files. CacheUpdateTest first replaces each file's text with that of a matching .new file
 * and commits it, so the same report shows the cache after edits.
 */
using System;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.Caches.Test
{
  public abstract class SymbolCacheTestBase : BaseTestWithSingleProject
  {
    private const string failureDescription = "invalid SymbolCache contents";

    /// <summary>
    /// Writes one block per input line, ending with a line of asterisks. A name that is found
    /// reports the cache's qualified name, every element sharing its short name and every element
    /// at that qualified name. A name that is not found reports only the matches for its
    /// StringUtil.ShortName.
    /// </summary>
    protected override void DoTest(ProjectModel.Test.TestProject project)
    {
      ISolution sol = project.GetSolution();
      IDeclarationsCache p = PsiManager.GetInstance(sol).GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, true));

      // The solution file path is the prefix of both the .dat input and the .tmp output.
      String filePrefix = sol.SolutionFilePath;

      using (StreamWriter writer = new StreamWriter(GetFullTestName(filePrefix + ".tmp")))
      {
        using (StreamReader inputFileReader = new StreamReader(GetFullTestName(filePrefix + ".dat")))
        {
          String input;
          while ((input = inputFileReader.ReadLine()) != null)
          {
            writer.WriteLine("Testing qualified name : '{0}'.", input);

            IDeclaredElementInfo info = p[input];
            if (info != null)
            {
              writer.WriteLine("The following qualified name should be equal to the above one : '{0}'.", info.QualifiedName);
              writer.WriteLine("The following items have the same short name as '{0}' :", input);
              IDeclaredElementInfo[] infoByShortName = p.GetElementsByShortName(info.ShortName);
              // Sorted so the report does not depend on cache order; Array.Sort throws if the
              // elements cannot be compared.
              Array.Sort(infoByShortName);
              foreach (IDeclaredElementInfo i in infoByShortName)
              {
                writer.WriteLine(i.QualifiedName);
              }

              writer.WriteLine("The following items are declared in '{0}':", input);
              IDeclaredElementInfo[] infoByQualifiedName = p.GetElementsAtQualifiedName(info.QualifiedName);
              Array.Sort(infoByQualifiedName);
              foreach (IDeclaredElementInfo i in infoByQualifiedName)
              {
                writer.WriteLine(i.QualifiedName);
              }
            }
            else
            {
              writer.WriteLine("Item was not found. Testing its name");
              String shortName = StringUtil.ShortName(input);
              writer.WriteLine("The following items have the same short name as '{0}' :", shortName);
              IDeclaredElementInfo[] infoByShortName = p.GetElementsByShortName(shortName);
              Array.Sort(infoByShortName);
              foreach (IDeclaredElementInfo i in infoByShortName)
              {
                writer.WriteLine(i.QualifiedName);
              }
            }

            writer.WriteLine("***************");
          }
        }
      }
    }

    /// <summary>
    /// Every file whose name starts with the prefix is taken, so prefix test1 also picks up
    /// test10.cs. The name test is case-sensitive, but the extension test is not.
    /// </summary>
    private void WriteOutput(String filePrefix)
    {
      ArrayList files = new ArrayList();
      foreach (FileInfo file in GetTestDirectory().GetFiles())
      {
        if (file.Name.StartsWith(filePrefix) && file.Extension.ToLower() == ".cs")
        {
          files.Add(file.FullName);
        }
      }
      DoTestSolution(filePrefix, (String[]) files.ToArray(typeof (String)));
    }

    /// <summary>
    /// The output must be written before Check runs on the same test name.
    /// </summary>
    protected override void DoOneTest(String testName)
    {
      WriteOutput(testName);
      Check(testName, failureDescription);
    }
  }

  [TestFixture]
  public class SymbolCacheTest : SymbolCacheTestBase
  {
    protected override String LocalTestDataPath
    {
      get
      {
        return @"psi\caches";
      }
    }

    [Test]
    public void testSymbolCache()
    {
      DoNamedTest();
    }
  }

  [TestFixture]
  public class CacheUpdateTest : SymbolCacheTestBase
  {
    protected override String LocalTestDataPath
    {
      get
      {
        return @"psi\caches\update";
      }
    }

    [Test]
    public void test1()
    {
      DoNamedTest();
    }

    [Test]
    public void testMultipleFiles()
    {
      DoNamedTest();
    }

    [Test]
    public void test2ClassClash()
    {
      DoNamedTest();
    }

    [Test]
    public void testClassClush()
    {
      DoNamedTest();
    }

    [Test]
    public void testNamespaceName()
    {
      DoNamedTest();
    }

    [Test]
    public void testNestedInvalidate()
    {
      DoNamedTest();
    }

    /// <summary>
    /// For test1.cs the text is cut after the last dot and new appended, so the whole text of
    /// test1.new is returned; a location with no dot fails the assertion.
    /// </summary>
    private String ReplacementString(IProjectItem item)
    {
      String fileName = item.Location;
      int lastIndexOf = fileName.LastIndexOf('.');
      Assertion.Assert("invalid test data", lastIndexOf >= 0);
      fileName = fileName.Substring(0, lastIndexOf + 1) + "new";
      TextReader r = new StreamReader(fileName);
      return r.ReadToEnd();
    }

    /// <summary>
    /// Each item's document text is replaced in full and committed before base.DoTest reads the
    /// cache, so the report reflects the replaced text.
    /// </summary>
    protected override void DoTest(ProjectModel.Test.TestProject project)
    {
      PsiManager mgr = PsiManager.GetInstance(project.GetSolution());
      IDocumentManager m = Shell.Shell.Instance.DocumentManager;
      foreach (IProjectItem item in project.GetSubItems())
      {
        IDocument doc = m.GetDocument(item);
        TextRange range = new TextRange(0, doc.GetTextLength());
        doc.ReplaceText(range, ReplacementString(item));
        mgr.Commit(item);
      }
      base.DoTest(project);
    }
  }
}
