using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Parsing.Gen
{
/// <summary>
/// The rules of C# 2.0 that C# 1.x lacks: type argument and type parameter lists of generics,
/// their constraint clauses, and anonymous methods. The "partial" modifier comes in through
/// ContextualKeywordLexer and parseModifiersList.
/// </summary>
internal abstract partial class CSharpParserGenerated
{
  /// <summary>
  /// Set when a type argument list ended on the first half of a '&gt;&gt;' token: the token is
  /// left to the enclosing list, which takes it as its own closing bracket.
  /// </summary>
  private bool myGreaterPending = false;

  /// <summary>
  /// <pre>
  /// &lt;type-argument-list> ::=
  ///     <![CDATA['<']]> &lt;type-usage> { <![CDATA[',']]> &lt;type-usage> } <![CDATA['>']]>
  /// </pre>
  /// In List&lt;List&lt;int>> the inner list has no closing token of its own; the outer one holds
  /// the '&gt;&gt;'.
  /// </summary>
  public virtual TreeElement parseTypeArgumentList()
  {
    CompositeElement result = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.TYPE_ARGUMENT_LIST);
      result.AppendNewChild(match(CSharpTokenType.LT));
      result.AppendNewChild(parseTypeUsage());
      while (!myGreaterPending && myLexer.TokenType == CSharpTokenType.COMMA)
      {
        result.AppendNewChild(match(CSharpTokenType.COMMA));
        result.AppendNewChild(parseTypeUsage());
      }
      if (myGreaterPending)
      {
        myGreaterPending = false;
        result.AppendNewChild(match(CSharpTokenType.GTGT));
      }
      else if (myLexer.TokenType == CSharpTokenType.GTGT)
        myGreaterPending = true;
      else
        result.AppendNewChild(match(CSharpTokenType.GT));
    }
    catch (SyntaxError error)
    {
      myGreaterPending = false;
      if (error.ParsingResult != null && result != null)
        result.AppendNewChild(error.ParsingResult);
      if (result != null)
        error.ParsingResult = result;
      throw error;
    }
    return result;
  }

  /// <summary>
  /// <pre>
  /// &lt;type-parameter-list> ::=
  ///     <![CDATA['<']]> &lt;type-parameter> { <![CDATA[',']]> &lt;type-parameter> } <![CDATA['>']]>
  /// &lt;type-parameter> ::=
  ///     [ &lt;attribute-section-list> ] &lt;identifier>
  /// </pre>
  /// </summary>
  public virtual TreeElement parseTypeParameterList()
  {
    CompositeElement result = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.TYPE_PARAMETER_LIST);
      result.AppendNewChild(match(CSharpTokenType.LT));
      result.AppendNewChild(parseTypeParameter());
      while (myLexer.TokenType == CSharpTokenType.COMMA)
      {
        result.AppendNewChild(match(CSharpTokenType.COMMA));
        result.AppendNewChild(parseTypeParameter());
      }
      result.AppendNewChild(match(CSharpTokenType.GT));
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
        result.AppendNewChild(error.ParsingResult);
      if (result != null)
        error.ParsingResult = result;
      throw error;
    }
    return result;
  }

  private TreeElement parseTypeParameter()
  {
    CompositeElement result = Factory.createCompositeElement(ElementType.TYPE_PARAMETER_DECLARATION);
    try
    {
      if (myLexer.TokenType == CSharpTokenType.LBRACKET)
        result.AppendNewChild(parseAttributeSectionList());
      result.AppendNewChild(parseIdentifier());
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null)
        result.AppendNewChild(error.ParsingResult);
      error.ParsingResult = result;
      throw error;
    }
    return result;
  }

  public virtual void parseTypeParameterListOpt(CompositeElement declaration)
  {
    if (myLexer.TokenType == CSharpTokenType.LT)
      declaration.AppendNewChild(parseTypeParameterList());
  }

  /// <summary>
  /// The contextual "where" that opens a constraint clause after a generic declaration's header.
  /// </summary>
  protected bool IsWhereKeyword()
  {
    return myLexer.TokenType == CSharpTokenType.IDENTIFIER && myLexer.TokenEnd - myLexer.TokenStart == 5 &&
      LexingService.GetCurrTokenText(myLexer) == "where";
  }

  /// <summary>
  /// <pre>
  /// { &lt;type-parameter-constraints-clause> }
  /// &lt;type-parameter-constraints-clause> ::=
  ///     <![CDATA['where']]> &lt;identifier> <![CDATA[':']]> &lt;constraint> { <![CDATA[',']]> &lt;constraint> }
  /// &lt;constraint> ::=
  ///     <![CDATA['class']]> | <![CDATA['struct']]> | <![CDATA['new']]> <![CDATA['(']]> <![CDATA[')']]> | &lt;type-usage>
  /// </pre>
  /// Appends the clauses into the declaration; the "where" is an identifier token.
  /// </summary>
  public virtual void parseTypeParameterConstraintsClauses(CompositeElement declaration)
  {
    while (IsWhereKeyword())
    {
      CompositeElement result = Factory.createCompositeElement(ElementType.TYPE_PARAMETER_CONSTRAINTS_CLAUSE);
      declaration.AppendNewChild(result);
      result.AppendNewChild(parseIdentifier());
      result.AppendNewChild(parseIdentifier());
      result.AppendNewChild(match(CSharpTokenType.COLON));
      while (true)
      {
        switch (myLexer.TokenType)
        {
          case CSharpTokenType.CLASS_KEYWORD:
          case CSharpTokenType.STRUCT_KEYWORD:
            result.AppendNewChild(match(myLexer.TokenType));
            break;
          case CSharpTokenType.NEW_KEYWORD:
            result.AppendNewChild(match(CSharpTokenType.NEW_KEYWORD));
            result.AppendNewChild(match(CSharpTokenType.LPARENTH));
            result.AppendNewChild(match(CSharpTokenType.RPARENTH));
            break;
          default:
            result.AppendNewChild(parseTypeUsage());
            break;
        }
        if (myLexer.TokenType != CSharpTokenType.COMMA)
          break;
        result.AppendNewChild(match(CSharpTokenType.COMMA));
      }
    }
  }

  /// <summary>
  /// <pre>
  /// &lt;anonymous-method-expression> ::=
  ///     <![CDATA['delegate']]> [ <![CDATA['(']]> &lt;formal-parameter-list> <![CDATA[')']]> ] &lt;block>
  /// </pre>
  /// The parentheses go into the parameter list node, which is the method's signature. The body is
  /// a block that any token may follow, as the expression goes on after it.
  /// </summary>
  public virtual TreeElement parseAnonymousMethodExpression()
  {
    CompositeElement result = null;
    try
    {
      result = Factory.createCompositeElement(ElementType.ANONYMOUS_METHOD_EXPRESSION);
      result.AppendNewChild(match(CSharpTokenType.DELEGATE_KEYWORD));
      if (myLexer.TokenType == CSharpTokenType.LPARENTH)
      {
        TreeElement lpar = match(CSharpTokenType.LPARENTH);
        CompositeElement parameters = (CompositeElement) parseFormalParameterList();
        parameters.AddChildBefore(lpar, parameters.firstChild);
        result.AppendNewChild(parameters);
        parameters.AppendNewChild(match(CSharpTokenType.RPARENTH));
      }
      CompositeElement body = Factory.createCompositeElement(ElementType.BLOCK);
      result.AppendNewChild(body);
      body.AppendNewChild(match(CSharpTokenType.LBRACE));
      short tokenType = myLexer.TokenType;
      while (tokenType > 0 && TokenBitsets.TokenBitset_8[tokenType])
      {
        parseStatementAux(body);
        tokenType = myLexer.TokenType;
      }
      body.AppendNewChild(match(CSharpTokenType.RBRACE));
    }
    catch (SyntaxError error)
    {
      if (error.ParsingResult != null && result != null)
        result.AppendNewChild(error.ParsingResult);
      if (result != null)
        error.ParsingResult = result;
      throw error;
    }
    return result;
  }

  /// <summary>
  /// Looks ahead, without moving, over a type argument list whose '&lt;' is the k-th token from
  /// here, and returns the position of the token after its '&gt;', or -1 when no type argument
  /// list starts there.
  /// </summary>
  protected int SkipTypeArgumentList(int k)
  {
    return SkipTypeArgumentList(k, false);
  }

  /// <summary>
  /// In a type, a list may also end on the first half of a '&gt;&gt;' whose second half closes
  /// an enclosing list, as the inner one in List&lt;List&lt;int&gt;&gt;.
  /// </summary>
  protected bool IsTypeArgumentListInType()
  {
    return myLexer.TokenType == CSharpTokenType.LT && SkipTypeArgumentList(0, true) > 0;
  }

  private int SkipTypeArgumentList(int k, bool inType)
  {
    object state = myLexer.SaveState();
    try
    {
      for (int i = 0; i < k; i++)
        myLexer.Advance();
      myScanned = k;
      int pending = 0;
      if (!ScanTypeArguments(ref pending) || pending > (inType ? 1 : 0))
        return -1;
      return myScanned;
    }
    finally
    {
      myLexer.RestoreState(state);
    }
  }

  private int myScanned;

  private void ScanAdvance()
  {
    myLexer.Advance();
    myScanned++;
  }

  /// <summary>
  /// At '&lt;'. A '&gt;&gt;' closes this list and leaves pending one close for the enclosing one.
  /// </summary>
  private bool ScanTypeArguments(ref int pending)
  {
    ScanAdvance();
    while (true)
    {
      if (!ScanType(ref pending))
        return false;
      if (pending > 0)
      {
        pending--;
        return true;
      }
      switch (myLexer.TokenType)
      {
        case CSharpTokenType.COMMA:
          ScanAdvance();
          break;
        case CSharpTokenType.GT:
          ScanAdvance();
          return true;
        case CSharpTokenType.GTGT:
          ScanAdvance();
          pending = 1;
          return true;
        default:
          return false;
      }
    }
  }

  private bool ScanType(ref int pending)
  {
    short tokenType = myLexer.TokenType;
    if (tokenType == CSharpTokenType.IDENTIFIER)
    {
      while (true)
      {
        ScanAdvance();
        if (myLexer.TokenType == CSharpTokenType.LT)
        {
          if (!ScanTypeArguments(ref pending))
            return false;
          if (pending > 0)
            return true;
        }
        if (myLexer.TokenType != CSharpTokenType.DOT)
          break;
        ScanAdvance();
        if (myLexer.TokenType != CSharpTokenType.IDENTIFIER)
          return false;
      }
    }
    else if (tokenType > 0 && TokenBitsets.TokenBitset_23[tokenType])
      ScanAdvance();
    else
      return false;
    while (myLexer.TokenType == CSharpTokenType.LBRACKET)
    {
      ScanAdvance();
      while (myLexer.TokenType == CSharpTokenType.COMMA)
        ScanAdvance();
      if (myLexer.TokenType != CSharpTokenType.RBRACKET)
        return false;
      ScanAdvance();
    }
    return true;
  }

  /// <summary>
  /// In an expression, "name &lt; ... &gt;" is a type argument list only when the token after
  /// it is one of ( ) ] : ; , . ? == !=; otherwise the '&lt;' is the less-than operator.
  /// </summary>
  protected bool IsTypeArgumentListInExpression()
  {
    if (myLexer.TokenType != CSharpTokenType.LT)
      return false;
    int after = SkipTypeArgumentList(0);
    if (after < 0)
      return false;
    switch (LexingService.LookaheadToken(myLexer, after))
    {
      case CSharpTokenType.LPARENTH:
      case CSharpTokenType.RPARENTH:
      case CSharpTokenType.RBRACKET:
      case CSharpTokenType.COLON:
      case CSharpTokenType.SEMICOLON:
      case CSharpTokenType.COMMA:
      case CSharpTokenType.DOT:
      case CSharpTokenType.QUEST:
      case CSharpTokenType.EQEQ:
      case CSharpTokenType.NE:
        return true;
    }
    return false;
  }
}
}
