/*
 * Fills an empty argument list of a call with stub arguments for every parameter of the resolved
 * invocable. Value parameters get a default value expression. Out and ref parameters get fresh
 * local variable names, and the locals are declared before the statement that contains the call.
 * Those declarations are grouped by parameter type into one statement each, with ref variables
 * initialised to a default value. The fix is offered only for argument number 0, a call whose
 * invoked reference resolves to an invocable and lies inside a statement.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class GenerateArgumentStubsFix : FixBase
  {
    #region Cached data and life cycle
    private IReference myInvocableReference;
    private int myArgumentNumber;

    public GenerateArgumentStubsFix(IReference invocableReference, int argumentNumber)
    {
      myInvocableReference = invocableReference;
      myArgumentNumber = argumentNumber;
    }
    #endregion

    #region Why...
    public override string Text
    {
      get
      {
        if (IsValid == false)
        {
          return ERROR;
        }
        return Resources.ResourcesMessages.GetQFixGenerateArgumentStubs();
      }
    }
    #endregion

    #region IsApplicable

    protected override bool IsValid
    {
      get
      {
        return Valid(myInvocableReference);
      }
    }

    protected override bool IsAvailableEx()
    {
      if (myArgumentNumber != 0) 
      {
        return false;
      }

      IInvocable invocable = myInvocableReference.Resolve() as IInvocable;
      IInvocationExpression invocationExpression = 
        InvocationExpressionNavigator.GetByInvokedExpression(myInvocableReference.GetElement() as IExpression);
      
      if (invocable == null || invocationExpression == null) 
      {
        return false;
      }

      // A containing statement is required because the generated declarations are inserted before
      // it.
      return invocationExpression.GetContainingStatement() != null;
    }
    #endregion

    protected override void ExecuteEx(IEditor editor)
    {
      IInvocable invocable = myInvocableReference.Resolve() as IInvocable;
      IInvocationExpression invocationExpression = InvocationExpressionNavigator.GetByInvokedExpression(myInvocableReference.GetElement() as IExpression);

      // Maps each out/ref parameter type to the pattern and substitution list of its single
      // declaration statement.
      Hashtable generationParams = new Hashtable();
      IElementFactory factory = GetElementFactory(myInvocableReference.GetElement());

      myInvocableReference.GetReferenceSymbolTable(false);
      ISymbolTable symbolTable = myInvocableReference.GetReferenceSymbolTable(false);
      IExpression expression;
      // Names already chosen in this run, so two parameters with the same name get different
      // locals.
      HashSet names = new HashSet();

      foreach (IParameter parameter in invocable.Parameters)
      {
        ParameterKind kind = parameter.Kind;
        IType type = parameter.Type;
        if (kind == ParameterKind.VALUE) 
        {
          expression = DefaultValue(type, factory);
        }
        else if (kind == ParameterKind.OUTPUT || kind == ParameterKind.REFERENCE) 
        {
          CreateStatementParams p = (CreateStatementParams) generationParams[type];
          if (p == null)
          {
            p = new CreateStatementParams();
            // The pattern starts with the type slot $0, and Index moves to 1 so the first Add
            // writes $1; for (out int a, ref int b) the result is "$0  $1, $2= $3" with [int, a,
            // b, 0], producing one statement "int a, b = 0;".
            p.Pattern = "$0 ";
            p.Index ++;
            p.List.Add(type);
            generationParams[type] = p;
          }
          else 
          {
            p.Pattern += ",";
          }
          string varName = VarName(Escape(parameter.ShortName), symbolTable, names);
          p.Add(varName);
          if (kind == ParameterKind.REFERENCE)
          {
            p.Pattern += "=";
            p.Add(DefaultValue(type, factory));
          }
          expression = factory.CreateExpression(varName);
        } 
        else 
        {
          // Any parameter kind other than value, out or ref stops generation at that parameter.
          CodeInsightUtil.Assert(false);
          return;
        }

        // Each parameter, in declaration order, gets one argument of the same kind.
        invocationExpression.AddArgumentBefore(factory.CreateArgument(kind, expression), null);
      }

      IStatement anchor = invocationExpression.GetContainingStatement();
      // May move anchor so that it is a statement directly within the returned block.
      IBlock block = QuickFixUtil.GetContainingBlock(ref anchor);

      IDeclarationStatement[] statements = new IDeclarationStatement[generationParams.Count];
      {
        int index = 0;
        foreach (CreateStatementParams statementParams in generationParams.Values)
        {
          statements[index ++] = (IDeclarationStatement) factory.CreateStatement(statementParams.Pattern + ";", statementParams.List.ToArray());
        }
        // Sorting in descending order of the first declared name fixes the insertion order
        // regardless of the Hashtable's enumeration order.
        Array.Sort(statements, new ReverseStatementComparer());
        foreach (IDeclarationStatement statement in statements)
        {
          ((_IBlock) block).AddStatementBefore(statement, anchor);
        }
      }
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] { myInvocableReference.GetElement() };
    }

    #region Util
    /// <summary>
    /// Falls back to the literal null when the type has no default value expression.
    /// </summary>
    private IExpression DefaultValue(IType type, IElementFactory factory)
    {
      IExpression result = DefaultValueUtil.DefaultValue(type);
      if (result == null)
      {
        result = factory.CreateExpression("null");
      }
      return result;
    }

    /// <summary>
    /// Prepends underscores until the name clashes neither with the symbol table nor with names
    /// chosen earlier: with x taken, x becomes _x, then __x.
    /// </summary>
    private string VarName(string baseName, ISymbolTable table, HashSet names)
    {
      while (true)
      {
        bool conflict = false;
        foreach (string resultName in table.Names(baseName))
        {
          if (resultName.Equals(baseName))
          {
            conflict = true;
          }
        }
        foreach (string resultName in names)
        {
          if (resultName.Equals(baseName))
          {
            conflict = true;
          }
        }

        if (false == conflict)
        {
          names.Add(baseName);
          return baseName;
        }
        baseName = "_" + baseName;
      }
		}

    #endregion

    #region Helper classes
    /// <summary>
    /// Accumulates one declaration statement: Add appends the next numbered slot to the pattern and
    /// stores its value at the matching list position.
    /// </summary>
    private class CreateStatementParams
    {
      public void Add(object param)
      {
				Pattern = Pattern + " $" + Index;
				List.Add(param);
				Index ++;
			}

      public string Pattern = null;
      public ArrayList List = new ArrayList();
      public int Index = 0;
    }

    /// <summary>
    /// Orders declaration statements by the name of their first variable, in descending order.
    /// </summary>
    private class ReverseStatementComparer : IComparer
		{
      public int Compare(object x, object y)
			{
        IDeclarationStatement statementX = (IDeclarationStatement) x;
        IDeclarationStatement statementY = (IDeclarationStatement) y;
        return -string.Compare(statementX.VariableDeclarations[0].DeclaredName, statementY.VariableDeclarations[0].DeclaredName);
			}
		}
    #endregion
  }
}
