/*
 * Parses parts of a VB syntax tree: Sub bodies and headers, SyncLock, Throw and Try statements,
 * type argument lists, type characters, type declarations, Implements clauses and TypeOf...Is
 * expressions. Routines read the current token from the shared myLexer and consume tokens through
 * match, skip and nested parse calls. They append the nodes they get to a CompositeElement, either
 * one they create and return or one the caller passes in. After a construct, most routines check
 * that the next token may follow it and throw FollowsFailure if not. On a SyntaxError, a partial
 * node carried in error.ParsingResult is appended. Then either a handleErrorIn routine wraps
 * skipped tokens in an error node so parsing resumes, or the error is rethrown with this routine's
 * node attached for the caller to append.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Gen
{
internal abstract partial class VBParserGenerated {
    /// <summary>
    /// Parses a Sub body into the caller's node: leading line terminators, an optional body, then
    /// the End Sub token, which must be followed by end of input or a TokenBitset_11 token. Nothing
    /// is returned; all children land in result.
    /// </summary>
    public virtual void parseSubDeclarationBodyAux(CompositeElement result) {
      TokenNodeType tokenType;
      TreeElement literal = null;
      try {
        parseLineTerminators(result);
        tokenType = myLexer.TokenType;
        // The body is parsed only when the current token is in TokenBitset_1; otherwise, for
        // example when End Sub is already next, parsing goes straight to the End Sub match.
        if (((tokenType != null)) && 
           TokenBitsets.TokenBitset_1[tokenType])
        {
          parseBody(result);
        }
        // End Sub is required unconditionally; any other token makes match raise a SyntaxError,
        // which the catch below recovers from.
        literal = match(TokenType.END_SUB);
        result.AppendNewChild(literal);
        tokenType = myLexer.TokenType;
        // A null token type is accepted as a follower; any other token outside TokenBitset_11
        // raises FollowsFailure.
        if (!((tokenType == null)) && 
           !TokenBitsets.TokenBitset_11[tokenType])
        {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage154());
        }
      }
      catch (SyntaxError error) {
        // A failing nested parse may carry its partial node in error.ParsingResult; appending it
        // keeps the already-parsed tokens in the tree ahead of the error node.
        if (((error.ParsingResult != null) && 
        ((result != null)))) {
          result.AppendNewChild(error.ParsingResult);
        }
        // With a node to attach to, recovery happens here and the method returns normally; only a
        // null result lets the error escape.
        if (((result != null))) {
          handleErrorInSubDeclarationBodyAux(result, error);
        }
        else {
          throw;
        }
      }
    }

    /// <summary>
    /// Appends an error node labelled with the error's message, then skips tokens into that node
    /// until end of input, a TokenBitset_11 token, or a token IsInFollow accepts. The skipped text
    /// stays in the tree under the error node, and the caller resumes at a token that can follow a
    /// Sub body. The returned node is the same result that was passed in.
    /// </summary>
    protected virtual CompositeElement handleErrorInSubDeclarationBodyAux(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      tokenType = myLexer.TokenType;
      while (((tokenType != null)) && 
             !TokenBitsets.TokenBitset_11[tokenType] && 
             !IsInFollow(tokenType))
      {
        // skip advances the lexer, so the token type must be re-read before the loop condition is
        // tested again.
        skip(errorNode);
        tokenType = myLexer.TokenType;
      }
      
      return result;
    }

    /// <summary>
    /// Builds a Sub header into result from pieces the caller already parsed. These are optional
    /// attributes and modifiers and the Sub keyword node, followed by the name with type
    /// parameters, a parameter list when "(" comes next, and an optional Handles or Implements
    /// clause. attr and mods may be null and are then left out.
    /// </summary>
    public virtual void parseSubDeclarationHeaderAux(CompositeElement result, TreeElement attr, TreeElement mods, TreeElement sub) {
      TokenNodeType tokenType;
      TreeElement treeElement = null;
      try {
        if (((attr != null))) {
          treeElement = attr;
          result.AppendNewChild(treeElement);
        }
        
        if (((mods != null))) {
          treeElement = mods;
          result.AppendNewChild(treeElement);
        }
        
        treeElement = sub;
        result.AppendNewChild(treeElement);
        parseNameWithTypeParameterAux(result);
        tokenType = myLexer.TokenType;
        // The parameter list is parsed only when the token after the name is LPARENTH: "Sub Run()"
        // gets one, "Sub Run" does not.
        if (((tokenType == TokenType.LPARENTH))) {
          treeElement = parseParameterList();
          result.AppendNewChild(treeElement);
        }
        
        tokenType = myLexer.TokenType;
        if (((tokenType == TokenType.HANDLES_KEYWORD) || 
        ((tokenType == TokenType.IMPLEMENTS_KEYWORD)))) {
          treeElement = parseHandlesOrImplementsClause();
          result.AppendNewChild(treeElement);
        }
        
        tokenType = myLexer.TokenType;
        // The header must be followed by end of input or a TokenBitset_11 token, the same set the
        // body uses.
        if (!((tokenType == null)) && 
           !TokenBitsets.TokenBitset_11[tokenType])
        {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage155());
        }
      }
      catch (SyntaxError error) {
        // If the error struck before the Sub keyword node was attached, it has no parent yet and
        // is appended now so the keyword still appears in the tree; the Parent check keeps it from
        // being added twice.
        if (((sub != null) && 
        sub.Parent == null && 
        ((sub != null)))) {
          result.AppendNewChild(sub);
        }
        if (((error.ParsingResult != null) && 
        ((result != null)))) {
          result.AppendNewChild(error.ParsingResult);
        }
        if (((result != null))) {
          handleErrorInSubDeclarationHeaderAux(result, error);
        }
        else {
          throw;
        }
      }
    }

    /// <summary>
    /// Recovery for the header works like the body's: the same TokenBitset_11 stop set, with
    /// skipped tokens collected under an error node appended to result.
    /// </summary>
    protected virtual CompositeElement handleErrorInSubDeclarationHeaderAux(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      tokenType = myLexer.TokenType;
      while (((tokenType != null)) && 
             !TokenBitsets.TokenBitset_11[tokenType] && 
             !IsInFollow(tokenType))
      {
        skip(errorNode);
        tokenType = myLexer.TokenType;
      }
      
      return result;
    }

    /// <summary>
    /// Parses "SyncLock expression", an inner block and "End SyncLock" into a new
    /// SYNC_LOCK_STATEMENT node and returns it. Because result is created first, any later
    /// SyntaxError finds it non-null and is recovered locally instead of being rethrown.
    /// </summary>
    public virtual TreeElement parseSyncLockStatement() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement literal = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.SYNC_LOCK_STATEMENT);
        literal = match(TokenType.SYNCLOCK_KEYWORD);
        result.AppendNewChild(literal);
        literal = parseExpression();
        result.AppendNewChild(literal);
        // parseInnerBlock is given result to add to, unlike parseExpression, whose returned node
        // is appended here.
        parseInnerBlock(result);
        tokenType = myLexer.TokenType;
        // Line terminators before End SyncLock are consumed only when present, so End SyncLock
        // directly after the block also parses.
        if (((tokenType == TokenType.LINE_TERMINATOR))) {
          parseLineTerminators(result);
        }
        
        literal = match(TokenType.END_SYNCLOCK);
        result.AppendNewChild(literal);
        tokenType = myLexer.TokenType;
        // Only end of input, a colon, Else or a line terminator may follow; for example "End
        // SyncLock : y = 1" passes via COLON.
        if (!((tokenType == null) || 
        ((tokenType == TokenType.COLON) || 
        ((tokenType == TokenType.ELSE_KEYWORD) || 
        ((tokenType == TokenType.LINE_TERMINATOR))))))
        {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage156());
        }
      }
      catch (SyntaxError error) {
        if (((error.ParsingResult != null) && 
        ((result != null)))) {
          result.AppendNewChild(error.ParsingResult);
        }
        // error.ParsingResult is repointed at this statement node; the handler below reads only
        // error.Message.
        if (((result != null))) {
          error.ParsingResult = result;
        }
        
        if (((result != null))) {
          handleErrorInSyncLockStatement(result, error);
        }
        else {
          throw;
        }
      }
      return result;
    }

    /// <summary>
    /// Skips into an error node until end of input, one of the three followers accepted by the
    /// follow check, or a token IsInFollow accepts. A broken SyncLock therefore ends at the next
    /// statement separator.
    /// </summary>
    protected virtual CompositeElement handleErrorInSyncLockStatement(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      tokenType = myLexer.TokenType;
      while (((tokenType != null)) && 
             !((tokenType == TokenType.COLON) || 
                 ((tokenType == TokenType.ELSE_KEYWORD) || 
                     ((tokenType == TokenType.LINE_TERMINATOR) || 
             IsInFollow(tokenType)))))
      {
        skip(errorNode);
        tokenType = myLexer.TokenType;
      }
      
      return result;
    }

    /// <summary>
    /// Parses "Throw" with an optional expression into a new THROW_STATEMENT node, with the same
    /// four-way follow check and local recovery as SyncLock.
    /// </summary>
    public virtual TreeElement parseThrowStatement() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement literal = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.THROW_STATEMENT);
        literal = match(TokenType.THROW_KEYWORD);
        result.AppendNewChild(literal);
        tokenType = myLexer.TokenType;
        // The expression is parsed only when the next token is in TokenBitset_3; a bare "Throw"
        // before a line terminator yields a node holding just the keyword.
        if (((tokenType != null)) && 
           TokenBitsets.TokenBitset_3[tokenType])
        {
          literal = parseExpression();
          result.AppendNewChild(literal);
        }
        
        tokenType = myLexer.TokenType;
        if (!((tokenType == null) || 
        ((tokenType == TokenType.COLON) || 
        ((tokenType == TokenType.ELSE_KEYWORD) || 
        ((tokenType == TokenType.LINE_TERMINATOR))))))
        {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage157());
        }
      }
      catch (SyntaxError error) {
        if (((error.ParsingResult != null) && 
        ((result != null)))) {
          result.AppendNewChild(error.ParsingResult);
        }
        if (((result != null))) {
          error.ParsingResult = result;
        }
        
        if (((result != null))) {
          handleErrorInThrowStatement(result, error);
        }
        else {
          throw;
        }
      }
      return result;
    }

    /// <summary>
    /// Uses the same stop set as the SyncLock handler: colon, Else, line terminator, end of input
    /// or any token IsInFollow accepts.
    /// </summary>
    protected virtual CompositeElement handleErrorInThrowStatement(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      tokenType = myLexer.TokenType;
      while (((tokenType != null)) && 
             !((tokenType == TokenType.COLON) || 
                 ((tokenType == TokenType.ELSE_KEYWORD) || 
                     ((tokenType == TokenType.LINE_TERMINATOR) || 
             IsInFollow(tokenType)))))
      {
        skip(errorNode);
        tokenType = myLexer.TokenType;
      }
      
      return result;
    }

    /// <summary>
    /// Parses Try, its inner block, any run of Catch and Finally clauses, and End Try into a new
    /// TRY_STATEMENT node.
    /// </summary>
    public virtual TreeElement parseTryStatement() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement literal = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.TRY_STATEMENT);
        literal = match(TokenType.TRY_KEYWORD);
        result.AppendNewChild(literal);
        parseInnerBlock(result);
        tokenType = myLexer.TokenType;
        if (((tokenType == TokenType.LINE_TERMINATOR))) {
          parseLineTerminators(result);
        }
        
        tokenType = myLexer.TokenType;
        // Catch and Finally clauses are taken in any number and order. "Try / Catch / Catch /
        // Finally / End Try" appends two catch nodes, then one finally node, before End Try. With
        // no clauses, the loop is skipped and End Try is matched directly.
        while (((tokenType == TokenType.CATCH_KEYWORD) || 
               ((tokenType == TokenType.FINALLY_KEYWORD))))
        {
          tokenType = myLexer.TokenType;
          if (((tokenType == TokenType.CATCH_KEYWORD))) {
            literal = parseCatchStatement();
            result.AppendNewChild(literal);
          }
          else if (((tokenType == TokenType.FINALLY_KEYWORD))) {
            literal = parseFinallyStatement();
            result.AppendNewChild(literal);
          }
          else {
            if (((result.firstChild == null))) {
              result = null;
            }
            
            throw new UnexpectedToken(ErrorMessages.GetErrorMessage158());
          }
          
          // Terminators after each clause are consumed here so the loop condition sees the next
          // Catch, Finally or End Try.
          tokenType = myLexer.TokenType;
          if (((tokenType == TokenType.LINE_TERMINATOR))) {
            parseLineTerminators(result);
          }
          
          tokenType = myLexer.TokenType;
        }
        
        literal = match(TokenType.END_TRY);
        result.AppendNewChild(literal);
        tokenType = myLexer.TokenType;
        // End Try may be followed only by end of input, a colon, Else or a line terminator.
        if (!((tokenType == null) || 
        ((tokenType == TokenType.COLON) || 
        ((tokenType == TokenType.ELSE_KEYWORD) || 
        ((tokenType == TokenType.LINE_TERMINATOR))))))
        {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage159());
        }
      }
      catch (SyntaxError error) {
        if (((error.ParsingResult != null) && 
        ((result != null)))) {
          result.AppendNewChild(error.ParsingResult);
        }
        if (((result != null))) {
          error.ParsingResult = result;
        }
        
        if (((result != null))) {
          handleErrorInTryStatement(result, error);
        }
        else {
          throw;
        }
      }
      return result;
    }

    /// <summary>
    /// Recovery stops at a colon, Else, a line terminator, end of input or any token IsInFollow
    /// accepts, with skipped tokens kept under the error node.
    /// </summary>
    protected virtual CompositeElement handleErrorInTryStatement(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      tokenType = myLexer.TokenType;
      while (((tokenType != null)) && 
             !((tokenType == TokenType.COLON) || 
                 ((tokenType == TokenType.ELSE_KEYWORD) || 
                     ((tokenType == TokenType.LINE_TERMINATOR) || 
             IsInFollow(tokenType)))))
      {
        skip(errorNode);
        tokenType = myLexer.TokenType;
      }
      
      return result;
    }

    /// <summary>
    /// Parses "(Of T1, T2, ...)" into a TYPE_ARGUMENT_LIST node. At least one type usage is
    /// required after Of, and each further one needs a preceding comma. For "(Of String, Integer)"
    /// the children are LPARENTH, OF, type, COMMA, type, RPARENTH.
    /// </summary>
    public virtual TreeElement parseTypeArgumentList() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement literal = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.TYPE_ARGUMENT_LIST);
        literal = match(TokenType.LPARENTH);
        result.AppendNewChild(literal);
        literal = match(TokenType.OF_KEYWORD);
        result.AppendNewChild(literal);
        literal = parseDeclaredTypeUsage();
        result.AppendNewChild(literal);
        tokenType = myLexer.TokenType;
        while (((tokenType == TokenType.COMMA))) {
          literal = match(TokenType.COMMA);
          result.AppendNewChild(literal);
          literal = parseDeclaredTypeUsage();
          result.AppendNewChild(literal);
          tokenType = myLexer.TokenType;
        }
        
        literal = match(TokenType.RPARENTH);
        result.AppendNewChild(literal);
        tokenType = myLexer.TokenType;
        // After the closing parenthesis, the next token must be end of input or in TokenBitset_30.
        if (!((tokenType == null)) && 
           !TokenBitsets.TokenBitset_30[tokenType])
        {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage160());
        }
      }
      catch (SyntaxError error) {
        if (((error.ParsingResult != null) && 
        ((result != null)))) {
          result.AppendNewChild(error.ParsingResult);
        }
        if (((result != null))) {
          error.ParsingResult = result;
        }
        
        if (((result != null))) {
          handleErrorInTypeArgumentList(result, error);
        }
        else {
          throw;
        }
      }
      return result;
    }

    /// <summary>
    /// Recovery stops at TokenBitset_30, matching the follow check, or at any token IsInFollow
    /// accepts.
    /// </summary>
    protected virtual CompositeElement handleErrorInTypeArgumentList(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      tokenType = myLexer.TokenType;
      while (((tokenType != null)) && 
             !TokenBitsets.TokenBitset_30[tokenType] && 
             !IsInFollow(tokenType))
      {
        skip(errorNode);
        tokenType = myLexer.TokenType;
      }
      
      return result;
    }

    /// <summary>
    /// Consumes exactly one of six type-character tokens into result. Any other current token
    /// throws UnexpectedToken, and nothing is appended. The catch only rethrows, so there is no
    /// recovery here and the caller handles the error.
    /// </summary>
    public virtual void parseTypeChar(CompositeElement result) {
      TokenNodeType tokenType;
      TreeElement literal = null;
      try {
        tokenType = myLexer.TokenType;
        if (((tokenType == TokenType.TYPECHAR_PERC))) {
          literal = match(TokenType.TYPECHAR_PERC);
          result.AppendNewChild(literal);
        }
        else if (((tokenType == TokenType.TYPECHAR_AND))) {
          literal = match(TokenType.TYPECHAR_AND);
          result.AppendNewChild(literal);
        }
        else if (((tokenType == TokenType.TYPECHAR_AT))) {
          literal = match(TokenType.TYPECHAR_AT);
          result.AppendNewChild(literal);
        }
        else if (((tokenType == TokenType.TYPECHAR_EXCL))) {
          literal = match(TokenType.TYPECHAR_EXCL);
          result.AppendNewChild(literal);
        }
        else if (((tokenType == TokenType.TYPECHAR_SHARP))) {
          literal = match(TokenType.TYPECHAR_SHARP);
          result.AppendNewChild(literal);
        }
        else if (((tokenType == TokenType.TYPECHAR_DOLLAR))) {
          literal = match(TokenType.TYPECHAR_DOLLAR);
          result.AppendNewChild(literal);
        }
        else {
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage161());
        }
      }
      catch (SyntaxError) {
        throw;
      }
    }

    /// <summary>
    /// Dispatches on the current keyword to the matching declaration parser, passes along the
    /// attributes and modifiers the caller already parsed, and appends the returned node to result.
    /// Any token other than the six keywords goes to parseTypeDeclarationAuxError with the same
    /// arguments.
    /// </summary>
    public virtual void parseTypeDeclarationAux(CompositeElement result, TreeElement attr, TreeElement mods) {
      TokenNodeType tokenType;
      TreeElement literal = null;
      try {
        tokenType = myLexer.TokenType;
        if (((tokenType == TokenType.MODULE_KEYWORD))) {
          literal = parseModuleDeclaration(attr, mods);
          result.AppendNewChild(literal);
        }
        else if (((tokenType == TokenType.ENUM_KEYWORD))) {
          literal = parseEnumDeclaration(attr, mods);
          result.AppendNewChild(literal);
        }
        else if (((tokenType == TokenType.STRUCTURE_KEYWORD))) {
          literal = parseStructureDeclaration(attr, mods);
          result.AppendNewChild(literal);
        }
        else if (((tokenType == TokenType.INTERFACE_KEYWORD))) {
          literal = parseInterfaceDeclaration(attr, mods);
          result.AppendNewChild(literal);
        }
        else if (((tokenType == TokenType.CLASS_KEYWORD))) {
          literal = parseClassDeclaration(attr, mods);
          result.AppendNewChild(literal);
        }
        else if (((tokenType == TokenType.DELEGATE_KEYWORD))) {
          literal = parseDelegateDeclaration(attr, mods);
          result.AppendNewChild(literal);
        }
        else {
          literal = parseTypeDeclarationAuxError(attr, mods);
          result.AppendNewChild(literal);
        }
        
        tokenType = myLexer.TokenType;
        // Unless the token type is null, expectlineTerminatorOrEOF must accept what follows the
        // declaration; otherwise FollowsFailure is raised.
        if (!((tokenType == null)) && 
           !expectlineTerminatorOrEOF())
        {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage162());
        }
      }
      catch (SyntaxError error) {
        if (((error.ParsingResult != null) && 
        ((result != null)))) {
          result.AppendNewChild(error.ParsingResult);
        }
        if (((result != null))) {
          handleErrorInTypeDeclarationAux(result, error);
        }
        else {
          throw;
        }
      }
    }

    /// <summary>
    /// Skips tokens into the error node until the token type is null, expectlineTerminatorOrEOF
    /// accepts, or IsInFollow accepts, so recovery resumes at the end of the declaration's line.
    /// </summary>
    protected virtual CompositeElement handleErrorInTypeDeclarationAux(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      tokenType = myLexer.TokenType;
      while (((tokenType != null)) && 
             !expectlineTerminatorOrEOF() && 
             !IsInFollow(tokenType))
      {
        skip(errorNode);
        tokenType = myLexer.TokenType;
      }
      
      return result;
    }

    /// <summary>
    /// Behaves the same as handleErrorInTypeDeclarationAux: an error node holding the message is
    /// appended, and tokens are skipped into it under the same three stop conditions.
    /// </summary>
    protected virtual CompositeElement handleErrorInTypeDeclarationAuxError(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      tokenType = myLexer.TokenType;
      while (((tokenType != null)) && 
             !expectlineTerminatorOrEOF() && 
             !IsInFollow(tokenType))
      {
        skip(errorNode);
        tokenType = myLexer.TokenType;
      }
      
      return result;
    }

    /// <summary>
    /// Parses "Implements I1, I2, ..." into a TYPE_IMPLEMENTS_CLAUSE node: one type usage, then one
    /// more after each comma. There is no follow check and no local recovery.
    /// </summary>
    public virtual TreeElement parseTypeImplementsClause() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement literal = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.TYPE_IMPLEMENTS_CLAUSE);
        literal = match(TokenType.IMPLEMENTS_KEYWORD);
        result.AppendNewChild(literal);
        literal = parseDeclaredTypeUsage();
        result.AppendNewChild(literal);
        tokenType = myLexer.TokenType;
        while (((tokenType == TokenType.COMMA))) {
          literal = match(TokenType.COMMA);
          result.AppendNewChild(literal);
          literal = parseDeclaredTypeUsage();
          result.AppendNewChild(literal);
          tokenType = myLexer.TokenType;
        }
      }
      catch (SyntaxError error) {
        // On error, any nested partial result is appended and this node is attached to
        // error.ParsingResult before rethrowing, so a caller's catch can append it and keep the
        // parsed tokens.
        if (((error.ParsingResult != null) && 
        ((result != null)))) {
          result.AppendNewChild(error.ParsingResult);
        }
        if (((result != null))) {
          error.ParsingResult = result;
        }
        
        throw;
      }
      return result;
    }

    /// <summary>
    /// Parses "TypeOf operand Is type" into a TYPE_OF_IS_EXPRESSION node. The operand comes from
    /// parseTypeOfIsExpressionAux, which is given result instead of returning a node. There is no
    /// follow check; errors are rethrown with the partial node attached, as in
    /// parseTypeImplementsClause.
    /// </summary>
    public virtual TreeElement parseTypeOfIsExpression() {
      CompositeElement result = null;
      TreeElement literal = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.TYPE_OF_IS_EXPRESSION);
        literal = match(TokenType.TYPEOF_KEYWORD);
        result.AppendNewChild(literal);
        parseTypeOfIsExpressionAux(result);
        literal = match(TokenType.IS_KEYWORD);
        result.AppendNewChild(literal);
        literal = parseTypeUsage();
        result.AppendNewChild(literal);
      }
      catch (SyntaxError error) {
        if (((error.ParsingResult != null) && 
        ((result != null)))) {
          result.AppendNewChild(error.ParsingResult);
        }
        if (((result != null))) {
          error.ParsingResult = result;
        }
        
        throw;
      }
      return result;
    }

    /// <summary>
    /// Parses one expression and appends it to result; a SyntaxError propagates unchanged and
    /// nothing is added here.
    /// </summary>
    protected virtual void parseTypeOfIsExpressionAuxInternal(CompositeElement result) {
      TreeElement literal = null;
      try {
        literal = parseExpression();
        result.AppendNewChild(literal);
      }
      catch (SyntaxError) {
        throw;
      }
    }
}
}
