/*
 * Checks single lexing rules on short snippets. Lex drops white space and prints each remaining
 * token as its CSharpTokenType name and text, so one string compares the whole token sequence. The
 * tests cover literals, identifiers and keywords, longest-match operators, bad characters and
 * preprocessor directives. One test restarts a lexer mid-text with a saved lexer state, which
 * TokenBuffer's relexing relies on. The last test covers FilteringLexer lookahead and the helpers
 * in LexingService and TokenUtil. The tests share no state.
 */
using System.Collections;
using System.Text;
using NUnit.Framework;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.Tests.Lexing
{
  /// <summary>
  /// The rules the lexer job rests on: literal forms, identifiers, operators, directives and
  /// their lexical states, bad characters, and the helpers over the token tables.
  /// </summary>
  [TestFixture]
  public class LexerRulesTest
  {
    /// <summary>
    /// Token type names and texts, "NAME:text" each, white space left out.
    /// </summary>
    private static string Lex(string text)
    {
      CSharpLexer lexer = new CSharpLexer(text.ToCharArray());
      StringBuilder result = new StringBuilder();
      while (lexer.TokenType >= 0)
      {
        // Only WHITE_SPACE is dropped; NEW_LINE tokens stay, which is why several expected strings
        // contain them.
        if (lexer.TokenType != CSharpTokenType.WHITE_SPACE)
        {
          if (result.Length > 0) result.Append(' ');
          result.Append(TokenUtil.ToString(typeof(CSharpTokenType), lexer.TokenType));
          result.Append(':').Append(LexingService.GetCurrTokenText(lexer));
        }
        lexer.Advance();
      }
      return result.ToString();
    }

    [Test]
    public void LiteralForms()
    {
      // Integer suffixes stay in the literal in any case and order: u, UL and lU.
      Assert.AreEqual("INTEGER_LITERAL:0 INTEGER_LITERAL:0x1Fu INTEGER_LITERAL:12UL INTEGER_LITERAL:7lU", Lex("0 0x1Fu 12UL 7lU"));
      Assert.AreEqual("FLOAT_LITERAL:1.5 FLOAT_LITERAL:.5e+3 FLOAT_LITERAL:2E-1d FLOAT_LITERAL:3f FLOAT_LITERAL:4.0M", Lex("1.5 .5e+3 2E-1d 3f 4.0M"));
      // A dot not followed by a digit ends the number: member access on a literal.
      Assert.AreEqual("INTEGER_LITERAL:1 DOT:. IDENTIFIER:ToString", Lex("1.ToString"));
      // An exponent marker with no digits after it is not taken into the number, so the "e"
      // becomes its own identifier.
      Assert.AreEqual("INTEGER_LITERAL:1 IDENTIFIER:e", Lex("1e"));
      Assert.AreEqual(@"CHARACTER_LITERAL:'a' CHARACTER_LITERAL:'\'' CHARACTER_LITERAL:'\x41' CHARACTER_LITERAL:'\u0041'", Lex(@"'a' '\'' '\x41' '\u0041'"));
      // An escaped quote and an escaped backslash do not end a regular string.
      Assert.AreEqual("STRING_LITERAL:\"\" STRING_LITERAL:\"a\\\"b\\\\\"", Lex("\"\" \"a\\\"b\\\\\""));
      // Verbatim strings: no escapes, a doubled quote, line breaks inside.
      Assert.AreEqual("STRING_LITERAL:@\"C:\\x\"\"y\"\"\r\nz\"", Lex("@\"C:\\x\"\"y\"\"\r\nz\""));
    }

    [Test]
    public void UnterminatedLiteralsEndAtTheLineEnd()
    {
      // An unterminated regular string or character literal stops before the line break, and
      // lexing resumes normally on the next line. A verbatim string or a block comment instead
      // runs to the end of input, including the newline.
      Assert.AreEqual("STRING_LITERAL:\"abc NEW_LINE:\n IDENTIFIER:x", Lex("\"abc\nx"));
      Assert.AreEqual("CHARACTER_LITERAL:'a NEW_LINE:\r\n", Lex("'a\r\n"));
      Assert.AreEqual("STRING_LITERAL:@\"x\ny", Lex("@\"x\ny"));
      Assert.AreEqual("C_STYLE_COMMENT:/* never closed\n", Lex("/* never closed\n"));
    }

    [Test]
    public void IdentifiersAndKeywords()
    {
      // An @ prefix turns a keyword into an identifier; a keyword needs an exact match, so
      // "classy" stays an identifier.
      Assert.AreEqual("IDENTIFIER:@class IDENTIFIER:@x CLASS_KEYWORD:class IDENTIFIER:classy", Lex("@class @x class classy"));
      // Unicode escapes and non-ASCII letters continue an identifier, also after an ASCII start.
      Assert.AreEqual(@"IDENTIFIER:\u0041b IDENTIFIER:ab\u0041 IDENTIFIER:caf\u00e9 IDENTIFIER:Größe IDENTIFIER:x\U00000041",
        Lex(@"\u0041b ab\u0041 caf\u00e9 Größe x\U00000041"));
      // A Unicode escape with only two hex digits is not an escape: the backslash is a bad
      // character and "u12" an identifier.
      Assert.AreEqual("IDENTIFIER:ab BAD_CHARACTER:\\ IDENTIFIER:u12", Lex("ab\\u12"));
      // This loop assumes the keyword types are consecutive from ABSTRACT_KEYWORD to
      // WHILE_KEYWORD. Each keyword's text must map back through GetKeyword and lex as one token
      // of that type.
      for (short type = CSharpTokenType.ABSTRACT_KEYWORD; type <= CSharpTokenType.WHILE_KEYWORD; type++)
      {
        string text = LexingService.GetTokenReprByTokenType(type);
        Assert.AreEqual(type, CSharpLexer.GetKeyword(text), text);
        Assert.AreEqual(TokenUtil.ToString(typeof(CSharpTokenType), type) + ":" + text, Lex(text));
      }
    }

    [Test]
    public void OperatorsTakeTheLongestMatch()
    {
      Assert.AreEqual("LTLTEQ:<<= LTLT:<< LE:<= LT:< GTGTEQ:>>= GTGT:>> GE:>= GT:>", Lex("<<= << <= < >>= >> >= >"));
      // Greedy from the left: "--->" gives "--" then "->", and "+++" gives "++" then "+".
      Assert.AreEqual("MINUSMINUS:-- ARROW:-> MINUSEQ:-= MINUS:- PLUSPLUS:++ PLUS:+", Lex("---> -= - +++"));
      // "===!=!" splits as "==", "=", "!=" and "!", each step taking the longest operator.
      Assert.AreEqual("ANDAND:&& AND:& OROR:|| OR:| EQEQ:== EQ:= NE:!= EXCL:!", Lex("&&& ||| ===!=!"));
      Assert.AreEqual("DIVEQ:/= DIV:/ PERCEQ:%= XOREQ:^= ASTERISKEQ:*=", Lex("/=/ %=^=*="));
      Assert.AreEqual("END_OF_LINE_COMMENT:/// doc NEW_LINE:\r\n C_STYLE_COMMENT:/** doc **/", Lex("/// doc\r\n/** doc **/"));
    }

    [Test]
    public void BadCharacters()
    {
      Assert.AreEqual("BAD_CHARACTER:$ BAD_CHARACTER:` BAD_CHARACTER:\\ BAD_CHARACTER:\u00a7 BAD_CHARACTER:#", Lex("$ ` \\ \u00a7 #"));
      // Inside an #if condition, names become PP_CONDITIONAL_SYMBOL and anything else not allowed
      // there becomes PP_BAD_CHARACTER.
      Assert.AreEqual("PP_IF_SECTION:#if PP_CONDITIONAL_SYMBOL:A PP_BAD_CHARACTER:= PP_CONDITIONAL_SYMBOL:B PP_BAD_CHARACTER:$", Lex("#if A = B $"));
    }

    [Test]
    public void DirectivesAndLexicalStates()
    {
      // Spaces between '#' and "if" stay in the token text. "trueish" is a symbol, not PP_TRUE.
      // After the NEW_LINE the lexer is back in code, so "if" is a keyword.
      Assert.AreEqual("PP_IF_SECTION:#  if PP_TRUE:true PP_OR:|| PP_CONDITIONAL_SYMBOL:trueish PP_AND:&& PP_FALSE:false NEW_LINE:\n IF_KEYWORD:if",
        Lex("#  if true || trueish && false\nif"));
      // An unknown directive name, and the rest of its line, each form one token.
      Assert.AreEqual("PP_BAD_DIRECTIVE:#iffy PP_BAD_CHARACTER:rest of line NEW_LINE:\n", Lex("#iffy rest of line\n"));
      // Text after #error, including "//", is one token rather than a comment.
      Assert.AreEqual("PP_ERROR_DIAGNOSTIC:#error PP_BAD_CHARACTER:a // b NEW_LINE:\r\n INTEGER_LITERAL:1", Lex("#error a // b\r\n1"));
      Assert.AreEqual("PP_START_REGION:#region PP_CONDITIONAL_SYMBOL:Name PP_END_REGION:#endregion", Lex("#region Name\n#endregion").Replace(" NEW_LINE:\n", ""));
      // After #endif, "//" starts a real comment.
      Assert.AreEqual("PP_ENDIF:#endif END_OF_LINE_COMMENT:// x NEW_LINE:\n", Lex("#endif // x\n"));

      // A token keeps the lexical state after it, and lexing restarted from its end in that state
      // gives the rest of the tokens again, as TokenBuffer relies on.
      string text = "#if A && !B // c\n#warning w\nx";
      ArrayList all = LexerJobTest.Tokens(new CSharpLexer(text.ToCharArray()));
      CSharpLexer lexer = new CSharpLexer(text.ToCharArray());
      // Tokens, white space included, are "#if", " ", "A", " ", "&&", so four advances land on the
      // "&&" ending at offset 8.
      for (int i = 0; i < 4; i++)
        lexer.Advance();
      Assert.AreEqual(CSharpTokenType.PP_AND, lexer.TokenType);
      Assert.AreEqual(2, lexer.LexerState);
      CSharpLexer restarted = new CSharpLexer(text.ToCharArray());
      // Restarting at offset 8 with the saved state must reproduce the tokens from index 5 on.
      restarted.Start(lexer.TokenEnd, text.Length - 1, lexer.LexerState);
      Assert.AreEqual(all.GetRange(5, all.Count - 5), LexerJobTest.Tokens(restarted));
      // "#if A && !B // c\n" is 17 characters long, so "#warning" starts at 17. Starting there in
      // state 0 recognizes the directive as a fresh lexer would.
      lexer.Start(text.IndexOf("#warning"), text.Length - 1, 0);
      Assert.AreEqual(CSharpTokenType.PP_WARNING_DIAGNOSTIC, lexer.TokenType);
      Assert.AreEqual(1, lexer.LexerState);
    }

    [Test]
    public void FilteringLexerAndLexingService()
    {
      LanguageService service = LanguageService.GetLanguageService(LanguageType.CSHARP);
      // SkipToken filters out the comment, white space, newlines and the "#if X" directive line,
      // leaving a, +, b. Unlike the bare lexers above, the filter is read only after Start.
      FilteringLexer lexer = new FilteringLexer(new CSharpLexer("/* c */ a\n#if X\n+ b".ToCharArray()), new TokenFilter(service.SkipToken));
      lexer.Start();
      Assert.AreEqual(CSharpTokenType.IDENTIFIER, lexer.TokenType);
      // Lookahead counts only unskipped tokens: 1 ahead is "+", 2 is "b", and 3 is past the end.
      Assert.AreEqual(CSharpTokenType.PLUS, LexingService.LookaheadToken(lexer, 1));
      Assert.AreEqual(CSharpTokenType.IDENTIFIER, LexingService.LookaheadToken(lexer, 2));
      Assert.AreEqual(-1, LexingService.LookaheadToken(lexer, 3));

      Assert.IsTrue(LexingService.IsCSharpIdentifier("@class"));
      Assert.IsFalse(LexingService.IsCSharpIdentifier("class"));
      Assert.IsFalse(LexingService.IsCSharpIdentifier("a.b"));
      Assert.AreEqual("stackalloc", LexingService.GetTokenReprByTokenType(CSharpTokenType.STACKALLOC_KEYWORD));
      // A space is needed wherever joined texts would lex differently: "+" and "++" would read as
      // "++" then "+", and an identifier followed by "int" would merge into one identifier. Before
      // "(" no space is needed.
      Assert.AreEqual(" ", TokenUtil.GetSeparatorBetween(CSharpTokenType.PLUS, CSharpTokenType.PLUSPLUS));
      Assert.AreEqual(" ", TokenUtil.GetSeparatorBetween(CSharpTokenType.IDENTIFIER, CSharpTokenType.INT_KEYWORD));
      Assert.AreEqual("", TokenUtil.GetSeparatorBetween(CSharpTokenType.IDENTIFIER, CSharpTokenType.LPARENTH));
    }
  }
}
