/*
 * Lexes each C# sample file into a list of token type names, one per line, and hands the sample's
 * base name to Check. doTestFile writes the .tmp list from the .cs sample before returning that
 * name. Each test covers one sample.
 */
using NUnit.Framework;
using System.IO;
using System.Text;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Lexing.Test
{
	[TestFixture]
	public class CSharpLexerTest : LexerTestBase
	{
		public void WriteOutput( string filename, string outfilename )
		{
			// Samples are read with code page 866, so the non-ASCII characters in them decode
			// through that code page.
			StreamReader fileReader = new StreamReader(GetFullTestName(filename), Encoding.GetEncoding(866));
			// The loop reads TokenType before any Advance, so the lexer must already be on the
			// first token once constructed.
			CSharpLexer lexer = new CSharpLexer(fileReader.ReadToEnd().ToCharArray());
			StreamWriter writer = new StreamWriter(GetFullTestName(outfilename));

			// A negative token type marks the end of input, so the loop stops there.
			while( lexer.TokenType >= 0 )
			{
				writer.WriteLine(format, TokenUtil.ToString(typeof(CSharpTokenType), lexer.TokenType));
				lexer.Advance();
			}

			// Closing flushes the writer, so the whole token list is on disk before Check runs.
			writer.Close();
		}

		public string doTestFile( string filename )
		{
			WriteOutput(filename + ".cs", filename + ".tmp");
			// Returns the base name without extension, which each test passes straight to Check.
			return filename;
		}

		[Test]
		public void testLexer() { Check(doTestFile(test1dot)); }
		[Test]
		public void testLexer2() { Check(doTestFile(test2dot)); }
		[Test]
		public void testLexer3() { Check(doTestFile(test3dot)); }
		[Test]
		public void testLexer4() { Check(doTestFile(test4dot)); }
		[Test]
		public void testLexer5() { Check(doTestFile(test5dot)); }
		[Test]
		public void testLexer6() { Check(doTestFile(test6dot)); }
		[Test]
		public void testLexer7() { Check(doTestFile(test7dot)); }
		[Test]
		public void testLexer8() { Check(doTestFile(test8dot)); }
		[Test]
		public void testLexer9() { Check(doTestFile(test9dot)); }
		[Test]
		public void testLexer10() { Check(doTestFile(test10dot)); }
		[Test]
		public void testVerbatimLiteral() { Check(doTestFile("testVerbatimLiteral")); }
		[Test]
		public void testUnicode1() { Check(doTestFile(unicodeTest1)); }
	}
}
