/*
 * Suggests the C# keywords that can stand at a tree node by test-parsing each one. Suggest calls
 * FindContext, which walks up from the node to pick the stretch of source before it and whether to
 * parse that as a statement, a type member or a file. A CompletionContext copies that text, puts
 * an opening fragment in front of it and lexes it once. FindSuitableKeywords then tries each
 * keyword token from ABSTRACT_KEYWORD to WHILE_KEYWORD, filtering by length and SemanticFilter,
 * and reparses with the keyword handed to the context's lexer. It keeps the keywords that cause no
 * error at their own position, and FindTailDecorator picks what is inserted after each one.
 */
using System;
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using ExpectedTypes = JetBrains.MelbeTra.Psi.ExpectedTypes;
using CSharpParserConstants = JetBrains.MelbeTra.Lexing.CSharpTokenType;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions {
  public abstract partial class KeywordCompletionUtil {
    private static readonly LanguageType ourLanguageType = LanguageType.CSHARP;
    private const short ourFirstKeyword = CSharpParserConstants.ABSTRACT_KEYWORD;
    private const short ourLastKeyword = CSharpParserConstants.WHILE_KEYWORD;
    /// <summary>
    /// Indexed by token minus ourFirstKeyword, so every token value between the two bounds has a
    /// slot. The length is last minus first plus one, so both bounds are included.
    /// </summary>
    private static string[] ourKeywords;
    
    static KeywordCompletionUtil() {
      ourKeywords = new string[ourLastKeyword - ourFirstKeyword + 1];
      for(short token=ourFirstKeyword; token <= ourLastKeyword; ++token) {
        ourKeywords[token - ourFirstKeyword] = LexingService.GetKeywordTextByTokenType(token);
      }
    }
    
    public static string[] GetTypeKeywords() {
      ArrayList list = new ArrayList();
      // token advances together with the foreach, so it always holds the token value of the
      // keyword at the same index. The result keeps token order.
      int token = ourFirstKeyword;
      foreach(string keyword in ourKeywords) {
        switch(token) {
          case CSharpParserConstants.BOOL_KEYWORD:
          case CSharpParserConstants.BYTE_KEYWORD:
          case CSharpParserConstants.CHAR_KEYWORD:
          case CSharpParserConstants.DECIMAL_KEYWORD:
          case CSharpParserConstants.DOUBLE_KEYWORD:
          case CSharpParserConstants.FIXED_KEYWORD:
          case CSharpParserConstants.FLOAT_KEYWORD:
          case CSharpParserConstants.INT_KEYWORD:
          case CSharpParserConstants.LONG_KEYWORD:
          case CSharpParserConstants.OBJECT_KEYWORD:
          case CSharpParserConstants.SBYTE_KEYWORD:
          case CSharpParserConstants.SHORT_KEYWORD:
          case CSharpParserConstants.STRING_KEYWORD:
          case CSharpParserConstants.UINT_KEYWORD:
          case CSharpParserConstants.ULONG_KEYWORD:
          case CSharpParserConstants.USHORT_KEYWORD:
          case CSharpParserConstants.VOID_KEYWORD:
            list.Add(keyword);
            break;
          default:
            break;
        }
        ++token;
      }
      return (string[])list.ToArray(typeof(string));
    }

    private enum ContextType {
      Statement,
      TypeMemeber,
      File
    };

    /// <summary>
    /// A statement with an error, or a try or if statement, is copied into the parsed text.
    /// Keywords that continue it, such as catch after try or else after if, then parse as part of
    /// that statement.
    /// </summary>
    private static bool IncludeStatementInContext(IStatementNode node) {
      return HasErrorElement(node) || (node is ITryStatementNode) || (node is IIfStatementNode);
    }

    /// <summary>
    /// Variable declarations are excluded even when they also match one of the declaration node
    /// types.
    /// </summary>
    private static bool IsTypeMemberDeclarationNode(ITreeNode node) {
      return ((node is ITypeMemberDeclarationNode) ||
        (node is ITypeDeclarationNode) ||
        (node is IMultipleConstantDeclarationNode) ||
        (node is IMultipleEventDeclarationNode) ||
        (node is IMultipleFieldDeclarationNode)) && !(node is IVariableDeclarationNode);
    }

    /// <summary>
    /// Find suitable parse context in corresponding to origin node position
    /// </summary>
    /// <param name="origin">parse origin node</param>
    /// <returns>parse context</returns>
    private static CompletionContext FindContext(ITreeNode origin) {
      // Step 1. Find parse node context
      // Goto switch statement
      IElement element = origin.ToElement();
      // An enclosing switch statement takes precedence over every other context. Its text up to
      // the origin is parsed as a statement.
      IElement elem = element.GetContainingElement(typeof(ISwitchStatement), false);
      if (elem != null)
        return new CompletionContext(elem.ToTreeNode(), origin, ContextType.Statement);

      // Climbing from origin, the first block, type or member declaration, using directive,
      // namespace declaration or file node becomes the context, starting at that node's own text.
      // Any other node is checked against its earlier siblings instead.
      for(ITreeNode node = origin; node != null; node = node.Parent) {
        // Goto block
        if (node is IBlockNode)
          return new CompletionContext(node, origin, ContextType.Statement);

        // Goto type member declarations
        if (IsTypeMemberDeclarationNode(node))
          return new CompletionContext(node, origin, ContextType.TypeMemeber);

        // Check for using directive 
        if (node is IUsingDirectiveNode)
          return new CompletionContext(node, origin, ContextType.File);

        if ((node is ITypeDeclarationNode) ||
            (node is INamespaceDeclarationNode) ||
            (node is IFileNode))
          return new CompletionContext(node, origin, ContextType.File);

        // An error node on the climb, or one met among the earlier siblings, marks the next
        // statement or declaration found as faulty. The context then starts one sibling further
        // back.
        bool priorErrorFound = (node is IErrorElementNode);

        // Siblings are scanned from the nearest one backwards. The first statement, declaration or
        // using directive decides the context, and if there is none the climb continues with the
        // parent.
        for(ITreeNode child = node.PrevSibling; child != null; child = child.PrevSibling) {
          if (child is IStatementNode) {
            if (priorErrorFound || IncludeStatementInContext((IStatementNode) child)) {
              // Worked case: with siblings S1, S2 and then node, where S2 is an if statement, the
              // text from the end of S1 to origin is parsed, so it includes S2. With no S1, the
              // parent's text from its start is used.
              if (child.PrevSibling != null)
                return new CompletionContext(node.Parent, child.PrevSibling, origin, ContextType.Statement);
              return new CompletionContext(node.Parent, origin, ContextType.Statement);
            } else {
              // A plain earlier statement is left out, and the text runs from its end to origin.
              return new CompletionContext(node.Parent, child, origin, ContextType.Statement);
            }
          } else if (IsTypeMemberDeclarationNode(child)) {
            if (priorErrorFound || HasErrorElement(child)) {
              if (child.PrevSibling != null)
                return new CompletionContext(node.Parent, child.PrevSibling, origin, ContextType.TypeMemeber);
              return new CompletionContext(node.Parent, origin, ContextType.TypeMemeber);            
            } else if (child.ToElement().GetContainingTypeDeclaration() == null) {
              return new CompletionContext(node.Parent, "class A{}", child, origin, ContextType.File);
            } else {
              return new CompletionContext(node.Parent, child, origin, ContextType.TypeMemeber);
            }
          } else if ((child is ITypeDeclarationNode) ||
                     (child is INamespaceDeclarationNode)) {
            if (priorErrorFound || HasErrorElement(child)) {
              if (child.PrevSibling != null)
                return new CompletionContext(node.Parent, child.PrevSibling, origin, ContextType.File);
              return new CompletionContext(node.Parent, origin, ContextType.File);
            } else {
              return new CompletionContext(node.Parent, "class A{}", child, origin, ContextType.File);
            }
          } else if (child is IUsingDirectiveNode) {
            return new CompletionContext(node.Parent, child, origin, ContextType.File);
          } else if (child is IErrorElementNode) {
            priorErrorFound = true;
          }
        }
      }
      // null here makes Suggest return null.
      return null;
    }

    /// <summary>
    /// Find last error node in node stopping at stopper node
    /// </summary>
    private static IErrorElementNode FindLastErrorIn(ITreeNode root, ITreeNode stopper) {
      // The walk records each error node in pre-order up to and including the stopper. The result
      // is the last error reached, which can be an ancestor of the stopper, or null if there is
      // none.
      ErrorNodeFinder finder = new ErrorNodeFinder(stopper);
      finder.FindLastError(root);
      return finder.myError;
    }

    /// <summary>
    /// Check if tree has error element
    /// </summary>
    private static bool HasErrorElement(ITreeNode root) {
      // No stopper is needed here, because FindFirstError returns at the first error it finds.
      ErrorNodeFinder finder = new ErrorNodeFinder(null);
      finder.FindFirstError(root);
      return finder.myError != null;
    }

    /// <summary>
    /// True only if element itself, when it is a block, or one of its containing blocks is the
    /// block of the enclosing switch statement. Being inside the switch but outside its block does
    /// not count.
    /// </summary>
    private static bool IsInSwitchBlock(IElement element) {
      IElement switchStatement = element.GetContainingElement(typeof(ISwitchStatement), false);
      if (switchStatement != null) {
        while (element != null) {
          if (element is IBlock && SwitchStatementNavigator.GetByBlock((IBlock)element) == switchStatement) {
            return true;
          }
          element = element.GetContainingElement(typeof(IBlock), false);
        }
      }
      return false;
    }
    
    /// <summary>
    /// Rejects keywords that cannot be valid where element sits. Any keyword not listed always
    /// passes.
    /// </summary>
    private static bool SemanticFilter(IElement element, ITypeDeclaration containingType, short keyword) {
      switch(keyword) {
        case CSharpParserConstants.BREAK_KEYWORD:
          // break passes inside any for, foreach, while or do statement, and otherwise only inside
          // a switch block. continue needs one of those loops.
          if (element.GetContainingElement(typeof(IForStatement), false) != null ||
            element.GetContainingElement(typeof(IForeachStatement), false) != null ||
            element.GetContainingElement(typeof(IWhileStatement), false) != null ||
            element.GetContainingElement(typeof(IDoStatement), false) != null)
            return true;
          return IsInSwitchBlock(element);
        case CSharpParserConstants.CASE_KEYWORD:
        case CSharpParserConstants.DEFAULT_KEYWORD:
          return IsInSwitchBlock(element);
        case CSharpParserConstants.CONTINUE_KEYWORD:
          return element.GetContainingElement(typeof(IForStatement), false) != null ||
            element.GetContainingElement(typeof(IForeachStatement), false) != null ||
            element.GetContainingElement(typeof(IWhileStatement), false) != null ||
            element.GetContainingElement(typeof(IDoStatement), false) != null;
        case CSharpParserConstants.BASE_KEYWORD:
        case CSharpParserConstants.THIS_KEYWORD: {
          // this and base pass when a non-static constructor declaration is found among the
          // earlier siblings of the element's node. Otherwise the code looks for a containing
          // function, then a property, then an indexer declaration, and the first one found must
          // not be static.
          ITreeNode node = element.ToTreeNode();
          while (node != null && !(node is IConstructorDeclarationNode))
            node = node.PrevSibling;
          if (node != null && !((IConstructorDeclaration)node.ToElement()).IsStatic) 
            return true;
          // Check for static method, property or indexer
          IElement containingElement = element.GetContainingElement(typeof(IFunctionDeclaration), false);
          if (containingElement == null)
            containingElement = element.GetContainingElement(typeof(IPropertyDeclaration), false);
          if (containingElement == null)
            containingElement = element.GetContainingElement(typeof(IIndexerDeclaration), false);
          if (containingElement != null && containingElement is IModifiersOwnerDeclaration) {
            return !((IModifiersOwnerDeclaration)containingElement).IsStatic;
          }
          return false;
        }
        case CSharpParserConstants.PUBLIC_KEYWORD:
        case CSharpParserConstants.INTERNAL_KEYWORD:
          // public and internal are refused only inside an interface. protected and private also
          // need a containing type.
          if (containingType != null && (containingType is IInterfaceDeclaration)) {
            return false;
          }
          return true;
        case CSharpParserConstants.PROTECTED_KEYWORD:
        case CSharpParserConstants.PRIVATE_KEYWORD:
          if (containingType == null || (containingType is IInterfaceDeclaration)) {
            return false;
          }
          return true;
        // abstract, override and virtual need a class declaration. The modifiers handled below
        // accept any containing type.
        case CSharpParserConstants.ABSTRACT_KEYWORD:
        case CSharpParserConstants.OVERRIDE_KEYWORD:
        case CSharpParserConstants.VIRTUAL_KEYWORD:
          return containingType is IClassDeclaration;
        case CSharpParserConstants.EXTERN_KEYWORD:
        case CSharpParserConstants.NEW_KEYWORD:
        case CSharpParserConstants.READONLY_KEYWORD:
        case CSharpParserConstants.STATIC_KEYWORD:
        case CSharpParserConstants.VOLATILE_KEYWORD:
          return containingType != null;
        default:
          return true;
      }
    }
    
    /// <summary>
    /// Chooses what completion appends after the keyword. Any keyword not listed gets a space.
    /// </summary>
    private static ExpectedTypes.TailType FindTailDecorator(ITreeNode node, short token) {
      IElement element = node.ToElement();

      switch(token) {
        case CSharpParserConstants.BREAK_KEYWORD:
        case CSharpParserConstants.CONTINUE_KEYWORD:
          return ExpectedTypes.TailType.Semicolon;
        case CSharpParserConstants.DEFAULT_KEYWORD:
          return ExpectedTypes.TailType.Colon;

        case CSharpParserConstants.BOOL_KEYWORD:
        case CSharpParserConstants.BYTE_KEYWORD:
        case CSharpParserConstants.CHAR_KEYWORD:
        case CSharpParserConstants.DECIMAL_KEYWORD:
        case CSharpParserConstants.DOUBLE_KEYWORD:
        case CSharpParserConstants.FIXED_KEYWORD:
        case CSharpParserConstants.FLOAT_KEYWORD:
        case CSharpParserConstants.INT_KEYWORD:
        case CSharpParserConstants.LONG_KEYWORD:
        case CSharpParserConstants.OBJECT_KEYWORD:
        case CSharpParserConstants.SBYTE_KEYWORD:
        case CSharpParserConstants.SHORT_KEYWORD:
        case CSharpParserConstants.STRING_KEYWORD:
        case CSharpParserConstants.UINT_KEYWORD:
        case CSharpParserConstants.ULONG_KEYWORD:
        case CSharpParserConstants.USHORT_KEYWORD:
        case CSharpParserConstants.VOID_KEYWORD:
          // Inside an expression, a type keyword gets nothing appended. Elsewhere a space
          // separates it from what follows.
          if (element.GetContainingElement(typeof(IExpression), true) != null) {
            return ExpectedTypes.TailType.None;
          } else {
            return ExpectedTypes.TailType.Space;
          }

        // Keywords demandig parentheses
        case CSharpParserConstants.CATCH_KEYWORD:
        case CSharpParserConstants.FOR_KEYWORD:
        case CSharpParserConstants.FOREACH_KEYWORD:
        case CSharpParserConstants.IF_KEYWORD:
        case CSharpParserConstants.LOCK_KEYWORD:
        case CSharpParserConstants.SIZEOF_KEYWORD:
        case CSharpParserConstants.SWITCH_KEYWORD:
        case CSharpParserConstants.TYPEOF_KEYWORD:
        case CSharpParserConstants.WHILE_KEYWORD:
          return ExpectedTypes.TailType.ParenthesesAndLeaveCaretWithin;

        case CSharpParserConstants.USING_KEYWORD:
          // Inside a function or an accessor, using gets parentheses with the caret inside them.
          // Otherwise it gets a space.
          if (element.GetContainingElement(typeof(IFunctionDeclaration), false) != null ||
              element.GetContainingElement(typeof(IAccessorDeclaration), false) != null)
            return ExpectedTypes.TailType.ParenthesesAndLeaveCaretWithin;
          else
            return ExpectedTypes.TailType.Space;

        case CSharpParserConstants.RETURN_KEYWORD:
          // Check if "return" in non-getter accessor
          IAccessorDeclaration accessorDeclaration = (IAccessorDeclaration)element.GetContainingElement(typeof(IAccessorDeclaration), false);
          if (accessorDeclaration != null &&
              ((IAccessor)accessorDeclaration.DeclaredElement).Kind != AccessorKind.GETTER) {
            return ExpectedTypes.TailType.Semicolon;
          }
          IMethodDeclaration methodDeclaration = node.ToElement().GetContainingTypeMemberDeclaration() as IMethodDeclaration;
          if (methodDeclaration != null) {
            IInvocable method = methodDeclaration.DeclaredElement as IInvocable;
            if (method.ReturnType == Predefined.GetInstance(node.ToElement().GetManager().Solution).Type.Void) {
              return ExpectedTypes.TailType.Semicolon;
            }
          }
          return ExpectedTypes.TailType.Space;

        case CSharpParserConstants.FALSE_KEYWORD:
        case CSharpParserConstants.TRUE_KEYWORD:
          return ExpectedTypes.TailType.None;

        case CSharpParserConstants.NULL_KEYWORD:
          return ExpectedTypes.TailType.None;

        // Constructor..
        case CSharpParserConstants.BASE_KEYWORD:
        case CSharpParserConstants.THIS_KEYWORD:
          // Uses the same constructor search as SemanticFilter. A preceding non-static constructor
          // declaration makes this or base get parentheses, and otherwise nothing is appended.
          while (node != null && !(node is IConstructorDeclarationNode))
            node = node.PrevSibling;
          if (node != null && !((IConstructorDeclaration)node.ToElement()).IsStatic)
            return ExpectedTypes.TailType.ParenthesesAndLeaveCaretWithin;

          return ExpectedTypes.TailType.None;
      }
      return ExpectedTypes.TailType.Space;
    }

    /// <summary>
    /// Pairs an accepted keyword's text with the tail to insert after it.
    /// </summary>
    public struct KeywordCompletionResult {
      private string myKeyword;
      private ExpectedTypes.TailType myType;

      public string Keyword { get { return myKeyword; } }
      public ExpectedTypes.TailType Type { get { return myType; } }

      public KeywordCompletionResult(string keyword, ExpectedTypes.TailType type) {
        myKeyword = keyword;
        myType = type;
      }
    }

    /// <summary>
    /// minKeywordLength drops shorter keywords before any parsing. pos is the offset that
    /// KeywordPos reports for the context, and the parse result must have a token there.
    /// </summary>
    private static KeywordCompletionResult[] FindSuitableKeywords (ITreeNode node, CompletionContext context, int minKeywordLength) {
      int pos = context.KeywordPos;
      IElement element = node.ToElement();
      ITypeDeclaration type = element.GetContainingTypeDeclaration();
      ArrayList results = new ArrayList();
      for(short token = ourFirstKeyword; token <= ourLastKeyword; ++token) {
        string keywordText = ourKeywords[token - ourFirstKeyword];
        // Filter too short prefixes
        if (keywordText.Length < minKeywordLength)
          continue;
        // Semantic filter by DeclaredElement
        if (!SemanticFilter(element, type, token))
          continue;
        // Do parse from context
        ITreeNode result = context.Parse(token);
        if(result == null)
          continue;

        ITokenNode token1 = result.FindTokenAt(pos);

        if (token1 == null)
          continue;

        IErrorElementNode error = FindLastErrorIn (result, token1);
        // With pos 12, an error starting at 5 lies in the earlier text, so the keyword is kept. An
        // error starting at 12 or later rejects it.
        if (error == null || error.GetStartOffset() < pos)
          results.Add(new KeywordCompletionResult (keywordText, FindTailDecorator(node, token)));
      }
      return (KeywordCompletionResult[])results.ToArray(typeof(KeywordCompletionResult));
    }

    /// <summary>
    /// Custom lexer implementation optimized for text with no possible errors.
    /// Also stored tokens by 'whitespaceless' enumerator.
    /// </summary>
    private partial class KeywordCompletionLexer : ILexer {
      /// <summary>
      /// Token offsets are positions in myText, which holds only the kept tokens' text, joined
      /// without gaps.
      /// </summary>
      private struct Token {
        public short type;
        public int  start;
        public int  end;

        public Token (short type, int start, int end) {
          this.type = type;
          this.start = start;
          this.end = end;
      }
      }

      /// <summary>
      /// myTokens has one slot more than the tokens read from the source lexer. The end of the
      /// stream is decided by myTokenCount, not by the array length.
      /// </summary>
      private Token[] myTokens;
      private string myText;
      private char[] myBuffer;
      private int myTokenCount;
      private int myCurrCachedToken;
      private short myCachedTokenType;
      private int myCachedTokenStart;
      private int myCachedTokenEnd;

      public KeywordCompletionLexer(ILexer lexer) {
        ArrayList tokens = new ArrayList();
        StringBuilder text = new StringBuilder ();

        // This lexer skips filtered tokens (optimized for context without errors)
        LanguageService service = LanguageService.GetLanguageService(LanguageType.CSHARP);
        // If the filter drops the whitespace in { int x, the kept tokens {, int and x get the
        // ranges 0-1, 1-4 and 4-5 in the text {intx.
        FilteringLexer cached = new FilteringLexer(lexer, new TokenFilter(service.SkipToken));
        cached.Start();
        short type;
        // Reading stops at the first negative token type, which marks the end of the source
        // lexer's input.
        while ((type = cached.TokenType) >= 0) {
          tokens.Add(new Token (type, text.Length, text.Length + cached.TokenEnd - cached.TokenStart));
          text.Append(LexingService.GetCurrTokenText(cached));
          cached.Advance();
        }
        myTokens = new Token[tokens.Count + 1];
        for(int i = 0; i < tokens.Count; ++i)
          myTokens[i] = (Token) tokens[i];
        myText = text.ToString();
        // The constructor passes token -1 and an empty string to AppendKeyword, then moves to the
        // first token.
        AppendKeyword (-1, "");
        SetCurrToken (0);
      }

      private void SetCurrToken (int tokenNum) {
        myCurrCachedToken = tokenNum;
        // Past the last token, type, start and end all become -1, which ends loops that read while
        // TokenType is at least 0.
        if (myCurrCachedToken >= myTokenCount) {
          myCachedTokenType = -1;
          myCachedTokenStart = myCachedTokenEnd = -1;
          return;
        }
        Token currToken = myTokens[myCurrCachedToken];
        myCachedTokenType = currToken.type;
        myCachedTokenStart = currToken.start;
        myCachedTokenEnd = currToken.end;
      }
      
      public void Start() {
        SetCurrToken (0);
      }

      /// <summary>
      /// Repositioning by offset range is not supported here. Start() and RestoreState are the ways
      /// to move.
      /// </summary>
      public void Start(int startOffset, int endOffset, short state) {
        Logger.Assert (false);
      }

      public void Advance() {
        SetCurrToken(myCurrCachedToken + 1);
      }

      /// <summary>
      /// The saved state is the current token index, boxed. RestoreState unboxes it as an int, so
      /// it accepts only values returned by SaveState.
      /// </summary>
      public object SaveState() {
        return myCurrCachedToken;
      }

      public void RestoreState(object pos) {
        SetCurrToken((int) pos);
      }

      public short LexerState {
      get { return 0; }
    }

      public short TokenType {
      get { return myCachedTokenType; }
    }

      public int TokenStart {
        get { return myCachedTokenStart; }
      }

      public int TokenEnd {
        get { return myCachedTokenEnd; }
      }
      public char[] Buffer {
        get { return myBuffer; }
      }
    }

    /// <summary>
    /// Holds the copied context text with its opening fragment, the lexer and parser built over it,
    /// and which token types occur in it. One instance is parsed again for every candidate keyword.
    /// </summary>
    private class CompletionContext {
      private string text;
      private ContextType contextType;
      private KeywordCompletionLexer myLexer;
      private IParser myParser;
      /// <summary>
      /// Indexed by token type, so every token type in the context text must be below the array
      /// length.
      /// </summary>
      private bool[] tokenPresence = new bool[162];

      private void Prepare () {
        // The opening fragment makes the copied text start inside a block, a class body or a
        // namespace body, matching the parse that Parse runs for each context type.
        switch(contextType) {
          case ContextType.Statement:
            text = "{" + text;
            break;
          case ContextType.TypeMemeber:
            text = "class A{" + text;
            break;
          case ContextType.File:
            text = "namespace N{" + text;
            break;
        }

        LanguageService service = LanguageService.GetLanguageService(LanguageType.CSHARP);
        myLexer = new KeywordCompletionLexer(service.CreateCachingLexer ((text.ToCharArray())));
        // The parser reads from myLexer and is reused for every Parse call.
        myParser = service.CreateParser(myLexer);
        
        // Store tokens presence
        for(int i = 0; i < tokenPresence.Length; ++i)
          tokenPresence[i] = false;
        myLexer.Start();
        while(myLexer.TokenType >= 0) {
          tokenPresence[myLexer.TokenType] = true;
          myLexer.Advance();
        }
      }

      public int KeywordPos { 
        // Reports the length of the lexer's Buffer, which FindSuitableKeywords uses as the
        // keyword's position.
        get { return myLexer.Buffer.Length; }
      }

      
      public CompletionContext (ITreeNode parent, ITreeNode child, ContextType contextType) {
        // The text runs from the parent's start to the child's start. A parent at 100 and a child
        // at 130 give the parent's first 30 characters.
        text = parent.GetText().Substring(0, child.GetStartOffset()-parent.GetStartOffset());
        this.contextType = contextType;
        Prepare();
      }

      public CompletionContext (ITreeNode parent, ITreeNode child1, ITreeNode child2, ContextType contextType) {
        int child1End = child1.GetStartOffset() + child1.GetLength();
        // The text is the gap between child1's end and child2's start. A parent at 100, child1 at
        // 120 with length 10 and child2 at 145 give Substring(30, 15).
        text = parent.GetText().Substring(child1End-parent.GetStartOffset(), child2.GetStartOffset()-child1End);
        this.contextType = contextType;
        Prepare();
      }

      public CompletionContext (ITreeNode parent, string addText, ITreeNode child1, ITreeNode child2, ContextType contextType) {
        int child1End = child1.GetStartOffset() + child1.GetLength();
        // addText goes before the copied gap, and Prepare then puts its fragment in front of both.
        text = addText + parent.GetText().Substring(child1End-parent.GetStartOffset(), child2.GetStartOffset()-child1End);
        this.contextType = contextType;
        Prepare();
      }

      public ITreeNode Parse(short tokenType) {
        // A negative token type parses without handing any keyword to the lexer.
        if(tokenType >= 0) {
          myLexer.AppendKeyword(tokenType, ourKeywords[tokenType-ourFirstKeyword]);
        }
        // Start resets the lexer to the first token, so each parse reads the text from the
        // beginning even though the parser is shared.
        myLexer.Start();
        ITreeNode result = null;

        switch(contextType) {
          case ContextType.File:
            result = myParser.ParseFile();
            break;
          case ContextType.Statement:
            result = (ITreeNode) myParser.ParseStatement();
            break;
          case ContextType.TypeMemeber:
            result = myParser.ParseMemberDeclaration();
            break;
        }
        
        return result;
      }

      public bool HasToken (short token) {
        return tokenPresence[token];
      }
    }

    /// <summary>
    /// Helper tree walker class.
    /// </summary>
    private class ErrorNodeFinder {
      /// <summary>
      /// myError holds the result of the latest walk. Each finder in this class serves a single
      /// walk.
      /// </summary>
      public IErrorElementNode myError = null;
      public ITreeNode myStopper = null;

      public ErrorNodeFinder (ITreeNode stopper) {
        myStopper = stopper;
      }

      /// <summary>
      /// Find last error node, prior to stopper node
      /// </summary>
      /// <param name="node">check root node</param>
      /// <returns>true if stopped at stopper</returns>
      public bool FindLastError (ITreeNode node) {
        // Each node is checked before its children, so ancestors of the stopper are recorded on
        // the way down. Returning true unwinds the whole recursion once the stopper is reached.
        if (node is IErrorElementNode)
          myError = (IErrorElementNode)node;
        if (node == myStopper)
          return true;
        for(ITreeNode child = node.FirstChild; child != null; child = child.NextSibling) {
          if (FindLastError(child))
            return true;
        }
        return false;
      }

      /// <summary>
      /// Find first error element within node
      /// </summary>
      /// <param name="node">root node</param>
      /// <returns>true if error element found</returns>
      public bool FindFirstError (ITreeNode node) {
        // The search is pre-order, checking each node before its children, and the first error it
        // meets ends the walk.
        if (node is IErrorElementNode) {
          myError = (IErrorElementNode)node;
          return true;
        }
        for(ITreeNode child = node.FirstChild; child != null; child = child.NextSibling) {
          if (FindFirstError(child))
            return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Returns null when no context is found, and otherwise an array that can be empty. A
    /// minKeywordLength of 0 or less keeps keywords of every length.
    /// </summary>
    public static KeywordCompletionResult[] Suggest (ITreeNode node, int minKeywordLength) {
      CompletionContext context = FindContext (node);
      if (context == null)
        return null;

      return FindSuitableKeywords (node, context, minKeywordLength);
    }
  }
}
