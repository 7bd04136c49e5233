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
		public abstract CachingLexer CreateCachingLexer(char[] buffer);
		public abstract IParser CreateParser(ILexer lexer);

		/// <summary>
		/// A parser for a file of the project; the C# parser needs nothing of the project.
		/// </summary>
		public virtual IParser CreateParser(ILexer lexer, IProject project)
		{
			return CreateParser(lexer);
		}
		public abstract JetBrains.MelbeTra.ProjectModel.LanguageType LanguageType { get; }

		public abstract bool SkipToken(short token);
		public abstract bool SkipTokenExceptPreprocessor(short token);
		public abstract bool OverloadableToken(short token);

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
			switch(type)
			{
				case LanguageType.CSHARP:
					return csharp;
				default:
					return none;
			}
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
