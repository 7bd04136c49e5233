using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
namespace JetBrains.MelbeTra.Parsing.Gen {
  // Guard against generating invalid code if language does not contain some tokens
  #pragma warning disable 162 


  internal abstract partial class CSharpParserGenerated {

    /// <summary>
    /// Parses one switch label into a composite of type 262 in one of two forms: token 18, a
    /// constant expression and token 104, or token 26 followed directly by token 104. Any other
    /// first token is reported as UnexpectedToken with no node. A failure after the first token
    /// still returns the node, now holding the recovery error element.
    /// </summary>
    public virtual TreeElement parseSwitchLabelStatement(
    ) {
      short type;
      CompositeElement res = null;
      TreeElement t = null;
      try {
        {
          res = Factory.createCompositeElement(262);
          type = myLexer.TokenType;
          if (type == 18) {
            t = match(18);
            res.AppendNewChild(t);
            parseConstantExpression(res);
            t = match(104);
            res.AppendNewChild(t);
          }
          else if (type == 26) {
            t = match(26);
            res.AppendNewChild(t);
            t = match(104);
            res.AppendNewChild(t);
          }
          else {
            // Nothing has been appended yet, so res becomes null. The catch below then rethrows
            // instead of recovering, and the choice of what to do passes to the caller.
            if (res.firstChild == null) {
              res = null;
            }
            throw new UnexpectedToken(ErrorMessages.GetErrorMessage121());
          }
          // The follow check applies only to positive token types. A positive type missing from
          // TokenBitset_10 means the label is not followed by anything that may come after it.
          type = myLexer.TokenType;
          if ((type > 0) 
            && !TokenBitsets.TokenBitset_10[type]) {
            throw new FollowsFailure(
              ErrorMessages.GetErrorMessage122());
          }
        } // block
      }
      catch (SyntaxError e) {
        // Any partial node built by the failing callee is kept under res before res replaces it as
        // ParsingResult, so outer handlers see the outermost node with the inner fragment inside
        // it.
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        if (res != null) {
          // Recovery consumes the error, so control falls through to the return and the caller
          // gets res as if parsing had succeeded.
          this.handleErrorInSwitchLabelStatement(
          res, e);
        }
        else {
          throw e;
        }
      } // try-catch
      return res;
    }

    /// <summary>
    /// Appends an error element that carries the exception message, then moves tokens into it with
    /// skip until the current type is non-positive, belongs to TokenBitset_10 or is accepted by
    /// IsInFollow. If the current token already qualifies, no token is skipped and only the
    /// message-bearing element is added.
    /// </summary>
    protected virtual void handleErrorInSwitchLabelStatement(CompositeElement result, SyntaxError error) {
      short type;
      CompositeElement errorElement = TreeElementFactory.createErrorElement(
      error.Message);
      result.AppendNewChild(errorElement);
      type = myLexer.TokenType;
      // skip must advance myLexer, because type is read again after each call and that re-read is
      // the loop's only exit.
      while (
      (type > 0) 
        && (!TokenBitsets.TokenBitset_10[type]
          && !IsInFollow(
            type))) {
        this.skip(errorElement);
        type = myLexer.TokenType;
      } /* while */
    }

    /// <summary>
    /// Parses token 73, token 89, a boolean expression, token 90 and a block, in that fixed order,
    /// into a composite of type 263. res is created before any token is matched, so a SyntaxError
    /// from these steps finds it non-null and always recovers locally.
    /// </summary>
    public virtual TreeElement parseSwitchStatement(
    ) {
      short type;
      CompositeElement res = null;
      TreeElement t = null;
      try {
        {
          res = Factory.createCompositeElement(263);
          t = match(73);
          res.AppendNewChild(t);
          t = match(89);
          res.AppendNewChild(t);
          // parseBooleanExpression appends into res itself instead of returning a node, which is
          // why nothing is appended after it.
          parseBooleanExpression(res);
          t = match(90);
          res.AppendNewChild(t);
          t = parseBlock();
          res.AppendNewChild(t);
          type = myLexer.TokenType;
          if ((type > 0) 
            && (false 
            || !TokenBitsets.TokenBitset_10[type])) {
            throw new FollowsFailure(
            ErrorMessages.GetErrorMessage123());
          }
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        if (res != null) {
          this.handleErrorInSwitchStatement(
          res, e);
        }
        else {
          throw e;
        }
      } // try-catch
      return res;
    }

    /// <summary>
    /// Same recovery as the switch label, with the same TokenBitset_10 as the stop set.
    /// </summary>
    protected virtual void handleErrorInSwitchStatement(CompositeElement result, SyntaxError error) {
      short type;
      CompositeElement errorElement = TreeElementFactory.createErrorElement(
      error.Message);
      result.AppendNewChild(errorElement);
      type = myLexer.TokenType;
      while (
      (type > 0) 
        && (!TokenBitsets.TokenBitset_10[type]
          && !IsInFollow(
          type))) {
        this.skip(errorElement);
        type = myLexer.TokenType;
      } /* while */
    }

    /// <summary>
    /// Decides the member form after the caller has parsed attrs, mods and t. With token 5 it
    /// parses an identifier and looks at the next token: 97, 91, 89 or 100 leads to
    /// parseTheMPIDeclarationAux, 96, 98 or 95 leads to a multiple-field declaration, and a
    /// TokenBitset_0 member leads to the error path that keeps all the pieces. Without token 5, the
    /// pieces and an error element go straight into result. Nodes are appended to result, and
    /// nothing is returned.
    /// </summary>
    public virtual void parseTheFMPIDeclarationAux(CompositeElement result, TreeElement attrs, TreeElement mods, TreeElement t) {
      short type;
      TreeElement node = null;
      TreeElement id = null;
      try {
        {
          type = myLexer.TokenType;
          if (type == 5) {
            node = parseIdentifier();
            id = node;
            type = myLexer.TokenType;
            if ((type == 97)
              || (type == 91)
              || (type == 89)
              || (type == 100)) {
              // The callee appends its own nodes into result, so no append follows this call.
              this.parseTheMPIDeclarationAux(result, attrs, mods, t, id);
            }
            else if ((type == 96) 
              || (type == 98) 
              || (type == 95)) {
              node = parseMultipleFieldDeclaration(attrs, mods, t, id);
              result.AppendNewChild(node);
            }
            else if (type > 0 
              && TokenBitsets.TokenBitset_0[type]) {
              parseTheFMPIDeclarationAuxError(result, attrs, mods, t, id);
            } /* if */
            else {
              throw new UnexpectedToken(
                ErrorMessages.GetErrorMessage124());
            }
          }
          else if (type > 0 
            && TokenBitsets.TokenBitset_0[type]) {
            // With no identifier there is no member name. attrs, mods and t are still placed in
            // result, followed by whatever parseErrorElement consumes, so the text stays in the
            // tree.
            node = attrs;
            result.AppendNewChild(node);
            node = mods;
            result.AppendNewChild(node);
            node = t;
            result.AppendNewChild(node);
            node = parseErrorElement();
            result.AppendNewChild(node);
          } /* if */
          else {
            node = attrs;
            result.AppendNewChild(node);
            node = mods;
            result.AppendNewChild(node);
            node = t;
            result.AppendNewChild(node);
            node = parseErrorElement();
            result.AppendNewChild(node);
          }
          // Whatever branch ran, the next positive token must be in TokenBitset_16, or
          // FollowsFailure triggers recovery below.
          type = myLexer.TokenType;
          if ((type > 0) 
            && (false 
            || !TokenBitsets.TokenBitset_16[type])) {
            throw new FollowsFailure(
            ErrorMessages.GetErrorMessage125());
          }
        } // block
      }
      catch (SyntaxError e) {
        // result belongs to the caller, so the inner fragment and the recovery error element are
        // added to the caller's node, and the method returns normally.
        if (e.ParsingResult != null && result != null) {
          result.AppendNewChild(e.ParsingResult);
        }
        if (result != null) {
          this.handleErrorInTheFMPIDeclarationAux(
          result, e);
        }
        else {
          throw e;
        }
      } // try-catch
    }

    /// <summary>
    /// Recovery for the member form, stopping at TokenBitset_16 or wherever IsInFollow accepts the
    /// token.
    /// </summary>
    protected virtual void handleErrorInTheFMPIDeclarationAux(CompositeElement result, SyntaxError error) {
      short type;
      CompositeElement errorElement = TreeElementFactory.createErrorElement(
      error.Message);
      result.AppendNewChild(errorElement);
      type = myLexer.TokenType;
      while (
      (type > 0) 
        && (!TokenBitsets.TokenBitset_16[type]
          && !IsInFollow(
          type))) {
        this.skip(errorElement);
        type = myLexer.TokenType;
      } /* while */
    }

    /// <summary>
    /// Handles an identifier with no usable continuation. It appends attrs, mods, t, id and an
    /// error element, then expects either a block (token 91) or token 95, so a body that follows
    /// the broken header is still parsed as a block.
    /// </summary>
    public virtual void parseTheFMPIDeclarationAuxError(CompositeElement result, TreeElement attrs, TreeElement mods, TreeElement t, TreeElement id) {
      short type;
      TreeElement node = null;
      try {
        {
          node = attrs;
          result.AppendNewChild(node);
          node = mods;
          result.AppendNewChild(node);
          node = t;
          result.AppendNewChild(node);
          node = id;
          result.AppendNewChild(node);
          node = parseErrorElement();
          result.AppendNewChild(node);
          type = myLexer.TokenType;
          if (type == 91) {
            node = parseBlock();
            result.AppendNewChild(node);
          }
          else if (type == 95) {
            node = match(95);
            result.AppendNewChild(node);
          }
          else {
            throw new UnexpectedToken(
              ErrorMessages.GetErrorMessage126());
          }
        } // block
      }
      catch (SyntaxError e) {
        // Before rethrowing, the pieces are attached here if attrs has no parent yet, so they are
        // not dropped from the tree. The Parent test uses attrs alone to decide for all four
        // pieces.
        if (attrs != null 
          && attrs.Parent == null) {
          if (attrs != null) {
            result.AppendNewChild(attrs);
          }
          if (mods != null) {
            result.AppendNewChild(mods);
          }
          if (t != null) {
            result.AppendNewChild(t);
          }
          if (id != null) {
            result.AppendNewChild(id);
          }
        }
        // Rethrowing hands the error to the caller's catch, which appends any fragment and runs
        // its own recovery.
        throw e;
      } // try-catch
    }

    /// <summary>
    /// Parses a type usage and passes it on as the id argument of
    /// parseOtherStructMemberDeclarationAux, together with attrs and mods. The catch only rethrows,
    /// so errors reach the caller unchanged.
    /// </summary>
    public virtual void parseTheFMPIODeclarationAux(CompositeElement result, TreeElement attrs, TreeElement mods) {
      TreeElement type = null;
      TreeElement id = null;
      try {
        {
          type = parseTypeUsage();
          id = type;
          parseOtherStructMemberDeclarationAux(result, attrs, mods, id);
        } // block
      }
      catch (SyntaxError) {
        throw;
      } // try-catch
    }

    /// <summary>
    /// Tokens 89 or 100 select a method declaration and token 91 selects a property declaration.
    /// Any other token wraps t, owner and name in an error element with an empty message, appends
    /// it and then throws, so the pieces are kept even though the form is unknown.
    /// </summary>
    public virtual void parseTheMPDeclarationAux(CompositeElement result, TreeElement attrs, TreeElement mods, TreeElement t, TreeElement owner, TreeElement name) {
      short type;
      TreeElement node = null;
      try {
        {
          type = myLexer.TokenType;
          if (type == 89 || type == 100) {
            node = parseMethodDeclaration(attrs, mods, t, owner, name);
            result.AppendNewChild(node);
          }
          else if (type == 91) {
            node = parsePropertyDeclaration(attrs, mods, t, owner, name);
            result.AppendNewChild(node);
          }
          else {
            // Adding the pieces to err gives them a parent before the throw, so the catch below
            // skips them and does not append them a second time.
            CompositeElement err = TreeElementFactory.createErrorElement(
            "");
            if (t != null) {
              err.AppendNewChild(t);
            }
            if (owner != null) {
              err.AppendNewChild(owner);
            }
            if (name != null) {
              err.AppendNewChild(name);
            }
            node = err;
            result.AppendNewChild(node);
            throw new UnexpectedToken(
              ErrorMessages.GetErrorMessage127());
          }
        } // block
      }
      catch (SyntaxError e) {
        // This covers a callee that failed without attaching t. t, owner and name go straight into
        // result so they survive in the tree before the error propagates.
        if (t != null 
          && t.Parent == null) {
          if (t != null) {
            result.AppendNewChild(t);
          }
          if (owner != null) {
            result.AppendNewChild(owner);
          }
          if (name != null) {
            result.AppendNewChild(name);
          }
        }
        throw e;
      } // try-catch
    }

    /// <summary>
    /// With token 97 first, it parses an owner qualification from id. It then takes either token
    /// 74, which is passed as access to an indexer declaration, or an identifier naming the member:
    /// 91, 89 or 100 after that identifier goes to parseTheMPDeclarationAux, and anything else
    /// becomes a fake method declaration. With 91, 89 or 100 first, id itself is the member name
    /// and owner is null.
    /// </summary>
    public virtual void parseTheMPIDeclarationAux(CompositeElement result, TreeElement attrs, TreeElement mods, TreeElement t, TreeElement id) {
      short type;
      TreeElement qualifier = null;
      TreeElement owner = null;
      TreeElement access = null;
      TreeElement memberName = null;
      try {
        {
          type = myLexer.TokenType;
          if (type == 97) {
            // qualifier is reused as scratch for each parsed node, while owner, access and
            // memberName keep the values later calls need.
            qualifier = parseOwnerQualification(id);
            owner = qualifier;
            type = myLexer.TokenType;
            if (type == 74) {
              qualifier = match(74);
              access = qualifier;
              qualifier = parseIndexerDeclaration(attrs, mods, t, owner, access);
              result.AppendNewChild(qualifier);
            }
            else if (type == 5) {
              qualifier = parseIdentifier();
              memberName = qualifier;
              type = myLexer.TokenType;
              if ((type == 91) 
                    || (type == 89) || (type == 100)) {
                   this.parseTheMPDeclarationAux(result, attrs, mods, t, owner, memberName);
              } 
              else if (type > 0 && TokenBitsets.TokenBitset_0[type]) {
                // A member name followed by an unexpected token still produces a node from
                // parseFakeMethodDeclaration, so attrs, mods, t, owner and name stay in the tree.
                qualifier = parseFakeMethodDeclaration(attrs, mods, t, owner, memberName);
                result.AppendNewChild(qualifier);
              } // if
              else {
                qualifier = parseFakeMethodDeclaration(attrs, mods, t, owner, memberName);
                result.AppendNewChild(qualifier);
              }
            }
            else {
              throw new UnexpectedToken(
                ErrorMessages.GetErrorMessage128());
            }
          }
          else if (type == 91 || type == 89 || type == 100) { 
                   this.parseTheMPDeclarationAux(result, attrs, mods, t, null, id); 
          } 
          else {
            throw new UnexpectedToken(
              ErrorMessages.GetErrorMessage129());
          }
        } // block
      }
      catch (SyntaxError) {
        throw;
      } // try-catch
    }

    /// <summary>
    /// Matches token 74 alone into a composite of type 264. There is no local recovery, so an error
    /// is rethrown with res as ParsingResult.
    /// </summary>
    public virtual TreeElement parseThisExpression(
    ) {
      CompositeElement res = null;
      TreeElement t = null;
      try {
        {
          res = Factory.createCompositeElement(264);
          t = match(74);
          res.AppendNewChild(t);
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        // Expression rules rethrow instead of skipping tokens, so recovery happens only in a
        // caller that catches the error.
        throw e;
      } // try-catch
      return res;
    }

    /// <summary>
    /// Parses token 75, an optional expression and token 95 into a composite of type 265, then
    /// applies the TokenBitset_10 follow check. If token 95 comes right after 75, the expression
    /// step is skipped and the node has just the two tokens.
    /// </summary>
    public virtual TreeElement parseThrowStatement(
    ) {
      short type;
      CompositeElement res = null;
      TreeElement t = null;
      try {
        {
          res = Factory.createCompositeElement(265);
          t = match(75);
          res.AppendNewChild(t);
          type = myLexer.TokenType;
          // The expression is parsed only when the lookahead is in TokenBitset_3, so a missing
          // expression is not an error.
          if ((type > 0) 
            && TokenBitsets.TokenBitset_3[type]) {
            t = parseExpression();
            res.AppendNewChild(t);
          } /* if */
          t = match(95);
          res.AppendNewChild(t);
          type = myLexer.TokenType;
          if ((type > 0) 
            && (false 
            || !TokenBitsets.TokenBitset_10[type])) {
            throw new FollowsFailure(
            ErrorMessages.GetErrorMessage130());
          }
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        if (res != null) {
          this.handleErrorInThrowStatement(
          res, e);
        }
        else {
          throw e;
        }
      } // try-catch
      return res;
    }

    /// <summary>
    /// Recovery for throw, stopping at TokenBitset_10 or wherever IsInFollow accepts the token.
    /// </summary>
    protected virtual void handleErrorInThrowStatement(CompositeElement result, SyntaxError error) {
      short type;
      CompositeElement errorElement = TreeElementFactory.createErrorElement(
      error.Message);
      result.AppendNewChild(errorElement);
      type = myLexer.TokenType;
      while (
      (type > 0) 
        && (!TokenBitsets.TokenBitset_10[type]
          && !IsInFollow(
          type))) {
        this.skip(errorElement);
        type = myLexer.TokenType;
      } /* while */
    }

    /// <summary>
    /// Parses token 77, a block, the catch clauses and an optional finally part into a composite of
    /// type 266. The TokenBitset_10 follow check runs after the optional part.
    /// </summary>
    public virtual TreeElement parseTryStatement(
    ) {
      short type;
      CompositeElement res = null;
      TreeElement t = null;
      try {
        {
          res = Factory.createCompositeElement(266);
          t = match(77);
          res.AppendNewChild(t);
          t = parseBlock();
          res.AppendNewChild(t);
          // parseCatchClauses appends into res itself and runs whatever the next token is. How
          // many clauses it accepts is decided there.
          this.parseCatchClauses(res);
          type = myLexer.TokenType;
          // The finally part is attempted only when the token after the catch clauses is 36.
          // Otherwise it is left out without error.
          if (type == 36) {
            this.parseFinallyClauseAux(res);
          }
          type = myLexer.TokenType;
          if ((type > 0) 
            && (false 
            || !TokenBitsets.TokenBitset_10[type])) {
            throw new FollowsFailure(
            ErrorMessages.GetErrorMessage131());
          }
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        if (res != null) {
          this.handleErrorInTryStatement(
          res, e);
        }
        else {
          throw e;
        }
      } // try-catch
      return res;
    }

    /// <summary>
    /// Recovery for try, using the same stop set as the other statements.
    /// </summary>
    protected virtual void handleErrorInTryStatement(CompositeElement result, SyntaxError error) {
      short type;
      CompositeElement errorElement = TreeElementFactory.createErrorElement(
      error.Message);
      result.AppendNewChild(errorElement);
      type = myLexer.TokenType;
      while (
      (type > 0) 
        && (!TokenBitsets.TokenBitset_10[type]
          && !IsInFollow(
          type))) {
        this.skip(errorElement);
        type = myLexer.TokenType;
      } /* while */
    }

    /// <summary>
    /// Returns the callee's node directly and creates no composite of its own: a rank specifier for
    /// token 93 and an unsafe pointer for token 107. These are the two tokens that the type-usage
    /// loops test before calling it.
    /// </summary>
    public virtual TreeElement parseTypeConstructor(
    ) {
      short type;
      TreeElement node = null;
      try {
        {
          type = myLexer.TokenType;
          if (type == 93) {
            node = parseRankSpecifier();
          }
          else if (type == 107) {
            node = parseUnsafeCodePointer();
          }
          else {
            throw new UnexpectedToken(
              ErrorMessages.GetErrorMessage132());
          }
        } // block
      }
      catch (SyntaxError e) {
        // A ParsingResult already set by the callee is left as it is. Only a missing one is filled
        // from node.
        if (e.ParsingResult == null) {
          e.ParsingResult = node;
        }
        throw e;
      } // try-catch
      return node;
    }

    /// <summary>
    /// Tokens 22, 31, 46 or 72 go to parseMemberOwnerDeclaration and token 27 goes to
    /// parseDelegateDeclaration. The result must then be followed by a TokenBitset_24 member. There
    /// is no wrapper composite, so recovery works on the node the callee returned.
    /// </summary>
    public virtual TreeElement parseTypeDeclaration(TreeElement attrs, TreeElement mods) {
      short type;
      TreeElement res = null;
      try {
        {
          type = myLexer.TokenType;
          if (type == 22 
            || type == 31 
            || type == 46 
            || type == 72) {
            res = parseMemberOwnerDeclaration(attrs, mods);
          }
          else if (type == 27) {
            res = parseDelegateDeclaration(attrs, mods);
          }
          else {
            throw new UnexpectedToken(
              ErrorMessages.GetErrorMessage133());
          }
          type = myLexer.TokenType;
          if ((type > 0) 
            && (false 
            || !TokenBitsets.TokenBitset_24[type])) {
            throw new FollowsFailure(
            ErrorMessages.GetErrorMessage134());
          }
        } // block
      }
      catch (SyntaxError e) {
        // If the failure carried a node, that node becomes res and receives the error element.
        // Otherwise ParsingResult is set to res. A null res, meaning nothing to recover into,
        // rethrows. The node is cast to CompositeElement for the handler.
        if (e.ParsingResult == null) {
          e.ParsingResult = res;
        }
        else {
          res = e.ParsingResult;
        }
        if (res == null) {
          throw e;
        }
        this.handleErrorInTypeDeclaration(
        (CompositeElement)res, e);
      } // try-catch
      return res;
    }

    /// <summary>
    /// Recovery for type declarations, stopping at TokenBitset_24 or wherever IsInFollow accepts
    /// the token.
    /// </summary>
    protected virtual void handleErrorInTypeDeclaration(CompositeElement result, SyntaxError error) {
      short type;
      CompositeElement errorElement = TreeElementFactory.createErrorElement(
      error.Message);
      result.AppendNewChild(errorElement);
      type = myLexer.TokenType;
      while (
      (type > 0) 
        && (!TokenBitsets.TokenBitset_24[type]
          && !IsInFollow(
          type))) {
        this.skip(errorElement);
        type = myLexer.TokenType;
      } /* while */
    }

    /// <summary>
    /// Parses the prefix of a type declaration and appends the result to result. A leading token 93
    /// takes attributes, optional TokenBitset_18 modifiers, and then either a TokenBitset_38
    /// declaration or the error path. A token in TokenBitset_30 goes through the second branch,
    /// where modifiers lead to a declaration or the error path and a TokenBitset_39 token leads
    /// straight to a declaration.
    /// </summary>
    public virtual void parseTypeDeclarationAux(CompositeElement result){
      short type;
      // The names ending in 1 serve the attribute-first branch, and the others serve the
      // TokenBitset_30 branch.
      TreeElement attrs1 = null;
      TreeElement mods1 = null;
      TreeElement node1 = null;
      TreeElement attrs = null;
      TreeElement mods = null;
      TreeElement node = null;
      try {
        {
          type = myLexer.TokenType;
          if (type == 93) {
            node1 = parseAttributeSectionList();
            attrs1 = node1;
            type = myLexer.TokenType;
            if (type > 0 
              && TokenBitsets.TokenBitset_18[type]) {
              node1 = parseModifiersList();
              mods1 = node1;
            } /* if */
            type = myLexer.TokenType;
            // Attributes with no declaration keyword after them are still recorded.
            // parseTypeDeclarationAuxError keeps attrs1 and mods1 in result beside an error
            // element.
            if (type > 0 
              && TokenBitsets.TokenBitset_38[type]) {
              node1 = parseTypeDeclaration(attrs1, mods1);
              result.AppendNewChild(node1);
            }
            else if (type > 0 
              && TokenBitsets.TokenBitset_0[type]) {
              parseTypeDeclarationAuxError(result, attrs1, mods1);
            } /* if */
            else {
              parseTypeDeclarationAuxError(result, attrs1, mods1);
            }
          }
          else if (type > 0 
            && TokenBitsets.TokenBitset_30[type]){
            type = myLexer.TokenType;
            if (type == 93) {
              node = parseAttributeSectionList();
              attrs = node;
            } /* if */
            type = myLexer.TokenType;
            if (type > 0 
              && TokenBitsets.TokenBitset_18[type]) {
              node = parseModifiersList();
              mods = node;
              type = myLexer.TokenType;
              if (type > 0 
                && TokenBitsets.TokenBitset_38[type]) {
                node = parseTypeDeclaration(attrs, mods);
                result.AppendNewChild(node);
              }
              else if (type > 0 
                && TokenBitsets.TokenBitset_0[type]) {
                parseTypeDeclarationAuxError(result, attrs, mods);
              } /* if */
              else {
                parseTypeDeclarationAuxError(result, attrs, mods);
              }
            } /* if */
            else if (type > 0 
              && TokenBitsets.TokenBitset_39[type]) {
              type = myLexer.TokenType;
              if (type > 0 
                && TokenBitsets.TokenBitset_18[type]) {
                node = parseModifiersList();
                mods = node;
              } /* if */
              node = parseTypeDeclaration(attrs, mods);
              result.AppendNewChild(node);
            }
            else {
              throw new UnexpectedToken(
                ErrorMessages.GetErrorMessage135());
            }
          } /* if */
          else {
            throw new UnexpectedToken(
              ErrorMessages.GetErrorMessage136());
          }
        } // block
      }
      catch (SyntaxError) {
        throw;
      } // try-catch
    }

    /// <summary>
    /// Appends attrs, mods and an error element, then requires the next positive token to be in
    /// TokenBitset_31. Unlike the member error path, it recovers into result itself instead of
    /// rethrowing.
    /// </summary>
    public virtual void parseTypeDeclarationAuxError(CompositeElement result, TreeElement attrs, TreeElement mods) {
      short type;
      TreeElement node = null;
      try {
        {
          node = attrs;
          result.AppendNewChild(node);
          node = mods;
          result.AppendNewChild(node);
          node = parseErrorElement();
          result.AppendNewChild(node);
          type = myLexer.TokenType;
          if ((type > 0) 
            && (false 
            || !TokenBitsets.TokenBitset_31[type])) {
            throw new FollowsFailure(
            ErrorMessages.GetErrorMessage137());
          }
        } // block
      }
      catch (SyntaxError e) {
        // Reattaches attrs and mods if attrs is still without a parent, before the fragment and
        // the recovery error element are added.
        if (attrs != null 
          && attrs.Parent == null) {
          if (attrs != null) {
            result.AppendNewChild(attrs);
          }
          if (mods != null) {
            result.AppendNewChild(mods);
          }
        }
        if (e.ParsingResult != null && result != null) {
          result.AppendNewChild(e.ParsingResult);
        }
        if (result != null) {
          this.handleErrorInTypeDeclarationAuxError(
          result, e);
        }
        else {
          throw e;
        }
      } // try-catch
    }

    /// <summary>
    /// Recovery for the type-declaration error path, stopping at TokenBitset_31 or wherever
    /// IsInFollow accepts the token.
    /// </summary>
    protected virtual void handleErrorInTypeDeclarationAuxError(CompositeElement result, SyntaxError error) {
      short type;
      CompositeElement errorElement = TreeElementFactory.createErrorElement(
      error.Message);
      result.AppendNewChild(errorElement);
      type = myLexer.TokenType;
      while (
      (type > 0) 
        && (!TokenBitsets.TokenBitset_31[type]
          && !IsInFollow(
          type))) {
        this.skip(errorElement);
        type = myLexer.TokenType;
      } /* while */
    }

    /// <summary>
    /// Parses an identifier and builds a reference name from it. If the reference step fails while
    /// id still has no parent, id goes into result so the identifier is not lost, and the error is
    /// rethrown.
    /// </summary>
    public virtual void parseTypeName(CompositeElement result) {
      TreeElement node = null;
      TreeElement id = null;
      try {
        {
          node = parseIdentifier();
          id = node;
          node = parseReferenceName(id);
          result.AppendNewChild(node);
        } // block
      }
      catch (SyntaxError e) {
        if (id != null 
          && id.Parent == null) {
          if (id != null) {
            result.AppendNewChild(id);
          }
        }
        throw e;
      } // try-catch
    }

    /// <summary>
    /// Builds a composite of type 267 from a name (token 5) or a predefined type (TokenBitset_23),
    /// then adds one type constructor for each following token 107 or 93. For example, a name
    /// followed by a rank specifier and then token 107 gives three children: the reference name,
    /// the rank node and the pointer node.
    /// </summary>
    public virtual TreeElement parseTypeUsage(
    ) {
      short type;
      CompositeElement res = null;
      TreeElement node = null;
      try {
        {
          res = Factory.createCompositeElement(267);
          type = myLexer.TokenType;
          if (type == 5) {
            parseTypeName(res);
          }
          else if (type > 0 && TokenBitsets.TokenBitset_23[type]) {
            node = parsePredefinedTypeReference();
            res.AppendNewChild(node);
          }
          else {
            if (res.firstChild == null) {
              res = null;
            }
            throw new UnexpectedToken(
              ErrorMessages.GetErrorMessage138());
          }
          type = myLexer.TokenType;
          while (type == 107 || type == 93) {
            node = parseTypeConstructor();
            res.AppendNewChild(node);
            type = myLexer.TokenType;
          }
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        throw e;
      } // try-catch
      return res;
    }

    /// <summary>
    /// Parses the same base type as parseTypeUsage into the same element type 267, but with no
    /// trailing loop, so tokens 93 and 107 are left for the caller.
    /// </summary>
    protected virtual TreeElement parseTypeUsageInStackAllocInternal(
    ) {
      short type;
      CompositeElement res = null;
      TreeElement node = null;
      try {
        {
          res = Factory.createCompositeElement(267);
          type = myLexer.TokenType;
          if (type == 5) {
            parseTypeName(res);
          }
          else if (type > 0 
            && TokenBitsets.TokenBitset_23[type]) {
            node = parsePredefinedTypeReference();
            res.AppendNewChild(node);
          }
          else {
            if (res.firstChild == null) {
              res = null;
            }
            throw new UnexpectedToken(
              ErrorMessages.GetErrorMessage139());
          }
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        throw e;
      } // try-catch
      return res;
    }

    /// <summary>
    /// Starts from an identifier the caller has already parsed, turns it into a reference name
    /// inside a composite of type 267, and then adds trailing type constructors in the same way as
    /// parseTypeUsage.
    /// </summary>
    public virtual TreeElement parseTypeUsageOfDeclaredType(TreeElement id) {
      short type;
      CompositeElement res = null;
      TreeElement node = null;
      try {
        {
          res = Factory.createCompositeElement(267);
          node = parseReferenceName(id);
          res.AppendNewChild(node);
          type = myLexer.TokenType;
          while (type == 107 || type == 93) {
            node = parseTypeConstructor();
            res.AppendNewChild(node);
            type = myLexer.TokenType;
          }
        } // block
      }
      catch (SyntaxError e) {
        // id is attached to res only if it still has no parent, so a failure in parseReferenceName
        // does not drop the identifier.
        if (id != null 
          && id.Parent == null) {
          if (id != null) {
            res.AppendNewChild(id);
          }
        }
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        throw e;
      } // try-catch
      return res;
    }

    /// <summary>
    /// Parses token 78, token 89, a type usage parsed by the error-handling rule for text before a
    /// right parenthesis, and token 90 into a composite of type 268. Errors are rethrown with res
    /// attached.
    /// </summary>
    public virtual TreeElement parseTypeofExpression(
    ) {
      CompositeElement res = null;
      TreeElement t = null;
      try {
        {
          res = Factory.createCompositeElement(268);
          t = match(78);
          res.AppendNewChild(t);
          t = match(89);
          res.AppendNewChild(t);
          this.parseErrorHandlingTypeUsageBeforeRPar(res);
          t = match(90);
          res.AppendNewChild(t);
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        throw e;
      } // try-catch
      return res;
    }

    /// <summary>
    /// Chooses the unary form from the current token and returns the callee's node directly: a
    /// unary operator (TokenBitset_40), a primary expression (TokenBitset_35), a cast (89), a
    /// pointer indirection (107) or an address-of expression (109).
    /// </summary>
    public virtual TreeElement parseUnaryExpression(
    ) {
      short type;
      TreeElement node = null;
      try {
        {
          type = myLexer.TokenType;
          // The branches are tried in order, so a type in both TokenBitset_40 and TokenBitset_35
          // is parsed as a unary operator expression.
          if (type > 0 
            && TokenBitsets.TokenBitset_40[type]) {
            node = parseUnaryOperatorExpression();
          }
          else if (type > 0 
            && TokenBitsets.TokenBitset_35[type]){
            node = parsePrimaryExpression();
          }
          else if (type == 89) {
            node = parseCastExpression();
          }
          else if (type == 107) {
            node = parseUnsafeCodePointerIndirectionExpression();
          }
          else if (type == 109) {
            node = parseUnsafeCodeAddressOfExpression();
          }
          else {
            throw new UnexpectedToken(
              ErrorMessages.GetErrorMessage140());
          }
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult == null) {
          e.ParsingResult = node;
        }
        throw e;
      } // try-catch
      return node;
    }

    /// <summary>
    /// Matches exactly one prefix token (105, 106, 101, 102, 119 or 120) into a composite of type
    /// 269, then parses the operand with parseUnaryExpression.
    /// </summary>
    public virtual TreeElement parseUnaryOperatorExpression(
    ) {
      short type;
      CompositeElement res = null;
      TreeElement t = null;
      try {
        {
          res = Factory.createCompositeElement(269);
          type = myLexer.TokenType;
          if (type == 105) {
            t = match(105);
            res.AppendNewChild(t);
          }
          else if (type == 106) {
            t = match(106);
            res.AppendNewChild(t);
          }
          else if (type == 101) {
            t = match(101);
            res.AppendNewChild(t);
          }
          else if (type == 102) {
            t = match(102);
            res.AppendNewChild(t);
          }
          else if (type == 119) {
            t = match(119);
            res.AppendNewChild(t);
          }
          else if (type == 120) {
            t = match(120);
            res.AppendNewChild(t);
          }
          else {
            if (res.firstChild == null) {
              res = null;
            }
            throw new UnexpectedToken(
              ErrorMessages.GetErrorMessage141());
          }
          // The mutual recursion lets prefix operators chain: two operator tokens in a row give a
          // 269 node whose operand is another 269 node.
          t = parseUnaryExpression();
          res.AppendNewChild(t);
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        throw e;
      } // try-catch
      return res;
    }

    /// <summary>
    /// Parses token 81, token 89, an expression parsed by the error-handling rule for text before a
    /// right parenthesis, and token 90 into a composite of type 270. Errors are rethrown without
    /// local recovery.
    /// </summary>
    public virtual TreeElement parseUncheckedExpression(
    ) {
      CompositeElement res = null;
      TreeElement t = null;
      try {
        {
          res = Factory.createCompositeElement(270);
          t = match(81);
          res.AppendNewChild(t);
          t = match(89);
          res.AppendNewChild(t);
          this.parseErrorHandlingExpressionBeforeRPar(res);
          t = match(90);
          res.AppendNewChild(t);
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        throw e;
      } // try-catch
      return res;
    }

    /// <summary>
    /// Parses token 81 and a block into a composite of type 271, then applies the TokenBitset_10
    /// follow check. It starts with the same token 81 as parseUncheckedExpression, and the two
    /// differ only in what follows it.
    /// </summary>
    public virtual TreeElement parseUncheckedStatement(
    ) {
      short type;
      CompositeElement res = null;
      TreeElement t = null;
      try {
        {
          res = Factory.createCompositeElement(271);
          t = match(81);
          res.AppendNewChild(t);
          t = parseBlock();
          res.AppendNewChild(t);
          type = myLexer.TokenType;
          if ((type > 0) 
            && (false 
            || !TokenBitsets.TokenBitset_10[type])) {
            throw new FollowsFailure(
            ErrorMessages.GetErrorMessage142());
          }
        } // block
      }
      catch (SyntaxError e) {
        if (e.ParsingResult != null && res != null) {
          res.AppendNewChild(e.ParsingResult);
        }
        if (res != null) {
          e.ParsingResult = res;
        }
        if (res != null) {
          this.handleErrorInUncheckedStatement(
          res, e);
        }
        else {
          throw e;
        }
      } // try-catch
      return res;
    }

    /// <summary>
    /// Recovery for the unchecked statement, stopping at TokenBitset_10 or wherever IsInFollow
    /// accepts the token.
    /// </summary>
    protected virtual void handleErrorInUncheckedStatement(CompositeElement result, SyntaxError error) {
      short type;
      CompositeElement errorElement = TreeElementFactory.createErrorElement(
      error.Message);
      result.AppendNewChild(errorElement);
      type = myLexer.TokenType;
      while (
      (type > 0) 
        && (!TokenBitsets.TokenBitset_10[type]
          && !IsInFollow(
          type))) {
        this.skip(errorElement);
        type = myLexer.TokenType;
      } /* while */
    }
  } // CSharpParserGenerated

  #pragma warning restore 162
  // End of guard 

} // Parsing.Gen
