/*
 * Climbs from a syntax-tree child to the VB statement, expression or declaration that owns it,
 * returning null whenever the child is not where the lookup expects. Each lookup casts its
 * argument to CompositeElement, checks that the parent node is one specific stub type, and asks
 * that parent which role number the child fills; only a matching number lets it step up. The
 * type-parameter and parameter lookups repeat this check once more, through an intermediate list
 * node, before they reach the owner. The classes hold no state and cannot be instantiated, so
 * calls are independent and can be made in any order. Several classes declare no lookups at all.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

  /// <summary>
  /// Finds the assignment statement owning a given operand; both lookups need an
  /// AssignmentStatementStub parent and differ only in the role number they accept.
  /// </summary>
  public sealed class AssignmentStatementNavigator
  {
    /// <summary>
    /// Private and empty, so the class is reachable only through its static methods.
    /// </summary>
    private AssignmentStatementNavigator()
    {
    }


    // Get owner element for specified component when owner exists
    public static IAssignmentStatement GetByLValue(IPrimaryExpression param)
    {
      // A null child yields null instead of an exception, so callers can pass optional nodes
      // without checking them first.
      if (param == null) return null;

      // Casting through object turns the interface value into the concrete tree node; an argument
      // that is not a CompositeElement makes this cast throw instead of returning null.
      var node = (CompositeElement)((object)param);

      // The type test also covers a detached node: when parent is null the is check fails and the
      // method returns null.
      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.AssignmentStatementStub)
      {
        // The parent reports the role the child fills, cast to short before comparing, and only 23
        // passes. A child in role 25 of the same AssignmentStatementStub reaches this line and
        // returns null even though its parent has the right type.
        if ((short) node.parent.GetChildRole(node) != 23) return null;
      
        // After this step node refers to the parent stub, which is what gets returned.
        node = node.parent;
      }
      else
      {
        return null;
      }

      // Assumes the stub type checked above implements IAssignmentStatement; the cast through
      // object changes the view from tree node to interface.
      return (IAssignmentStatement)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IAssignmentStatement GetByRValue(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.AssignmentStatementStub)
      {
        // Role 25 is the only difference from GetByLValue, so a given child is accepted by at most
        // one of the two methods.
        if ((short) node.parent.GetChildRole(node) != 25) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IAssignmentStatement)((object)node);
    }
  }


  /// <summary>
  /// Finds the erase statement owning an expression, using the same one-step parent and role check
  /// as the other navigators.
  /// </summary>
  public sealed class EraseStatementNavigator
  {
    private EraseStatementNavigator()
    {
    }


    // Get owner element for specified component when owner exists
    public static IEraseStatement GetByExpression(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.EraseStatementStub)
      {
        // The number 102 is also checked under ElseIfStatementStub, ForStatementStub and
        // ParameterListStub, so the role test only has meaning together with the parent type test
        // before it.
        if ((short) node.parent.GetChildRole(node) != 102) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IEraseStatement)((object)node);
    }
  }


  /// <summary>
  /// Declares no lookups; the private constructor keeps it from being instantiated.
  /// </summary>
  public sealed class LoopStatementNavigator
  {
    private LoopStatementNavigator()
    {
    }
  }


  /// <summary>
  /// Finds the interface declaration owning a member or type parameter. Each member lookup needs
  /// the child directly under an InterfaceDeclarationStub and differs only in the required role.
  /// The type-parameter lookup climbs through a list node first.
  /// </summary>
  public sealed class InterfaceDeclarationNavigator
  {
    private InterfaceDeclarationNavigator()
    {
    }


    // Get owner element for specified component when owner exists
    public static IInterfaceDeclaration GetByConstructorDeclaration(IConstructorDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.InterfaceDeclarationStub)
      {
        // The child must fill role 117 of the interface stub; in any other role the method returns
        // null.
        if ((short) node.parent.GetChildRole(node) != 117) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IInterfaceDeclaration)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IInterfaceDeclaration GetByEventDeclaration(IEventDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.InterfaceDeclarationStub)
      {
        if ((short) node.parent.GetChildRole(node) != 115) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IInterfaceDeclaration)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IInterfaceDeclaration GetByFunctionDeclaration(IMethodDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.InterfaceDeclarationStub)
      {
        // GetBySubDeclaration takes the same IMethodDeclaration type, so the role alone separates
        // them. A method declaration in role 116 is found by GetBySubDeclaration but gets null
        // here, and one in role 118 the other way round.
        if ((short) node.parent.GetChildRole(node) != 118) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IInterfaceDeclaration)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IInterfaceDeclaration GetByOperatorDeclaration(IOperatorDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.InterfaceDeclarationStub)
      {
        if ((short) node.parent.GetChildRole(node) != 122) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IInterfaceDeclaration)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IInterfaceDeclaration GetByPropertyDeclaration(IPropertyDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.InterfaceDeclarationStub)
      {
        if ((short) node.parent.GetChildRole(node) != 121) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IInterfaceDeclaration)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IInterfaceDeclaration GetBySubDeclaration(IMethodDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.InterfaceDeclarationStub)
      {
        if ((short) node.parent.GetChildRole(node) != 116) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IInterfaceDeclaration)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IInterfaceDeclaration GetByTypeDeclaration(INamespaceMemberDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.InterfaceDeclarationStub)
      {
        // Any INamespaceMemberDeclaration is accepted as input, but only one sitting in role 110
        // of the interface stub gets a result.
        if ((short) node.parent.GetChildRole(node) != 110) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IInterfaceDeclaration)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IInterfaceDeclaration GetByTypeParameterDeclaration(ITypeParameterDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      // First hop: the type parameter must sit in a TypeParameterListStub in role 103, otherwise
      // null is returned before the interface is looked at.
      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.TypeParameterListStub)
      {
        if ((short) node.parent.GetChildRole(node) != 103) return null;
      
        // From here node is the list, so the next check asks for the list's role in its parent,
        // not the type parameter's.
        node = node.parent;
      }
      else
      {
        return null;
      }

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.InterfaceDeclarationStub)
      {
        // Trace: type parameter in role 103 of a list, and the list in role 27 of an
        // InterfaceDeclarationStub, returns that interface. A list whose parent is another type,
        // or a list in any other role, gives null.
        if ((short) node.parent.GetChildRole(node) != 27) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IInterfaceDeclaration)((object)node);
    }
  }


  /// <summary>
  /// Declares no lookups; the private constructor keeps it from being instantiated.
  /// </summary>
  public sealed class ElseStatementNavigator
  {
    private ElseStatementNavigator()
    {
    }
  }


  /// <summary>
  /// Same shape as AssignmentStatementNavigator, with roles 23 and 25, but the parent must be a
  /// LogicalAndExpressionStub.
  /// </summary>
  public sealed class LogicalAndExpressionNavigator
  {
    private LogicalAndExpressionNavigator()
    {
    }


    // Get owner element for specified component when owner exists
    public static ILogicalAndExpression GetByLeftExpr(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.LogicalAndExpressionStub)
      {
        // Role 23 under this parent; the matching role for the right-hand lookup is 25, so one
        // operand never answers both methods.
        if ((short) node.parent.GetChildRole(node) != 23) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (ILogicalAndExpression)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static ILogicalAndExpression GetByRightExpr(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.LogicalAndExpressionStub)
      {
        if ((short) node.parent.GetChildRole(node) != 25) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (ILogicalAndExpression)((object)node);
    }
  }


  /// <summary>
  /// Finds the for statement owning a loop part; its four lookups all need a ForStatementStub
  /// parent and accept roles 107, 102, 105 and 109 respectively.
  /// </summary>
  public sealed class ForStatementNavigator
  {
    private ForStatementNavigator()
    {
    }


    // Get owner element for specified component when owner exists
    public static IForStatement GetByEndExpression(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ForStatementStub)
      {
        if ((short) node.parent.GetChildRole(node) != 107) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IForStatement)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IForStatement GetByLoopVariable(IVBTreeNode param)
    {
      if (param == null) return null;

      // This lookup takes any IVBTreeNode rather than an expression, yet the argument must still
      // be a CompositeElement for the cast to succeed.
      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ForStatementStub)
      {
        if ((short) node.parent.GetChildRole(node) != 102) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IForStatement)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IForStatement GetByStartExpression(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ForStatementStub)
      {
        // Role 105 here against 107 in GetByEndExpression: the same expression node can match only
        // one of the for-statement lookups.
        if ((short) node.parent.GetChildRole(node) != 105) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IForStatement)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IForStatement GetByStepExpression(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ForStatementStub)
      {
        if ((short) node.parent.GetChildRole(node) != 109) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IForStatement)((object)node);
    }
  }


  /// <summary>
  /// Declares no lookups; the private constructor keeps it from being instantiated.
  /// </summary>
  public sealed class OptionStatementNavigator
  {
    private OptionStatementNavigator()
    {
    }
  }


  /// <summary>
  /// Mirrors LogicalAndExpressionNavigator with the same roles 23 and 25, but the parent must be a
  /// LogicalOrExpressionStub.
  /// </summary>
  public sealed class LogicalOrExpressionNavigator
  {
    private LogicalOrExpressionNavigator()
    {
    }


    // Get owner element for specified component when owner exists
    public static ILogicalOrExpression GetByLeftExpr(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.LogicalOrExpressionStub)
      {
        // A child under a LogicalAndExpressionStub fails the type test above and returns null,
        // even in role 23.
        if ((short) node.parent.GetChildRole(node) != 23) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (ILogicalOrExpression)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static ILogicalOrExpression GetByRightExpr(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.LogicalOrExpressionStub)
      {
        if ((short) node.parent.GetChildRole(node) != 25) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (ILogicalOrExpression)((object)node);
    }
  }


  /// <summary>
  /// Finds the else-if statement owning an expression through one parent and role check.
  /// </summary>
  public sealed class ElseIfStatementNavigator
  {
    private ElseIfStatementNavigator()
    {
    }


    // Get owner element for specified component when owner exists
    public static IElseIfStatement GetByExpression(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElseIfStatementStub)
      {
        // Only role 102 under an ElseIfStatementStub is accepted.
        if ((short) node.parent.GetChildRole(node) != 102) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IElseIfStatement)((object)node);
    }
  }


  /// <summary>
  /// Declares no lookups; the private constructor keeps it from being instantiated.
  /// </summary>
  public sealed class VariableInitializerNavigator
  {
    private VariableInitializerNavigator()
    {
    }
  }


  /// <summary>
  /// Finds the cast expression owning an operand through one parent and role check.
  /// </summary>
  public sealed class CastExpressionNavigator
  {
    private CastExpressionNavigator()
    {
    }


    // Get owner element for specified component when owner exists
    public static ICastExpression GetByExpression(IExpression param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.CastExpressionStub)
      {
        // Role 103 is also required of type parameters in TypeParameterListStub; the parent type
        // test keeps the two apart.
        if ((short) node.parent.GetChildRole(node) != 103) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (ICastExpression)((object)node);
    }
  }


  /// <summary>
  /// Declares no lookups; the private constructor keeps it from being instantiated.
  /// </summary>
  public sealed class VBDeclarationNavigator
  {
    private VBDeclarationNavigator()
    {
    }
  }


  /// <summary>
  /// Finds the event declaration owning an accessor, parameter, type reference or type parameter.
  /// Two lookups go straight to the event stub; the parameter and type-parameter lookups climb
  /// through a list node first.
  /// </summary>
  public sealed class EventDeclarationNavigator
  {
    private EventDeclarationNavigator()
    {
    }


    // Get owner element for specified component when owner exists
    public static IEventDeclaration GetByAccessorDeclaration(IAccessorDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.EventDeclarationStub)
      {
        // An accessor is accepted only in role 111 of the event stub.
        if ((short) node.parent.GetChildRole(node) != 111) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IEventDeclaration)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IEventDeclaration GetByParameterDeclaration(IParameterDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      // First hop: the parameter must sit in role 102 of a ParameterListStub; otherwise null is
      // returned without looking further up.
      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.ParameterListStub)
      {
        if ((short) node.parent.GetChildRole(node) != 102) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.EventDeclarationStub)
      {
        // Trace: parameter in role 102 of a list, and the list in role 33 of an
        // EventDeclarationStub, returns the event. A list in any other role gives null.
        if ((short) node.parent.GetChildRole(node) != 33) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IEventDeclaration)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IEventDeclaration GetByType(IReferenceName param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.EventDeclarationStub)
      {
        // The type reference must fill role 30 of the event stub.
        if ((short) node.parent.GetChildRole(node) != 30) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IEventDeclaration)((object)node);
    }


    // Get owner element for specified component when owner exists
    public static IEventDeclaration GetByTypeParameterDeclaration(ITypeParameterDeclaration param)
    {
      if (param == null) return null;

      var node = (CompositeElement)((object)param);

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.TypeParameterListStub)
      {
        // Same chain as InterfaceDeclarationNavigator.GetByTypeParameterDeclaration, with roles
        // 103 and then 27, but the second hop needs an EventDeclarationStub.
        if ((short) node.parent.GetChildRole(node) != 103) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      if (node.parent is JetBrains.MelbeTra.VB.Psi.Impl.Tree.EventDeclarationStub)
      {
        // node is the list here; a list under an interface rather than an event fails this type
        // test and gives null.
        if ((short) node.parent.GetChildRole(node) != 27) return null;
      
        node = node.parent;
      }
      else
      {
        return null;
      }

      return (IEventDeclaration)((object)node);
    }
  }
}
