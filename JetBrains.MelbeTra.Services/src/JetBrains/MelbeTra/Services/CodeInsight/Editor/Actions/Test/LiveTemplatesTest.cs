/*
 * Checks live-template expansion by registering a template with the shortcut tst, opening a test
 * file at its caret, and expanding the template found there. Scripted edits are then replayed, and
 * the resulting text with a {caret} marker is written to a .tmp file for Check. Each test
 * registers its template with the shared TemplateManager and picks a result builder. In a finally
 * block it removes the template and clears any queued actions so they do not carry into later
 * tests. The nested IAction classes are the scripted edits, and StringTemplateExpression supplies
 * a fixed field value.
 */
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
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
  public class LiveTemplatesTest : BaseTestWithEditor
  {
	  protected override string LocalTestDataPath
	  {
		  get { return @"actions\LiveTemplates"; }
	  }

    [Test]
    public void testSimpleWithNewLines()
    {
      Template template = new Template("tst", "Test template", "Console.WriteLine(\"Test!\");\nConsole.WriteLine(\"Another test\");", TemplateKind.LiveTemplate, true);
      // TemplateManager is a singleton, so the template stays registered for every later test
      // unless the finally block below removes it.
      TemplateManager.Instance.RegisterTemplate(template);
      myResultBuilder = ourEditorStateBuilder;

      try
      {
        DoTest(new string[] { "simpleWithNewLinesTest.cs" });
      }
      finally
      {
        TemplateManager.Instance.RemoveTemplate(template);
      }
    }

    [Test]
    public void testSimpleWithVariables()
    {
      Template template = new Template("tst", "Test template", "if ($GOOD$ == $EVIL$);", TemplateKind.LiveTemplate, true);
      // The field names match the $GOOD$ and $EVIL$ placeholders in the template text, and each
      // field's expression returns a fixed quoted string.
      template.AddField(new TemplateField("GOOD", new StringTemplateExpression("\"good\""), -1));
      template.AddField(new TemplateField("EVIL", new StringTemplateExpression("\"evil\""), -1));

      TemplateManager.Instance.RegisterTemplate(template);      
      myResultBuilder = ourEditorStateBuilder;

      try
      {
        DoTest(new string[] { "simpleWithVariables.cs" });
      }
      finally
      {
        TemplateManager.Instance.RemoveTemplate(template);
      }
    }

    [Test]
    public void testEscapedWithVariables()
    {

    }

    [Test]
    public void testSimpleWithReferencedVariables()
    {

    }

    [Test]
    public void testLineNumberMacro()
    {
      Template template = new Template("tst", "Test template", "// Line number: $LINENUM$", TemplateKind.LiveTemplate, true);      
      // Built from TemplateFieldData, which names the expression lineNumber as a string instead of
      // passing an expression object.
      template.AddField(new TemplateField(new TemplateFieldData("LINENUM", "lineNumber", -1)));

      TemplateManager.Instance.RegisterTemplate(template);      
      myResultBuilder = ourEditorStateBuilder;

      try
      {
        DoTest(new string[] { "lineNumberMacroTest.cs" });
      }
      finally
      {
        TemplateManager.Instance.RemoveTemplate(template);
      }
    }

    [Test]
    public void testEditing1()
    {      
      Template template = new Template("tst", "Test template", "$VAR$ = $VAR$;", TemplateKind.LiveTemplate, true);
      template.AddField(new TemplateField("VAR", new StringTemplateExpression("max"), 0));

      TemplateManager.Instance.RegisterTemplate(template);
      // Queued actions run after expansion in the order added; here sam is inserted at the caret
      // the expansion leaves.
      myActions.Add(new TypeTextAction("sam"));
      myResultBuilder = ourEditorStateBuilder;

      try
      {
        DoTest(new string[] { "editingTest1.cs" });
      }
      finally
      {
        // myActions belongs to the fixture instance, so it is cleared here; otherwise the queued
        // typing would replay in the next test that runs actions.
        myActions.Clear();
        TemplateManager.Instance.RemoveTemplate(template);
      }
    }

    [Test]
    public void testEditing2()
    {

    }

    [Test]
    public void testEditing3()
    {      
    }

    [Test]
    public void testEditing4()
    {
      Template template = new Template("tst", "Test template", "$TYPE$ s = $CAST$a;", TemplateKind.LiveTemplate, true);
      // TYPE starts empty. The test types string into it and then calls GoToNextHotspot, while
      // CAST is described by the castToLeftSideType() expression string.
      template.AddField(new TemplateField("TYPE", new StringTemplateExpression(""), 0));
      template.AddField(new TemplateField(new TemplateFieldData("CAST", "castToLeftSideType()", -1)));

      TemplateManager.Instance.RegisterTemplate(template);
      myActions.Add(new TypeTextAction("string"));
      myActions.Add(new GoToNextSpotAction());
      myResultBuilder = ourEditorStateBuilder;
      
      try
      {
        DoTest(new string[] { "editingTest4.cs" });
      }
      finally
      {
        myActions.Clear();
        TemplateManager.Instance.RemoveTemplate(template);
      }
    }

    [Test]
    public void testEditing5()
    {

    }

    [Test]
    public void testEditing6()
    {

    }

    protected override void DoTest(TestProject testProject)
    {
      CaretPosition caretPosition = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, caretPosition);
      // A null result means no registered template was matched at the caret, and the assert then
      // fails.
      ITemplate template = TemplateManager.Instance.GetTemplateAndRemoveShortcut(editor);
      Assert.IsNotNull(template);

      ITemplateResult result = TemplateManager.Instance.Execute(template, editor);

      // Every queued action receives the same template result, so edits and hotspot moves apply to
      // the live expansion.
      foreach (IAction action in myActions)
        action.Execute(result);

      DocumentImpl document = editor.Document as DocumentImpl;
      Assert.IsNotNull(document);

      string location = document.ProjectItem.Location;
      // Throws NullReferenceException if myResultBuilder was not set before DoTest; each test here
      // that calls DoTest sets it first.
      string resultText = myResultBuilder.GetResult(result);
      // The output name is the opened file's name plus .tmp, for example
      // simpleWithVariables.cs.tmp, inside the fixture's data folder.
      string answerFile = Path.Combine(Path.Combine(Util.PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(location) + ".tmp");
      using (TextWriter writer = new StreamWriter(answerFile))
        writer.Write(resultText);

      Check(Path.GetFileName(location), "text mismatch");
    }

    private void DoTest(string[] testDataFiles)
    {
      ArrayList files = new ArrayList();
      foreach (string testDataFile in testDataFiles)
        files.Add(GetFullTestName(testDataFile));

      DoTest(LocalTestDataPath, (string[]) files.ToArray(typeof(string)));
    }

    /// <summary>
    /// Holds no state, so one static instance is shared by every test.
    /// </summary>
    private static IResultBuilder ourEditorStateBuilder = new EditorStateResultBuilder();

    private ArrayList myActions = new ArrayList();
    private IResultBuilder myResultBuilder = null;

    private interface IResultBuilder
    {
      string GetResult(ITemplateResult templateResult);
    }

    private class EditorStateResultBuilder : IResultBuilder
    {
      public string GetResult(ITemplateResult templateResult)
      {
        JetBrains.MelbeTra.Editor.IEditor templateResultEditor = templateResult.Context.Editor;
        JetBrains.MelbeTra.Editor.IDocument document = templateResultEditor.Document;

        string docText = document.GetText();
        // Splices {caret} in at the caret offset: text abc with the caret at 1 yields a{caret}bc.
        docText = docText.Substring(0, templateResultEditor.CaretModel.GetOffset()) + "{caret}" +
          docText.Substring(templateResultEditor.CaretModel.GetOffset());

        return docText;
      }
    }

    private interface IAction
    {
      void Execute(ITemplateResult templateResult);
    }

    private class TypeTextAction : IAction
    {
      private string myText;

      public TypeTextAction(string text)
      {
        myText = text;
      }

      public void Execute(ITemplateResult templateResult)
      {
        // Builds a range from the caret offset alone and replaces it with the text; in
        // testEditing1 this types sam where the caret sits.
        templateResult.Context.Editor.Document.ReplaceText(new Util.TextRange(templateResult.Context.Editor.CaretModel.GetOffset()), myText);
      }
    }

    private class GoToNextSpotAction : IAction
    {
      public void Execute(ITemplateResult templateResult)
      {
        templateResult.GoToNextHotspot();
      }
    }

    private class GoToPrevSpotAction : IAction
    {
      public void Execute(ITemplateResult templateResult)
      {
        templateResult.GoToPrevHotspot();
      }
    }

    /// <summary>
    /// A field expression with a constant value. The quick result is that value, the lookup list
    /// holds one text item showing it, and Clone copies the value into a new instance.
    /// </summary>
    private class StringTemplateExpression : ITemplateExpression
    {
      private string myValue;

      public string Serialize()
      {
        return null;
      }

      public object Clone()
      {
        return new StringTemplateExpression(myValue);
      }

      public string Value
      {
        get { return myValue; }
      }

      public StringTemplateExpression(string value)
      {
        myValue = value;
      }

      public string EvaluateQuickResult(IExpressionContext context)
      {
        return myValue;
      }

      public LookupItems GetLookupItems(IExpressionContext context)
      {
        ILookupItem[] items = new ILookupItem[1];
        items[0] = new TextLookupItem(Value);

        return new LookupItems(items, null);
      }
    }
  }
}
