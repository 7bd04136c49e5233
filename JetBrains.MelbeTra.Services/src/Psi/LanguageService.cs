using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;

using JetBrains.MelbeTra.ProjectModel;

using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Maps languages and file extensions to the lexer, parser and token rules for that language.
	/// </summary>
	public abstract class LanguageService : ILexerFactory
	{
		/// <summary>
		/// Extension lookup ignores case, so ".CS" and ".cs" find the same service.
		/// </summary>
		private static System.Collections.Hashtable languageExtensions; // langExtension -> LanguageService
		private static LanguageService csharp = new CSharpLanguageService();
		/// <summary>
		/// Returned for every language other than C#, so callers get null for those.
		/// </summary>
		private static LanguageService none = null;

        public abstract Lexing.ILexer CreateLexer(char[] buffer);
		public virtual CachingLexer CreateCachingLexer(char[] buffer)
		{
			return new TokenBuffer(this, buffer).CreateLexer();
		}
		public virtual IParser CreateParser(ILexer lexer)
		{
			return CreateParser(lexer, null);
		}
		public abstract JetBrains.MelbeTra.ProjectModel.LanguageType LanguageType { get; }

		public virtual bool SkipToken(short token)
		{
			return false;
		}
		public virtual bool SkipTokenExceptPreprocessor(short token)
		{
			return false;
		}
		public virtual bool OverloadableToken(short token)
		{
			return false;
		}

		// The members of the languages that register themselves with LanguageServiceManager.
		public virtual IParser CreateParser(ILexer lexer, IProject project)
		{
			return CreateParser(lexer);
		}
		/// <summary>
		/// The lexer the parser reads: without the tokens SkipToken names.
		/// </summary>
		public virtual ILexer CreateFilteringLexer(ILexer lexer)
		{
			return new FilteringLexer(lexer, new TokenFilter(SkipToken));
		}
		public virtual string GetTokenReprByTokenType(TokenNodeType token)
		{
			return LexingService.GetKeywordTextByTokenType(token);
		}
		/// <summary>
		/// The token to put between two tokens that would run together, or null.
		/// </summary>
		public virtual ITokenNode GetSeparatorBetween(ITokenNode token1, ITokenNode token2)
		{
			return null;
		}
		public virtual string[] EnumerateParserCapabilities()
		{
			return new string[0];
		}
		/// <summary>
		/// A null capability parses the text as a whole file; the others are the language's own.
		/// </summary>
		public virtual ITreeNode ParseUsingCapability(string text, string capability, IProject project)
		{
			return capability == null ? ParserService.ParseFile(text.ToCharArray(), LanguageType) : null;
		}
		public virtual string[] GetDefines(IProject project)
		{
			return new string[0];
		}
		/// <summary>
		/// Whether tree walks pass over the node (whitespace, comments, ...).
		/// </summary>
		public virtual bool FilteredNode(ITreeNode node)
		{
			ITokenNode token = node as ITokenNode;
			return token != null && SkipToken(token.GetTokenType());
		}

		public virtual ExtensionsAPI.Caches2.IWordIndexLanguageProvider WordIndexLanguageProvider
		{
			get { return null; }
		}
		public virtual ExtensionsAPI.Caches2.ILanguageCacheProvider CacheProvider
		{
			get { return null; }
		}
		/// <summary>
		/// The compiled element seen as a variable, or as an invocable, of this language; null when
		/// it is none.
		/// </summary>
		public virtual IVariable ToValue(ICompiledElement declaredElement)
		{
			return declaredElement as IVariable;
		}
		public virtual IInvocable ToInvocable(ICompiledElement declaredElement)
		{
			return declaredElement as IInvocable;
		}

		/// <summary>
		/// The daemon stages the highlighter runs on a file of this language instead of the C#
		/// ones; null for C#.
		/// </summary>
		public virtual Daemon.IDaemonStage[] DaemonStages
		{
			get { return null; }
		}

		/// <summary>
		/// The services registered by LanguageServiceManager, by language.
		/// </summary>
		internal static readonly Hashtable ourRegisteredServices = new Hashtable();

		internal static void BindExtension(string extension, LanguageService service)
		{
			lock (languageExtensions)
				languageExtensions[extension] = service;
		}

		protected LanguageService()
		{}

		static LanguageService()
		{
			languageExtensions = new System.Collections.Hashtable(
				new CaseInsensitiveHashCodeProvider(),
				new CaseInsensitiveComparer());

			languageExtensions.Add(".cs", csharp);
		}

		//
		// Compiler helpers...
		//
		public static LanguageService GetLanguageService(LanguageType type)
		{
			if (type == LanguageType.CSHARP)
				return csharp;
			LanguageService registered = (LanguageService) ourRegisteredServices[type];
			return registered != null ? registered : none;
		}

		/// <summary>
		/// An unregistered extension, including one passed without its dot, returns UNKNOWN.
		/// </summary>
		public static LanguageType GetLanguageTypeByFileExtension(string extension)
		{
			LanguageService languageService = (LanguageService) languageExtensions[extension];
			if (languageService != null)
			{
				return languageService.LanguageType;
			}
			else
				return LanguageType.UNKNOWN;
		}
	}
}
