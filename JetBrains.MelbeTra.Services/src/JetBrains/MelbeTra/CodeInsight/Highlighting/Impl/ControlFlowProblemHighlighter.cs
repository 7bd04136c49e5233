/*
 * Runs control-flow analysis on one function declaration and turns the results into errors on the
 * owning error stage. InspectFunction first collects the function's local variables into a map and
 * builds the flow graph. It then runs a CodeGraphInspector over the graph and merges the
 * variable-state tables from the return and throw exits. From the merged table it finds variables
 * that are assigned but never read, or never used at all. It also reports uninitialized usages,
 * unreachable code, missing switch breaks and a missing return. The variable map lives in a field
 * so the two recursive state queries can index the tables; each InspectFunction call replaces it.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.ControlFlow.Error;

  internal class ControlFlowProblemHighlighter
  {
    private AbstractErrorStage myStage;
    /// <summary>
    /// Maps each VariableInfo to its integer slot in a LocalVariableState table. It is set by
    /// InspectFunction, so the MayBe queries work only after that call has filled it.
    /// </summary>
    private Hashtable          myLocalVariables;

    public ControlFlowProblemHighlighter(AbstractErrorStage stage)
    {
      myStage = stage;
    }

    /// <summary>
    /// Constructors qualify unless they take exactly (SerializationInfo, StreamingContext) and
    /// their type is a subtype of ISerializable. Accessors qualify only when their owning member is
    /// private. Methods qualify only when private, not an explicit interface implementation and not
    /// used as a delegate creation argument. Any other element gives false.
    /// </summary>
    private bool CheckFunctionParameters(IFunctionDeclaration functionDeclaration) // check if parameters maybe highlighted
    {
      IDeclaredElement declaredElement = functionDeclaration.DeclaredElement;
      if (declaredElement is IConstructor)
      {
        IParameter[] parameters = ((IConstructor)declaredElement).Parameters;
        // The parameter types are matched by presentable name only, not by resolved type.
        if (parameters.Length == 2 && parameters[0].Type.PresentableName == "SerializationInfo" && parameters[1].Type.PresentableName == "StreamingContext")
        {
          ITypeElement containingType = declaredElement.GetContainingType();
          if (containingType != null)
          {
            ITypeElement scope = Predefined.GetInstance(containingType.GetManager().Solution).Type.ISerializable.GetTypeElement();
            if (containingType.IsSubtypeOf(scope)) return false;
          }
        }
        return true;
      }
      if (declaredElement is IAccessor)
      {
        return ((IAccessor)declaredElement).ContainingMember.GetAccessRights() == AccessRights.PRIVATE;
      }
      else if (declaredElement is IMethod)
      {
        IMethod method = (IMethod) declaredElement;
        if (method.GetAccessRights() != AccessRights.PRIVATE) return false;
        if (method.QualifyingInterfaceType != null) return false;
        if (((AbstractHighlighter) myStage.Highlighter).Checker.IsUsedAsDelegateCreationParameter(method)) return false;

        return true;
      }
      return false;
    }

    public void InspectFunction(IFunctionDeclaration functionDeclaration)
    {
      IBlock body = functionDeclaration.Body;
      // A declaration without a body yields no errors at all.
      if (body == null) return;

      LocalVariablesCollector collector = new LocalVariablesCollector();
      myLocalVariables = collector.Collect(functionDeclaration);

      JetBrains.MelbeTra.Psi.ControlFlow.IGraph graph = JetBrains.MelbeTra.Psi.ControlFlow.ControlFlowUtil.BuildGraph(functionDeclaration);
      CodeGraphInspector codeGraphInspector = new CodeGraphInspector(myLocalVariables);
      codeGraphInspector.Inspect(graph);

      // Either exit table may be null.
      LocalVariableState[] returnTable = codeGraphInspector.GetTable(graph.ReturnExit);
      LocalVariableState[] throwTable = codeGraphInspector.GetTable(graph.ThrowExit);
      LocalVariableState[] table;
      if (returnTable == null)
      {
        table = throwTable;
      }
      else if (throwTable == null)
      {
        table = returnTable;
      }
      else
      {
        // When both exist, each slot is the bitwise OR of the two. For example, MAYBE_ASSIGNED at
        // the return exit and MAYBE_ACCESSED at the throw exit give both flags. The loop relies on
        // both tables indexing the same variable map.
        table = new LocalVariableState[returnTable.Length];
        for (int i = 0; i < returnTable.Length; i++)
        {
          table[i] = returnTable[i] | throwTable[i];
        }
      }

      ArrayList neverBeenAccessedVariables = new ArrayList();
      ArrayList neverBeenAssignedVariables = new ArrayList();

      // With no exit table, no variable is classified as unused or unread.
      if (table != null)
      {
        foreach (VariableInfo info in myLocalVariables.Keys)
        {
          // Entries that are not variables are skipped here, but they still take part as parents
          // or children in the state queries.
          if (!info.IsVariable) continue;

          // An unread variable is reported as assigned-but-unused if some path writes it,
          // otherwise as wholly unused. Passing true lets a read recorded on an enclosing entry
          // count.
          if (!VariableMayBeAccessed(info, table, true))
          {
            if (VariableMayBeAssigned(info, table, true))
              neverBeenAssignedVariables.Add(info.Variable);
            else
              neverBeenAccessedVariables.Add(info.Variable);
          }
        }
      }

      // not assigned variables
      foreach (IElement element in codeGraphInspector.NotInitializedUsages)
      {
        // Uninitialized usages arrive either as reads through reference expressions or as
        // out-parameter declarations left unassigned at exit. For reads, the kind of the resolved
        // variable picks the error.
        IReferenceExpression referenceExpression = element as IReferenceExpression;
        if (referenceExpression != null)
        {
          IVariable variable = (IVariable) referenceExpression.Reference.Resolve();
          if (variable is ILocalVariable)
          {
            myStage.AddError(new NotInitializedLocalVariableError(referenceExpression));
          }
          else if (variable is IParameter)
          {
            myStage.AddError(new NotInitializedOutParameterError(referenceExpression));
          }
          else
          {
            myStage.AddError(new NotInitializedLocalVariableFieldError(referenceExpression));
          }
        }
        else
        {
          IParameterDeclaration parameterDeclaration = element as IParameterDeclaration;
          if (parameterDeclaration != null)
          {
            myStage.AddError(new NotAssignedOutParameterError(parameterDeclaration));
          }
        }
      }

      // variables assigned but never accessed
      foreach (IVariable variable in neverBeenAssignedVariables)
      {
        // Non-parameters are always eligible. Parameters are reported only when
        // CheckFunctionParameters allows it for this function.
        if ((variable is IParameter) == false || CheckFunctionParameters(functionDeclaration))
        {
          IDeclaration[] declarations = variable.GetDeclarations();
          // Variables with no declaration have nowhere to show the error, so they are skipped.
          if (declarations.Length != 0)
          {
            myStage.AddError(new NotAccessedVariableError(variable));
          }
        }
      }

      // unused variables
      foreach (IVariable variable in neverBeenAccessedVariables)
      {
        if ((variable is IParameter) == false || CheckFunctionParameters(functionDeclaration))
        {
          IDeclaration[] declarations = variable.GetDeclarations();
          if (declarations.Length != 0)
          {
            myStage.AddError(new UnusedVariableError(variable));
          }
        }
      }

      // unreachable statements
      foreach (IElement element in codeGraphInspector.GetData().UnreachableCodeElements)
      {
        // Stays true while the enclosing statement still needs to be marked. It becomes false once
        // a narrower expression has been reported.
        bool allow = true;
        IExpression expression = (IExpression) element.GetContainingElement(typeof(IExpression), true);
        if (expression != null)
        {
          // Walks outward from the innermost expression. If some level is the right operand of &&
          // or ||, only that operand is marked, so in "a && b" with b unreachable the statement
          // itself is not flagged.
          while (true)
          {
            IElement nextElement = BinaryExpressionNavigator.GetByRightOperand(expression);
            if (nextElement is IConditionalAndExpression || nextElement is IConditionalOrExpression)
            {
              myStage.AddError(new UnreachableCodeError(expression));
              allow = false;
              break;
            }
            else
            {
              IExpression containingExpression = expression.GetContainingExpression();
              if (containingExpression == null) break;
              expression = containingExpression;
            }
          }

          // After the walk, expression is the outermost containing expression. A do-while
          // condition or for-loop iterator is marked on its own, and the statement is skipped.
          if (allow)
          {
            if (DoStatementNavigator.GetByCondition(expression) != null)
            {
              myStage.AddError(new UnreachableCodeError(expression));
              continue;
            }

            if (ForStatementNavigator.GetByIteratorExpression(expression) != null)
            {
              myStage.AddError(new UnreachableCodeError(expression));
              continue;
            }
          }
        }

        if (allow)
        {
          // Otherwise the nearest enclosing statement is marked as unreachable.
          IStatement statement = (IStatement) element.GetContainingElement(typeof(IStatement), true);
          if (statement != null)
          {
            myStage.AddError(new UnreachableCodeError(statement));
          }
        }
      }

      // break-statement missing
      foreach (IElement element in codeGraphInspector.GetData().UnfinishedSwitchSections)
      {
        // A label statement gets the first kind of missing-break error. A switch statement gets
        // the second kind only when its block and closing right brace exist, because the brace is
        // needed by that error.
        if (element is ISwitchLabelStatement)
        {
          myStage.AddError(new BreakStatementMissing1Error((ISwitchLabelStatement) element));
        }
        else
        {
          ISwitchStatement switchStatement = element as ISwitchStatement;
          if (switchStatement != null && switchStatement.Block != null && ((IBlockNode) switchStatement.Block.ToTreeNode()).RBrace != null)
          {
            myStage.AddError(new BreakStatementMissing2Error(switchStatement));
          }
        }
      }

      // return-statement expected
      if (codeGraphInspector.ReturnIsMissed)
      {
        // A missed return is reported only for non-void functions, at the range of the body's
        // right brace; without that brace nothing is reported.
        IType voidType = Predefined.GetInstance(functionDeclaration.GetManager().Solution).Type.Void;
        if (!((IFunction) functionDeclaration.DeclaredElement).ReturnType.Equals(voidType))
        {
          ITokenNode rightBrace = ((IBlockNode) body.ToTreeNode()).RBrace;
          if (rightBrace != null)
          {
            myStage.AddError(new MissedReturnStatementError(functionDeclaration, rightBrace.GetRange()));
          }
        }
      }
    }

    /// <summary>
    /// Returns true if MAYBE_ASSIGNED is set for the variable, for any ancestor when checkParents
    /// is true, or for any descendant at any depth. Recursive calls pass false so a child check
    /// never climbs back up through its parents.
    /// </summary>
    private bool VariableMayBeAssigned(VariableInfo info, LocalVariableState[] table, bool checkParents)
    {
      if ((table[(int) myLocalVariables[info]] & LocalVariableState.MAYBE_ASSIGNED) != 0)
      {
        return true;
      }

      if (checkParents)
      {
        for (VariableInfo current = info.Parent; current != null; current = current.Parent)
        {
          if ((table[(int) myLocalVariables[current]] & LocalVariableState.MAYBE_ASSIGNED) != 0) return true;
        }
      }

      foreach (VariableInfo child in info.Children)
      {
        if (VariableMayBeAssigned(child, table, false)) return true;
      }

      return false;
    }

    /// <summary>
    /// Mirrors VariableMayBeAssigned but tests MAYBE_ACCESSED: the entry itself, its ancestors when
    /// checkParents is true, then all descendants.
    /// </summary>
    private bool VariableMayBeAccessed(VariableInfo info, LocalVariableState[] table, bool checkParents)
    {
      if ((table[(int) myLocalVariables[info]] & LocalVariableState.MAYBE_ACCESSED) != 0)
      {
        return true;
      }

      if (checkParents)
      {
        for (VariableInfo current = info.Parent; current != null; current = current.Parent)
        {
          if ((table[(int) myLocalVariables[current]] & LocalVariableState.MAYBE_ACCESSED) != 0) return true;
        }
      }

      foreach (VariableInfo child in info.Children)
      {
        if (VariableMayBeAccessed(child, table, false)) return true;
      }

      return false;
    }
  }
}
