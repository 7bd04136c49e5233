/*
 * Times incremental relexing. For every project file, three times over, a space is inserted into a
 * copy of the text every 1000 characters and the C# token buffer is rescanned over that spot,
 * after which a caching lexer walks all tokens. It reuses LexerTest's visitor and replaces only
 * TestFile.
 */
using System;

using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
	public class CachingLexerTest : LexerTest
	{
		protected override void Run(IProject testProject)
		{
			this.Ticks = 0;

			testProject.Accept(new Visitor(this));
		}

        #region Nested types

		private class Visitor : LexerTest.Visitor
		{
			/// <summary>
			/// The 3 is the number of times each file's text is passed to TestFile.
			/// </summary>
			public Visitor(CachingLexerTest owner) : base(owner, 3)
			{}

			protected override int TestFile(char[] buffer)
			{
				int ticks = 0;
				TokenBuffer tokenBuffer = new TokenBuffer(
					LanguageServiceManager.Instance.GetLanguageService(LanguageType.CSHARP),
					buffer);

				int offset = 0;
				ArrayBuffer insertBuffer = new ArrayBuffer(buffer);

				// Offsets step by 1000 while below the original length; a 2500-character file gets
				// rescans at 0, 1000 and 2000.
				while (offset < buffer.Length)
				{
					insertBuffer.Replace(offset, 0, " ");
					int start = Environment.TickCount;

					// The empty range at offset is replaced by the one-character range holding the
					// inserted space.
					tokenBuffer.ReScan(
						new TextRange(offset),
						new BufferRange(insertBuffer, new TextRange(offset, offset + 1)));

					CachingLexer lexer = tokenBuffer.CreateLexer();

					while (lexer.TokenType != null)
					{
						int i = lexer.TokenStart;
						int j = lexer.TokenStart;

						lexer.Advance();
					}

					ticks += Environment.TickCount - start;

					offset += 1000;
				}

				return ticks;
			}
		}

        #endregion
    }
}
