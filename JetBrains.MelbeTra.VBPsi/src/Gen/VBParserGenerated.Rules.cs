/*
 * A recursive-descent parser for VB source: each rule creates a composite node, appends leaves
 * taken from myLexer in source order through match, Match and skip, and appends the nodes that
 * nested rules return. When a rule fails it throws a SyntaxError, and Carry attaches the node
 * built so far so that the partial tree travels outward with the exception. Declaration and
 * statement rules catch the error, keep that partial tree and sweep the rest of the line or
 * statement into an error element, so parsing resumes at the next construct. The myInInterface
 * flag is shared state across nested declarations and decides whether members have bodies. A null
 * Current marks the end of input, and the loops here stop on it.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Gen
{
  /// <summary>
  /// The parser's runtime and the rules the other pieces of VBParserGenerated call: declarations,
  /// statements, the expression levels below Mod, primary expressions and types. Each rule builds
  /// its node from the tokens of myLexer; on a SyntaxError the node built so far travels up in
  /// ParsingResult, as in the other rules, and the rules that recover put the tokens they skip
  /// into an error element.
  /// </summary>
  internal abstract partial class VBParserGenerated
  {
    #region Runtime

    /// <summary>
    /// The lexer is positioned by the caller; every rule reads from it and advances it, so one
    /// parser instance walks one token stream from its current position.
    /// </summary>
    protected VBParserGenerated(ILexer lexer)
    {
      myLexer = lexer;
    }

    /// <summary>
    /// The current token as a leaf, the lexer moved past it; another token is an UnexpectedToken.
    /// </summary>
    protected TreeElement match(TokenNodeType tokenType)
    {
      // Only the token type is compared. On a mismatch the message names an identifier by its
      // resource string and any other token by its text in quotes, and the lexer stays where it
      // was.
      if (Current != tokenType)
        throw new UnexpectedToken(ParserResources.GetExpectedMessage(tokenType == TokenType.IDENTIFIER
          ? ParserResources.GetString("IDS_IDENTIFIER")
          : "'" + LexingService.GetTokenReprByTokenType(tokenType) + "'"));
      // Reached only when the type matched, so the leaf always has the requested type.
      return TakeToken();
    }

    /// <summary>
    /// The current token goes into parent as it is (error recovery).
    /// </summary>
    protected void skip(CompositeElement parent)
    {
      // No check is made, so whatever token is current becomes a child of parent; callers test the
      // token before calling, or use this to drop unreadable tokens into an error element.
      parent.AppendNewChild(TakeToken());
    }

    /// <summary>
    /// Tokens where error recovery of an inner construct stops, because an enclosing one closes
    /// there: the End X words.
    /// </summary>
    protected bool IsInFollow(TokenNodeType tokenType)
    {
      // Recovery loops stop on these words so that an error inside a member or a statement never
      // swallows the End Class, End Sub and similar words that its enclosing rule still has to
      // match.
      return VBTokenType.COMPOUND_END_TOKEN[tokenType];
    }

    private TreeElement TakeToken()
    {
      // The leaf is cut from the lexer's buffer between TokenStart and TokenEnd before Advance
      // moves on; in the other order the leaf would get the following token's range.
      TreeElement element = TreeElementFactory.CreateLeafElement((TokenNodeType) myLexer.TokenType, myLexer.Buffer, myLexer.TokenStart, myLexer.TokenEnd);
      myLexer.Advance();
      return element;
    }

    protected TokenNodeType Current
    {
      // Null here means the input is exhausted, which the loops and end checks below rely on.
      get { return myLexer.TokenType; }
    }

    /// <summary>
    /// The type of the token after the current one.
    /// </summary>
    protected TokenNodeType Next
    {
      // Looks one token ahead without moving the lexer, so it can tell F(Of T) from F(x) before
      // anything is consumed.
      get { return LexingService.LookaheadToken(myLexer, 1); }
    }

    private void Match(CompositeElement result, TokenNodeType tokenType)
    {
      // Throws through match on a wrong token, leaving result with only the children appended so
      // far.
      result.AppendNewChild(match(tokenType));
    }

    private static CompositeElement New(CompositeNodeType type)
    {
      return TreeElementFactory.CreateCompositeElement(type);
    }

    /// <summary>
    /// The partial tree of the error joins result, which travels up in its place.
    /// </summary>
    private static SyntaxError Carry(SyntaxError error, CompositeElement result)
    {
      // The error's partial tree (for example a half-read parameter) becomes the last child of the
      // enclosing node, so no tokens read before the failure are lost.
      if (error.ParsingResult != null && result != null)
        result.AppendNewChild(error.ParsingResult);
      // With a null result the error goes up unchanged, still carrying whatever an inner rule
      // attached.
      if (result != null)
        error.ParsingResult = result;
      // Returned so callers can write throw Carry(e, result) and rethrow the same exception
      // object.
      return error;
    }

    /// <summary>
    /// Recovery of a statement: the rest of it, up to the separator, into an error element.
    /// </summary>
    private CompositeElement RecoverStatement(CompositeElement result, SyntaxError error)
    {
      // The error element is appended after the partial tree that Carry put into result, so the
      // tree keeps the source order.
      CompositeElement errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);
      // Stops before ':', Else, a line terminator, an End word or the end of input and leaves that
      // token unread, so the enclosing rule can still use it as a separator or a closing word. In
      // 'x = 1 2 : y = 3' it takes '2' and stops at ':'.
      for (TokenNodeType tokenType = Current; tokenType != null && tokenType != TokenType.COLON && tokenType != TokenType.ELSE_KEYWORD && tokenType != TokenType.LINE_TERMINATOR && !IsInFollow(tokenType); tokenType = Current)
        skip(errorElement);
      return result;
    }

    /// <summary>
    /// Recovery of a declaration: the rest of its line into an error element.
    /// </summary>
    private CompositeElement RecoverDeclaration(CompositeElement result, SyntaxError error)
    {
      // As for statements, the partial tree comes first and the skipped tokens follow in their own
      // error element.
      CompositeElement errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);
      // The line terminator or ':' of TokenBitset_11 stays unread for the member loop to match. In
      // 'Sub F() x y', after a failure at x it takes x and y and stops at the end of the line.
      for (TokenNodeType tokenType = Current; tokenType != null && !TokenBitsets.TokenBitset_11[tokenType] && !IsInFollow(tokenType); tokenType = Current)
        skip(errorElement);
      return result;
    }

    private void CheckStatementEnd(string message)
    {
      TokenNodeType tokenType = Current;
      // A statement may end only at ':', Else (as in the single-line 'If a Then b Else c'), a line
      // terminator or the end of input; any other token raises the FollowsFailure.
      if (tokenType != null && tokenType != TokenType.COLON && tokenType != TokenType.ELSE_KEYWORD && tokenType != TokenType.LINE_TERMINATOR)
        throw new FollowsFailure(message);
    }

    #endregion

    #region Helpers

    public virtual void parseLineTerminator(CompositeElement result)
    {
      Match(result, TokenType.LINE_TERMINATOR);
    }

    public virtual void parseLineTerminators(CompositeElement result)
    {
      // At least one terminator is needed: match throws if the current token is not one, and any
      // further blank lines are then taken as well.
      do
        Match(result, TokenType.LINE_TERMINATOR);
      while (Current == TokenType.LINE_TERMINATOR);
    }

    /// <summary>
    /// The end of a declaration's line: a line terminator or ':', or the end of input.
    /// </summary>
    public virtual void parseDeclarationTerminator(CompositeElement result)
    {
      // At the end of input nothing is matched and nothing is thrown, so the last declaration of a
      // file needs no line terminator.
      TokenNodeType tokenType = Current;
      if (tokenType == TokenType.LINE_TERMINATOR || tokenType == TokenType.COLON)
        Match(result, tokenType);
      else if (tokenType != null)
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage1());
    }

    /// <summary>
    /// An identifier, or a keyword where VB takes one as a name (after '.', as a named argument).
    /// </summary>
    protected bool expectvBIdentifierOrKeyword()
    {
      TokenNodeType tokenType = Current;
      // Used both as a test and as a guard; a keyword in this set can stand as a name, as in
      // 'x.Property' or a named argument 'Step := 1'.
      return tokenType == TokenType.IDENTIFIER || VBTokenType.KEYWORDS[tokenType];
    }

    public virtual TreeElement parseIdentifierOrKeyword()
    {
      // A plain identifier goes to the identifier rule; only a keyword used as a name is wrapped
      // here in a V_B_IDENTIFIER node.
      if (Current == TokenType.IDENTIFIER)
        return parseVBIdentifier();
      CompositeElement result = New(ElementType.V_B_IDENTIFIER);
      try
      {
        if (!expectvBIdentifierOrKeyword())
          throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_IDENTIFIER")));
        skip(result);
        // An optional type character written straight after the name, such as the one ending a
        // name like 'Text$', joins the same node.
        if (TokenBitsets.TokenBitset_17[Current])
          parseTypeChar(result);
      }
      catch (SyntaxError e)
      {
        // With no children there is nothing to carry, so result is set to null and Carry leaves
        // the error's own ParsingResult as it was.
        if (result.firstChild == null) result = null;
        throw Carry(e, result);
      }
      return result;
    }

    public virtual void parseAccessModifier(CompositeElement result)
    {
      TokenNodeType tokenType = Current;
      // Only Public, Private, Protected and Friend are accepted; any other token throws with no
      // child appended.
      if (tokenType == TokenType.PUBLIC_KEYWORD || tokenType == TokenType.PRIVATE_KEYWORD || tokenType == TokenType.PROTECTED_KEYWORD || tokenType == TokenType.FRIEND_KEYWORD)
        Match(result, tokenType);
      else
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage0());
    }

    /// <summary>
    /// Name [(Of T, ...)]: a parenthesis without Of opens the parameters, not type parameters.
    /// </summary>
    public virtual void parseNameWithTypeParameterAux(CompositeElement result)
    {
      result.AppendNewChild(parseVBIdentifier());
      // Both tokens are checked: 'F(Of T)' opens type parameters, while in 'F(x As Integer)' the
      // parenthesis is left for the parameter list.
      if (Current == TokenType.LPARENTH && Next == TokenType.OF_KEYWORD)
        result.AppendNewChild(parseTypeParameterList());
    }

    public virtual void parseBody(CompositeElement result)
    {
      parseBodyInternal(result);
    }

    /// <summary>
    /// The operand of TypeOf: an expression above the comparisons, so that Is stays TypeOf's.
    /// </summary>
    public virtual void parseTypeOfIsExpressionAux(CompositeElement result)
    {
      // The operand is read at the shift level, one above the comparisons, so in 'TypeOf x Is T'
      // the comparison rules never take Is as an operator of the operand.
      result.AppendNewChild(parseExpressionShift());
    }

    protected TreeElement matchregionPPDirective()
    {
      return MatchWord("Region");
    }

    protected TreeElement matchexternalSourcePPDirective()
    {
      return MatchWord("ExternalSource");
    }

    /// <summary>
    /// The words of the directives are identifiers; the current one must be word.
    /// </summary>
    protected TreeElement MatchWord(string word)
    {
      // The word is compared ignoring case, so a directive written as 'REGION' or 'region' matches
      // "Region"; a different identifier or a non-identifier throws.
      if (Current != TokenType.IDENTIFIER || string.Compare(LexingService.GetCurrTokenText(myLexer), word, true) != 0)
        throw new UnexpectedToken(ParserResources.GetExpectedMessage("'" + word + "'"));
      return TakeToken();
    }

    /// <summary>
    /// The rest of an expression the parser could not read, up to what may follow an expression.
    /// </summary>
    protected virtual CompositeElement handleErrorInExpression(CompositeElement result, SyntaxError error)
    {
      // Called by rules that recover inside an expression. The skipped tokens stop at anything
      // TokenBitset_14 lists as a legal follower, such as an operator, ')', ',' or Then, or at an
      // End word. In 'f(a ? b)' the tokens '?' and 'b' go into the error element and ')' remains
      // for the argument list.
      CompositeElement errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);
      for (TokenNodeType tokenType = Current; tokenType != null && !TokenBitsets.TokenBitset_14[tokenType] && !IsInFollow(tokenType); tokenType = Current)
        skip(errorElement);
      return result;
    }

    #endregion

    #region Types

    public virtual void parseIntegralTypeName(CompositeElement result)
    {
      // The token is tested against the integral type names before it is taken, so a wrong token
      // leaves the lexer unmoved.
      if (!TokenBitsets.TokenBitset_21[Current])
        throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_INTEGRAL_TYPE_NAME")));
      Match(result, Current);
    }

    public virtual void parseFloatingPointTypeName(CompositeElement result)
    {
      TokenNodeType tokenType = Current;
      if (tokenType != TokenType.DOUBLE_KEYWORD && tokenType != TokenType.SINGLE_KEYWORD)
        throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_FLOATING_POINT_TYPE_NAME")));
      Match(result, tokenType);
    }

    public virtual void parsePrimitiveTypeName(CompositeElement result)
    {
      TokenNodeType tokenType = Current;
      // Boolean, Char, Date and String are taken here; every other token is handed to the numeric
      // type name rule, which decides whether it is acceptable.
      if (tokenType == TokenType.BOOLEAN_KEYWORD || tokenType == TokenType.CHAR_KEYWORD || tokenType == TokenType.DATE_KEYWORD || tokenType == TokenType.STRING_KEYWORD)
        Match(result, tokenType);
      else
        parseNumericTypeName(result);
    }

    /// <summary>
    /// A predefined type with its array modifiers: Integer(), String(,).
    /// </summary>
    public virtual TreeElement parsePredefinedTypeUsage()
    {
      CompositeElement result = New(ElementType.PREDEFINED_TYPE_USAGE);
      try
      {
        // The built-in name comes first, and only a following '(' makes array modifiers, as in
        // 'Integer()' or 'String(,)'.
        parseBuiltInTypeName(result);
        if (Current == TokenType.LPARENTH)
          result.AppendNewChild(parseArrayModifiersList());
      }
      catch (SyntaxError e)
      {
        throw Carry(e, result);
      }
      return result;
    }

    /// <summary>
    /// A type named where no array modifiers may follow (New T, Inherits T, Of T).
    /// </summary>
    public virtual TreeElement parseDeclaredTypeUsage()
    {
      TokenNodeType tokenType = Current;
      // Identifiers and the Global and My prefixes start a user-declared type; predefined names,
      // Object included, go on below.
      if (tokenType == TokenType.IDENTIFIER || tokenType == TokenType.GLOBAL_KEYWORD || tokenType == TokenType.MY_KEYWORD)
        return parseUserDeclaredTypeUsage();
      if (!TokenBitsets.TokenBitset_12[tokenType])
        throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_DECLARED_TYPE_USAGE")));
      // A predefined type in this position gets a node type of its own, and no array modifiers are
      // read after it.
      CompositeElement result = New(ElementType.PREDEFINED_DECLARED_TYPE_USAGE);
      try
      {
        parseBuiltInTypeName(result);
      }
      catch (SyntaxError e)
      {
        throw Carry(e, result);
      }
      return result;
    }

    #endregion

    #region Declarations

    /// <summary>
    /// The members of a class, module or structure, up to its End.
    /// </summary>
    public virtual void parseClassMemberDeclarationsAux(CompositeElement result)
    {
      // Members are read until the end of input or an End word, which is left for the
      // declaration's own Match, such as End Class.
      for (TokenNodeType tokenType = Current; tokenType != null && !IsInFollow(tokenType); tokenType = Current)
      {
        // Blank lines and ':' between members become children of the type itself, not of any
        // member.
        if (tokenType == TokenType.LINE_TERMINATOR || tokenType == TokenType.COLON)
        {
          Match(result, tokenType);
          continue;
        }
        try
        {
          // Attributes are parsed before the member rule so that it can decide the member's kind
          // with them already read and then place them inside the member's node.
          TreeElement attr = Current == TokenType.LT ? parseAttributeList() : null;
          parseClassMemberDeclaration(result, attr);
          // A member must end its line; a leftover token on the line throws and is recovered
          // below.
          parseDeclarationTerminator(result);
        }
        catch (SyntaxError e)
        {
          // Any partial member, or the error element from parseTypeDeclarationAuxError holding
          // orphan attributes and modifiers, is appended before the rest of the line is skipped,
          // so one bad member does not end the loop.
          if (e.ParsingResult != null) result.AppendNewChild(e.ParsingResult);
          RecoverDeclaration(result, e);
        }
      }
    }

    /// <summary>
    /// One member: attr and the modifiers stand before the keyword that names the member.
    /// </summary>
    protected virtual void parseClassMemberDeclaration(CompositeElement result, TreeElement attr)
    {
      // The modifier list is read only when the current token is a modifier; mods stays null
      // otherwise and member rules receive it as is.
      TreeElement mods = TokenBitsets.TokenBitset_0[Current] ? parseModifierList() : null;
      TokenNodeType tokenType = Current;
      // Sub goes to the aux rule, which appends its own nodes to result; the other member kinds
      // return a node that is appended here.
      if (tokenType == TokenType.SUB_KEYWORD)
        parseSubDeclarationAux(result, attr, mods);
      else if (tokenType == TokenType.FUNCTION_KEYWORD)
        result.AppendNewChild(parseFunctionDeclaration(attr, mods));
      else if (tokenType == TokenType.PROPERTY_KEYWORD)
        result.AppendNewChild(parsePropertyDeclaration(attr, mods));
      else if (tokenType == TokenType.EVENT_KEYWORD)
        result.AppendNewChild(parseEventDeclaration(attr, mods));
      else if (tokenType == TokenType.OPERATOR_KEYWORD)
        result.AppendNewChild(parseOperatorDeclaration(attr, mods));
      else if (tokenType == TokenType.DECLARE_KEYWORD)
        result.AppendNewChild(parseExternalDeclaration(attr, mods));
      else if (tokenType == TokenType.CONST_KEYWORD)
        result.AppendNewChild(parseMultipleConstantDeclaration(attr, mods));
      else if (TokenBitsets.TokenBitset_20[tokenType])
        parseTypeDeclarationAux(result, attr, mods);
      else if (tokenType == TokenType.IDENTIFIER && mods != null)
        result.AppendNewChild(parseMultipleVariableDeclaration(attr, mods));
      else
        result.AppendNewChild(parseTypeDeclarationAuxError(attr, mods));
    }

    /// <summary>
    /// Attributes and modifiers that no declaration follows, kept in an error element.
    /// </summary>
    public virtual TreeElement parseTypeDeclarationAuxError(TreeElement attr, TreeElement mods)
    {
      // Attributes and modifiers that no declaration follows are kept as children of this error
      // element so their tokens stay in the tree.
      CompositeElement error = TreeElementFactory.CreateErrorElement(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_DECLARATION")));
      error.AppendNewChild(attr);
      error.AppendNewChild(mods);
      // Always throws; the error element rides in ParsingResult and
      // parseClassMemberDeclarationsAux appends it before recovering the line.
      throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_DECLARATION"))) { ParsingResult = error };
    }

    private CompositeElement StartDeclaration(CompositeNodeType type, TreeElement attr, TreeElement mods)
    {
      // The node takes attr and mods first, so in the tree attributes and modifiers stand before
      // the declaration's keyword, as in the source.
      CompositeElement result = New(type);
      result.AppendNewChild(attr);
      result.AppendNewChild(mods);
      return result;
    }

    /// <summary>
    /// A declaration without a body: in an interface, or MustOverride.
    /// </summary>
    protected bool myInInterface;

    private bool HasNoBody(TreeElement mods)
    {
      // Inside an interface no member has a body, whatever its modifiers.
      if (myInInterface)
        return true;
      // Otherwise a MustOverride among the modifiers leaves the member without a body; with mods
      // null the loop does not run and the result is false.
      for (TreeElement mod = mods == null ? null : ((CompositeElement) mods).firstChild; mod != null; mod = mod.nextSibling)
        if (mod.type == TokenType.MUSTOVERRIDE_KEYWORD)
          return true;
      return false;
    }

    public virtual TreeElement parseClassDeclaration(TreeElement attr, TreeElement mods)
    {
      CompositeElement result = StartDeclaration(ElementType.CLASS_DECLARATION, attr, mods);
      // The flag is saved and cleared so that members of a class nested in an interface do get
      // bodies; finally restores it on every exit path.
      bool inInterface = myInInterface;
      myInInterface = false;
      try
      {
        Match(result, TokenType.CLASS_KEYWORD);
        parseNameWithTypeParameterAux(result);
        parseLineTerminators(result);
        // Only one Inherits line is read, and its base clause node holds the keyword and the type.
        if (Current == TokenType.INHERITS_KEYWORD)
        {
          CompositeElement baseClause = New(ElementType.CLASS_BASE_CLAUSE);
          result.AppendNewChild(baseClause);
          Match(baseClause, TokenType.INHERITS_KEYWORD);
          baseClause.AppendNewChild(parseDeclaredTypeUsage());
          parseLineTerminators(result);
        }
        // Any number of Implements lines may follow, each ending in one or more line terminators.
        while (Current == TokenType.IMPLEMENTS_KEYWORD)
        {
          result.AppendNewChild(parseTypeImplementsClause());
          parseLineTerminators(result);
        }
        parseClassMemberDeclarationsAux(result);
        Match(result, TokenType.END_CLASS);
        // After End Class only a line end, ':' or the end of input may follow; anything else
        // raises the FollowsFailure.
        if (Current != null && !TokenBitsets.TokenBitset_11[Current])
          throw new FollowsFailure(ErrorMessages.GetErrorMessage1());
      }
      catch (SyntaxError e)
      {
        // The class catches its own errors: the partial tree and an error element for the rest of
        // the line stay in result, and the class node is returned normally.
        Carry(e, result);
        RecoverDeclaration(result, e);
      }
      finally
      {
        myInInterface = inInterface;
      }
      return result;
    }

    public virtual TreeElement parseInterfaceDeclaration(TreeElement attr, TreeElement mods)
    {
      CompositeElement result = StartDeclaration(ElementType.INTERFACE_DECLARATION, attr, mods);
      bool inInterface = myInInterface;
      // Set to true so that each member read by parseClassMemberDeclarationsAux is taken as a
      // header only.
      myInInterface = true;
      try
      {
        Match(result, TokenType.INTERFACE_KEYWORD);
        parseNameWithTypeParameterAux(result);
        parseLineTerminators(result);
        // Unlike a class, an interface may have several Inherits lines, each with a
        // comma-separated list of types, and all of them go into one base clause node per line.
        while (Current == TokenType.INHERITS_KEYWORD)
        {
          CompositeElement baseClause = New(ElementType.INTERFACE_BASE_CLAUSE);
          result.AppendNewChild(baseClause);
          Match(baseClause, TokenType.INHERITS_KEYWORD);
          baseClause.AppendNewChild(parseDeclaredTypeUsage());
          while (Current == TokenType.COMMA)
          {
            Match(baseClause, TokenType.COMMA);
            baseClause.AppendNewChild(parseDeclaredTypeUsage());
          }
          parseLineTerminators(result);
        }
        parseClassMemberDeclarationsAux(result);
        Match(result, TokenType.END_INTERFACE);
        if (Current != null && !TokenBitsets.TokenBitset_11[Current])
          throw new FollowsFailure(ErrorMessages.GetErrorMessage1());
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverDeclaration(result, e);
      }
      finally
      {
        myInInterface = inInterface;
      }
      return result;
    }

    public virtual TreeElement parseEnumDeclaration(TreeElement attr, TreeElement mods)
    {
      CompositeElement result = StartDeclaration(ElementType.ENUM_DECLARATION, attr, mods);
      try
      {
        Match(result, TokenType.ENUM_KEYWORD);
        result.AppendNewChild(parseVBIdentifier());
        // An optional underlying type, as in 'Enum E As Byte'.
        if (Current == TokenType.AS_KEYWORD)
        {
          Match(result, TokenType.AS_KEYWORD);
          result.AppendNewChild(parseTypeUsage());
        }
        parseLineTerminators(result);
        // Members are read until End Enum, an End word or the end of input; blank lines become
        // children of the enum.
        for (TokenNodeType tokenType = Current; tokenType != null && tokenType != TokenType.END_ENUM && !IsInFollow(tokenType); tokenType = Current)
        {
          if (tokenType == TokenType.LINE_TERMINATOR)
          {
            Match(result, tokenType);
            continue;
          }
          // The member node is appended before it is filled, so whatever a failed member read
          // stays in place when recovery adds to it.
          CompositeElement member = New(ElementType.ENUM_MEMBER_DECLARATION);
          result.AppendNewChild(member);
          try
          {
            if (Current == TokenType.LT)
              member.AppendNewChild(parseAttributeList());
            // Keywords are allowed as member names here, and each may take an '= expression'
            // value.
            member.AppendNewChild(parseIdentifierOrKeyword());
            if (Current == TokenType.EQ)
            {
              Match(member, TokenType.EQ);
              member.AppendNewChild(parseExpression());
            }
            // The line terminator belongs to the enum node rather than to the member.
            parseDeclarationTerminator(result);
          }
          catch (SyntaxError e)
          {
            // Recovery stays inside the member: the rest of its line goes into the member, and the
            // loop moves on to the next line.
            Carry(e, member);
            RecoverDeclaration(member, e);
          }
        }
        Match(result, TokenType.END_ENUM);
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverDeclaration(result, e);
      }
      return result;
    }

    public virtual TreeElement parseDelegateDeclaration(TreeElement attr, TreeElement mods)
    {
      CompositeElement result = StartDeclaration(ElementType.DELEGATE_DECLARATION, attr, mods);
      try
      {
        Match(result, TokenType.DELEGATE_KEYWORD);
        // Function or Sub decides whether an As result type is read; Sub is expected whenever the
        // token is not Function, so Match throws on anything else.
        bool function = Current == TokenType.FUNCTION_KEYWORD;
        Match(result, function ? TokenType.FUNCTION_KEYWORD : TokenType.SUB_KEYWORD);
        parseNameWithTypeParameterAux(result);
        if (Current == TokenType.LPARENTH)
          result.AppendNewChild(parseParameterList());
        if (function && Current == TokenType.AS_KEYWORD)
          parseReturnType(result);
      }
      catch (SyntaxError e)
      {
        // Delegates do not recover; the partial node goes up to the calling rule through the
        // exception.
        throw Carry(e, result);
      }
      return result;
    }

    public virtual TreeElement parseSubDeclaration(TreeElement attr, TreeElement mods, TreeElement sub)
    {
      // Only members with bodies are handed to the internal rule; a header alone is read into a
      // SUB_DECLARATION here.
      if (!HasNoBody(mods))
        return parseSubDeclarationInternal(attr, mods, sub);
      CompositeElement result = New(ElementType.SUB_DECLARATION);
      parseSubDeclarationHeaderAux(result, attr, mods, sub);
      return result;
    }

    public virtual TreeElement parseConstructorDeclaration(TreeElement attr, TreeElement mods, TreeElement sub)
    {
      CompositeElement result = StartDeclaration(ElementType.CONSTRUCTOR_DECLARATION, attr, mods);
      try
      {
        // The Sub keyword was read by the caller and is passed in as sub, so the node holds attr,
        // mods, Sub, New, parameters and body in source order.
        result.AppendNewChild(sub);
        Match(result, TokenType.NEW_KEYWORD);
        if (Current == TokenType.LPARENTH)
          result.AppendNewChild(parseParameterList());
        if (!HasNoBody(mods))
          parseSubDeclarationBodyAux(result);
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverDeclaration(result, e);
      }
      return result;
    }

    /// <summary>
    /// As, the attributes of the result and its type.
    /// </summary>
    private void parseReturnType(CompositeElement result)
    {
      Match(result, TokenType.AS_KEYWORD);
      // The result's own attributes, as in 'As <Out> Integer', come between As and the type.
      if (Current == TokenType.LT)
        result.AppendNewChild(parseAttributeList());
      result.AppendNewChild(parseTypeUsage());
    }

    /// <summary>
    /// The statements of a member up to the end that closes it, and that end.
    /// </summary>
    private void parseMemberBody(CompositeElement result, TokenNodeType end)
    {
      // The header's line must end before the body; then the body is parsed only if the current
      // token can start one, so in 'Function F()' followed directly by 'End Function' the end word
      // comes straight away.
      parseLineTerminators(result);
      if (TokenBitsets.TokenBitset_1[Current])
        parseBody(result);
      Match(result, end);
    }

    public virtual TreeElement parseFunctionDeclaration(TreeElement attr, TreeElement mods)
    {
      CompositeElement result = StartDeclaration(ElementType.FUNCTION_DECLARATION, attr, mods);
      try
      {
        Match(result, TokenType.FUNCTION_KEYWORD);
        parseNameWithTypeParameterAux(result);
        if (Current == TokenType.LPARENTH)
          result.AppendNewChild(parseParameterList());
        if (Current == TokenType.AS_KEYWORD)
          parseReturnType(result);
        // A Handles or Implements clause is read after the result type and before the body.
        if (Current == TokenType.HANDLES_KEYWORD || Current == TokenType.IMPLEMENTS_KEYWORD)
          result.AppendNewChild(parseHandlesOrImplementsClause());
        // In an interface or with MustOverride the declaration ends after its header and no End
        // Function is expected.
        if (!HasNoBody(mods))
          parseMemberBody(result, TokenType.END_FUNCTION);
        // After End Function, or after the header for a declaration without a body, only the end
        // of the line may follow.
        if (Current != null && !TokenBitsets.TokenBitset_11[Current])
          throw new FollowsFailure(ErrorMessages.GetErrorMessage1());
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverDeclaration(result, e);
      }
      return result;
    }

    public virtual TreeElement parsePropertyDeclaration(TreeElement attr, TreeElement mods)
    {
      CompositeElement result = StartDeclaration(ElementType.PROPERTY_DECLARATION, attr, mods);
      try
      {
        Match(result, TokenType.PROPERTY_KEYWORD);
        result.AppendNewChild(parseVBIdentifier());
        if (Current == TokenType.LPARENTH)
          result.AppendNewChild(parseParameterList());
        if (Current == TokenType.AS_KEYWORD)
          parseReturnType(result);
        if (Current == TokenType.IMPLEMENTS_KEYWORD)
          result.AppendNewChild(parseHandlesOrImplementsClause());
        // A property without a body, in an interface or MustOverride, has no accessor blocks and
        // no End Property.
        if (!HasNoBody(mods))
        {
          parseLineTerminators(result);
          parseAccessors(result, TokenType.END_PROPERTY);
          Match(result, TokenType.END_PROPERTY);
        }
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverDeclaration(result, e);
      }
      return result;
    }

    /// <summary>
    /// Get/Set, or AddHandler/RemoveHandler/RaiseEvent, blocks up to end.
    /// </summary>
    private void parseAccessors(CompositeElement result, TokenNodeType end)
    {
      // Blank lines are always taken; otherwise the loop stops at end, at any End word, or at the
      // end of input, so a broken accessor cannot run past End Property.
      for (TokenNodeType tokenType = Current; tokenType != null && tokenType != end && (tokenType == TokenType.LINE_TERMINATOR || !IsInFollow(tokenType)); tokenType = Current)
      {
        if (tokenType == TokenType.LINE_TERMINATOR)
        {
          Match(result, tokenType);
          continue;
        }
        // Each accessor is appended before it is parsed so that recovery keeps its partial
        // contents in place.
        CompositeElement accessor = New(ElementType.ACCESSOR_DECLARATION);
        result.AppendNewChild(accessor);
        try
        {
          if (Current == TokenType.LT)
            accessor.AppendNewChild(parseAttributeList());
          // Accessor modifiers, as in 'Private Set', are read before the accessor keyword.
          if (TokenBitsets.TokenBitset_0[Current])
            accessor.AppendNewChild(parseModifierList());
          tokenType = Current;
          // Get and Set, or AddHandler, RemoveHandler and RaiseEvent, are accepted here for both
          // properties and events.
          if (tokenType != TokenType.GET_KEYWORD && tokenType != TokenType.SET_KEYWORD && tokenType != TokenType.ADDHANDLER_KEYWORD && tokenType != TokenType.REMOVEHANDLER_KEYWORD && tokenType != TokenType.RAISEEVENT_KEYWORD)
            throw new UnexpectedToken(ErrorMessages.GetErrorMessage2());
          Match(accessor, tokenType);
          if (Current == TokenType.LPARENTH)
            accessor.AppendNewChild(parseParameterList());
          parseLineTerminators(accessor);
          if (TokenBitsets.TokenBitset_1[Current])
            parseBody(accessor);
          parseEndAccessor(accessor);
          // The terminator after the accessor's end goes into the property or event node, not into
          // the accessor.
          parseDeclarationTerminator(result);
        }
        catch (SyntaxError e)
        {
          // Recovery stays inside this accessor, so the loop goes on with the next accessor line.
          Carry(e, accessor);
          RecoverDeclaration(accessor, e);
        }
      }
    }

    public virtual TreeElement parseEventDeclaration(TreeElement attr, TreeElement mods)
    {
      CompositeElement result = StartDeclaration(ElementType.EVENT_DECLARATION, attr, mods);
      bool custom = false;
      // Only a Custom modifier gives an event accessor blocks and an End Event.
      for (TreeElement mod = mods == null ? null : ((CompositeElement) mods).firstChild; mod != null; mod = mod.nextSibling)
        custom |= mod.type == TokenType.CUSTOM_KEYWORD;
      try
      {
        Match(result, TokenType.EVENT_KEYWORD);
        result.AppendNewChild(parseVBIdentifier());
        // Either a parameter list or 'As' with a delegate type name follows the name, never both.
        if (Current == TokenType.LPARENTH)
          result.AppendNewChild(parseParameterList());
        else if (Current == TokenType.AS_KEYWORD)
        {
          Match(result, TokenType.AS_KEYWORD);
          result.AppendNewChild(parseSimpleReferenceName());
        }
        if (Current == TokenType.IMPLEMENTS_KEYWORD)
          result.AppendNewChild(parseHandlesOrImplementsClause());
        if (custom)
        {
          parseLineTerminators(result);
          parseAccessors(result, TokenType.END_EVENT);
          Match(result, TokenType.END_EVENT);
        }
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverDeclaration(result, e);
      }
      return result;
    }

    public virtual TreeElement parseOperatorDeclaration(TreeElement attr, TreeElement mods)
    {
      CompositeElement result = StartDeclaration(ElementType.OPERATOR_DECLARATION, attr, mods);
      try
      {
        Match(result, TokenType.OPERATOR_KEYWORD);
        // The operator symbol is taken without any check, so any token after Operator becomes the
        // operator here.
        skip(result);
        // The parameter list is required: parseParameterList fails when no '(' follows.
        result.AppendNewChild(parseParameterList());
        if (Current == TokenType.AS_KEYWORD)
          parseReturnType(result);
        if (!HasNoBody(mods))
          parseMemberBody(result, TokenType.END_OPERATOR);
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverDeclaration(result, e);
      }
      return result;
    }

    /// <summary>
    /// Declare [Ansi|Unicode|Auto] Sub|Function name Lib "library" [Alias "name"] (parameters) [As type].
    /// </summary>
    public virtual TreeElement parseExternalDeclaration(TreeElement attr, TreeElement mods)
    {
      // Declare and the charset word are read before the node exists because the following
      // Function or Sub decides the node type; they are appended right after attr and mods to keep
      // the source order.
      TreeElement declare = match(TokenType.DECLARE_KEYWORD);
      TreeElement charset = null;
      if (Current == TokenType.ANSI_KEYWORD || Current == TokenType.UNICODE_KEYWORD || Current == TokenType.AUTO_KEYWORD)
      {
        CompositeElement modifier = New(ElementType.CHARSET_MODIFIER);
        skip(modifier);
        charset = modifier;
      }
      bool function = Current == TokenType.FUNCTION_KEYWORD;
      CompositeElement result = StartDeclaration(function ? ElementType.EXTERNAL_FUNCTION_DECLARATION : ElementType.EXTERNAL_SUB_DECLARATION, attr, mods);
      result.AppendNewChild(declare);
      result.AppendNewChild(charset);
      try
      {
        // Sub is expected whenever the token is not Function, so any other word throws.
        Match(result, function ? TokenType.FUNCTION_KEYWORD : TokenType.SUB_KEYWORD);
        result.AppendNewChild(parseVBIdentifier());
        // Lib and its string literal are required, each in its own clause node; the Alias clause
        // is optional.
        CompositeElement library = New(ElementType.LIBRARY_CLAUSE);
        result.AppendNewChild(library);
        Match(library, TokenType.LIB_KEYWORD);
        Match(library, TokenType.STRING_LITERAL);
        if (Current == TokenType.ALIAS_KEYWORD)
        {
          CompositeElement alias = New(ElementType.ALIAS_CLAUSE);
          result.AppendNewChild(alias);
          Match(alias, TokenType.ALIAS_KEYWORD);
          Match(alias, TokenType.STRING_LITERAL);
        }
        if (Current == TokenType.LPARENTH)
          result.AppendNewChild(parseParameterList());
        if (function && Current == TokenType.AS_KEYWORD)
          parseReturnType(result);
      }
      catch (SyntaxError e)
      {
        // External declarations do not recover here; the partial node goes up with the exception.
        throw Carry(e, result);
      }
      return result;
    }

    public virtual TreeElement parseConstantDeclaration()
    {
      CompositeElement result = New(ElementType.CONSTANT_DECLARATION);
      try
      {
        result.AppendNewChild(parseVBIdentifier());
        if (Current == TokenType.AS_KEYWORD)
        {
          Match(result, TokenType.AS_KEYWORD);
          result.AppendNewChild(parseTypeUsage());
        }
        // '=' and a value are required; only the As type is optional.
        Match(result, TokenType.EQ);
        result.AppendNewChild(parseExpression());
      }
      catch (SyntaxError e)
      {
        throw Carry(e, result);
      }
      return result;
    }

    public virtual TreeElement parseParameterList()
    {
      CompositeElement result = New(ElementType.PARAMETER_LIST);
      try
      {
        Match(result, TokenType.LPARENTH);
        // An empty list, '()', is only the two parentheses; otherwise the parameters are separated
        // by commas.
        if (Current != TokenType.RPARENTH)
        {
          result.AppendNewChild(parseParameterDeclaration());
          while (Current == TokenType.COMMA)
          {
            Match(result, TokenType.COMMA);
            result.AppendNewChild(parseParameterDeclaration());
          }
        }
        Match(result, TokenType.RPARENTH);
      }
      catch (SyntaxError e)
      {
        throw Carry(e, result);
      }
      return result;
    }

    public virtual TreeElement parseParameterDeclaration()
    {
      CompositeElement result = New(ElementType.PARAMETER_DECLARATION);
      try
      {
        if (Current == TokenType.LT)
          result.AppendNewChild(parseAttributeList());
        // Any run of ByVal, ByRef, Optional and ParamArray is taken in the order written, with no
        // check for repeats.
        while (Current == TokenType.BYVAL_KEYWORD || Current == TokenType.BYREF_KEYWORD || Current == TokenType.OPTIONAL_KEYWORD || Current == TokenType.PARAMARRAY_KEYWORD)
          Match(result, Current);
        result.AppendNewChild(parseVBIdentifier());
        // Array modifiers after the name, as in 'x() As Integer', precede the As type.
        if (Current == TokenType.LPARENTH)
          result.AppendNewChild(parseArrayModifiersList());
        if (Current == TokenType.AS_KEYWORD)
        {
          Match(result, TokenType.AS_KEYWORD);
          result.AppendNewChild(parseTypeUsage());
        }
        // A default value, as for an Optional parameter.
        if (Current == TokenType.EQ)
        {
          Match(result, TokenType.EQ);
          result.AppendNewChild(parseExpression());
        }
      }
      catch (SyntaxError e)
      {
        throw Carry(e, result);
      }
      return result;
    }

    /// <summary>
    /// Handles a.E, Me.E, MyBase.E; or Implements I.M, J.N.
    /// </summary>
    public virtual TreeElement parseHandlesOrImplementsClause()
    {
      // The keyword decides the node type and the form of each item; skip then takes that keyword
      // as the first child.
      bool handles = Current == TokenType.HANDLES_KEYWORD;
      if (!handles && Current != TokenType.IMPLEMENTS_KEYWORD)
        throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_HANDLES_OR_IMPLEMENTS_CLAUSE")));
      CompositeElement result = New(handles ? ElementType.HANDLES_CLAUSE : ElementType.IMPLEMENTS_CLAUSE);
      try
      {
        skip(result);
        do
        {
          // After the keyword alone, first and last child are the same and no comma is read; on
          // each later pass the loop was entered on a comma, which is matched here.
          if (result.lastChild.type == TokenType.COMMA || result.firstChild != result.lastChild)
            Match(result, TokenType.COMMA);
          if (handles)
          {
            CompositeElement specifier = New(ElementType.EVENT_SPECIFIER);
            result.AppendNewChild(specifier);
            // An event source is Me, MyBase, MyClass or a name, followed by '.' and the event
            // name, which may be a keyword.
            if (Current == TokenType.MYBASE_KEYWORD || Current == TokenType.ME_KEYWORD || Current == TokenType.MYCLASS_KEYWORD)
              skip(specifier);
            else
              specifier.AppendNewChild(parseVBIdentifier());
            Match(specifier, TokenType.DOT);
            specifier.AppendNewChild(parseIdentifierOrKeyword());
          }
          else
            result.AppendNewChild(parseReferenceName(parseSimpleReferenceName()));
        } while (Current == TokenType.COMMA);
      }
      catch (SyntaxError e)
      {
        throw Carry(e, result);
      }
      return result;
    }

    #endregion

    #region Statements

    /// <summary>
    /// A label (name or line number followed by ':') or a statement.
    /// </summary>
    public virtual void parseLabelOrStatementAux(CompositeElement result)
    {
      TokenNodeType tokenType = Current;
      // A name or line number followed by ':' is a label, unless the next token is '=': 'x:=' is
      // the named-argument form that parseArgument reads.
      if ((tokenType == TokenType.IDENTIFIER || tokenType == TokenType.INTEGER_LITERAL) && Next == TokenType.COLON && LexingService.LookaheadToken(myLexer, 2) != (short) TokenType.EQ)
      {
        CompositeElement statement = New(ElementType.LABEL_STATEMENT);
        CompositeElement declaration = New(ElementType.LABEL_DECLARATION);
        statement.AppendNewChild(declaration);
        // The colon is not matched here; it stays as the current token and the caller reads it as
        // a separator.
        declaration.AppendNewChild(parseLabelName());
        result.AppendNewChild(statement);
        return;
      }
      parseStatementAux(result);
    }

    private TreeElement parseLabelName()
    {
      CompositeElement name = New(ElementType.LABEL_NAME);
      // A line number is taken as a bare token; a name goes through the identifier rule.
      if (Current == TokenType.INTEGER_LITERAL)
        skip(name);
      else if (Current == TokenType.IDENTIFIER)
        name.AppendNewChild(parseVBIdentifier());
      else
        throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_LABEL_NAME")));
      return name;
    }

    /// <summary>
    /// If condition [Then] followed by a block and End If, or by the statements of one line.
    /// </summary>
    public virtual TreeElement parseIfStatement()
    {
      CompositeElement result = New(ElementType.IF_STATEMENT);
      try
      {
        Match(result, TokenType.IF_KEYWORD);
        result.AppendNewChild(parseExpression());
        if (Current == TokenType.THEN_KEYWORD)
          Match(result, TokenType.THEN_KEYWORD);
        // After the condition, a line end or the end of input starts the block form with End If;
        // any other token starts the single-line form.
        if (Current == TokenType.LINE_TERMINATOR || Current == null)
          parseMultiLineIfBody(result);
        else
          parseSingleLineIfBody(result);
        // The whole If, of either form, must end where a statement may end.
        CheckStatementEnd(ErrorMessages.GetErrorMessage1());
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverStatement(result, e);
      }
      return result;
    }

    /// <summary>
    /// The statements after Then of a single-line If, separated by ':'.
    /// </summary>
    public virtual void parseIfStmtIfSeq(CompositeElement result)
    {
      parseStatementAux(result);
      // A trailing ':' with no statement after it is allowed, as in 'If a Then b :'.
      while (Current == TokenType.COLON)
      {
        Match(result, TokenType.COLON);
        if (TokenBitsets.TokenBitset_5[Current])
          parseStatementAux(result);
      }
    }

    public virtual void parseIfStmtElseSeq(CompositeElement result)
    {
      // The statements after Else of a single-line If are read the same way as those after Then.
      parseIfStmtIfSeq(result);
    }

    /// <summary>
    /// For v [As T] = from To to [Step step] ... Next [v]; forKeyword is already read.
    /// </summary>
    public virtual TreeElement parseForStatement(TreeElement forKeyword)
    {
      CompositeElement result = New(ElementType.FOR_STATEMENT);
      // The For keyword comes from the caller, which looked at the next token to choose between
      // this rule and For Each.
      result.AppendNewChild(forKeyword);
      try
      {
        parseLoopControlVariableInternal(result);
        Match(result, TokenType.EQ);
        result.AppendNewChild(parseExpression());
        Match(result, TokenType.TO_KEYWORD);
        result.AppendNewChild(parseExpression());
        // Step is optional; as in 'For i = 10 To 1 Step -1', its expression is appended after the
        // limit.
        if (Current == TokenType.STEP_KEYWORD)
        {
          Match(result, TokenType.STEP_KEYWORD);
          result.AppendNewChild(parseExpression());
        }
        parseLoopEnd(result);
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverStatement(result, e);
      }
      return result;
    }

    public virtual TreeElement parseForEachStatement(TreeElement forKeyword)
    {
      CompositeElement result = New(ElementType.FOR_EACH_STATEMENT);
      result.AppendNewChild(forKeyword);
      try
      {
        Match(result, TokenType.EACH_KEYWORD);
        parseLoopControlVariableInternal(result);
        Match(result, TokenType.IN_KEYWORD);
        result.AppendNewChild(parseExpression());
        parseLoopEnd(result);
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverStatement(result, e);
      }
      return result;
    }

    private void parseLoopEnd(CompositeElement result)
    {
      // The loop body, then any blank lines, then the Next clause, which must end the statement.
      parseInnerBlock(result);
      if (Current == TokenType.LINE_TERMINATOR)
        parseLineTerminators(result);
      result.AppendNewChild(parseNextClause());
      CheckStatementEnd(ErrorMessages.GetErrorMessage1());
    }

    public virtual TreeElement parseReturnStatement()
    {
      CompositeElement result = New(ElementType.RETURN_STATEMENT);
      try
      {
        Match(result, TokenType.RETURN_KEYWORD);
        // The value is read only when the current token can start an expression, so a bare
        // 'Return' followed by a line end is complete.
        if (TokenBitsets.TokenBitset_3[Current])
          result.AppendNewChild(parseExpression());
        CheckStatementEnd(ErrorMessages.GetErrorMessage1());
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        // Recovery is the return statement's own rule rather than RecoverStatement.
        handleErrorInReturnStatement(result, e);
      }
      return result;
    }

    /// <summary>
    /// Dim/Static/Const, then lists of local variables with their type and initializer.
    /// </summary>
    public virtual TreeElement parseLocalDeclarationStatement()
    {
      CompositeElement result = New(ElementType.LOCAL_DECLARATION_STATEMENT);
      try
      {
        // Any run of Dim, Static and Const comes first; then comma-separated declaration lists
        // follow.
        while (Current == TokenType.DIM_KEYWORD || Current == TokenType.STATIC_KEYWORD || Current == TokenType.CONST_KEYWORD)
          Match(result, Current);
        result.AppendNewChild(parseLocalDeclarationList());
        while (Current == TokenType.COMMA)
        {
          Match(result, TokenType.COMMA);
          result.AppendNewChild(parseLocalDeclarationList());
        }
        CheckStatementEnd(ErrorMessages.GetErrorMessage1());
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverStatement(result, e);
      }
      return result;
    }

    private TreeElement parseLocalDeclarationList()
    {
      CompositeElement result = New(ElementType.LOCAL_DECLARATION_LIST);
      try
      {
        result.AppendNewChild(parseLocalVariableDeclaration());
        while (Current == TokenType.COMMA && Next == TokenType.IDENTIFIER && !IsDeclarationListEnd())
        {
          Match(result, TokenType.COMMA);
          result.AppendNewChild(parseLocalVariableDeclaration());
        }
        // 'As New T(args)' creates the object in the declaration and only then may arguments
        // follow; a plain As takes a type usage, which may have array modifiers.
        if (Current == TokenType.AS_KEYWORD)
        {
          Match(result, TokenType.AS_KEYWORD);
          if (Current == TokenType.NEW_KEYWORD)
          {
            Match(result, TokenType.NEW_KEYWORD);
            result.AppendNewChild(parseDeclaredTypeUsage());
            if (Current == TokenType.LPARENTH)
              result.AppendNewChild(parseArgumentList());
          }
          else
            result.AppendNewChild(parseTypeUsage());
        }
        // One initializer applies to the list, as in 'Dim x As Integer = 5'.
        if (Current == TokenType.EQ)
        {
          Match(result, TokenType.EQ);
          result.AppendNewChild(parseVariableInitializer());
        }
      }
      catch (SyntaxError e)
      {
        throw Carry(e, result);
      }
      return result;
    }

    /// <summary>
    /// At ", name As" or ", name =" a new list of the declaration starts, not another name of this one.
    /// </summary>
    private bool IsDeclarationListEnd()
    {
      object state = myLexer.SaveState();
      try
      {
        myLexer.Advance();
        myLexer.Advance();
        while (Current == TokenType.LPARENTH)
        {
          int depth = 0;
          do
          {
            if (Current == TokenType.LPARENTH) depth++;
            else if (Current == TokenType.RPARENTH) depth--;
            myLexer.Advance();
          } while (depth > 0 && Current != null);
        }
        return false;
      }
      finally
      {
        myLexer.RestoreState(state);
      }
    }

    private TreeElement parseLocalVariableDeclaration()
    {
      CompositeElement result = New(ElementType.LOCAL_VARIABLE_DECLARATION);
      try
      {
        result.AppendNewChild(parseVBIdentifier());
        // Array bounds or modifiers after a name, as in 'a(10)'.
        if (Current == TokenType.LPARENTH)
          result.AppendNewChild(parseArrayModifiersList());
      }
      catch (SyntaxError e)
      {
        throw Carry(e, result);
      }
      return result;
    }

    /// <summary>
    /// [Call] expression, the expression already read.
    /// </summary>
    public virtual TreeElement parseInvocationStatement(TreeElement callKeyword, TreeElement expression)
    {
      CompositeElement result = New(ElementType.INVOCATION_STATEMENT);
      // The Call keyword, if present, and the expression were already read by the caller; this
      // only checks that the statement ends.
      result.AppendNewChild(callKeyword);
      result.AppendNewChild(expression);
      try
      {
        CheckStatementEnd(ErrorMessages.GetErrorMessage1());
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverStatement(result, e);
      }
      return result;
    }

    public virtual TreeElement parseGotoStatement()
    {
      // 'GoTo' takes a label name or line number.
      return SimpleStatement(ElementType.GOTO_STATEMENT, TokenType.GOTO_KEYWORD, delegate(CompositeElement result) { result.AppendNewChild(parseLabelName()); });
    }

    public virtual TreeElement parseExitStatement()
    {
      return SimpleStatement(ElementType.EXIT_STATEMENT, TokenType.EXIT_KEYWORD, delegate(CompositeElement result)
      {
        TokenNodeType kind = Current;
        // Exit must name one of Do, For, While, Select, Sub, Function, Property or Try.
        if (kind != TokenType.DO_KEYWORD && kind != TokenType.FOR_KEYWORD && kind != TokenType.WHILE_KEYWORD && kind != TokenType.SELECT_KEYWORD &&
            kind != TokenType.SUB_KEYWORD && kind != TokenType.FUNCTION_KEYWORD && kind != TokenType.PROPERTY_KEYWORD && kind != TokenType.TRY_KEYWORD)
          throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_EXIT_KIND")));
        Match(result, kind);
      });
    }

    public virtual TreeElement parseContinueStatement()
    {
      return SimpleStatement(ElementType.CONTINUE_STATEMENT, TokenType.CONTINUE_KEYWORD, delegate(CompositeElement result)
      {
        TokenNodeType kind = Current;
        // Continue may name only Do, For or While.
        if (kind != TokenType.DO_KEYWORD && kind != TokenType.FOR_KEYWORD && kind != TokenType.WHILE_KEYWORD)
          throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_CONTINUE_KIND")));
        Match(result, kind);
      });
    }

    public virtual TreeElement parseEraseStatement()
    {
      return SimpleStatement(ElementType.ERASE_STATEMENT, TokenType.ERASE_KEYWORD, delegate(CompositeElement result)
      {
        // One or more array expressions separated by commas.
        result.AppendNewChild(parseExpression());
        while (Current == TokenType.COMMA)
        {
          Match(result, TokenType.COMMA);
          result.AppendNewChild(parseExpression());
        }
      });
    }

    public virtual TreeElement parseRedimStatement()
    {
      return SimpleStatement(ElementType.REDIM_STATEMENT, TokenType.REDIM_KEYWORD, delegate(CompositeElement result)
      {
        // Preserve is optional and comes once, before the first clause.
        if (Current == TokenType.PRESERVE_KEYWORD)
          Match(result, TokenType.PRESERVE_KEYWORD);
        // The first pass finds no comma; every later pass starts at the comma that ended the
        // loop's test, as in 'ReDim a(10), b(5)'.
        do
        {
          if (Current == TokenType.COMMA)
            Match(result, TokenType.COMMA);
          CompositeElement clause = New(ElementType.REDIM_CLAUSE);
          result.AppendNewChild(clause);
          clause.AppendNewChild(parsePrimaryExpression());
        } while (Current == TokenType.COMMA);
      });
    }

    public virtual TreeElement parseErrorStatement()
    {
      return SimpleStatement(ElementType.ERROR_STATEMENT, TokenType.ERROR_KEYWORD, delegate(CompositeElement result) { result.AppendNewChild(parseExpression()); });
    }

    public virtual TreeElement parseResumeStatement()
    {
      return SimpleStatement(ElementType.RESUME_STATEMENT, TokenType.RESUME_KEYWORD, delegate(CompositeElement result)
      {
        // Resume may stand alone, take Next, or take a label name or line number.
        if (Current == TokenType.NEXT_KEYWORD)
          Match(result, TokenType.NEXT_KEYWORD);
        else if (Current == TokenType.IDENTIFIER || Current == TokenType.INTEGER_LITERAL)
          result.AppendNewChild(parseLabelName());
      });
    }

    public virtual TreeElement parseRaiseEventStatement()
    {
      // A primary expression, so 'RaiseEvent E(1)' reads the event and its arguments as one
      // indexed reference.
      return SimpleStatement(ElementType.RAISE_EVENT_STATEMENT, TokenType.RAISEEVENT_KEYWORD, delegate(CompositeElement result) { result.AppendNewChild(parsePrimaryExpression()); });
    }

    public virtual TreeElement parseAddHandlerStatement()
    {
      return SimpleStatement(ElementType.ADD_HANDLER_STATEMENT, TokenType.ADDHANDLER_KEYWORD, parseHandlerOperands);
    }

    public virtual TreeElement parseRemoveHandlerStatement()
    {
      return SimpleStatement(ElementType.REMOVE_HANDLER_STATEMENT, TokenType.REMOVEHANDLER_KEYWORD, parseHandlerOperands);
    }

    private void parseHandlerOperands(CompositeElement result)
    {
      // 'AddHandler source.E, AddressOf H': two expressions and a required comma between them.
      result.AppendNewChild(parseExpression());
      Match(result, TokenType.COMMA);
      result.AppendNewChild(parseExpression());
    }

    public virtual TreeElement parseFinallyStatement()
    {
      CompositeElement result = New(ElementType.FINALLY_STATEMENT);
      try
      {
        Match(result, TokenType.FINALLY_KEYWORD);
        // The Finally keyword and then its block; recovery sweeps only the rest of the statement.
        parseInnerBlock(result);
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverStatement(result, e);
      }
      return result;
    }

    private delegate void StatementTail(CompositeElement result);

    /// <summary>
    /// keyword, then what tail reads, then the end of the statement.
    /// </summary>
    private TreeElement SimpleStatement(CompositeNodeType type, TokenNodeType keyword, StatementTail tail)
    {
      // The shared frame of the keyword statements: the keyword, what tail reads, the end check,
      // and on any error the partial node plus the rest of the statement in an error element.
      CompositeElement result = New(type);
      try
      {
        Match(result, keyword);
        tail(result);
        CheckStatementEnd(ErrorMessages.GetErrorMessage1());
      }
      catch (SyntaxError e)
      {
        Carry(e, result);
        RecoverStatement(result, e);
      }
      return result;
    }

    #endregion

    #region Expressions

    public virtual TreeElement parseExpressionIntDivision()
    {
      // The level of '\', whose operands are at the multiplicative level, so 'a * b \ c' is '(a *
      // b) \ c'.
      return parseBinaryLevel(ElementType.INTEGER_DIVISION_EXPRESSION, new NodeTypeSet(TokenType.BACKSLASH), parseExpressionMultiplicative);
    }

    public virtual TreeElement parseExpressionMultiplicative()
    {
      // '*' and '/' over unary operands; the set is built anew on each call.
      return parseBinaryLevel(ElementType.MULTIPLICATIVE_EXPRESSION, new NodeTypeSet(TokenType.ASTERISK, TokenType.DIV), parseExpressionUnary);
    }

    /// <summary>
    /// Unary + and - bind below ^ in VB: -a ^ b is -(a ^ b).
    /// </summary>
    public virtual TreeElement parseExpressionUnary()
    {
      // Without a leading sign the expression goes down to exponentiation.
      if (Current != TokenType.MINUS && Current != TokenType.PLUS)
        return parseExpressionExponentiation();
      CompositeElement result = New(ElementType.UNARY_NEGATION_EXPRESSION);
      try
      {
        // The sign is taken, and the operand is read again by this rule, so '--a' nests two
        // negation nodes.
        skip(result);
        result.AppendNewChild(parseExpressionUnary());
      }
      catch (SyntaxError e)
      {
        throw Carry(e, result);
      }
      return result;
    }

    public virtual TreeElement parseExpressionExponentiation()
    {
      // The operator set holds the XOR token type; operands are primary expressions, so signs are
      // not allowed between them.
      return parseBinaryLevel(ElementType.EXPONENTIATION_EXPRESSION, new NodeTypeSet(TokenType.XOR), parsePrimaryExpression);
    }

    private delegate TreeElement Operand();

    /// <summary>
    /// operand (op operand)*, folded to the left.
    /// </summary>
    private TreeElement parseBinaryLevel(CompositeNodeType type, NodeTypeSet operators, Operand operand)
    {
      // Left fold: 'a * b / c' gives ((a * b) / c). Each new binary node takes the previous left
      // side as its first child.
      TreeElement left = operand();
      while (operators[Current])
      {
        // The node is built and becomes left before its operator is read, so a failed right
        // operand carries the whole node built so far.
        CompositeElement binary = New(type);
        binary.AppendNewChild(left);
        left = binary;
        try
        {
          skip(binary);
          binary.AppendNewChild(operand());
        }
        catch (SyntaxError e)
        {
          throw Carry(e, binary);
        }
      }
      return left;
    }

    /// <summary>
    /// An operand with what follows it: member access, invocation or indexing, dictionary access.
    /// </summary>
    public virtual TreeElement parsePrimaryExpression()
    {
      // Postfix parts attach in a loop; 'a.b(1)!c' becomes a dictionary access of an index of a
      // reference of a reference, innermost first.
      TreeElement result = parsePrimaryAtom();
      while (true)
      {
        TokenNodeType tokenType = Current;
        CompositeElement next;
        if (tokenType == TokenType.DOT)
        {
          next = New(ElementType.REFERENCE_EXPRESSION);
          next.AppendNewChild(result);
          try
          {
            Match(next, TokenType.DOT);
            next.AppendNewChild(parseIdentifierOrKeyword());
            // Type arguments follow a member name only with '(Of'; a plain '(' is left for the
            // index branch.
            if (Current == TokenType.LPARENTH && Next == TokenType.OF_KEYWORD)
              next.AppendNewChild(parseTypeArgumentList());
          }
          catch (SyntaxError e)
          {
            throw Carry(e, next);
          }
        }
        else if (tokenType == TokenType.EXCL)
        {
          next = New(ElementType.DICTIONARY_ACCESS_EXPRESSION);
          next.AppendNewChild(result);
          try
          {
            Match(next, TokenType.EXCL);
            next.AppendNewChild(parseIdentifierOrKeyword());
          }
          catch (SyntaxError e)
          {
            throw Carry(e, next);
          }
        }
        else if (tokenType == TokenType.LPARENTH && !(result is CompositeElement && result.type == ElementType.ARRAY_CREATION_EXPRESSION))
        {
          next = New(ElementType.INDEX_EXPRESSION);
          next.AppendNewChild(result);
          try
          {
            next.AppendNewChild(parseArgumentList());
          }
          catch (SyntaxError e)
          {
            throw Carry(e, next);
          }
        }
        else
          return result;
        result = next;
      }
    }

    private TreeElement parsePrimaryAtom()
    {
      TokenNodeType tokenType = Current;
      if (tokenType == TokenType.INTEGER_LITERAL || tokenType == TokenType.FLOATPOINT_LITERAL || tokenType == TokenType.STRING_LITERAL ||
          tokenType == TokenType.CHAR_LITERAL || tokenType == TokenType.DATE_LITERAL || tokenType == TokenType.TRUE_KEYWORD ||
          tokenType == TokenType.FALSE_KEYWORD || tokenType == TokenType.NOTHING_KEYWORD)
      {
        // Each literal, True, False and Nothing included, is one token wrapped in a
        // LITERAL_EXPRESSION.
        CompositeElement literal = New(ElementType.LITERAL_EXPRESSION);
        skip(literal);
        return literal;
      }
      if (tokenType == TokenType.IDENTIFIER)
      {
        CompositeElement reference = New(ElementType.REFERENCE_EXPRESSION);
        try
        {
          reference.AppendNewChild(parseVBIdentifier());
          if (Current == TokenType.LPARENTH && Next == TokenType.OF_KEYWORD)
            reference.AppendNewChild(parseTypeArgumentList());
        }
        catch (SyntaxError e)
        {
          throw Carry(e, reference);
        }
        return reference;
      }
      // A leading '.' or '!' with no expression before it starts a reference or a dictionary
      // access on its own.
      if (tokenType == TokenType.DOT || tokenType == TokenType.EXCL)
      {
        CompositeElement access = New(tokenType == TokenType.DOT ? ElementType.REFERENCE_EXPRESSION : ElementType.DICTIONARY_ACCESS_EXPRESSION);
        try
        {
          skip(access);
          access.AppendNewChild(parseIdentifierOrKeyword());
        }
        catch (SyntaxError e)
        {
          throw Carry(e, access);
        }
        return access;
      }
      if (tokenType == TokenType.LPARENTH)
      {
        // Inner expressions may be full expressions, and ')' is required.
        CompositeElement parenthesized = New(ElementType.PARENTHESIZED_EXPRESSION);
        try
        {
          Match(parenthesized, TokenType.LPARENTH);
          parenthesized.AppendNewChild(parseExpression());
          Match(parenthesized, TokenType.RPARENTH);
        }
        catch (SyntaxError e)
        {
          throw Carry(e, parenthesized);
        }
        return parenthesized;
      }
      if (tokenType == TokenType.ME_KEYWORD || tokenType == TokenType.MYBASE_KEYWORD || tokenType == TokenType.MYCLASS_KEYWORD)
      {
        CompositeElement instance = New(ElementType.INSTANCE_EXPRESSION);
        skip(instance);
        return instance;
      }
      if (tokenType == TokenType.MY_KEYWORD || tokenType == TokenType.GLOBAL_KEYWORD)
        return parseNamespacePrefixExpression();
      if (tokenType == TokenType.NEW_KEYWORD)
        return parseNewExpressionInternal();
      // CType, DirectCast, TryCast and the one-operand conversions such as CInt all go to the cast
      // rule.
      if (tokenType == TokenType.CTYPE_KEYWORD || tokenType == TokenType.DIRECTCAST_KEYWORD || tokenType == TokenType.TRYCAST_KEYWORD || TokenBitsets.TokenBitset_10[tokenType])
        return parseCastExpression();
      if (tokenType == TokenType.GETTYPE_KEYWORD)
      {
        CompositeElement getType = New(ElementType.GET_TYPE_EXPRESSION);
        try
        {
          Match(getType, TokenType.GETTYPE_KEYWORD);
          Match(getType, TokenType.LPARENTH);
          getType.AppendNewChild(parseTypeUsage());
          Match(getType, TokenType.RPARENTH);
        }
        catch (SyntaxError e)
        {
          throw Carry(e, getType);
        }
        return getType;
      }
      if (tokenType == TokenType.ADDRESSOF_KEYWORD)
      {
        CompositeElement addressOf = New(ElementType.ADDRESS_OF_EXPRESSION);
        try
        {
          Match(addressOf, TokenType.ADDRESSOF_KEYWORD);
          // The target of AddressOf is read as a primary expression, so 'AddressOf obj.Handler'
          // keeps the member access.
          addressOf.AppendNewChild(parsePrimaryExpression());
        }
        catch (SyntaxError e)
        {
          throw Carry(e, addressOf);
        }
        return addressOf;
      }
      // A predefined type name such as Integer is last; any other token throws, naming an
      // expression as expected.
      if (TokenBitsets.TokenBitset_12[tokenType])
        return parseBuiltInTypeNameExpression();
      throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_EXPRESSION")));
    }

    /// <summary>
    /// An empty, named (name := value) or positional argument.
    /// </summary>
    public virtual TreeElement parseArgument()
    {
      TokenNodeType tokenType = Current;
      // At ',' or ')' the argument is empty and no token is taken, as in 'f(, 2)'.
      if (tokenType == TokenType.COMMA || tokenType == TokenType.RPARENTH)
        return New(ElementType.EMPTY_ARGUMENT);
      // 'name := value' is seen as a name, ':' and '=' in three tokens; keywords may stand as the
      // name.
      if (expectvBIdentifierOrKeyword() && Next == TokenType.COLON && LexingService.LookaheadToken(myLexer, 2) == (short) TokenType.EQ)
        return parseNamedArgument();
      CompositeElement result = New(ElementType.POSITIONAL_ARGUMENT);
      try
      {
        result.AppendNewChild(parseExpression());
      }
      catch (SyntaxError e)
      {
        throw Carry(e, result);
      }
      return result;
    }

    public virtual void parseComparisonOperator(CompositeElement result)
    {
      // Only the six comparison operators of TokenBitset_15 are accepted; Is and Like are not.
      if (!TokenBitsets.TokenBitset_15[Current])
        throw new UnexpectedToken(ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_COMPARISON_OPERATOR")));
      skip(result);
    }

    #endregion
  }
}
