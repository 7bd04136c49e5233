/*
 * Recursive-descent parsing for part of a Visual Basic grammar: attribute lists and targets,
 * statement blocks, built-in type names, Case clauses and statements, cast expressions and Catch
 * statements. Methods that return a TreeElement build their own composite node, read lookahead
 * from myLexer.TokenType, consume tokens with match and append each child in source order. Methods
 * taking a CompositeElement append into the caller's node instead. On SyntaxError the
 * node-building methods attach the failed child's partial tree, publish their own node as
 * ParsingResult and rethrow, so each enclosing parser can hang the partial subtree onto its own
 * node. The block, Case and Catch parsers do not rethrow; they recover through their
 * handleErrorIn* methods, which skip ahead to a synchronising token.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Gen {
  #pragma warning disable 169
  #pragma warning disable 649
  internal abstract partial class VBParserGenerated {
    /// <summary>
    /// Parses "&lt;" attribute, then any number of "," attribute, then "&gt;" into an
    /// ATTRIBUTE_LIST node; for example "&lt;A, B&gt;" yields the children LT, A, COMMA, B, GT in
    /// that order.
    /// </summary>
    public virtual TreeElement parseAttributeList() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement curChild = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.ATTRIBUTE_LIST);
        curChild = match(TokenType.LT);
        result.AppendNewChild(curChild);
        curChild = parseAttribute();
        result.AppendNewChild(curChild);
        // parseAttribute has moved the lexer on, so the token is read again before deciding
        // whether another comma-separated attribute follows.
        tokenType = myLexer.TokenType;
        while (tokenType == TokenType.COMMA) {
          curChild = match(TokenType.COMMA);
          result.AppendNewChild(curChild);
          curChild = parseAttribute();
          result.AppendNewChild(curChild);
          tokenType = myLexer.TokenType;
        }
        curChild = match(TokenType.GT);
        result.AppendNewChild(curChild);
      } catch (SyntaxError error) {
        // Whatever partial tree the inner parser left in ParsingResult is attached under this
        // list, and the list then takes its place, so after several nested failures the outermost
        // ParsingResult holds every node built so far.
        if (error.ParsingResult != null && result != null) result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// ATTRIBUTE_TARGET holds exactly one token, either the Assembly or the Module keyword; any
    /// other token is an UnexpectedToken.
    /// </summary>
    public virtual TreeElement parseAttributeTarget() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement curChild = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.ATTRIBUTE_TARGET);
        tokenType = myLexer.TokenType;
        if (tokenType == TokenType.ASSEMBLY_KEYWORD) {
          curChild = match(TokenType.ASSEMBLY_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.MODULE_KEYWORD) {
          curChild = match(TokenType.MODULE_KEYWORD);
          result.AppendNewChild(curChild);
        } else {
          // No child has been added in this branch, so the node is dropped; with result null the
          // catch neither attaches nor publishes it, and ParsingResult keeps whatever value the
          // error already had.
          if (result.firstChild == null) result = null;
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage11());
        }
      } catch (SyntaxError error) {
        if (error.ParsingResult != null && result != null) result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// A BLOCK is an optional leading terminator followed by statements, each followed by its
    /// terminator, for as long as the current token is in TokenBitset_5; parseStatementTerminator
    /// and parseLabelOrStatementAux append straight into this block.
    /// </summary>
    protected virtual TreeElement parseBlockInternal() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.BLOCK);
        tokenType = myLexer.TokenType;
        if (tokenType == TokenType.COLON || tokenType == TokenType.LINE_TERMINATOR) {
          parseStatementTerminator(result);
        }
        tokenType = myLexer.TokenType;
        // A null token type marks end of input and is tested before indexing the bitset, so the
        // loop simply stops there.
        while (tokenType != null && TokenBitsets.TokenBitset_5[tokenType]) {
          parseLabelOrStatementAux(result);
          parseStatementTerminator(result);
          tokenType = myLexer.TokenType;
        }
        tokenType = myLexer.TokenType;
        // End of input is accepted; any other token outside TokenBitset_6 means the statements
        // stopped on something that cannot follow a block, which is reported as a FollowsFailure.
        if (tokenType != null && !TokenBitsets.TokenBitset_6[tokenType]) {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage12());
        }
      } catch (SyntaxError error) {
        if (error.ParsingResult != null && result != null) result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        // result is set before any token is read, so a parse error is normally absorbed by
        // handleErrorInBlock and the block is returned with an error child; the rethrow only runs
        // if creating the node itself failed.
        if (result != null)
          handleErrorInBlock(result, error);
        else
          throw error;
      }
      return result;
    }

    /// <summary>
    /// Appends an error element carrying the error's message, then calls skip on it for each token
    /// until end of input, a token in TokenBitset_6, or a token IsInFollow accepts; for instance
    /// two stray tokens followed by a TokenBitset_6 token are both skipped into the error element.
    /// The loop ends only once skip has advanced the lexer to such a token.
    /// </summary>
    protected virtual CompositeElement handleErrorInBlock(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);
      tokenType = myLexer.TokenType;
      while (tokenType != null && !TokenBitsets.TokenBitset_6[tokenType] && !IsInFollow(tokenType)) {
        skip(errorElement);
        tokenType = myLexer.TokenType;
      }
      return result;
    }

    /// <summary>
    /// Parses the inner block into the caller's node, then takes up a following run of line
    /// terminators if the next token is LINE_TERMINATOR.
    /// </summary>
    protected virtual void parseBodyInternal(CompositeElement result) {
      try {
        parseInnerBlock(result);
        TokenNodeType tokenType = myLexer.TokenType;
        if (tokenType == TokenType.LINE_TERMINATOR) {
          parseLineTerminators(result);
        }
      } catch (SyntaxError e) {
        throw e;
      }
    }

    /// <summary>
    /// Appends into the caller's node either a primitive type name, chosen when the token is in
    /// TokenBitset_7, or the Object keyword; with no node of its own there is no ParsingResult
    /// bookkeeping here.
    /// </summary>
    public virtual void parseBuiltInTypeName(CompositeElement result) {
      TokenNodeType tokenType;
      TreeElement curChild = null;
      try {
        tokenType = myLexer.TokenType;
        if (tokenType != null && TokenBitsets.TokenBitset_7[tokenType]) {
          parsePrimitiveTypeName(result);
        } else if (tokenType == TokenType.OBJECT_KEYWORD) {
          curChild = match(TokenType.OBJECT_KEYWORD);
          result.AppendNewChild(curChild);
        } else {
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage13());
        }
      } catch (SyntaxError e) {
        throw e;
      }
    }

    /// <summary>
    /// Wraps parseBuiltInTypeName in a BUILT_IN_TYPE_NAME_EXPRESSION node, which gives the error
    /// handler a node to publish as ParsingResult.
    /// </summary>
    public virtual TreeElement parseBuiltInTypeNameExpression() {
      CompositeElement result = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.BUILT_IN_TYPE_NAME_EXPRESSION);
        parseBuiltInTypeName(result);
      } catch (SyntaxError error) {
        if (error.ParsingResult != null && result != null) result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// A CASE_CLAUSE takes two forms: a comparison with an optional Is keyword, such as "Is &gt;
    /// 5", chosen when the token is in TokenBitset_8; or an expression with an optional To upper
    /// bound, such as "1 To 10", chosen when the token is in TokenBitset_3. Because TokenBitset_8
    /// is tested first, a token in both sets would select the comparison form.
    /// </summary>
    public virtual TreeElement parseCaseClause() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement curChild = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.CASE_CLAUSE);
        tokenType = myLexer.TokenType;
        if (tokenType != null && TokenBitsets.TokenBitset_8[tokenType]) {
          tokenType = myLexer.TokenType;
          if (tokenType == TokenType.IS_KEYWORD) {
            curChild = match(TokenType.IS_KEYWORD);
            result.AppendNewChild(curChild);
          }
          parseComparisonOperator(result);
          curChild = parseExpression();
          result.AppendNewChild(curChild);
        } else if (tokenType != null && TokenBitsets.TokenBitset_3[tokenType]) {
          curChild = parseExpression();
          result.AppendNewChild(curChild);
          tokenType = myLexer.TokenType;
          if (tokenType == TokenType.TO_KEYWORD) {
            curChild = match(TokenType.TO_KEYWORD);
            result.AppendNewChild(curChild);
            curChild = parseExpression();
            result.AppendNewChild(curChild);
          }
        } else {
          if (result.firstChild == null) result = null;
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage14());
        }
      } catch (SyntaxError error) {
        if (error.ParsingResult != null && result != null) result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// Parses the Case keyword, then either comma-separated clauses (when the token is in
    /// TokenBitset_9) or Else, then a line terminator and the inner block of the section.
    /// </summary>
    public virtual TreeElement parseCaseStatement() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement curChild = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.CASE_STATEMENT);
        curChild = match(TokenType.CASE_KEYWORD);
        result.AppendNewChild(curChild);
        tokenType = myLexer.TokenType;
        if (tokenType != null && TokenBitsets.TokenBitset_9[tokenType]) {
          curChild = parseCaseClause();
          result.AppendNewChild(curChild);
          tokenType = myLexer.TokenType;
          while (tokenType == TokenType.COMMA) {
            curChild = match(TokenType.COMMA);
            result.AppendNewChild(curChild);
            curChild = parseCaseClause();
            result.AppendNewChild(curChild);
            tokenType = myLexer.TokenType;
          }
        } else if (tokenType == TokenType.ELSE_KEYWORD) {
          curChild = match(TokenType.ELSE_KEYWORD);
          result.AppendNewChild(curChild);
        } else {
          if (result.firstChild == null) result = null;
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage15());
        }
        parseLineTerminator(result);
        parseInnerBlock(result);
        tokenType = myLexer.TokenType;
        // After the body, only Case, End Select, a line terminator or end of input may follow;
        // anything else means the body stopped early and raises a FollowsFailure.
        if (tokenType != null && tokenType != TokenType.CASE_KEYWORD && tokenType != TokenType.END_SELECT &&
            tokenType != TokenType.LINE_TERMINATOR) {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage16());
        }
      } catch (SyntaxError error) {
        if (error.ParsingResult != null && result != null) result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        // The section recovers in place through handleErrorInCaseStatement instead of propagating,
        // so one malformed Case section does not abort the enclosing Select.
        if (result != null)
          handleErrorInCaseStatement(result, error);
        else
          throw error;
      }
      return result;
    }

    /// <summary>
    /// Skips tokens into a new error element until Case, End Select, a line terminator, a token
    /// IsInFollow accepts, or end of input; these match the tokens the follow check in
    /// parseCaseStatement accepts, so after recovery the next Case or End Select can be parsed
    /// normally.
    /// </summary>
    protected virtual CompositeElement handleErrorInCaseStatement(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);
      tokenType = myLexer.TokenType;
      while (tokenType != null && tokenType != TokenType.CASE_KEYWORD && tokenType != TokenType.END_SELECT &&
             tokenType != TokenType.LINE_TERMINATOR && !IsInFollow(tokenType)) {
        skip(errorElement);
        tokenType = myLexer.TokenType;
      }
      return result;
    }

    /// <summary>
    /// DirectCast, TryCast and CType take "(expression, type)"; for example CType(x, Integer)
    /// yields the keyword, LPARENTH, expression, COMMA, type usage and RPARENTH as six children.
    /// Conversion keywords in TokenBitset_10 take only "(expression)", as in CInt(x).
    /// </summary>
    public virtual TreeElement parseCastExpression() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement curChild = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.CAST_EXPRESSION);
        tokenType = myLexer.TokenType;
        if (tokenType == TokenType.DIRECTCAST_KEYWORD) {
          curChild = match(TokenType.DIRECTCAST_KEYWORD);
          result.AppendNewChild(curChild);
          curChild = match(TokenType.LPARENTH);
          result.AppendNewChild(curChild);
          curChild = parseExpression();
          result.AppendNewChild(curChild);
          curChild = match(TokenType.COMMA);
          result.AppendNewChild(curChild);
          curChild = parseTypeUsage();
          result.AppendNewChild(curChild);
          curChild = match(TokenType.RPARENTH);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.TRYCAST_KEYWORD) {
          curChild = match(TokenType.TRYCAST_KEYWORD);
          result.AppendNewChild(curChild);
          curChild = match(TokenType.LPARENTH);
          result.AppendNewChild(curChild);
          curChild = parseExpression();
          result.AppendNewChild(curChild);
          curChild = match(TokenType.COMMA);
          result.AppendNewChild(curChild);
          curChild = parseTypeUsage();
          result.AppendNewChild(curChild);
          curChild = match(TokenType.RPARENTH);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CTYPE_KEYWORD) {
          curChild = match(TokenType.CTYPE_KEYWORD);
          result.AppendNewChild(curChild);
          curChild = match(TokenType.LPARENTH);
          result.AppendNewChild(curChild);
          curChild = parseExpression();
          result.AppendNewChild(curChild);
          curChild = match(TokenType.COMMA);
          result.AppendNewChild(curChild);
          curChild = parseTypeUsage();
          result.AppendNewChild(curChild);
          curChild = match(TokenType.RPARENTH);
          result.AppendNewChild(curChild);
        } else if (tokenType != null && TokenBitsets.TokenBitset_10[tokenType]) {
          // parseCastTarget appends its keyword directly into this CAST_EXPRESSION node, so the
          // keyword sits beside the parentheses rather than inside a child element.
          parseCastTarget(result);
          curChild = match(TokenType.LPARENTH);
          result.AppendNewChild(curChild);
          curChild = parseExpression();
          result.AppendNewChild(curChild);
          curChild = match(TokenType.RPARENTH);
          result.AppendNewChild(curChild);
        } else {
          if (result.firstChild == null) result = null;
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage17());
        }
      } catch (SyntaxError error) {
        if (error.ParsingResult != null && result != null) result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// Matches one of sixteen conversion keywords and appends it into the caller's node; a token
    /// that TokenBitset_10 admits but that is not listed here would still fail with
    /// UnexpectedToken.
    /// </summary>
    public virtual void parseCastTarget(CompositeElement result) {
      TokenNodeType tokenType;
      TreeElement curChild = null;
      try {
        tokenType = myLexer.TokenType;
        if (tokenType == TokenType.CBOOL_KEYWORD) {
          curChild = match(TokenType.CBOOL_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CBYTE_KEYWORD) {
          curChild = match(TokenType.CBYTE_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CCHAR_KEYWORD) {
          curChild = match(TokenType.CCHAR_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CDATE_KEYWORD) {
          curChild = match(TokenType.CDATE_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CDBL_KEYWORD) {
          curChild = match(TokenType.CDBL_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CDEC_KEYWORD) {
          curChild = match(TokenType.CDEC_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CINT_KEYWORD) {
          curChild = match(TokenType.CINT_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CLNG_KEYWORD) {
          curChild = match(TokenType.CLNG_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.COBJ_KEYWORD) {
          curChild = match(TokenType.COBJ_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CSHORT_KEYWORD) {
          curChild = match(TokenType.CSHORT_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CSNG_KEYWORD) {
          curChild = match(TokenType.CSNG_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CSTR_KEYWORD) {
          curChild = match(TokenType.CSTR_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CSBYTE_KEYWORD) {
          curChild = match(TokenType.CSBYTE_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CUSHORT_KEYWORD) {
          curChild = match(TokenType.CUSHORT_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CUINT_KEYWORD) {
          curChild = match(TokenType.CUINT_KEYWORD);
          result.AppendNewChild(curChild);
        } else if (tokenType == TokenType.CULNG_KEYWORD) {
          curChild = match(TokenType.CULNG_KEYWORD);
          result.AppendNewChild(curChild);
        } else {
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage18());
        }
      } catch (SyntaxError e) {
        throw e;
      }
    }

    /// <summary>
    /// Parses Catch, then an optional catch variable when an identifier follows, then an optional
    /// When filter; the filter expression is parsed only if the next token is in TokenBitset_3, so
    /// "When" without an expression raises no error at this point.
    /// </summary>
    public virtual TreeElement parseCatchStatement() {
      TokenNodeType tokenType;
      CompositeElement result = null;
      TreeElement curChild = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.CATCH_STATEMENT);
        curChild = match(TokenType.CATCH_KEYWORD);
        result.AppendNewChild(curChild);
        tokenType = myLexer.TokenType;
        if (tokenType == TokenType.IDENTIFIER) {
          curChild = parseCatchVariableDeclaration();
          result.AppendNewChild(curChild);
        }
        tokenType = myLexer.TokenType;
        if (tokenType == TokenType.WHEN_KEYWORD) {
          curChild = match(TokenType.WHEN_KEYWORD);
          result.AppendNewChild(curChild);
          tokenType = myLexer.TokenType;
          if (tokenType != null && TokenBitsets.TokenBitset_3[tokenType]) {
            curChild = parseExpression();
            result.AppendNewChild(curChild);
          }
        }
        // The handler body comes next, and afterwards only Catch, End Try, Finally, a line
        // terminator or end of input may follow the Catch section.
        parseInnerBlock(result);
        tokenType = myLexer.TokenType;
        if (tokenType != null && tokenType != TokenType.CATCH_KEYWORD && tokenType != TokenType.END_TRY &&
            tokenType != TokenType.FINALLY_KEYWORD && tokenType != TokenType.LINE_TERMINATOR) {
          throw new FollowsFailure(ErrorMessages.GetErrorMessage19());
        }
      } catch (SyntaxError error) {
        if (error.ParsingResult != null && result != null) result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        // As with Case sections, the error is absorbed by handleErrorInCatchStatement and the
        // partially built Catch statement is returned.
        if (result != null)
          handleErrorInCatchStatement(result, error);
        else
          throw error;
      }
      return result;
    }

    /// <summary>
    /// Skips tokens into a new error element until one the Catch follow check accepts (Catch, End
    /// Try, Finally, line terminator), a token IsInFollow accepts, or end of input.
    /// </summary>
    protected virtual CompositeElement handleErrorInCatchStatement(CompositeElement result, SyntaxError error) {
      TokenNodeType tokenType;
      CompositeElement errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);
      tokenType = myLexer.TokenType;
      while (tokenType != null && tokenType != TokenType.CATCH_KEYWORD && tokenType != TokenType.END_TRY &&
             tokenType != TokenType.FINALLY_KEYWORD && tokenType != TokenType.LINE_TERMINATOR &&
             !IsInFollow(tokenType)) {
        skip(errorElement);
        tokenType = myLexer.TokenType;
      }
      return result;
    }

    /// <summary>
    /// A CATCH_VARIABLE_DECLARATION is identifier, As, type usage; for example "ex As Exception"
    /// gives three children, and if a later step fails the identifier already parsed is kept in the
    /// node published as ParsingResult.
    /// </summary>
    public virtual TreeElement parseCatchVariableDeclaration() {
      CompositeElement result = null;
      TreeElement curChild = null;
      try {
        result = TreeElementFactory.CreateCompositeElement(ElementType.CATCH_VARIABLE_DECLARATION);
        curChild = parseVBIdentifier();
        result.AppendNewChild(curChild);
        curChild = match(TokenType.AS_KEYWORD);
        result.AppendNewChild(curChild);
        curChild = parseTypeUsage();
        result.AppendNewChild(curChild);
      } catch (SyntaxError error) {
        if (error.ParsingResult != null && result != null) result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }
  }
}
