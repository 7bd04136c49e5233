/*
 * Emits instructions that mark where locals, local constants and parameters are written and read.
 * It walks declarations and reference expressions and leaves other elements to the base builder.
 * Parameters other than out start as assigned. At return, every non-value parameter gets an access
 * instruction. Reads and writes through struct fields are recorded against the field's
 * VariableInfo rather than the whole variable.
 */
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.ControlFlow.Impl;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Error.Impl
{
  internal class ErrorControlFlowBuilder : ControlFlowBuilder
  {
    public ErrorControlFlowBuilder() : base(true) {}

    /// <summary>
    /// The finally block gets its own graph from a new builder, so its instructions and labels do
    /// not mix with those of the graph being built.
    /// </summary>
    public override IGraph GraphByFinallyBlock(IBlock finallyBlock)
    {
      ErrorControlFlowBuilder builder = new ErrorControlFlowBuilder();
      return new Graph(finallyBlock, builder);
    }

    public override IGraph GraphByUsingStatement(IUsingStatement usingStatement)
    {
      ErrorControlFlowBuilder builder = new ErrorControlFlowBuilder();
      return new Graph((IBlock)null, builder);
    }

    public override void VisitParameterDeclaration(IParameterDeclaration declaration)
    {
      // Every parameter except an out parameter counts as assigned on entry; out parameters start
      // without an assignment.
      IParameter parameter = (IParameter)declaration.DeclaredElement;
      if (parameter.Kind != ParameterKind.OUTPUT)
        AddInstruction(new AssignmentInstruction(parameter));
    }

    protected override IInstruction[] PreReturnInstructions(IParameterDeclaration[] parameterDeclarations)
    {
      // A null or empty list goes to the base class. Otherwise the list below replaces the base
      // result instead of adding to it.
      if (parameterDeclarations == null || parameterDeclarations.Length == 0) return base.PreReturnInstructions(parameterDeclarations);
      ArrayList instructions = new ArrayList();
      foreach (IParameterDeclaration declaration in parameterDeclarations)
      {
        IParameter parameter = (IParameter)declaration.DeclaredElement;
        // Each non-value parameter, such as out or ref, gets an access at return. For (int a, out
        // int b, ref int c) this yields two accesses, for b and then c.
        if (parameter.Kind != ParameterKind.VALUE)
          instructions.Add(new AccessInstruction(declaration, new VariableInfo(parameter)));
      }

      return (IInstruction[])instructions.ToArray(typeof(IInstruction));
    }

    public override void VisitCatchVariableDeclaration(ICatchVariableDeclaration declaration)
    {
      AddInstruction(new AssignmentInstruction((IVariable)declaration.DeclaredElement));
    }

    public override void VisitForeachVariableDeclaration(IForeachVariableDeclaration declaration)
    {
      AddInstruction(new AssignmentInstruction((IVariable)declaration.DeclaredElement));
    }

    public override void VisitLocalConstantDeclaration(ILocalConstantDeclaration declaration)
    {
      // The initializer is visited first, so any reads inside it come before the constant's
      // assignment.
      IElement initialExpression = declaration.ValueExpression;
      if (initialExpression != null)
        initialExpression.Accept(this);
      AddInstruction(new AssignmentInstruction((ILocalConstant)declaration.DeclaredElement));
    }

    public override void VisitLocalVariableDeclaration(ILocalVariableDeclaration declaration)
    {
      IElement initialExpression = declaration.Initial;
      // Only a local with an initializer is marked as assigned here. A declaration with no
      // initializer goes to the base builder.
      if (initialExpression != null)
      {
        initialExpression.Accept(this);
        AddInstruction(new AssignmentInstruction((ILocalVariable)declaration.DeclaredElement));
      }
      else
        base.VisitLocalVariableDeclaration(declaration);
    }

    public override void VisitReferenceExpression(IReferenceExpression referenceExpressionParam)
    {
      // A reference that resolves to nothing, or to a non-variable, ends up in the final else and
      // goes to the base builder.
      IVariable element = referenceExpressionParam.Reference.Resolve() as IVariable;
      
      // A local constant is only ever read, so a single access is recorded whatever the access
      // type.
      if (element is ILocalConstant)
      {
        VariableInfo info = VariableInfo.CreateByReferenceExpression(referenceExpressionParam);
        if (info != null)
        {
          AddInstruction(new AccessInstruction(referenceExpressionParam, info));
        }
      }
      else if (element is ILocalVariable)
      {
        ExpressionAccessType accessType = referenceExpressionParam.GetAccessType();
        // Walks up while this reference is only the qualifier of a larger one. In p.X = 1, p is
        // partial, so the loop moves to p.X, whose access is Write. The assignment is then
        // recorded for that field path. The assert relies on a partial reference always sitting
        // inside a reference expression.
        while ((accessType & ExpressionAccessType.Partial) != 0)
        {
          referenceExpressionParam = referenceExpressionParam.GetContainingExpression() as IReferenceExpression;
          Logger.Assert(referenceExpressionParam != null);
          accessType = referenceExpressionParam.GetAccessType();
        }

        // This is null when the chain does not go through struct fields, for example a field of a
        // class-typed local. In that case nothing is recorded.
        VariableInfo info = VariableInfo.CreateByReferenceExpression(referenceExpressionParam);
        if (info != null)
        {
          switch(accessType)
          {
            case ExpressionAccessType.Read:
              AddInstruction(new AccessInstruction(referenceExpressionParam, info));
              break;
            case ExpressionAccessType.Write:
              AddInstruction(new AssignmentInstruction(referenceExpressionParam, info));
              break;
            // For an out argument, the write is recorded before the access.
            case ExpressionAccessType.OutParameter:
              AddInstruction(new AssignmentInstruction(referenceExpressionParam, info));
              AddInstruction(new AccessInstruction(referenceExpressionParam, info));
              break;
            // For an update such as x += 1, the old value is read before the new one is written,
            // so the access comes first.
            case ExpressionAccessType.ReadWrite:
              AddInstruction(new AccessInstruction(referenceExpressionParam, info));
              AddInstruction(new AssignmentInstruction(referenceExpressionParam, info));
              break;
          }
        }
      }
      else if (element is IParameter)
      {
        ExpressionAccessType accessType = referenceExpressionParam.GetAccessType();
        while ((accessType & ExpressionAccessType.Partial) != 0)
        {
          referenceExpressionParam = referenceExpressionParam.GetContainingExpression() as IReferenceExpression;
          Logger.Assert(referenceExpressionParam != null);
          accessType = referenceExpressionParam.GetAccessType();
        }

        VariableInfo info = VariableInfo.CreateByReferenceExpression(referenceExpressionParam);
        if ( info != null )
        {
          switch(accessType)
          {
            case ExpressionAccessType.Read:
              AddInstruction(new AccessInstruction(referenceExpressionParam, info));
              break;
            case ExpressionAccessType.Write:
              AddInstruction(new AssignmentInstruction(referenceExpressionParam, info));
              break;
            case ExpressionAccessType.OutParameter:
              AddInstruction(new AssignmentInstruction(referenceExpressionParam, info));
              AddInstruction(new AccessInstruction(referenceExpressionParam, info));
              break;
            case ExpressionAccessType.ReadWrite:
              AddInstruction(new AccessInstruction(referenceExpressionParam, info));
              AddInstruction(new AssignmentInstruction(referenceExpressionParam, info));
              break;
          }
        }
      }
      else
        base.VisitReferenceExpression(referenceExpressionParam);
    }
  }
}
