/*
 * Builds syntax-tree nodes for part of a recursive-descent C# parser: labels, literals, local and
 * member declarations, lock statements, modifiers, namespaces and a few name and type forms. Each
 * parse method reads the current token from the shared myLexer, consumes tokens through match or
 * nested parse calls, and appends each piece to a CompositeElement it creates or to one passed in
 * by the caller. On a SyntaxError, most methods attach their partial node to error.ParsingResult
 * and rethrow, so the caller can add the fragment to its own tree. The handleErrorIn methods are
 * the recovery points: they add an error element and skip tokens into it until a token in a follow
 * set appears. Several methods receive nodes the caller has already parsed (attributes, modifiers,
 * a type or a name) and must still place them in the tree when parsing fails.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;

using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Parsing.Gen {
  #region Warnings control

  #pragma warning disable 1591

  #endregion

  internal abstract partial class CSharpParserGenerated {

    /// <summary>
    /// <pre>
    /// &lt;label-reference-element> ::=
    ///     &lt;identifier>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseLabelReferenceElement() {
      // Starts as null so the catch block can tell whether the node was created before the
      // failure.
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        // The node is created before any token is consumed, so even a failing identifier leaves a
        // node to hand back in the error.
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.LABEL_REFERENCE_ELEMENT);
        p0 = parseIdentifier();
        result.AppendNewChild(p0);
      }
      catch(SyntaxError error)
      {
        // Attaches whatever the failed child managed to build, then passes this node up as the
        // partial result, so the caller's tree keeps both pieces.
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        // Rethrows without recovering here; recovery is left to a caller that has a handleErrorIn
        // method.
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;label-statement> ::=
    ///     &lt;label-declaration> <![CDATA[':']]>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseLabelStatement() {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.LABEL_STATEMENT);
        p0 = parseLabelDeclaration();
        result.AppendNewChild(p0);
        // The colon is required; match fails with a SyntaxError if the current token is something
        // else, and the catch below turns that into a recovered error node.
        p0 = match(CSharpTokenType.COLON);
        result.AppendNewChild(p0);
        // Follow check: after a full label statement, the next token must belong to
        // TokenBitset_10. A non-positive token type skips the check and is never used as a bitset
        // index.
        NODE_TYPE = myLexer.TokenType;
        // A FollowsFailure here means the statement itself was complete but is followed by an
        // unexpected token; the handler below still consumes the stray tokens.
        if (NODE_TYPE > 0 && (!TokenBitsets.TokenBitset_10[NODE_TYPE])) throw new FollowsFailure(ErrorMessages.GetErrorMessage90());
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        // Unlike the plain methods, this one recovers instead of rethrowing whenever it has a
        // node, and returns that node normally. Only a failure before the node exists is passed on
        // to the caller.
        if (result != null){ handleErrorInLabelStatement(result, error);} else {throw error;}
      }
      return result;
    }

    /// <summary>
    /// Recovery: puts the error message in an error element under the statement, then moves every
    /// following token into that element until a token from TokenBitset_10 or the caller's follow
    /// set (IsInFollow) appears, or the token type is no longer positive. For example, "x: ) y;"
    /// with ')' not in either set would place ')' inside the error element and stop before a token
    /// that may follow.
    /// </summary>
    protected virtual void handleErrorInLabelStatement(CompositeElement result, SyntaxError error)
    {
      short LA;
      CompositeElement parsingError = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
      result.AppendNewChild(parsingError);
      LA = myLexer.TokenType;
      // The token type is read again after each skip, because skip advances myLexer; without that
      // refresh the loop would never end.
      while (LA > 0 && (!TokenBitsets.TokenBitset_10[LA]) && !IsInFollow(LA))
      {
        skip(parsingError);
        LA = myLexer.TokenType;
      }
    }

    /// <summary>
    /// <pre>
    /// &lt;literal-expression> ::=
    ///     <![CDATA['true']]>
    ///   | <![CDATA['false']]>
    ///   | &lt;literal token 6>
    ///   | &lt;literal token 8>
    ///   | &lt;literal token 10>
    ///   | &lt;literal token 11>
    ///   | <![CDATA['null']]>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseLiteralExpression() {
      // Chooses the branch by looking at one token, with no backtracking.
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.LITERAL_EXPRESSION);
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == CSharpTokenType.TRUE_KEYWORD){
          p0 = match(CSharpTokenType.TRUE_KEYWORD);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == CSharpTokenType.FALSE_KEYWORD){
          p0 = match(CSharpTokenType.FALSE_KEYWORD);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == 6){
          p0 = match(6);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == 8){
          p0 = match(8);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == 10){
          p0 = match(10);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == 11){
          p0 = match(11);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == CSharpTokenType.NULL_KEYWORD){
          p0 = match(CSharpTokenType.NULL_KEYWORD);
          result.AppendNewChild(p0);
        } else {
          // The node was created just above and nothing has been appended before this branch, so
          // firstChild is null here and result becomes null. The error then carries no node from
          // this method.
          if (result.firstChild == null) {result = null; }
          // Thrown when the current token is none of the seven accepted kinds.
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage91());
        }
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;local-constant-declaration> ::=
    ///     &lt;identifier> <![CDATA['=']]> &lt;constant-expression>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseLocalConstantDeclaration() {
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.LOCAL_CONSTANT_DECLARATION);
        p0 = parseIdentifier();
        result.AppendNewChild(p0);
        p0 = match(CSharpTokenType.EQ);
        result.AppendNewChild(p0);
        // parseConstantExpression appends its nodes straight into this node instead of returning a
        // child.
        parseConstantExpression(result);
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;local-variable-declaration> ::=
    ///     &lt;identifier>
    ///   | &lt;identifier> <![CDATA['=']]> &lt;variable-initializer>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseLocalVariableDeclaration() {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.LOCAL_VARIABLE_DECLARATION);
        p0 = parseIdentifier();
        result.AppendNewChild(p0);
        // The initializer is optional: only an '=' right after the identifier starts it. Any other
        // token ends the declaration after the name, and the caller decides what may come next.
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == CSharpTokenType.EQ){
          p0 = match(CSharpTokenType.EQ);
          result.AppendNewChild(p0);
          p0 = parseVariableInitializer();
          result.AppendNewChild(p0);
        }
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;lock-statement> ::=
    ///     <![CDATA['lock']]>  <![CDATA['(']]> &lt;expression>  <![CDATA[')']]> &lt;embedded-statement>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseLockStatement() {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.LOCK_STATEMENT);
        p0 = match(CSharpTokenType.LOCK_KEYWORD);
        result.AppendNewChild(p0);
        p0 = match(CSharpTokenType.LPARENTH);
        result.AppendNewChild(p0);
        // The parenthesised expression is parsed by a helper with its own error handling, which
        // appends into this node.
        parseErrorHandlingExpressionLockStatement(result);
        p0 = match(CSharpTokenType.RPARENTH);
        result.AppendNewChild(p0);
        // The embedded statement's nodes are also appended directly into this node.
        parseEmbeddedStatementAux(result);
        NODE_TYPE = myLexer.TokenType;
        // Same follow check as the label statement, against TokenBitset_10, so both statements
        // recover at the same kind of boundary.
        if (NODE_TYPE > 0 && (!TokenBitsets.TokenBitset_10[NODE_TYPE])) throw new FollowsFailure(ErrorMessages.GetErrorMessage92());
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        // As with label statements, a failure after the node exists is recovered here and the
        // partly filled lock node is returned.
        if (result != null){ handleErrorInLockStatement(result, error);} else {throw error;}
      }
      return result;
    }

    /// <summary>
    /// Recovery for lock statements: error element first, then tokens are skipped into it until one
    /// from TokenBitset_10, one in the caller's follow set, or a non-positive token type.
    /// </summary>
    protected virtual void handleErrorInLockStatement(CompositeElement result, SyntaxError error)
    {
      short LA;
      CompositeElement parsingError = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
      result.AppendNewChild(parsingError);
      LA = myLexer.TokenType;
      while (LA > 0 && (!TokenBitsets.TokenBitset_10[LA]) && !IsInFollow(LA))
      {
        skip(parsingError);
        LA = myLexer.TokenType;
      }
    }

    /// <summary>
    /// Appends a predefined type, a dot and an identifier straight into the caller's node. The
    /// catch only rethrows, so any pieces appended before the failure stay in the caller's node and
    /// no ParsingResult is set.
    /// </summary>
    protected virtual void parseMemberAccessAuxInternal(CompositeElement result) {
      TreeElement p0 = null;
      try
      {
        p0 = parsePredefinedTypeUsage();
        result.AppendNewChild(p0);
        p0 = match(CSharpTokenType.DOT);
        result.AppendNewChild(p0);
        p0 = parseIdentifier();
        result.AppendNewChild(p0);
      }
      catch (SyntaxError error)
      {throw error;}
    }

    /// <summary>
    /// <pre>
    /// &lt;member-owner-declaration> ::=
    ///     &lt;class-declaration>
    ///   | &lt;struct-declaration>
    ///   | &lt;interface-declaration>
    ///   | &lt;enum-declaration>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseMemberOwnerDeclaration(TreeElement attrs, TreeElement mods) {
      short NODE_TYPE;
      TreeElement result = null;
      try
      {
        // Dispatches on the keyword at the current token; attrs and mods, parsed earlier by the
        // caller, are passed through to the chosen declaration parser.
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == CSharpTokenType.CLASS_KEYWORD){
          result = parseClassDeclaration(attrs, mods);
        } else 
        if (NODE_TYPE == CSharpTokenType.STRUCT_KEYWORD){
          result = parseStructDeclaration(attrs, mods);
        } else 
        if (NODE_TYPE == CSharpTokenType.INTERFACE_KEYWORD){
          result = parseInterfaceDeclaration(attrs, mods);
        } else 
        if (NODE_TYPE == CSharpTokenType.ENUM_KEYWORD){
          result = parseEnumDeclaration(attrs, mods);
        } else {
          // Raised when the current token is none of class, struct, interface or enum.
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage93());
        }
      }
      catch(SyntaxError error)
      {
        // This method builds no node of its own. It only sets ParsingResult when the nested parser
        // left it empty, and on the UnexpectedToken path result is still null.
        if (error.ParsingResult == null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;method-declaration> ::=
    ///     &lt;method-header> &lt;function-body>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseMethodDeclaration(TreeElement attrs, TreeElement mods, TreeElement t, TreeElement owner, TreeElement name) {
      // attrs, mods, t, owner and name have already been parsed by the caller; the header parser
      // places them in this node.
      CompositeElement result = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.METHOD_DECLARATION);
        parseMethodHeader(result, attrs, mods, t, owner, name);
        parseFunctionBody(result);
      }
      catch(SyntaxError error)
      {
        // A null parent on t means the header never attached the caller's pieces, so they are
        // added here to keep them in the tree. When parseMethodHeader fails, its own catch has
        // already attached them, t.Parent is then set, and this block is skipped, so nothing is
        // added twice.
        if ((t != null) && (t.Parent == null))
        {
          // This repeats the non-null check on t from the condition above.
          if (t != null)
              result.AppendNewChild(t);
          if (owner != null)
              result.AppendNewChild(owner);
          if (name != null)
              result.AppendNewChild(name);
        }
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// Fills the given method node in source order: optional attributes and modifiers, then type,
    /// owner and name, then optional type parameters, the parenthesised formal parameter list and
    /// the constraint clauses.
    /// </summary>
    public virtual void parseMethodHeader(CompositeElement result, TreeElement attrs, TreeElement mods, TreeElement t, TreeElement owner, TreeElement name) {
      TreeElement p0 = null;
      try
      {
        if (attrs != null) { p0 = attrs; result.AppendNewChild(p0); }
        if (mods != null) { p0 = mods; result.AppendNewChild(p0); }
        // t, owner and name are appended without a null check, unlike attrs and mods.
        p0 = t; result.AppendNewChild(p0);
        p0 = owner; result.AppendNewChild(p0);
        p0 = name; result.AppendNewChild(p0);
        parseTypeParameterListOpt(result);
        p0 = match(CSharpTokenType.LPARENTH);
        result.AppendNewChild(p0);
        p0 = parseFormalParameterList();
        result.AppendNewChild(p0);
        p0 = match(CSharpTokenType.RPARENTH);
        result.AppendNewChild(p0);
        parseTypeParameterConstraintsClauses(result);
      }
      catch(SyntaxError error)
      {
        // When the failure happens before t is attached, t, owner and name are appended here
        // before rethrowing, so the caller's catch finds t already parented.
        if ((t != null) && (t.Parent == null))
        {
          if (t != null)
              result.AppendNewChild(t);
          if (owner != null)
              result.AppendNewChild(owner);
          if (name != null)
              result.AppendNewChild(name);
        }
        throw error;
      }
    }

    /// <summary>
    /// <pre>
    /// &lt;modifiers-list> ::=
    ///     <![CDATA['public']]>
    ///   | <![CDATA['protected']]>
    ///   | <![CDATA['private']]>
    ///   | <![CDATA['internal']]>
    ///   | <![CDATA['abstract']]>
    ///   | <![CDATA['sealed']]>
    ///   | <![CDATA['new']]>
    ///   | <![CDATA['static']]>
    ///   | <![CDATA['virtual']]>
    ///   | <![CDATA['override']]>
    ///   | <![CDATA['extern']]>
    ///   | <![CDATA['readonly']]>
    ///   | <![CDATA['volatile']]>
    ///   | <![CDATA['unsafe']]>
    ///   | &lt;modifiers-list> <![CDATA['public']]>
    ///   | &lt;modifiers-list> <![CDATA['protected']]>
    ///   | &lt;modifiers-list> <![CDATA['private']]>
    ///   | &lt;modifiers-list> <![CDATA['internal']]>
    ///   | &lt;modifiers-list> <![CDATA['abstract']]>
    ///   | &lt;modifiers-list> <![CDATA['sealed']]>
    ///   | &lt;modifiers-list> <![CDATA['new']]>
    ///   | &lt;modifiers-list> <![CDATA['static']]>
    ///   | &lt;modifiers-list> <![CDATA['virtual']]>
    ///   | &lt;modifiers-list> <![CDATA['override']]>
    ///   | &lt;modifiers-list> <![CDATA['extern']]>
    ///   | &lt;modifiers-list> <![CDATA['readonly']]>
    ///   | &lt;modifiers-list> <![CDATA['volatile']]>
    ///   | &lt;modifiers-list> <![CDATA['unsafe']]>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseModifiersList() {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.MODIFIERS_LIST);
        NODE_TYPE = myLexer.TokenType;
        // The list must start with a token from TokenBitset_18; otherwise the method fails at once
        // with a null result.
        if (NODE_TYPE > 0 && (TokenBitsets.TokenBitset_18[NODE_TYPE])) {
          // Consumes modifier tokens one at a time for as long as the next token is in
          // TokenBitset_18. For example, "public static partial class" appends three keyword
          // tokens and stops at 'class'.
          do{
            NODE_TYPE = myLexer.TokenType;
            if (NODE_TYPE == CSharpTokenType.PUBLIC_KEYWORD){
              p0 = match(CSharpTokenType.PUBLIC_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.PROTECTED_KEYWORD){
              p0 = match(CSharpTokenType.PROTECTED_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.PRIVATE_KEYWORD){
              p0 = match(CSharpTokenType.PRIVATE_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.INTERNAL_KEYWORD){
              p0 = match(CSharpTokenType.INTERNAL_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.ABSTRACT_KEYWORD){
              p0 = match(CSharpTokenType.ABSTRACT_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.SEALED_KEYWORD){
              p0 = match(CSharpTokenType.SEALED_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.NEW_KEYWORD){
              p0 = match(CSharpTokenType.NEW_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.STATIC_KEYWORD){
              p0 = match(CSharpTokenType.STATIC_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.VIRTUAL_KEYWORD){
              p0 = match(CSharpTokenType.VIRTUAL_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.OVERRIDE_KEYWORD){
              p0 = match(CSharpTokenType.OVERRIDE_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.EXTERN_KEYWORD){
              p0 = match(CSharpTokenType.EXTERN_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.READONLY_KEYWORD){
              p0 = match(CSharpTokenType.READONLY_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.VOLATILE_KEYWORD){
              p0 = match(CSharpTokenType.VOLATILE_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == CSharpTokenType.UNSAFE_KEYWORD){
              p0 = match(CSharpTokenType.UNSAFE_KEYWORD);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == ContextualKeywordLexer.PARTIAL_KEYWORD){
              p0 = match(ContextualKeywordLexer.PARTIAL_KEYWORD);
              result.AppendNewChild(p0);
            } else {
              // On the first iteration nothing has been appended yet, so result becomes null.
              // After earlier modifiers were matched, the node with those modifiers is kept and
              // handed up as the partial result.
              if (result.firstChild == null) {result = null; }
              throw new UnexpectedToken(ErrorMessages.GetErrorMessage94());
            }
            NODE_TYPE = myLexer.TokenType;
          } while (NODE_TYPE > 0 && TokenBitsets.TokenBitset_18[NODE_TYPE]);
        } else {
          // The node is still empty on this path, so the error carries no node from this method.
          if (result.firstChild == null) {result = null; }
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage95());
        }
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;multiple-constant-declaration> ::=
    ///     <![CDATA['const']]> &lt;type-usage> &lt;constant-declaration> { <![CDATA[',']]> &lt;constant-declaration> } <![CDATA[';']]>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseMultipleConstantDeclaration(TreeElement attrs, TreeElement mods) {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.MULTIPLE_CONSTANT_DECLARATION);
        // Attributes and modifiers parsed by the caller come first in the node, before the const
        // keyword.
        if (attrs != null) { p0 = attrs; result.AppendNewChild(p0); }
        if (mods != null) { p0 = mods; result.AppendNewChild(p0); }
        p0 = match(CSharpTokenType.CONST_KEYWORD);
        result.AppendNewChild(p0);
        p0 = parseTypeUsage();
        result.AppendNewChild(p0);
        p0 = parseConstantDeclaration();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        // Each comma must be followed by another constant declaration; the loop stops at the first
        // token that is not a comma.
        while (NODE_TYPE == CSharpTokenType.COMMA){
          p0 = match(CSharpTokenType.COMMA);
          result.AppendNewChild(p0);
          p0 = parseConstantDeclaration();
          result.AppendNewChild(p0);
          NODE_TYPE = myLexer.TokenType;
        }
        // The closing semicolon is required here, so a missing one raises a SyntaxError and the
        // caller receives the partial node.
        p0 = match(CSharpTokenType.SEMICOLON);
        result.AppendNewChild(p0);
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;multiple-event-declaration> ::=
    ///     <![CDATA['event']]> &lt;declared-type-usage> &lt;event-declaration>
    ///   | &lt;multiple-event-declaration> <![CDATA[',']]> &lt;event-declaration>
    ///   | &lt;multiple-event-declaration> <![CDATA[';']]>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseMultipleEventDeclaration(TreeElement attrs, TreeElement mods) {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.MULTIPLE_EVENT_DECLARATION);
        if (attrs != null) { p0 = attrs; result.AppendNewChild(p0); }
        if (mods != null) { p0 = mods; result.AppendNewChild(p0); }
        p0 = match(CSharpTokenType.EVENT_KEYWORD);
        result.AppendNewChild(p0);
        p0 = parseDeclaredTypeUsage();
        result.AppendNewChild(p0);
        p0 = parseEventDeclaration();
        result.AppendNewChild(p0);
        // Collects comma-separated event declarations after the first one; for "event H a, b;" the
        // loop runs once for ", b".
        NODE_TYPE = myLexer.TokenType;
        while (NODE_TYPE == CSharpTokenType.COMMA){
          p0 = match(CSharpTokenType.COMMA);
          result.AppendNewChild(p0);
          p0 = parseEventDeclaration();
          result.AppendNewChild(p0);
          NODE_TYPE = myLexer.TokenType;
        }
        // Unlike the constant form, the trailing semicolon is optional: it is consumed only if it
        // is the current token.
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == CSharpTokenType.SEMICOLON){
          p0 = match(CSharpTokenType.SEMICOLON);
          result.AppendNewChild(p0);
        }
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;multiple-field-declaration> ::=
    ///     &lt;type-usage> &lt;field-declarators> <![CDATA[';']]>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseMultipleFieldDeclaration(TreeElement attrs, TreeElement mods, TreeElement t, TreeElement id) {
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.MULTIPLE_FIELD_DECLARATION);
        if (attrs != null) { p0 = attrs; result.AppendNewChild(p0); }
        if (mods != null) { p0 = mods; result.AppendNewChild(p0); }
        // t and id were parsed by the caller; t goes in directly, and id is handed to
        // parseFieldDeclarators, which places it.
        p0 = t; result.AppendNewChild(p0);
        parseFieldDeclarators(result, id);
        p0 = match(CSharpTokenType.SEMICOLON);
        result.AppendNewChild(p0);
      }
      catch(SyntaxError error)
      {
        // If the failure came before t was attached, both caller-supplied pieces are appended so
        // they stay in the tree.
        if ((t != null) && (t.Parent == null))
        {
          if (t != null)
              result.AppendNewChild(t);
          if (id != null)
              result.AppendNewChild(id);
        }
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;multiple-fixed-pointer-declaration-aux> ::=
    ///     &lt;type-usage> &lt;unsafe-code-fixed-pointer-declaration>
    ///   | &lt;multiple-fixed-pointer-declaration-aux> <![CDATA[',']]> &lt;unsafe-code-fixed-pointer-declaration>
    /// </pre>
    /// </summary>
    public virtual void parseMultipleFixedPointerDeclarationAux(CompositeElement result) {
      // Appends into the caller's node: one type, then one or more fixed-pointer declarators
      // separated by commas.
      short NODE_TYPE;
      TreeElement p0 = null;
      try
      {
        p0 = parseTypeUsage();
        result.AppendNewChild(p0);
        p0 = parseUnsafeCodeFixedPointerDeclaration();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        while (NODE_TYPE == CSharpTokenType.COMMA){
          p0 = match(CSharpTokenType.COMMA);
          result.AppendNewChild(p0);
          p0 = parseUnsafeCodeFixedPointerDeclaration();
          result.AppendNewChild(p0);
          NODE_TYPE = myLexer.TokenType;
        }
        // The only token allowed to follow the declarator list is ')'; any other positive token
        // type raises FollowsFailure.
        NODE_TYPE = myLexer.TokenType;
        if ((NODE_TYPE > 0) && (NODE_TYPE != CSharpTokenType.RPARENTH)){ throw new FollowsFailure(ErrorMessages.GetErrorMessage96()); }
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        // Recovers here whenever a node was passed in, so no SyntaxError leaves this method in
        // that case, and error.ParsingResult is not set.
        if (result != null){ handleErrorInMultipleFixedPointerDeclarationAux(result, error);} else {throw error;}
      }
    }

    /// <summary>
    /// Recovery for the fixed-pointer list: skips tokens into the error element until ')' or a
    /// token in the caller's follow set, so the caller can still match the closing parenthesis.
    /// </summary>
    protected virtual void handleErrorInMultipleFixedPointerDeclarationAux(CompositeElement result, SyntaxError error)
    {
      short LA;
      CompositeElement parsingError = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
      result.AppendNewChild(parsingError);
      LA = myLexer.TokenType;
      while (LA > 0 && ((LA != CSharpTokenType.RPARENTH)) && (!IsInFollow(LA)))
      {
        skip(parsingError);
        LA = myLexer.TokenType;
      }
    }

    /// <summary>
    /// <pre>
    /// &lt;multiple-local-constant-declaration> ::=
    ///     <![CDATA['const']]> &lt;type-usage> &lt;local-constant-declaration>
    ///   | &lt;multiple-local-constant-declaration> <![CDATA[',']]> &lt;local-constant-declaration>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseMultipleLocalConstantDeclaration() {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        // No attributes or modifiers are taken here, unlike the member-level constant form.
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.MULTIPLE_LOCAL_CONSTANT_DECLARATION);
        p0 = match(CSharpTokenType.CONST_KEYWORD);
        result.AppendNewChild(p0);
        p0 = parseTypeUsage();
        result.AppendNewChild(p0);
        p0 = parseLocalConstantDeclaration();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        // Extra local constants are read while the current token is a comma. No terminator is
        // consumed, so the caller handles what follows.
        while (NODE_TYPE == CSharpTokenType.COMMA){
          p0 = match(CSharpTokenType.COMMA);
          result.AppendNewChild(p0);
          p0 = parseLocalConstantDeclaration();
          result.AppendNewChild(p0);
          NODE_TYPE = myLexer.TokenType;
        }
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;multiple-local-variable-declaration> ::=
    ///     &lt;type-usage> &lt;local-variable-declaration>
    ///   | &lt;multiple-local-variable-declaration> <![CDATA[',']]> &lt;local-variable-declaration>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseMultipleLocalVariableDeclaration() {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        // Starts directly with a type; there is no keyword before it.
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.MULTIPLE_LOCAL_VARIABLE_DECLARATION);
        p0 = parseTypeUsage();
        result.AppendNewChild(p0);
        p0 = parseLocalVariableDeclaration();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        // For "int a = 1, b" the loop runs once, so the node holds the type, the first
        // declaration, a comma and the second declaration.
        while (NODE_TYPE == CSharpTokenType.COMMA){
          p0 = match(CSharpTokenType.COMMA);
          result.AppendNewChild(p0);
          p0 = parseLocalVariableDeclaration();
          result.AppendNewChild(p0);
          NODE_TYPE = myLexer.TokenType;
        }
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;multiplicative-expression> ::=
    ///     &lt;expression> <![CDATA['*']]> &lt;expression>
    ///   | &lt;expression> <![CDATA['/']]> &lt;expression>
    ///   | &lt;expression> <![CDATA['%']]> &lt;expression>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseMultiplicativeExpression() {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.MULTIPLICATIVE_EXPRESSION);
        // The left operand is parsed first, then exactly one of '*', '/' or '%' must follow, then
        // the right operand. Chains such as "a * b * c" are not looped here.
        p0 = parseExpression();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == CSharpTokenType.ASTERISK){
          p0 = match(CSharpTokenType.ASTERISK);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == CSharpTokenType.DIV){
          p0 = match(CSharpTokenType.DIV);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == CSharpTokenType.PERC){
          p0 = match(CSharpTokenType.PERC);
          result.AppendNewChild(p0);
        } else {
          // Only reached after the left operand was appended, so firstChild is set and the partial
          // node with the left operand is passed up.
          if (result.firstChild == null) {result = null; }
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage97());
        }
        p0 = parseExpression();
        result.AppendNewChild(p0);
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;namespace-body> ::=
    ///     <![CDATA['{']]>  &lt;using-list> { &lt;namespace-member-declaration-aux> } <![CDATA['}']]>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseNamespaceBody() {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.NAMESPACE_BODY);
        p0 = match(CSharpTokenType.LBRACE);
        result.AppendNewChild(p0);
        // The using list is parsed before any members and is appended even when it is empty of
        // usings.
        p0 = parseUsingList();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        // Members are parsed while the current token can start one (TokenBitset_20); the first
        // other token ends the loop, and it must then be the closing brace.
        while (NODE_TYPE > 0 && TokenBitsets.TokenBitset_20[NODE_TYPE])
        {
          // Member parsing appends into this body node and recovers from its own errors, so one
          // bad member does not end the loop.
          parseNamespaceMemberDeclarationAux(result);
          NODE_TYPE = myLexer.TokenType;
        }
        p0 = match(CSharpTokenType.RBRACE);
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        // After '}' the next token must be in TokenBitset_29, the set this body's recovery also
        // stops at.
        if (NODE_TYPE > 0 && (!TokenBitsets.TokenBitset_29[NODE_TYPE])) throw new FollowsFailure(ErrorMessages.GetErrorMessage98());
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        // A failure inside the body is recovered here, and the body node is returned with an error
        // element in it.
        if (result != null){ handleErrorInNamespaceBody(result, error);} else {throw error;}
      }
      return result;
    }

    /// <summary>
    /// Recovery for a namespace body: skips tokens into the error element until one in
    /// TokenBitset_29, one in the caller's follow set, or a non-positive token type.
    /// </summary>
    protected virtual void handleErrorInNamespaceBody(CompositeElement result, SyntaxError error)
    {
      short LA;
      CompositeElement parsingError = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
      result.AppendNewChild(parsingError);
      LA = myLexer.TokenType;
      while (LA > 0 && (!TokenBitsets.TokenBitset_29[LA]) && !IsInFollow(LA))
      {
        skip(parsingError);
        LA = myLexer.TokenType;
      }
    }

    /// <summary>
    /// <pre>
    /// &lt;namespace-declaration> ::=
    ///     <![CDATA['namespace']]>  &lt;owner-qualification>  &lt;identifier>  &lt;namespace-body>
    ///   | &lt;namespace-declaration> <![CDATA[';']]>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseNamespaceDeclaration() {
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.NAMESPACE_DECLARATION);
        p0 = match(CSharpTokenType.NAMESPACE_KEYWORD);
        result.AppendNewChild(p0);
        // The owner qualification helper appends into this node; a dotted prefix, if present, ends
        // up there before the last identifier.
        parseOwnerQualificationAux(result);
        p0 = parseIdentifier();
        result.AppendNewChild(p0);
        p0 = parseNamespaceBody();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        // A semicolon after the closing brace is accepted and kept as a child, but it is not
        // required.
        if (NODE_TYPE == CSharpTokenType.SEMICOLON){
          p0 = match(CSharpTokenType.SEMICOLON);
          result.AppendNewChild(p0);
        }
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;namespace-member-declaration-aux> ::=
    ///     &lt;namespace-declaration>
    ///   | &lt;type-declaration-aux>
    /// </pre>
    /// </summary>
    public virtual void parseNamespaceMemberDeclarationAux(CompositeElement result) {
      short NODE_TYPE;
      TreeElement p0 = null;
      try
      {
        // A nested namespace is chosen by its keyword; every other member must start with a token
        // in TokenBitset_30 and goes to the type declaration parser.
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == CSharpTokenType.NAMESPACE_KEYWORD){
          p0 = parseNamespaceDeclaration();
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE > 0 && TokenBitsets.TokenBitset_30[NODE_TYPE]){
          parseTypeDeclarationAux(result);
        } else {
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage99());
        }
        // Follow check for a single member: the next token must be in TokenBitset_31, which the
        // recovery loop below also uses.
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE > 0 && (!TokenBitsets.TokenBitset_31[NODE_TYPE])) throw new FollowsFailure(ErrorMessages.GetErrorMessage100());
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        // Recovers into the body node passed in, so the body's member loop can continue with the
        // next token.
        if (result != null){ handleErrorInNamespaceMemberDeclarationAux(result, error);} else {throw error;}
      }
    }

    /// <summary>
    /// Recovery for a namespace member: error element, then tokens are skipped until one in
    /// TokenBitset_31, one in the caller's follow set, or a non-positive token type.
    /// </summary>
    protected virtual void handleErrorInNamespaceMemberDeclarationAux(CompositeElement result, SyntaxError error)
    {
      short LA;
      CompositeElement parsingError = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
      result.AppendNewChild(parsingError);
      LA = myLexer.TokenType;
      while (LA > 0 && (!TokenBitsets.TokenBitset_31[LA]) && !IsInFollow(LA))
      {
        skip(parsingError);
        LA = myLexer.TokenType;
      }
    }

    /// <summary>
    /// <pre>
    /// &lt;namespace-or-type-name> ::=
    ///     &lt;reference-name>
    /// </pre>
    /// </summary>
    public virtual void parseNamespaceOrTypeName(CompositeElement result, TreeElement id) {
      TreeElement p0 = null;
      try
      {
        // The identifier id was parsed by the caller and is given to parseReferenceName, which
        // builds the reference node around it.
        p0 = parseReferenceName(id);
        result.AppendNewChild(p0);
      }
      catch (SyntaxError error)
      {
        // If the reference failed before id got a parent, id is appended to the caller's node so
        // the already-consumed token stays in the tree.
        if ((id != null) && (id.Parent == null))
        {
          if (id != null)
              result.AppendNewChild(id);
        }
        throw error;
      }
    }

    /// <summary>
    /// <pre>
    /// &lt;namespace-or-type-name-full> ::=
    ///     &lt;identifier>
    /// </pre>
    /// </summary>
    public virtual void parseNamespaceOrTypeNameFull(CompositeElement result) {
      TreeElement p0 = null;
      TreeElement name0 = null;
      try
      {
        // The identifier is kept in name0 so the catch block can still place it when the reference
        // fails.
        p0 = parseIdentifier();
        name0 = p0;
        p0 = parseReferenceName(name0);
        result.AppendNewChild(p0);
      }
      catch (SyntaxError error)
      {
        if ((name0 != null) && (name0.Parent == null))
        {
          if (name0 != null)
              result.AppendNewChild(name0);
        }
        throw error;
      }
    }

    /// <summary>
    /// <pre>
    /// &lt;numeric-type> ::=
    ///     <![CDATA['decimal']]>
    ///   | &lt;integral-type>
    ///   | &lt;floating-point-type>
    /// </pre>
    /// </summary>
    public virtual void parseNumericType(CompositeElement result) {
      short NODE_TYPE;
      TreeElement p0 = null;
      try
      {
        NODE_TYPE = myLexer.TokenType;
        // decimal is handled directly; other numeric types go to a sub-parser that appends into
        // the same node.
        if (NODE_TYPE == CSharpTokenType.DECIMAL_KEYWORD){
          p0 = match(CSharpTokenType.DECIMAL_KEYWORD);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE > 0 && TokenBitsets.TokenBitset_32[NODE_TYPE]){
          parseIntegralType(result);
        } else 
        if (NODE_TYPE == CSharpTokenType.FLOAT_KEYWORD ||
            NODE_TYPE == CSharpTokenType.DOUBLE_KEYWORD){
          parseFloatingPointType(result);
        } else {
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage101());
        }
      } 
      catch (SyntaxError error)
      {throw error;}
    }

    /// <summary>
    /// <pre>
    /// &lt;object-creation-expression> ::=
    ///     <![CDATA['new']]> &lt;type> &lt;argument-list-aux>
    /// </pre>
    /// </summary>
    public virtual TreeElement parseObjectCreationExpression(TreeElement newKeyword, TreeElement t) {
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.OBJECT_CREATION_EXPRESSION);
        // The new keyword and the type were parsed by the caller; only the argument list is read
        // from the lexer here.
        p0 = newKeyword; result.AppendNewChild(p0);
        p0 = t; result.AppendNewChild(p0);
        parseArgumentListAux(result);
      }
      catch(SyntaxError error)
      {
        // If the failure came before newKeyword was attached, both caller pieces are appended so
        // the consumed tokens are not lost.
        if ((newKeyword != null) && (newKeyword.Parent == null))
        {
          if (newKeyword != null)
              result.AppendNewChild(newKeyword);
          if (t != null)
              result.AppendNewChild(t);
        }
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// <pre>
    /// &lt;other-struct-member-declaration-aux> ::=
    ///     &lt;sign-operator-declaration>
    ///   | &lt;indexer-declaration-aux>
    ///   | &lt;the-fmpi-declaration-aux>
    /// </pre>
    /// </summary>
    public virtual void parseOtherStructMemberDeclarationAux(CompositeElement result, TreeElement attrs, TreeElement mods, TreeElement t) {
      short NODE_TYPE;
      TreeElement p0 = null;
      try
      {
        // operator and this select their own forms; every other token, whether in TokenBitset_0 or
        // not, goes to parseTheFMPIDeclarationAux, so this method never throws UnexpectedToken
        // itself.
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == CSharpTokenType.OPERATOR_KEYWORD){
          p0 = parseSignOperatorDeclaration(attrs, mods, t);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == CSharpTokenType.THIS_KEYWORD){
          parseIndexerDeclarationAux(result, attrs, mods, t);
        } else 
        if (NODE_TYPE > 0 && TokenBitsets.TokenBitset_0[NODE_TYPE]){
          parseTheFMPIDeclarationAux(result, attrs, mods, t);
        } else {
          parseTheFMPIDeclarationAux(result, attrs, mods, t);
        }
      }
      catch(SyntaxError error)
      {throw error;}
    }

    /// <summary>
    /// Builds an owner qualification node from an identifier parsed by the caller followed by a
    /// required dot.
    /// </summary>
    protected virtual TreeElement parseOwnerQualificationInternal(TreeElement id) {
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(ElementType.OWNER_QUALIFICATION);
        p0 = parseReferenceName(id);
        result.AppendNewChild(p0);
        p0 = match(CSharpTokenType.DOT);
        result.AppendNewChild(p0);
      }
      catch(SyntaxError error)
      {
        // Places the caller's identifier in the node when the reference was not built, keeping
        // that token in the tree.
        if ((id != null) && (id.Parent == null))
        {
          if (id != null)
              result.AppendNewChild(id);
        }
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        throw error;
      }
      return result;
    }

    /// <summary>
    /// Reads an identifier and looks one token ahead: only when a dot follows is
    /// parseOwnerQualification called with that identifier, and its node is appended to the
    /// caller's node.
    /// </summary>
    protected virtual void parseOwnerQualificationAuxInternal(CompositeElement result) {
      short NODE_TYPE;
      TreeElement p0 = null;
      TreeElement id0 = null;
      try
      {
        p0 = parseIdentifier();
        id0 = p0;
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == CSharpTokenType.DOT){
          p0 = parseOwnerQualification(id0);
          result.AppendNewChild(p0);
        }
      }
      catch (SyntaxError error)
      {throw error;}
    }

    /// <summary>
    /// <pre>
    /// &lt;parameter-aux> ::=
    ///     &lt;attribute-section-list>  &lt;parameter-declaration>
    ///   | &lt;parameter-declaration>
    /// </pre>
    /// </summary>
    public virtual void parseParameterAux(CompositeElement result) {
      short NODE_TYPE;
      TreeElement p0;
      TreeElement insertMe0 = null;
      try
      {
        // A leading '[' is the only sign of attributes; without it insertMe0 stays null and the
        // parameter declaration is parsed without attributes.
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == CSharpTokenType.LBRACKET){
          p0 = parseAttributeSectionList();
          insertMe0 = p0;
        } 
        // The attribute list, if any, is handed to the declaration parser instead of being
        // appended here, so it becomes part of the parameter declaration node.
        p0 = parseParameterDeclaration(insertMe0);
        result.AppendNewChild(p0);
      }
      catch (SyntaxError error)
      {throw error;}
    }
  }
}
