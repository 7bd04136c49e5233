/*
 * Walks a VB syntax tree by recursion, with one static method per node kind. Each method reads
 * every generated getter of its node and hands each result to the method for that result's kind. A
 * method first asks CanVisitFurther whether to go on, then passes the node to VisitElement with
 * its depth and the name of the getter that produced it, then recurses into children at depth plus
 * one. List getters are walked element by element, and every element gets the same caller name.
 * Abstract kinds such as declared type usages are routed to the method for their concrete kind,
 * and an unrecognised kind fails an NUnit assertion.
 */
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using System;

  using NUnit.Framework;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

  /// <summary>
  ///   Class provides functionality to test generated node getters.
  ///    <para>
  ///      Generated getters are static members of class <see cref = "PsiGeneratedGetterTestUtil" />.
  ///    </para>
  ///    <example>
  ///      This is an example of static method named "TestXXXXNode" where XXXX should be an arbitrary IElementType name:
  ///      <code>
  ///        internal static void TestIReceiverSelectorNode(int level, JetBrains.MelbeTra.Psi.Tree.IReceiverSelectorNode param, string caller)
  ///        {
  ///          if (!CanVisitFurther(param))
  ///          {
  ///            return;
  ///          }
  ///          VisitElement(level, param, caller);
  ///          {
  ///            JetBrains.MelbeTra.Psi.Tree.IReceiverSelectorExpression[] list = param.AdditionalQualifiers;
  ///            foreach (JetBrains.MelbeTra.Psi.Tree.IReceiverSelectorExpression element in list)
  ///            {
  ///              TestIReceiverSelectorExpressionNode(level+1, element, "AdditionalQualifiers");
  ///            }
  ///          }
  ///          {
  ///            JetBrains.MelbeTra.Psi.Tree.IReceiverSelectorExpressionNode element = param.FirstQualifier;
  ///            TestIReceiverSelectorExpressionNode(level+1, element, "FirstQualifier");
  ///          }
  ///        }
  /// </code>
  ///    </example>
  /// </summary>
  public partial class PsiGeneratedGetterTestUtil : PsiGetterTestUtil
  {
    /// <summary>
    /// Visits a catch variable declaration, then its As keyword, name and type in that fixed order.
    /// The order of the blocks sets the order in which VisitElement receives siblings, so moving a
    /// block changes that sequence.
    /// </summary>
    internal static void TestCatchVariableDeclarationNode(int level, JetBrains.MelbeTra.VB.Psi.ICatchVariableDeclarationNode param, string caller)
    {
      // This gate runs before anything is recorded. When CanVisitFurther returns false, neither
      // this node nor any of its children reaches VisitElement, and the recursion on this branch
      // ends here.
      if (!CanVisitFurther(param))
      {
        return;
      }

      // The node is recorded at the depth it was called with and under the parent's getter name,
      // while its children go to level + 1. For example, a declaration visited at level 2 has its
      // As keyword, Name and Type recorded at level 3.
      VisitElement(level, param, caller);
      {
        // Each getter is read inside its own block so the local name element can be reused. The
        // value is passed on without any check, so whatever the getter returns, null included,
        // reaches the CanVisitFurther call at the start of the child method.
        JetBrains.MelbeTra.Psi.ITokenNode element = param.AsKeyword;
        TestTokenNode(level + 1, element, "AsKeyword");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode element = param.Name;
        TestVBIdentifierNode(level + 1, element, "Name");
      }
      {
        JetBrains.MelbeTra.VB.Psi.ITypeUsageNode element = param.Type;
        TestTypeUsageNode(level + 1, element, "Type");
      }
    }

    /// <summary>
    /// No getters are read for a charset modifier, so only the node itself is recorded and the walk
    /// goes no deeper here.
    /// </summary>
    internal static void TestCharsetModifierNode(int level, JetBrains.MelbeTra.VB.Psi.ICharsetModifierNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
    }

    /// <summary>
    /// Visits an Inherits clause: the Inherits keyword token first, then the inherited type usage.
    /// </summary>
    internal static void TestClassBaseClauseNode(int level, JetBrains.MelbeTra.VB.Psi.IClassBaseClauseNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.InheritsKeyword;
        TestTokenNode(level + 1, element, "InheritsKeyword");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IDeclaredTypeUsageNode element = param.InheritsType;
        // The declared type usage goes through a dispatcher that records nothing itself and
        // forwards the node, at this same level + 1, to the user-declared or predefined method.
        TestDeclaredTypeUsageNode(level + 1, element, "InheritsType");
      }
    }

    /// <summary>
    /// The longest walker in this part. It first visits the node-typed getters in name order, then
    /// walks the member lists again through IClassDeclaration. A member reachable through both
    /// kinds of getter is therefore visited once under each name, such as
    /// ConstructorDeclarationsNode and ConstructorDeclarations.
    /// </summary>
    internal static void TestClassDeclarationNode(int level, JetBrains.MelbeTra.VB.Psi.IClassDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        // The cast binds the call to the AttributeList declared on ITypeDeclarationNode instead of
        // to any member of that name visible on IClassDeclarationNode.
        JetBrains.MelbeTra.VB.Psi.IAttributeListNode element = ((JetBrains.MelbeTra.VB.Psi.ITypeDeclarationNode)param).AttributeList;
        TestAttributeListNode(level + 1, element, "AttributeList");
      }
      {
        // The base clause re-enters TestClassBaseClauseNode above, so the Inherits keyword and
        // type appear two levels below the class.
        JetBrains.MelbeTra.VB.Psi.IClassBaseClauseNode element = param.BaseClause;
        TestClassBaseClauseNode(level + 1, element, "BaseClause");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ClassKeyword;
        TestTokenNode(level + 1, element, "ClassKeyword");
      }
      {
        // Arrays are iterated directly, so the getter must return an array and not null, or
        // foreach throws. An empty array records nothing for that getter, and each element is
        // recorded at the same depth under the same caller name.
        JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode[] list = param.ConstructorDeclarationsNode;
        foreach (JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode element in list)
        {
          TestConstructorDeclarationNode(level + 1, element, "ConstructorDeclarationsNode");
        }
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.EndClass;
        TestTokenNode(level + 1, element, "EndClass");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode[] list = param.EventDeclarationsNode;
        foreach (JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode element in list)
        {
          TestEventDeclarationNode(level + 1, element, "EventDeclarationsNode");
        }
      }
      {
        // Functions and subs share the element type and are both sent to
        // TestMethodDeclarationNode. Only the caller string, FunctionDeclarationsNode or
        // SubDeclarationsNode, tells the two lists apart.
        JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode[] list = param.FunctionDeclarationsNode;
        foreach (JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode element in list)
        {
          TestMethodDeclarationNode(level + 1, element, "FunctionDeclarationsNode");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.ITypeImplementsClauseNode[] list = param.ImplementsClauses;
        foreach (JetBrains.MelbeTra.VB.Psi.ITypeImplementsClauseNode element in list)
        {
          TestTypeImplementsClauseNode(level + 1, element, "ImplementsClauses");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.IModifierListNode element = ((JetBrains.MelbeTra.VB.Psi.ITypeDeclarationNode)param).ModifierList;
        TestModifierListNode(level + 1, element, "ModifierList");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode element = ((JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode)param).Name;
        TestVBIdentifierNode(level + 1, element, "Name");
      }
      {
        // Operator declarations get their own list and their own test method, separate from
        // functions and subs.
        JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode[] list = param.OperatorDeclarationsNode;
        foreach (JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode element in list)
        {
          TestOperatorDeclarationNode(level + 1, element, "OperatorDeclarationsNode");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode[] list = param.PropertyDeclarationsNode;
        foreach (JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode element in list)
        {
          TestPropertyDeclarationNode(level + 1, element, "PropertyDeclarationsNode");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode[] list = param.SubDeclarationsNode;
        foreach (JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode element in list)
        {
          TestMethodDeclarationNode(level + 1, element, "SubDeclarationsNode");
        }
      }
      {
        // Nested type declarations are walked through TestNamespaceMemberDeclarationNode. Each
        // nesting step adds one more level below the enclosing class.
        JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode[] list = param.TypeDeclarationsNode;
        foreach (JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode element in list)
        {
          TestNamespaceMemberDeclarationNode(level + 1, element, "TypeDeclarationsNode");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.ITypeParameterListNode element = param.TypeParameterList;
        TestTypeParameterListNode(level + 1, element, "TypeParameterList");
      }
      {
        // Line terminators come from _ITypeMemberOwnerDeclarationNode through a cast, and each
        // token is handed to TestTokenNode under the shared name lineTerminator.
        JetBrains.MelbeTra.Psi.ITokenNode[] list = ((JetBrains.MelbeTra.VB.Psi._ITypeMemberOwnerDeclarationNode)param).lineTerminator;
        foreach (JetBrains.MelbeTra.Psi.ITokenNode element in list)
        {
          TestTokenNode(level + 1, element, "lineTerminator");
        }
      }
      {
        // From here on, the lists come from IClassDeclaration, whose element types are not the
        // node interfaces. Each element is cast back to the node interface before recursing, and
        // that cast throws InvalidCastException for any element that does not implement it.
        JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IClassDeclaration)param).ConstructorDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration element in list)
        {
          TestConstructorDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode)element, "ConstructorDeclarations");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.IEventDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IClassDeclaration)param).EventDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.IEventDeclaration element in list)
        {
          TestEventDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode)element, "EventDeclarations");
        }
      }
      {
        // FunctionDeclarations and SubDeclarations again share one element type and one test
        // method, differing only in the caller string.
        JetBrains.MelbeTra.VB.Psi.IMethodDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IClassDeclaration)param).FunctionDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.IMethodDeclaration element in list)
        {
          TestMethodDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode)element, "FunctionDeclarations");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IClassDeclaration)param).OperatorDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration element in list)
        {
          TestOperatorDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode)element, "OperatorDeclarations");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IClassDeclaration)param).PropertyDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration element in list)
        {
          TestPropertyDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode)element, "PropertyDeclarations");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.IMethodDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IClassDeclaration)param).SubDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.IMethodDeclaration element in list)
        {
          TestMethodDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode)element, "SubDeclarations");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IClassDeclaration)param).TypeDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration element in list)
        {
          TestNamespaceMemberDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode)element, "TypeDeclarations");
        }
      }
      {
        // Type parameters are reached only through IClassDeclaration here. The node-side
        // TypeParameterList visited earlier is a separate getter with its own method.
        JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IClassDeclaration)param).TypeParameterDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration element in list)
        {
          TestTypeParameterDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclarationNode)element, "TypeParameterDeclarations");
        }
      }
    }

    /// <summary>
    /// A concatenation is walked as a binary expression. Left operand, operator token and right
    /// operand come from IVBBinaryExpressionNode, then both operands are read a second time through
    /// the expression-level getters.
    /// </summary>
    internal static void TestConcatenationExpressionNode(int level, JetBrains.MelbeTra.VB.Psi.IConcatenationExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        // The cast to IVBBinaryExpressionNode is needed because LeftExprNode, OpSign and
        // RightExprNode are read through that interface, not through IConcatenationExpressionNode.
        JetBrains.MelbeTra.VB.Psi.IExpressionNode element = ((JetBrains.MelbeTra.VB.Psi.IVBBinaryExpressionNode)param).LeftExprNode;
        TestExpressionNode(level + 1, element, "LeftExprNode");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = ((JetBrains.MelbeTra.VB.Psi.IVBBinaryExpressionNode)param).OpSign;
        TestTokenNode(level + 1, element, "OpSign");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IExpressionNode element = ((JetBrains.MelbeTra.VB.Psi.IVBBinaryExpressionNode)param).RightExprNode;
        TestExpressionNode(level + 1, element, "RightExprNode");
      }
      {
        // The double cast, first to IConcatenationExpression and then to IVBBinaryExpression,
        // selects the LeftExpr declared on IVBBinaryExpression. The result is cast back to
        // IExpressionNode so the same expression method can take it, and that cast throws if the
        // operand is not a node.
        JetBrains.MelbeTra.VB.Psi.IExpression element = ((JetBrains.MelbeTra.VB.Psi.IVBBinaryExpression)(JetBrains.MelbeTra.VB.Psi.IConcatenationExpression)param).LeftExpr;
        TestExpressionNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IExpressionNode)element, "LeftExpr");
      }
      {
        // RightExpr takes the same route as LeftExpr, so each operand is recorded under two caller
        // names: RightExprNode and RightExpr.
        JetBrains.MelbeTra.VB.Psi.IExpression element = ((JetBrains.MelbeTra.VB.Psi.IVBBinaryExpression)(JetBrains.MelbeTra.VB.Psi.IConcatenationExpression)param).RightExpr;
        TestExpressionNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IExpressionNode)element, "RightExpr");
      }
    }

    /// <summary>
    /// Visits a constant preprocessor directive: its keyword, equals sign, value expression, name,
    /// and finally the directive marker token.
    /// </summary>
    internal static void TestConstPreprocessorDirectiveNode(int level, JetBrains.MelbeTra.VB.Psi.IConstPreprocessorDirectiveNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ConstKeyword;
        TestTokenNode(level + 1, element, "ConstKeyword");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.EqSign;
        TestTokenNode(level + 1, element, "EqSign");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IExpressionNode element = param.Expression;
        TestExpressionNode(level + 1, element, "Expression");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode element = param.Name;
        TestVBIdentifierNode(level + 1, element, "Name");
      }
      {
        // Sharp is read through IPreprocessorDirectiveNode. The ElseIf and Else directive walkers
        // below read their marker through the same cast.
        JetBrains.MelbeTra.Psi.ITokenNode element = ((JetBrains.MelbeTra.VB.Psi.IPreprocessorDirectiveNode)param).Sharp;
        TestTokenNode(level + 1, element, "Sharp");
      }
    }

    /// <summary>
    /// Visits a constant declaration's As keyword, equals sign, initializer expression, name and
    /// type usage, in that order.
    /// </summary>
    internal static void TestConstantDeclarationNode(int level, JetBrains.MelbeTra.VB.Psi.IConstantDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.AsKeyword;
        TestTokenNode(level + 1, element, "AsKeyword");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.EqSign;
        TestTokenNode(level + 1, element, "EqSign");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IExpressionNode element = param.Initializer;
        TestExpressionNode(level + 1, element, "Initializer");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode element = param.Name;
        TestVBIdentifierNode(level + 1, element, "Name");
      }
      {
        JetBrains.MelbeTra.VB.Psi.ITypeUsageNode element = param.Type;
        TestTypeUsageNode(level + 1, element, "Type");
      }
    }

    /// <summary>
    /// Visits a constructor's attributes, body block, closing tokens, modifiers, New keyword,
    /// parameter list, Sub keyword and line terminators. It then walks the parameters again through
    /// IConstructorDeclaration.
    /// </summary>
    internal static void TestConstructorDeclarationNode(int level, JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.VB.Psi.IAttributeListNode element = param.AttributeList;
        TestAttributeListNode(level + 1, element, "AttributeList");
      }
      {
        // The body block goes to TestBlockNode, which holds the constructor's statements, so
        // statement depth starts two levels below the constructor.
        JetBrains.MelbeTra.VB.Psi.IBlockNode element = param.Block;
        TestBlockNode(level + 1, element, "Block");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.EndSub;
        TestTokenNode(level + 1, element, "EndSub");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IModifierListNode element = param.ModifierList;
        TestModifierListNode(level + 1, element, "ModifierList");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.NewKeyword;
        TestTokenNode(level + 1, element, "NewKeyword");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IParameterListNode element = param.ParameterList;
        TestParameterListNode(level + 1, element, "ParameterList");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.SubKeyword;
        TestTokenNode(level + 1, element, "SubKeyword");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode[] list = param.lineTerminator;
        foreach (JetBrains.MelbeTra.Psi.ITokenNode element in list)
        {
          TestTokenNode(level + 1, element, "lineTerminator");
        }
      }
      {
        // Parameters come as IParameterDeclaration and are cast back to IParameterDeclarationNode.
        // A parameter that is not a node makes the cast throw rather than be skipped.
        JetBrains.MelbeTra.VB.Psi.IParameterDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration)param).ParameterDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.IParameterDeclaration element in list)
        {
          TestParameterDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IParameterDeclarationNode)element, "ParameterDeclarations");
        }
      }
    }

    /// <summary>
    /// A Continue statement has two token children, the Continue keyword and the token read by
    /// ContinueKind, and both are visited as plain tokens.
    /// </summary>
    internal static void TestContinueStatementNode(int level, JetBrains.MelbeTra.VB.Psi.IContinueStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ContinueKeyword;
        TestTokenNode(level + 1, element, "ContinueKeyword");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ContinueKind;
        TestTokenNode(level + 1, element, "ContinueKind");
      }
    }

    /// <summary>
    /// This is a dispatcher, not a walker. It records nothing itself and hands the node to the
    /// method for its concrete kind.
    /// </summary>
    internal static void TestDeclaredTypeUsageNode(int level, JetBrains.MelbeTra.VB.Psi.IDeclaredTypeUsageNode param, string caller)
    {
      // The gate here stops the walk before the type checks when CanVisitFurther returns false, so
      // a node that would fail the checks below never reaches the assertion.
      if (!CanVisitFurther(param))
      {
        return;
      }

      // The user-declared kind is tested first, so a node implementing both interfaces would only
      // ever reach TestUserDeclaredTypeUsageNode.
      if (param is JetBrains.MelbeTra.VB.Psi.IUserDeclaredTypeUsageNode)
      {
        // The node is forwarded with the same level and caller, so it is recorded once, at the
        // depth the parent asked for. The target method calls CanVisitFurther again before
        // recording.
        TestUserDeclaredTypeUsageNode(level, (JetBrains.MelbeTra.VB.Psi.IUserDeclaredTypeUsageNode)param, caller);
        return;
      }

      if (param is JetBrains.MelbeTra.VB.Psi.IPredefinedDeclaredTypeUsageNode)
      {
        TestPredefinedDeclaredTypeUsageNode(level, (JetBrains.MelbeTra.VB.Psi.IPredefinedDeclaredTypeUsageNode)param, caller);
        return;
      }

      // This line is reached only by a declared type usage that is neither kind. The failed
      // assertion stops the test instead of letting the node go unvisited.
      NUnit.Framework.Assertion.Assert(false);
    }

    /// <summary>
    /// Visits a delegate declaration. Each getter is read regardless of which keywords are present,
    /// so both FunctionKeyword and SubKeyword are handed on, and the child method's gate decides
    /// what happens to an absent one.
    /// </summary>
    internal static void TestDelegateDeclarationNode(int level, JetBrains.MelbeTra.VB.Psi.IDelegateDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.AsKeyword;
        TestTokenNode(level + 1, element, "AsKeyword");
      }
      {
        // AttributeList, ModifierList and Name are read through ITypeDeclarationNode and
        // INamespaceMemberDeclarationNode, following the same casts as the class walker.
        JetBrains.MelbeTra.VB.Psi.IAttributeListNode element = ((JetBrains.MelbeTra.VB.Psi.ITypeDeclarationNode)param).AttributeList;
        TestAttributeListNode(level + 1, element, "AttributeList");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.DelegateKeyword;
        TestTokenNode(level + 1, element, "DelegateKeyword");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.FunctionKeyword;
        TestTokenNode(level + 1, element, "FunctionKeyword");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IHandlesOrImplementsClauseNode element = param.HandlesOrImplements;
        TestHandlesOrImplementsClauseNode(level + 1, element, "HandlesOrImplements");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IModifierListNode element = ((JetBrains.MelbeTra.VB.Psi.ITypeDeclarationNode)param).ModifierList;
        TestModifierListNode(level + 1, element, "ModifierList");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode element = ((JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode)param).Name;
        TestVBIdentifierNode(level + 1, element, "Name");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IParameterListNode element = param.ParameterList;
        TestParameterListNode(level + 1, element, "ParameterList");
      }
      {
        // The return-value attributes are a separate list from the delegate's own attributes. Both
        // go to TestAttributeListNode and are told apart only by caller name.
        JetBrains.MelbeTra.VB.Psi.IAttributeListNode element = param.ReturnAttributeList;
        TestAttributeListNode(level + 1, element, "ReturnAttributeList");
      }
      {
        JetBrains.MelbeTra.VB.Psi.ITypeUsageNode element = param.ReturnType;
        TestTypeUsageNode(level + 1, element, "ReturnType");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.SubKeyword;
        TestTokenNode(level + 1, element, "SubKeyword");
      }
      {
        JetBrains.MelbeTra.VB.Psi.ITypeParameterListNode element = param.TypeParameterList;
        TestTypeParameterListNode(level + 1, element, "TypeParameterList");
      }
      {
        // Parameters and type parameters are read last through IDelegateDeclaration, and each
        // element is cast back to its node interface before recursing.
        JetBrains.MelbeTra.VB.Psi.IParameterDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IDelegateDeclaration)param).ParameterDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.IParameterDeclaration element in list)
        {
          TestParameterDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IParameterDeclarationNode)element, "ParameterDeclarations");
        }
      }
      {
        JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration[] list = ((JetBrains.MelbeTra.VB.Psi.IDelegateDeclaration)param).TypeParameterDeclarations;
        foreach (JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration element in list)
        {
          TestTypeParameterDeclarationNode(level + 1, (JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclarationNode)element, "TypeParameterDeclarations");
        }
      }
    }

    /// <summary>
    /// Visits a dictionary access, such as the bang form base!name. The argument is visited as an
    /// identifier, followed by the base expression and the exclamation token.
    /// </summary>
    internal static void TestDictionaryAccessExpressionNode(int level, JetBrains.MelbeTra.VB.Psi.IDictionaryAccessExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode element = param.Argument;
        TestVBIdentifierNode(level + 1, element, "Argument");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IPrimaryExpressionNode element = param.BaseExpressionNode;
        TestPrimaryExpressionNode(level + 1, element, "BaseExpressionNode");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ExclSign;
        TestTokenNode(level + 1, element, "ExclSign");
      }
      {
        // BaseExpression from IDictionaryAccessExpression is cast back to IPrimaryExpressionNode.
        // The base is therefore recorded twice, as BaseExpressionNode and as BaseExpression.
        JetBrains.MelbeTra.VB.Psi.IPrimaryExpression element = ((JetBrains.MelbeTra.VB.Psi.IDictionaryAccessExpression)param).BaseExpression;
        TestPrimaryExpressionNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IPrimaryExpressionNode)element, "BaseExpression");
      }
    }

    /// <summary>
    /// Visits a Do loop. Both the post-condition and the pre-condition getters are read every time,
    /// so whichever one is present is visited, and the child method's gate handles the other.
    /// </summary>
    internal static void TestDoLoopStatementNode(int level, JetBrains.MelbeTra.VB.Psi.IDoLoopStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        // Block and lineTerminator are read through ILoopStatementNode, the interface that
        // declares them for every loop kind.
        JetBrains.MelbeTra.VB.Psi.IBlockNode element = ((JetBrains.MelbeTra.VB.Psi.ILoopStatementNode)param).Block;
        TestBlockNode(level + 1, element, "Block");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.DoKeyword;
        TestTokenNode(level + 1, element, "DoKeyword");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.LoopKeyword;
        TestTokenNode(level + 1, element, "LoopKeyword");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IWhileUntilConditionNode element = param.PostConditionNode;
        TestWhileUntilConditionNode(level + 1, element, "PostConditionNode");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IWhileUntilConditionNode element = param.PreConditionNode;
        TestWhileUntilConditionNode(level + 1, element, "PreConditionNode");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode[] list = ((JetBrains.MelbeTra.VB.Psi.ILoopStatementNode)param).lineTerminator;
        foreach (JetBrains.MelbeTra.Psi.ITokenNode element in list)
        {
          TestTokenNode(level + 1, element, "lineTerminator");
        }
      }
      {
        // The conditions are read again through IDoLoopStatement and cast back to
        // IWhileUntilConditionNode, which throws for a condition that is not a node.
        JetBrains.MelbeTra.VB.Psi.IWhileUntilCondition element = ((JetBrains.MelbeTra.VB.Psi.IDoLoopStatement)param).PostCondition;
        TestWhileUntilConditionNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IWhileUntilConditionNode)element, "PostCondition");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IWhileUntilCondition element = ((JetBrains.MelbeTra.VB.Psi.IDoLoopStatement)param).PreCondition;
        TestWhileUntilConditionNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IWhileUntilConditionNode)element, "PreCondition");
      }
    }

    /// <summary>
    /// Visits an ElseIf preprocessor directive: its keyword, condition expression, marker token and
    /// Then keyword.
    /// </summary>
    internal static void TestElseIfPreprocessorDirectiveNode(int level, JetBrains.MelbeTra.VB.Psi.IElseIfPreprocessorDirectiveNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ElseIfKeyword;
        TestTokenNode(level + 1, element, "ElseIfKeyword");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IExpressionNode element = param.Expression;
        TestExpressionNode(level + 1, element, "Expression");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = ((JetBrains.MelbeTra.VB.Psi.IPreprocessorDirectiveNode)param).Sharp;
        TestTokenNode(level + 1, element, "Sharp");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ThenKeyword;
        TestTokenNode(level + 1, element, "ThenKeyword");
      }
    }

    /// <summary>
    /// Visits an ElseIf statement's body block, keyword, condition, Then keyword and line
    /// terminators. It then reads the condition again through IElseIfStatement.
    /// </summary>
    internal static void TestElseIfStatementNode(int level, JetBrains.MelbeTra.VB.Psi.IElseIfStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.VB.Psi.IBlockNode element = param.Block;
        TestBlockNode(level + 1, element, "Block");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ElseIfKeyword;
        TestTokenNode(level + 1, element, "ElseIfKeyword");
      }
      {
        JetBrains.MelbeTra.VB.Psi.IExpressionNode element = param.ExpressionNode;
        TestExpressionNode(level + 1, element, "ExpressionNode");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ThenKeyword;
        TestTokenNode(level + 1, element, "ThenKeyword");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode[] list = param.lineTerminator;
        foreach (JetBrains.MelbeTra.Psi.ITokenNode element in list)
        {
          TestTokenNode(level + 1, element, "lineTerminator");
        }
      }
      {
        // The condition is cast back to IExpressionNode, so the same condition node is recorded
        // under both ExpressionNode and Expression.
        JetBrains.MelbeTra.VB.Psi.IExpression element = ((JetBrains.MelbeTra.VB.Psi.IElseIfStatement)param).Expression;
        TestExpressionNode(level + 1, (JetBrains.MelbeTra.VB.Psi.IExpressionNode)element, "Expression");
      }
    }

    /// <summary>
    /// Visits an Else preprocessor directive: the Else keyword token and the directive marker token
    /// read through IPreprocessorDirectiveNode.
    /// </summary>
    internal static void TestElsePreprocessorDirectiveNode(int level, JetBrains.MelbeTra.VB.Psi.IElsePreprocessorDirectiveNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ElseKeyword;
        TestTokenNode(level + 1, element, "ElseKeyword");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = ((JetBrains.MelbeTra.VB.Psi.IPreprocessorDirectiveNode)param).Sharp;
        TestTokenNode(level + 1, element, "Sharp");
      }
    }

    /// <summary>
    /// Visits an Else statement: its block, then the Else keyword, then each line terminator, all
    /// one level below the statement.
    /// </summary>
    internal static void TestElseStatementNode(int level, JetBrains.MelbeTra.VB.Psi.IElseStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
      {
        JetBrains.MelbeTra.VB.Psi.IBlockNode element = param.Block;
        TestBlockNode(level + 1, element, "Block");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode element = param.ElseKeyword;
        TestTokenNode(level + 1, element, "ElseKeyword");
      }
      {
        JetBrains.MelbeTra.Psi.ITokenNode[] list = param.lineTerminator;
        foreach (JetBrains.MelbeTra.Psi.ITokenNode element in list)
        {
          TestTokenNode(level + 1, element, "lineTerminator");
        }
      }
    }

    /// <summary>
    /// An empty argument has no getters to visit, so the walk records the node and stops, as for
    /// the charset modifier.
    /// </summary>
    internal static void TestEmptyArgumentNode(int level, JetBrains.MelbeTra.VB.Psi.IEmptyArgumentNode param, string caller)
    {
      if (!CanVisitFurther(param))
      {
        return;
      }

      VisitElement(level, param, caller);
    }
  }
}
