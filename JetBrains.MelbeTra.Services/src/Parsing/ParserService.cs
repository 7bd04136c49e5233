/*
 * Parses source text into an IFileNode. The language is chosen by the file extension, the text is
 * read in full, and a caching lexer and a parser are obtained from that language's
 * LanguageService, after which the parser builds the tree. ParseFileEx also sets ExpandBlocks from
 * forceFullParse, but only on a CSharpParser, and for other parsers the flag has no effect.
 */
using System.IO;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Parsing
{
	public abstract class ParserService
	{
		private static IParser CreateParser(ILexer lexer, LanguageType type)
		{
			return LanguageService.GetLanguageService(type).CreateParser(lexer);
		}

		public static IFileNode ParseFile( string fileName )
		{
			LanguageType type = LanguageService.GetLanguageTypeByFileExtension(Path.GetExtension(fileName));
			char[] text;
			// StreamReader uses its default decoding here, which is UTF-8 with detection of a
			// byte-order mark.
			using (StreamReader reader = new StreamReader( fileName ))
			{
				text = reader.ReadToEnd().ToCharArray();
			}

			return ParseFile( text, type );
		}
		
		public static IFileNode ParseFile( char[] buffer, LanguageType type )
		{
			ILexer lexer = LanguageService.GetLanguageService(type).CreateCachingLexer(buffer);
		    IParser parser = CreateParser(lexer, type);
		    return parser.ParseFile();
		}

		public static IFileNode ParseFileEx( char[] buffer, LanguageType type, bool forceFullParse )
		{
			ILexer lexer = LanguageService.GetLanguageService(type).CreateCachingLexer(buffer);
			IParser parser = CreateParser(lexer, type);
			if (parser is CSharpParser)
			{
				((CSharpParser) parser).ExpandBlocks = forceFullParse;
			}
			return parser.ParseFile();
		}
	}
}
