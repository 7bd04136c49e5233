/*
 * Locates the call-like construct whose brackets surround a token and turns it into candidates for
 * parameter info. CreateInvocationContext climbs the tree through method and delegate invocations,
 * element accesses, object creations, constructor initializers and attributes. It keeps the
 * innermost one whose bracket range contains the token and stores its arguments, its bounds after
 * the opening bracket, and either a reference to resolve or a delegate type. GetInvocables turns
 * that into invocable candidates, and GetFilteredOut and GetFilteredInvocables split them by
 * whether the arguments typed so far fit their parameter types.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  internal class InvocationContext
  {
    /// <summary>
    /// Text from just after the opening bracket up to the closing bracket, or up to the construct's
    /// end when the closing bracket is missing.
    /// </summary>
    private TextRange myRange;
    private IArgument[] myArguments;
    private IDelegate myDelegate;
    private bool myHasLeftBrace;
    private bool myHasRightBrace;

    public IReference Reference { get { return myReference;} }

    public bool HasLeftBrace { get { return myHasLeftBrace; }}

    public bool HasRightBrace { get { return myHasRightBrace;} }

    private IReference myReference = null;

    /// <summary>
    /// Exactly one of reference and delegate ends up set, depending on which constructor
    /// CreateInvocationContext calls.
    /// </summary>
    private InvocationContext(TextRange range, IArgument[] arguments, IReference reference, bool hasLeftBrace, bool hasRightBrace)
    {
      myRange = range;
      myArguments = arguments;
      myReference = reference;
      myHasLeftBrace = hasLeftBrace;
      myHasRightBrace = hasRightBrace;
    }

    private InvocationContext(TextRange range, IArgument[] arguments, IDelegate aDelegate, bool hasLeftBrace, bool hasRightBrace)
    {
      myRange = range;
      myArguments = arguments;
      myDelegate = aDelegate;
      myHasLeftBrace = hasLeftBrace;
      myHasRightBrace = hasRightBrace;
    }

    public TextRange BoundsRange
    {
      get
      {
        return myRange;
      }
    }

    public IArgument[] Arguments
    {
      get
      {
        return myArguments;
      }
    }

    public static InvocationContext CreateInvocationContext(ITreeNode at)
    {
      return CreateInvocationContext(at, -1);
    }

    /// <summary>
    /// When leftParOffset is not -1, a construct's brackets are taken only if its opening bracket
    /// starts at that offset; other constructs are passed over on the way up.
    /// </summary>
    public static InvocationContext CreateInvocationContext(ITreeNode at, int leftParOffset)
    {
      if (at == null)
        return null;

      IReference reference = null;
      IDelegate aDelegate = null;
      ITokenNode lbrace = null;
      ITokenNode rbrace = null;
      IArgument[] arguments = null;

      int end;
      ITreeNode node = at;
      // The search starts from the first non-whitespace token before at's start; if that token is
      // an opening bracket, parenthesis or brace, the walk up the tree begins at it instead of at.
      ITokenNode token = at.FindTokenBefore(at.GetStartOffset());
      while (token != null && (token.GetTokenType() == CSharpTokenType.WHITE_SPACE))
      {
        token = token.GetPrevToken();
      }
      if (token.GetTokenType() == CSharpTokenType.LBRACKET ||
        token.GetTokenType() == CSharpTokenType.LPARENTH || token.GetTokenType() == CSharpTokenType.LBRACE)
      {
        node = token;
      }
      while (node != null)
      {
        if (node is IInvocationExpressionNode)
        {
          IInvocationExpression invocationExpression = (IInvocationExpression) node.ToElement();
          arguments = invocationExpression.Arguments;
          // When the invoked expression has a delegate type, the delegate itself is the candidate;
          // otherwise the invoked reference expression, such as a method name, is resolved later.
          IDeclaredType type = invocationExpression.InvokedExpression.Type() as IDeclaredType;
          aDelegate = type == null ? null : type.GetTypeElement()  as IDelegate;
          if (aDelegate == null)
          {
            IReferenceExpression expr = (invocationExpression.InvokedExpression as IReferenceExpression);
            reference = expr == null ? null : expr.Reference;
          }

          IInvocationExpressionNode invocationNode = (IInvocationExpressionNode) node;
          if (leftParOffset == -1 || invocationNode.LPar.GetRange().StartOffset == leftParOffset)
          {
            lbrace = invocationNode.LPar;
            rbrace = invocationNode.RPar;
          }
        }
        else if (node is IElementAccessExpressionNode)
        {
          IElementAccessExpression elementAccessExpression = (IElementAccessExpression) node.ToElement();
          arguments = elementAccessExpression.Arguments;
          reference = elementAccessExpression.Reference;
          Logger.Assert(reference != null);

          IElementAccessExpressionNode accessNode = (IElementAccessExpressionNode) node;
          if (leftParOffset == -1 || accessNode.LBracket.GetRange().StartOffset == leftParOffset)
          {
            lbrace = accessNode.LBracket;
            rbrace = accessNode.RBracket;
          }
        }
        else if (node is IObjectCreationExpressionNode)
        {
          IObjectCreationExpression creation = (IObjectCreationExpression) node.ToElement();
          reference = creation.ConstructorReference;
          if (reference != null)
          {
            arguments = creation.Arguments;
            IObjectCreationExpressionNode creationExpressionNode = (IObjectCreationExpressionNode) node;
            if (creationExpressionNode.ArgumentList != null)
            {
              // Brackets are taken only when the token lies outside the created type's text, so a
              // token inside the type name of a new expression gives no constructor info.
              if (!creationExpressionNode.CreatedType.GetRange().Contains(token.GetRange()))
              {
                if (leftParOffset == -1 || creationExpressionNode.LPar.GetRange().StartOffset == leftParOffset)
                {
                  lbrace = creationExpressionNode.LPar;
                  rbrace = creationExpressionNode.RPar;
                }
              }
            }
          }
        }
        else if (node is IConstructorInitializerNode)
        {
          IConstructorInitializer initializer = (IConstructorInitializer) node.ToElement();
          arguments = initializer.Arguments;
          reference = initializer.Reference;
          Logger.Assert(reference != null);
          IConstructorInitializerNode initializerNode = (IConstructorInitializerNode) node;
          ITokenNode lPar = initializerNode.LPar;
          if (leftParOffset == -1 || (lPar != null && lPar.GetRange().StartOffset == leftParOffset))
          {
            lbrace = initializerNode.LPar;
            rbrace = initializerNode.RPar;
          }
        }
        else if (node is IAttributeNode)
        {
          IAttribute attribute = (IAttribute) node.ToElement();
          arguments = attribute.Arguments;
          reference = attribute.Reference;
          Logger.Assert(reference != null);
          IAttributeNode attributeNode = (IAttributeNode) node;
          ITokenNode lPar = attributeNode.LPar;
          if (leftParOffset == -1 || (lPar != null && lPar.GetRange().StartOffset == leftParOffset))
          {
            lbrace = attributeNode.LPar;
            rbrace = attributeNode.RPar;
          }
        }

        // The walk stops at the first construct whose range from opening bracket to closing
        // bracket, or to its end when unclosed, contains the token; otherwise it moves to the
        // parent.
        if (lbrace != null)
        {
          end = rbrace == null ? node.GetRange().EndOffset : rbrace.GetNavigationOffset();
          TextRange boundsRange = new TextRange(lbrace.GetNavigationOffset(), end);
          if (token.GetRange().ContainedIn(boundsRange))
            break;
        }

        node = node.Parent;
      }

      if (node == null)
        return null;
      

      // A construct with nothing to resolve, or one reached without matching brackets, yields
      // null.
      if ((reference == null && aDelegate == null) || lbrace == null)
        return null;

      end = rbrace == null ? node.GetRange().EndOffset : rbrace.GetNavigationOffset();
      TextRange range = new TextRange(lbrace.GetNavigationOffset(), end);
      if (!token.GetRange().ContainedIn(range))
        return null;      
      
      // The opening bracket itself is excluded. Example: '(' at 10 and ')' at 15 give a checked
      // range from 10 to 15 and bounds from 11 to 15.
      range = new TextRange(range.StartOffset + 1, range.EndOffset);
      // lbrace is non-null here, so HasLeftBrace is true; HasRightBrace is false while the closing
      // bracket is still untyped.
      if (reference == null)
        return new InvocationContext(range, arguments, aDelegate, lbrace != null, rbrace != null);
      else
        return new InvocationContext(range, arguments, reference, lbrace != null, rbrace != null);
    }

    /// <summary>
    /// Returns every candidate from GetInvocables except those GetFilteredOut rejects for the given
    /// parameter index, in the original order.
    /// </summary>
    public IInvocable[] GetFilteredInvocables(int parameter)
    {
      IInvocable[] allInvocables = GetInvocables();      
      IInvocable[] except = GetFilteredOut(allInvocables, parameter);
      ArrayList result = new ArrayList(allInvocables);
      foreach(IInvocable invocable in except)
      {        
        result.Remove(invocable);
      }
      return (IInvocable[])result.ToArray(typeof(IInvocable));
    }

    /// <summary>
    /// Collects the candidates that cannot take the call, where parameter is the index of the
    /// argument being typed. Only the arguments before that index are checked. Example: at index 1
    /// after a string argument, Foo(int) is rejected for having just one parameter, while
    /// Foo(string, int) is kept because the string fits parameter 0.
    /// </summary>
    public IInvocable[] GetFilteredOut(IInvocable[] invocables, int parameter)
    {
      ArrayList invocableList = new ArrayList();      
      for(int i = 0; i < invocables.Length; ++i)
      {
        IInvocable invocable = invocables[i];
        Logger.Assert(invocable != null);        
        // A candidate with no parameter list is never rejected.
        if (invocable.Parameters != null)        
        {
          // A trailing parameter array lets any number of arguments fit, so the count check below
          // does not reject such a candidate.
          bool isParameters = invocable.Parameters.Length > 0 && invocable.Parameters[invocable.Parameters.Length - 1].IsParameterArray;
          // At index 0 the count check never rejects, so a parameterless overload still shows
          // while the first argument is typed.
          if (invocable.Parameters.Length <= parameter && !isParameters && parameter > 0)
          {
            invocableList.Add(invocable);
            continue;
          }
          
          for (int j = 0; j < parameter; ++j)
          {
            if (j >= invocable.Parameters.Length && !isParameters)
            {
              break;
            }

            IType parameterType;
            // Arguments at or past the parameter array's position are checked against its element
            // type.
            if (isParameters && j >= invocable.Parameters.Length - 1)
            {
              parameterType = ((IArrayType) invocable.Parameters[invocable.Parameters.Length - 1].Type).ElementType;
            }
            else
            {
              parameterType = invocable.Parameters[j].Type;
            }
            IArgument argument = myArguments[j];
            // Arguments of UNKNOWN kind are skipped; any other argument with no value, or with a
            // value not assignable to the parameter type, rejects the candidate.
            if (argument.Kind != ParameterKind.UNKNOWN)
            {
              if (argument.Value == null || !argument.Value.IsAssignableTo(parameterType))
              {
                invocableList.Add(invocable);
                break;
              }
            }
          }          
        }
      }      
      return (IInvocable[])invocableList.ToArray(typeof(IInvocable));
    }

    /// <summary>
    /// An element access on an array type resolves to the single predefined array indexer. Other
    /// references are resolved through their symbol table, which is filtered when an access context
    /// exists, and each symbol with the reference's name that maps to an invocable is returned.
    /// </summary>
    public IInvocable[] GetInvocables()
    {
      if (myReference != null)
      {        
        IElementAccessExpression expr = myReference.GetElement() as IElementAccessExpression;
        if (expr != null)
        {
          IType operandType = expr.Operand.Type();
          if (operandType is IArrayType)
          {
            IIndexer indexer = expr.GetManager().Predefined.Indexer((IArrayType)operandType, Arguments);
            return new IInvocable[] { indexer};
          }
        }        
        ISymbolTable symbolTable = myReference.GetReferenceSymbolTable(true);        
        if (symbolTable == null)
        {
          // No symbol table gives an empty candidate list rather than null.
          return new IInvocable[0];
        }
        IAccessContext context = myReference.GetAccessContext();
        if (context != null)
        {
          symbolTable = symbolTable.Filter(SameElementsFilter.INSTANCE);
          symbolTable = symbolTable.Filter(new AccessRightsFilter(context));
          symbolTable = symbolTable.Filter(new StaticFilter(context));
          symbolTable = symbolTable.Filter(OverriddenFilter.INSTANCE);

          symbolTable = symbolTable.Filter(new ParameterInfoFilter(myReference.GetElement()));
        }
        ArrayList invocables = new ArrayList();

        ISymbolInfo[] symbols = symbolTable.GetAllSymbolInfos(myReference.GetName());

        foreach (ISymbolInfo symbol in symbols)
        {
          IInvocable invocable = MiscUtil.GetInvocable(symbol.GetDeclaredElement());
          if (invocable != null)
          {
            invocables.Add(invocable);
          }
        }
        return (IInvocable[])invocables.ToArray(typeof(IInvocable));
      }
      else if (myDelegate != null)
      {
        // A delegate invocation has the delegate as its only candidate.
        return new IInvocable[] { myDelegate };
      }
      Logger.Assert(false, "Invalid InvocationContext");
      return new IInvocable[0];
    }
  }
}
