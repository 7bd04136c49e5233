#pragma warning disable 1591

namespace JetBrains.MelbeTra.Psi
{
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.Psi.Impl.Tree;

  ///<summary>Navigation class for node type AccessorDeclaration</summary>
  public sealed class AccessorDeclarationNavigator {
    //constructors disabled
    private AccessorDeclarationNavigator() {}

    ///<summary>Retrieves the owner by the body</summary>
    public static IAccessorDeclaration GetByBody(IBlock param) {
      // A null child has no owner, so the result is null rather than an exception.
      if (param == null) return null;
      // The cast throws if the body is not a CompositeElement, since only that type exposes parent
      // and child roles.
      Psi.Impl.Tree.CompositeElement r = (Psi.Impl.Tree.CompositeElement) param;
      // The owner is found only when the direct parent is an accessor declaration, and it must
      // hold this block in the CSHARP_BLOCK role. Any other parent or role gives null.
      if (r.parent is Psi.Impl.Tree.AccessorDeclarationStub) {
        if (r.parent.GetChildRole(r) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK) return null;
        r = r.parent;
      } else return null;
      // This cast holds because the check above proved that r is now an AccessorDeclarationStub.
      return (IAccessorDeclaration) r;
    }
  }

  ///<summary>Navigation class for node type AdditiveExpression</summary>
  public sealed class AdditiveExpressionNavigator {
    //constructors disabled
    private AdditiveExpressionNavigator() {}

    ///<summary>Retrieves the owner by the left operand</summary>
    public static IAdditiveExpression GetByLeftOperand(IExpression param) {
      // Null in gives null out. A non-composite expression makes the cast below throw.
      if (param == null) return null;
      Psi.Impl.Tree.CompositeElement r = (Psi.Impl.Tree.CompositeElement) param;
      // The parent must be an additive expression holding this node as CSHARP_OP1, the left
      // operand. The same node as the right operand gives null here.
      if (r.parent is Psi.Impl.Tree.AdditiveExpressionStub) {
        if (r.parent.GetChildRole(r) != Psi.Impl.Tree.ChildRole.CSHARP_OP1) return null;
        r = r.parent;
      } else return null;
      // r was replaced by its AdditiveExpressionStub parent only when both checks passed.
      return (IAdditiveExpression) r;
    }

    ///<summary>Retrieves the owner by the right operand</summary>
    public static IAdditiveExpression GetByRightOperand(IExpression param) {
      // Null in gives null out. A non-composite expression makes the cast below throw.
      if (param == null) return null;
      Psi.Impl.Tree.CompositeElement r = (Psi.Impl.Tree.CompositeElement) param;
      // This mirrors GetByLeftOperand, but only the CSHARP_OP2 role matches, so at most one of the
      // two methods returns an owner for a given node.
      if (r.parent is Psi.Impl.Tree.AdditiveExpressionStub) {
        if (r.parent.GetChildRole(r) != Psi.Impl.Tree.ChildRole.CSHARP_OP2) return null;
        r = r.parent;
      } else return null;
      // r is the AdditiveExpressionStub parent at this point.
      return (IAdditiveExpression) r;
    }
  }

  ///<summary>Navigation class for node type Argument</summary>
  public sealed class ArgumentNavigator {
    //constructors disabled
    private ArgumentNavigator() {}

    ///<summary>Retrieves the owner by the value</summary>
    public static IArgument GetByValue(IExpression param) {
      // Null in gives null out. A non-composite expression makes the cast below throw.
      if (param == null) return null;
      Psi.Impl.Tree.CompositeElement r = (Psi.Impl.Tree.CompositeElement) param;
      // Only an expression held directly by an argument in its value role has an owner. Any
      // other parent gives null.
      if (r.parent is Psi.Impl.Tree.ArgumentStub) {
        if (r.parent.GetChildRole(r) != Psi.Impl.Tree.ArgumentStub.VALUE) return null;
        r = r.parent;
      } else return null;
      // r is the ArgumentStub parent at this point.
      return (IArgument) r;
    }
  }

  ///<summary>Navigation class for node type ArgumentsOwner</summary>
  public sealed class ArgumentsOwnerNavigator {
    //constructors disabled
    private ArgumentsOwnerNavigator() {}

    ///<summary>Retrieves the owner by the argument</summary>
    public static IArgumentsOwner GetByArgument(IArgument param) {
      // The argument can sit under several owner kinds, so each owner navigator is tried in turn.
      IArgumentsOwner r = null;
      // The first navigator that returns non-null wins, so the order of these calls decides the
      // result if more than one could match.
      r = Psi.AttributeNavigator.GetByArgument(param);
      if (r != null) return r;
      r = Psi.ConstructorInitializerNavigator.GetByArgument(param);
      if (r != null) return r;
      r = Psi.ElementAccessExpressionNavigator.GetByArgument(param);
      if (r != null) return r;
      r = Psi.InvocationExpressionNavigator.GetByArgument(param);
      if (r != null) return r;
      r = Psi.ObjectCreationExpressionNavigator.GetByArgument(param);
      if (r != null) return r;
      // r is null here, since every navigator returned null.
      return r;
    }
  }

  ///<summary>Navigation class for node type ArrayCreationExpression</summary>
  public sealed class ArrayCreationExpressionNavigator {
    //constructors disabled
    private ArrayCreationExpressionNavigator() {}

    ///<summary>Retrieves the owner by the dim init</summary>
    public static IArrayCreationExpression GetByDimInit(IExpression param) {
      // Null in gives null out. A non-composite expression makes the cast below throw.
      if (param == null) return null;
      Psi.Impl.Tree.CompositeElement r = (Psi.Impl.Tree.CompositeElement) param;
      // A dimension expression matches only in the CSHARP_DIM_INITIALIZER role. The same parent
      // with this child in another role gives null.
      if (r.parent is Psi.Impl.Tree.ArrayCreationExpressionStub) {
        if (r.parent.GetChildRole(r) != Psi.Impl.Tree.ChildRole.CSHARP_DIM_INITIALIZER) return null;
        r = r.parent;
      } else return null;
      // r is the ArrayCreationExpressionStub parent at this point.
      return (IArrayCreationExpression) r;
    }

    ///<summary>Retrieves the owner by the initializer</summary>
    public static IArrayCreationExpression GetByInitializer(IArrayInitializer param) {
      // Null in gives null out. A non-composite initializer makes the cast below throw.
      if (param == null) return null;
      Psi.Impl.Tree.CompositeElement r = (Psi.Impl.Tree.CompositeElement) param;
      // The initializer must be the direct CSHARP_INITIALIZER child of the array creation.
      if (r.parent is Psi.Impl.Tree.ArrayCreationExpressionStub) {
        if (r.parent.GetChildRole(r) != Psi.Impl.Tree.ChildRole.CSHARP_INITIALIZER) return null;
        r = r.parent;
      } else return null;
      // r is the ArrayCreationExpressionStub parent at this point.
      return (IArrayCreationExpression) r;
    }

    ///<summary>Retrieves the owner by the type name</summary>
    public static IArrayCreationExpression GetByTypeName(IReferenceName param) {
      // Null in gives null out. A non-composite name makes the cast below throw.
      if (param == null) return null;
      Psi.Impl.Tree.CompositeElement ss = (Psi.Impl.Tree.CompositeElement) param;
      // The name is not a direct child of the array creation. First it must be the CSHARP_TYPE
      // child of a declared type usage.
      if (ss.parent is Psi.Impl.Tree.DeclaredTypeUsageStub) {
        if (ss.parent.GetChildRole(ss) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE) return null;
        ss = ss.parent;
      } else return null;
      // Second, that type usage must itself be the CSHARP_TYPE child of an array creation. If
      // either step fails, the result is null.
      if (ss.parent is Psi.Impl.Tree.ArrayCreationExpressionStub) {
        if (ss.parent.GetChildRole(ss) != Psi.Impl.Tree.ChildRole.CSHARP_TYPE) return null;
        ss = ss.parent;
      } else return null;
      // ss has now moved up two levels, to the ArrayCreationExpressionStub.
      return (IArrayCreationExpression) ss;
    }
  }

  ///<summary>Navigation class for node type ArrayInitializer</summary>
  public sealed class ArrayInitializerNavigator {
    //constructors disabled
    private ArrayInitializerNavigator() {}

    ///<summary>Retrieves the owner by the element initializer</summary>
    public static IArrayInitializer GetByElementInitializer(IVariableInitializer param) {
      // Null in gives null out. A non-composite initializer makes the cast below throw.
      if (param == null) return null;
      Psi.Impl.Tree.CompositeElement r = (Psi.Impl.Tree.CompositeElement) param;
      // Only the direct parent is checked, so a nested initializer returns its immediate enclosing
      // array initializer, not the outermost one.
      if (r.parent is Psi.Impl.Tree.ArrayInitializerStub) {
        if (r.parent.GetChildRole(r) != Psi.Impl.Tree.ChildRole.CSHARP_INITIALIZER) return null;
        r = r.parent;
      } else return null;
      // r is the ArrayInitializerStub parent at this point.
      return (IArrayInitializer) r;
    }
  }
}

#pragma warning restore 1591
