/*
 * Lexer tests. Each one lexes a .vb data file, writes the type of every token on its own line into
 * a .tmp file, and compares that listing with the expected output through the base class Check.
 */
using System.IO;
using System.Text;

using NUnit.Framework;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.Test;
using ILexer=JetBrains.MelbeTra.Lexing.ILexer;

using JetBrains.MelbeTra.VB.Lexing;


namespace JetBrains.MelbeTra.VB.Test
{
	[TestFixture]
	public class VBLexerTest : BaseTest
	{
		protected override string RelativeTestDataPath
		{
			get{ return @"lexing\VB";}
		}
		
		/// <summary>
		/// The whole stream is read into memory, and the lexer works over a char array rather than
		/// the stream.
		/// </summary>
		private ILexer CreateLexer(System.IO.StreamReader sr)
		{
			return new VBLexer(
			    (sr.ReadToEnd()).ToCharArray()
			    );
		}
		
		public void WriteOutput(string filename,string outfilename,Encoding encoding)
		{
			// With BOM detection on, a byte-order mark in the file takes precedence over the
			// encoding passed in.
			StreamReader sr = new StreamReader(GetTestDataFilePath(filename),encoding,true);
			ILexer lexer = CreateLexer(sr);

			StreamWriter fs = new StreamWriter( GetTestDataFilePath(outfilename) );
			// A null TokenType marks the end of input, so the loop writes one line per token and
			// then stops.
			while (lexer.TokenType!= null)
			{
				fs.WriteLine( lexer.TokenType.ToString() );
				lexer.Advance();
			}
			fs.Close();
		}
		
		
		/// <summary>
		/// Returns the bare name without an extension, so that Check can be called directly on the
		/// result.
		/// </summary>
		public string doTestFile(string filename,Encoding encoding)
		{
			WriteOutput(filename+".vb",filename+".tmp",encoding);
			return filename;
		}
		private void Check(string filename)
		{
			base.Check (filename,"Incorrect token number ");
		}
		
		[Test]
		public void test01()
		{
			Check (doTestFile("test01",System.Text.Encoding.Default));
		}
		[Test]
		public void test02()
		{
			Check (doTestFile("test02",System.Text.Encoding.Default));
		}
		[Test]
		public void test03()
		{
			Check (doTestFile("test03",System.Text.Encoding.Default));
		}
		[Test]
		public void test04()
		{
			Check (doTestFile("test04",System.Text.Encoding.Default));
		}
		[Test]
		public void test05()
		{
			Check (doTestFile("test05",System.Text.Encoding.Default));
		}

		[Test]
		public void test06()
		{
			Check (doTestFile("test06",System.Text.Encoding.Default));
		}
		
		[Test]
		public void testDate()
		{
			Check (doTestFile("testDate",System.Text.Encoding.Default));
		}
		
		[Test]
		public void testExcl()
		{
			Check (doTestFile("testExcl",System.Text.Encoding.Default));
		}
	}
}
