#pragma warning disable 169

#region Using directives


using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using JetBrains.MelbeTra.Lexing;

#endregion

namespace JetBrains.MelbeTra.VB.Psi.Gen
{
  using NodeType  = JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeType;

  abstract partial class VBParserGenerated
  {
    #region parseErrorInReturnStatement

    /// <summary>
    /// Recovery for a return statement: appends one error node holding the message, then moves
    /// every token up to the next colon, Else, line end or follow-set token into it. The stop token
    /// stays unconsumed so the enclosing rule can resume there; end of input (null token) also ends
    /// the skip.
    /// </summary>
    protected virtual CompositeElement handleErrorInReturnStatement(
      CompositeElement result,
      SyntaxError error
    )
    {
      TokenNodeType token = myLexer.TokenType;

      var errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);

      token = myLexer.TokenType;
      // A null token means end of input, so the loop always ends. If the current token already
      // stops recovery, the error node stays empty but is still appended.
      while (token != null && !(token == TokenType.COLON || token == TokenType.ELSE_KEYWORD || token == TokenType.LINE_TERMINATOR || IsInFollow(token)))
      {
        skip(errorElement);
        token = myLexer.TokenType;
      }
      return result;
    }
    #endregion

    #region parseSelectStatement

    // AST LINK: SelectStatement=SelectStatement !( CASE? Expression_Line_TerminatorsOpt ( ( CaseStatement | ( CASE Line_Terminators CaseStatement Line_TerminatorsOpt ) ) )* Line_TerminatorsOpt EndSelect_Line_TerminatorsOpt )
    public virtual TreeElement parseSelectStatement()
    {
      CompositeElement result = null;
      TokenNodeType token = null;
      TreeElement child = null;

      // A SyntaxError thrown anywhere below is caught so the partial select node keeps what was
      // parsed; only when the node was never created does the error go on to the caller.
      try
      {
        result = TreeElementFactory.CreateCompositeElement(ElementType.SELECT_STATEMENT);

        // SELECT
        // AST LINK: SelectStatement_0=SelectStatement_0 !( SELECT )
        child = match(TokenType.SELECT_KEYWORD);
        result.AppendNewChild(child);

        // CASE?
        // AST LINK: SelectStatement_1=SelectStatement_1 !( CASE? )
        token = myLexer.TokenType;
        // Case directly after Select is optional, so it is matched only when present; the
        // expression follows either way.
        if (token == TokenType.CASE_KEYWORD) {
          child = match(TokenType.CASE_KEYWORD);
          result.AppendNewChild(child);
        }

        // Expression
        // AST LINK: SelectStatement_2=SelectStatement_2 !( Expression_Line_TerminatorsOpt )
        child = parseExpression();
        result.AppendNewChild(child);

        // At least one line terminator or colon must follow the selector expression; otherwise
        // parseStatementTerminator throws and the whole select goes to recovery.
        parseStatementTerminator(result);

        // ( CaseStatement | ( CASE Line_Terminators CaseStatement Line_TerminatorsOpt ) )*
        // AST LINK: SelectStatement_3=SelectStatement_3 !( ( ( CaseStatement | ( CASE Line_Terminators CaseStatement Line_TerminatorsOpt ) ) )* Line_TerminatorsOpt )
        token = myLexer.TokenType;
        // The loop runs while the next token can begin a case clause or is a blank line. A Select
        // whose next token is neither goes straight to End Select, so an empty body is accepted.
        while (token == TokenType.CASE_KEYWORD || token == TokenType.LINE_TERMINATOR) {
          // ( CaseStatement | ( CASE Line_Terminators CaseStatement Line_TerminatorsOpt ) )
          // AST LINK: SelectStatement_4=SelectStatement_4 !( ( CaseStatement | ( CASE Line_Terminators CaseStatement Line_TerminatorsOpt ) ) )
          token = myLexer.TokenType;
          // Leading blank lines are consumed here, so parseCaseStatement always starts on a Case
          // token or on whatever follows the blank lines. If that is not Case, parseCaseStatement
          // gets to report the error.
          if (token != TokenType.CASE_KEYWORD) {
            parseLineTerminators(result);
          }

          child = parseCaseStatement();
          result.AppendNewChild(child);

          // Line_TerminatorsOpt
          // AST LINK: SelectStatement_5=SelectStatement_5 !( Line_TerminatorsOpt )
          token = myLexer.TokenType;
          // Trailing terminators are consumed after each clause so the loop test sees the next
          // Case or the End Select.
          if (token == TokenType.LINE_TERMINATOR) {
            parseLineTerminators(result);
          }
          // The lexer position is read again because parseCaseStatement and parseLineTerminators
          // both advance it.
          token = myLexer.TokenType;

            
        } // while (...)

        // END_SELECT_Line_TerminatorsOpt
        // AST LINK: SelectStatement_6=SelectStatement_6 !( Line_TerminatorsOpt EndSelect_Line_TerminatorsOpt )
        child = match(TokenType.END_SELECT);
        result.AppendNewChild(child);

        token = myLexer.TokenType;
        // After End Select only end of input, a colon, Else (the single-line If form) or a line
        // end may follow; any other token is reported as a follow failure, which the catch below
        // turns into an error node.
        if (!(token == null || token == TokenType.COLON || token == TokenType.ELSE_KEYWORD || token == TokenType.LINE_TERMINATOR))
          throw new FollowsFailure(ErrorMessages.GetErrorMessage144());

      } catch (SyntaxError exception) {
        // A nested rule may have attached its own partial node to the exception; it is adopted
        // here so no parsed tokens are lost from the tree.
        if (exception.ParsingResult != null && result != null) result.AppendNewChild(exception.ParsingResult);
        // The exception now carries the outer node, so an enclosing rule that catches it attaches
        // the whole select and not just the inner fragment.
        if (result != null) exception.ParsingResult = result;
        // When recovery runs here the exception is swallowed and the partly filled select node is
        // returned as a normal result.
        if (result != null) handleErrorInSelectStatement(result, exception); else {
          throw exception;
}
      }
      return result;
    } // AST LINK: endSelectStatement

    #region parseErrorInSelectStatement

    /// <summary>
    /// Same recovery as the return statement: one error node, then tokens are skipped up to a
    /// colon, Else, line end, a follow-set token or end of input.
    /// </summary>
    protected virtual CompositeElement handleErrorInSelectStatement(
        CompositeElement result,
        SyntaxError error
    )
    {
      TokenNodeType token = myLexer.TokenType;

      var errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);

      token = myLexer.TokenType;
      while (token != null && !(token == TokenType.COLON || token == TokenType.ELSE_KEYWORD || token == TokenType.LINE_TERMINATOR || IsInFollow(token)))
      {
        skip(errorElement);
        token = myLexer.TokenType;
      }
      return result;
    }
    #endregion

    #endregion

    #region parseShiftExpression

    // AST LINK: ShiftExpression=Expression !( ( LTLT | GTGT ) Expression )
    public virtual TreeElement parseShiftExpression()
    {
      CompositeElement result = null;
      TokenNodeType token = null;
      TreeElement child = null;

      // Unlike the statement rules, a shift expression never recovers on its own; every syntax
      // error is rethrown after the partial node is attached.
      try
      {
        result = TreeElementFactory.CreateCompositeElement(ElementType.SHIFT_EXPRESSION);

        // Expression
        // AST LINK: shiftexp_0=shiftexp_0 !( Expression )
        child = parseExpression();
        result.AppendNewChild(child);

        // ( LTLT | GTGT )
        // AST LINK: shiftexp_1=shiftexp_1 !( ( LTLT | GTGT ) )
        token = myLexer.TokenType;
        // Exactly one of << or >> must come between the operands; any other token aborts the rule.
        if (token == TokenType.LTLT) {
          child = match(TokenType.LTLT);
          result.AppendNewChild(child);

        } else if (token == TokenType.GTGT) {
          child = match(TokenType.GTGT);
          result.AppendNewChild(child);

        } else {
          // If nothing was appended yet, the node is dropped so the exception does not carry an
          // empty shell. After parseExpression succeeds the first child is normally set, so the
          // node is kept in the usual path.
          if (result.firstChild == null)
            result = null;
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage145());
        }

        // Expression
        // AST LINK: shiftexp_2=shiftexp_2 !( Expression )
        child = parseExpression();
        result.AppendNewChild(child);
      } catch (SyntaxError exception) {
        // The inner partial result becomes a child, and the exception is repointed to the shift
        // node before rethrowing, so callers always see the outermost partial tree.
        if (exception.ParsingResult != null && result != null) result.AppendNewChild(exception.ParsingResult);
        if (result != null) exception.ParsingResult = result;
        throw exception;
      }

      return result;
    } // AST LINK: endShiftExpr

    #endregion
    #region parseSingleLineIfBody partial method implementation

    // AST LINK: SingleLineIfBody=SingleLineIfBody !( IfStmtIfSeq ( ELSE ( IfStmtElseSeq | ( Line_TerminatorsOpt IfStmtElseSeq Line_TerminatorsOpt ELSE Line_TerminatorsOpt IfStmtElseSeq ) )? )? )
    public virtual void parseSingleLineIfBody(CompositeElement result)
    {
      // Parses directly into the caller's If node and creates no node of its own, so its children
      // become siblings of the If keyword and condition.
      TokenNodeType token;

      TreeElement child = null;

      try {
        // IfStmtIfSeq
        // AST LINK: SingleLineIfBody_0=SingleLineIfBody_0 !( IfStmtIfSeq )
        // AST LINK: CallNonTerminal (IfStmtIfSeq)
        parseIfStmtIfSeq(result); // estaux1

        // ( ELSE ( IfStmtElseSeq | ( Line_TerminatorsOpt IfStmtElseSeq Line_TerminatorsOpt ELSE Line_TerminatorsOpt IfStmtElseSeq ) )? )?
        // AST LINK: SingleLineIfBody_1=SingleLineIfBody_1 !( ( ELSE ( IfStmtElseSeq | ( Line_TerminatorsOpt IfStmtElseSeq Line_TerminatorsOpt ELSE Line_TerminatorsOpt IfStmtElseSeq ) )? )? )
        token = myLexer.TokenType;
        // The Else branch is optional; without Else the body ends after the Then sequence.
        if (token == TokenType.ELSE_KEYWORD) {
          // ELSE
          // AST LINK: SingleLineIfBody_2=SingleLineIfBody_2 !( ELSE )
          child = match(TokenType.ELSE_KEYWORD);
          result.AppendNewChild(child);

          // ( IfStmtElseSeq | ( Line_TerminatorsOpt IfStmtElseSeq Line_TerminatorsOpt ELSE Line_TerminatorsOpt IfStmtElseSeq ) )?
          // AST LINK: SingleLineIfBody_3=SingleLineIfBody_3 !( ( IfStmtElseSeq | ( Line_TerminatorsOpt IfStmtElseSeq Line_TerminatorsOpt ELSE Line_TerminatorsOpt IfStmtElseSeq ) )? )
          // AST LINK: optionalCall (IfStmtElseSeq)
          token = myLexer.TokenType;
          // The statement after Else is parsed only when the token is in TokenBitset_5. Otherwise
          // the Else keyword stands alone and the following token is left to the caller's follow
          // check.
          if (token != null && TokenBitsets.TokenBitset_5[token]) {
            parseIfStmtElseSeq(result); // estaux1
          } // if (token !...)
        } // if (token ==...)
      } catch (SyntaxError exception) {
        // No recovery happens at this level; errors go to the If statement rule that owns result.
        throw exception;
      }
    }

    #endregion
    #region parseStatementAux partial method implementation

    // AST LINK: StatementAux=StatementAux !( ( DimStatement | CONST ConstantDeclarator | WithStatement | UsingStatement | SYNCLOCK RightParenthesis_2SpacesOpt Expression RightParenthesis_1SpacesOpt Line_TerminatorsOpt StatementSeqAux? Line_TerminatorsOpt EndSyncLockStatement | RAISEEVENT SimpleName RightParenthesis_2SpacesOpt ArgumentList? RightParenthesis_1SpacesOpt | ADDHANDLER Expression Comma_2SpacesOpt RightParenthesis_2SpacesOpt Expression RightParenthesis_1SpacesOpt | REMOVEHANDLER Expression Comma_2SpacesOpt RightParenthesis_2SpacesOpt Expression RightParenthesis_1SpacesOpt | IfStatement | SelectStatement | LoopStatement | ThrowStatement | TryStatement | ERROR Expression | ON_ERROR ( ( GOTO Integer | GOTO SimpleName | RESUME_NEXT ) | GOTO MINUS ONE | ERROR_GOTO 0 ) | RESUME RETRY | RESUME_NEXT | RESUME ( COLON | RightParenthesis_1SpacesOpt ) SimpleName | CONTINUE ( DO | FOR | WHILE ) | GOTO SimpleName | EXIT ( SUB | FUNCTION | DO | FOR | WHILE | SELECT | TRY | CASE ) | StopStatement | END | ReturnStatement | RedimStatement | ERASE RightParenthesis_2SpacesOpt ExpressionList RightParenthesis_1SpacesOpt | CALL RightParenthesis_2SpacesOpt Expression RightParenthesis_1SpacesOpt | !EqualAssign Expression ) )
    public virtual void parseStatementAux(CompositeElement result)
    {
      TokenNodeType token;

      TreeElement child = null;

      // exprok1 and exprok2 keep the Call keyword and the primary expression, which are parsed
      // before it is known whether the statement is an invocation or an assignment. The later rule
      // then builds the node around them.
      TreeElement exprok1 = null, exprok2 = null;

      try {
        // The dispatch uses only the first token. Each keyword branch hands the whole statement to
        // its own rule, so the order of these tests matters only where token sets overlap.
        token = myLexer.TokenType;

        // AST LINK: StatementAux_0=StatementAux_0 !( ( DimStatement | CONST ConstantDeclarator | WithStatement | UsingStatement | SYNCLOCK RightParenthesis_2SpacesOpt Expression RightParenthesis_1SpacesOpt Line_TerminatorsOpt StatementSeqAux? Line_TerminatorsOpt EndSyncLockStatement | RAISEEVENT SimpleName RightParenthesis_2SpacesOpt ArgumentList? RightParenthesis_1SpacesOpt | ADDHANDLER Expression Comma_2SpacesOpt RightParenthesis_2SpacesOpt Expression RightParenthesis_1SpacesOpt | REMOVEHANDLER Expression Comma_2SpacesOpt RightParenthesis_2SpacesOpt Expression RightParenthesis_1SpacesOpt | IfStatement | SelectStatement | LoopStatement | ThrowStatement | TryStatement | ERROR Expression | ON_ERROR ( ( GOTO Integer | GOTO SimpleName | RESUME_NEXT ) | GOTO MINUS ONE | ERROR_GOTO 0 ) | RESUME RETRY | RESUME_NEXT | RESUME ( COLON | RightParenthesis_1SpacesOpt ) SimpleName | CONTINUE ( DO | FOR | WHILE ) | GOTO SimpleName | EXIT ( SUB | FUNCTION | DO | FOR | WHILE | SELECT | TRY | CASE ) | StopStatement | END | ReturnStatement | RedimStatement | ERASE RightParenthesis_2SpacesOpt ExpressionList RightParenthesis_1SpacesOpt | CALL RightParenthesis_2SpacesOpt Expression RightParenthesis_1SpacesOpt | !EqualAssign Expression ) )
        if (token == TokenType.CONST_KEYWORD || token == TokenType.DIM_KEYWORD || token == TokenType.STATIC_KEYWORD) {
          // AST LINK: CallNonTerminal (DimStatement)
          child = parseLocalDeclarationStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.WITH_KEYWORD) {
          // AST LINK: CallNonTerminal (WithStatement)
          child = parseWithStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.USING_KEYWORD) {
          // AST LINK: CallNonTerminal (UsingStatement)
          child = parseUsingStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.SYNCLOCK_KEYWORD) {
          // AST LINK: CallNonTerminal (SyncLockStatement)
          child = parseSyncLockStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.RAISEEVENT_KEYWORD) {
          // AST LINK: CallNonTerminal (RaiseEventStatement)
          child = parseRaiseEventStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.ADDHANDLER_KEYWORD) {
          // AST LINK: CallNonTerminal (AddHandlerStatement)
          child = parseAddHandlerStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.REMOVEHANDLER_KEYWORD) {
          // AST LINK: CallNonTerminal (RemoveHandlerStatement)
          child = parseRemoveHandlerStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.IF_KEYWORD) {
          // AST LINK: CallNonTerminal (IfStatement)
          child = parseIfStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.SELECT_KEYWORD) {
          // AST LINK: CallNonTerminal (SelectStatement)
          child = parseSelectStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.DO_KEYWORD || token == TokenType.FOR_KEYWORD || token == TokenType.WHILE_KEYWORD) {
          // AST LINK: CallNonTerminal (LoopStatement)
          child = parseLoopStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.THROW_KEYWORD) {
          // AST LINK: CallNonTerminal (ThrowStatement)
          child = parseThrowStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.TRY_KEYWORD) {
          // AST LINK: CallNonTerminal (TryStatement)
          child = parseTryStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.ERROR_KEYWORD) {
          // AST LINK: CallNonTerminal (ErrorStatement)
          child = parseErrorStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.ON_KEYWORD) {
          // AST LINK: CallNonTerminal (OnErrorStatement)
          child = parseOnErrorStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.RESUME_KEYWORD) {
          // AST LINK: CallNonTerminal (ResumeStatement)
          child = parseResumeStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.CONTINUE_KEYWORD) {
          // AST LINK: CallNonTerminal (ContinueStatement)
          child = parseContinueStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.GOTO_KEYWORD) {
          // AST LINK: CallNonTerminal (GotoStatement)
          child = parseGotoStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.EXIT_KEYWORD) {
          // AST LINK: CallNonTerminal (ExitStatement)
          child = parseExitStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.STOP_KEYWORD) {
          // AST LINK: CallNonTerminal (StopStatement)
          child = parseStopStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.END_KEYWORD) {
          // AST LINK: CallNonTerminal (EndStatement)
          child = parseEndStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.RETURN_KEYWORD) {
          // AST LINK: CallNonTerminal (ReturnStatement)
          child = parseReturnStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.REDIM_KEYWORD) {
          // AST LINK: CallNonTerminal (RedimStatement)
          child = parseRedimStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.ERASE_KEYWORD) {
          // AST LINK: CallNonTerminal (EraseStatement)
          child = parseEraseStatement();
          result.AppendNewChild(child);

        } else if (token == TokenType.CALL_KEYWORD) {
          // CALL
          // AST LINK: StatementAux_48=StatementAux_48 !( CALL RightParenthesis_2SpacesOpt )
          exprok1 = child = match(TokenType.CALL_KEYWORD);

          // Expression
          // AST LINK: StatementAux_50=StatementAux_50 !( RightParenthesis_2SpacesOpt Expression RightParenthesis_1SpacesOpt )
          exprok2 = child = parsePrimaryExpression();

          // Call is matched and its target parsed here, but neither is appended to result;
          // parseInvocationStatement is given both and is expected to place them inside the node
          // it returns.
          child = parseInvocationStatement(exprok1, exprok2);
          result.AppendNewChild(child);

        } else if (token != null && TokenBitsets.TokenBitset_16[token]) {
          // Expression
          // AST LINK: StatementAux_56=StatementAux_56 !( Expression )
          exprok2 = child = parsePrimaryExpression();

          token = myLexer.TokenType;
          // The token after the primary expression decides the statement form: if it is in
          // TokenBitset_29 the statement is parsed as an assignment, otherwise as a call without
          // the Call keyword.
          if (token != null && TokenBitsets.TokenBitset_29[token]) {
            child = parseAssignmentStatement(exprok2);
            result.AppendNewChild(child);

          } else {
            // Passing null for the keyword marks an invocation written without Call.
            child = parseInvocationStatement(null, exprok2);
            result.AppendNewChild(child);

}
        } else {
          // No known statement start, so the error goes to the catch below and to
          // handleErrorInStatementAux.
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage146());
        } // if (token == ...)

        token = myLexer.TokenType;
        // Every statement form must end at a colon, Else, line end or end of input. Trailing
        // tokens such as "Stop X" become a follow failure and are wrapped by recovery.
        if (!(token == null || token == TokenType.COLON || token == TokenType.ELSE_KEYWORD || token == TokenType.LINE_TERMINATOR))
          throw new FollowsFailure(ErrorMessages.GetErrorMessage147());

      } catch (SyntaxError exception) {
        // AST LINK: Error_handle_StatementAux ((DimStatement|CONST|WITH|Using|SYNCLOCK|RAISEEVENT|ADDHANDLER|REMOVEHANDLER|IF|SELECT|LoopStatement|THROW|TRY|ERROR|ON_ERROR|RESUME_TOKEN|Continue_Do_For_While|Goto_SimpleName|EXIT_Sub_Function_Do_For_While_Select_Try_Case|STOP|END|RETURN|REDIM|ERASE|CALL|Expr|)) ((DimStatement|CONST|WITH|Using|SYNCLOCK|RAISEEVENT|ADDHANDLER|REMOVEHANDLER|IF|SELECT|LoopStatement|THROW|TRY|ERROR|ON_ERROR|RESUME_TOKEN|Continue_Do_For_While|Goto_SimpleName|EXIT_Sub_Function_Do_For_While_Select_Try_Case|STOP|END|RETURN|REDIM|ERASE|CALL|Expr|)) ((Line_Terminator|Star|Colon|))
        if (exception.ParsingResult != null && result != null) result.AppendNewChild(exception.ParsingResult);
        // Here the exception's ParsingResult is not replaced with result, because this rule has no
        // node of its own; result belongs to the caller.
        if (result != null) handleErrorInStatementAux(result, exception); else {
          throw exception;
}
      }
    }

    #region parseErrorInStatementAux

    protected virtual CompositeElement handleErrorInStatementAux(
      CompositeElement result,
      SyntaxError error
    )
    {
      TokenNodeType token = myLexer.TokenType;

      var errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);

      token = myLexer.TokenType;
      while (token != null && !(token == TokenType.COLON || token == TokenType.ELSE_KEYWORD || token == TokenType.LINE_TERMINATOR || IsInFollow(token)))
      {
        skip(errorElement);
        token = myLexer.TokenType;
      }
      return result;
    }
    #endregion
        #endregion
    #region parseStatementTerminator

    // AST LINK: Statement_Terminator=Statement_Terminator !( ( Line_Terminator | COLON )+ )
    public virtual void parseStatementTerminator(CompositeElement result)
    {
      TokenNodeType token;

      TreeElement child = null;

      try {
        // ( Line_Terminator | COLON )+
        // AST LINK: Statement_Terminator_1=Statement_Terminator_1 !( ( Line_Terminator | COLON )+ )
        token = myLexer.TokenType;
        // The terminator is one or more colons or line ends in any mix. Zero of them is an error,
        // so a statement cannot run directly into the next one.
        if (token == TokenType.COLON || token == TokenType.LINE_TERMINATOR) {
          do {
            // ( Line_Terminator | COLON )
            // AST LINK: Statement_Terminator_2=Statement_Terminator_2 !( ( Line_Terminator | COLON ) )
            token = myLexer.TokenType;
            if (token == TokenType.LINE_TERMINATOR) {
              child = match(TokenType.LINE_TERMINATOR);
              result.AppendNewChild(child);

            } else if (token == TokenType.COLON) {
              child = match(TokenType.COLON);
              result.AppendNewChild(child);

            } else {
              // This is reached only if the loop's condition and the inner tests disagree. They
              // test the same two tokens, so on the first pass, which is guarded by the same if,
              // this branch does not run.
              throw new UnexpectedToken(ErrorMessages.GetErrorMessage148());
            }
            token = myLexer.TokenType;
          } while (token == TokenType.COLON || token == TokenType.LINE_TERMINATOR);
        } else {
          // For example "Select x y" fails here at "y", and the enclosing select then goes to
          // recovery.
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage149());
        } // if (token == ...)
      } catch (SyntaxError exception) {
        throw exception;
      }
    }

    #endregion
    #region parseStopStatement partial method implementation

    // AST LINK: StopStatement=StopStatement !( STOP )
    public virtual TreeElement parseStopStatement()
    {
      CompositeElement result = null;
      TokenNodeType token;

      TreeElement child = null;

      try {
        // The node is created before matching, so even a missing Stop keyword leaves a
        // STOP_STATEMENT holding an error node instead of rethrowing.
        result = TreeElementFactory.CreateCompositeElement(ElementType.STOP_STATEMENT);

        // STOP
        // AST LINK: StopStatement_0=StopStatement_0 !( STOP )
        child = match(TokenType.STOP_KEYWORD);
        result.AppendNewChild(child);

        token = myLexer.TokenType;
        // Stop takes no operands; anything before the statement end is an error.
        if (!(token == null || token == TokenType.COLON || token == TokenType.ELSE_KEYWORD || token == TokenType.LINE_TERMINATOR))
          throw new FollowsFailure(ErrorMessages.GetErrorMessage150());
      } catch (SyntaxError exception) {
        // AST LINK: Error_handle_StopStatement (STOP) (Statement_Terminator|Colon|ElseKeyword)
        if (exception.ParsingResult != null && result != null) result.AppendNewChild(exception.ParsingResult);
        if (result != null) exception.ParsingResult = result;
        if (result != null) handleErrorInStopStatement(result, exception); else {
          throw exception;
}
      }

      return result;
    }

    #region parseErrorInStopStatement

    protected virtual CompositeElement handleErrorInStopStatement(
      CompositeElement result,
      SyntaxError error
    )
    {
      TokenNodeType token = myLexer.TokenType;

      var errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);

      token = myLexer.TokenType;
      while (token != null && !(token == TokenType.COLON || token == TokenType.ELSE_KEYWORD || token == TokenType.LINE_TERMINATOR || IsInFollow(token)))
      {
        skip(errorElement);
        token = myLexer.TokenType;
      }
      return result;
    }
    #endregion

    #endregion
    #region parseStructureDeclaration partial method implementation

    // AST LINK: StructureDeclaration=StructureDeclaration !( AttributeBlockOpt DeclarationModifierOpt STRUCTURE NameWithTypeParameterAux Line_TerminatorsOpt StructureBaseSeq ClassMemberDeclarationsAux END_STRUCTURE HandlingEndName )
    public virtual TreeElement parseStructureDeclaration(
      TreeElement attr,
      TreeElement mods
    )
    {
      CompositeElement result = null;
      TokenNodeType token;

      TreeElement child = null;

      try {
        // Attributes and modifiers are parsed by the caller before the Structure keyword is seen
        // and passed in. They are appended first so the node keeps source order.
        result = TreeElementFactory.CreateCompositeElement(ElementType.STRUCTURE_DECLARATION);

        // AttributeBlockOpt
        // AST LINK: StructureDeclaration_0=StructureDeclaration_0 !( AttributeBlockOpt DeclarationModifierOpt STRUCTURE NameWithTypeParameterAux )
        if (attr != null) {
          child = attr;
          result.AppendNewChild(child);

        }

        // DeclarationModifierOpt
        // AST LINK: StructureDeclaration_1=StructureDeclaration_1 !( DeclarationModifierOpt STRUCTURE NameWithTypeParameterAux )
        if (mods != null) {
          child = mods;
          result.AppendNewChild(child);

        }

        // STRUCTURE
        // AST LINK: StructureDeclaration_2=StructureDeclaration_2 !( STRUCTURE NameWithTypeParameterAux )
        child = match(TokenType.STRUCTURE_KEYWORD);
        result.AppendNewChild(child);

        // NameWithTypeParameterAux_
        // AST LINK: StructureDeclaration_3=StructureDeclaration_3 !( NameWithTypeParameterAux Line_TerminatorsOpt StructureBaseSeq )
        // AST LINK: CallNonTerminal (NameWithTypeParameterAux)
        parseNameWithTypeParameterAux(result); // AST LINK: NameWithTypeParameterAux

        // Line_TerminatorsOpt
        // AST LINK: StructureDeclaration_4=StructureDeclaration_4 !( Line_TerminatorsOpt StructureBaseSeq ClassMemberDeclarationsAux )
        parseLineTerminators(result);

        // StructureBaseSeq*
        // AST LINK: StructureDeclaration_5=StructureDeclaration_5 !( ( StructureBaseSeq )+ ClassMemberDeclarationsAux )
        token = myLexer.TokenType;
        // Each Implements clause may be followed by line breaks. The loop stops at the first token
        // that is not Implements, and the member list starts there.
        while (token == TokenType.IMPLEMENTS_KEYWORD) {
          // AST LINK: CallNonTerminal (StructureBaseSeq)
          child = parseTypeImplementsClause();
          result.AppendNewChild(child);
          parseLineTerminators(result);


          token = myLexer.TokenType;
} // while (...)

        // ClassMemberDeclarationsAux
        // AST LINK: StructureDeclaration_6=StructureDeclaration_6 !( ClassMemberDeclarationsAux END_STRUCTURE HandlingEndName )
        // AST LINK: CallNonTerminal (ClassMemberDeclarationsAux)
        parseClassMemberDeclarationsAux(result); // AST LINK: ClassMemberDeclarationsAux

        // END_STRUCTURE
        // AST LINK: StructureDeclaration_7=StructureDeclaration_7 !( END_STRUCTURE HandlingEndName )
        child = match(TokenType.END_STRUCTURE);
        result.AppendNewChild(child);

        // HandlingEndName
        // AST LINK: StructureDeclaration_8=StructureDeclaration_8 !( HandlingEndName )
        token = myLexer.TokenType;
        // A null token (end of input) passes this check. Otherwise the token after End Structure
        // must be in TokenBitset_11, the same set that stops recovery below.
        if (token != null && !TokenBitsets.TokenBitset_11[token])
          throw new FollowsFailure(ErrorMessages.GetErrorMessage151());
      } catch (SyntaxError exception) {
        // AST LINK: Error_handle_StructureDeclaration (AttributeBlockOpt DeclarationModifierOpt STRUCTURE NameWithTypeParameterAux) (Statement_Terminator|Colon|ElseKeyword)
        if (exception.ParsingResult != null && result != null) result.AppendNewChild(exception.ParsingResult);
        if (result != null) exception.ParsingResult = result;
        if (result != null) handleErrorInStructureDeclaration(result, exception); else {
          throw exception;
}
      }

      return result;
    }

    #region parseErrorInStructureDeclaration

    protected virtual CompositeElement handleErrorInStructureDeclaration(
      CompositeElement result,
      SyntaxError error
    )
    {
      TokenNodeType token = myLexer.TokenType;

      var errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);

      token = myLexer.TokenType;
      // Declaration recovery stops at TokenBitset_11 and the follow set instead of at colon, Else
      // or line end, so it can skip past line ends until it reaches a declaration boundary.
      while (token != null && !TokenBitsets.TokenBitset_11[token] && !IsInFollow(token))
      {
        skip(errorElement);
        token = myLexer.TokenType;
      }
      return result;
    }
    #endregion

    #endregion

    #region parseSubDeclaration partial method implementation
    #region parseSubDeclarationInternal

    /// <summary>
    /// Builds the sub node from a header whose leading parts the caller already consumed. The body
    /// is parsed only when a line end follows the header; otherwise the declaration has no body
    /// (for example a single-line or bodiless form).
    /// </summary>
    protected virtual TreeElement parseSubDeclarationInternal(
      TreeElement attr,
      TreeElement mods,
      TreeElement sub
    )
    {
      TokenNodeType token;

      CompositeElement result = null;

      try
      {
        result = TreeElementFactory.CreateCompositeElement(ElementType.SUB_DECLARATION);
        parseSubDeclarationHeaderAux(result, attr, mods, sub);

        token = myLexer.TokenType;
        if (token == TokenType.LINE_TERMINATOR)
          parseSubDeclarationBodyAux(result);
      }
      catch (SyntaxError exception)
      {
        // If the header failed before the Sub keyword was attached anywhere, it is adopted here so
        // the token is not dropped from the tree.
        if (sub != null && sub.Parent == null)
          result.AppendNewChild(sub);
        if (exception.ParsingResult != null && result != null)
          result.AppendNewChild(exception.ParsingResult);
        if (result != null)
          exception.ParsingResult = result;
        // Recovery is left to the caller; the exception carries the partial sub node.
        throw exception;
      }
      return result;
    }
    #endregion

    #region parseSubDeclarationAux partial method implementation

    // AST LINK: SubDeclarationAux=SubDeclarationAux !( AttributeBlockOpt DeclarationModifierOpt SUB ( !NEW SubDeclaration | ConstructorDeclaration ) HandlingEndName )
    public virtual void parseSubDeclarationAux(
      CompositeElement result,
      TreeElement attr,
      TreeElement mods
    )
    {
      TokenNodeType token;

      TreeElement child = null;

      TreeElement sub = null, exprok1 = null;

      

      try {
        // SUB
        // AST LINK: SubDeclarationAux_0=SubDeclarationAux_0 !( AttributeBlockOpt DeclarationModifierOpt SUB )
        child = sub = match(TokenType.SUB_KEYWORD);

        // ( !NEW SubDeclaration | ConstructorDeclaration )
        // AST LINK: SubDeclarationAux_1=SubDeclarationAux_1 !( ( !NEW SubDeclaration | ConstructorDeclaration ) )
        exprok1 = child = child;
        token = myLexer.TokenType;
        // An identifier after Sub starts an ordinary method; New starts a constructor. Both get
        // the attributes, modifiers and keyword already parsed.
        if (token == TokenType.IDENTIFIER) {
          // AST LINK: CallNonTerminal (SubDeclaration)
          child = parseSubDeclaration(attr, mods, exprok1);
          result.AppendNewChild(child);

        } else if (token == TokenType.NEW_KEYWORD) {
          // AST LINK: CallNonTerminal (ConstructorDeclaration)
          child = parseConstructorDeclaration(attr, mods, exprok1);
          result.AppendNewChild(child);

        } else {
          // For any other token the orphan Sub keyword goes inside an empty-message error node
          // before the throw, so the catch does not append it a second time: its parent is already
          // set.
          CompositeElement errorElement = TreeElementFactory.CreateErrorElement("");
          if (sub != null)
            errorElement.AppendNewChild(sub);
          child = errorElement;
          result.AppendNewChild(child);
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage152());
        } // if (token == ...)

        // HandlingEndName
        // AST LINK: SubDeclarationAux_3=SubDeclarationAux_3 !( HandlingEndName )
        token = myLexer.TokenType;
        // Same follow check as Structure: the token after the declaration must be in
        // TokenBitset_11, or end of input.
        if (token != null && !TokenBitsets.TokenBitset_11[token])
          throw new FollowsFailure(ErrorMessages.GetErrorMessage153());
      } catch (SyntaxError exception) {
        // AST LINK: Error_handle_SubDeclarationAux (AttributeBlockOpt DeclarationModifierOpt SUB) (Statement_Terminator|Colon|HandlesOrImplementsOrLineTerminator) (Statement_Terminator|Colon|HandlesOrImplementsOrLineTerminator)
        if (sub != null && sub.Parent == null)
          result.AppendNewChild(sub);
        if (exception.ParsingResult != null && result != null) result.AppendNewChild(exception.ParsingResult);
        if (result != null) handleErrorInSubDeclarationAux(result, exception); else {
          throw exception;
}
      }
    }

    #region parseErrorInSubDeclarationAux

    protected virtual CompositeElement handleErrorInSubDeclarationAux(
      CompositeElement result,
      SyntaxError error
    )
    {
      TokenNodeType token = myLexer.TokenType;

      var errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);

      token = myLexer.TokenType;
      // Skips up to a declaration boundary (TokenBitset_11), a follow-set token or end of input,
      // keeping the stop token for the caller.
      while (token != null && !TokenBitsets.TokenBitset_11[token] && !IsInFollow(token))
      {
        skip(errorElement);
        token = myLexer.TokenType;
      }
      return result;
    }
    #endregion

    #endregion

    #endregion
  } // VBParserGenerated
}
