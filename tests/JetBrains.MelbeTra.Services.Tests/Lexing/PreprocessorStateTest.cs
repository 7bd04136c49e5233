/*
 * Drives PreprocessorState over lexed C# text one token at a time, the way the parser's token
 * inserter does, then reads back whether the current section is skipped and which error texts
 * ended up in the tree. Run lexes the text and hands each token to Process, then one end token of
 * type -1, threading the parent element and insertion point through by ref. It exposes the skip
 * flag by reflection and the errors by walking Root. The first test checks the skip decision for
 * many conditions and nestings, the second how a directive line becomes an element and which
 * errors get attached.
 */
using System.Collections;
using System.Reflection;
using NUnit.Framework;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Services.Tests.Lexing
{
  /// <summary>
  /// PreprocessorState fed with the lexer's tokens as the parser's token inserter feeds it:
  /// conditions of #if and #elif, the nesting of sections, and the errors it puts in the tree.
  /// </summary>
  [TestFixture]
  public class PreprocessorStateTest
  {
    /// <summary>
    /// All work happens in the constructor, so State and Root are complete once a Run exists.
    /// </summary>
    private class Run
    {
      private CSharpLexer myLexer;
      public PreprocessorState State = new PreprocessorState();
      public CompositeElement Root = new DummyHolder(null);

      public Run(string text)
      {
        myLexer = new CSharpLexer(text.ToCharArray());
        CompositeElement parent = Root;
        TreeElement at = null;
        // Takes a callback rather than a string, so each Process call reads the text of whatever
        // token the lexer is on at that moment.
        TokenText tokenText = new TokenText(CurrentText);
        // A negative token type means the lexer has run out of text.
        while (myLexer.TokenType >= 0)
        {
          State.Process(new JetBrains.MelbeTra.Lexing.Token(myLexer.TokenType, myLexer.TokenStart, myLexer.TokenEnd), myLexer.Buffer, tokenText, ref parent, ref at);
          myLexer.Advance();
        }
        // The empty end token at text.Length lets PreprocessorState see the end of the text, where
        // a still-open #if is reported.
        State.Process(new JetBrains.MelbeTra.Lexing.Token(-1, text.Length, text.Length), myLexer.Buffer, tokenText, ref parent, ref at);
      }

      private string CurrentText()
      {
        return LexingService.GetCurrTokenText(myLexer);
      }

      public bool IsSkipSection
      {
        get
        {
          // Reads the private myConditionParser field and its IsSkipSection property by name, so
          // renaming either one fails only at run time.
          object conditions = typeof(PreprocessorState).GetField("myConditionParser", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(State);
          return (bool) conditions.GetType().GetProperty("IsSkipSection").GetValue(conditions, null);
        }
      }

      public string Errors
      {
        get
        {
          ArrayList errors = new ArrayList();
          CollectErrors(Root, errors);
          // Errors are joined with "|" in depth-first tree order, parents before their children,
          // so an empty string means none.
          return string.Join("|", (string[]) errors.ToArray(typeof(string)));
        }
      }

      private static void CollectErrors(CompositeElement element, ArrayList errors)
      {
        for (TreeElement child = element.firstChild; child != null; child = child.nextSibling)
        {
          if (child is ErrorElement)
            errors.Add(((ErrorElement) child).ErrorDescription);
          if (child is PreprocessorError)
            errors.Add(((PreprocessorError) child).Details);
          if (child is CompositeElement)
            CollectErrors((CompositeElement) child, errors);
        }
      }
    }

    [Test]
    public void ConditionsDecideWhichSectionIsSkipped()
    {
      string[] texts = {
        "#if A\n",
        "#define A\n#if A\n",
        "#define A\n#if !A\n",
        "#define A\n#if A && (B || true)\n",
        "#define A\n#if A == B\n",
        "#define A\n#if A != B\n",
        "#define A\n#if B || !(A && B) == true\n",
        "#define A\n#undef A\n#if A\n",
        "#if false\n#define C\n#endif\n#if C\n",
        "#if A\n#elif true\n",
        "#if true\n#elif true\n",
        "#if A\n#else\n",
        "#if true\n#else\n",
        "#if false\n#if true\n",
        "#if false\n#endif\n",
      };
      // Each flag pairs with the text at the same index. For "#define A\n#if A == B\n", A is true
      // and the undefined B is false, so A == B is false and the section is skipped. "#define C"
      // inside "#if false" never takes effect, so "#if C" is skipped. A true "#if" nested in a
      // skipped one stays skipped.
      bool[] skipped = { true, false, true, false, true, false, false, true, true, false, true, false, true, true, false };
      for (int i = 0; i < texts.Length; i++)
        Assert.AreEqual(skipped[i], new Run(texts[i]).IsSkipSection, texts[i]);
    }

    [Test]
    public void DirectiveLineGoesIntoItsElementAndErrorsAreAttached()
    {
      // The line ends at the newline, so the trailing comment belongs to the directive element
      // while "x" does not.
      Run run = new Run("#if A && B // c\nx");
      Assert.IsInstanceOf(typeof(IfDirective), run.Root.firstChild);
      Assert.AreEqual("#if A && B // c", run.Root.firstChild.GetText());
      // The #if is never closed, and that end-of-text error is the only one.
      Assert.AreEqual("Unexpected end of file : unmatched preprocessor directive(s)", run.Errors);

      Assert.AreEqual("Unmatched parenthesis in preprocessor directive", new Run("#if (A\n#endif\n").Errors);
      // After a complete condition, any further token is reported by its text: "B" here, and "="
      // next, since a single "=" is not an operator.
      Assert.AreEqual("Unexpected tokens following directive condition : B", new Run("#if A B\n#endif\n").Errors);
      Assert.AreEqual("Unexpected tokens following directive condition : =", new Run("#if A = B\n#endif\n").Errors);
      Assert.AreEqual("Unexpected end of directive condition", new Run("#if A ||\n#endif\n").Errors);
      Assert.AreEqual("Invalid preprocessor directive", new Run("#pragma warning disable\n").Errors);
      // Directives that take free text or no condition add no error, and #region is closed by
      // #endregion.
      Assert.AreEqual("", new Run("#region R\n#error e\n#warning w\n#line 1\n#endregion\n").Errors);
    }
  }
}
