/*
 * Evaluates one live-template macro per test file and records its output. The file under test
 * names the macro with a ${MACRO:name} marker and supplies arguments with ${PARAMETER:value}
 * markers. DoTest opens the file at its caret, looks the macro up by name, parses the parameters
 * and builds an expression context at the caret offset. It then writes the macro's quick result,
 * and its lookup items sorted by name, to a .tmp file before calling Check. A bare template built
 * in the constructor supplies the template result that the expression context needs.
 */
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Test
{
  [TestFixture]
  public class MacrosTest : BaseTestWithEditor
  {
    private ITemplate myTemplate;

	  protected override string LocalTestDataPath
	  {
		  get { return @"actions\LiveTemplates\Macros"; }
	  }

    public MacrosTest()
    {
      // This template is only used in DoTest to obtain an ITemplateResult for the expression
      // context.
      myTemplate = new Template("test", "test", "test");
    }

    [Test]
    public void testLineNumber1()
    {
      DoTest(new string[] { "lineNumberTest1.cs" });
    }

    [Test]
    public void testArrayVariable1()
    {
      DoTest(new string[] { "arrayVariableTest1.cs" });
    }

    [Test]
    public void testCapitalize1()
    {
      DoTest(new string[] { "capitalizeTest1.cs" });
    }

    [Test]
    public void testCapitalize2()
    {
      DoTest(new string[] { "capitalizeTest2.cs" });
    }

    [Test]
    public void testCastToLeftSideType1()
    {
      DoTest(new string[] { "castToLeftSideTypeTest1.cs" });
    }

    [Test]
    public void testCastToLeftSideType2()
    {
      DoTest(new string[] { "castToLeftSideTypeTest2.cs" });
    }

    [Test]
    public void testTypeName1()
    {
      DoTest(new string[] { "typeNameTest1.cs" });
    }

    [Test]
    public void testVariableOfType1()
    {
      DoTest(new string[] { "variableOfTypeTest1.cs" });
    }

    [Test]
    public void testVariableOfType2()
    {
      DoTest(new string[] { "variableOfTypeTest2.cs" });
    }

    [Test]
    public void testSuggestVariableName1()
    {
      DoTest(new string[] { "suggestVariableNameTest1.cs" });
    }

    [Test]
    public void testGuessElementType1()
    {
      DoTest(new string[] { "guessElementTypeTest1.cs" });
    }

    [Test]
    public void testSuggestIndexVariable1()
    {
      DoTest(new string[] { "suggestIndexVariableTest1.cs" });
    }

    private string GetSetting(string text, string settingName)
    {
      // settingName goes into the pattern unescaped, and the value runs up to the first closing
      // brace. So ${MACRO:capitalize} yields capitalize, and ${MACRO:} yields an empty string
      // rather than null.
      Regex regexp = new Regex(@"\$\{" + settingName + @":(?<SettingValue>([^}]*))\}");      
      Match match = regexp.Match(text);

      // Null means no marker was found, which makes the AssertNotNull in DoTest fail.
      if (match == null || !match.Success)
        return null;

      return match.Groups["SettingValue"].Value;
    }

    protected override void DoTest(TestProject project)
    {
      CaretPosition caretPosition = GetCaretPosition();
      TestEditor editor = OpenEditor(project, caretPosition);

      string text = editor.Document.GetText();
      ITemplateContext templateContext = new TemplateContext(editor);
      ITemplateResult templateResult = myTemplate.GetResult(templateContext);

      string macroName = GetSetting(text, "MACRO");
      
      Assertion.AssertNotNull(macroName);

      IMacro macro = MacroManager.Instance.GetMacroByName(macroName);
      Assertion.AssertNotNull(macro);

      IMacroParameter[] parameters = GetParameters(text);
      // The caret offset from the test file is passed in as the evaluation offset.
      IExpressionContext expressionContext = new ExpressionContext(templateContext,
        editor.CaretModel.GetOffset(), templateResult);

      string location = editor.Document.ProjectItem.Location;
      using (TextWriter writer = new StreamWriter(Path.Combine(Path.Combine(Util.PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(location) + ".tmp")))
      {
        writer.WriteLine("%% Evaluate result:");

        writer.WriteLine("%% Evaluate quick result:");
        string result = macro.EvaluateQuickResult(parameters, expressionContext);
        // A null quick result or a null lookup array is written as (None), while an empty lookup
        // array writes no lines at all.
        if (result != null)
          writer.WriteLine(result);
        else
          writer.WriteLine("(None)");

        writer.WriteLine("%% Evaluate lookup items:");
        ILookupItem[] lookupItems = macro.EvaluateLookupItems(parameters, expressionContext);
        if (lookupItems != null)
        {
          ArrayList itemsCollection = new ArrayList(lookupItems);
          // Sorting by name keeps the written list in a fixed order whatever order the macro
          // returns.
          IList itemsList = LookupUtil.SortByName(itemsCollection);

          foreach (ILookupItem item in itemsList)
            writer.WriteLine(item.DisplayName.Text);
        }
        else
          writer.WriteLine("(None)");
      }      

      Check(Path.GetFileName(location), "text mismatch");
    }
    
    private IMacroParameter[] GetParameters(string text)
    {
      // Collects every ${PARAMETER:...} marker in text order, so argument order follows the test
      // file. Each value stops at the first closing brace, and a file with no markers gives an
      // empty array.
      Regex regexp = new Regex(@"\$\{PARAMETER:(?<SettingValue>([^}]*))\}");      
      MatchCollection matches = regexp.Matches(text);

      ArrayList parameters = new ArrayList();
      foreach (Match match in matches)
      {
        string settingValue = match.Groups["SettingValue"].Value;
        parameters.Add(MacroParser.ParseParameter(settingValue));
      }
      
      return (IMacroParameter[]) parameters.ToArray(typeof(IMacroParameter));
    }

    private void DoTest(string[] testDataFiles)
    {
      ArrayList files = new ArrayList();
      foreach (string testDataFile in testDataFiles)
        files.Add(GetFullTestName(testDataFile));

      DoTest(LocalTestDataPath, (string[]) files.ToArray(typeof(string)));
    }
  }
}
