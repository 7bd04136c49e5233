/*
 * Builds syntax-tree nodes for a recursive-descent Visual Basic parser, covering argument lists,
 * array bounds, array creation with modifiers and initializers, assignment statements and
 * attributes. Each method reads the current token from myLexer, consumes expected tokens with
 * match, calls other parse methods for nested constructs and appends every piece to a composite
 * element of the matching ElementType. When a SyntaxError escapes, most methods attach the partial
 * subtree carried by err.ParsingResult to their own node and put that node back into the error
 * before rethrowing. Each level up the call chain wraps the partial tree again, so the error
 * reaches the caller with the longest tree built so far. Some methods take elements the caller
 * already parsed, such as a keyword, an opening parenthesis or an assignment target, and make them
 * the first children of the new node.
 */
namespace JetBrains.MelbeTra.VB.Psi.Gen
{
#region usings

using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using ElementType = JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType;

#endregion

abstract partial class VBParserGenerated
{
  //Arguments

  public virtual JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parseArgumentList ()
  {
    TokenNodeType tokenType;
    JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement result = null;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement subTreeElement = null;
    try
    {
      // The opening parenthesis is required. If match fails, the catch below wraps only this
      // still-empty ARGUMENT_LIST node.
      result = JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateCompositeElement (ElementType.ARGUMENT_LIST);
      subTreeElement = match (TokenType.LPARENTH);
      result.AppendNewChild (subTreeElement);
      tokenType = myLexer.TokenType;
      // ( ) 
      if (tokenType == TokenType.RPARENTH)
      {
        // An empty list `()` yields just the two parenthesis tokens as children.
        subTreeElement = match (TokenType.RPARENTH);
        result.AppendNewChild (subTreeElement);
      } // ( argument , argument ... )
      else if ((tokenType == TokenType.ADDRESSOF_KEYWORD || 
                tokenType == TokenType.BOOLEAN_KEYWORD  ||
                tokenType == TokenType.BYTE_KEYWORD ||
                tokenType == TokenType.CBOOL_KEYWORD ||
                tokenType == TokenType.CBYTE_KEYWORD ||
                tokenType == TokenType.CCHAR_KEYWORD ||
                tokenType == TokenType.CDATE_KEYWORD ||
                tokenType == TokenType.CDBL_KEYWORD ||
                tokenType == TokenType.CDEC_KEYWORD ||
                tokenType == TokenType.CHAR_KEYWORD ||
                tokenType == TokenType.CHAR_LITERAL ||
                tokenType == TokenType.CINT_KEYWORD ||
                tokenType == TokenType.CLNG_KEYWORD ||
                tokenType == TokenType.COBJ_KEYWORD ||
                tokenType == TokenType.COMMA ||
                tokenType == TokenType.CSBYTE_KEYWORD ||
                tokenType == TokenType.CSHORT_KEYWORD ||
                tokenType == TokenType.CSNG_KEYWORD ||
                tokenType == TokenType.CSTR_KEYWORD ||
                tokenType == TokenType.CTYPE_KEYWORD ||
                tokenType == TokenType.CUINT_KEYWORD ||
                tokenType == TokenType.CULNG_KEYWORD ||
                tokenType == TokenType.CUSHORT_KEYWORD ||
                tokenType == TokenType.DATE_KEYWORD ||
                tokenType == TokenType.DATE_LITERAL ||
                tokenType == TokenType.DECIMAL_KEYWORD ||
                tokenType == TokenType.DIRECTCAST_KEYWORD ||
                tokenType == TokenType.DOT ||
                tokenType == TokenType.DOUBLE_KEYWORD ||
                tokenType == TokenType.EXCL ||
                tokenType == TokenType.FALSE_KEYWORD ||
                tokenType == TokenType.FLOATPOINT_LITERAL ||
                tokenType == TokenType.GETTYPE_KEYWORD ||
                tokenType == TokenType.GLOBAL_KEYWORD ||
                expectvBIdentifierOrKeyword () ||
                tokenType == TokenType.INTEGER_KEYWORD ||
                tokenType == TokenType.INTEGER_LITERAL ||
                tokenType == TokenType.LONG_KEYWORD ||
                tokenType == TokenType.LPARENTH ||
                tokenType == TokenType.ME_KEYWORD ||
                tokenType == TokenType.MINUS ||
                tokenType == TokenType.MYBASE_KEYWORD ||
                tokenType == TokenType.MYCLASS_KEYWORD ||
                tokenType == TokenType.MY_KEYWORD ||
                tokenType == TokenType.NEW_KEYWORD ||
                tokenType == TokenType.NOTHING_KEYWORD ||
                tokenType == TokenType.NOT_KEYWORD ||
                tokenType == TokenType.OBJECT_KEYWORD ||
                tokenType == TokenType.PLUS ||
                tokenType == TokenType.RPARENTH ||
                tokenType == TokenType.SBYTE_KEYWORD ||
                tokenType == TokenType.SHORT_KEYWORD ||
                tokenType == TokenType.SINGLE_KEYWORD ||
                tokenType == TokenType.STRING_KEYWORD ||
                tokenType == TokenType.STRING_LITERAL ||
                tokenType == TokenType.TRUE_KEYWORD ||
                tokenType == TokenType.TRYCAST_KEYWORD ||
                tokenType == TokenType.TYPEOF_KEYWORD ||
                tokenType == TokenType.UINT_KEYWORD ||
                tokenType == TokenType.ULNG_KEYWORD ||
                tokenType == TokenType.USHORT_KEYWORD))
      {
        // The condition above lists the tokens an argument may start with. It also asks
        // expectvBIdentifierOrKeyword, which runs only when none of the earlier comparisons
        // matched. COMMA is in the set, so a list may begin with an empty slot, as in `(, x)`. For
        // `(a, b)` the children are LPARENTH, argument, COMMA, argument, RPARENTH.
        subTreeElement = parseArgument ();
        result.AppendNewChild (subTreeElement);
        tokenType = myLexer.TokenType;
        // Every comma must be followed by another argument. The list ends at the first token that
        // is not a comma, and that token must be RPARENTH.
        while (tokenType == TokenType.COMMA)
        {
          subTreeElement = match (TokenType.COMMA);
          result.AppendNewChild (subTreeElement);
          subTreeElement = parseArgument ();
          result.AppendNewChild (subTreeElement);
          tokenType = myLexer.TokenType;
        }
        subTreeElement = match (TokenType.RPARENTH);
        result.AppendNewChild (subTreeElement);
      }
      else
      {
        // The result is dropped only when it has no children yet, so the thrown error never
        // carries an empty node.
        if (result.firstChild == null)
        {
          result = null;
        }
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage6());

      }
    }
    catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
    {
      // The partial subtree from the failing inner call goes under this node first. This node then
      // replaces it as the error's partial result, so the tree grows one level on each rethrow.
      if (err.ParsingResult != null && result != null)
      {
        result.AppendNewChild (err.ParsingResult);
      }
      if (result != null)
      {
        err.ParsingResult = result;
      }
      throw err;
    }
    return result;
  }

    //ArrayCreationExpr
  public virtual JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parseArrayBound ()
  {
    TokenNodeType tokenType;
    JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement result = null;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement subTreeElement = null;
    try
    {
      result = JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateCompositeElement (ElementType.ARRAY_BOUND);
      // A bound is either a single expression, such as `9`, giving one child, or a range like `0
      // To 9`, giving three children: the lower expression, the To keyword and the upper
      // expression.
      subTreeElement = parseExpression ();
      result.AppendNewChild (subTreeElement);
      tokenType = myLexer.TokenType;
      if (tokenType == TokenType.TO_KEYWORD)
      {
        subTreeElement = match (TokenType.TO_KEYWORD);
        result.AppendNewChild (subTreeElement);
        subTreeElement = parseExpression ();
        result.AppendNewChild (subTreeElement);
      }
    }
    catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
    {
      if (err.ParsingResult != null && result != null)
      {
        result.AppendNewChild (err.ParsingResult);
      }
      if (result != null)
      {
        err.ParsingResult = result;
      }
      throw err;
    }
    return result;
  }

  /// <summary>
  /// keyword and typeusage were parsed by the caller and become the first two children, ahead of
  /// anything this method reads.
  /// </summary>
  public virtual JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parseArrayCreationExpression (
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement keyword,
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement typeusage)
  {
    TokenNodeType tokenType;
    JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement result = null;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement subTreeElement = null;
    try
    {
      result = JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateCompositeElement (ElementType.ARRAY_CREATION_EXPRESSION);
      subTreeElement = keyword;
      result.AppendNewChild (subTreeElement);
      subTreeElement = typeusage;
      result.AppendNewChild (subTreeElement);
      tokenType = myLexer.TokenType;
      // The dimension modifiers are optional and are parsed only when a parenthesis follows the
      // type. The brace initializer after them is always required, so `New Integer(2) {}` and `New
      // Integer() {1, 2}` both parse, but without a brace, parseArrayElementInitializer raises the
      // error.
      if (tokenType == TokenType.LPARENTH)
      {
        subTreeElement = parseArrayModifiersList ();
        result.AppendNewChild (subTreeElement);
      }
      subTreeElement = parseArrayElementInitializer ();
      result.AppendNewChild (subTreeElement);
    }
    catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
    {
      // Re-attaches the caller's elements only if they are still detached, so they are not lost
      // from the partial tree that the error hands back.
      if (keyword != null && keyword.Parent == null)
      {
        if (keyword != null)
        {
          result.AppendNewChild (keyword);
        }
        if (typeusage != null)
        {
          result.AppendNewChild (typeusage);
        }
      }
      if (err.ParsingResult != null && result != null)
      {
        result.AppendNewChild (err.ParsingResult);
      }
      if (result != null)
      {
        err.ParsingResult = result;
      }
      throw err;
    }
    return result;
  }

  public virtual JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parseArrayElementInitializer ()
  {
    TokenNodeType tokenType;
    JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement result = null;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement subTreeElement = null;
    try
    {
      result = JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateCompositeElement (ElementType.ARRAY_ELEMENT_INITIALIZER);
      // The initializer always has braces. `{}` is accepted and gives just the two brace tokens.
      subTreeElement = match (TokenType.LBRACE);
      result.AppendNewChild (subTreeElement);
      tokenType = myLexer.TokenType;
      // Checking tokenType for null first stops the bitset lookup at end of input. Entries are
      // parsed only when the current token is in TokenBitset_4.
      if (tokenType != null && TokenBitsets.TokenBitset_4[tokenType])
      {
        subTreeElement = parseVariableInitializer ();
        result.AppendNewChild (subTreeElement);
        tokenType = myLexer.TokenType;
        while (tokenType == TokenType.COMMA)
        {
          subTreeElement = match (TokenType.COMMA);
          result.AppendNewChild (subTreeElement);
          subTreeElement = parseVariableInitializer ();
          result.AppendNewChild (subTreeElement);
          tokenType = myLexer.TokenType;
        }
      }
      subTreeElement = match (TokenType.RBRACE);
      result.AppendNewChild (subTreeElement);
    }
    catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
    {
      if (err.ParsingResult != null && result != null)
      {
        result.AppendNewChild (err.ParsingResult);
      }
      if (result != null)
      {
        err.ParsingResult = result;
      }
      throw err;
    }
    return result;
  }

  /// <summary>
  /// Unlike the other methods, this one creates no node of its own. It consumes the opening
  /// parenthesis, passes it to the size or rank parser and returns whatever node that parser
  /// builds.
  /// </summary>
  public virtual JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parseArrayModifier ()
  {
    TokenNodeType tokenType;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement result = null;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement lpar = null;
    try
    {
      result = match (TokenType.LPARENTH);
      lpar = result;
      tokenType = myLexer.TokenType;

    // The next token selects the shape. A token in TokenBitset_3 starts a size modifier such as
    // `(10)` or `(0 To 4, 9)`. A COMMA or RPARENTH starts a rank modifier such as `()` or `(,)`.
    // The bitset test comes first, so any token it accepts goes to the size parser.
    if (tokenType != null && TokenBitsets.TokenBitset_3[tokenType])
      {
        result = parseArraySizeModifier (lpar);
      }
      else if (tokenType == TokenType.COMMA || tokenType == TokenType.RPARENTH)
      {
        result = parseArrayRankModifier (lpar);
      }
      else
      {
        // When neither shape fits, the consumed parenthesis is kept inside an error element, and
        // that element becomes the partial result of the thrown error.
        CompositeElement errorRes = TreeElementFactory.CreateErrorElement("");
        if (lpar != null)
          errorRes.AppendNewChild(lpar);
        result = errorRes;
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage7());

      }
    }
    catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
    {
      // The partial result is only filled in when no deeper call supplied one. The size and rank
      // parsers always put their own node into the error, so that node is kept rather than wrapped
      // again.
      if (err.ParsingResult == null)
     {
       err.ParsingResult = result;
     }
     throw err;
   }
   return result;
  }

  public virtual JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parseArrayModifiersList ()
  {
    TokenNodeType tokenType;
    CompositeElement result = null;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement myArrayModifier = null;
    try
    {
      result = JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateCompositeElement (ElementType.ARRAY_MODIFIERS_LIST);
      tokenType = myLexer.TokenType;
      // At least one modifier is required. Each loop pass consumes one parenthesised group, so
      // `(2)(3)` yields a list with two modifiers.
      if (tokenType == TokenType.LPARENTH)
      {
        do
        {
          myArrayModifier = parseArrayModifier ();
          result.AppendNewChild (myArrayModifier);
          tokenType = myLexer.TokenType;
        }
        while (tokenType == TokenType.LPARENTH);
      }
      else
      {
        // Nothing has been appended at this point, so result becomes null. The catch then leaves
        // the error's partial result untouched and does not attach an empty list.
        if (result.firstChild == null)
          result = null;
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage8());

      }
    }
    catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
    {
      if (err.ParsingResult != null && result != null)
      {
        result.AppendNewChild (err.ParsingResult);
      }
      if (result != null)
      {
        err.ParsingResult = result;
      }
      throw err;
    }
    return result;
  }

  public virtual JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parseArrayRankModifier (
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement lpar)
  {
    TokenNodeType tokenType;
    JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement result = null;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement subTreeElement = null;
    try
    {
      result = JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateCompositeElement (ElementType.ARRAY_RANK_MODIFIER);
      subTreeElement = lpar;
      result.AppendNewChild (subTreeElement);
      tokenType = myLexer.TokenType;
      // A rank modifier holds only commas. For `(,,)` two commas are appended, which describes
      // three dimensions: the comma count plus one. `()` gives the parenthesis pair with no
      // commas.
      while (tokenType == TokenType.COMMA)
      {
        subTreeElement = match (TokenType.COMMA);
        result.AppendNewChild (subTreeElement);
        tokenType = myLexer.TokenType;
      }
      subTreeElement = match (TokenType.RPARENTH);
      result.AppendNewChild (subTreeElement);
   }
   catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
   {
     // lpar was consumed by parseArrayModifier. It is appended here only if it never got a parent,
     // so the error's partial tree still contains it.
     if (lpar != null && lpar.Parent == null)
     {
       if (lpar != null)
       {
         result.AppendNewChild (lpar);
       }
     }
     if (err.ParsingResult != null && result != null)
     {
       result.AppendNewChild (err.ParsingResult);
     }
     if (result != null)
     {
       err.ParsingResult = result;
     }
     throw err;
   }
   return result;
  }

  public virtual JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parseArraySizeModifier (
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement lpar
    )
  {
    TokenNodeType tokenType;
    JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement result = null;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement subTreeElement = null;
    try
    {
      result = JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateCompositeElement (ElementType.ARRAY_SIZE_MODIFIER);
      subTreeElement = lpar;
      result.AppendNewChild (subTreeElement);
      // At least one bound is required. Bounds are separated by commas and closed by RPARENTH, so
      // `(0 To 4, 9)` yields LPARENTH, bound, COMMA, bound, RPARENTH.
      subTreeElement = parseArrayBound ();
      result.AppendNewChild (subTreeElement);
      tokenType = myLexer.TokenType;
      while (tokenType == TokenType.COMMA)
      {
        subTreeElement = match (TokenType.COMMA);
        result.AppendNewChild (subTreeElement);
        subTreeElement = parseArrayBound ();
        result.AppendNewChild (subTreeElement);
        tokenType = myLexer.TokenType;
      }
      subTreeElement = match (TokenType.RPARENTH);
      result.AppendNewChild (subTreeElement);
    }
    catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
    {
      if (lpar != null && lpar.Parent == null)
      {
        if (lpar != null)
        {
          result.AppendNewChild (lpar);
        }
      }
      if (err.ParsingResult != null && result != null)
      {
        result.AppendNewChild (err.ParsingResult);
      }
      if (result != null)
      {
        err.ParsingResult = result;
      }
      throw err;
    }
    return result;
  }

  /// <summary>
  /// Appends the operator token straight into the caller's node instead of returning one. Exactly
  /// one of the ten listed operators must be current, otherwise UnexpectedToken is thrown.
  /// </summary>
  public virtual void parseAssignmentOpSign (
    CompositeElement result)
  {
    TokenNodeType tokenType;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement subTreeElement = null;
    try
    {
      tokenType = myLexer.TokenType;
      // EQ XOREQ ASTERISKEQ DIVEQ BACKSLASHEQ PLUSEQ MINUSEQ ANDEQ LTLTEQ GTGTEQ
      if (tokenType == TokenType.EQ)
      {
        subTreeElement = match (TokenType.EQ);
        result.AppendNewChild (subTreeElement);
      }
      else if (tokenType == TokenType.XOREQ)
      {
        subTreeElement = match (TokenType.XOREQ);
        result.AppendNewChild (subTreeElement);
      }
      else if (tokenType == TokenType.ASTERISKEQ)
      {
        subTreeElement = match (TokenType.ASTERISKEQ);
        result.AppendNewChild (subTreeElement);
      }
      else if (tokenType == TokenType.DIVEQ)
      {
        subTreeElement = match (TokenType.DIVEQ);
        result.AppendNewChild (subTreeElement);
      }
      else if (tokenType == TokenType.BACKSLASHEQ)
      {
        subTreeElement = match (TokenType.BACKSLASHEQ);
        result.AppendNewChild (subTreeElement);
      }
      else if (tokenType == TokenType.PLUSEQ)
      {
        subTreeElement = match (TokenType.PLUSEQ);
        result.AppendNewChild (subTreeElement);
      }
      else if (tokenType == TokenType.MINUSEQ)
      {
        subTreeElement = match (TokenType.MINUSEQ);
        result.AppendNewChild (subTreeElement);
      }
      else if (tokenType == TokenType.ANDEQ)
      {
        subTreeElement = match (TokenType.ANDEQ);
        result.AppendNewChild (subTreeElement);
      }
      else if (tokenType == TokenType.LTLTEQ)
      {
        subTreeElement = match (TokenType.LTLTEQ);
        result.AppendNewChild (subTreeElement);
      }
      else if (tokenType == TokenType.GTGTEQ)
      {
        subTreeElement = match (TokenType.GTGTEQ);
        result.AppendNewChild (subTreeElement);
      }
      else
      {
        throw new UnexpectedToken(ErrorMessages.GetErrorMessage9());

      }
    }
    catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
    {
      // The error is rethrown unchanged. The caller's own catch puts the partial tree together
      // around the node that was passed in.
      throw err;
    }
  }


  /// <summary>
  /// expr is the assignment target, already parsed by the caller, and becomes the first child. It
  /// is followed by the operator and the right-hand expression.
  /// </summary>
  public virtual JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parseAssignmentStatement (
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement expr)
  {
    TokenNodeType tokenType;
    JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement result = null;
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement subTreeElement = null;
    try
    {
      result = JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateCompositeElement (ElementType.ASSIGNMENT_STATEMENT);
      subTreeElement = expr;
      result.AppendNewChild (subTreeElement);
      parseAssignmentOpSign (
        result);
      subTreeElement = parseExpression ();
      result.AppendNewChild (subTreeElement);
      tokenType = myLexer.TokenType;
      // After the value, the statement must end: end of input, COLON, ELSE_KEYWORD or
      // LINE_TERMINATOR. ELSE_KEYWORD lets the assignment close the then-part of a single-line If.
      // Any other token raises FollowsFailure.
      if (tokenType == null || 
        tokenType == TokenType.COLON ||
        tokenType == TokenType.ELSE_KEYWORD ||
        tokenType == TokenType.LINE_TERMINATOR)
      {
      }
      else
      {
        throw new FollowsFailure(ErrorMessages.GetErrorMessage10());

      }
    }
    catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
    {
      if (expr != null && expr.Parent == null)
      {
        if (expr != null)
        {
          result.AppendNewChild (expr);
        }
      }
      if (err.ParsingResult != null && result != null)
      {
        result.AppendNewChild (err.ParsingResult);
      }
      if (result != null)
      {
        err.ParsingResult = result;
      }
      // Unlike the other methods, this one recovers instead of rethrowing whenever a node exists.
      // The error is recorded inside result, the rest of the statement is skipped, and result is
      // returned normally. The handler's return value is ignored because it changes result in
      // place.
      if (result != null)
      {
            handleErrorInAssignmentStatement(result, err );
      }
      else
      {
        throw err;
      }
    }
    return result;
  }

     /// <summary>
     /// Appends an error element built from the error's message to the statement node. Tokens are
     /// then moved into it until a statement terminator, a token accepted by IsInFollow or end of
     /// input. For `x = 1 2`, the token `2` fails the follow check and is absorbed into the error
     /// element, and parsing resumes at the line terminator.
     /// </summary>
     protected virtual JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement handleErrorInAssignmentStatement(
         JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement result,
         SyntaxError error)
     {
         TokenNodeType tokenType;
         JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement errorElem = 
             JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateErrorElement(error.Message);
         result.AppendNewChild(errorElem);
         tokenType = myLexer.TokenType;
         // The loop re-reads the current token after each skip call. It ends only as the lexer
         // moves forward, and it also stops when the token becomes null at end of input.
         while (tokenType != null && (tokenType != TokenType.COLON && 
                                      tokenType != TokenType.ELSE_KEYWORD && 
                                      tokenType != TokenType.LINE_TERMINATOR &&
                                      !IsInFollow(tokenType)))
         {
             skip(errorElem);
             tokenType = myLexer.TokenType;
         }
         return result;

     }

    /////////////////////
    //parseAttribute
    /////////////////////

    public virtual JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parseAttribute ()
    {
        TokenNodeType tokenType;
        JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement result = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement subTreeElement = null;
        try
        {
            result = JetBrains.MelbeTra.Psi.Impl.Tree.TreeElementFactory.CreateCompositeElement(ElementType.ATTRIBUTE);
            tokenType = myLexer.TokenType;
            // The optional target prefix `Assembly:` or `Module:` must be followed by a colon.
            // Without one of these keywords, the attribute starts directly with its type name.
            if (tokenType == TokenType.ASSEMBLY_KEYWORD || tokenType == TokenType.MODULE_KEYWORD)
            {
                subTreeElement = parseAttributeTarget();
                result.AppendNewChild(subTreeElement);
                subTreeElement = match(TokenType.COLON);
                result.AppendNewChild(subTreeElement);
            }
            // The type name is appended directly into result, not returned as a separate child.
            parseNamespaceOrTypeNameFull(result);
            tokenType = myLexer.TokenType;
            // Constructor arguments are optional. For `Assembly: Foo(1)` the node holds the
            // target, COLON, the name parts and an ARGUMENT_LIST, while plain `Foo` holds only the
            // name.
            if (tokenType == TokenType.LPARENTH)
            {
                subTreeElement = parseArgumentList();
                result.AppendNewChild(subTreeElement);
            }
        }
        catch (JetBrains.MelbeTra.Parsing.SyntaxError err)
        {
            if (err.ParsingResult != null && result != null)
            {
                result.AppendNewChild(err.ParsingResult);
            }
            if (result != null)
            {
                err.ParsingResult = result;
            }
            throw err;
        }
        return result;
    }


}
}
