/*
 * Runs code completion on marked-up C# test sources and checks the resulting document text. For
 * each source, DoTest opens an editor at the caret and reads inline ${NAME:value} settings. These
 * choose the completion context, signature display, case sensitivity, and whether and how an item
 * is completed. It then builds the candidate list, sorts it by name and filters it by the typed
 * prefix. It completes either the item the source names or, in automatic mode, whatever the
 * context's auto-insert mode dictates. It then writes a {caret} marker at the final caret offset,
 * saves the text as a .tmp file beside the test data and passes the file name to Check. The
 * case-sensitivity choice is stored on the shared controller, so every run sets it.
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
using JetBrains.MelbeTra.Editor.Impl;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Test
{
  [TestFixture]
  public class CodeCompletionTest : BaseTestWithEditor
  {
    /// <summary>
    /// Display text of the candidate to complete, taken from COMPLETE_ITEM; when null, the manual
    /// branch completes nothing.
    /// </summary>
    private string myCompleteItem = null;
    private bool myShowSignatures;
    /// <summary>
    /// Insert or Replace, used when a named item is completed; it decides whether the prefix range
    /// or the name range is overwritten.
    /// </summary>
    private CompletionType myCompletionType;
    /// <summary>
    /// Chooses which completion context class builds the candidates.
    /// </summary>
    private CodeCompletionType myCodeCompletionType;

    protected override string LocalTestDataPath
    {
      get { return @"actions\codeCompletion"; }
    }

    /// <summary>
    /// Each test below names one source file; the inline settings in that file decide what is
    /// exercised.
    /// </summary>
    [Test]
    public void testBasic() { DoTest(new string[] { "basicTest.cs" }); }

    [Test]
    public void testInsert1() { DoTest(new string[] { "insertTest1.cs" }); }

    [Test]
    public void testParameter1() { DoTest(new string[] { "parameterTest1.cs" }); }

    [Test]
    public void testParameter2() { DoTest(new string[] { "parameterTest2.cs" }); }

    [Test]
    public void testCast() { DoTest(new string[] { "castTest.cs" }); }

    [Test]
    public void testTypeOf3() { DoTest(new string[] { "typeofTest3.cs" }); }

    [Test]
    public void testCast2() { DoTest(new string[] { "castTest2.cs" }); }

    [Test]
    public void testCast3() { DoTest(new string[] { "castTest3.cs" }); }

    [Test]
    public void testMethod1() { DoTest(new string[] { "methodTest1.cs" }); }

    [Test]
    public void testMethod3() { DoTest(new string[] { "methodTest3.cs" }); }

    [Test]
    public void testMethod4() { DoTest(new string[] { "methodTest4.cs" }); }

    [Test]
    public void testMethod5() { DoTest(new string[] { "methodTest5.cs" }); }

    [Test]
    public void testMethod6() { DoTest(new string[] { "methodTest6.cs" }); }

    [Test]
    public void testMethod7() { DoTest(new string[] { "methodTest7.cs" }); }

    [Test]
    public void testMethod8() { DoTest(new string[] { "methodTest8.cs" }); }

    [Test]
    public void testMethod9() { DoTest(new string[] { "methodTest9.cs" }); }

    [Test]
    public void testMethod10() { DoTest(new string[] { "methodTest10.cs" }); }

    [Test]
    public void testDelegate() { DoTest(new string[] { "delegateTest.cs" }); }

    [Test]
    public void testBrackets() { DoTest(new string[] { "bracketsTest.cs" }); }

    [Test]
    public void testBrackets2() { DoTest(new string[] { "bracketsTest2.cs" }); }

    [Test]
    public void testBrackets3() { DoTest(new string[] { "bracketsTest3.cs" }); }

    [Test]
    public void testBrackets4() { DoTest(new string[] { "bracketsTest4.cs" }); }

    [Test]
    public void testBrackets5() { DoTest(new string[] { "bracketsTest5.cs" }); }

    [Test]
    public void testMultipleMethods1() { DoTest(new string[] { "multipleMethodsTest1.cs" }); }

    [Test]
    public void testMultipleConstructors() { DoTest(new string[] { "multipleConstructorsTest.cs" }); }

    [Test]
    public void testSmartConstructor1() { DoTest(new string[] { "smartConstructorTest1.cs" }); }

    [Test]
    public void testSmartConstructor3() { DoTest(new string[] { "smartConstructorTest3.cs" }); }

    [Test]
    public void testNamespace1() { DoTest(new string[] { "namespaceTest1.cs" }); }

    [Test]
    public void testNamespace2() { DoTest(new string[] { "namespaceTest2.cs" }); }

    [Test]
    public void testNamespace3() { DoTest(new string[] { "namespaceTest3.cs" }); }

    [Test]
    public void testSmartCompletion1() { DoTest(new string[] { "smartCompletionTest1.cs" }); }

    [Test]
    public void testEnding1() { DoTest(new string[] { "endingTest1.cs" }); }

    [Test]
    public void testEnding2() { DoTest(new string[] { "endingTest2.cs" }); }

    [Test]
    public void testEnding3() { DoTest(new string[] { "endingTest3.cs" }); }

    [Test]
    public void testEnding4() { DoTest(new string[] { "endingTest4.cs" }); }

    [Test]
    public void testEnding5() { DoTest(new string[] { "endingTest5.cs" }); }

    [Test]
    public void testEnding6() { DoTest(new string[] { "endingTest6.cs" }); }

    [Test]
    public void testEnding7() { DoTest(new string[] { "endingTest7.cs" }); }

    [Test]
    public void testEnding8() { DoTest(new string[] { "endingTest8.cs" }); }

    [Test]
    public void testEnding9() { DoTest(new string[] { "endingTest9.cs" }); }

    [Test]
    public void testEnding10() { DoTest(new string[] { "endingTest10.cs" }); }

    [Test]
    public void testEnding11() { DoTest(new string[] { "endingTest11.cs" }); }

    [Test]
    public void testEnding12() { DoTest(new string[] { "endingTest12.cs" }); }

    [Test]
    public void testEnding13() { DoTest(new string[] { "endingTest13.cs" }); }

    [Test]
    public void testEnding14() { DoTest(new string[] { "endingTest14.cs" }); }

    [Test]
    public void testEnding15() { DoTest(new string[] { "endingTest15.cs" }); }

    [Test]
    public void testEnding16() { DoTest(new string[] { "endingTest16.cs" }); }

    [Test]
    public void testEnding17() { DoTest(new string[] { "endingTest17.cs" }); }

    [Test]
    public void testEnding18() { DoTest(new string[] { "endingTest18.cs" }); }

    [Test]
    public void testEnding19() { DoTest(new string[] { "endingTest19.cs" }); }

    [Test]
    public void testConstructor() { DoTest(new string[] { "constructorTest.cs" }); }

    [Test]
    public void testConstructo1() { DoTest(new string[] { "constructorTest1.cs" }); }

    [Test]
    public void testConstructo2() { DoTest(new string[] { "constructorTest2.cs" }); }

    [Test]
    public void testConstructo3() { DoTest(new string[] { "constructorTest3.cs" }); }

    [Test]
    public void testConstructo4() { DoTest(new string[] { "constructorTest4.cs" }); }

    [Test]
    public void testConstructo5() { DoTest(new string[] { "constructorTest5.cs" }); }

    [Test]
    public void testConstructo6() { DoTest(new string[] { "constructorTest6.cs" }); }

    [Test]
    public void testConstructo7() { DoTest(new string[] { "constructorTest7.cs" }); }

    [Test]
    public void testSmartStatement() { DoTest(new string[] { "smartStatementTest.cs" }); }
    
    [Test]
    public void testSmartStatement2() { DoTest(new string[] { "smartStatementTest2.cs" }); }

    [Test]
    public void test12791() { DoTest(new string[] { "1279test1.cs" }); }

    [Test]
    public void test12792() { DoTest(new string[] { "1279test2.cs" }); }

    [Test]
    public void test12793() { DoTest(new string[] { "1279test3.cs" }); }

    [Test]
    public void test12794() { DoTest(new string[] { "1279test4.cs" }); }

    [Test]
    public void test12795() { DoTest(new string[] { "1279test5.cs" }); }
    
    [Test]
    public void test12796() { DoTest(new string[] { "1279test6.cs" }); }
    
    [Test]
    public void testDocComment1() { DoTest(new string[] { "docCommentTest1.cs"}); }

    [Test]
    public void testReplace() { DoTest(new string[] { "replaceTest.cs" }); }
    
    [Test]
    public void testReplace2() { DoTest(new string[] { "replaceTest2.cs" }); }
    
    [Test]
    public void testParentheses() { DoTest(new string[] { "parenthesesTest.cs" }); }

    /// <summary>
    /// Returns the text after NAME: inside the first ${NAME:...}, stopping at the first closing
    /// brace, or null if absent; for example ${SHOW_SIGNATURES:true} yields "true".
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
      CaretPosition position = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, position);
      Assert.AreNotEqual(null, editor);

      string text = editor.Document.GetText();

      // Smart and TypeName pick their own contexts; anything else, or no setting, falls back to
      // basic completion.
      string codeCompletionTypeSetting = GetSetting(text, "CODE_COMPLETION_TYPE");
      if (codeCompletionTypeSetting != null)
      {
        switch (codeCompletionTypeSetting)
        {
          case "Smart":
            myCodeCompletionType = CodeCompletionType.SmartCompletion;
            break;
          case "TypeName":
            myCodeCompletionType = CodeCompletionType.TypeNameCompletion;
            break;
          default:
            myCodeCompletionType = CodeCompletionType.BasicCompletion;
            break;
        }
      }
      else
      {
        myCodeCompletionType = CodeCompletionType.BasicCompletion;
      }

      string showSignaturesSetting = GetSetting(text, "SHOW_SIGNATURES");
      if (showSignaturesSetting != null)
      {
        // Convert.ToBoolean accepts only true or false, in any letter case, and throws
        // FormatException otherwise, which fails the test.
        myShowSignatures = Convert.ToBoolean(showSignaturesSetting);
      }
      else
      {
        myShowSignatures = false;
      }

      string caseSensitiveSetting = GetSetting(text, "CASE_SENSITIVE_COMPLETION");
      if (caseSensitiveSetting != null)
      {
        // Written to the shared controller rather than a field, so it is reset to false when
        // absent to keep a previous test's value from carrying over.
        CodeCompletionController.Instance.CaseSensitiveCompletion = Convert.ToBoolean(caseSensitiveSetting);
      }
      else
      {
        CodeCompletionController.Instance.CaseSensitiveCompletion = false;
      }

      // Insert selects insert mode, Auto switches to completion driven by the context's
      // auto-insert mode, and any other value or no setting means Replace.
      string completionTypeSetting = GetSetting(text, "COMPLETION_TYPE");
      bool complete = false;
      if (completionTypeSetting != null)
      {
        switch (completionTypeSetting)
        {
          case "Insert":
            myCompletionType = CompletionType.Insert;
            break;
          case "Auto":
            complete = true;
            break;
          default:
            myCompletionType = CompletionType.Replace;
            break;
        }
      }
      else
      {
        myCompletionType = CompletionType.Replace;
      }

      myCompleteItem = GetSetting(text, "COMPLETE_ITEM");
      // Fails only when Auto is requested without COMPLETE_ITEM, because the automatic path falls
      // back to the named item for contexts that do not auto-insert.
      Assert.AreEqual(!complete || myCompleteItem != null, true, "The file doesn't contain the COMPLETE_ITEM setting");

      CodeCompletionContext context = null;

      switch (myCodeCompletionType)
      {
        case CodeCompletionType.SmartCompletion:
          context = new SmartCodeCompletionContext(editor, myShowSignatures);
          break;
        case CodeCompletionType.TypeNameCompletion:
          context = new TypeNameCompletionContext(editor, myShowSignatures);
          break;
        default:
          context = new CodeCompletionContext(editor, myShowSignatures);
          break;
      }
      IList list = context.GetResult();
      Assert.AreNotEqual(list, null, "");

      // Sorted by name first, then reduced to candidates matching the typed prefix; the automatic
      // branches below complete whatever ends up at index 0.
      list = LookupUtil.SortByName(list);
      list = LookupUtil.GetFilteredItems(list, context.GetPrefix());

      // In both branches below, Replace completions overwrite nameRange and Insert completions
      // overwrite prefixRange.
      TextRange nameRange = context.NameRange;
      TextRange prefixRange = context.GetPrefixRange();

      // Complete item
      if (complete)
      {
        // AutoInsert and AutoReplace complete the first candidate without consulting
        // COMPLETE_ITEM, so an empty list makes list[0] throw and fails the test. None falls back
        // to the named item, using myCompletionType.
        switch (context.AutoinsertMode)
        {
          case ContextAutoinsertMode.AutoInsert:
            ((ILookupItem)list[0]).Complete(editor, prefixRange, CompletionType.Insert, "");
            break;
          case ContextAutoinsertMode.AutoReplace:
            ((ILookupItem)list[0]).Complete(editor, nameRange, CompletionType.Replace, "");
            break;
          case ContextAutoinsertMode.None:
            Assert.AreEqual(!(myCompleteItem == null), true, "The file doesn't contain the COMPLETE_ITEM setting");
            foreach (LookupItemBase item in list)
            {
              if (item.DisplayName.Text == myCompleteItem)
              {
                item.Complete(editor, myCompletionType == CompletionType.Replace ? nameRange : prefixRange, myCompletionType, "");
                break;
              }
            }
            break;
        }
      }
      else
      {
        // Completes only the first candidate whose display text equals COMPLETE_ITEM; if none
        // matches, the text stays unchanged and only the caret marker is added.
        foreach (LookupItemBase item in list)
        {
          if (item.DisplayName.Text == myCompleteItem)
          {
            item.Complete(editor, myCompletionType == CompletionType.Replace ? nameRange : prefixRange, myCompletionType, "");
            break;
          }
        }
      }


      // The concrete document type is needed for ReplaceText and SaveAs; the assertion fails the
      // test if the editor uses another implementation.
      DocumentImpl document = editor.Document as DocumentImpl;
      Assert.AreNotEqual(document, null);
      string path = document.ProjectItem.Location;
      // The caret offset is read after completion, so the marker records where completion left the
      // caret, and the expected file must hold {caret} at that spot.
      document.ReplaceText(new TextRange(editor.CaretModel.GetOffset()), "{caret}");
      // Saved beside the source data as its file name plus .tmp; Check receives only the bare file
      // name.
      document.SaveAs(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(path) + ".tmp"));

      Check(Path.GetFileName(path), "text mismatch");
    }

    /// <summary>
    /// Expands each short name with GetFullTestName and hands the full names, with
    /// LocalTestDataPath, to the base DoTest overload.
    /// </summary>
    private void DoTest(string[] testDataFiles)
    {
      ArrayList testDataFilesFull = new ArrayList();
      foreach (string file in testDataFiles)
      {
        testDataFilesFull.Add(GetFullTestName(file));
      }
      DoTest(LocalTestDataPath, (string[])testDataFilesFull.ToArray(typeof (string)));
    }
  }
}
