/*
 * Defines a "Macros" language that is C# underneath. Lexer, parser, token and element conversion
 * calls are forwarded to the C# language service, while the language type, cache provider and
 * defines are its own. Init, run as a shell component, fetches the C# service, registers this
 * service under MACROS and binds the .mcr extension to it, which routes macro files here.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using IRawLexer = JetBrains.MelbeTra.Lexing.ILexer;
using IParser = JetBrains.MelbeTra.Parsing.IParser;
using IValue = JetBrains.MelbeTra.Psi.IVariable;

namespace JetBrains.MacrosEditor.Highlighting
{
	/// <summary>
	/// Macros language implementation 
	/// </summary>
	[ShellComponentInterface(ProgramConfigurations.ALL), ShellComponentImplementation]
	public class MacrosLanguageService : LanguageService, IShellComponent
	{
		/// <summary>
		/// This static value is the identity of macro files. It is returned as LanguageType here
		/// and by the cache provider, and compared against project files elsewhere.
		/// </summary>
		public static LanguageType MACROS = new LanguageType("MACROS", "Macros");

		private LanguageService myCSharpLS;
		private MacrosLanguageCacheProvider myProvider = new MacrosLanguageCacheProvider();

		#region Реализация интерфейса LanguageService

		public override LanguageType LanguageType
		{
			get
			{
				return MACROS;
			}
		}

		public override IRawLexer CreateLexer(char[] buffer)
		{
			return CSharpLS.CreateLexer(buffer);
		}

		public override ILexer CreateFilteringLexer(ILexer lexer)
		{
			return CSharpLS.CreateFilteringLexer(lexer);
		}

        public override string GetTokenReprByTokenType(TokenNodeType token)
		{
			return CSharpLS.GetTokenReprByTokenType(token);
		}

		public override ITokenNode GetSeparatorBetween(ITokenNode token1, ITokenNode token2)
		{
			return CSharpLS.GetSeparatorBetween(token1, token2);
		}

		public override IParser CreateParser(ILexer lexer, IProject project)
		{
			return CSharpLS.CreateParser(lexer, project);
		}

		public override bool FilteredNode(ITreeNode node)
		{
			return CSharpLS.FilteredNode(node);
		}

		public override JetBrains.MelbeTra.Psi.ExtensionsAPI.Caches2.IWordIndexLanguageProvider WordIndexLanguageProvider
		{
			get
			{			
				return CSharpLS.WordIndexLanguageProvider;
			}
		}

		/// <summary>
		/// Unlike most other members, the cache provider is not taken from C#, so macro files are
		/// cached by MacrosLanguageCacheProvider rather than as C# files.
		/// </summary>
		public override JetBrains.MelbeTra.Psi.ExtensionsAPI.Caches2.ILanguageCacheProvider CacheProvider
		{
			get
			{
				return this.myProvider;
			}
		}
		
		public override IValue ToValue(ICompiledElement declaredElement)
		{
			return CSharpLS.ToValue(declaredElement);
		}

		/// <summary>
		/// Looks up the C# service on first use if the field is still null, so forwarding also
		/// works for calls made before Init has filled the field.
		/// </summary>
		private LanguageService CSharpLS
		{
			get
			{
				if (this.myCSharpLS == null)
				{
					this.myCSharpLS = LanguageServiceManager.Instance.GetLanguageService(LanguageType.CSHARP);
				}
				return this.myCSharpLS;
			}
		}

		public override IInvocable ToInvocable(ICompiledElement declaredElement)
		{
			return CSharpLS.ToInvocable(declaredElement);
		}
        
		/// <summary>
		/// No conditional-compilation symbols are returned, whatever the project passed in.
		/// </summary>
		public override string[] GetDefines(IProject project)
		{
			return StringUtil.EMPTY_ARRAY;
		}

		#endregion

		#region IShellComponent implementation

		  /// <summary>
		  /// After this runs, files with the .mcr extension are bound to this language service
		  /// under the MACROS type.
		  /// </summary>
		  public void Init() {
			this.myCSharpLS = LanguageServiceManager.Instance.GetLanguageService(LanguageType.CSHARP);
			LanguageServiceManager.Instance.RegisterLanguageService(MACROS, this);
			LanguageServiceManager.Instance.BindExtension(".mcr", this);
		}

		public void Dispose() {
		}

		#endregion
	}
}
