/*
 * Parses C# source into a tree by overriding rules of the base parser where lookahead must tell
 * declarations, casts, type arguments, labels and attribute forms apart, and exposes entry points
 * for files, blocks, expressions, members and statements. The constructor layers a filtering lexer
 * and a contextual-keyword lexer over the given lexer, and the parse rules read tokens through
 * that stack. The unfiltered lexer is kept so missing tokens can be put back into a finished tree.
 * Errors travel as SyntaxError exceptions: many rules attach the partial tree they built to
 * ParsingResult and rethrow, so an entry point that catches can return the largest partial tree.
 * With ExpandBlocks off, braced function bodies are kept as unparsed ChameleonBlock text ranges.
 */
using System;
using System.Diagnostics;

using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;


#pragma warning disable 108


namespace JetBrains.MelbeTra.Parsing
{
  /// <summary>
  /// The lowercase parse* members are overrides that the base parser calls back into; the
  /// Pascal-case Parse* methods are the public entry points.
  /// </summary>
  internal class CSharpParser : Parsing.Gen.CSharpParserGenerated, IParser, Psi.CSharp.ICSharpParser
  {
    /// <summary>
    /// When false, the default, parseFunctionBody stores a braced body as a ChameleonBlock instead
    /// of parsing its statements.
    /// </summary>
    bool myExpandBlocks = false;
    /// <summary>
    /// The lexer passed to the constructor, before filtering; InsertMissingTokens hands it to
    /// ParseUtil along with the finished tree.
    /// </summary>
    ILexer myOriginalLexer;

    /// <summary>
    /// Walks the call stack from the innermost frame outward and returns the ParsingContext of the
    /// first method that carries a ParsingContextAttribute, so the nearest attributed caller
    /// decides. A new StackTrace is built on every call.
    /// </summary>
    protected override ParsingContext GetCurrentContext()
    {
      StackTrace stackTrace = new StackTrace();
      for( int i = 0; i < stackTrace.FrameCount; i++ )
      {
        StackFrame frame = stackTrace.GetFrame( i );
        System.Reflection.MethodBase method = frame.GetMethod();
        object[] attrs = method.GetCustomAttributes( typeof(ParsingContextAttribute), true );
        if( attrs.Length > 0 )
        {
          return ((ParsingContextAttribute) attrs[0]).ParsingContext;
        }
      }
      // Reached when no method on the stack carries the attribute.
      return ParsingContext.UNDEFINED;
    }

    public bool ExpandBlocks
    {
      get
      {
        return myExpandBlocks;
      }
      set
      {
        myExpandBlocks = value;
      }
    }
	/// <summary>
	/// Checked by the '-&gt;' case of parsePrimaryFollow and by the address-of, fixed, indirection,
	/// sizeof and stackalloc rules; when it is false those rules reject the construct.
	/// parseUnsafeCodeUnsafeStatement sets it while an unsafe statement is parsed and then restores
	/// it.
	/// </summary>
	private bool inUnsafeBlock = true;

    public CSharpParser( ILexer lexer )
    {
      // Stored before wrapping, so later token completion works on the stream without filtering.
      myOriginalLexer = lexer;

      // The grammar reads only tokens that the C# language service's SkipToken does not drop.
      // Contextual keywords are handled by ContextualKeywordLexer, which is the outermost layer
      // installed with setLexer.
      FilteringLexer filteringLexer = new FilteringLexer( lexer, new TokenFilter( LanguageService.GetLanguageService( JetBrains.MelbeTra.ProjectModel.LanguageType.CSHARP ).SkipToken ) );

      filteringLexer.Start();

      setLexer( new ContextualKeywordLexer( filteringLexer ) );
    }

    void InsertMissingTokens( TreeElement result )
    {
      // A new PreprocessorState is created on each call, so its Process callback starts from fresh
      // state every time a tree is completed.
      ParseUtil.InsertMissingTokens( result, myOriginalLexer, new TokenCallback( new PreprocessorState().Process ) );
    }

    /// <summary>
    /// Used by the fragment entry points. The *Aux rules append into a holder node; this completes
    /// the holder's tokens, takes its first filtered child, and clears that child's parent and
    /// sibling links so it can be returned as a standalone root. It returns null if the holder has
    /// no such child.
    /// </summary>
    TreeElement PrepareElement( CompositeElement dummyHolder )
    {
      this.InsertMissingTokens( dummyHolder );
      TreeElement child = dummyHolder.GetNextFilteredChild( null );
      if (child != null)
      {
        child.parent = null;
        child.prevSibling = null;
        child.nextSibling = null;
      }
      return child;
    }

    /// <summary>
    /// Creates an UnexpectedToken that already carries the partial tree, so callers up the stack
    /// keep it; parseReferenceName uses it when a '.' is not followed by an identifier.
    /// </summary>
    UnexpectedToken NewUnexpectedToken( TreeElement result )
    {
      UnexpectedToken e = new UnexpectedToken(ParserResources.GetUnexpectedTokenMessage());
      e.ParsingResult = result;
      return e;
    }
    public IFileNode ParseFile()
    {
      // There is no catch here, so a SyntaxError reaches the caller. Because of the 'as' cast, a
      // root that is not a File becomes null before it is completed.
      File result = parseFile() as File;
      this.InsertMissingTokens( result );
      return result;
    }
    public IBlockNode ParseBlock()
    {
      // The tree is completed before the cast, so a root that is not a block is still completed
      // but comes back as null.
      TreeElement result = parseBlock();
      this.InsertMissingTokens( result );
      return result as IBlockNode;
    }
    public IExpressionNode ParseExpression()
    {
      try
      {
        TreeElement result = parseExpression();
        this.InsertMissingTokens( result );
        return result as IExpressionNode;
      }
      catch( SyntaxError e )
      {
        // The partial tree attached by the inner rules is returned without token completion, and
        // it becomes null if it is not an IExpressionNode.
        return e.ParsingResult as IExpressionNode;
      }
    }
    public ITreeNode ParseMemberDeclaration()
    {
      try
      {
        // The throwaway CLASS_BODY holder gives the member rule a parent to append into. On error,
        // the exception's partial tree is returned as it is.
        CompositeElement dummyHolder = Factory.createCompositeElement( ElementType.CLASS_BODY );
        parseClassMemberDeclarationAux( dummyHolder );
        return PrepareElement( dummyHolder );
      }
      catch( SyntaxError e )
      {
        return e.ParsingResult;
      }
    }
    public IStatementNode ParseStatement()
    {
      try
      {
        // The throwaway BLOCK holder plays the same role for one statement; a partial result that
        // is not an IStatementNode becomes null.
        CompositeElement dummyHolder = Factory.createCompositeElement( ElementType.BLOCK );
        parseStatementAux( dummyHolder );
        return PrepareElement( dummyHolder ) as IStatementNode;
      }
      catch( SyntaxError e )
      {
        return e.ParsingResult as IStatementNode;
      }
    }
    
	  /// <summary>
	  /// Built on first use and shared by all instances, so the resource lookup happens once.
	  /// </summary>
	  static string ourIdentifierExpected;
    
	  public override TreeElement parseIdentifier()
    {
      // Only an IDENTIFIER is accepted. Any other token, including end of input, throws without
      // being consumed; on success the token's buffer range becomes an Identifier and the lexer
      // advances.
      if ( myLexer.TokenType != CSharpTokenType.IDENTIFIER )
      {
        if (ourIdentifierExpected == null)
        {
          ourIdentifierExpected = ParserResources.GetExpectedMessage( ParserResources.GetString( "IDS__IDENTIFIER" ) );
        }

        throw new UnexpectedToken( ourIdentifierExpected );
      }

      TreeElement result = new Identifier( myLexer.Buffer, myLexer.TokenStart, myLexer.TokenEnd  );
      myLexer.Advance();
      return result;
    }

    public override TreeElement parseExpectIdentifier()
    {
      // Any token except end of input (type -1) is taken as an Identifier, keywords included.
      // parseMemberAccessAux relies on this to wrap the 'int' in 'int.MaxValue'.
      if ( myLexer.TokenType == -1 )
      {
        throw new UnexpectedToken( ParserResources.GetUnexpectedEofMessage() );
      }

      TreeElement result = new Identifier( myLexer.Buffer, myLexer.TokenStart, myLexer.TokenEnd  );
      myLexer.Advance();
      return result;
    }

	  public override TreeElement parsePostfixOperatorExpression()
    {
      // In this class, postfix, element-access, invocation and pointer-access nodes are built in
      // the loop of parsePrimaryFollow, so these direct rules throw if they are reached.
      throw new IncorrectOperationException( "Unexpected call" );
    }

    public override TreeElement parseElementAccessExpression()
    {
      throw new IncorrectOperationException( "Unexpected call" );
    }

    public override TreeElement parseInvocationExpression()
    {
      throw new IncorrectOperationException( "Unexpected call" );
    }

    public override void parseArrayCreationAux( CompositeElement result )
    {
      // Decided by the token after the current one. A ',' or ']' means empty rank specifiers, as
      // in 'new int[,]{...}' or 'new int[][]{...}', so every rank specifier is read and an array
      // initializer must follow. A sized form such as 'new int[5]' goes to the base rule.
      if ( LexingService.LookaheadToken( myLexer, 1 ) == CSharpTokenType.COMMA ||
      LexingService.LookaheadToken( myLexer, 1 ) == CSharpTokenType.RBRACKET)
      {
        TreeElement child;
        do
        {
          child = parseRankSpecifier();
          result.AppendNewChild( child );
        }
        while( myLexer.TokenType == CSharpTokenType.LBRACKET );
        child = parseArrayInitializer();

        result.AppendNewChild( child );
      }
      else
      {
        parseArrayCreationAuxInternal( result );
      }
    }


    /// <summary>
    /// Applies postfix operators to an already parsed primary expression one at a time, each time
    /// making the previous result the first child of a new node. For 'a.b(c)[d]++' the nodes nest
    /// as PostfixOperator(ElementAccess(Invocation(MemberAccess(a . b)))). The loop ends at the
    /// first token that cannot continue the chain.
    /// </summary>
    TreeElement parsePrimaryFollow( CompositeElement primaryCandidate )
    {
      CompositeElement result = primaryCandidate;
      try
      {
        while( true )
        {
          switch( (short) myLexer.TokenType )
          {
          case CSharpTokenType.LPARENTH:
            {
              CompositeElement oldResult = result;
              result = new InvocationExpression();
              result.AppendNewChild( oldResult );

              parseArgumentListAux( result );
            }
            break;
          case CSharpTokenType.DOT:
            {
              CompositeElement oldResult = result;
              result = new MemberAccessExpression();
              result.AppendNewChild( oldResult );

              TreeElement child = match( CSharpTokenType.DOT );
              result.AppendNewChild( child );

              result.AppendNewChild( parseIdentifier() );
              // A '<' after the member name becomes type arguments only when
              // IsTypeArgumentListInExpression agrees, so 'a.b < c' can stay a comparison.
              if (IsTypeArgumentListInExpression())
                result.AppendNewChild( parseTypeArgumentList() );
            }
            break;
          case CSharpTokenType.LBRACKET:
            {
              TreeElement oldResult = result;
              result = new ElementAccessExpression();
              result.AppendNewChild( oldResult );

              parseArgumentListAux2( result );
            }
            break;
          case CSharpTokenType.PLUSPLUS:
          case CSharpTokenType.MINUSMINUS:
            {
              TreeElement oldResult = result;
              result = new PostfixOperatorExpression();
              result.AppendNewChild( oldResult );

              TreeElement child;

              // Both operators share this case, so the token is checked again to match the right
              // one.
              if (myLexer.TokenType == CSharpTokenType.PLUSPLUS)
                child = match( CSharpTokenType.PLUSPLUS);
              else
                child = match( CSharpTokenType.MINUSMINUS);

              result.AppendNewChild( child );
            }
            break;
          case CSharpTokenType.ARROW :
            {
              // Outside an unsafe context the '->' is left unconsumed and the expression ends
              // here.
              if( !inUnsafeBlock )
                return result;
              TreeElement oldResult = result;
              result = new UnsafeCodePointerAccessExpression();
              result.AppendNewChild( oldResult );

              TreeElement child = match( CSharpTokenType.ARROW );
              result.AppendNewChild( child );
				  
				// The next expression after the arrow HAS to be an identifier, according to C# spec. For example:
				// a -> 123 and a -> int are incorrect
				child = parseIdentifier();
				  
              result.AppendNewChild( child);
            }
            break;
          default:
            return result;
          }
        }
      }
      catch( SyntaxError e )
      {
        // If the failing token can itself continue the chain, an error node marks the broken part
        // and parsing resumes from that token on the same node. For example, in 'a.(b)'
        // parseIdentifier fails at '(' and the call is then built around the broken member access.
        // Any other token ends recovery: the node built so far becomes the exception's partial
        // result and the exception is rethrown.
        switch( myLexer.TokenType )
        {
        case CSharpTokenType.ARROW:
        case CSharpTokenType.LPARENTH:
        case CSharpTokenType.LBRACKET:
        case CSharpTokenType.DOT:
        case CSharpTokenType.PLUSPLUS:
        case CSharpTokenType.MINUSMINUS:
          result.AppendNewChild( TreeElementFactory.createErrorElement( "incorrect primary expression" ));
          return parsePrimaryFollow( result );
        default:
          e.ParsingResult = result;
          throw e;
        }
      }
    }

    /// <summary>
    /// Handles a predefined type keyword used as a qualifier, as in 'int.MaxValue'. The keyword is
    /// wrapped through parseExpectIdentifier in a ReferenceExpression that records the keyword's
    /// token type, and then '.' and a member identifier must follow; 'int' with no dot fails at the
    /// match.
    /// </summary>
    public override void parseMemberAccessAux( CompositeElement result )
    {
      short tokenType = myLexer.TokenType;
      TreeElement referenceExpression = parseExpectIdentifier();

      ReferenceExpression cReferenceExpression = new ReferenceExpression();
      cReferenceExpression.KeywordTokenType = tokenType;
      
	  cReferenceExpression.AppendNewChild( referenceExpression );
      result.AppendNewChild( cReferenceExpression );

      TreeElement child = match( CSharpTokenType.DOT );
      result.AppendNewChild( child );
      child = parseIdentifier();
      result.AppendNewChild( child );
    }

    public override TreeElement parseErrorElement()
    {
      // No token is consumed; this only creates an error node with the unexpected-token message,
      // which parseArgumentList uses as a placeholder.
      CompositeElement errorElement = TreeElementFactory.createErrorElement(
        ParserResources.GetUnexpectedTokenMessage() );
      return errorElement;
    }

    /// <summary>
    /// Dispatches on the first token to the rule for one primary expression and then passes the
    /// result to parsePrimaryFollow. A token with no case throws 'expression expected' without
    /// being consumed.
    /// </summary>
    public override TreeElement parsePrimaryExpression()
    {
      CompositeElement result = null;
      try
      {
        switch(myLexer.TokenType)
        {
          case CSharpTokenType.IDENTIFIER:
            result = (CompositeElement) parseReferenceExpression();
            break;

          case CSharpTokenType.LPARENTH:
            result = (CompositeElement) parseParenthesizedExpression();
            break;

          case CSharpTokenType.NEW_KEYWORD:
            TreeElement newNode = match( CSharpTokenType.NEW_KEYWORD );
            TreeElement declaredTypeUsage = null;
            try
            {
              declaredTypeUsage = parseDeclaredTypeUsage();
              result = (CompositeElement) parseCreationExpression( newNode, declaredTypeUsage );
            }
            catch(SyntaxError e)
            {
              // A failed 'new' expression is recovered here and not rethrown. The partial creation
              // node is kept if the failure produced one. Otherwise an OBJECT_CREATION_EXPRESSION
              // gets either the children of the error element or 'new' plus the type parsed so
              // far. Either way an error node with the message is appended, and postfix parsing
              // continues.
              TreeElement errorElement = TreeElementFactory.createErrorElement( e.Message );

              if (e.ParsingResult is ICreationExpression)
                result = (CompositeElement) e.ParsingResult;
              else
              {
                result = (CompositeElement) Factory.createCompositeElement(ElementType.OBJECT_CREATION_EXPRESSION);
                if (e.ParsingResult is ErrorElement)
                  for(TreeElement child = ((ErrorElement)e.ParsingResult).firstChild; child != null; child = child.nextSibling)
                    result.AppendNewChild (child);
                else
                {
                  result.AppendNewChild( newNode );
                  result.AppendNewChild( declaredTypeUsage );
                }
              }

              result.AppendNewChild( errorElement );
            }
            break;
          // literal
          case CSharpTokenType.FLOAT_LITERAL:
          case CSharpTokenType.INTEGER_LITERAL:
          case CSharpTokenType.STRING_LITERAL:
          case CSharpTokenType.CHARACTER_LITERAL:
          case CSharpTokenType.TRUE_KEYWORD:
          case CSharpTokenType.FALSE_KEYWORD:
          case CSharpTokenType.NULL_KEYWORD:
            result = (CompositeElement) parseLiteralExpression();
            break;
          // member-access
          case CSharpTokenType.BOOL_KEYWORD:
          case CSharpTokenType.BYTE_KEYWORD:
          case CSharpTokenType.CHAR_KEYWORD:
          case CSharpTokenType.DECIMAL_KEYWORD:
          case CSharpTokenType.DOUBLE_KEYWORD:
          case CSharpTokenType.FLOAT_KEYWORD:
          case CSharpTokenType.INT_KEYWORD:
          case CSharpTokenType.LONG_KEYWORD:
          case CSharpTokenType.OBJECT_KEYWORD:
          case CSharpTokenType.SBYTE_KEYWORD:
          case CSharpTokenType.SHORT_KEYWORD:
          case CSharpTokenType.STRING_KEYWORD:
          case CSharpTokenType.UINT_KEYWORD:
          case CSharpTokenType.ULONG_KEYWORD:
          case CSharpTokenType.USHORT_KEYWORD:
          
            // These keywords can start a primary expression only as the qualifier of a member
            // access, as in 'string.Empty'.
            result = new MemberAccessExpression();
            parseMemberAccessAux( result );
            break;
                  
          // anonymous-method-expression (C# 2.0)
          case CSharpTokenType.DELEGATE_KEYWORD:
            result = (CompositeElement) parseAnonymousMethodExpression();
            break;
          // this-access
          case CSharpTokenType.THIS_KEYWORD:
            result = (CompositeElement) parseThisExpression();
            break;
          // base-access
          case CSharpTokenType.BASE_KEYWORD:
            result = (CompositeElement) parseBaseExpression();
            break;
          // typeof-expression
          case CSharpTokenType.TYPEOF_KEYWORD:
            result = (CompositeElement) parseTypeofExpression();
            break;
          // checked-expression
          case CSharpTokenType.CHECKED_KEYWORD:
            result = (CompositeElement) parseCheckedExpression();
            break;
          // unchecked-expression
          case CSharpTokenType.UNCHECKED_KEYWORD:
            result = (CompositeElement) parseUncheckedExpression();
            break;
          // sizeof-expression
          case CSharpTokenType.SIZEOF_KEYWORD:
            // sizeof goes through the unsafe-context check in parseUnsafeCodeSizeOfExpression.
            result = (CompositeElement) parseUnsafeCodeSizeOfExpression();
            break;
          default:
            if (ourExpressionExpected == null)
            {
              ourExpressionExpected = ParserResources.GetExpectedMessage( ParserResources.GetString( "IDS_EXPRESSION" ) );
            }

            throw new UnexpectedToken( ourExpressionExpected );
        }
      }
      catch(SyntaxError se)
      {
        // setting the currently-parsed so far tokens in case we have a syntax error in the middle of parse
        if ( se.ParsingResult != null && result != null )
        {
          // The inner partial tree becomes the last child of the node started here, and that node
          // replaces it as the exception's result, so the tree handed up grows at each level.
          result.AppendNewChild( se.ParsingResult );
        }
        // If no node was started because the first sub-rule failed, the exception's own partial
        // result stays as it is.
        if ( result != null )
        {
          se.ParsingResult = result;
        }
        throw se;
      }
      // Only reached on success; postfix parsing runs outside the try, so its errors are not
      // wrapped again here.
      return parsePrimaryFollow( result );
    }
    
	  static string ourForeachVariableExpected;
    /// <summary>
    /// Built on first use, like ourIdentifierExpected.
    /// </summary>
    static string ourExpressionExpected;

    bool IsGlobalAttribute()
    {
      // The sequence '[' IDENTIFIER ':' starts a global section such as '[assembly: Foo]'; a plain
      // '[Foo]' does not.
      return 
        myLexer.TokenType == CSharpTokenType.LBRACKET &&
        LexingService.LookaheadToken( myLexer, 1 ) == CSharpTokenType.IDENTIFIER &&
        LexingService.LookaheadToken( myLexer, 2 ) == CSharpTokenType.COLON ;
    }

    public override void parseGlobalAttributeSectionAux( CompositeElement result )
    {
      // Global sections are read one after another until the next token does not start one.
      while( IsGlobalAttribute() )
      {
        parseAttributeSectionAux( result );
      }
    }

    /// <summary>
    /// Tells 'catch (IOException e)' apart from 'catch (IOException)': the type name is skipped by
    /// lookahead, and an identifier right after it means a variable is declared. A token that
    /// cannot start a type gives false.
    /// </summary>
    bool IsExceptionVariableDeclaration()
    {
      int i;

      switch( (short) myLexer.TokenType )
      {
      case CSharpTokenType.IDENTIFIER:
      case CSharpTokenType.BOOL_KEYWORD:
      case CSharpTokenType.BYTE_KEYWORD:
      case CSharpTokenType.CHAR_KEYWORD:
      case CSharpTokenType.DECIMAL_KEYWORD:
      case CSharpTokenType.DOUBLE_KEYWORD:
      case CSharpTokenType.FLOAT_KEYWORD:
      case CSharpTokenType.INT_KEYWORD:
      case CSharpTokenType.LONG_KEYWORD:
      case CSharpTokenType.OBJECT_KEYWORD:
      case CSharpTokenType.SBYTE_KEYWORD:
      case CSharpTokenType.SHORT_KEYWORD:
      case CSharpTokenType.STRING_KEYWORD:
      case CSharpTokenType.UINT_KEYWORD:
      case CSharpTokenType.ULONG_KEYWORD:
      case CSharpTokenType.USHORT_KEYWORD:
      case CSharpTokenType.VOID_KEYWORD:
      {
        i = SkipQualifiedTypeName();

        return LexingService.LookaheadToken( myLexer, i ) == CSharpTokenType.IDENTIFIER;
      }
      default:
        return false;
      }
    }

    public override void parseExceptionDeclarationAux( CompositeElement result )
    {
      if( IsExceptionVariableDeclaration() )
      {
        parseExceptionDeclarationAuxInternal( result );
      }
      else
      {
        // A type with no variable name.
        result.AppendNewChild( parseDeclaredTypeUsage() );
      }
    }

    bool IsByNameArgument()
    {
      // The sequence 'Name =' starts a named attribute argument, as in '[Foo(1, Bar = 2)]'.
      return 
        myLexer.TokenType == CSharpTokenType.IDENTIFIER &&
        LexingService.LookaheadToken( myLexer, 1 ) == CSharpTokenType.EQ ;
    }

    public override void parseAttributeArguments( CompositeElement result )
    {
      TreeElement child = null;
      // An empty list, with ')' as the current token, adds nothing. Each argument is classified on
      // its own, so positional and named arguments are accepted in any order here.
      if( myLexer.TokenType != CSharpTokenType.RPARENTH )
      {
        if( IsByNameArgument() )
        {
          child = parsePropertyAssignment();
        }
        else
        {
          child = parseArgument();
        }
        result.AppendNewChild( child );

        while( myLexer.TokenType == CSharpTokenType.COMMA )
        {
          child = match( CSharpTokenType.COMMA );
          result.AppendNewChild( child );

          if( IsByNameArgument() )
          {
            child = parsePropertyAssignment();
          }
          else
          {
            child = parseArgument();
          }
          result.AppendNewChild( child );
        }
      }
    }

    /// <summary>
    /// Decides by lookahead alone, without consuming tokens, whether a statement starting here is a
    /// local declaration. 'const' and 'void' always give true. For a type-like start, the type name
    /// is skipped, then any '*' tokens, and the tokens that follow decide. For 'Foo bar = 1;'
    /// position 1 is an IDENTIFIER and '=' falls to the default branch, giving true; 'a = b;' has
    /// no identifier at position 1, giving false.
    /// </summary>
    bool IsDeclaration()
    {
      switch( (short) myLexer.TokenType )
      {
      case CSharpTokenType.CONST_KEYWORD:
      case CSharpTokenType.VOID_KEYWORD:
        return true;
      case CSharpTokenType.IDENTIFIER:
      case CSharpTokenType.BOOL_KEYWORD:
      case CSharpTokenType.BYTE_KEYWORD:
      case CSharpTokenType.CHAR_KEYWORD:
      case CSharpTokenType.DECIMAL_KEYWORD:
      case CSharpTokenType.DOUBLE_KEYWORD:
      case CSharpTokenType.FLOAT_KEYWORD:
      case CSharpTokenType.INT_KEYWORD:
      case CSharpTokenType.LONG_KEYWORD:
      case CSharpTokenType.OBJECT_KEYWORD:
      case CSharpTokenType.SBYTE_KEYWORD:
      case CSharpTokenType.SHORT_KEYWORD:
      case CSharpTokenType.STRING_KEYWORD:
      case CSharpTokenType.UINT_KEYWORD:
      case CSharpTokenType.ULONG_KEYWORD:
      case CSharpTokenType.USHORT_KEYWORD:
        {
          int i = SkipQualifiedTypeName();

          // Set when one or more '*' tokens follow the type name.
          bool isIndexer = false;
          while(LexingService.LookaheadToken( myLexer, i ) == CSharpTokenType.ASTERISK)
          {
            isIndexer = true;
            i++;
          }

          short tokenType = (short)LexingService.LookaheadToken( myLexer, i );
          // After 'Type name', any operator, '.', '[', '{', '<', '>', '?', 'as' or 'is' marks an
          // expression instead.
          if (tokenType == CSharpTokenType.IDENTIFIER)
          {
            tokenType = (short)LexingService.LookaheadToken( myLexer, i + 1 );
            switch( (short) tokenType )
            {
            case CSharpTokenType.AS_KEYWORD:
            case CSharpTokenType.IS_KEYWORD:
            case CSharpTokenType.LBRACE:
            case CSharpTokenType.LBRACKET:
            case CSharpTokenType.DOT:
            case CSharpTokenType.GT:
            case CSharpTokenType.LT:
            case CSharpTokenType.QUEST:
            case CSharpTokenType.PLUS:
            case CSharpTokenType.MINUS:
            case CSharpTokenType.ASTERISK:
            case CSharpTokenType.DIV:
            case CSharpTokenType.AND:
            case CSharpTokenType.OR:
            case CSharpTokenType.XOR:
            case CSharpTokenType.PERC:
            case CSharpTokenType.EQEQ:
            case CSharpTokenType.LE:
            case CSharpTokenType.GE:
            case CSharpTokenType.NE:
            case CSharpTokenType.ANDAND:
            case CSharpTokenType.OROR:
            case CSharpTokenType.LTLT:
            case CSharpTokenType.GTGT:
            case CSharpTokenType.PLUSEQ:
            case CSharpTokenType.MINUSEQ:
            case CSharpTokenType.ASTERISKEQ:
            case CSharpTokenType.DIVEQ:
            case CSharpTokenType.ANDEQ:
            case CSharpTokenType.OREQ:
            case CSharpTokenType.XOREQ:
            case CSharpTokenType.PERCEQ:
            case CSharpTokenType.LTLTEQ:
            case CSharpTokenType.GTGTEQ:
            case CSharpTokenType.ARROW:
              return false;
            case CSharpTokenType.PLUSPLUS:
            case CSharpTokenType.MINUSMINUS:
              // With '++' or '--' after the name, a ';' right after the operator rules out a
              // declaration.
              return LexingService.LookaheadToken( myLexer, i + 2 ) != CSharpTokenType.SEMICOLON;
            case CSharpTokenType.LPARENTH:
              // 'Type name(' counts as a declaration only when another '(' follows.
              return LexingService.LookaheadToken( myLexer, i + 2 ) == CSharpTokenType.LPARENTH;
            case CSharpTokenType.IDENTIFIER:
              {
                short nextTokenType = (short)LexingService.LookaheadToken( myLexer, i + 2 );
                // Three names in a row count as a declaration unless the third is followed by ',',
                // ';' or '='.
                return nextTokenType != CSharpTokenType.COMMA &&
                  nextTokenType != CSharpTokenType.SEMICOLON &&
                  nextTokenType != CSharpTokenType.EQ;
              }
            default:
              // Without '*', any other token after 'Type name' counts as a declaration; with '*',
              // only ',', ';' or '=' do. For 'int* p;' the star moves i to 2, then 'p' and ';'
              // give true. By the same rule 'a * b;' is read as a declaration, while 'a * b)' is
              // not.
              if (!isIndexer)
              return true;
                            
              if (tokenType == CSharpTokenType.COMMA ||
                tokenType == CSharpTokenType.SEMICOLON || 
                tokenType == CSharpTokenType.EQ)
                return true;
              break;
           }
         }
         else if (tokenType == CSharpTokenType.LBRACKET)
         {
           // 'Type[]' or 'Type[,' starts an array type, so it is a declaration; 'a[0]' is not.
           short nextTokenType = (short)LexingService.LookaheadToken( myLexer, i + 1 );
           if (nextTokenType == CSharpTokenType.COMMA ||
             nextTokenType == CSharpTokenType.RBRACKET) 
             return true;
         }
         
        break;
      }
      }
      return false;
    }

    /// <summary>
    /// The position of the token after the type name that starts here: "Identifier { '.'
    /// Identifier }", each name with the type arguments it may have (C# 2.0).
    /// </summary>
    int SkipQualifiedTypeName()
    {
      // For 'System.Text.StringBuilder sb;' i steps 1, 3, 5 and the result is 5, the position of
      // 'sb'. Type arguments are skipped only when the current token is an identifier and
      // SkipTypeArgumentList returns a positive position.
      int i = 1;
      while (true)
      {
        if (LexingService.LookaheadToken( myLexer, i ) == CSharpTokenType.LT &&
            myLexer.TokenType == CSharpTokenType.IDENTIFIER)
        {
          int after = SkipTypeArgumentList( i );
          if (after > 0)
            i = after;
        }
        if (LexingService.LookaheadToken( myLexer, i ) != CSharpTokenType.DOT ||
            LexingService.LookaheadToken( myLexer, i + 1 ) != CSharpTokenType.IDENTIFIER)
          return i;
        // Steps over the '.' and the identifier after it.
        i += 2;
      }
    }

    public override void parseDeclarationOrExpressionOrLabelStatement( CompositeElement result )
    {
      TreeElement child = null;
      // Tests run in this order: 'Identifier :' is a label, then IsDeclaration, and otherwise the
      // base rule runs.
      if( myLexer.TokenType == CSharpTokenType.IDENTIFIER &&
        LexingService.LookaheadToken( myLexer, 1 ) == CSharpTokenType.COLON )
      {
        child = parseLabelStatement();
        result.AppendNewChild( child );
      }
      else if( IsDeclaration() )
      {
        child = parseDeclarationStatement();
        result.AppendNewChild( child );
      }
      else
      {
        parseDeclarationOrExpressionOrLabelStatementInternal( result );
      }
    }

    public override TreeElement parseForInitializer()
    {
      // A declaration initializer, as in 'for (int i = 0, j = 1; ...)', becomes a FOR_INITIALIZER
      // holding one multiple-variable declaration; any other initializer goes to the base rule.
      if( IsDeclaration() )
      {
        CompositeElement result = null;
        try
        {
          result = Factory.createCompositeElement( ElementType.FOR_INITIALIZER );
          result.AppendNewChild( parseMultipleLocalVariableDeclaration() );
        }
        catch( SyntaxError se )
        {
          // setting the currently-parsed so far tokens in case we have a syntax error in the middle of parse
          if ( se.ParsingResult != null && result != null )
          {
            result.AppendNewChild( se.ParsingResult );
          }
          if ( result != null )
          {
            se.ParsingResult = result;
          }
          throw se;
        }
        return result;
      }
      return parseForInitializerInternal();
    }

    public override void parseResourceAcquisition( CompositeElement result )
    {
      // 'using (Foo f = ...)' is parsed as a declaration; 'using (expr)' is parsed by the base
      // rule.
      if( IsDeclaration() )
      {
        result.AppendNewChild( parseMultipleLocalVariableDeclaration() );
      }
      else
      {
        parseResourceAcquisitionInternal( result );
      }
    }

    /// <summary>
    /// Looks past the current '(' to decide whether it opens a cast. A predefined type keyword that
    /// is not followed by '.', or 'void', is a cast at once. Otherwise a dotted name, with any type
    /// arguments and '*' tokens, is skipped. isEverythingComposedOfQualifiedIdent stays true only
    /// for a plain dotted name, which could also be a parenthesized expression, so the token after
    /// ')' decides.
    /// </summary>
    bool IsCastExpession()
    {
      int i;
      bool isEverythingComposedOfQualifiedIdent;
      switch( (short) LexingService.LookaheadToken( myLexer, 1 ) )
      {
      case CSharpTokenType.IDENTIFIER:
        break;
      case CSharpTokenType.VOID_KEYWORD:
        return true;
      case CSharpTokenType.BOOL_KEYWORD:
      case CSharpTokenType.BYTE_KEYWORD:
      case CSharpTokenType.CHAR_KEYWORD:
      case CSharpTokenType.DECIMAL_KEYWORD:
      case CSharpTokenType.DOUBLE_KEYWORD:
      case CSharpTokenType.FLOAT_KEYWORD:
      case CSharpTokenType.INT_KEYWORD:
      case CSharpTokenType.LONG_KEYWORD:
      case CSharpTokenType.OBJECT_KEYWORD:
      case CSharpTokenType.SBYTE_KEYWORD:
      case CSharpTokenType.SHORT_KEYWORD:
      case CSharpTokenType.STRING_KEYWORD:
      case CSharpTokenType.UINT_KEYWORD:
      case CSharpTokenType.ULONG_KEYWORD:
      case CSharpTokenType.USHORT_KEYWORD:
        if( LexingService.LookaheadToken( myLexer, 2 ) != CSharpTokenType.DOT )
        {
          return true;
        }
        break;
      default:
        return false;
      }

      // i starts at 2, the token after the first name, and each step over '.' IDENTIFIER adds 2.
      for( i = 2, isEverythingComposedOfQualifiedIdent = true; ; i += 2 )
      {
        // Type arguments make the contents a type, as the pointer stars below do.
        int after = LexingService.LookaheadToken( myLexer, i ) == CSharpTokenType.LT ? SkipTypeArgumentList( i ) : -1;
        if (after > 0)
        {
          isEverythingComposedOfQualifiedIdent = false;
          i = after;
        }
        if (LexingService.LookaheadToken( myLexer, i ) != CSharpTokenType.DOT ||
            LexingService.LookaheadToken( myLexer, i + 1 ) != CSharpTokenType.IDENTIFIER)
          break;
      }

      while (LexingService.LookaheadToken( myLexer, i ) == CSharpTokenType.ASTERISK)
      {
        isEverythingComposedOfQualifiedIdent = false;
        i++;
      }

      switch ((short) LexingService.LookaheadToken( myLexer, i ))
      {
      // For a plain name, '(Foo)x', '(Foo)(y)', '(Foo)1' and '(Foo)!b' are casts, as is a keyword
      // other than is/as after ')', such as '(Foo)this'. '(a)+b' and '(a) is T' stay
      // parenthesized.
      case CSharpTokenType.RPARENTH:
        {
          if (!isEverythingComposedOfQualifiedIdent)
            return true;

          short nextTokenType = (short) LexingService.LookaheadToken( myLexer, i + 1 );
          if (CSharpTokenType.IsKeyword( nextTokenType ) &&
              nextTokenType != CSharpTokenType.IS_KEYWORD &&
              nextTokenType != CSharpTokenType.AS_KEYWORD)
            return true;

          switch (nextTokenType)
          {
          case CSharpTokenType.IDENTIFIER:
          case CSharpTokenType.LPARENTH:
          case CSharpTokenType.INTEGER_LITERAL:
          case CSharpTokenType.FLOAT_LITERAL:
          case CSharpTokenType.STRING_LITERAL:
          case CSharpTokenType.CHARACTER_LITERAL:
          case CSharpTokenType.EXCL:
          case CSharpTokenType.TILDE:
            return true;
          }
          return false;
        }

      // '(Foo[])x' and '(Foo[,])x' are casts; '(a[0])' is not.
      case CSharpTokenType.LBRACKET:
        {
          if (!isEverythingComposedOfQualifiedIdent)
            return true;

          short nextTokenType = (short) LexingService.LookaheadToken( myLexer, i + 1 );
          if (nextTokenType == CSharpTokenType.RBRACKET ||
              nextTokenType == CSharpTokenType.COMMA)
            return true;
          break;
        }
      }
      return false;
    }

    public override TreeElement parseParenthesizedExpression()
    {
      // The choice uses lookahead only; nothing is consumed before the branch is taken.
      if( IsCastExpession() )
      {
        return parseCastExpression();
      }
      else
      {
        return parseParenthesizedExpressionInternal();
      }
    }

    /// <summary>
    /// Where an argument is expected but the current token is ',', ')' or ']', an error node and a
    /// FakeArgument are appended instead of throwing, so every comma keeps an argument on each
    /// side. For 'f(a,)' the children are a, ',', error, FakeArgument. An empty list adds nothing.
    /// </summary>
    public override TreeElement parseArgumentList()
    {
      CompositeElement result = null;
      TreeElement child = null;

      try
      {
        result = Factory.createCompositeElement( ElementType.ARGUMENT_LIST );

        if( myLexer.TokenType != CSharpTokenType.RPARENTH &&
            myLexer.TokenType != CSharpTokenType.RBRACKET )
        {
          // A leading comma, as in 'f(, x)', gets the same placeholder in front of it.
          if (myLexer.TokenType == CSharpTokenType.COMMA) 
          {
            result.AppendNewChild (parseErrorElement());
            child = new FakeArgument();
          }
          else
            child = parseArgument();

          result.AppendNewChild( child );
        }

        while( myLexer.TokenType == CSharpTokenType.COMMA )
        {
          child = match( CSharpTokenType.COMMA );
          result.AppendNewChild( child );

          if (myLexer.TokenType == CSharpTokenType.COMMA || 
            myLexer.TokenType == CSharpTokenType.RPARENTH || 
            myLexer.TokenType == CSharpTokenType.RBRACKET) 
          {
            result.AppendNewChild (parseErrorElement());
            child = new FakeArgument();
          }
          else
            child = parseArgument();

          result.AppendNewChild( child );
        }
      }
      catch( SyntaxError se )
      {
        // setting the currently-parsed so far tokens in case we have a syntax error in the middle of parse
        if ( se.ParsingResult != null && result != null )
        {
          result.AppendNewChild( se.ParsingResult );
        }
        if ( result != null )
        {
          se.ParsingResult = result;
        }
        throw se;
      }
      return result;
    }
    public override TreeElement parseArrayInitializer()
    {
      CompositeElement result = null;
      TreeElement child = null;

      try
      {
        result = Factory.createCompositeElement( ElementType.ARRAY_INITIALIZER );

        child = match( CSharpTokenType.LBRACE );
        result.AppendNewChild( child );

        if( myLexer.TokenType != CSharpTokenType.RBRACE )
        {
          child = parseVariableInitializer();
          result.AppendNewChild( child );

          while( myLexer.TokenType == CSharpTokenType.COMMA )
          {
            child = match( CSharpTokenType.COMMA );
            result.AppendNewChild( child );

            // A '}' right after a comma ends the loop, so '{}' and '{1, 2,}' are both accepted.
            if( myLexer.TokenType == CSharpTokenType.RBRACE )
              break;

            child = parseVariableInitializer();
            result.AppendNewChild( child );
          }
        }
        child = match( CSharpTokenType.RBRACE);
        result.AppendNewChild( child );
      }
      catch( SyntaxError se )
      {
        // setting the currently-parsed so far tokens in case we have a syntax error in the middle of parse
        if ( se.ParsingResult != null && result != null )
        {
          result.AppendNewChild( se.ParsingResult );
        }
        if ( result != null )
        {
          se.ParsingResult = result;
        }
        throw se;
      }
      return result;
    }
    public override TreeElement parseAttributeList( TreeElement id )
    {
      CompositeElement result = null;
      TreeElement child = null;

      try
      {
        result = Factory.createCompositeElement( ElementType.ATTRIBUTE_LIST );

        // id is the first attribute name, already parsed by the caller.
        child = parseAttribute( id );

        result.AppendNewChild( child );

        while( myLexer.TokenType == CSharpTokenType.COMMA )
        {
          child = match( CSharpTokenType.COMMA );
          result.AppendNewChild( child );

          // check for comma ending attribute list. Valid since C# 2.0
          if( myLexer.TokenType != CSharpTokenType.IDENTIFIER ) 
            break;

          parseAttributeFull( result );
        }
      }
      catch( SyntaxError se )
      {
        // attach the id parsed so far to the result, if it has no parent yet
        if ( id != null && id.Parent == null && id != null )
        {
          // If the failure left id without a parent, it is added to the partial list so the tree
          // still contains it.
          result.AppendNewChild( id );
        }
        // setting the currently-parsed so far tokens in case we have a syntax error in the middle of parse
        if ( se.ParsingResult != null && result != null )
        {
          result.AppendNewChild( se.ParsingResult );
        }
        if ( result != null )
        {
          se.ParsingResult = result;
        }
        throw se;
      }
      return result;
    }

    /*
		 * Accepts an already parsed starting identifier and returns the reference name built from it.
		 */
    public override TreeElement parseReferenceName(TreeElement id)
    {
      // SimpleReferenceName { "." Identifier }
      TreeElement cology = id; 
      // A bare Identifier is wrapped first; a node that is already built is extended as it is. For
      // 'A<int>.B', A gets its type arguments, then '.B' is added, and B may get its own.
      if (cology is Identifier)
        cology = new SimpleReferenceName(id);
      parseTypeArgumentListInTypeName(cology);

      while (myLexer.TokenType == CSharpTokenType.DOT)
      {
        // A '.' not followed by an identifier throws with the name built so far as the partial
        // result.
        if (LexingService.LookaheadToken( myLexer, 1 ) == CSharpTokenType.IDENTIFIER)
          cology = parseReferenceNameInternal(cology);
        else
          throw NewUnexpectedToken(cology);
        parseTypeArgumentListInTypeName(cology);
      }

      return cology;
    }

    /// <summary>
    /// In a type name, '&lt;' after a name opens its type arguments (C# 2.0), as List&lt;int&gt;.
    /// </summary>
    void parseTypeArgumentListInTypeName( TreeElement name )
    {
      // The cast to CompositeElement means name must be one whenever type arguments follow. On
      // failure the partial argument list is attached to name, and name becomes the partial
      // result.
      if (IsTypeArgumentListInType())
      {
        try
        {
          ((CompositeElement) name).AppendNewChild( parseTypeArgumentList() );
        }
        catch( SyntaxError e )
        {
          if (e.ParsingResult != null)
            ((CompositeElement) name).AppendNewChild( e.ParsingResult );
          e.ParsingResult = name;
          throw e;
        }
      }
    }

    public override void parseOwnerQualificationAux( CompositeElement result )
    {
      // Only a name followed by '.' can be an owner qualification; otherwise nothing is consumed
      // or appended.
      if (LexingService.LookaheadToken( myLexer, 1 ) == CSharpTokenType.DOT)
      {
        TreeElement firstId = parseIdentifier();
        firstId = parseOwnerQualification(firstId);
        result.AppendNewChild(firstId);
      }
    }

    /// <summary>
    /// Builds the qualifier in front of a member's own name. For 'A.B.C' with id = A and '.' as the
    /// current token, the loop takes '.B' because a '.' follows B and stops at C. The result is
    /// OWNER_QUALIFICATION(A.B, '.'), with C left unconsumed.
    /// </summary>
    public override TreeElement parseOwnerQualification(TreeElement id)
    {
      // The caller must be positioned on '.'.
      if (myLexer.TokenType != CSharpTokenType.DOT)
        throw new UnexpectedToken(ParserResources.GetUnexpectedTokenMessage());
      // Identifier {"." Identifier }

      TreeElement cology = new SimpleReferenceName(id);
      while (LexingService.LookaheadToken( myLexer, 1 ) == CSharpTokenType.IDENTIFIER && 
        LexingService.LookaheadToken( myLexer, 2 ) == CSharpTokenType.DOT)        
        cology = parseReferenceNameInternal(cology);
      CompositeElement parent = Factory.createCompositeElement (ElementType.OWNER_QUALIFICATION);
      parent.AppendNewChild (cology);
      cology = match(CSharpTokenType.DOT);
      parent.AppendNewChild (cology);
      return parent;
    }

    public override TreeElement parseEnumBody()
    {
      CompositeElement enumBody = null;
      TreeElement child = null;
      try
      {
        enumBody = Factory.createCompositeElement( ElementType.ENUM_BODY );

        child = match( CSharpTokenType.LBRACE );
        enumBody.AppendNewChild( child );

        // A member may start with an identifier or with '[' for attributes; any other first token
        // goes straight to the '}' match. A '}' right after a comma ends the list, so a trailing
        // comma is accepted.
        if( myLexer.TokenType == CSharpTokenType.IDENTIFIER ||
            myLexer.TokenType == CSharpTokenType.LBRACKET )
        {
          parseEnumMemberDeclarationAux( enumBody );
          while( myLexer.TokenType == CSharpTokenType.COMMA )
          {
            child = match( CSharpTokenType.COMMA );
            enumBody.AppendNewChild( child );
            if( myLexer.TokenType == CSharpTokenType.RBRACE )
              break;

            parseEnumMemberDeclarationAux( enumBody );
          }
        }

        child = match( CSharpTokenType.RBRACE );
        enumBody.AppendNewChild( child );
      }
      catch( SyntaxError se )
      {
        // setting the currently-parsed so far tokens in case we have a syntax error in the middle of parse
        if ( se.ParsingResult != null && enumBody != null )
        {
          enumBody.AppendNewChild( se.ParsingResult );
        }
        if ( enumBody != null )
        {
          se.ParsingResult = enumBody;
        }
        throw se;
      }
      return enumBody;
    }

    public override TreeElement parseUnsafeCodePointerAccessExpression()
    {
      // The '->' case of parsePrimaryFollow builds these nodes instead.
      throw new IncorrectOperationException( "Unexpected call" );
    }

    public override TreeElement parseUnsafeCodeAddressOfExpression()
    {
      if( inUnsafeBlock )
      {
        return parseUnsafeCodeAddressOfExpressionInternal();
      }
      else
      {
        // Outside an unsafe context the offending token is consumed before throwing, so the parse
        // moves past it; the other unsafe rules below do the same.
        myLexer.Advance();
        throw new UnexpectedToken( ParserResources.GetUnexpectedTokenMessage() );
      }
    }

    public override TreeElement parseUnsafeCodeFixedStatement()
    {
      if( inUnsafeBlock )
      {
        return parseUnsafeCodeFixedStatementInternal();
      }
      else
      {
        myLexer.Advance();
        throw new UnexpectedToken( ParserResources.GetUnexpectedTokenMessage() );
      }

    }

    public override TreeElement parseUnsafeCodePointerIndirectionExpression()
    {
      if( inUnsafeBlock )
      {
        return parseUnsafeCodePointerIndirectionExpressionInternal();
      }
      else
      {
        myLexer.Advance();
        throw new UnexpectedToken( ParserResources.GetUnexpectedTokenMessage() );
      }
    }

    public override TreeElement parseUnsafeCodeSizeOfExpression()
    {
      if( inUnsafeBlock )
      {
        return parseUnsafeCodeSizeOfExpressionInternal();
      }
      else
      {
        myLexer.Advance();
        throw new UnexpectedToken( ParserResources.GetUnexpectedTokenMessage() );
      }
    }

    bool IsStackallocTypeUsagePart()
    {
      // A '*' or an empty rank '[]' or '[,' continues the stackalloc type; a sized '[', as in the
      // '[10]' of 'stackalloc int*[10]', does not.
      switch( (short) myLexer.TokenType )
      {
      case CSharpTokenType.ASTERISK:
        return true;
      case CSharpTokenType.LBRACKET:
        switch( (short) LexingService.LookaheadToken( myLexer, 1 ) )
        {
        case CSharpTokenType.RBRACKET:
        case CSharpTokenType.COMMA:
          return true;
        }
        break;
      }
      return false;
    }

    public override TreeElement parseUnsafeCodeStackAllocInitializer()
    {
      if( inUnsafeBlock )
      {
        return parseUnsafeCodeStackAllocInitializerInternal();
      }
      else
      {
        myLexer.Advance();
        throw new UnexpectedToken( ParserResources.GetUnexpectedTokenMessage() );
      }
    }

    public override TreeElement parseTypeUsageInStackAlloc()
    {
      CompositeElement result = (CompositeElement) parseTypeUsageInStackAllocInternal();
      // For 'int*[10]' the loop appends the '*' and stops at '[10]'.
      while( IsStackallocTypeUsagePart() )
      {
        TreeElement child = parseTypeConstructor();
        result.AppendNewChild( child );
      }
      return result;
    }

    public override TreeElement parseUnsafeCodeUnsafeStatement()
    {
      // The previous value is restored after the inner rule returns, so a nested unsafe statement
      // leaves the outer state as it was.
      bool oldInUnsafeBlock = inUnsafeBlock;
      inUnsafeBlock = true;
      TreeElement result = parseUnsafeCodeUnsafeStatementInternal();
      inUnsafeBlock = oldInUnsafeBlock;
      return result;
    }

    public override void parseForeachHeaderAux( CompositeElement result )
    {
      switch( (short) myLexer.TokenType )
      {
      case CSharpTokenType.IDENTIFIER:
      case CSharpTokenType.BOOL_KEYWORD:
      case CSharpTokenType.BYTE_KEYWORD:
      case CSharpTokenType.CHAR_KEYWORD:
      case CSharpTokenType.DECIMAL_KEYWORD:
      case CSharpTokenType.DOUBLE_KEYWORD:
      case CSharpTokenType.FLOAT_KEYWORD:
      case CSharpTokenType.INT_KEYWORD:
      case CSharpTokenType.LONG_KEYWORD:
      case CSharpTokenType.OBJECT_KEYWORD:
      case CSharpTokenType.SBYTE_KEYWORD:
      case CSharpTokenType.SHORT_KEYWORD:
      case CSharpTokenType.STRING_KEYWORD:
      case CSharpTokenType.VOID_KEYWORD:
      case CSharpTokenType.USHORT_KEYWORD:
      case CSharpTokenType.UINT_KEYWORD:
      case CSharpTokenType.ULONG_KEYWORD:
        break;
      default:
      {
        // A first token that cannot start a variable type gets an error node, and the base rule
        // still runs afterwards.
        if (ourForeachVariableExpected == null)
        {
          ourForeachVariableExpected = ParserResources.GetExpectedMessage( ParserResources.GetString( "IDS_FOREACH_VARIABLE_DECLARATION" ) );
        }

        TreeElement child = TreeElementFactory.createErrorElement( ourForeachVariableExpected );
        result.AppendNewChild( child );
        break;
      }
      }
      parseForeachHeaderAuxInternal( result );
    }
    public override void parseFunctionBody( CompositeElement result )
    {
      // With ExpandBlocks off, a body starting with '{' is not parsed. Tokens are consumed while
      // braces are counted, until the count returns to zero or input ends; for '{ { } }' the count
      // runs 1, 2, 1, 0. The range from the first '{' to the end of the last consumed token
      // becomes a ChameleonBlock. A body without '{', such as ';', is parsed normally.
      if( myExpandBlocks )
      {
        parseFunctionBodyInternal( result );
      }
      else
      {
        switch( (short) myLexer.TokenType )
        {
          case CSharpTokenType.LBRACE:
            int startOffset = myLexer.TokenStart;
            int endOffset;
            int braceCount = 0;

            do
            {
              switch (myLexer.TokenType)
              {
                case CSharpTokenType.LBRACE:
                  ++braceCount;
                  break;
                case CSharpTokenType.RBRACE:
                  --braceCount;
                  break;
              }
              // endOffset follows the last consumed token, so an unclosed body spans to the end of
              // input.
              endOffset = myLexer.TokenEnd;
              myLexer.Advance();
            }
            while (myLexer.TokenType >= 0 && braceCount > 0);

            result.AppendNewChild( new ChameleonBlock( myLexer.Buffer, startOffset, endOffset ) );
            break;

          default:
            parseFunctionBodyInternal( result );
            break;
        }
      }
    }

    public override TreeElement parseConstructorInitializer()
    {
      TreeElement result = parseConstructorInitializerInternal();
      // If the initializer is followed by ';' and then ')', an error node is appended to it and
      // skip is called on that node twice, once for each of those two tokens.
      if (myLexer.TokenType == CSharpTokenType.SEMICOLON &&
          LexingService.LookaheadToken( myLexer, 1 ) == CSharpTokenType.RPARENTH)
      {
        CompositeElement error = TreeElementFactory.createErrorElement(ParserResources.GetUnexpectedTokenMessage());
        ((CompositeElement)result).AppendNewChild (error);
        skip (error);
        skip (error);
      }
      return result;
    }
  }
}
