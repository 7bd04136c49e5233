using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Daemon.Impl.VB
{
	/// <summary>
	/// Only created in the add-in and test configurations.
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
			// With no highlighting provider for the solution, VB keyword highlighting is not
			// registered.
			SyntaxHighlightingProvider localInstance = SyntaxHighlightingProvider.GetInstance(mySolution);
			if (localInstance != null)
				localInstance.RegisterHighlighter(LanguageType.VBASIC, new VBSyntaxHighlighting(mySolution));
		}

		public void Dispose() {}
	}

	internal class VBSyntaxHighlighting : SyntaxHighlightingBase
	{
		private static readonly HighlighterAttributes ourKeywordAttribute =
			new HighlighterAttributes(System.Drawing.FontStyle.Bold);

		public VBSyntaxHighlighting(ISolution solution)
			: base(solution)
		{}

		/// <summary>
		/// Returns the range of the token at offset: bold for keywords and compound End tokens,
		/// undefined for all other tokens.
		/// </summary>
		public override TextRange GetAttributesForOffset(ITextControl textControl, int offset,
			out HighlighterAttributes attributes)
		{
			var lexer = CachingLexerService.GetInstance(Solution).GetCachingLexer(textControl);
			if (lexer.FindTokenAt(offset))
			{
				TokenNodeType tokenType = lexer.TokenType;
				if (VBTokenType.KEYWORDS[tokenType] || VBTokenType.COMPOUND_END_TOKEN[tokenType])
					attributes = ourKeywordAttribute;
				else
					attributes = HighlighterAttributes.UNDEFINED;

				return new TextRange(lexer.TokenStart, lexer.TokenEnd);
			}
			else
			{
				// Any offset should fall inside some token; if none is found it asserts and
				// returns an invalid range with undefined attributes.
				Logger.Assert(false);
				attributes = HighlighterAttributes.UNDEFINED;
				return TextRange.InvalidRange;
			}
		}
	}
}
