/*
 * Shared base for the C# lexer tests, giving the input base names, the output line format, the
 * lexing\csharp data folder and a Check that supplies a fixed failure message.
 */
using NUnit.Framework;

namespace JetBrains.MelbeTra.Lexing.Test
{
	[TestFixture]
	public class LexerTestBase : BaseTest
	{
		protected const string test1dot = "test1";
		protected const string test2dot = "test2";
		protected const string test3dot = "test3";
		protected const string test4dot = "test4";
		protected const string test5dot = "test5";
		protected const string test6dot = "test6";
		protected const string test7dot = "test7";
		protected const string test8dot = "test8";
		protected const string test9dot = "test9";
		protected const string test10dot = "test10";
		protected const string unicodeTest1 = "testUnicode1";
		/// <summary>
		/// Puts a space after each token name in the output.
		/// </summary>
		protected const string format = "{0} ";

		protected override string LocalTestDataPath { get { return "lexing\\csharp"; } }

		public void Check(string filename)
		{
			Check(filename, "Incorrect token number ");
		}
	}
}
