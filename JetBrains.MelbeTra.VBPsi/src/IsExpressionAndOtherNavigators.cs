/*
 * Static helpers that climb from a child tree node to one particular kind of parent. Each GetBy
 * method casts its argument to CompositeElement, checks that the parent has the expected stub type
 * and that the child holds the expected role number in it, and returns that parent cast to its
 * interface. Any null argument, wrong parent type or wrong role gives null. Some lookups climb two
 * levels through a list node, checking a role at each level. The classes keep no state and cannot
 * be instantiated, so calls can be made in any order.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.Impl;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi
{
  public sealed class IsExpressionNavigator
  {
#line 1 "Source/Psi/VBTree.tmpl"

      
    private IsExpressionNavigator() {
    }

#line default
    /// <summary>
    /// Returns the IsExpressionStub parent only when param fills role 23 in it; a child of the same
    /// parent in role 25 gets null here and is found by GetByRightExpr instead.
    /// </summary>
    public static IIsExpression GetByLeftExpr(IExpression param) {
      if (param == null) return null;
      // Throws InvalidCastException for any IExpression that is not a CompositeElement, rather
      // than returning null.
      CompositeElement element = (CompositeElement) param;
      if (element.parent is IsExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 23) return null;
        element = element.parent;
      }
      else
        return null;
#line 61
      // The cast throws if the IsExpressionStub parent is not also an IIsExpression.
      return (IIsExpression) element;
#line default
    }

#line 1 "Source/Psi/VBTree.tmpl"

    /// <summary>
    /// Mirror of GetByLeftExpr, accepting only role 25; since a child has one role in its parent,
    /// at most one of the two methods returns non-null for a given node.
    /// </summary>
    public static IIsExpression GetByRightExpr(IExpression param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is IsExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 25) return null;
        element = element.parent;
      }
      else
        return null;

      return (IIsExpression) element;
    }

#line default
  }

  /// <summary>
  /// Finds the ClassDeclarationStub holding a member, with a separate role number per member kind.
  /// </summary>
  public sealed class ClassDeclarationNavigator
  {
#line 1 "Source/Psi/VBTree.tmpl"

      
    private ClassDeclarationNavigator() {
    }

#line default
    public static IClassDeclaration GetByConstructorDeclaration(IConstructorDeclaration param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is ClassDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 119) return null;
        element = element.parent;
      }
      else
        return null;
#line 61
      return (IClassDeclaration) element;
#line default
    }

#line 1 "Source/Psi/VBTree.tmpl"

    public static IClassDeclaration GetByEventDeclaration(IEventDeclaration param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is ClassDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 117) return null;
        element = element.parent;
      }
      else
        return null;

      return (IClassDeclaration) element;
    }

#line default

#line 1 "Source/Psi/VBTree.tmpl"

    /// <summary>
    /// Role 120 is checked; a method declaration sitting in role 118 returns null here even though
    /// its parent is a class, and is found by GetBySubDeclaration.
    /// </summary>
    public static IClassDeclaration GetByFunctionDeclaration(IMethodDeclaration param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is ClassDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 120) return null;
        element = element.parent;
      }
      else
        return null;

      return (IClassDeclaration) element;
    }

#line default

#line 1 "Source/Psi/VBTree.tmpl"

    public static IClassDeclaration GetByOperatorDeclaration(IOperatorDeclaration param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is ClassDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 124) return null;
        element = element.parent;
      }
      else
        return null;

      return (IClassDeclaration) element;
    }

#line default

#line 1 "Source/Psi/VBTree.tmpl"

    public static IClassDeclaration GetByPropertyDeclaration(IPropertyDeclaration param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is ClassDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 123) return null;
        element = element.parent;
      }
      else
        return null;

      return (IClassDeclaration) element;
    }

#line default

#line 1 "Source/Psi/VBTree.tmpl"

    /// <summary>
    /// Counterpart of GetByFunctionDeclaration with role 118; both take IMethodDeclaration, so the
    /// role number alone decides which one answers.
    /// </summary>
    public static IClassDeclaration GetBySubDeclaration(IMethodDeclaration param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is ClassDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 118) return null;
        element = element.parent;
      }
      else
        return null;

      return (IClassDeclaration) element;
    }

#line default

#line 1 "Source/Psi/VBTree.tmpl"

    /// <summary>
    /// Only a nested type declaration in role 112 of the class matches; a type declared in a
    /// namespace has a different parent and gives null.
    /// </summary>
    public static IClassDeclaration GetByTypeDeclaration(INamespaceMemberDeclaration param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is ClassDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 112) return null;
        element = element.parent;
      }
      else
        return null;

      return (IClassDeclaration) element;
    }

#line default

#line 1 "Source/Psi/VBTree.tmpl"

    /// <summary>
    /// Climbs two levels: the parameter must hold role 103 in a TypeParameterListStub, and that
    /// list must hold role 27 in a ClassDeclarationStub; a failure at either step returns null.
    /// </summary>
    public static IClassDeclaration GetByTypeParameterDeclaration(ITypeParameterDeclaration param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is TypeParameterListStub) {
        if ((short) element.parent.GetChildRole(element) != 103) return null;
        element = element.parent;
      }
      else
        return null;
      if (element.parent is ClassDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 27) return null;
        element = element.parent;
      }
      else
        return null;

      return (IClassDeclaration) element;
    }

#line default
  }

  /// <summary>
  /// Has no lookup methods; the private constructor only prevents instances.
  /// </summary>
  public sealed class NamespacePrefixExpressionNavigator
  {
#line 1 "Source/Psi/VBTree.tmpl"

      
    private NamespacePrefixExpressionNavigator() {
    }

#line default
  }

  public sealed class ReturnStatementNavigator
  {
#line 1 "Source/Psi/VBTree.tmpl"

      
    private ReturnStatementNavigator() {
    }

#line default
    /// <summary>
    /// Role 102 is also checked by AccessorDeclarationNavigator and
    /// RemoveHandlerStatementNavigator, so a role number means something only together with the
    /// parent type checked just before it.
    /// </summary>
    public static IReturnStatement GetByExpression(IExpression param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is ReturnStatementStub) {
        if ((short) element.parent.GetChildRole(element) != 102) return null;
        element = element.parent;
      }
      else
        return null;
#line 61
      return (IReturnStatement) element;
#line default
    }

  }

  /// <summary>
  /// Like NamespacePrefixExpressionNavigator, holds only its private constructor.
  /// </summary>
  public sealed class UsingVariableDeclarationNavigator
  {
#line 1 "Source/Psi/VBTree.tmpl"

      
    private UsingVariableDeclarationNavigator() {
    }

#line default
  }

  /// <summary>
  /// Holds only its private constructor; no lookups are offered.
  /// </summary>
  public sealed class RedimStatementNavigator
  {
#line 1 "Source/Psi/VBTree.tmpl"

      
    private RedimStatementNavigator() {
    }

#line default
  }

  public sealed class AccessorDeclarationNavigator
  {
#line 1 "Source/Psi/VBTree.tmpl"

      
    private AccessorDeclarationNavigator() {
    }

#line default
    /// <summary>
    /// Climbs two levels: the parameter must hold role 102 in a ParameterListStub, and that list
    /// role 33 in an AccessorDeclarationStub; a parameter list under any other parent gives null.
    /// </summary>
    public static IAccessorDeclaration GetByParameterDeclaration(IParameterDeclaration param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is ParameterListStub) {
        if ((short) element.parent.GetChildRole(element) != 102) return null;
        element = element.parent;
      }
      else
        return null;
      if (element.parent is AccessorDeclarationStub) {
        if ((short) element.parent.GetChildRole(element) != 33) return null;
        element = element.parent;
      }
      else
        return null;
#line 61
      return (IAccessorDeclaration) element;
#line default
    }

#line 1 "Source/Psi/VBTree.tmpl"

  }

  public sealed class RemoveHandlerStatementNavigator
  {
    private RemoveHandlerStatementNavigator() {
    }

    /// <summary>
    /// Accepts only role 102 in a RemoveHandlerStatementStub.
    /// </summary>
    public static IRemoveHandlerStatement GetByEventExpression(IExpression param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is RemoveHandlerStatementStub) {
        if ((short) element.parent.GetChildRole(element) != 102) return null;
        element = element.parent;
      }
      else
        return null;

      return (IRemoveHandlerStatement) element;
    }

    /// <summary>
    /// Accepts only role 104 in the same parent type, so for a given expression at most one of
    /// GetByEventExpression and GetByHandlerExpression returns non-null.
    /// </summary>
    public static IRemoveHandlerStatement GetByHandlerExpression(IExpression param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is RemoveHandlerStatementStub) {
        if ((short) element.parent.GetChildRole(element) != 104) return null;
        element = element.parent;
      }
      else
        return null;

      return (IRemoveHandlerStatement) element;
    }

  }

#line default
  /// <summary>
  /// Uses the same role numbers 23 and 25 as IsExpressionNavigator, but the parent type check
  /// differs, so an operand of an Is expression returns null here.
  /// </summary>
  public sealed class MultiplicativeExpressionNavigator
  {
#line 1 "Source/Psi/VBTree.tmpl"

      
    private MultiplicativeExpressionNavigator() {
    }

#line default
    /// <summary>
    /// Role 23 of a MultiplicativeExpressionStub is required; any other role or parent type gives
    /// null.
    /// </summary>
    public static IMultiplicativeExpression GetByLeftExpr(IExpression param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is MultiplicativeExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 23) return null;
        element = element.parent;
      }
      else
        return null;
#line 61
      return (IMultiplicativeExpression) element;
#line default
    }

#line 1 "Source/Psi/VBTree.tmpl"

    /// <summary>
    /// Role 25 of a MultiplicativeExpressionStub is required; the cast of param still throws for
    /// non-CompositeElement input.
    /// </summary>
    public static IMultiplicativeExpression GetByRightExpr(IExpression param) {
      if (param == null) return null;
      CompositeElement element = (CompositeElement) param;
      if (element.parent is MultiplicativeExpressionStub) {
        if ((short) element.parent.GetChildRole(element) != 25) return null;
        element = element.parent;
      }
      else
        return null;

      return (IMultiplicativeExpression) element;
    }

#line default
  }
}
