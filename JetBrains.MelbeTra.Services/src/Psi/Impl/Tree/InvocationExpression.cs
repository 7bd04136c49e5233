/*
 * Computes the type of a call from the type of the invoked expression, and edits the call's
 * comma-separated argument list.
 */
#pragma warning disable 618

using System;

using JetBrains.MelbeTra;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class InvocationExpression: InvocationExpressionStub, IInvocationExpressionNode, IInvocationExpression, IQualifier
  {
    /// <summary>
    /// A callee of delegate type yields the delegate's return type; a declared type that is not a
    /// delegate, or any other type that is not a method type, yields Unknown.
    /// </summary>
    public override IType Type()
    {
      IType functionType = InvokedExpression.Type();
      if (functionType is IDeclaredType)
      {
        IDelegate type = ((IDeclaredType)functionType).GetTypeElement() as IDelegate;
        if (type == null)
          return GetManager().Predefined.Type.Unknown;
        return type.ReturnType;
      }

      // A generic type's method gives its type parameters as the type it is called on has them.
      if (functionType is IMethodType)
      {
        // For a reference such as list.Get, the qualifier list is passed to Substitution.Apply
        // together with the method's return type; any other callee passes null.
        IReferenceExpression reference = InvokedExpression as IReferenceExpression;
        return Substitution.Apply(((IMethodType)functionType).ReturnType, reference == null ? null : reference.QualifierExpression);
      }

      return GetManager().Predefined.Type.Unknown;
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitInvocationExpression(this);
    }

		public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitInvocationExpressionNode(this);
    }

    /// <summary>
    /// Arguments are list items separated by commas, and the list, item and comma roles are passed
    /// to the shared list helpers.
    /// </summary>
    public override IArgument AddArgumentAfter(IArgument param, IArgument anchor)
    {
      return (IArgument) SharedImplUtil.AddListItemAfter(this, ChildRole.ARGUMENT, ChildRole.CSHARP_ARGUMENT,
        ChildRole.CSHARP_COMMA, 96, param, anchor);
    }

    public override IArgument AddArgumentBefore(IArgument param, IArgument anchor)
    {
      return (IArgument) SharedImplUtil.AddListItemBefore(this, ChildRole.ARGUMENT, ChildRole.CSHARP_ARGUMENT,
        ChildRole.CSHARP_COMMA, 96, param, anchor);
    }

    public override void RemoveArgument(IArgument param)
    {
      SharedImplUtil.RemoveListItem(this, ChildRole.ARGUMENT, ChildRole.CSHARP_ARGUMENT,
        ChildRole.CSHARP_COMMA, param);
    }
  }
}
