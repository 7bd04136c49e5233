/*
 * Parses Do…Loop, ElseIf and Else branches, the #ElseIf, #Else, #End If, #End Region and #End
 * ExternalSource directives, accessor end keywords and the End statement into syntax tree nodes.
 * Each node-building method creates a composite element, appends matched tokens and sub-results in
 * source order, then checks the current token against a fixed set of allowed followers and throws
 * FollowsFailure when it is not one of them. Any SyntaxError is caught: the partial node from the
 * exception is attached, the composite is stored back on the exception, and a paired handleErrorIn
 * method skips tokens into an error node until a resynchronizing token. Directive methods receive
 * the already-consumed '#' (and End keyword) from their caller and must still place them in the
 * node when parsing fails. parseEndAccessor and parseEndStatement pass errors up instead of
 * recovering.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Parsing;


namespace JetBrains.MelbeTra.VB.Psi.Gen
{
  internal abstract partial class VBParserGenerated
  {
    /// <summary>
    /// Returns a DO_LOOP_STATEMENT node holding Do, an optional While/Until condition, the body,
    /// Loop and a second optional condition. Parse errors do not escape while the composite exists;
    /// they become an error child of the returned node.
    /// </summary>
    public virtual TreeElement parseDoLoopStatement()
    {
      TokenNodeType curTokenType;
      CompositeElement result = null;
      TreeElement curNode = null;
        
      try
    {
        // The composite is created first so that the catch below has a node to attach partial
        // results to; result stays null only if this creation itself fails, and then the error is
        // rethrown.
        result = TreeElementFactory.CreateCompositeElement(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.DO_LOOP_STATEMENT);
        
        curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.DO_KEYWORD);
        result.AppendNewChild(curNode);
        curTokenType = myLexer.TokenType;
        // A While or Until condition is accepted right after Do; the same test runs again after
        // Loop, so the condition can sit at either end of the loop.
        if (ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.UNTIL_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.WHILE_KEYWORD))
          {
            curNode = parseWhileUntilCondition();
            result.AppendNewChild(curNode);
          }
        // The loop body's statements are appended straight into the Do node rather than into a
        // separate child.
        parseInnerBlock(result);

        curTokenType = myLexer.TokenType;
        // Line terminators left after the body are appended here so that the next token checked is
        // Loop; without this, Loop would be compared against a line break.
        if (ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR))
          {
            parseLineTerminators(result);
          }
        curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LOOP_KEYWORD);
        result.AppendNewChild(curNode);
        curTokenType = myLexer.TokenType;
        if (ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.UNTIL_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.WHILE_KEYWORD))
          {
            curNode = parseWhileUntilCondition();
            result.AppendNewChild(curNode);
          }
        // The token after the loop must be end of input (null), a colon, Else or a line break. For
        // example, "Loop Until x = 1 : y = 2" stops at the colon and passes, while "Loop Foo"
        // reaches Foo and throws FollowsFailure.
        curTokenType = myLexer.TokenType;

        if (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.COLON) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSE_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR)))
          {
            throw new JetBrains.MelbeTra.Parsing.FollowsFailure(ErrorMessages.GetErrorMessage30());
          }
    }
      catch(SyntaxError e)
      {
        
      // A nested parser may have left its own partial node on the exception; attaching it keeps
      // the tokens it consumed inside this statement's subtree.
      if (e.ParsingResult != null && result != null)
        {
          result.AppendNewChild(e.ParsingResult);
        }
      if (result != null)
        {
          // The exception now carries the enclosing node, so any outer code that inspects
          // ParsingResult sees the Do statement as the partial result.
          e.ParsingResult = (TreeElement)result;
        }
      if (result != null)
        {
          handleErrorInDoLoopStatement(result, e);
        }
      else
        {
          throw e;
        }
      }
      return result;
    }
    /// <summary>
    /// Recovers from a failure inside a Do statement by appending an error node that carries the
    /// exception message and moving tokens into it. Skipping stops at end of input, a colon, Else,
    /// a line break, or any token that IsInFollow reports, which matches the follow set checked in
    /// parseDoLoopStatement. With "Loop Foo Bar" followed by a line break, Foo and Bar end up
    /// inside the error node and parsing resumes at the line break.
    /// </summary>
    protected virtual CompositeElement handleErrorInDoLoopStatement(CompositeElement result, SyntaxError error)
    {
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      TokenNodeType curTokenType = myLexer.TokenType;
      while (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.COLON) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSE_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR) || this.IsInFollow(curTokenType)))
      {
        skip(errorNode);
        curTokenType = myLexer.TokenType;
      }

      return result;
    }
        

    /// <summary>
    /// Builds an ELSE_IF_PREPROCESSOR_DIRECTIVE from a '#' token that the caller has already
    /// consumed, followed by ElseIf, a condition expression and an optional Then. The directive
    /// must end the line, so only end of input or a line terminator may follow it.
    /// </summary>
    public virtual TreeElement parseElseIfPreprocessorDirective(TreeElement sharp)
    {
      TokenNodeType curTokenType;
      CompositeElement result = null;
      TreeElement curNode = null;
        
      try
    {
        result = TreeElementFactory.CreateCompositeElement(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ELSE_IF_PREPROCESSOR_DIRECTIVE);
        
        // sharp is supplied by the caller rather than matched here, so it is appended first to
        // keep the children in source order.
        curNode = sharp;
        result.AppendNewChild(curNode);
        curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSEIF_KEYWORD);
        result.AppendNewChild(curNode);
        curNode = parseExpression();
        result.AppendNewChild(curNode);
        curTokenType = myLexer.TokenType;
        if (ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.THEN_KEYWORD))
          {
            curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.THEN_KEYWORD);
            result.AppendNewChild(curNode);
          }
        curTokenType = myLexer.TokenType;

        if (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR)))
          {
            throw new JetBrains.MelbeTra.Parsing.FollowsFailure(ErrorMessages.GetErrorMessage31());
          }
    }
      catch(SyntaxError e)
      {
        
      // A '#' that still has no parent has not been attached anywhere yet, so it is placed into
      // the directive node here; otherwise the already-consumed token would be left out of the
      // tree. The check on Parent stops a '#' that the try block already appended from being
      // appended a second time.
      if (sharp != null && sharp.Parent == null && sharp != null)
        {
          result.AppendNewChild(sharp);
        }
      if (e.ParsingResult != null && result != null)
        {
          result.AppendNewChild(e.ParsingResult);
        }
      if (result != null)
        {
          e.ParsingResult = (TreeElement)result;
        }
      if (result != null)
        {
          handleErrorInElseIfPreprocessorDirective(result, e);
        }
      else
        {
          throw e;
        }
      }
      return result;
    }
    /// <summary>
    /// Recovery for #ElseIf: everything up to the end of the line, end of input, or a token that
    /// IsInFollow accepts is moved into an error node inside the directive.
    /// </summary>
    protected virtual CompositeElement handleErrorInElseIfPreprocessorDirective(CompositeElement result, SyntaxError error)
    {
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      TokenNodeType curTokenType = myLexer.TokenType;
      while (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR) || this.IsInFollow(curTokenType)))
      {
        skip(errorNode);
        curTokenType = myLexer.TokenType;
      }

      return result;
    }
        

    /// <summary>
    /// Builds an ELSE_IF_STATEMENT: ElseIf, the condition, an optional Then and the branch body. It
    /// must be followed by another ElseIf, Else, End If, a line break or end of input, which are
    /// the tokens that can continue or close the surrounding If.
    /// </summary>
    public virtual TreeElement parseElseIfStatement()
    {
      TokenNodeType curTokenType;
      CompositeElement result = null;
      TreeElement curNode = null;
        
      try
    {
        result = TreeElementFactory.CreateCompositeElement(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ELSE_IF_STATEMENT);
        
        curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSEIF_KEYWORD);
        result.AppendNewChild(curNode);
        curNode = parseExpression();
        result.AppendNewChild(curNode);
        curTokenType = myLexer.TokenType;
        if (ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.THEN_KEYWORD))
          {
            curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.THEN_KEYWORD);
            result.AppendNewChild(curNode);
          }
        // The branch body goes directly into the ElseIf node, so the statements nest under the
        // branch that owns them.
        parseInnerBlock(result);

        curTokenType = myLexer.TokenType;

        if (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSEIF_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSE_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_IF) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR)))
          {
            throw new JetBrains.MelbeTra.Parsing.FollowsFailure(ErrorMessages.GetErrorMessage32());
          }
    }
      catch(SyntaxError e)
      {
        
      if (e.ParsingResult != null && result != null)
        {
          result.AppendNewChild(e.ParsingResult);
        }
      if (result != null)
        {
          e.ParsingResult = (TreeElement)result;
        }
      if (result != null)
        {
          handleErrorInElseIfStatement(result, e);
        }
      else
        {
          throw e;
        }
      }
      return result;
    }
    /// <summary>
    /// Skips unparseable tokens into an error node until it reaches a token that can start the next
    /// If branch or close the If (ElseIf, Else, End If), a line break, end of input, or a token
    /// IsInFollow accepts. This lets the rest of the If block parse normally after a broken ElseIf
    /// line.
    /// </summary>
    protected virtual CompositeElement handleErrorInElseIfStatement(CompositeElement result, SyntaxError error)
    {
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      TokenNodeType curTokenType = myLexer.TokenType;
      while (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSEIF_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSE_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_IF) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR) || this.IsInFollow(curTokenType)))
      {
        skip(errorNode);
        curTokenType = myLexer.TokenType;
      }

      return result;
    }
        

    /// <summary>
    /// Builds an ELSE_PREPROCESSOR_DIRECTIVE from the caller's '#' token and an Else keyword.
    /// Nothing but a line terminator or end of input may follow on the same line.
    /// </summary>
    public virtual TreeElement parseElsePreprocessorDirective(TreeElement sharp)
    {
      TokenNodeType curTokenType;
      CompositeElement result = null;
      TreeElement curNode = null;
        
      try
    {
        result = TreeElementFactory.CreateCompositeElement(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ELSE_PREPROCESSOR_DIRECTIVE);
        
        curNode = sharp;
        result.AppendNewChild(curNode);
        curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSE_KEYWORD);
        result.AppendNewChild(curNode);
        curTokenType = myLexer.TokenType;

        if (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR)))
          {
            throw new JetBrains.MelbeTra.Parsing.FollowsFailure(ErrorMessages.GetErrorMessage33());
          }
    }
      catch(SyntaxError e)
      {
        
      // Attaches the caller's '#' when parsing failed before the token received a parent, so the
      // token stays part of this directive node.
      if (sharp != null && sharp.Parent == null && sharp != null)
        {
          result.AppendNewChild(sharp);
        }
      if (e.ParsingResult != null && result != null)
        {
          result.AppendNewChild(e.ParsingResult);
        }
      if (result != null)
        {
          e.ParsingResult = (TreeElement)result;
        }
      if (result != null)
        {
          handleErrorInElsePreprocessorDirective(result, e);
        }
      else
        {
          throw e;
        }
      }
      return result;
    }
    /// <summary>
    /// Recovery for #Else moves the remaining tokens of the line into an error node, stopping at a
    /// line terminator, end of input, or a token IsInFollow accepts.
    /// </summary>
    protected virtual CompositeElement handleErrorInElsePreprocessorDirective(CompositeElement result, SyntaxError error)
    {
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      TokenNodeType curTokenType = myLexer.TokenType;
      while (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR) || this.IsInFollow(curTokenType)))
      {
        skip(errorNode);
        curTokenType = myLexer.TokenType;
      }

      return result;
    }
        

    /// <summary>
    /// Builds an ELSE_STATEMENT from Else and the following body. It uses the same follow set as
    /// ElseIf, so an Else branch followed by another ElseIf or Else is still closed here, and the
    /// error is left to outer code.
    /// </summary>
    public virtual TreeElement parseElseStatement()
    {
      TokenNodeType curTokenType;
      CompositeElement result = null;
      TreeElement curNode = null;
        
      try
    {
        result = TreeElementFactory.CreateCompositeElement(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ELSE_STATEMENT);
        
        curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSE_KEYWORD);
        result.AppendNewChild(curNode);
        parseInnerBlock(result);

        curTokenType = myLexer.TokenType;

        if (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSEIF_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSE_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_IF) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR)))
          {
            throw new JetBrains.MelbeTra.Parsing.FollowsFailure(ErrorMessages.GetErrorMessage34());
          }
    }
      catch(SyntaxError e)
      {
        
      if (e.ParsingResult != null && result != null)
        {
          result.AppendNewChild(e.ParsingResult);
        }
      if (result != null)
        {
          e.ParsingResult = (TreeElement)result;
        }
      if (result != null)
        {
          handleErrorInElseStatement(result, e);
        }
      else
        {
          throw e;
        }
      }
      return result;
    }
    /// <summary>
    /// Resynchronizes a broken Else branch at the next ElseIf, Else, End If, line break, end of
    /// input or a token IsInFollow accepts, collecting the skipped tokens in an error node.
    /// </summary>
    protected virtual CompositeElement handleErrorInElseStatement(CompositeElement result, SyntaxError error)
    {
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      TokenNodeType curTokenType = myLexer.TokenType;
      while (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSEIF_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.ELSE_KEYWORD) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_IF) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR) || this.IsInFollow(curTokenType)))
      {
        skip(errorNode);
        curTokenType = myLexer.TokenType;
      }

      return result;
    }
        

    /// <summary>
    /// Appends exactly one accessor-closing token (End Get, End Set, End AddHandler, End
    /// RemoveHandler or End RaiseEvent) to a node owned by the caller instead of building its own
    /// node. The current token chooses the branch.
    /// </summary>
    public virtual void parseEndAccessor(CompositeElement result)
    {
      TokenNodeType curTokenType;
      TreeElement curNode = null;
        
      try
    {
        curTokenType = myLexer.TokenType;
        if (ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_GET))
          {
            curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_GET);
            result.AppendNewChild(curNode);
          }
        else if (ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_SET))
          {
            curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_SET);
            result.AppendNewChild(curNode);
          }
        else if (ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_ADDHANDLER))
          {
            curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_ADDHANDLER);
            result.AppendNewChild(curNode);
          }
        else if (ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_REMOVEHANDLER))
          {
            curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_REMOVEHANDLER);
            result.AppendNewChild(curNode);
          }
        else if (ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_RAISEEVENT))
          {
            curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_RAISEEVENT);
            result.AppendNewChild(curNode);
          }
        else
          {
            // When the current token is none of the five accepted forms, UnexpectedToken is
            // thrown. With no composite of its own to recover into, the catch only rethrows, and
            // the caller's error handling decides what happens next.
            throw new UnexpectedToken(ErrorMessages.GetErrorMessage35());
          }
    }
      catch(SyntaxError e)
      {
        throw e;
      }
    }
        

    /// <summary>
    /// Builds an END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE from a '#' and an End keyword that the
    /// caller has already consumed, followed by the token matched by
    /// matchexternalSourcePPDirective. Only a line terminator or end of input may follow.
    /// </summary>
    public virtual TreeElement parseEndExternalSourcePreprocessorDirective(TreeElement sharp, TreeElement endKeyword)
    {
      TokenNodeType curTokenType;
      CompositeElement result = null;
      TreeElement curNode = null;
        
      try
    {
        result = TreeElementFactory.CreateCompositeElement(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.END_EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE);
        
        // Both caller-supplied tokens are appended before the directive keyword is matched, so the
        // children keep the '#', End, keyword order of the source.
        curNode = sharp;
        result.AppendNewChild(curNode);
        curNode = endKeyword;
        result.AppendNewChild(curNode);
        curNode = matchexternalSourcePPDirective();
        result.AppendNewChild(curNode);
        curTokenType = myLexer.TokenType;

        if (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR)))
          {
            throw new JetBrains.MelbeTra.Parsing.FollowsFailure(ErrorMessages.GetErrorMessage36());
          }
    }
      catch(SyntaxError e)
      {
        
      // Both caller tokens are attached only when '#' is still parentless; endKeyword is tested on
      // its own, so a null End keyword is skipped while '#' is still placed.
      if (sharp != null && sharp.Parent == null)
        {
          if (sharp != null)
            {
              result.AppendNewChild(sharp);
            }
          if (endKeyword != null)
            {
              result.AppendNewChild(endKeyword);
            }
        }
      if (e.ParsingResult != null && result != null)
        {
          result.AppendNewChild(e.ParsingResult);
        }
      if (result != null)
        {
          e.ParsingResult = (TreeElement)result;
        }
      if (result != null)
        {
          handleErrorInEndExternalSourcePreprocessorDirective(result, e);
        }
      else
        {
          throw e;
        }
      }
      return result;
    }
    /// <summary>
    /// Recovery for #End ExternalSource: tokens up to the end of the line, end of input, or a token
    /// IsInFollow accepts are moved into an error node appended to the directive.
    /// </summary>
    protected virtual CompositeElement handleErrorInEndExternalSourcePreprocessorDirective(CompositeElement result, SyntaxError error)
    {
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      TokenNodeType curTokenType = myLexer.TokenType;
      while (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR) || this.IsInFollow(curTokenType)))
      {
        skip(errorNode);
        curTokenType = myLexer.TokenType;
      }

      return result;
    }
        

    /// <summary>
    /// Builds an END_IF_PREPROCESSOR_DIRECTIVE from the caller's '#' and an End If token matched
    /// here. The rest of the line must be empty.
    /// </summary>
    public virtual TreeElement parseEndIfPreprocessorDirective(TreeElement sharp)
    {
      TokenNodeType curTokenType;
      CompositeElement result = null;
      TreeElement curNode = null;
        
      try
    {
        result = TreeElementFactory.CreateCompositeElement(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.END_IF_PREPROCESSOR_DIRECTIVE);
        
        curNode = sharp;
        result.AppendNewChild(curNode);
        curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_IF);
        result.AppendNewChild(curNode);
        curTokenType = myLexer.TokenType;

        if (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR)))
          {
            throw new JetBrains.MelbeTra.Parsing.FollowsFailure(ErrorMessages.GetErrorMessage37());
          }
    }
      catch(SyntaxError e)
      {
        
      // Places the caller's '#' into the node when failure came before it was attached, so no
      // consumed token is lost from the tree.
      if (sharp != null && sharp.Parent == null && sharp != null)
        {
          result.AppendNewChild(sharp);
        }
      if (e.ParsingResult != null && result != null)
        {
          result.AppendNewChild(e.ParsingResult);
        }
      if (result != null)
        {
          e.ParsingResult = (TreeElement)result;
        }
      if (result != null)
        {
          handleErrorInEndIfPreprocessorDirective(result, e);
        }
      else
        {
          throw e;
        }
      }
      return result;
    }
    /// <summary>
    /// Recovery for #End If gathers the rest of the line into an error node, stopping at a line
    /// terminator, end of input, or a token IsInFollow accepts.
    /// </summary>
    protected virtual CompositeElement handleErrorInEndIfPreprocessorDirective(CompositeElement result, SyntaxError error)
    {
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      TokenNodeType curTokenType = myLexer.TokenType;
      while (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR) || this.IsInFollow(curTokenType)))
      {
        skip(errorNode);
        curTokenType = myLexer.TokenType;
      }

      return result;
    }
        

    /// <summary>
    /// Builds an END_REGION_PREPROCESSOR_DIRECTIVE from the caller's '#' and End tokens plus the
    /// token matched by matchregionPPDirective. It has the same shape as the #End ExternalSource
    /// method and also requires the line to end afterwards.
    /// </summary>
    public virtual TreeElement parseEndRegionPreprocessorDirective(TreeElement sharp, TreeElement endKeyword)
    {
      TokenNodeType curTokenType;
      CompositeElement result = null;
      TreeElement curNode = null;
        
      try
    {
        result = TreeElementFactory.CreateCompositeElement(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.END_REGION_PREPROCESSOR_DIRECTIVE);
        
        curNode = sharp;
        result.AppendNewChild(curNode);
        curNode = endKeyword;
        result.AppendNewChild(curNode);
        curNode = matchregionPPDirective();
        result.AppendNewChild(curNode);
        curTokenType = myLexer.TokenType;

        if (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR)))
          {
            throw new JetBrains.MelbeTra.Parsing.FollowsFailure(ErrorMessages.GetErrorMessage38());
          }
    }
      catch(SyntaxError e)
      {
        
      // When '#' was never attached, both it and a non-null End keyword are appended here, in that
      // order, before any partial child from the exception.
      if (sharp != null && sharp.Parent == null)
        {
          if (sharp != null)
            {
              result.AppendNewChild(sharp);
            }
          if (endKeyword != null)
            {
              result.AppendNewChild(endKeyword);
            }
        }
      if (e.ParsingResult != null && result != null)
        {
          result.AppendNewChild(e.ParsingResult);
        }
      if (result != null)
        {
          e.ParsingResult = (TreeElement)result;
        }
      if (result != null)
        {
          handleErrorInEndRegionPreprocessorDirective(result, e);
        }
      else
        {
          throw e;
        }
      }
      return result;
    }
    /// <summary>
    /// Recovery for #End Region moves stray tokens into an error node until a line terminator, end
    /// of input, or a token IsInFollow accepts.
    /// </summary>
    protected virtual CompositeElement handleErrorInEndRegionPreprocessorDirective(CompositeElement result, SyntaxError error)
    {
      CompositeElement errorNode = TreeElementFactory.CreateErrorElement(error.Message);
      result.AppendNewChild(errorNode);
      TokenNodeType curTokenType = myLexer.TokenType;
      while (!(ReferenceEquals((curTokenType), null) || ReferenceEquals((curTokenType), JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.LINE_TERMINATOR) || this.IsInFollow(curTokenType)))
      {
        skip(errorNode);
        curTokenType = myLexer.TokenType;
      }

      return result;
    }
        

    /// <summary>
    /// Builds an END_STATEMENT that holds a single End keyword and has no follow-set check. Unlike
    /// the other node builders it does not recover: on failure the partial node is stored on the
    /// exception, which is then rethrown.
    /// </summary>
    public virtual TreeElement parseEndStatement()
    {
      CompositeElement result = null;
      TreeElement curNode = null;
        
      try
    {
        result = TreeElementFactory.CreateCompositeElement(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.END_STATEMENT);
        
        curNode = match(JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.END_KEYWORD);
        result.AppendNewChild(curNode);
    }
      catch(SyntaxError e)
      {
        
      if (e.ParsingResult != null && result != null)
        {
          result.AppendNewChild(e.ParsingResult);
        }
      if (result != null)
        {
          e.ParsingResult = (TreeElement)result;
        }
      // The node is returned only through e.ParsingResult here; code that catches this exception
      // gets the partial END_STATEMENT from there, because the method returns nothing on this
      // path.
      throw e;
      }
      return result;
    }
  }
}
