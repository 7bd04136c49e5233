/*
 * Checks find-usages by opening an editor at the marked caret, taking the declared element from
 * the data context and searching the whole solution for its references. The start offsets of the
 * results are then matched against the caret positions marked in the test data. The consumer field
 * is shared state between the parts. Each test method assigns it before running its files, and the
 * DoTest override passes it to the finder and then reads its results back.
 */
using System.Collections;
using System.Windows.Forms;
using NUnit.Framework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.IDE.Actions;

namespace IDE.Actions.Test
{
  [TestFixture]
  public class FindUsagesTest : BaseTestWithEditor
  {
    protected override string LocalTestDataPath
    {
      get
      {
        return @"actions\findUsages";
      }
    }

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition position = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, position);
      IDataContext context = GetDataContext(editor);

      // The data context must hold an IDeclaredElement under this key, otherwise the cast throws
      // and the test fails before any search runs.
      IDeclaredElement declElement = (IDeclaredElement)context.GetData("psiDeclaredElement");

      declElement.GetManager().Finder.FindReferences(declElement,
        SearchDomainFactory.CreateSearchDomain(testProject.GetSolution(), false), 
        myFindResultConsumer, NullProgressIndicator.INSTANCE);
      // The consumer's raw results go through FindUsagesUtil.GetResults, and the returned array is
      // what gets compared.
      object[] found = FindUsagesUtil.GetResults(myFindResultConsumer.GetResults());

      CaretPosition[] usages = GetCaretPositions();
      // Counts are compared first because the loop below only checks one direction, that each
      // expected position is found. For example, expected offsets 10 and 42 against found starts
      // 10 and 42 pass, but found starts 10 and 10 fail at 42.
      Assertion.Assert("Expected " + usages.Length + " usages, but found " + found.Length,
        found.Length == usages.Length);

      foreach (CaretPosition usage in usages)
      {
        bool fl = false;

        // Every found item must be a TextualFindResultItem or the foreach cast throws. Only the
        // start of each result range is compared, and the search stops at the first match.
        foreach (TextualFindResultItem item in found)      
          if ((usage.Offset == item.ResultRange.StartOffset))
          {
            fl = true;
            break;
          }

        Assertion.Assert("Expected usage at:" + usage  + " is not found", fl);
      }
    }

    /// <summary>
    /// Turns the bare file names into full test paths and runs them as one test through the base
    /// overload under LocalTestDataPath.
    /// </summary>
    void DoTest(string[] testDataFiles)
    {
      ArrayList fullNames = new ArrayList();
      foreach(string fileName in testDataFiles)
        fullNames.Add(GetFullTestName(fileName));
      DoTest(LocalTestDataPath, (string[])fullNames.ToArray(typeof(string)));
    }

    [Test]
    public void testPredefinedTypes()
    {
      myFindResultConsumer = new FindResultConsumer();
      DoTest(new string[] { "testPredefTypes1.cs", "testPredefTypes2.cs" });
    }

    [Test]
    public void testFindOneUsage()
    {
      myFindResultConsumer = new MyFindResultConsumer();
      DoTest(new string[] { "testFindOneUsage.cs" });
    }

    /// <summary>
    /// Set by each test method before DoTest runs, because the DoTest override hands it to
    /// FindReferences and then reads its results.
    /// </summary>
    private IFindResultConsumer myFindResultConsumer;
    /// <summary>
    /// Collects every occurrence in arrival order and returns true for each one.
    /// </summary>
    private class MyFindResultConsumer : IFindResultConsumer
    {
      private ArrayList myResults = new ArrayList();
      
      public bool AddOccurrence(object item)
      {
        myResults.Add(item);
        return true;
      }

      public object[] GetResults()
      {
        // Copies the collected items into a new object array.
        return (object[])myResults.ToArray(typeof(object));
      }
    }
  }
}
