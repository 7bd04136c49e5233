/*
 * Recursive-descent rules for C# types, loops, jumps, if statements, parameter lists and indexer
 * and interface declarations. Each rule either builds a composite node and appends matched tokens
 * and sub-nodes to it in source order, or appends straight into a node the caller passes in. All
 * rules share the lexer position in myLexer and use TokenBitsets both to choose a branch and to
 * check what may follow a construct. On a SyntaxError a rule adds the partial node the error
 * carries to its own node and puts its own node on the error, so the partial tree grows outward as
 * the error rises. The statement rules and a few lists stop the error there: they add an error
 * element and skip tokens into it up to a point where parsing can resume.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Parsing.Gen
{
internal abstract partial class CSharpParserGenerated
{
  /// <summary>
  /// <pre>
  /// &lt;floating-point-type> ::=
  ///     <![CDATA['float']]>
  ///   | <![CDATA['double']]>
  /// </pre>
  /// </summary>
  public virtual void parseFloatingPointType(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      tokenType = myLexer.TokenType;
      // Only a float or double keyword is accepted, and it goes straight into the caller's node,
      // so this rule adds no node of its own.
      if (tokenType == CSharpTokenType.FLOAT_KEYWORD)
      {
        child = match(CSharpTokenType.FLOAT_KEYWORD);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.DOUBLE_KEYWORD)
      {
        child = match(CSharpTokenType.DOUBLE_KEYWORD);
        result.AppendNewChild(child);
      }
      else
      {
        // Nothing was consumed on this path, so the caller's catch sees the lexer still at the
        // offending token.
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage71());
      }
    }
    catch (SyntaxError error)
    {
      // No node was created here, so there is nothing to add to the error; it passes up unchanged
      // to the caller, which owns the node the keyword would have gone into.
      throw error;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;for-initializer> ::=
  ///     &lt;expression> { <![CDATA[',']]> &lt;expression> }
  ///   | &lt;multiple-local-variable-declaration>
  /// </pre>
  /// TokenBitset_3 also holds every token a declaration starts with, so the second branch is
  /// reached only through parseForInitializer, which tells a declaration by lookahead first.
  /// </summary>
  protected virtual TreeElement parseForInitializerInternal()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // The node is created before any token is read, so the catch below has a node to put partial
      // results into on every path except the one that drops it.
      result = Factory.createCompositeElement(ElementType.FOR_INITIALIZER);
      tokenType = myLexer.TokenType;
      // Example: in "for (i = 0, j = 1; ...)" the first token starts an expression, so the loop
      // reads i = 0, a COMMA and j = 1, and stops at the ';' that the for statement matches next.
      if (tokenType > 0 && TokenBitsets.TokenBitset_3[tokenType])
      {
        child = parseExpression();
        result.AppendNewChild(child);
        tokenType = myLexer.TokenType;
        while (tokenType == CSharpTokenType.COMMA)
        {
          child = match(CSharpTokenType.COMMA);
          result.AppendNewChild(child);
          child = parseExpression();
          result.AppendNewChild(child);
          tokenType = myLexer.TokenType;
        }
      }
      else if (tokenType > 0 && TokenBitsets.TokenBitset_22[tokenType])
      {
        child = parseMultipleLocalVariableDeclaration();
        result.AppendNewChild(child);
      }
      else
      {
        // No child has been appended on this path, so the empty node is dropped; the error then
        // leaves with no partial result of its own and the catch below rethrows it untouched.
        if (result.firstChild == null)
        {
          result = null;
        }
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage72());
      }
    }
    catch (SyntaxError error)
    {
      // The partial subtree from the failing callee becomes a child here and this node replaces it
      // on the error; the error is always rethrown, so recovery happens in a caller.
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
    // Reached only on success, as every failure leaves through the rethrow above.
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;for-iterator> ::=
  ///     &lt;expression> { <![CDATA[',']]> &lt;expression> }
  /// </pre>
  /// </summary>
  public virtual TreeElement parseForIterator()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // Unlike the initializer there is no branch test: parseForStatement checks TokenBitset_3
      // before calling, and a first token that cannot start an expression fails inside
      // parseExpression.
      result = Factory.createCompositeElement(ElementType.FOR_ITERATOR);
      child = parseExpression();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // Each COMMA must be followed by another expression; with "i++, )" the second
      // parseExpression fails, and the node holding i++ and the COMMA goes out on the error.
      while (tokenType == CSharpTokenType.COMMA)
      {
        child = match(CSharpTokenType.COMMA);
        result.AppendNewChild(child);
        child = parseExpression();
        result.AppendNewChild(child);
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
        error.ParsingResult = result;
      }
      throw error;
    }
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;for-statement> ::=
  ///     <![CDATA['for']]> <![CDATA['(']]> [ &lt;for-initializer> ] <![CDATA[';']]> [ &lt;boolean-expression> ] <![CDATA[';']]> [ &lt;for-iterator> ] <![CDATA[')']]> &lt;embedded-statement>
  /// </pre>
  /// Each of the three parts is parsed only when the token can start an expression or a
  /// declaration (TokenBitset_3), so "for (;;)" holds just the separators.
  /// </summary>
  public virtual TreeElement parseForStatement()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // Example: "for (int i = 0; i < n; i++) sum += i;" gives the for keyword, '(', an
      // initializer node, ';', the condition, ';', an iterator node, ')' and then the body.
      result = Factory.createCompositeElement(ElementType.FOR_STATEMENT);
      child = match(CSharpTokenType.FOR_KEYWORD);
      result.AppendNewChild(child);
      child = match(CSharpTokenType.LPARENTH);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && TokenBitsets.TokenBitset_3[tokenType])
      {
        child = parseForInitializer();
        result.AppendNewChild(child);
      }
      child = match(CSharpTokenType.SEMICOLON);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && TokenBitsets.TokenBitset_3[tokenType])
      {
        // parseBooleanExpression appends into this node rather than returning one, so the
        // condition sits as a direct child between the two SEMICOLON tokens.
        parseBooleanExpression(result);
      }
      child = match(CSharpTokenType.SEMICOLON);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && TokenBitsets.TokenBitset_3[tokenType])
      {
        child = parseForIterator();
        result.AppendNewChild(child);
      }
      child = match(CSharpTokenType.RPARENTH);
      result.AppendNewChild(child);
      // The body is written into this node by parseEmbeddedStatementAux, so it comes last, after
      // ')'.
      parseEmbeddedStatementAux(result);
      tokenType = myLexer.TokenType;
      // Follow check: after the whole statement the next token must be one TokenBitset_10 allows.
      // If not, a FollowsFailure is raised while the lexer still sits on that token, and the
      // handler skips from there. A token type of zero or below is not looked up and passes.
      if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage73());
      }
    }
    catch (SyntaxError error)
    {
      // The failing callee's partial node becomes a child here and this node replaces it on the
      // error. The error is then absorbed: the handler records it and the method returns the node
      // as if parsing had succeeded, so the enclosing rule keeps going.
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
        handleErrorInForStatement(result, error);
      }
      else
      {
        // Only when no node exists does the error go further up, as there is nothing to recover
        // into.
        throw error;
      }
    }
    // Returned both after success and after recovery; the two differ only by the error element
    // inside the node.
    return result;
  }

  /// <summary>
  /// Recovery: an error element holding the error's message goes after the partial children, and
  /// skip moves each following token into it until one that may follow a statement (TokenBitset_10)
  /// or one that IsInFollow accepts for an enclosing rule. If the lexer is already at such a token,
  /// the error element stays empty. It is virtual, so a subclass can change the recovery.
  /// </summary>
  protected virtual void handleErrorInForStatement(CompositeElement result, SyntaxError error)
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
  /// &lt;foreach-header> ::=
  ///     &lt;foreach-header-aux>
  /// </pre>
  /// Only RPARENTH may follow the header.
  /// </summary>
  public virtual TreeElement parseForeachHeader()
  {
    short tokenType;
    CompositeElement result = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.FOREACH_HEADER);
      parseForeachHeaderAux(result);
      tokenType = myLexer.TokenType;
      // The header must end right before ')': "int x in list)" leaves the lexer at ')' and passes,
      // while "int x in a b)" stops with b current and raises a FollowsFailure.
      if (tokenType > 0 && tokenType != CSharpTokenType.RPARENTH)
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage74());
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
        handleErrorInForeachHeader(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  /// <summary>
  /// Skips only up to ')' rather than to a statement follower, so after a broken header the foreach
  /// statement can still match its ')' and parse the body.
  /// </summary>
  protected virtual void handleErrorInForeachHeader(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (tokenType != CSharpTokenType.RPARENTH && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;foreach-header-aux> ::=
  ///     &lt;foreach-variable-declaration> <![CDATA['in']]> &lt;expression>
  /// </pre>
  /// Appends into the header node; a broken header is skipped up to RPARENTH.
  /// </summary>
  protected virtual void parseForeachHeaderAuxInternal(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      child = parseForeachVariableDeclaration();
      result.AppendNewChild(child);
      // 'in' is matched by token type; if it is missing the error rises here with the declaration
      // already appended.
      child = match(CSharpTokenType.IN_KEYWORD);
      result.AppendNewChild(child);
      child = parseExpression();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && tokenType != CSharpTokenType.RPARENTH)
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage75());
      }
    }
    catch (SyntaxError error)
    {
      // Unlike most rules here, this node is not put back on the error: the caller's header node
      // already holds the partial children, and handleErrorInForeachHeaderAux absorbs the error.
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        handleErrorInForeachHeaderAux(result, error);
      }
      else
      {
        // Reached only when the caller passed no node.
        throw error;
      }
    }
  }

  /// <summary>
  /// Uses the same stop set as handleErrorInForeachHeader, so recovery at either level leaves the
  /// lexer at ')' or at a token that an enclosing rule accepts.
  /// </summary>
  protected virtual void handleErrorInForeachHeaderAux(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (tokenType != CSharpTokenType.RPARENTH && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;foreach-statement> ::=
  ///     <![CDATA['foreach']]> <![CDATA['(']]> &lt;foreach-header> <![CDATA[')']]> &lt;embedded-statement>
  /// </pre>
  /// </summary>
  public virtual TreeElement parseForeachStatement()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // Example: "foreach (var x in xs) Use(x);" gives the foreach keyword, '(', a FOREACH_HEADER
      // node, ')' and the body appended by parseEmbeddedStatementAux.
      result = Factory.createCompositeElement(ElementType.FOREACH_STATEMENT);
      child = match(CSharpTokenType.FOREACH_KEYWORD);
      result.AppendNewChild(child);
      child = match(CSharpTokenType.LPARENTH);
      result.AppendNewChild(child);
      // parseForeachHeader recovers on its own, so a broken header still yields a node, and its
      // handler stops at ')' or at a token an enclosing rule accepts.
      child = parseForeachHeader();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.RPARENTH);
      result.AppendNewChild(child);
      parseEmbeddedStatementAux(result);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage76());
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
        handleErrorInForeachStatement(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  /// <summary>
  /// Same recovery as the for statement: tokens go into the error element until one may follow a
  /// statement or an enclosing rule expects it.
  /// </summary>
  protected virtual void handleErrorInForeachStatement(CompositeElement result, SyntaxError error)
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
  /// &lt;foreach-variable-declaration> ::=
  ///     &lt;type-usage> &lt;identifier>
  /// </pre>
  /// </summary>
  public virtual TreeElement parseForeachVariableDeclaration()
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // The type comes first, then the variable name: in "foreach (List<int> items in groups)"
      // parseTypeUsage reads List<int> and parseIdentifier reads items. This rule does not
      // recover, so a failure leaves with this partial node on the error.
      result = Factory.createCompositeElement(ElementType.FOREACH_VARIABLE_DECLARATION);
      child = parseTypeUsage();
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
  /// &lt;formal-parameter-list> ::=
  ///     [ &lt;parameter-aux> { <![CDATA[',']]> &lt;parameter-aux> } ]
  /// </pre>
  /// The list closes with RPARENTH (methods, constructors, operators, delegates) or RBRACKET
  /// (indexers); an empty list is an empty node.
  /// </summary>
  public virtual TreeElement parseFormalParameterList()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.FORMAL_PARAMETER_LIST);
      tokenType = myLexer.TokenType;
      // TokenBitset_28 decides whether a first parameter is present. parseParameterAux appends
      // each parameter into this node itself, so parameters and COMMA tokens are siblings: "(int
      // a, out string b)" gives a parameter, a COMMA and a parameter.
      if (tokenType > 0 && TokenBitsets.TokenBitset_28[tokenType])
      {
        parseParameterAux(result);
        tokenType = myLexer.TokenType;
        while (tokenType == CSharpTokenType.COMMA)
        {
          child = match(CSharpTokenType.COMMA);
          result.AppendNewChild(child);
          parseParameterAux(result);
          tokenType = myLexer.TokenType;
        }
      }
      tokenType = myLexer.TokenType;
      // After the parameters only a closing bracket or parenthesis may come, and the closer is not
      // consumed here because the caller matches it. With "(int a int b)" the loop ends after the
      // first parameter with int current, and the check fails.
      if (tokenType > 0 && tokenType != CSharpTokenType.RBRACKET && tokenType != CSharpTokenType.RPARENTH)
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage77());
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
        handleErrorInFormalParameterList(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  /// <summary>
  /// Skips up to either closing token, so methods and indexers can both still match their closer
  /// after a broken list.
  /// </summary>
  protected virtual void handleErrorInFormalParameterList(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (tokenType != CSharpTokenType.RBRACKET && tokenType != CSharpTokenType.RPARENTH && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;function-body> ::=
  ///     &lt;block>
  ///   | <![CDATA[';']]>
  /// </pre>
  /// Appends into the member's node. parseFunctionBody comes here for a body parsed at once.
  /// </summary>
  protected virtual void parseFunctionBodyInternal(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      tokenType = myLexer.TokenType;
      // The member's node gets either a BLOCK from parseBlock or the single ';' of a body-less
      // declaration; any other token throws without consuming anything.
      if (tokenType == CSharpTokenType.LBRACE)
      {
        child = parseBlock();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.SEMICOLON)
      {
        child = match(CSharpTokenType.SEMICOLON);
        result.AppendNewChild(child);
      }
      else
      {
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage78());
      }
    }
    catch (SyntaxError error)
    {
      throw error;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;general-catch-clause> ::=
  ///     <![CDATA['catch']]> &lt;block>
  /// </pre>
  /// The catch keyword was matched by parseCatchClauses.
  /// </summary>
  public virtual TreeElement parseGeneralCatchClause(TreeElement catchKeyword)
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // The keyword the caller matched becomes the first child, so the clause node spans its own
      // catch keyword.
      result = Factory.createCompositeElement(ElementType.GENERAL_CATCH_CLAUSE);
      child = catchKeyword;
      result.AppendNewChild(child);
      child = parseBlock();
      result.AppendNewChild(child);
    }
    catch (SyntaxError error)
    {
      // If the failure came before the keyword was attached, it is attached now so that the token
      // stays in the tree under this clause.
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
        error.ParsingResult = result;
      }
      throw error;
    }
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;goto-case-statement> ::=
  ///     <![CDATA['goto']]> <![CDATA['case']]> &lt;constant-expression> <![CDATA[';']]>
  ///   | <![CDATA['goto']]> <![CDATA['default']]> <![CDATA[';']]>
  /// </pre>
  /// The goto keyword was matched by parseJumpStatementAux.
  /// </summary>
  public virtual TreeElement parseGotoCaseStatement(TreeElement gotoKeyword)
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // Example: "goto case 2;" gives the goto keyword, the case keyword, the constant expression
      // appended into this node by parseConstantExpression, and ';'; "goto default;" has no
      // expression.
      result = Factory.createCompositeElement(ElementType.GOTO_CASE_STATEMENT);
      child = gotoKeyword;
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.CASE_KEYWORD)
      {
        child = match(CSharpTokenType.CASE_KEYWORD);
        result.AppendNewChild(child);
        parseConstantExpression(result);
      }
      else if (tokenType == CSharpTokenType.DEFAULT_KEYWORD)
      {
        child = match(CSharpTokenType.DEFAULT_KEYWORD);
        result.AppendNewChild(child);
      }
      else
      {
        // parseJumpStatementAux calls this rule only at case or default, so this throw is not
        // reached from there.
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage82());
      }
      child = match(CSharpTokenType.SEMICOLON);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage83());
      }
    }
    catch (SyntaxError error)
    {
      // The keyword comes from the caller; if the error struck before it was appended, it is
      // appended now, ahead of the partial children, so the node keeps source order.
      if (gotoKeyword != null && gotoKeyword.Parent == null)
      {
        result.AppendNewChild(gotoKeyword);
      }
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
        // The error ends here: the handler records it and the statement node is returned.
        handleErrorInGotoCaseStatement(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  protected virtual void handleErrorInGotoCaseStatement(CompositeElement result, SyntaxError error)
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
  /// &lt;goto-statement> ::=
  ///     <![CDATA['goto']]> &lt;label-reference-element> <![CDATA[';']]>
  /// </pre>
  /// The goto keyword was matched by parseJumpStatementAux.
  /// </summary>
  public virtual TreeElement parseGotoStatement(TreeElement gotoKeyword)
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.GOTO_STATEMENT);
      child = gotoKeyword;
      result.AppendNewChild(child);
      // parseLabelReferenceElement reads the target name; "goto done;" gives the goto keyword, the
      // label reference and ';'.
      child = parseLabelReferenceElement();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.SEMICOLON);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage84());
      }
    }
    catch (SyntaxError error)
    {
      if (gotoKeyword != null && gotoKeyword.Parent == null)
      {
        result.AppendNewChild(gotoKeyword);
      }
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
        handleErrorInGotoStatement(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  protected virtual void handleErrorInGotoStatement(CompositeElement result, SyntaxError error)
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
  /// &lt;if-statement> ::=
  ///     <![CDATA['if']]> <![CDATA['(']]> &lt;boolean-expression> <![CDATA[')']]> &lt;embedded-statement> [ <![CDATA['else']]> &lt;embedded-statement> ]
  /// </pre>
  /// An else always binds to the nearest if, as the nested if takes it before returning.
  /// </summary>
  public virtual TreeElement parseIfStatement()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // Example: "if (a) x(); else y();" gives the if keyword, '(', the condition appended by
      // parseBooleanExpression, ')', the then-statement, the else keyword and the else-statement,
      // all as direct children.
      result = Factory.createCompositeElement(ElementType.IF_STATEMENT);
      child = match(CSharpTokenType.IF_KEYWORD);
      result.AppendNewChild(child);
      child = match(CSharpTokenType.LPARENTH);
      result.AppendNewChild(child);
      parseBooleanExpression(result);
      child = match(CSharpTokenType.RPARENTH);
      result.AppendNewChild(child);
      parseEmbeddedStatementAux(result);
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.ELSE_KEYWORD)
      {
        child = match(CSharpTokenType.ELSE_KEYWORD);
        result.AppendNewChild(child);
        parseEmbeddedStatementAux(result);
      }
      // The follow check runs after the optional else, so an if without an else is checked at the
      // token after its then-statement.
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage86());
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
        handleErrorInIfStatement(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  protected virtual void handleErrorInIfStatement(CompositeElement result, SyntaxError error)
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
  /// &lt;indexer-declaration> ::=
  ///     &lt;type-usage> [ &lt;owner-qualification> ] <![CDATA['this']]> <![CDATA['[']]> &lt;formal-parameter-list> <![CDATA[']']]> <![CDATA['{']]> &lt;accessor-declarations> <![CDATA['}']]>
  /// </pre>
  /// Everything up to and including 'this' was parsed by the caller; owner is null for an
  /// unqualified indexer.
  /// </summary>
  public virtual TreeElement parseIndexerDeclaration(TreeElement attrs, TreeElement mods, TreeElement t, TreeElement owner, TreeElement access)
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // Example: "public int this[int i] { get { return 0; } }" has no attrs, so the node holds
      // the modifiers, the type, the this keyword passed in as access, '[', the parameters, ']',
      // '{', the accessors and '}'.
      result = Factory.createCompositeElement(ElementType.INDEXER_DECLARATION);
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
      child = t;
      result.AppendNewChild(child);
      child = owner;
      result.AppendNewChild(child);
      child = access;
      result.AppendNewChild(child);
      // '[' is matched here and ']' after the list, because parseFormalParameterList leaves its
      // closer to the caller.
      child = match(CSharpTokenType.LBRACKET);
      result.AppendNewChild(child);
      child = parseFormalParameterList();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.RBRACKET);
      result.AppendNewChild(child);
      child = match(CSharpTokenType.LBRACE);
      result.AppendNewChild(child);
      parseAccessorDeclarations(result);
      child = match(CSharpTokenType.RBRACE);
      result.AppendNewChild(child);
    }
    catch (SyntaxError error)
    {
      // t still has no parent only when it was not yet appended; then t, owner and access are
      // attached together in source order, so the tokens the caller already consumed stay in the
      // tree.
      if (t != null && t.Parent == null)
      {
        result.AppendNewChild(t);
        if (owner != null)
        {
          result.AppendNewChild(owner);
        }
        if (access != null)
        {
          result.AppendNewChild(access);
        }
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
  /// &lt;indexer-declaration-aux> ::=
  ///     <![CDATA['this']]> &lt;indexer-declaration>
  /// </pre>
  /// An unqualified indexer: the type is followed straight by 'this'.
  /// </summary>
  public virtual void parseIndexerDeclarationAux(CompositeElement result, TreeElement attrs, TreeElement mods, TreeElement t)
  {
    TreeElement child = null;
    TreeElement access = null;
    try
    {
      // 'this' is consumed here and passed as access with no owner, and the finished indexer node
      // goes into the member node the caller supplied.
      child = match(CSharpTokenType.THIS_KEYWORD);
      access = child;
      child = parseIndexerDeclaration(attrs, mods, t, null, access);
      result.AppendNewChild(child);
    }
    catch (SyntaxError error)
    {
      // If the error came before parseIndexerDeclaration took over the type, for example at a
      // missing 'this', the type and any this keyword that was read go into the caller's node; the
      // error is then rethrown for an enclosing rule to recover.
      if (t != null && t.Parent == null)
      {
        result.AppendNewChild(t);
        if (access != null)
        {
          result.AppendNewChild(access);
        }
      }
      throw error;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;integral-type> ::=
  ///     <![CDATA['sbyte']]> | <![CDATA['byte']]> | <![CDATA['short']]> | <![CDATA['ushort']]> | <![CDATA['int']]>
  ///   | <![CDATA['uint']]> | <![CDATA['long']]> | <![CDATA['ulong']]> | <![CDATA['char']]>
  /// </pre>
  /// </summary>
  public virtual void parseIntegralType(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      tokenType = myLexer.TokenType;
      // One branch per keyword, and the matched keyword goes into the caller's node, so "ulong"
      // adds a single ULONG_KEYWORD token there; any other token throws without consuming.
      if (tokenType == CSharpTokenType.SBYTE_KEYWORD)
      {
        child = match(CSharpTokenType.SBYTE_KEYWORD);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.BYTE_KEYWORD)
      {
        child = match(CSharpTokenType.BYTE_KEYWORD);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.SHORT_KEYWORD)
      {
        child = match(CSharpTokenType.SHORT_KEYWORD);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.USHORT_KEYWORD)
      {
        child = match(CSharpTokenType.USHORT_KEYWORD);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.INT_KEYWORD)
      {
        child = match(CSharpTokenType.INT_KEYWORD);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.UINT_KEYWORD)
      {
        child = match(CSharpTokenType.UINT_KEYWORD);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.LONG_KEYWORD)
      {
        child = match(CSharpTokenType.LONG_KEYWORD);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.ULONG_KEYWORD)
      {
        child = match(CSharpTokenType.ULONG_KEYWORD);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.CHAR_KEYWORD)
      {
        child = match(CSharpTokenType.CHAR_KEYWORD);
        result.AppendNewChild(child);
      }
      else
      {
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage87());
      }
    }
    catch (SyntaxError error)
    {
      throw error;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;interface-declaration> ::=
  ///     <![CDATA['interface']]> &lt;identifier> [ &lt;extends-list> ] &lt;class-body> [ <![CDATA[';']]> ]
  /// </pre>
  /// Interface members are read by the class body rules; their bodies are the ';' form of the
  /// function body.
  /// </summary>
  public virtual TreeElement parseInterfaceDeclaration(TreeElement attrs, TreeElement mods)
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // Example: "interface IStore<T> : IDisposable where T : class { void Save(T item); }" gives
      // the keyword, the name, the type parameter list, the extends list, the constraint clause
      // and the class body.
      result = Factory.createCompositeElement(ElementType.INTERFACE_DECLARATION);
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
      // Attributes and modifiers were parsed by the caller and are appended only when present; the
      // interface keyword itself is matched here.
      child = match(CSharpTokenType.INTERFACE_KEYWORD);
      result.AppendNewChild(child);
      child = parseIdentifier();
      result.AppendNewChild(child);
      // parseTypeParameterListOpt and parseTypeParameterConstraintsClauses append into this node
      // themselves, and each does nothing when its opening token ('<' or the identifier where) is
      // absent.
      parseTypeParameterListOpt(result);
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.COLON)
      {
        child = parseExtendsList();
        result.AppendNewChild(child);
      }
      // Constraints are read after the extends list and before the body; they are tried even
      // without a type parameter list, since only the where keyword is tested.
      parseTypeParameterConstraintsClauses(result);
      child = parseClassBody();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // A ';' after the closing brace is allowed and kept as the last child.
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
      throw error;
    }
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;iteration-statement-aux> ::=
  ///     &lt;while-statement>
  ///   | &lt;do-statement>
  ///   | &lt;for-statement>
  ///   | &lt;foreach-statement>
  /// </pre>
  /// </summary>
  public virtual void parseIterationStatementAux(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      tokenType = myLexer.TokenType;
      // The first keyword picks the statement, and the chosen statement's node goes into the
      // caller's node; the for and foreach rules recover from their own errors.
      if (tokenType == CSharpTokenType.WHILE_KEYWORD)
      {
        child = parseWhileStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.DO_KEYWORD)
      {
        child = parseDoStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.FOR_KEYWORD)
      {
        child = parseForStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.FOREACH_KEYWORD)
      {
        child = parseForeachStatement();
        result.AppendNewChild(child);
      }
      else
      {
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage88());
      }
    }
    catch (SyntaxError error)
    {
      throw error;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;jump-statement-aux> ::=
  ///     &lt;break-statement>
  ///   | &lt;continue-statement>
  ///   | <![CDATA['goto']]> ( &lt;goto-statement> | &lt;goto-case-statement> )
  ///   | &lt;return-statement>
  ///   | &lt;throw-statement>
  /// </pre>
  /// The goto keyword is matched here; the token after it picks a label or a case/default target.
  /// </summary>
  public virtual void parseJumpStatementAux(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    TreeElement gotoKeyword = null;
    try
    {
      tokenType = myLexer.TokenType;
      // Example: in "goto case 1;" the goto branch is taken and, once goto is matched, case is
      // current, so parseGotoCaseStatement gets the keyword; "goto end;" goes to
      // parseGotoStatement instead.
      if (tokenType == CSharpTokenType.BREAK_KEYWORD)
      {
        child = parseBreakStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.CONTINUE_KEYWORD)
      {
        child = parseContinueStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.GOTO_KEYWORD)
      {
        // The goto keyword is consumed before the choice and handed on, since the token after it
        // picks between the two goto rules.
        child = match(CSharpTokenType.GOTO_KEYWORD);
        gotoKeyword = child;
        tokenType = myLexer.TokenType;
        if (tokenType == CSharpTokenType.CASE_KEYWORD || tokenType == CSharpTokenType.DEFAULT_KEYWORD)
        {
          child = parseGotoCaseStatement(gotoKeyword);
          result.AppendNewChild(child);
        }
        else
        {
          child = parseGotoStatement(gotoKeyword);
          result.AppendNewChild(child);
        }
      }
      else if (tokenType == CSharpTokenType.RETURN_KEYWORD)
      {
        child = parseReturnStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.THROW_KEYWORD)
      {
        child = parseThrowStatement();
        result.AppendNewChild(child);
      }
      else
      {
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage89());
      }
    }
    catch (SyntaxError error)
    {
      // Covers an error after goto was matched but before a goto rule attached it: the keyword
      // goes into the caller's node so it is not lost.
      if (gotoKeyword != null && gotoKeyword.Parent == null)
      {
        result.AppendNewChild(gotoKeyword);
      }
      throw error;
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;label-declaration> ::=
  ///     &lt;identifier>
  /// </pre>
  /// </summary>
  public virtual TreeElement parseLabelDeclaration()
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // The single identifier gets a node of its own, so a label name is a declaration node rather
      // than a bare identifier token.
      result = Factory.createCompositeElement(ElementType.LABEL_DECLARATION);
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
}
}
