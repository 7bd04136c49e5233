/*
 * Plugs C# into the LanguageService base by handing out the C# lexer and parser and by classifying
 * token types by number. CreateCachingLexer wraps the buffer in a TokenBuffer that is given this
 * service along with the buffer.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;


namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class CSharpLanguageService : LanguageService
	{
        public override CachingLexer CreateCachingLexer(char[] buffer)
        {
            TokenBuffer tokenBuffer = new TokenBuffer(this, buffer);
            return tokenBuffer.CreateLexer();
        }

        public override ILexer CreateLexer(char[] buffer)
        {
            return new CSharpLexer(buffer);
        }

		public override IParser CreateParser(ILexer lexer)
		{
			return new CSharpParser(lexer);
		}

		public override bool SkipToken(short tokenType)
		{
			// Token types 1 through 4 and 137 through 161 are skipped, and every other value is
			// kept.
			return tokenType >= 1 && tokenType <= 4 || tokenType >= 137 && tokenType <= 161;
		}

		public override bool SkipTokenExceptPreprocessor(short tokenType)
		{
			// Differs from SkipToken only in keeping 137 through 161, so just 1 through 4 are
			// skipped here.
			return tokenType >= 1 && tokenType <= 4;
		}

		public override bool OverloadableToken(short tokenType)
		{
			// Eight token types are excluded in all: 1, 97, 98 and 134 here, and 103, 96, 104 and
			// 95 below. Any other value counts as overloadable, including values no token uses.
			if (tokenType == 1 || tokenType == 97 || tokenType == 98 || tokenType == 134) 
			{
				return false;
			}
		
			return (tokenType != 103 &&
				tokenType != 96 &&
				tokenType != 104 &&
				tokenType != 95);
		}

		public override JetBrains.MelbeTra.ProjectModel.LanguageType LanguageType
		{
			get { return JetBrains.MelbeTra.ProjectModel.LanguageType.CSHARP; }
		}
	}
}
