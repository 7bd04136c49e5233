/*
 * Runs the template lexer over fixed template strings, writes one line per token to a .tmp file
 * named after the test, and then calls Check. Tokens whose type equals
 * VariablePlaceholderTokenType are labelled VARIABLE_PLACEHOLDER, and all others are named through
 * the C# token type table.
 */
using System.IO;
using System.Text;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;
using TokenUtil=JetBrains.MelbeTra.Lexing.TokenUtil;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Test
{
  [TestFixture]
  public class TemplateLexerTest : BaseTest
  {
    private const int VariablePlaceholderTokenType = 162;

    protected override string LocalTestDataPath
    {
      get { return @"actions\LiveTemplates\lexing"; }
    }

    [Test]
    public void test1()
    {
      DoTest("$VAR$", "test1");
    }

    [Test]
    public void test2()
    {
      DoTest("$VAR$ $VAR$", "test2");
    }

    [Test]
    public void test3()
    {
      DoTest("$VAR$$VAR$", "test3");
    }

    [Test]
    public void test4()
    {
      DoTest("$VAR", "test4");
    }

    [Test]
    public void test5()
    {
      DoTest("$VAR$VAR$", "test5");
    }

    [Test]
    public void test6()
    {
      DoTest("$VAR$VAR", "test6");
    }

    [Test]
    public void test7()
    {
      // The &gt; and &#xA; sequences are plain characters in a C# string, so they reach the lexer
      // unexpanded.
      DoTest("for (int $INDEX$ = $ARRAY$.Length - 1; $INDEX$ &gt;= 0; $INDEX$--)&#xA;{&#xA;  $TYPE$ $VAR$ = $ARRAY$[$INDEX$];&#xA;  $END$&#xA;}", "test7");
    }

    private void DoTest(string template, string fileName)
    {
      TemplateLexer lexer = new TemplateLexer(template.ToCharArray());
      lexer.Start();
      StringBuilder builder = new StringBuilder();

      string tokenTypeName;
      // A negative token type ends the loop. Each line reads NAME (start end), giving the token's
      // start and end offsets.
      while (lexer.TokenType >= 0)
      {
        tokenTypeName = "";
        if (lexer.TokenType == VariablePlaceholderTokenType)
          tokenTypeName = "VARIABLE_PLACEHOLDER";
        else
          tokenTypeName = TokenUtil.ToString(typeof(JetBrains.MelbeTra.Lexing.CSharpTokenType), lexer.TokenType);

        builder.AppendFormat("{0} ({1} {2})\n", tokenTypeName, lexer.TokenStart, lexer.TokenEnd);
        lexer.Advance();
      }

      string answerFile = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), fileName + ".tmp");
      // Passing false makes StreamWriter overwrite any .tmp left by an earlier run.
      using (TextWriter writer = new StreamWriter(answerFile, false))
        writer.Write(builder.ToString());

      Check(Path.GetFileName(fileName), "text mismatch");
    }
  }
}
