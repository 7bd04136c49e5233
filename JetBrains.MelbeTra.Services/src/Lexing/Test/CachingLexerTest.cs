using System;
using NUnit.Framework;
using System.IO;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Lexing.Test
{
	[TestFixture]
	public class CachingLexerTest : LexerTestBase
	{
		/// <summary>
		/// Edit settings shared by both kinds of test; an input needs at least 15 characters for
		/// insertion and 16 for deletion, or Array.Copy throws.
		/// </summary>
		const int remove_length = 1;
		const int from = 15;
		const string replacement = "/**/";

		private char[] ModifyData( char[] data )
		{
			char[] modified = new char[data.Length + replacement.Length];

			Array.Copy(data, 0, modified, 0, from);

			Array.Copy(replacement.ToCharArray(), 0, modified, from, replacement.Length);

			Array.Copy(data, from, modified, from + replacement.Length, data.Length - from);

			return modified;
		}

		/// <summary>
		/// Returns a copy without the character at from, with the tail shifted left by one.
		/// </summary>
		private char[] ModifyData1( char[] data )
		{
			char[] modified = new char[data.Length - remove_length];

			Array.Copy(data, 0, modified, 0, from);

			Array.Copy(data, from + remove_length, modified, from, modified.Length - from);

			return modified;
		}


		/// <summary>
		/// The inserted text's span in the edited data, [15,19); ReplacementRange1 is the empty
		/// span that the deletion leaves at 15.
		/// </summary>
		private TextRange ReplacementRange { get { return new TextRange(from, replacement.Length + from); } }
		private TextRange ReplacementRange1 { get { return new TextRange(from, from); } }

		private void WriteOutput( string filename, string outfilename, bool add )
		{
			StreamReader fileReader = new StreamReader(GetFullTestName(filename));
			char[] data = fileReader.ReadToEnd().ToCharArray();
			char[] modifiedData = add ? ModifyData(data) : ModifyData1(data);

			TokenBuffer tokenBuffer = new TokenBuffer(Psi.LanguageService.GetLanguageService(LanguageType.CSHARP), modifiedData);
			StreamWriter writer = new StreamWriter(GetFullTestName(outfilename));

			TextRange textRange = add ? ReplacementRange : ReplacementRange1;
			// Maps the edited span back onto the original text by keeping its distance from the
			// end. For an insertion into length L: L-(L+4-19)=15, an empty range at 15. For a
			// deletion: L-(L-1-15)=16, which is the removed character [15,16).
			TextRange removedRange = new TextRange(textRange.StartOffset,
				data.Length - (modifiedData.Length - textRange.EndOffset));
			tokenBuffer.ReScan(textRange, new BufferRange(new ArrayBuffer(data), removedRange));

			CachingLexer lexer = tokenBuffer.CreateLexer();
			// Stops at the first negative TokenType, writing each name on its own line followed by
			// a space, as format gives.
			while( lexer.TokenType >= 0 )
			{
				writer.WriteLine(format, TokenUtil.ToString(typeof(CSharpTokenType), lexer.TokenType));
				lexer.Advance();
			}

			writer.Close();
		}

		public string doTestFile( string filename, bool add )
		{
			WriteOutput(filename + ".cs", filename + ".tmp", add);
			return filename;
		}

		[Test]
		public void testLexer() { Check(doTestFile(test1dot, true)); }
		[Test]
		public void testLexer2() { Check(doTestFile(test2dot, true)); }
		[Test]
		public void testLexer3() { Check(doTestFile(test3dot, true)); }
		[Test]
		public void testLexer4() { Check(doTestFile(test4dot, true)); }
		[Test]
		public void testLexer5() { Check(doTestFile(test5dot, true)); }
		[Test]
		public void testLexer6() { Check(doTestFile(test6dot, true)); }
		[Test]
		public void testLexer7() { Check(doTestFile(test7dot, true)); }
		[Test]
		public void testLexer8() { Check(doTestFile(test8dot, true)); }
		[Test]
		public void testLexer9() { Check(doTestFile(test9dot, true)); }

		/// <summary>
		/// Tests 11–19 use the same inputs as 1–9 but delete a character instead of inserting.
		/// </summary>
		[Test]
		public void testLexer11() { Check(doTestFile(test1dot, false)); }
		[Test]
		public void testLexer12() { Check(doTestFile(test2dot, false)); }
		[Test]
		public void testLexer13() { Check(doTestFile(test3dot, false)); }
		[Test]
		public void testLexer14() { Check(doTestFile(test4dot, false)); }
		[Test]
		public void testLexer15() { Check(doTestFile(test5dot, false)); }
		[Test]
		public void testLexer16() { Check(doTestFile(test6dot, false)); }
		[Test]
		public void testLexer17() { Check(doTestFile(test7dot, false)); }
		[Test]
		public void testLexer18() { Check(doTestFile(test8dot, false)); }
		[Test]
		public void testLexer19() { Check(doTestFile(test9dot, false)); }
	}
}
