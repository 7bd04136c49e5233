using System.Drawing;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Lexing;

namespace JetBrains.MelbeTra.Daemon.Impl.VB
{
	/// <summary>
	/// Only created in the add-in and test configurations: registers the VB syntax highlighting
	/// for the solution's text controls of .vb files.
	/// </summary>
	[SolutionComponentImplementation(ProgramConfigurations.VS_ADDIN | ProgramConfigurations.TEST)]
	public class VBStageResistrar : ISolutionComponent
	{
		private readonly ISolution mySolution;

		public VBStageResistrar(ISolution solution)
		{
			mySolution = solution;
		}

		public void AfterSolutionOpened() {}

		public void BeforeSolutionClosed() {}

		public void Init()
		{
			SyntaxHighlightingProvider highlightingProvider = SyntaxHighlightingProvider.GetInstance(mySolution);
			if (highlightingProvider != null)
				highlightingProvider.RegisterHighlighter(LanguageType.VBASIC, new VBSyntaxHighlighting(mySolution));
		}

		public void Dispose() {}
	}

	/// <summary>
	/// Syntax highlighting of a solution's text controls.
	/// </summary>
	public abstract class SyntaxHighlightingBase : ISyntaxHighlighting
	{
		private readonly ISolution mySolution;

		protected SyntaxHighlightingBase(ISolution solution)
		{
			mySolution = solution;
		}

		public ISolution Solution
		{
			get { return mySolution; }
		}

		/// <summary>
		/// A change may join or split tokens up to the end: the rest of the document is painted
		/// again.
		/// </summary>
		public virtual TextRange OnDocumentChange(ITextControl textControl, DocumentChangeEventArgs args)
		{
			return new TextRange(0, textControl.Document.GetTextLength());
		}

		public abstract TextRange GetAttributesForOffset(ITextControl textControl, int offset, out HighlighterAttributes attributes);
	}

	/// <summary>
	/// The tokens of a text control's document, lexed again when the document changes.
	/// </summary>
	public class CachingLexerService
	{
		private static readonly CachingLexerService ourInstance = new CachingLexerService();
		private readonly System.Collections.Hashtable myLexers = new System.Collections.Hashtable();
		private readonly System.Collections.Hashtable myStamps = new System.Collections.Hashtable();

		public static CachingLexerService GetInstance(ISolution solution)
		{
			return ourInstance;
		}

		public CachingLexer GetCachingLexer(ITextControl textControl)
		{
			lock (myLexers)
			{
				IDocument document = textControl.Document;
				CachingLexer lexer = (CachingLexer) myLexers[document];
				if (lexer == null || !myStamps[document].Equals(document.LastModificationStamp))
				{
					myLexers[document] = lexer = LanguageServiceManager.Instance.GetLanguageService(LanguageType.VBASIC).CreateCachingLexer(document.GetChars());
					myStamps[document] = document.LastModificationStamp;
				}
				return lexer;
			}
		}
	}

	/// <summary>
	/// Keywords, the two-word End tokens among them, in blue; comments in green.
	/// </summary>
	internal class VBSyntaxHighlighting : SyntaxHighlightingBase
	{
		private static readonly HighlighterAttributes ourKeywordAttribute = new HighlighterAttributes(Color.Blue);
		private static readonly HighlighterAttributes ourCommentAttribute = new HighlighterAttributes(Color.Green);

		public VBSyntaxHighlighting(ISolution solution)
			: base(solution)
		{}

		/// <summary>
		/// The range of the token at offset, its last character included, and its attributes:
		/// null for tokens drawn plain.
		/// </summary>
		public override TextRange GetAttributesForOffset(ITextControl textControl, int offset, out HighlighterAttributes attributes)
		{
			CachingLexer lexer = CachingLexerService.GetInstance(Solution).GetCachingLexer(textControl);
			if (lexer.FindTokenAt(offset))
			{
				TokenNodeType tokenType = lexer.TokenType;
				if (VBTokenType.KEYWORDS[tokenType] || VBTokenType.COMPOUND_END_TOKEN[tokenType])
					attributes = ourKeywordAttribute;
				else if (tokenType == VBTokenType.COMMENT)
					attributes = ourCommentAttribute;
				else
					attributes = null;
				return new TextRange(lexer.TokenStart, lexer.TokenEnd - 1);
			}
			attributes = null;
			return new TextRange(offset, offset);
		}
	}
}
