using System.Collections;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.VB.Lexing
{
	/// <summary>
	/// The VB lexer the language service hands out: it starts on the whole buffer.
	/// </summary>
	public class VBLexer : VBLexerGenerated
	{
		public VBLexer(char[] buffer) : base(buffer)
		{
		}
	}

	/// <summary>
	/// Keywords by their text, whatever its case, as VB reads them.
	/// </summary>
	public class CaseInsensitiveKeywordCollection
	{
		private readonly Hashtable myKeywords = new Hashtable();

		public void Add(string text, TokenNodeType type)
		{
			myKeywords[text.ToLowerInvariant()] = type;
		}

		public TokenNodeType this[string text]
		{
			get { return (TokenNodeType) myKeywords[text.ToLowerInvariant()]; }
		}

		/// <summary>
		/// The keyword of buffer[start..end), or null.
		/// </summary>
		public TokenNodeType this[char[] buffer, int start, int end]
		{
			get { return this[new string(buffer, start, end - start)]; }
		}
	}
}
