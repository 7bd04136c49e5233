/*
 * Recursive-descent parsing of C# blocks, statements and class members, each building tree nodes
 * from the shared lexer's tokens. A method that owns a production creates its node through
 * Factory, reads tokens and calls sub-parsers, appending each child. Methods that take a
 * CompositeElement append into the caller's node instead. Many methods end by testing the next
 * token against a follow set and throw FollowsFailure when it cannot come next. On a SyntaxError,
 * methods with a handleErrorIn method keep their partial node, add an error node and skip tokens;
 * the others attach their partial node to the error and rethrow it.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Parsing.Gen
{
internal abstract partial class CSharpParserGenerated
{
  /// <summary>
  /// <pre>
  /// &lt;block> ::=
  ///     <![CDATA['{']]> { &lt;statement-aux> } <![CDATA['}']]>
  /// </pre>
  /// Statements are parsed while the token can start one (TokenBitset_8). Case and default labels
  /// are statements here too, so a switch body is an ordinary block.
  /// </summary>
  public virtual TreeElement parseBlock()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // The node is created before any token is read, so every later failure has a non-null result
      // that keeps the brace and statements already parsed.
      result = Factory.createCompositeElement(ElementType.BLOCK);
      child = match(CSharpTokenType.LBRACE);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // TokenBitset_8 holds the tokens that can start a statement. A type of zero or below, such
      // as the -1 the lexer over no tokens reports, fails the tokenType > 0 test. That ends this
      // loop and passes every follow check in this parser without indexing a bitset.
      while (tokenType > 0 && TokenBitsets.TokenBitset_8[tokenType])
      {
        parseStatementAux(result);
        tokenType = myLexer.TokenType;
      }
      child = match(CSharpTokenType.RBRACE);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // After the closing brace only a TokenBitset_9 token may come; any other throws
      // FollowsFailure, which the catch below turns into an error node inside this block.
      if (tokenType > 0 && !TokenBitsets.TokenBitset_9[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage14());
      }
    }
    catch (SyntaxError error)
    {
      // A sub-parser that failed may carry its partial node in ParsingResult. Appending it here
      // keeps the tokens it consumed in the tree, and the error then carries this block as its
      // partial result.
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      if (result != null)
      {
        handleErrorInBlock(result, error);
      }
      else
      {
        // Reached only when the failure came before the node existed, so there is nothing to
        // recover into.
        throw error;
      }
    }
    return result;
  }

  protected virtual void handleErrorInBlock(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    // The error node follows the children parsed so far and takes every skipped token. Skipping
    // stops at a token in the block's follow set, one IsInFollow accepts, or the end. The block is
    // then returned as if it were complete.
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (!TokenBitsets.TokenBitset_9[tokenType] && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;boolean-expression> ::=
  ///     &lt;expression>
  /// </pre>
  /// Appends into the caller's node. Only RPARENTH (if, while, do, switch) or SEMICOLON (the for
  /// condition) may follow; stray tokens before them go into an error node.
  /// </summary>
  public virtual void parseBooleanExpression(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      // No node of its own: the expression and any error node go straight into the caller's
      // statement, which is why the catch does not set ParsingResult.
      child = parseExpression();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && tokenType != CSharpTokenType.RPARENTH && tokenType != CSharpTokenType.SEMICOLON)
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage15());
      }
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        handleErrorInBooleanExpression(result, error);
      }
      else
      {
        throw error;
      }
    }
  }

  protected virtual void handleErrorInBooleanExpression(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    // Recovery stops at the same two tokens the follow check allows, so the caller still finds its
    // ')' or ';' where it expects one.
    while (tokenType > 0 && (tokenType != CSharpTokenType.RPARENTH && tokenType != CSharpTokenType.SEMICOLON && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;break-statement> ::=
  ///     <![CDATA['break']]> <![CDATA[';']]>
  /// </pre>
  /// </summary>
  public virtual TreeElement parseBreakStatement()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.BREAK_STATEMENT);
      child = match(CSharpTokenType.BREAK_KEYWORD);
      result.AppendNewChild(child);
      child = match(CSharpTokenType.SEMICOLON);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // TokenBitset_10 is the follow set shared in this file by the break, continue and checked
      // statements, and each one's recovery skips to that same set.
      if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage16());
      }
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      if (result != null)
      {
        handleErrorInBreakStatement(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  protected virtual void handleErrorInBreakStatement(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (!TokenBitsets.TokenBitset_10[tokenType] && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;cast-expression> ::=
  ///     <![CDATA['(']]> &lt;type-usage> <![CDATA[')']]> &lt;unary-expression>
  /// </pre>
  /// Reached only after IsCastExpession has decided that the parenthesis opens a cast.
  /// </summary>
  public virtual TreeElement parseCastExpression()
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // No follow check and no local recovery: any failure goes back up with this partial cast as
      // ParsingResult, so a caller decides where to resync.
      result = Factory.createCompositeElement(ElementType.CAST_EXPRESSION);
      child = match(CSharpTokenType.LPARENTH);
      result.AppendNewChild(child);
      child = parseTypeUsage();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.RPARENTH);
      result.AppendNewChild(child);
      child = parseUnaryExpression();
      result.AppendNewChild(child);
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      throw error;
    }
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;catch-clauses> ::=
  ///     { <![CDATA['catch']]> ( &lt;specific-catch-clause> | &lt;general-catch-clause> ) }
  /// </pre>
  /// The catch keyword is matched here and handed to the clause; LPARENTH after it gives the
  /// specific form. The clauses go straight into the try statement, and only finally or a
  /// statement follow set token may come after them.
  /// </summary>
  public virtual void parseCatchClauses(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    TreeElement catchKeyword = null;
    try
    {
      tokenType = myLexer.TokenType;
      // Each pass takes one clause. The loop ends at the first token that is not 'catch', so zero
      // clauses pass here without error.
      while (tokenType == CSharpTokenType.CATCH_KEYWORD)
      {
        child = match(CSharpTokenType.CATCH_KEYWORD);
        catchKeyword = child;
        tokenType = myLexer.TokenType;
        // Example: 'catch (IOException e) { }' sees LPARENTH and takes the specific form, while
        // 'catch { }' takes the general one. Either clause receives the keyword already matched
        // here.
        if (tokenType == CSharpTokenType.LPARENTH)
        {
          child = parseSpecificCatchClause(catchKeyword);
          result.AppendNewChild(child);
        }
        else
        {
          child = parseGeneralCatchClause(catchKeyword);
          result.AppendNewChild(child);
        }
        tokenType = myLexer.TokenType;
      }
      tokenType = myLexer.TokenType;
      // A failed follow check still leaves every completed clause in the try statement, since each
      // was appended as soon as it returned.
      if (tokenType > 0 && !TokenBitsets.TokenBitset_12[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage17());
      }
    }
    catch (SyntaxError error)
    {
      // A keyword no clause took is kept in the try statement ahead of the partial clause.
      if (catchKeyword != null && catchKeyword.Parent == null)
      {
        result.AppendNewChild(catchKeyword);
      }
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        handleErrorInCatchClauses(result, error);
      }
      else
      {
        throw error;
      }
    }
  }

  protected virtual void handleErrorInCatchClauses(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (!TokenBitsets.TokenBitset_12[tokenType] && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;catch-variable-declaration> ::=
  ///     &lt;declared-type-usage> &lt;identifier>
  /// </pre>
  /// </summary>
  public virtual TreeElement parseCatchVariableDeclaration()
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // Example: 'IOException e' gives a type usage child followed by an identifier child.
      result = Factory.createCompositeElement(ElementType.CATCH_VARIABLE_DECLARATION);
      child = parseDeclaredTypeUsage();
      result.AppendNewChild(child);
      child = parseIdentifier();
      result.AppendNewChild(child);
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      throw error;
    }
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;checked-expression> ::=
  ///     <![CDATA['checked']]> <![CDATA['(']]> &lt;expression> <![CDATA[')']]>
  /// </pre>
  /// </summary>
  public virtual TreeElement parseCheckedExpression()
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.CHECKED_EXPRESSION);
      child = match(CSharpTokenType.CHECKED_KEYWORD);
      result.AppendNewChild(child);
      child = match(CSharpTokenType.LPARENTH);
      result.AppendNewChild(child);
      // The inner expression is appended into this node rather than returned, so the closing
      // parenthesis matched next sits beside it.
      parseErrorHandlingExpressionBeforeRPar(result);
      child = match(CSharpTokenType.RPARENTH);
      result.AppendNewChild(child);
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      throw error;
    }
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;checked-statement> ::=
  ///     <![CDATA['checked']]> &lt;block>
  /// </pre>
  /// </summary>
  public virtual TreeElement parseCheckedStatement()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.CHECKED_STATEMENT);
      child = match(CSharpTokenType.CHECKED_KEYWORD);
      result.AppendNewChild(child);
      // parseBlock recovers its own errors and returns its node, so a broken body normally comes
      // back as a block with an error node inside it.
      child = parseBlock();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage18());
      }
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      if (result != null)
      {
        handleErrorInCheckedStatement(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  protected virtual void handleErrorInCheckedStatement(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (!TokenBitsets.TokenBitset_10[tokenType] && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;class-body> ::=
  ///     <![CDATA['{']]> { &lt;class-member-declaration-aux> } <![CDATA['}']]>
  /// </pre>
  /// Classes, structs and interfaces share this body. Members are parsed while the token can
  /// start one (TokenBitset_13).
  /// </summary>
  public virtual TreeElement parseClassBody()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.CLASS_BODY);
      child = match(CSharpTokenType.LBRACE);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // TokenBitset_13 holds the tokens that can begin a member. The loop stops at the first token
      // outside it, normally the closing brace.
      while (tokenType > 0 && TokenBitsets.TokenBitset_13[tokenType])
      {
        parseClassMemberDeclarationAux(result);
        tokenType = myLexer.TokenType;
      }
      child = match(CSharpTokenType.RBRACE);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // After the body only a TokenBitset_14 token may come; recovery below skips to that set or
      // to a token IsInFollow accepts.
      if (tokenType > 0 && !TokenBitsets.TokenBitset_14[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage19());
      }
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      if (result != null)
      {
        handleErrorInClassBody(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  protected virtual void handleErrorInClassBody(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (!TokenBitsets.TokenBitset_14[tokenType] && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;class-declaration> ::=
  ///     <![CDATA['class']]> &lt;identifier> [ &lt;extends-list> ] &lt;class-body> [ <![CDATA[';']]> ]
  /// </pre>
  /// Attributes and modifiers are parsed by the caller and put first when present.
  /// </summary>
  public virtual TreeElement parseClassDeclaration(TreeElement attrs, TreeElement mods)
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.CLASS_DECLARATION);
      if (attrs != null)
      {
        child = attrs;
        result.AppendNewChild(child);
      }
      if (mods != null)
      {
        child = mods;
        result.AppendNewChild(child);
      }
      child = match(CSharpTokenType.CLASS_KEYWORD);
      result.AppendNewChild(child);
      child = parseIdentifier();
      result.AppendNewChild(child);
      // Appends into this node rather than returning a child, as
      // parseTypeParameterConstraintsClauses does below.
      parseTypeParameterListOpt(result);
      tokenType = myLexer.TokenType;
      // A colon after the name starts the base list, as in 'class A : B, I'.
      if (tokenType == CSharpTokenType.COLON)
      {
        child = parseExtendsList();
        result.AppendNewChild(child);
      }
      parseTypeParameterConstraintsClauses(result);
      child = parseClassBody();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // The trailing semicolon is optional and is kept in the node when present.
      if (tokenType == CSharpTokenType.SEMICOLON)
      {
        child = match(CSharpTokenType.SEMICOLON);
        result.AppendNewChild(child);
      }
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      // No local recovery: the error carries this partial declaration up, and a caller decides
      // where to resync.
      throw error;
    }
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;class-member-declaration> ::=
  ///     &lt;multiple-constant-declaration>
  ///   | &lt;multiple-event-declaration>
  ///   | &lt;conversion-operator-declaration>
  ///   | &lt;type-declaration>
  ///   | &lt;identifier> &lt;with-identifier-declaration>
  ///   | &lt;destructor-declaration>
  ///   | &lt;the-fmpio-declaration-aux>
  /// </pre>
  /// The struct member forms plus the destructor. A leading identifier is parsed here and passed
  /// on, because only the token after it tells a constructor from a typed member.
  /// </summary>
  public virtual void parseClassMemberDeclaration(CompositeElement result, TreeElement attrs, TreeElement mods)
  {
    short tokenType;
    TreeElement child = null;
    TreeElement id = null;
    try
    {
      // The tests run in order and the first that matches wins, so a token in more than one set
      // takes the earlier branch.
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.CONST_KEYWORD)
      {
        child = parseMultipleConstantDeclaration(attrs, mods);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.EVENT_KEYWORD)
      {
        child = parseMultipleEventDeclaration(attrs, mods);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.EXPLICIT_KEYWORD || tokenType == CSharpTokenType.IMPLICIT_KEYWORD)
      {
        child = parseConversionOperatorDeclaration(attrs, mods);
        result.AppendNewChild(child);
      }
      else if (tokenType > 0 && TokenBitsets.TokenBitset_38[tokenType])
      {
        child = parseTypeDeclaration(attrs, mods);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.IDENTIFIER)
      {
        // Example: for 'Foo(int x) { }' the name Foo is parsed here, and
        // parseWithIdentifierDeclaration then sees the '(' after it.
        child = parseIdentifier();
        id = child;
        parseWithIdentifierDeclaration(result, attrs, mods, id);
      }
      else if (tokenType == CSharpTokenType.TILDE)
      {
        child = parseDestructorDeclaration(attrs, mods);
        result.AppendNewChild(child);
      }
      else if (tokenType > 0 && TokenBitsets.TokenBitset_22[tokenType])
      {
        parseTheFMPIODeclarationAux(result, attrs, mods);
      }
      else
      {
        // No branch matched. The UnexpectedToken is caught below, where recovery skips to a
        // TokenBitset_16 token, one IsInFollow accepts, or the end.
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage21());
      }
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && !TokenBitsets.TokenBitset_16[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage22());
      }
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        // Handled here rather than rethrown; result is the caller's class body, so ParsingResult
        // is left as it is.
        handleErrorInClassMemberDeclaration(result, error);
      }
      else
      {
        throw error;
      }
    }
  }

  protected virtual void handleErrorInClassMemberDeclaration(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (!TokenBitsets.TokenBitset_16[tokenType] && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;class-member-declaration-aux> ::=
  ///     [ &lt;attribute-section-list> ] [ &lt;modifiers-list> ] &lt;class-member-declaration>
  /// </pre>
  /// Sets the class member context, so recovery inside a member stops at the next member start.
  /// Attributes or modifiers with no member after them stay in the body next to an error node.
  /// </summary>
  [ParsingContextAttribute(ParsingContext.CLASSMEMBERDECLARATIONAUX)]
  public virtual void parseClassMemberDeclarationAux(CompositeElement result)
  {
    // Saved here and restored in the finally, so the context is back to the caller's even when an
    // error escapes.
    ParsingContext oldContext_ = myCurrentContext; myCurrentContext = ParsingContext.CLASSMEMBERDECLARATIONAUX;
    short tokenType;
    TreeElement child = null;
    TreeElement attrs = null;
    TreeElement mods = null;
    try
    {
      try
      {
        tokenType = myLexer.TokenType;
        if (tokenType == CSharpTokenType.LBRACKET)
        {
          child = parseAttributeSectionList();
          attrs = child;
        }
        tokenType = myLexer.TokenType;
        // TokenBitset_18 tokens start a modifier list. TokenBitset_19 below must then hold a
        // member start, or UnexpectedToken is thrown with attrs and mods not yet attached.
        if (tokenType > 0 && TokenBitsets.TokenBitset_18[tokenType])
        {
          child = parseModifiersList();
          mods = child;
        }
        tokenType = myLexer.TokenType;
        if (tokenType > 0 && TokenBitsets.TokenBitset_19[tokenType])
        {
          parseClassMemberDeclaration(result, attrs, mods);
        }
        else
        {
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage23());
        }
        tokenType = myLexer.TokenType;
        if (tokenType > 0 && !TokenBitsets.TokenBitset_16[tokenType])
        {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage24());
        }
      }
      catch (SyntaxError error)
      {
        // Attributes or modifiers that no declaration took still have no parent. Appending them
        // keeps their tokens in the class body, ahead of the error node.
        if (attrs != null && attrs.Parent == null)
        {
          result.AppendNewChild(attrs);
        }
        if (mods != null && mods.Parent == null)
        {
          result.AppendNewChild(mods);
        }
        if (error.ParsingResult != null && result != null)
        {
          result.AppendNewChild(error.ParsingResult);
        }
        if (result != null)
        {
          handleErrorInClassMemberDeclarationAux(result, error);
        }
        else
        {
          throw error;
        }
      }
    } finally { myCurrentContext = oldContext_; }
  }

  protected virtual void handleErrorInClassMemberDeclarationAux(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    // Unlike most handlers here, this one ignores IsInFollow. It stops only at a TokenBitset_16
    // token or the end; that same set is the follow set the member checks above use.
    while (tokenType > 0 && !TokenBitsets.TokenBitset_16[tokenType])
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;compilation-unit> ::=
  ///     &lt;using-list> &lt;global-attribute-section-aux> { &lt;namespace-member-declaration-aux> }
  /// </pre>
  /// Appends into the file node and runs to the end of input.
  /// </summary>
  public virtual void parseCompilationUnit(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      // The order is fixed: using directives, then global attributes, then members until the end
      // of input.
      child = parseUsingList();
      result.AppendNewChild(child);
      parseGlobalAttributeSectionAux(result);
      tokenType = myLexer.TokenType;
      while (tokenType > 0)
      {
        // A token that starts no namespace member, such as a stray '}', is skipped into an error
        // node up to the next member, so the members after it still parse.
        if (TokenBitsets.TokenBitset_20[tokenType])
        {
          parseNamespaceMemberDeclarationAux(result);
        }
        else
        {
          // Here the current token is positive and outside TokenBitset_20, so the handler skips at
          // least one token and the loop always moves on.
          handleErrorInCompilationUnit(result, new FollowsFailure(ErrorMessages.GetErrorMessage25()));
        }
        tokenType = myLexer.TokenType;
      }
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        handleErrorInCompilationUnit(result, error);
      }
      else
      {
        throw error;
      }
    }
  }

  protected virtual void handleErrorInCompilationUnit(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    // Only a namespace member start or the end of input stops the skip.
    while (tokenType > 0 && !TokenBitsets.TokenBitset_20[tokenType])
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;constant-declaration> ::=
  ///     &lt;identifier> <![CDATA['=']]> &lt;constant-expression>
  /// </pre>
  /// </summary>
  public virtual TreeElement parseConstantDeclaration()
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // Example: for 'X = 1' this builds the identifier X, the '=' and the expression 1. There is
      // no follow check and no local recovery.
      result = Factory.createCompositeElement(ElementType.CONSTANT_DECLARATION);
      child = parseIdentifier();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.EQ);
      result.AppendNewChild(child);
      parseConstantExpression(result);
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      throw error;
    }
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;constant-expression> ::=
  ///     &lt;expression>
  /// </pre>
  /// Appends the expression into the caller's node, with no node of its own.
  /// </summary>
  public virtual void parseConstantExpression(CompositeElement result)
  {
    TreeElement child = null;
    try
    {
      // The catch only rethrows, so a failure goes back to the caller with whatever partial node
      // it already carries.
      child = parseExpression();
      result.AppendNewChild(child);
    }
    catch (SyntaxError error)
    {
      throw error;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;constructor-declaration> ::=
  ///     &lt;identifier> <![CDATA['(']]> &lt;formal-parameter-list> <![CDATA[')']]> [ &lt;constructor-initializer> ] &lt;function-body>
  /// </pre>
  /// The name was parsed by the caller, which saw LPARENTH after it.
  /// </summary>
  public virtual TreeElement parseConstructorDeclaration(TreeElement attrs, TreeElement mods, TreeElement id)
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.CONSTRUCTOR_DECLARATION);
      if (attrs != null)
      {
        child = attrs;
        result.AppendNewChild(child);
      }
      if (mods != null)
      {
        child = mods;
        result.AppendNewChild(child);
      }
      // The name was parsed by the caller and becomes a child after any attributes and modifiers.
      child = id;
      result.AppendNewChild(child);
      child = match(CSharpTokenType.LPARENTH);
      result.AppendNewChild(child);
      child = parseFormalParameterList();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.RPARENTH);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // A colon starts ': base(...)' or ': this(...)'; without it the body comes next.
      if (tokenType == CSharpTokenType.COLON)
      {
        child = parseConstructorInitializer();
        result.AppendNewChild(child);
      }
      // Appends the body into this node rather than returning it.
      parseFunctionBody(result);
    }
    catch (SyntaxError error)
    {
      if (id != null && id.Parent == null)
      {
        result.AppendNewChild(id);
      }
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      throw error;
    }
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;constructor-initializer> ::=
  ///     <![CDATA[':']]> ( <![CDATA['base']]> | <![CDATA['this']]> ) &lt;argument-list-aux>
  /// </pre>
  /// Only the constructor body, LBRACE or SEMICOLON, may follow.
  /// </summary>
  protected virtual TreeElement parseConstructorInitializerInternal()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.CONSTRUCTOR_INITIALIZER);
      child = match(CSharpTokenType.COLON);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // Exactly one of base or this must follow the colon; anything else throws UnexpectedToken,
      // which is recovered below.
      if (tokenType == CSharpTokenType.BASE_KEYWORD)
      {
        child = match(CSharpTokenType.BASE_KEYWORD);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.THIS_KEYWORD)
      {
        child = match(CSharpTokenType.THIS_KEYWORD);
        result.AppendNewChild(child);
      }
      else
      {
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage26());
      }
      // The arguments go straight into this node.
      parseArgumentListAux(result);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && tokenType != CSharpTokenType.LBRACE && tokenType != CSharpTokenType.SEMICOLON)
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage27());
      }
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      if (result != null)
      {
        // Recovered here rather than rethrown, so a bad initializer still returns its node. The
        // constructor then goes on to its body from wherever the skip stopped, such as '{' or ';'.
        handleErrorInConstructorInitializer(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  protected virtual void handleErrorInConstructorInitializer(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (tokenType != CSharpTokenType.LBRACE && tokenType != CSharpTokenType.SEMICOLON && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;continue-statement> ::=
  ///     <![CDATA['continue']]> <![CDATA[';']]>
  /// </pre>
  /// </summary>
  public virtual TreeElement parseContinueStatement()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.CONTINUE_STATEMENT);
      child = match(CSharpTokenType.CONTINUE_KEYWORD);
      result.AppendNewChild(child);
      child = match(CSharpTokenType.SEMICOLON);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // Uses the same statement follow set as break; a stray token after the semicolon is skipped
      // into an error node inside this statement.
      if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage28());
      }
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        error.ParsingResult = result;
      }
      if (result != null)
      {
        handleErrorInContinueStatement(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  protected virtual void handleErrorInContinueStatement(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (!TokenBitsets.TokenBitset_10[tokenType] && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }
}
}
