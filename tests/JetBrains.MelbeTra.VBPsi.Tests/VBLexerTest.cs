/*
 * Runs VBLexer over VB text and checks three things. Consecutive tokens must tile the whole text
 * with no gap, overlap or empty token. Short snippets must lex to the expected token kinds, with
 * the text shown for literals, comments and line ends. A lexer started on a subrange must give
 * only that range's tokens. Kinds is internal, so other tests of the assembly can describe lexer
 * output the same way.
 */
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.VB.Lexing;
using NUnit.Framework;

namespace JetBrains.MelbeTra.VBPsi.Tests
{
  /// <summary>
  /// The hand-written VB lexer: every character lands in exactly one token, and the tokens are the
  /// kinds VB reads.
  /// </summary>
  [TestFixture]
  public class VBLexerTest
  {
    /// <summary>The kinds of the tokens of text, whitespace left out, as "KIND" or "KIND:text".</summary>
    internal static string Kinds(string text, bool withText)
    {
      VBLexer lexer = new VBLexer(text.ToCharArray());
      StringBuilder result = new StringBuilder();
      // Start puts the lexer on the first token, and the loop runs while TokenType is greater than
      // 0, so the lexer's end marker stops it.
      for (lexer.Start(); lexer.TokenType > 0; lexer.Advance())
      {
        TokenNodeType type = lexer.TokenType;
        // Whitespace is skipped so test strings can be spaced freely, while line terminators are
        // separate tokens and stay in the output.
        if (type == VBTokenType.WHITE_SPACE)
          continue;
        if (result.Length > 0)
          result.Append(' ');
        result.Append(type.ToString());
        if (withText)
          result.Append(':').Append(LexingService.GetCurrTokenText(lexer).Replace("\r", "\\r").Replace("\n", "\\n"));
      }
      return result.ToString();
    }

    [Test]
    public void TokensCoverTheTextWithoutGapsOrOverlaps()
    {
      // The text mixes CRLF and LF line ends, a comment, type characters, a doubled quote, REM,
      // integer division and an octal literal. It also holds a line continuation, a char literal,
      // a date literal and runs of spaces, so any token whose end misses the next start shows up.
      string text = "Option Strict On\r\nClass C ' note\r\n  Sub F(ByVal x%, Optional y$ = \"a\"\"b\")\n" +
                    "    REM remark here\n    x = x \\ 2 <> &O17 & _\r\n      \"c\"c : d = #1/2/2007 10:00 AM#\r\n  End   Sub\nEnd Class";
      VBLexer lexer = new VBLexer(text.ToCharArray());
      int expected = 0;
      for (lexer.Start(); lexer.TokenType > 0; lexer.Advance())
      {
        // Each token must start exactly where the previous one ended, and after the loop the last
        // end must equal the text length.
        Assert.AreEqual(expected, lexer.TokenStart, "token starts where the last one ended");
        Assert.Greater(lexer.TokenEnd, lexer.TokenStart, "no empty token");
        expected = lexer.TokenEnd;
      }
      Assert.AreEqual(text.Length, expected);
    }

    /// <summary>
    /// "End If" and "End Namespace" lex as one token each even with two spaces between the words,
    /// but "End" before an identifier or on its own stays END_KEYWORD. The bracketed [Class] is an
    /// identifier, not a keyword.
    /// </summary>
    [TestCase("dim X AS integer", "DIM_KEYWORD IDENTIFIER AS_KEYWORD INTEGER_KEYWORD")]
    [TestCase("End  If\nEnd Namespace", "END_IF LINE_TERMINATOR END_NAMESPACE")]
    [TestCase("End Foo", "END_KEYWORD IDENTIFIER")]
    [TestCase("End", "END_KEYWORD")]
    [TestCase("[Class] = x!y", "IDENTIFIER EQ IDENTIFIER EXCL IDENTIFIER")]
    [TestCase("a% b& c@ d! e# f$", "IDENTIFIER TYPECHAR_PERC IDENTIFIER TYPECHAR_AND IDENTIFIER TYPECHAR_AT IDENTIFIER TYPECHAR_EXCL IDENTIFIER TYPECHAR_SHARP IDENTIFIER TYPECHAR_DOLLAR")]
    [TestCase("a &= b <= c >= d <> e << f >>= g", "IDENTIFIER ANDEQ IDENTIFIER LE IDENTIFIER GE IDENTIFIER NE IDENTIFIER LTLT IDENTIFIER GTGTEQ IDENTIFIER")]
    [TestCase("f(x:=1)", "IDENTIFIER LPARENTH IDENTIFIER COLON EQ INTEGER_LITERAL RPARENTH")]
    public void ReadsKindsOfTokens(string text, string kinds)
    {
      Assert.AreEqual(kinds, Kinds(text, false));
    }

    /// <summary>
    /// Suffixes such as L, us and S belong to the integer literal token, and R, @ or ! after a
    /// number make it a floating-point literal rather than a type character. A quote inside a
    /// comment does not start a string, and after Rem the rest of the line, colon included, is one
    /// COMMENT token. A '_' before a line end is a LINE_CONTINUATION token that holds the CRLF.
    /// </summary>
    [TestCase("12 12L &HFFus &o17S", "INTEGER_LITERAL:12 INTEGER_LITERAL:12L INTEGER_LITERAL:&HFFus INTEGER_LITERAL:&o17S")]
    [TestCase("1.5 1E3 2R 3.0@ 4!", "FLOATPOINT_LITERAL:1.5 FLOATPOINT_LITERAL:1E3 FLOATPOINT_LITERAL:2R FLOATPOINT_LITERAL:3.0@ FLOATPOINT_LITERAL:4!")]
    [TestCase("\"say \"\"hi\"\"\" \"x\"c", "STRING_LITERAL:\"say \"\"hi\"\"\" CHAR_LITERAL:\"x\"c")]
    [TestCase("x = #12/31/1999#", "IDENTIFIER:x EQ:= DATE_LITERAL:#12/31/1999#")]
    [TestCase("#If A Then", "SHARP:# IF_KEYWORD:If IDENTIFIER:A THEN_KEYWORD:Then")]
    [TestCase("a ' it's\nb", "IDENTIFIER:a COMMENT:' it's LINE_TERMINATOR:\\n IDENTIFIER:b")]
    [TestCase("Rem it's : x\nb", "REM_KEYWORD:Rem COMMENT: it's : x LINE_TERMINATOR:\\n IDENTIFIER:b")]
    [TestCase("a + _\r\n b", "IDENTIFIER:a PLUS:+ LINE_CONTINUATION:_\\r\\n IDENTIFIER:b")]
    [TestCase("a\r\n\r\nb", "IDENTIFIER:a LINE_TERMINATOR:\\r\\n LINE_TERMINATOR:\\r\\n IDENTIFIER:b")]
    public void ReadsLiteralsCommentsAndLineEnds(string text, string kinds)
    {
      Assert.AreEqual(kinds, Kinds(text, true));
    }

    /// <summary>
    /// The lexer is restartable mid-text, as the caching lexer and the highlighter use it.
    /// </summary>
    [Test]
    public void RestartsOnARange()
    {
      string text = "Dim a = 1\nDim b = \"two\"";
      VBLexer lexer = new VBLexer(text.ToCharArray());
      // Offset 10 is the 'D' of the second Dim, just after the '\n', and the end stops one
      // character short of the text; the last token is still reported as a STRING_LITERAL.
      lexer.Start(10, text.Length - 1, 0);
      ArrayList kinds = new ArrayList();
      for (; lexer.TokenType > 0; lexer.Advance())
        kinds.Add(((TokenNodeType) lexer.TokenType).ToString());
      // This list keeps whitespace, unlike Kinds, and holds no LINE_TERMINATOR because the range
      // starts after the line break.
      Assert.AreEqual(new string[] {"DIM_KEYWORD", "WHITE_SPACE", "IDENTIFIER", "WHITE_SPACE", "EQ", "WHITE_SPACE", "STRING_LITERAL"}, kinds.ToArray(typeof(string)));
    }
  }
}
