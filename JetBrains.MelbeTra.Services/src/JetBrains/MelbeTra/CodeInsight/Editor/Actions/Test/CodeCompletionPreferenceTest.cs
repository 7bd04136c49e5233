/*
 * Checks the order in which code completion ranks its candidates. DoTest opens an editor at the
 * marked caret, picks basic or smart completion from an inline ${CODE_COMPLETION_TYPE:...}
 * setting, seeds the solution's completion statistics from myStatistics, then sorts the
 * prefix-filtered candidates with the matching comparer. It writes their display names, one per
 * line, to a .tmp file whose source name is then passed to Check. Keyword completion and signature
 * display are first switched off on the shared controller.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Util;

using NUnit.Framework;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Test
{
  [TestFixture]
  public class CodeCompletionPreferenceTest : BaseTestWithEditor
  {
    private bool myShowSignatures;
    private CodeCompletionType myCompletionType;

    protected override string LocalTestDataPath
    {
      get { return @"actions\codeCompletion\preference"; }
    }

    /// <summary>
    /// Type names fed into the completion statistics; a name listed n times is recorded n times for
    /// each matching candidate. Only test3 fills it.
    /// </summary>
    private ArrayList myStatistics = new ArrayList();

    /// <summary>
    /// Returns the value of the first ${NAME:value} in the text, up to the first closing brace, or
    /// null if there is none; settingName enters the pattern unescaped.
    /// </summary>
    private string GetSetting(string text, string settingName)
    {
      Regex methodDeclarationTemplate = new Regex(@"\$\{" + settingName + @":(?<SettingValue>([^}]*))\}");
      Match m = methodDeclarationTemplate.Match(text);
      if (m == null || !m.Success)
      {
        return null;
      }
      else
      {
        Capture c = m.Groups["SettingValue"];
        return c.Value;
      }
    }

    protected override void DoTest(TestProject testProject)
    {
      CodeCompletionController.Instance.KeywordCompletionEnabled = false;

      CaretPosition position = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, position);
      Assert.AreNotEqual(null, editor);
      
      string text = editor.Document.GetText();

      CodeCompletionController.Instance.ShowSignatures = false;

      // Only the exact value Smart selects smart completion; any other value, or no setting, gives
      // basic.
      string codeCompletionTypeSetting = GetSetting(text, "CODE_COMPLETION_TYPE");
      if (codeCompletionTypeSetting != null)
      {
        switch(codeCompletionTypeSetting)
        {
          case "Smart":
            myCompletionType = CodeCompletionType.SmartCompletion;
            break;
          default:
            myCompletionType = CodeCompletionType.BasicCompletion;
            break;
        }
      }
      else
      {
        myCompletionType = CodeCompletionType.BasicCompletion;
      }

      CodeCompletionContext context = null;
      switch (myCompletionType)
      {
        case CodeCompletionType.SmartCompletion:
          context = new SmartCodeCompletionContext(editor, myShowSignatures);
          break;
        default:
          context = new CodeCompletionContext(editor, myShowSignatures);
          break;
      }
      Assert.AreNotEqual(context, null);

      IList list = context.GetResult();
      Assert.AreNotEqual(list, null, "");

      // Cleared first so that only the entries recorded by this run affect the sort.
      CompletionStatisticsManager statisticsManager = (CompletionStatisticsManager)context.Editor.Document.ProjectItem.GetSolution().GetComponent(typeof(CompletionStatisticsManager));
      statisticsManager.Clear();

      // Recorded on the unfiltered result before sorting; with test3's data each Foo1 candidate
      // gets three entries and each FooBar2 candidate two.
      foreach (string type in myStatistics)
      {
        foreach (ILookupItem item in list)
        {
          if (item.TypeInName.Equals(type))
          {
            statisticsManager.AddStatistics(context, (LookupItemBase)item);
          }
        }
      }

      // The comparer kind always follows the context kind; the smart policy takes the smart
      // context, hence the cast.
      IComparer policy = null;
      switch (myCompletionType)
      {
        case CodeCompletionType.SmartCompletion:
          policy = new SmartCompletionPolicy((SmartCodeCompletionContext)context);
          break;
        default:
          policy = new BasicCompletionPolicy(context);
          break;
      }

      list = LookupUtil.GetFilteredItems(list, context.GetPrefix());

      string path = editor.Document.ProjectItem.Location;
      StreamWriter writer = new StreamWriter(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(path) + ".tmp"), false);
      // Copied so it can be sorted in place as an ArrayList, whatever list type the filter
      // returned.
      list = new ArrayList(list);
      ((ArrayList) list).Sort(policy);
      foreach (ILookupItem item in list)
      {
        writer.WriteLine("{0}", item.DisplayName);
      }
      writer.Close();
      Check(Path.GetFileName(path), "list mismatch");
    }

    /// <summary>
    /// Expands each short name with GetFullTestName and passes the result, with LocalTestDataPath,
    /// to the base DoTest overload.
    /// </summary>
    private void DoTest(string[] testDataFiles)
    {
      ArrayList testDataFilesFull = new ArrayList();
      foreach (string file in testDataFiles)
      {
        testDataFilesFull.Add(GetFullTestName(file));
      }
      DoTest(LocalTestDataPath, (string[])testDataFilesFull.ToArray(typeof(string)));
    }

    [Test]
    public void test1() { DoTest(new string[] { "test1.cs" }); }

    [Test]
    public void test2() { DoTest(new string[] { "test2.cs" }); }

    [Test]
    public void test3() 
    {
      myStatistics.Clear();
      myStatistics.Add("Foo1");
      myStatistics.Add("Foo1");
      myStatistics.Add("Foo1");
      myStatistics.Add("FooBar2");
      myStatistics.Add("FooBar2");

      DoTest(new string[] { "test3.cs" });
    }

    [Test]
    public void test4() { DoTest(new string[] { "test4.cs" }); }
  }
}
