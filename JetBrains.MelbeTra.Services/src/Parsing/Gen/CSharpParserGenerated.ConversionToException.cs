/*
 * Recursive-descent parsing for C# conversion operators, creation expressions, declaration
 * statements, delegates, destructors, do loops, enums, equality expressions, events and catch
 * declarations, each reading the current token from myLexer and building a tree of
 * CompositeElement nodes. Methods that return a TreeElement create their own node from an
 * ElementType and append matched tokens and sub-results to it. On a SyntaxError they fold any
 * partial child into that node, store the node in error.ParsingResult and rethrow, so partial
 * trees travel upward with the exception. Void methods that take a result append straight into the
 * caller's node. Several methods require the next token to be in an expected follow set. On any
 * SyntaxError these methods call a matching handleErrorIn method, which wraps skipped tokens in an
 * error element, and then return normally instead of propagating.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Parsing.Gen
{
internal abstract partial class CSharpParserGenerated
{
  /// <summary>
  /// Builds a CONVERSION_OPERATOR_DECLARATION node. The caller parses the attributes and modifiers
  /// and passes them in, so they are appended first, ahead of the keyword; either one may be null
  /// and is then left out. The declarator and the body append straight into this node, so after a
  /// failure the node still holds every part already read.
  /// </summary>
  public virtual TreeElement parseConversionOperatorDeclaration(TreeElement attrs, TreeElement mods)
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      // The node is created inside the try, so result is non-null in the catch for any error
      // raised by the later steps.
      result = Factory.createCompositeElement(ElementType.CONVERSION_OPERATOR_DECLARATION);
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
      // Neither call returns a node: the declarator and parseFunctionBody append their tokens into
      // result themselves.
      parseConversionOperatorDeclarator(result);
      parseFunctionBody(result);
    }
    catch (SyntaxError error)
    {
      // A partial child carried by the exception is first attached under this node, and then this
      // node replaces it as the carried result. The caller therefore receives one subtree holding
      // everything parsed so far, for example the attributes, the implicit keyword and an
      // incomplete target type.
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
  /// Appends "implicit" or "explicit", then "operator", the target type and the parenthesised
  /// parameter list into the caller's node. It builds no node of its own and does no recovery: any
  /// SyntaxError is rethrown unchanged, and the children already appended stay in the caller's
  /// node.
  /// </summary>
  public virtual void parseConversionOperatorDeclarator(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      tokenType = myLexer.TokenType;
      switch (tokenType)
      {
        case CSharpTokenType.IMPLICIT_KEYWORD:
          child = match(CSharpTokenType.IMPLICIT_KEYWORD);
          result.AppendNewChild(child);
          break;
        case CSharpTokenType.EXPLICIT_KEYWORD:
          child = match(CSharpTokenType.EXPLICIT_KEYWORD);
          result.AppendNewChild(child);
          break;
        default:
          // Any token other than the two keywords fails here, before anything is appended.
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage29());
      }
      child = match(CSharpTokenType.OPERATOR_KEYWORD);
      result.AppendNewChild(child);
      child = parseTypeUsage();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.LPARENTH);
      result.AppendNewChild(child);
      child = parseFormalParameterList();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.RPARENTH);
      result.AppendNewChild(child);
    }
    catch (SyntaxError error)
    {
      throw error;
    }
  }

  /// <summary>
  /// Chooses the creation form from the token after the type: "(" leads to object creation, and "["
  /// or "*" lead to array creation. The caller has already consumed the new keyword and the type t,
  /// so both are handed on and the chosen method places them in its own node.
  /// </summary>
  public virtual TreeElement parseCreationExpression(TreeElement newKeyword, TreeElement t)
  {
    short tokenType;
    TreeElement result = null;
    try
    {
      tokenType = myLexer.TokenType;
      switch (tokenType)
      {
        case CSharpTokenType.LPARENTH:
          result = parseObjectCreationExpression(newKeyword, t);
          break;
        case CSharpTokenType.LBRACKET:
        case CSharpTokenType.ASTERISK:
          result = parseArrayCreationExpression(newKeyword, t);
          break;
        default:
        {
          // On any other token, the new keyword and type already consumed are put into an error
          // element so they stay in the tree. That element becomes the carried result of the
          // thrown error.
          CompositeElement unexpectedToken = TreeElementFactory.createErrorElement(String.Empty);
          if (newKeyword != null)
            unexpectedToken.AppendNewChild(newKeyword);
          if (t != null)
            unexpectedToken.AppendNewChild(t);
          result = unexpectedToken;
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage30());
        }
      }
    }
    catch (SyntaxError error)
    {        
      // The carried result is filled only when nothing deeper set one, so a partial node from the
      // object or array creation method is kept rather than overwritten by this method's value.
      if (error.ParsingResult == null)
        error.ParsingResult = result;
      throw error;
    }
    return result;
  }

  /// <summary>
  /// Picks a statement kind from the current token and tests in a fixed order: TokenBitset_3 for
  /// expression statements, then TokenBitset_21 for declarations, then an identifier for labels,
  /// then case or default for switch labels. The first matching test wins, so a token present in
  /// both bitsets is parsed as an expression statement, and reordering the tests changes which
  /// statement is built. Errors pass through without wrapping.
  /// </summary>
  protected virtual void parseDeclarationOrExpressionOrLabelStatementInternal(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      tokenType = myLexer.TokenType;
      // The tokenType > 0 guard keeps a zero or negative token type from being used as a bitset
      // index. The same guard appears before every bitset lookup in this class.
      if (tokenType > 0 && TokenBitsets.TokenBitset_3[tokenType])
      {
        child = parseExpressionStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType > 0 && TokenBitsets.TokenBitset_21[tokenType])
      {
        child = parseDeclarationStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.IDENTIFIER)
      {
        child = parseLabelStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.CASE_KEYWORD || tokenType == CSharpTokenType.DEFAULT_KEYWORD)
      {
        child = parseSwitchLabelStatement();
        result.AppendNewChild(child);
      }
      else
      {
         throw new UnexpectedToken(ErrorMessages.GetErrorMessage31());
      }
    }
    catch (SyntaxError error)
    {
      throw error;
    }
  }

  /// <summary>
  /// Parses a local constant or variable declaration that ends in a semicolon and wraps it in a
  /// DECLARATION_STATEMENT node. Unlike the purely propagating methods, it recovers: once a node
  /// exists, the catch calls handleErrorInDeclarationStatement, and the method returns the node
  /// normally instead of rethrowing.
  /// </summary>
  public virtual TreeElement parseDeclarationStatement()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.DECLARATION_STATEMENT);
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.CONST_KEYWORD)
      {
        // "const" is tested before TokenBitset_22, so a const declaration always takes this
        // branch, even if the keyword is also in that set.
        child = parseMultipleLocalConstantDeclaration();
        result.AppendNewChild(child);
        child = match(CSharpTokenType.SEMICOLON);
        result.AppendNewChild(child);
      }
      else if (tokenType > 0 && TokenBitsets.TokenBitset_22[tokenType])
      {
        child = parseMultipleLocalVariableDeclaration();
        result.AppendNewChild(child);
        child = match(CSharpTokenType.SEMICOLON);
        result.AppendNewChild(child);
      }
      else
      {
        // The node was created just above and has no child yet, so result becomes null. The catch
        // then sees a null result and rethrows instead of recovering, so no empty
        // DECLARATION_STATEMENT is left behind.
        if (result.firstChild == null)
        {
          result = null;
        }
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage32());
      }
      tokenType = myLexer.TokenType;
      // Follow check: after the semicolon, the next token must be in TokenBitset_10. Otherwise the
      // FollowsFailure is caught below by this same method, which turns it into recovery rather
      // than a failure for the caller.
      if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage33());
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
      // Recovery runs only when a node exists; a mismatch on the first token leaves result null,
      // and that error still propagates.
      if (result != null)
      {
        handleErrorInDeclarationStatement(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  /// <summary>
  /// Appends an error element labelled with the error message and moves tokens into it until the
  /// current token is in TokenBitset_10, IsInFollow accepts it, or the lexer reports a token type
  /// of zero or less. For example, if two tokens outside both sets come before one inside
  /// TokenBitset_10, both are moved into the error element and the loop stops on the third.
  /// </summary>
  protected virtual void handleErrorInDeclarationStatement(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    // The token type is read again after every skip, and the loop ends only once that value is one
    // the condition rejects.
    while (tokenType > 0 && (!TokenBitsets.TokenBitset_10[tokenType] && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// Parses a type reference: a named type when the token is an identifier, or a predefined type
  /// when it is in TokenBitset_23. parseTypeName appends the named form directly into this node,
  /// while the predefined form arrives as one child node.
  /// </summary>
  public virtual TreeElement parseDeclaredTypeUsage()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.DECLARED_TYPE_USAGE);
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.IDENTIFIER)
      {
        parseTypeName(result);
      }
      else if (tokenType > 0 && TokenBitsets.TokenBitset_23[tokenType])
      {
        child = parsePredefinedTypeReference();
        result.AppendNewChild(child);
      }
      else
      {
        // Same empty-node rule as in parseDeclarationStatement. Nothing has been appended yet, so
        // result is nulled, and the thrown error carries no DECLARED_TYPE_USAGE node.
        if (result.firstChild == null)
        {
          result = null;
        }
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage34());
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
  /// Reads "delegate", the return type, the name, optional type parameters, the parenthesised
  /// parameters, constraint clauses and ";" into a DELEGATE_DECLARATION node, placing the caller's
  /// attributes and modifiers first. Afterwards the next token must be in TokenBitset_24. Any error
  /// raised once the node exists is recovered by handleErrorInDelegateDeclaration, and the node is
  /// returned.
  /// </summary>
  public virtual TreeElement parseDelegateDeclaration(TreeElement attrs, TreeElement mods)
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.DELEGATE_DECLARATION);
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
      child = match(CSharpTokenType.DELEGATE_KEYWORD);
      result.AppendNewChild(child);
      child = parseTypeUsage();
      result.AppendNewChild(child);
      child = parseIdentifier();
      result.AppendNewChild(child);
      // The type parameter list and the constraint clauses are appended straight into the node by
      // their own methods.
      parseTypeParameterListOpt(result);
      child = match(CSharpTokenType.LPARENTH);
      result.AppendNewChild(child);
      child = parseFormalParameterList();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.RPARENTH);
      result.AppendNewChild(child);
      parseTypeParameterConstraintsClauses(result);
      child = match(CSharpTokenType.SEMICOLON);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && !TokenBitsets.TokenBitset_24[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage35());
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
        handleErrorInDelegateDeclaration(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  /// <summary>
  /// Uses the same skip loop as handleErrorInDeclarationStatement but stops at tokens in
  /// TokenBitset_24. That is the set used by the follow check in parseDelegateDeclaration, so
  /// recovery and the follow check agree on where a delegate ends.
  /// </summary>
  protected virtual void handleErrorInDelegateDeclaration(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (!TokenBitsets.TokenBitset_24[tokenType] && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// Parses "~", the name, "(", the parameters, ")" and a function body into a
  /// DESTRUCTOR_DECLARATION node, after the caller's attributes and modifiers. It does no recovery:
  /// partial nodes are wrapped and the error is rethrown.
  /// </summary>
  public virtual TreeElement parseDestructorDeclaration(TreeElement attrs, TreeElement mods)
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.DESTRUCTOR_DECLARATION);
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
      child = match(CSharpTokenType.TILDE);
      result.AppendNewChild(child);
      child = parseIdentifier();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.LPARENTH);
      result.AppendNewChild(child);
      child = parseFormalParameterList();
      result.AppendNewChild(child);
      child = match(CSharpTokenType.RPARENTH);
      result.AppendNewChild(child);
      parseFunctionBody(result);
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
  /// Parses "do", the body, "while", "(", the condition, ")" and ";" into a DO_STATEMENT node,
  /// matching them in the order they are written. The body goes through parseEmbeddedStatementAux,
  /// which recovers on its own because result is non-null. A broken body therefore leaves an error
  /// element inside this node, and parsing continues with the match of "while".
  /// </summary>
  public virtual TreeElement parseDoStatement()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.DO_STATEMENT);
      child = match(CSharpTokenType.DO_KEYWORD);
      result.AppendNewChild(child);
      parseEmbeddedStatementAux(result);
      child = match(CSharpTokenType.WHILE_KEYWORD);
      result.AppendNewChild(child);
      child = match(CSharpTokenType.LPARENTH);
      result.AppendNewChild(child);
      parseBooleanExpression(result);
      child = match(CSharpTokenType.RPARENTH);
      result.AppendNewChild(child);
      child = match(CSharpTokenType.SEMICOLON);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      // Follow check against TokenBitset_10; a failure here is handled by handleErrorInDoStatement
      // in the catch below.
      if (tokenType > 0 && !TokenBitsets.TokenBitset_10[tokenType])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage36());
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
        handleErrorInDoStatement(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  /// <summary>
  /// Skips tokens into an error element until the token is in TokenBitset_10, IsInFollow accepts
  /// it, or the token type is zero or less.
  /// </summary>
  protected virtual void handleErrorInDoStatement(CompositeElement result, SyntaxError error)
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
  /// Parses a primary expression followed by an argument list into an ELEMENT_ACCESS_EXPRESSION
  /// node. The two helper calls append their parts directly into the node. Errors are wrapped and
  /// rethrown.
  /// </summary>
  protected virtual TreeElement parseElementAccessExpressionInternal()
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.ELEMENT_ACCESS_EXPRESSION);
      child = parsePrimaryExpression();
      result.AppendNewChild(child);
      parseArgumentListAux2(result);
      parseAdditionalArgumentListFollow(result);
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
  /// Parses one statement into the caller's node and then requires a token from TokenBitset_10. It
  /// creates no node, so on error it never sets error.ParsingResult. Instead it appends any carried
  /// partial child to the caller's node, recovers, and returns normally.
  /// </summary>
  public virtual void parseEmbeddedStatementAux(CompositeElement result)
  {
    try
    {
      parseStatementAux(result);
      short tokenType_ = myLexer.TokenType;
      if (tokenType_ > 0 && !TokenBitsets.TokenBitset_10[tokenType_])
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage37());
      }
    }
    catch (SyntaxError error)
    {
      // The carried child is attached before recovery, so tokens parsed before the failure stay in
      // the tree ahead of the error element.
      if (error.ParsingResult != null && result != null)
      {
        result.AppendNewChild(error.ParsingResult);
      }
      if (result != null)
      {
        handleErrorInEmbeddedStatementAux(result, error);
      }
      else
      {
        throw error;
      }
    }
  }

  /// <summary>
  /// Uses the same stop conditions as the do-statement recovery: TokenBitset_10, IsInFollow, or a
  /// token type of zero or less.
  /// </summary>
  protected virtual void handleErrorInEmbeddedStatementAux(CompositeElement result, SyntaxError error)
  {
    short tokenType_;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType_ = myLexer.TokenType;
    while (tokenType_ > 0 && (!TokenBitsets.TokenBitset_10[tokenType_] && !IsInFollow(tokenType_)))
    {
      skip(unexpectedTokens);
      tokenType_ = myLexer.TokenType;
    }
  }

  /// <summary>
  /// Dispatches on the first token to the embedded statement kinds handled here: block, empty
  /// statement, selection, iteration, jump (TokenBitset_25), try, checked, unchecked, lock, using,
  /// fixed and unsafe. Helpers named Aux append into result themselves; every other branch returns
  /// a node that is appended here. Errors pass through unchanged.
  /// </summary>
  public virtual void parseEmbeddedStatementNoIdentifier(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.LBRACE)
      {
        child = parseBlock();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.SEMICOLON)
      {
        child = parseEmptyStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.IF_KEYWORD || tokenType == CSharpTokenType.SWITCH_KEYWORD)
      {
        parseSelectionStatementAux(result);
      }
      else if (tokenType == CSharpTokenType.WHILE_KEYWORD || tokenType == CSharpTokenType.FOR_KEYWORD || tokenType == CSharpTokenType.FOREACH_KEYWORD || tokenType == CSharpTokenType.DO_KEYWORD)
      {
        parseIterationStatementAux(result);
      }
      else if (tokenType > 0 && TokenBitsets.TokenBitset_25[tokenType])
      {
        parseJumpStatementAux(result);
      }
      else if (tokenType == CSharpTokenType.TRY_KEYWORD)
      {
        child = parseTryStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.CHECKED_KEYWORD)
      {
        child = parseCheckedStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.UNCHECKED_KEYWORD)
      {
        child = parseUncheckedStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.LOCK_KEYWORD)
      {
        child = parseLockStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.USING_KEYWORD)
      {
        child = parseUsingStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.FIXED_KEYWORD)
      {
        child = parseUnsafeCodeFixedStatement();
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.UNSAFE_KEYWORD)
      {
        child = parseUnsafeCodeUnsafeStatement();
        result.AppendNewChild(child);
      }
      else
      {
        // An identifier also ends up here, since no branch tests for it.
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage38());
      }
    }
    catch (SyntaxError error)
    {
      throw error;
    }
  }

  /// <summary>
  /// Wraps a single ";" in an EMPTY_STATEMENT node.
  /// </summary>
  public virtual TreeElement parseEmptyStatement()
  {
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.EMPTY_STATEMENT);
      child = match(CSharpTokenType.SEMICOLON);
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
  /// Parses ":" and the underlying type of an enum into an ENUM_BASE node. A token outside
  /// TokenBitset_22 is not rejected with UnexpectedToken; it is consumed by parseErrorElement
  /// instead. The next token must then be "{", otherwise handleErrorInEnumBase skips up to it.
  /// </summary>
  public virtual TreeElement parseEnumBase()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.ENUM_BASE);
      child = match(CSharpTokenType.COLON);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && TokenBitsets.TokenBitset_22[tokenType])
      {
         child = parseDeclaredTypeUsage();
         result.AppendNewChild(child);
      }
      else if (tokenType > 0 && TokenBitsets.TokenBitset_0[tokenType])
      {
         child = parseErrorElement();
         result.AppendNewChild(child);
      }
      else
      {
        child = parseErrorElement();
        result.AppendNewChild(child);
      }
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && tokenType != CSharpTokenType.LBRACE)
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage39());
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
        handleErrorInEnumBase(result, error);
      }
      else
      {
        throw error;
      }
    }
    return result;
  }

  /// <summary>
  /// Stops at "{" so that a caller such as parseEnumDeclaration can go on to the body. It also
  /// stops at a token accepted by IsInFollow or at a token type of zero or less.
  /// </summary>
  protected virtual void handleErrorInEnumBase(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (tokenType != CSharpTokenType.LBRACE && !IsInFollow(tokenType)))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// Parses "{", comma-separated enum members and "}" into an ENUM_BODY node. Members are read only
  /// when the first token after the brace is in TokenBitset_0; otherwise "}" is matched at once.
  /// Each member goes through parseEnumMemberDeclarationAux, which recovers up to the next comma or
  /// "}", so one bad member does not end the list.
  /// </summary>
  protected virtual TreeElement parseEnumBodyInternal()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.ENUM_BODY);
      child = match(CSharpTokenType.LBRACE);
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && TokenBitsets.TokenBitset_0[tokenType])
      {
        parseEnumMemberDeclarationAux(result);
        tokenType = myLexer.TokenType;
        // For "A, B = 2 }" after the first member, the comma is matched, "B = 2" is read as the
        // next member, and the loop stops at "}".
        while (tokenType == CSharpTokenType.COMMA)
        {
          child = match(CSharpTokenType.COMMA);
          result.AppendNewChild(child);
          parseEnumMemberDeclarationAux(result);
          tokenType = myLexer.TokenType;
        }
        tokenType = myLexer.TokenType;
        if (tokenType == CSharpTokenType.COMMA)
        {
          child = match(CSharpTokenType.COMMA);
          result.AppendNewChild(child);
        }
      }
      child = match(CSharpTokenType.RBRACE);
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
  /// Parses "enum", the name, an optional base (read only when ":" follows the name), the body and
  /// an optional ";" into an ENUM_DECLARATION node, after the caller's attributes and modifiers.
  /// Errors are wrapped and rethrown.
  /// </summary>
  public virtual TreeElement parseEnumDeclaration(TreeElement attrs, TreeElement mods)
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.ENUM_DECLARATION);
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
      child = match(CSharpTokenType.ENUM_KEYWORD);
      result.AppendNewChild(child);
      child = parseIdentifier();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.COLON)
      {
        child = parseEnumBase();
        result.AppendNewChild(child);
      }
      child = parseEnumBody();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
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
  /// Parses an optional attribute section list (when "[" comes first), the member name and an
  /// optional "= expression" initializer into an ENUM_MEMBER_DECLARATION node.
  /// </summary>
  public virtual TreeElement parseEnumMemberDeclaration()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.ENUM_MEMBER_DECLARATION);
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.LBRACKET)
      {
        child = parseAttributeSectionList();
        result.AppendNewChild(child);
      }
      child = parseIdentifier();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.EQ)
      {
        child = match(CSharpTokenType.EQ);
        result.AppendNewChild(child);
        child = parseExpression();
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
  /// Parses one enum member inside the ENUMMEMBERDECLARATIONAUX context. A member starts with an
  /// identifier or "["; any other token is consumed as an error element. Afterwards the token must
  /// be "," or "}". Any error is recovered by skipping to one of those two, so the comma loop in
  /// the enum body can continue.
  /// </summary>
  [ParsingContextAttribute(ParsingContext.ENUMMEMBERDECLARATIONAUX)]
  public virtual void parseEnumMemberDeclarationAux(CompositeElement result)
  {
    // The previous context is saved here and restored in the finally block, so it is put back
    // whether the method returns normally or rethrows.
    ParsingContext oldContext_ = myCurrentContext; myCurrentContext = ParsingContext.ENUMMEMBERDECLARATIONAUX;
    short tokenType;
    TreeElement child = null;
    try
    {
      try {
        tokenType = myLexer.TokenType;
        if (tokenType == CSharpTokenType.IDENTIFIER || tokenType == CSharpTokenType.LBRACKET)
        {
          child = parseEnumMemberDeclaration();
          result.AppendNewChild(child);
        }
        else if (tokenType > 0 && TokenBitsets.TokenBitset_0[tokenType])
        {
           child = parseErrorElement();
           result.AppendNewChild(child);
        }
        else
        {
          child = parseErrorElement();
          result.AppendNewChild(child);
        }
        tokenType = myLexer.TokenType;
        if (tokenType > 0 && tokenType != CSharpTokenType.COMMA && tokenType != CSharpTokenType.RBRACE)
        {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage40());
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
          handleErrorInEnumMemberDeclarationAux(result, error);
        }
        else
        {
          throw error;
        }
      }
    } finally { myCurrentContext = oldContext_; }
  }

  /// <summary>
  /// Unlike the other recovery methods, this one does not consult IsInFollow: it stops only at ",",
  /// "}" or a token type of zero or less. For example, in "A 5, B }" the 5 fails the follow check,
  /// is skipped into the error element, and the loop stops at the comma.
  /// </summary>
  protected virtual void handleErrorInEnumMemberDeclarationAux(CompositeElement result, SyntaxError error)
  {
    short tokenType;
    CompositeElement unexpectedTokens = TreeElementFactory.createErrorElement(error.Message);
    result.AppendNewChild(unexpectedTokens);
    tokenType = myLexer.TokenType;
    while (tokenType > 0 && (tokenType != CSharpTokenType.COMMA && tokenType != CSharpTokenType.RBRACE))
    {
      skip(unexpectedTokens);
      tokenType = myLexer.TokenType;
    }
  }

  /// <summary>
  /// Parses an expression, then "==" or "!=", then another expression into an EQUALITY_EXPRESSION
  /// node. Both operands are read with parseExpression. The left operand is appended before the
  /// operator is tested, so when the operator is missing the node normally keeps that child and is
  /// carried by the thrown error.
  /// </summary>
  public virtual TreeElement parseEqualityExpression()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.EQUALITY_EXPRESSION);
      child = parseExpression();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.EQEQ)
      {
        child = match(CSharpTokenType.EQEQ);
        result.AppendNewChild(child);
      }
      else if (tokenType == CSharpTokenType.NE)
      {
        child = match(CSharpTokenType.NE);
        result.AppendNewChild(child);
      }
      else
      {
        if (result.firstChild == null)
        {
          result = null;
        }
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage41());
      }
      child = parseExpression();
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
  /// Parses an expression that must be followed by ")". On error it skips up to ")", a token
  /// accepted by IsInFollow, or a token type of zero or less, so the closing parenthesis remains
  /// for the caller to match.
  /// </summary>
  public virtual void parseErrorHandlingExpressionBeforeRPar(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      child = parseExpression();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && tokenType != CSharpTokenType.RPARENTH)
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage42());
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
        handleErrorInErrorHandlingExpressionBeforeRPar(result, error);
      }
      else
      {
        throw error;
      }
    }
  }

  /// <summary>
  /// Skips into an error element until ")", a token accepted by IsInFollow, or a token type of zero
  /// or less.
  /// </summary>
  protected virtual void handleErrorInErrorHandlingExpressionBeforeRPar(CompositeElement result, SyntaxError error)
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
  /// Same steps as parseErrorHandlingExpressionBeforeRPar, but with its own error message and
  /// recovery method.
  /// </summary>
  public virtual void parseErrorHandlingExpressionLockStatement(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      child = parseExpression();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && tokenType != CSharpTokenType.RPARENTH)
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage43());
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
        handleErrorInErrorHandlingExpressionLockStatement(result, error);
      }
      else
      {
        throw error;
      }
    }
  }

  /// <summary>
  /// Uses the same stop conditions as the other recovery loops that run up to ")".
  /// </summary>
  protected virtual void handleErrorInErrorHandlingExpressionLockStatement(CompositeElement result, SyntaxError error)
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
  /// The type counterpart: parses a type usage that must be followed by ")", and recovers by
  /// skipping up to ")".
  /// </summary>
  public virtual void parseErrorHandlingTypeUsageBeforeRPar(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      child = parseTypeUsage();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && tokenType != CSharpTokenType.RPARENTH)
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage44());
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
        handleErrorInErrorHandlingTypeUsageBeforeRPar(result, error);
      }
      else
      {
        throw error;
      }
    }
  }

  /// <summary>
  /// Stops at ")", a token accepted by IsInFollow, or a token type of zero or less.
  /// </summary>
  protected virtual void handleErrorInErrorHandlingTypeUsageBeforeRPar(CompositeElement result, SyntaxError error)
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
  /// Reads accessor declarations while the current token is one of four values, two of them an
  /// identifier and "[", and appends each one to the caller's node. If the first token matches none
  /// of them, no accessor is read.
  /// </summary>
  public virtual void parseEventAccessorDeclarations(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      tokenType = myLexer.TokenType;
      while (tokenType == 32 || tokenType == CSharpTokenType.IDENTIFIER || tokenType == CSharpTokenType.LBRACKET || tokenType == 64)
      {
        child = parseAccessorDeclaration();
        result.AppendNewChild(child);
        tokenType = myLexer.TokenType;
      }
    }
    catch (SyntaxError error)
    {
      throw error;
    }
  }

  /// <summary>
  /// Parses the owner qualification and the event name, then either "= initializer" or "{ accessors
  /// }", into an EVENT_DECLARATION node. If neither "=" nor "{" follows the name, the node ends
  /// after the name without an error. No semicolon is consumed here.
  /// </summary>
  public virtual TreeElement parseEventDeclaration()
  {
    short tokenType;
    CompositeElement result = null;
    TreeElement child = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.EVENT_DECLARATION);
      parseOwnerQualificationAux(result);
      child = parseIdentifier();
      result.AppendNewChild(child);
      tokenType = myLexer.TokenType;
      if (tokenType == CSharpTokenType.EQ || tokenType == CSharpTokenType.LBRACE)
      {
        tokenType = myLexer.TokenType;
        if (tokenType == CSharpTokenType.EQ)
        {
          child = match(CSharpTokenType.EQ);
          result.AppendNewChild(child);
          child = parseVariableInitializer();
          result.AppendNewChild(child);
        }
        else if (tokenType == CSharpTokenType.LBRACE)
        {
          child = match(CSharpTokenType.LBRACE);
          result.AppendNewChild(child);
          parseEventAccessorDeclarations(result);
          child = match(CSharpTokenType.RBRACE);
          result.AppendNewChild(child);
        }
        else
        {
          if (result.firstChild == null)
          {
            result = null;
          }
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage45());
        }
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
  /// Parses a catch variable declaration when the token is in TokenBitset_22 and then requires ")".
  /// Any error raised once a node is present is recovered by skipping up to ")" or a follow token,
  /// and the method returns normally.
  /// </summary>
  protected virtual void parseExceptionDeclarationAuxInternal(CompositeElement result)
  {
    short tokenType;
    TreeElement child = null;
    try
    {
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && TokenBitsets.TokenBitset_22[tokenType])
      {
        child = parseCatchVariableDeclaration();
        result.AppendNewChild(child);
      }
      else if (tokenType > 0 && TokenBitsets.TokenBitset_22[tokenType])
      {
        child = parseDeclaredTypeUsage();
        result.AppendNewChild(child);
      }
      else
      {
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage46());
      }
      tokenType = myLexer.TokenType;
      if (tokenType > 0 && tokenType != CSharpTokenType.RPARENTH)
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage47());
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
        handleErrorInExceptionDeclarationAux(result, error);
      }
      else
      {
        throw error;
      }
    }
  }

  /// <summary>
  /// Stops at ")", a token accepted by IsInFollow, or a token type of zero or less, leaving ")" as
  /// the current token when it is found.
  /// </summary>
  protected virtual void handleErrorInExceptionDeclarationAux(CompositeElement result, SyntaxError error)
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
}}
