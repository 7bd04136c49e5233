using NUnit.Framework;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Tests.Lexing
{
  /// <summary>
  /// TokenBuffer relexes only around an edit and takes the old tokens after it once the lexer
  /// meets them again; edits that change how the text after them lexes must not be cut short.
  /// </summary>
  [TestFixture]
  public class TokenBufferRelexTest
  {
    private const string Text =
      "class A {\n" +
      "  int x = 1 + 2; // one\n" +
      "#if DEBUG\n" +
      "  string s = \"a\";\n" +
      "#endif\n" +
      "  char c = 'c'; /* two */ long l = 3L;\n" +
      "}\n";

    /// <summary>
    /// Replaces length characters at offset by inserted, one edit after another on the same
    /// buffer, and compares each result with a fresh lex.
    /// </summary>
    [Test]
    public void EditsGiveTheTokensOfAFreshLex()
    {
      string[] edits = {
        "#if", "71,4",         // the same white space token after it, in another lexical state
        "char", "71,3",
        "\"", "12,0",          // an unterminated string
        "\"", "27,0",          // closed several tokens after its start
        "", "12,1",
        "", "26,1",
        "@\"", "60,0",         // a verbatim string up to the end
        "\"", "85,0",          // closed on a later line
        "", "60,2",
        "", "83,1",
        "/* ", "2,3",          // opens a comment that runs to the end
        "", "2,3",             // and closes it again
        "#if X\n", "10,0",     // a directive line
        "", "15,25",           // a deletion over several lines
        "x", "0,0",
      };
      TokenBuffer tokenBuffer = new TokenBuffer(LanguageService.GetLanguageService(LanguageType.CSHARP), Text.ToCharArray());
      string text = Text;
      for (int i = 0; i < edits.Length; i += 2)
      {
        string[] place = edits[i + 1].Split(',');
        int offset = int.Parse(place[0]);
        int length = int.Parse(place[1]);
        string inserted = edits[i];
        text = text.Substring(0, offset) + inserted + text.Substring(offset + length);
        tokenBuffer.ReScan(new TextRange(offset, offset + length),
          new BufferRange(new ArrayBuffer(text.ToCharArray()), new TextRange(offset, offset + inserted.Length)));
        Assert.AreEqual(LexerJobTest.Tokens(new CSharpLexer(text.ToCharArray())), LexerJobTest.Tokens(tokenBuffer.CreateLexer()), "edit " + i / 2);
      }
    }
  }
}
