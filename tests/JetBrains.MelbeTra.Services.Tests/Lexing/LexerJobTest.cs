/*
 * Lexes one C# sample built to hold every token kind and checks the results two ways. The first
 * test walks a fresh CSharpLexer, requires each token to start where the previous one ended so the
 * token texts rebuild the sample exactly, then uses reflection over CSharpTokenType to require
 * every kind in the C# token range to appear, except two named ones. The second test inserts text
 * into the sample, relexes a TokenBuffer incrementally and compares its tokens with a fresh lex of
 * the edited text. Tokens is shared with LexerRulesTest and turns any lexer into comparable
 * strings.
 */
using System.Collections;
using System.Reflection;
using System.Text;
using NUnit.Framework;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Tests.Lexing
{
  /// <summary>
  /// The job: a C# file holding every token kind is lexed, its token texts give the file back,
  /// and an incremental relex after an edit gives the tokens of a fresh lex.
  /// </summary>
  [TestFixture]
  public class LexerJobTest
  {
    /// <summary>
    /// Mixes CRLF and LF line ends, a verbatim string across a line break, Unicode escapes in
    /// identifiers, every directive and a stray '$', so each kind is produced. A kind added to
    /// CSharpTokenType must be written in here, or the missing-kind check fails.
    /// </summary>
    public const string Sample =
      "// every token kind\r\n" +
      "/* comment */ /// doc comment\r\n" +
      "#define DEBUG\r\n" +
      "#undef TRACE\r\n" +
      "#region Kinds\n" +
      "using System;\n" +
      "namespace Sample {\n" +
      "  public abstract class Kinds : Base {\n" +
      "    private static readonly int myInt = 42 + 0x1F - 10u * 7L / 3UL % 5lu;\n" +
      "    protected internal const double myReal = 1.5e-3 + .25f - 2d * 3.0M;\n" +
      "    public const char myChar = '\\'', myEsc = '\\u0041';\n" +
      "    public const string myString = \"a \\\"b\\\"\", myVerbatim = @\"C:\\dir \"\"q\"\"\n" +
      "second line\";\n" +
      "    private volatile bool myFlag;\n" +
      "    internal sealed override bool @class(ref sbyte a, out byte b, params object[] c) { return a is object; }\n" +
      "    extern event EventHandler Changed;\n" +
      "    public virtual unsafe void P(ushort* p, uint u, ulong l, short s, long n, float f, decimal m) {\n" +
      "      fixed (char* q = myString) { p->ToString(); }\n" +
      "      int* x = stackalloc int[sizeof(int)];\n" +
      "    }\n" +
      "    public static implicit operator Kinds(string s) { return null; }\n" +
      "    public static explicit operator string(Kinds k) { return k as string; }\n" +
      "    delegate void H(); enum E { R } struct S { } interface I { }\n" +
      "    new void Statements(int i) {\n" +
      "      checked { i++; } unchecked { i--; } lock (this) { base.ToString(); }\n" +
      "      if (i == 1 && i != 2 || !(i <= 3) || i >= 4 || i < 5 || i > 6) i += 1; else i -= 1;\n" +
      "      i *= 2; i /= 2; i %= 2; i &= 1; i |= 1; i ^= 1; i <<= 1; i >>= 1; i = i << 1 >> 1 & 1 | 2 ^ ~3;\n" +
      "      i = i > 0 ? i : -i;\n" +
      "      for (;;) break; foreach (string s in new string[0]) continue;\n" +
      "      do { goto Done; } while (true == false); Done:\n" +
      "      switch (i) { case 1: break; default: break; }\n" +
      "      try { throw new Exception(); } catch (Exception) { } finally { }\n" +
      "      using (IDisposable d = null) { } System.Type t = typeof(Kinds); \\u0041bc = caf\\u00e9;\n" +
      "#if DEBUG && !(TRACE || false) == true\n" +
      "      Console.WriteLine(\"debug\");\n" +
      "#elif RELEASE != false\n" +
      "#else\n" +
      "#endif // end\n" +
      "#line 200 \"Sample.cs\"\n" +
      "#warning check this\n" +
      "#error bad thing\n" +
      "#pragma warning disable\n" +
      "      i = i $ 2;\n" +
      "    }\n" +
      "  }\n" +
      "}\n" +
      "#endregion\n";

    /// <summary>
    /// Lists the tokens as "type:start:end" strings.
    /// </summary>
    public static ArrayList Tokens(ILexer lexer)
    {
      ArrayList tokens = new ArrayList();
      // A negative TokenType marks the end of input; the lookahead test in LexerRulesTest expects
      // -1 past the last token.
      while (lexer.TokenType >= 0)
      {
        // Start and end are both recorded, so two lists are equal only when types and exact spans
        // agree.
        tokens.Add(lexer.TokenType + ":" + lexer.TokenStart + ":" + lexer.TokenEnd);
        lexer.Advance();
      }
      return tokens;
    }

    [Test]
    public void LexesEveryTokenKindAndGivesTheFileBack()
    {
      CSharpLexer lexer = new CSharpLexer(Sample.ToCharArray());
      StringBuilder joined = new StringBuilder();
      Hashtable seen = new Hashtable();
      while (lexer.TokenType >= 0)
      {
        // Catches gaps and overlaps: "// every token kind" is 19 characters, so the NEW_LINE after
        // it must start at 19.
        Assert.AreEqual(joined.Length, lexer.TokenStart, "tokens must follow each other");
        joined.Append(LexingService.GetCurrTokenText(lexer));
        // The keys are looked up later with short values read from fields, so they match only if
        // both box to the same type.
        seen[lexer.TokenType] = lexer.TokenType;
        lexer.Advance();
      }
      Assert.AreEqual(Sample, joined.ToString());

      // The lexer makes every kind but CHAMELEON (a parser node) and PP_SKIPPED_LINE.
      ArrayList missing = new ArrayList();
      foreach (FieldInfo field in typeof(CSharpTokenType).GetFields(BindingFlags.Public | BindingFlags.Static))
      {
        // Only short fields are token kinds; the range test below skips any other short constants
        // outside the C# token range.
        if (field.FieldType != typeof(short))
          continue;
        short type = (short) field.GetValue(null);
        if (type >= CSharpTokenType.CSHARP_TOKEN_FIRST && type <= CSharpTokenType.CSHARP_TOKEN_LAST && !seen.ContainsKey(type))
          missing.Add(field.Name);
      }
      // Exactly these two may be unseen: any other missing kind, or either of these now produced,
      // changes the joined string.
      Assert.AreEqual("CHAMELEON PP_SKIPPED_LINE", string.Join(" ", (string[]) missing.ToArray(typeof(string))));
    }

    [Test]
    public void RelexAfterEditGivesTheTokensOfAFreshLex()
    {
      TokenBuffer tokenBuffer = new TokenBuffer(LanguageService.GetLanguageService(LanguageType.CSHARP), Sample.ToCharArray());
      // The inserted text opens a string that is never closed before "#if DEBUG", so by the
      // line-end rule in LexerRulesTest the literal swallows the directive line. The relex must
      // therefore change tokens well past the edited characters.
      int offset = Sample.IndexOf("#if DEBUG");
      string inserted = "x = \"";
      string edited = Sample.Substring(0, offset) + inserted + Sample.Substring(offset);
      // The old range is empty at the insert offset; the new range covers the five inserted
      // characters in the edited text.
      tokenBuffer.ReScan(new TextRange(offset, offset),
        new BufferRange(new ArrayBuffer(edited.ToCharArray()), new TextRange(offset, offset + inserted.Length)));

      Assert.AreEqual(Tokens(new CSharpLexer(edited.ToCharArray())), Tokens(tokenBuffer.CreateLexer()));
    }
  }
}
