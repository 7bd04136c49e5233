using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Cs.RInternal;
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
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.LABEL_REFERENCE_ELEMENT);
        p0 = parseIdentifier();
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.LABEL_STATEMENT);
        p0 = parseLabelDeclaration();
        result.AppendNewChild(p0);
        p0 = match(tt.COLON);
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE > 0 && (!TokenBitsets.TokenBitset_10[NODE_TYPE])) throw new FollowsFailure(ErrorMessages.GetErrorMessage90());
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        if (result != null){ handleErrorInLabelStatement(result, error);} else {throw error;}
      }
      return result;
    }

    protected virtual void handleErrorInLabelStatement(CompositeElement result, SyntaxError error)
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
      short NODE_TYPE;
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.LITERAL_EXPRESSION);
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == tt.TRUE){
          p0 = match(tt.TRUE);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == tt.FALSE){
          p0 = match(tt.FALSE);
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
        if (NODE_TYPE == tt.NULL){
          p0 = match(tt.NULL);
          result.AppendNewChild(p0);
        } else {
          if (result.firstChild == null) {result = null; }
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.LOCAL_CONSTANT_DECLARATION);
        p0 = parseIdentifier();
        result.AppendNewChild(p0);
        p0 = match(tt.EQUAL);
        result.AppendNewChild(p0);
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.LOCAL_VARIABLE_DECLARATION);
        p0 = parseIdentifier();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == tt.EQUAL){
          p0 = match(tt.EQUAL);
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.LOCK_STATEMENT);
        p0 = match(tt.LOCK);
        result.AppendNewChild(p0);
        p0 = match(tt.LEFTPAR);
        result.AppendNewChild(p0);
        parseErrorHandlingExpressionLockStatement(result);
        p0 = match(tt.RIGHTPAR);
        result.AppendNewChild(p0);
        parseEmbeddedStatementAux(result);
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE > 0 && (!TokenBitsets.TokenBitset_10[NODE_TYPE])) throw new FollowsFailure(ErrorMessages.GetErrorMessage92());
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        if (result != null){ handleErrorInLockStatement(result, error);} else {throw error;}
      }
      return result;
    }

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

    protected virtual void parseMemberAccessAuxInternal(CompositeElement result) {
      TreeElement p0 = null;
      try
      {
        p0 = parsePredefinedTypeUsage();
        result.AppendNewChild(p0);
        p0 = match(tt.DOT);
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
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == tt.CLASS){
          result = parseClassDeclaration(attrs, mods);
        } else 
        if (NODE_TYPE == tt.STRUCT){
          result = parseStructDeclaration(attrs, mods);
        } else 
        if (NODE_TYPE == tt.INTERFACE){
          result = parseInterfaceDeclaration(attrs, mods);
        } else 
        if (NODE_TYPE == tt.ENUM){
          result = parseEnumDeclaration(attrs, mods);
        } else {
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage93());
        }
      }
      catch(SyntaxError error)
      {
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
      CompositeElement result = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.METHOD_DECLARATION);
        parseMethodHeader(result, attrs, mods, t, owner, name);
        parseFunctionBody(result);
      }
      catch(SyntaxError error)
      {
        if ((t != null) && (t.Parent == null))
        {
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

    public virtual void parseMethodHeader(CompositeElement result, TreeElement attrs, TreeElement mods, TreeElement t, TreeElement owner, TreeElement name) {
      TreeElement p0 = null;
      try
      {
        if (attrs != null) { p0 = attrs; result.AppendNewChild(p0); }
        if (mods != null) { p0 = mods; result.AppendNewChild(p0); }
        p0 = t; result.AppendNewChild(p0);
        p0 = owner; result.AppendNewChild(p0);
        p0 = name; result.AppendNewChild(p0);
        p0 = match(tt.LEFTPAR);
        result.AppendNewChild(p0);
        p0 = parseFormalParameterList();
        result.AppendNewChild(p0);
        p0 = match(tt.RIGHTPAR);
        result.AppendNewChild(p0);
      }
      catch(SyntaxError error)
      {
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.MODIFIERS_LIST);
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE > 0 && (TokenBitsets.TokenBitset_18[NODE_TYPE])) {
          do{
            NODE_TYPE = myLexer.TokenType;
            if (NODE_TYPE == tt.PUBLIC){
              p0 = match(tt.PUBLIC);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.PROTECTED){
              p0 = match(tt.PROTECTED);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.PRIVATE){
              p0 = match(tt.PRIVATE);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.INTERNAL){
              p0 = match(tt.INTERNAL);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.ABSTRACT){
              p0 = match(tt.ABSTRACT);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.SEALED){
              p0 = match(tt.SEALED);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.NEW){
              p0 = match(tt.NEW);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.STATIC){
              p0 = match(tt.STATIC);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.VIRTUAL){
              p0 = match(tt.VIRTUAL);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.OVERRIDE){
              p0 = match(tt.OVERRIDE);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.EXTERN){
              p0 = match(tt.EXTERN);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.READONLY){
              p0 = match(tt.READONLY);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.VOLATILE){
              p0 = match(tt.VOLATILE);
              result.AppendNewChild(p0);
            } else 
            if (NODE_TYPE == tt.UNSAFE){
              p0 = match(tt.UNSAFE);
              result.AppendNewChild(p0);
            } else {
              if (result.firstChild == null) {result = null; }
              throw new UnexpectedToken(ErrorMessages.GetErrorMessage94());
            }
            NODE_TYPE = myLexer.TokenType;
          } while (NODE_TYPE > 0 && TokenBitsets.TokenBitset_18[NODE_TYPE]);
        } else {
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.MULTIPLE_CONSTANT_DECLARATION);
        if (attrs != null) { p0 = attrs; result.AppendNewChild(p0); }
        if (mods != null) { p0 = mods; result.AppendNewChild(p0); }
        p0 = match(tt.CONST);
        result.AppendNewChild(p0);
        p0 = parseTypeUsage();
        result.AppendNewChild(p0);
        p0 = parseConstantDeclaration();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        while (NODE_TYPE == tt.COMMA){
          p0 = match(tt.COMMA);
          result.AppendNewChild(p0);
          p0 = parseConstantDeclaration();
          result.AppendNewChild(p0);
          NODE_TYPE = myLexer.TokenType;
        }
        p0 = match(tt.SEMICOLON);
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.MULTIPLE_EVENT_DECLARATION);
        if (attrs != null) { p0 = attrs; result.AppendNewChild(p0); }
        if (mods != null) { p0 = mods; result.AppendNewChild(p0); }
        p0 = match(tt.EVENT);
        result.AppendNewChild(p0);
        p0 = parseDeclaredTypeUsage();
        result.AppendNewChild(p0);
        p0 = parseEventDeclaration();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        while (NODE_TYPE == tt.COMMA){
          p0 = match(tt.COMMA);
          result.AppendNewChild(p0);
          p0 = parseEventDeclaration();
          result.AppendNewChild(p0);
          NODE_TYPE = myLexer.TokenType;
        }
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == tt.SEMICOLON){
          p0 = match(tt.SEMICOLON);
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.MULTIPLE_FIELD_DECLARATION);
        if (attrs != null) { p0 = attrs; result.AppendNewChild(p0); }
        if (mods != null) { p0 = mods; result.AppendNewChild(p0); }
        p0 = t; result.AppendNewChild(p0);
        parseFieldDeclarators(result, id);
        p0 = match(tt.SEMICOLON);
        result.AppendNewChild(p0);
      }
      catch(SyntaxError error)
      {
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
      short NODE_TYPE;
      TreeElement p0 = null;
      try
      {
        p0 = parseTypeUsage();
        result.AppendNewChild(p0);
        p0 = parseUnsafeCodeFixedPointerDeclaration();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        while (NODE_TYPE == tt.COMMA){
          p0 = match(tt.COMMA);
          result.AppendNewChild(p0);
          p0 = parseUnsafeCodeFixedPointerDeclaration();
          result.AppendNewChild(p0);
          NODE_TYPE = myLexer.TokenType;
        }
        NODE_TYPE = myLexer.TokenType;
        if ((NODE_TYPE > 0) && (NODE_TYPE != tt.RIGHTPAR)){ throw new FollowsFailure(ErrorMessages.GetErrorMessage96()); }
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null){ handleErrorInMultipleFixedPointerDeclarationAux(result, error);} else {throw error;}
      }
    }

    protected virtual void handleErrorInMultipleFixedPointerDeclarationAux(CompositeElement result, SyntaxError error)
    {
      short LA;
      CompositeElement parsingError = Psi.Impl.Tree.TreeElementFactory.createErrorElement(error.Message);
      result.AppendNewChild(parsingError);
      LA = myLexer.TokenType;
      while (LA > 0 && ((LA != tt.RIGHTPAR)) && (!IsInFollow(LA)))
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.MULTIPLE_LOCAL_CONSTANT_DECLARATION);
        p0 = match(tt.CONST);
        result.AppendNewChild(p0);
        p0 = parseTypeUsage();
        result.AppendNewChild(p0);
        p0 = parseLocalConstantDeclaration();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        while (NODE_TYPE == tt.COMMA){
          p0 = match(tt.COMMA);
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.MULTIPLE_LOCAL_VARIABLE_DECLARATION);
        p0 = parseTypeUsage();
        result.AppendNewChild(p0);
        p0 = parseLocalVariableDeclaration();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        while (NODE_TYPE == tt.COMMA){
          p0 = match(tt.COMMA);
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.MULTIPLICATIVE_EXPRESSION);
        p0 = parseExpression();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == tt.MULT){
          p0 = match(tt.MULT);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == tt.DIV){
          p0 = match(tt.DIV);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == tt.PERCENT){
          p0 = match(tt.PERCENT);
          result.AppendNewChild(p0);
        } else {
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.NAMESPACE_BODY);
        p0 = match(tt.LBRACE);
        result.AppendNewChild(p0);
        p0 = parseUsingList();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        while (NODE_TYPE > 0 && TokenBitsets.TokenBitset_20[NODE_TYPE])
        {
          parseNamespaceMemberDeclarationAux(result);
          NODE_TYPE = myLexer.TokenType;
        }
        p0 = match(tt.RBRACE);
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE > 0 && (!TokenBitsets.TokenBitset_29[NODE_TYPE])) throw new FollowsFailure(ErrorMessages.GetErrorMessage98());
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null) error.ParsingResult = result;
        if (result != null){ handleErrorInNamespaceBody(result, error);} else {throw error;}
      }
      return result;
    }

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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.NAMESPACE_DECLARATION);
        p0 = match(tt.NAMESPACE);
        result.AppendNewChild(p0);
        parseOwnerQualificationAux(result);
        p0 = parseIdentifier();
        result.AppendNewChild(p0);
        p0 = parseNamespaceBody();
        result.AppendNewChild(p0);
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == tt.SEMICOLON){
          p0 = match(tt.SEMICOLON);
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
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == tt.NAMESPACE){
          p0 = parseNamespaceDeclaration();
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE > 0 && TokenBitsets.TokenBitset_30[NODE_TYPE]){
          parseTypeDeclarationAux(result);
        } else {
          throw new UnexpectedToken(ErrorMessages.GetErrorMessage99());
        }
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE > 0 && (!TokenBitsets.TokenBitset_31[NODE_TYPE])) throw new FollowsFailure(ErrorMessages.GetErrorMessage100());
      }
      catch(SyntaxError error)
      {
        if (error.ParsingResult != null && result != null)
          result.AppendNewChild(error.ParsingResult);
        if (result != null){ handleErrorInNamespaceMemberDeclarationAux(result, error);} else {throw error;}
      }
    }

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
        p0 = parseReferenceName(id);
        result.AppendNewChild(p0);
      }
      catch (SyntaxError error)
      {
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
        if (NODE_TYPE == tt.DECIMAL){
          p0 = match(tt.DECIMAL);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE > 0 && TokenBitsets.TokenBitset_32[NODE_TYPE]){
          parseIntegralType(result);
        } else 
        if (NODE_TYPE == tt.FLOAT ||
            NODE_TYPE == tt.DOUBLE){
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
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.OBJECT_CREATION_EXPRESSION);
        p0 = newKeyword; result.AppendNewChild(p0);
        p0 = t; result.AppendNewChild(p0);
        parseArgumentListAux(result);
      }
      catch(SyntaxError error)
      {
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
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == tt.OPERATOR){
          p0 = parseSignOperatorDeclaration(attrs, mods, t);
          result.AppendNewChild(p0);
        } else 
        if (NODE_TYPE == tt.THIS){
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

    protected virtual TreeElement parseOwnerQualificationInternal(TreeElement id) {
      CompositeElement result = null;
      TreeElement p0 = null;
      try
      {
        result = Psi.Impl.Tree.Factory.createCompositeElement(tt.OWNER_QUALIFICATION);
        p0 = parseReferenceName(id);
        result.AppendNewChild(p0);
        p0 = match(tt.DOT);
        result.AppendNewChild(p0);
      }
      catch(SyntaxError error)
      {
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

    protected virtual void parseOwnerQualificationAuxInternal(CompositeElement result) {
      short NODE_TYPE;
      TreeElement p0 = null;
      TreeElement id0 = null;
      try
      {
        p0 = parseIdentifier();
        id0 = p0;
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == tt.DOT){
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
        NODE_TYPE = myLexer.TokenType;
        if (NODE_TYPE == tt.LBRACKET){
          p0 = parseAttributeSectionList();
          insertMe0 = p0;
        } 
        p0 = parseParameterDeclaration(insertMe0);
        result.AppendNewChild(p0);
      }
      catch (SyntaxError error)
      {throw error;}
    }
  }
}
