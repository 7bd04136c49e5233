/*
 * Static lookups walk from a child PSI node up to the parent that owns it. A lookup succeeds only
 * when each parent is the expected stub type and reports the expected child role for the node.
 * Each method casts its argument to CompositeElement and climbs one or two parent links. It
 * returns null on a null argument, an unexpected parent type or a role mismatch. Every class has a
 * private constructor and only static members, so the classes serve as namespaces of helpers.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi
{
  public sealed class ExpressionNavigator
  {
    private ExpressionNavigator() {
    }
  }
  public sealed class CaseClauseNavigator
  {
    private CaseClauseNavigator() {
    }

    /// <summary>
    /// Both this method and GetByToExpression accept a CaseClauseStub parent. The role (102 here,
    /// 105 there) tells which slot the expression fills, so an expression in one slot gives null
    /// from the other method.
    /// </summary>
    public static ICaseClause GetByExpression(IExpression param) {
      if (param == null) return null;
      CompositeElement node = (CompositeElement) param;
      if (node.parent is CaseClauseStub) {
        if ((short) node.parent.GetChildRole(node) != 102) return null;
        node = node.parent;
      } else return null;
      return (ICaseClause) node;
    }

    public static ICaseClause GetByToExpression(IExpression param) {
      if (param == null) return null;
      CompositeElement node = (CompositeElement) param;
      if (node.parent is CaseClauseStub) {
        if ((short) node.parent.GetChildRole(node) != 105) return null;
        node = node.parent;
      } else return null;
      return (ICaseClause) node;
    }
  }
  public sealed class VariableDeclarationNavigator
  {
    private VariableDeclarationNavigator() {
    }
  }
  public sealed class LabelStatementNavigator
  {
    private LabelStatementNavigator() {
    }

    public static ILabelStatement GetByDeclaration(ILabelDeclaration param) {
      if (param == null) return null;
      CompositeElement node = (CompositeElement) param;
      if (node.parent is LabelStatementStub) {
        if ((short) node.parent.GetChildRole(node) != 101) return null;
        node = node.parent;
      } else return null;
      return (ILabelStatement) node;
    }
  }
  public sealed class EnumMemberDeclarationNavigator
  {
    private EnumMemberDeclarationNavigator() {
    }

    public static IEnumMemberDeclaration GetByInitializer(IExpression param) {
      if (param == null) return null;
      CompositeElement node = (CompositeElement) param;
      if (node.parent is EnumMemberDeclarationStub) {
        // Role 34 is checked in addition to the parent type, so a child of an enum member that
        // reports any other role yields null.
        if ((short) node.parent.GetChildRole(node) != 34) return null;
        node = node.parent;
      } else return null;
      return (IEnumMemberDeclaration) node;
    }
  }
  public sealed class AdditiveExpressionNavigator
  {
    private AdditiveExpressionNavigator() {
    }

    /// <summary>
    /// Left and right operands share the parent type; roles 23 and 25 tell them apart, so passing
    /// the right operand here returns null.
    /// </summary>
    public static IAdditiveExpression GetByLeftExpr(IExpression param) {
      if (param == null) return null;
      CompositeElement node = (CompositeElement) param;
      if (node.parent is AdditiveExpressionStub) {
        if ((short) node.parent.GetChildRole(node) != 23) return null;
        node = node.parent;
      } else return null;
      return (IAdditiveExpression) node;
    }

    public static IAdditiveExpression GetByRightExpr(IExpression param) {
      if (param == null) return null;
      CompositeElement node = (CompositeElement) param;
      if (node.parent is AdditiveExpressionStub) {
        if ((short) node.parent.GetChildRole(node) != 25) return null;
        node = node.parent;
      } else return null;
      return (IAdditiveExpression) node;
    }
  }
  public sealed class FunctionDeclarationNavigator
  {
    private FunctionDeclarationNavigator() {
    }

    /// <summary>
    /// This is a two-step climb. The parameter must sit in a ParameterListStub at role 102, and
    /// that list must sit in a FunctionDeclarationStub at role 33. If either step fails, the method
    /// returns null rather than the intermediate list.
    /// </summary>
    public static IFunctionDeclaration GetByParameterDeclaration(IParameterDeclaration param) {
      if (param == null) return null;
      CompositeElement node = (CompositeElement) param;
      if (node.parent is ParameterListStub) {
        if ((short) node.parent.GetChildRole(node) != 102) return null;
        node = node.parent;
      } else return null;
      if (node.parent is FunctionDeclarationStub) {
        if ((short) node.parent.GetChildRole(node) != 33) return null;
        node = node.parent;
      } else return null;
      return (IFunctionDeclaration) node;
    }
    /// <summary>
    /// This mirrors GetByParameterDeclaration. The parameter must sit in a TypeParameterListStub at
    /// role 103, which must sit under the function at role 27, so a type parameter list anywhere
    /// else gives null.
    /// </summary>
    public static IFunctionDeclaration GetByTypeParameterDeclaration(ITypeParameterDeclaration param) {
      if (param == null) return null;
      CompositeElement node = (CompositeElement) param;
      if (node.parent is TypeParameterListStub) {
        if ((short) node.parent.GetChildRole(node) != 103) return null;
        node = node.parent;
      } else return null;
      if (node.parent is FunctionDeclarationStub) {
        if ((short) node.parent.GetChildRole(node) != 27) return null;
        node = node.parent;
      } else return null;
      return (IFunctionDeclaration) node;
    }
  }
  public sealed class ImportNamespaceClauseNavigator
  {
    private ImportNamespaceClauseNavigator() {
    }

    public static IImportNamespaceClause GetByImportedNamespace(IReferenceName param) {
      if (param == null) return null;
      CompositeElement node = (CompositeElement) param;
      if (node.parent is ImportNamespaceClauseStub) {
        if ((short) node.parent.GetChildRole(node) != 101) return null;
        node = node.parent;
      } else return null;
      return (IImportNamespaceClause) node;
    }
  }
}
