/*
 * Lexes testNN.xml with XmlLexerGenerated and writes one token type name per line to testNN.tmp,
 * then passes the base name to Check with a fixed failure message.
 */
using System.IO;
using System.Text;
using NUnit.Framework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Lexing.Test
{
  [TestFixture]
  public class XmlLexerTest : BaseTest
  {
	protected override string LocalTestDataPath { get { return "lexing\\xml"; } }

	public void Check(string filename)
	{
	  Check(filename, "Incorrect token number ");
	}

	public void WriteOutput( string filename, string outfilename )
	{
	  // Decoded with Encoding.Default unless the file starts with a byte order mark.
	  StreamReader fileReader = new StreamReader(GetFullTestName(filename), Encoding.Default);
	  XmlLexerGenerated lexer = new XmlLexerGenerated(fileReader.ReadToEnd().ToCharArray());
	  StreamWriter writer = new StreamWriter(GetFullTestName(outfilename));

	  while (lexer.TokenType >= 0)
	  {
		// No trailing space here, unlike the C# lexer output.
		writer.WriteLine(TokenUtil.ToString(typeof(XmlTokenType), lexer.TokenType));
		lexer.Advance();
	  }

	  writer.Close();
	}

	public string doTestFile( string filename )
	{
	  WriteOutput(filename + ".xml", filename + ".tmp");
	  return filename;
	}

	[Test]
	public void test01() { Check(doTestFile("test01")); }

	[Test]
	public void test02() { Check(doTestFile("test02")); }
  }
}
