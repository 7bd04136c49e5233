/*
 * Plugs Visual Basic into the language-service framework: Init registers the instance for
 * LanguageType.VBASIC and the .vb extension, and the service then supplies lexers, parsers, token
 * separators, caches and highlighting stages. Text flows from VBLexer through a filtering lexer
 * that drops whitespace, line continuations and comments, then into VBParser. The static
 * WHITESPACE_OR_COMMENT set is shared by that filtering lexer and by FilteredNode, so both hide
 * the same token kinds.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Caches2;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Parsing;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl
{
  [ShellComponentImplementation(ProgramConfigurations.ALL)]
  public class VBLanguageService : LanguageService, IShellComponent
  {
    /// <summary>
    /// Created once per service and returned by CacheProvider on every read, unlike
    /// WordIndexLanguageProvider, which builds a new object each time.
    /// </summary>
    private VBLanguageCacheProvider myLanguageCacheProvider = new VBLanguageCacheProvider();

    #region IShellComponent Members

    public void Init()
    {
      // Registering by language type and binding the extension are separate steps, so the service
      // is reachable both by language and by file extension.
      LanguageServiceManager.Instance.RegisterLanguageService(LanguageType.VBASIC, this);
      LanguageServiceManager.Instance.BindExtension(".vb", this);
    }

    public void Dispose()
    {
    }

    #endregion

    /// <summary>
    /// Sits between VBLexer and the parser; any token type in WHITESPACE_OR_COMMENT is skipped, so
    /// the parser never sees line continuations, REM or comment tokens.
    /// </summary>
    private class VBFilteringLexerWithoutPreprocessor : FilteringLexer
    {
      public VBFilteringLexerWithoutPreprocessor(ILexer lexer) : base(lexer)
      {}

      protected override bool Skip(TokenNodeType tokenType)
      {
        return WHITESPACE_OR_COMMENT[tokenType];
      }
    }


    public override IRawLexer CreateLexer(char[] buffer)
    {
      return new VBLexer(buffer);
    }

    public override ILexer CreateFilteringLexer(ILexer lexer)
    {
      return new VBFilteringLexerWithoutPreprocessor(lexer);
    }

    public override string GetTokenReprByTokenType(TokenNodeType token)
    {
      // IsTrue and IsFalse are answered here; every other token type falls through to the
      // VBLexerGenerated keyword lookup.
      if (token == VBTokenType.ISTRUE_KEYWORD)
        return "IsTrue";

      if (token == VBTokenType.ISFALSE_KEYWORD)
        return "IsFalse";

      return VBLexerGenerated.GetKeywordTextByTokenType(token);
    }

    /// <summary>
    /// Runs before any static member is used, so WHITESPACE_OR_COMMENT is filled before the
    /// filtering lexer or FilteredNode reads it.
    /// </summary>
    static VBLanguageService()
    {
      WHITESPACE_OR_COMMENT = new NodeTypeSet(
        VBTokenType.WHITE_SPACE, 
        VBTokenType.LINE_CONTINUATION, 
        VBTokenType.REM_KEYWORD, 
        VBTokenType.COMMENT
      );
    }

    internal static NodeTypeSet WHITESPACE_OR_COMMENT;

    /// <summary>
    /// Maps a NodeTypePair to whether the two token types stay intact when written side by side;
    /// being static, one table serves every instance and call.
    /// </summary>
    static Hashtable ourTokenAntiGlueingTable = new Hashtable();

    /// <summary>
    /// Relexes the two texts joined with nothing between them; if the lexer yields the same two
    /// token types in order, null comes back, otherwise a new single-space whitespace leaf. If the
    /// joined text lexes as one longer token, the lookahead differs and a space is produced. The
    /// answer is cached by type pair, so it is computed from the first pair of texts seen and
    /// reused for later tokens of those types.
    /// </summary>
    public override ITokenNode GetSeparatorBetween(ITokenNode token1, ITokenNode token2)
    {
      NodeTypePair pair = new NodeTypePair(token1.GetTokenType(), token2.GetTokenType());

      if (!ourTokenAntiGlueingTable.ContainsKey(pair))
      {
        VBLexer lexer = new VBLexer((token1.GetText() + token2.GetText()).ToCharArray());
        ourTokenAntiGlueingTable[pair] = lexer.TokenType == pair.left && LexingService.LookaheadToken(lexer, 1) == pair.right;
      }

      if (!(bool)ourTokenAntiGlueingTable[pair])
        return (ITokenNode)TreeElementFactory.CreateLeafElement(VBTokenType.WHITE_SPACE, new char[] {' '}, 0, 1);
      else
        return null;
    }
    public override IParser CreateParser(ILexer lexer, IProject project)
    {
      return new VBParser(lexer);
    }

    const string MEMBER_DECLARATION_CAPABILITY = "Member Declaration";
    const string STATEMENT_CAPABILITY = "Statement";
    const string EXPRESSION_CAPABILITY = "Expression";

    public override string[] EnumerateParserCapabilities()
    {
      return new string[] { MEMBER_DECLARATION_CAPABILITY, STATEMENT_CAPABILITY, EXPRESSION_CAPABILITY };
    }

    public override ITreeNode ParseUsingCapability(string text, string capability, IProject project)
    {
      switch (capability)
      {
        // Each capability builds a fresh caching lexer over the text and a new parser; the cast to
        // IVBParser reaches the VB-specific entry points.
        case MEMBER_DECLARATION_CAPABILITY: return ((IVBParser)CreateParser(CreateCachingLexer(text.ToCharArray()), project)).ParseMemberDeclaration();
        case STATEMENT_CAPABILITY: return ((IVBParser)CreateParser(CreateCachingLexer(text.ToCharArray()), project)).ParseStatement();
        case EXPRESSION_CAPABILITY: return ((IVBParser)CreateParser(CreateCachingLexer(text.ToCharArray()), project)).ParseExpression();
      }
      return base.ParseUsingCapability(text, capability, project);
    }

    public override string[] GetDefines(IProject project)
    {
      // No conditional compilation symbols are reported, whatever the project.
      return StringUtil.EMPTY_ARRAY;
    }
    /// <summary>
    /// The highlighter runs these on a .vb file: syntax errors and inactive #If branches.
    /// </summary>
    public override JetBrains.MelbeTra.Daemon.IDaemonStage[] DaemonStages
    {
      // Builds a new array holding one GlobalErrorStage on every read.
      get { return new JetBrains.MelbeTra.Daemon.IDaemonStage[] { new JetBrains.MelbeTra.Daemon.Impl.VB.GlobalErrorStage() }; }
    }

    public override LanguageType LanguageType
    {
      get { return LanguageType.VBASIC; }
    }
    public override JetBrains.MelbeTra.Psi.ExtensionsAPI.Caches2.IWordIndexLanguageProvider WordIndexLanguageProvider
    {
      get { return new VBWordIndexLanguageProvider(); }
    }
    public override ILanguageCacheProvider CacheProvider
    {
      get { return myLanguageCacheProvider; }
    }
    public override IValue ToValue(ICompiledElement declaredElement)
    {
      // Only properties convert; any other compiled element, or null, gives null.
      IProperty prop = declaredElement as IProperty;
      if (prop != null)
        return prop;
      return null;
    }
    public override IInvocable ToInvocable(ICompiledElement declaredElement)
    {
      IProperty prop = declaredElement as IProperty;
      // Yields null when the property does not also implement IInvocable.
      if (prop != null)
        return prop as IInvocable;
      return null;
    }

    /// <summary>
    /// Hides whitespace, line-continuation and comment tokens, preprocessor elements and error
    /// elements; every other node is kept.
    /// </summary>
    public override bool FilteredNode(ITreeNode node)
    {
      ITokenNode tokenNode = node as ITokenNode;
      if (tokenNode != null)
        if (WHITESPACE_OR_COMMENT[tokenNode.GetTokenType()])
          return true;

      if (node is VBPreprocessorElementBase || node is IErrorElementNode)
        return true;

      return false;
    }

    internal class VBLanguageCacheProvider : ILanguageCacheProvider, IPartReader
    {
      public JetBrains.MelbeTra.ProjectModel.LanguageType LanguageType
      {
        get
        {
          return LanguageType.VBASIC;
        }
      }

      public void BuildCache(IFile file, ICacheBuilder builder)
      {
        builder.CreateProjectFilePart(new SimpleProjectFilePart(file));
      }

      public void BuildCache(IDummyHolder dummyHolder, ICacheBuilder builder)
      {
      }

      public bool Mergable(TypePart part1, TypePart part2)
      {
        throw new NotImplementedException();
      }

      public bool Replaceable(TypePart newPart, TypePart oldPart)
      {
        throw new NotImplementedException();
      }

      public bool NeedCacheUpdate(IElement elementContainingChanges, PsiChangedElementType type)
      {
        // Returns true for every change, so any edit reports that the cache needs updating.
        return true;
      }

      public ProjectFilePart LoadProjectFilePart(IProjectFile projectFile, IReader reader)
      {
        return new SimpleProjectFilePart(projectFile, reader);
      }

      public Part ReadPart(byte tag, IReader reader)
      {
        throw new NotImplementedException();
      }
    }
  }

  /// <summary>
  /// Identifiers are case-insensitive and start with a letter, underscore or dollar sign, then
  /// continue with those or digits; "_a1" passes both checks while "1a" fails at its first
  /// character.
  /// </summary>
  internal class VBWordIndexLanguageProvider : JetBrains.MelbeTra.Psi.ExtensionsAPI.Caches2.IWordIndexLanguageProvider
  {
    public bool CaseSensitiveIdentifiers
    {
      get { return false; }
    }

    public bool IsIdentifierFirstLetter(char ch)
    {
      return char.IsLetter(ch) || ch == '_' || ch == '$';
    }

    public bool IsIdentifierSecondLetter(char ch)
    {
      return char.IsLetterOrDigit(ch) || ch == '_' || ch == '$';
    }
  }
}
