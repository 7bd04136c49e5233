/*
 * Parses VB While/Until conditions and With statements into composite tree nodes, and recovers
 * from errors in While statements by skipping tokens. Each parse method builds its node, appends
 * matched tokens and sub-expressions as children, and on a SyntaxError stores that node as the
 * exception's partial result before rethrowing, so callers receive the tree built so far.
 * parseWithStatement relies on the abstract parseInnerBlock to fill the statement body before
 * END_WITH is matched.
 */
namespace JetBrains.MelbeTra.VB.Psi.Gen
{
  using System;

  using JetBrains.MelbeTra.Lexing;
  
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  
  using JetBrains.MelbeTra.Parsing;
  
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  internal abstract partial class VBParserGenerated
  {
    public abstract void parseInnerBlock(CompositeElement result);

    /// <summary>
    /// Skips tokens into the error element until end of input (a null token type), a colon, Else, a
    /// line terminator or a follow-set token, so parsing can resume at a statement boundary;
    /// returns the node passed in.
    /// </summary>
    protected virtual CompositeElement handleErrorInWhileStatement(CompositeElement result, SyntaxError error)
    {
      CompositeElement errorElement = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorElement);
      TokenNodeType tokenType = myLexer.TokenType;
      while (tokenType != null && tokenType != TokenType.COLON && tokenType != TokenType.ELSE_KEYWORD && tokenType != TokenType.LINE_TERMINATOR && !IsInFollow(tokenType))
      {
        skip(errorElement);
        tokenType = myLexer.TokenType;
      }
      
      return result;
    }

    public virtual TreeElement parseWhileUntilCondition()
    {
      CompositeElement result = null;
      TreeElement el = null;
      try 
      { 
        result = TreeElementFactory.CreateCompositeElement(ElementType.WHILE_UNTIL_CONDITION);
        TokenNodeType tokenType = myLexer.TokenType;
        if (tokenType == TokenType.WHILE_KEYWORD) 
        { 
          el = match (TokenType.WHILE_KEYWORD);
          result.AppendNewChild (el); 
        }
        else if (tokenType == TokenType.UNTIL_KEYWORD) 
        { 
          el = match (TokenType.UNTIL_KEYWORD);
          result.AppendNewChild (el); 
        }
        else 
        { 
          // The node has no children yet, so it becomes null and the catch leaves the exception's
          // partial result unchanged rather than replacing it with an empty condition.
          if (result.firstChild == null) result = null;
          throw new UnexpectedToken (ErrorMessages.GetErrorMessage172 ()); 
        }
        el = parseExpression();
        result.AppendNewChild (el);
      } 
      catch (SyntaxError f) 
      { 
        // A failed child rule carries its partial subtree in ParsingResult; appending it keeps
        // that subtree inside this node, which then becomes the partial result.
        if (f.ParsingResult != null && result != null) 
          result.AppendNewChild (f.ParsingResult);
        if (result != null) 
          f.ParsingResult = result; 
        throw f; 
      } 
      return result; 
    }
    
    public virtual TreeElement parseWithStatement()
    {
      CompositeElement result = null;
      TreeElement el = null;
      try 
      { 
        result = TreeElementFactory.CreateCompositeElement(ElementType.WITH_STATEMENT);
        el = match (TokenType.WITH_KEYWORD);
        result.AppendNewChild(el);
        el = parseExpression();
        result.AppendNewChild(el);
        parseInnerBlock(result);
        TokenNodeType tokenType = myLexer.TokenType;
        // Line terminators after the inner block are parsed into the With node before END_WITH is
        // required.
        if (tokenType == TokenType.LINE_TERMINATOR) parseLineTerminators(result);
        el = match (TokenType.END_WITH);
        result.AppendNewChild(el);
      } 
      catch (SyntaxError f) 
      { 
        if (f.ParsingResult != null && result != null) 
          result.AppendNewChild (f.ParsingResult);
        if (result != null) 
          f.ParsingResult = result; 
        throw f; 
      } 
      return result; 
    }
    
    private static string[] EMPTY_STRINGS = new string[0];
    protected enum ParsingContext : short
    {
      UNDEFINED = 0,
    }
    /// <summary>
    /// Attribute that stores a ParsingContext value given at construction and exposes it read-only.
    /// </summary>
    protected class ParsingContextAttribute : Attribute
    {
      VBParserGenerated.ParsingContext myParsingContext;
      public ParsingContextAttribute(VBParserGenerated.ParsingContext context)
      {
        myParsingContext = context;
      }
        
      public VBParserGenerated.ParsingContext ParsingContext
      {
        get { return myParsingContext; }
      }
    }
  }
}
