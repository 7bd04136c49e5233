/*
 * Walks a Visual Basic syntax tree recursively, with one static handler per node kind, so that
 * every child getter of every reached node is called. Each handler first asks CanVisitFurther
 * whether to go on. It then passes the node to VisitElement with its depth and the name of the
 * getter that reached it, and calls the matching handler for every child at depth plus one. Where
 * a node kind also exposes children through a PSI interface such as IInterfaceDeclaration, those
 * interface getters are read after the node getters and each result is cast back to its node type,
 * so the same children are reached twice under different names. Abstract kinds such as loop
 * statements and method declarations are routed by runtime type to a concrete handler, and a kind
 * with no branch fails an NUnit assertion.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  public partial class PsiGeneratedGetterTestUtil : PsiGetterTestUtil
  {
    /// <summary>
    /// Children are visited in the order of their getter names, not their position in the source:
    /// AttributeList first, then ConstructorDeclarationsNode, EndInterface, and so on, with the
    /// lowercase lineTerminator last. So EndInterface is visited before InterfaceKeyword and Name.
    /// Every child goes at level + 1, so an interface at level 0 has its AttributeList at level 1,
    /// and that list's own children at level 2.
    /// </summary>
    internal static void TestInterfaceDeclarationNode(int level, IInterfaceDeclarationNode param, string caller)
    {
      // This is checked before VisitElement, so when CanVisitFurther refuses, neither this node
      // nor any of its children is visited.
      if (!CanVisitFurther(param))
        return;

      // caller carries the getter name the parent used, such as "TypeDeclarationsNode", and not
      // the name of a method. The same node kind can therefore arrive under different caller
      // values.
      VisitElement(level, param, caller);
      IAttributeListNode _ITypeDeclarationNode_AttributeList = param.AttributeList;
      TestAttributeListNode(level + 1, _ITypeDeclarationNode_AttributeList, "AttributeList");
      IConstructorDeclarationNode[] _ConstructorDeclarationsNode = param.ConstructorDeclarationsNode;
      // Each array getter must return an array. An empty one visits nothing, while a null one
      // would make foreach throw NullReferenceException.
      foreach (IConstructorDeclarationNode _ConstructorDeclarationsNode_it in _ConstructorDeclarationsNode)
        TestConstructorDeclarationNode(level + 1, _ConstructorDeclarationsNode_it, "ConstructorDeclarationsNode");
      ITokenNode _EndInterface = param.EndInterface;
      TestTokenNode(level + 1, _EndInterface, "EndInterface");
      IEventDeclarationNode[] _EventDeclarationsNode = param.EventDeclarationsNode;
      foreach (IEventDeclarationNode _EventDeclarationsNode_it in _EventDeclarationsNode)
        TestEventDeclarationNode(level + 1, _EventDeclarationsNode_it, "EventDeclarationsNode");
      // Function and Sub members are both typed IMethodDeclarationNode, so both go through
      // TestMethodDeclarationNode, which picks the concrete handler by runtime type.
      IMethodDeclarationNode[] _FunctionDeclarationsNode = param.FunctionDeclarationsNode;
      foreach (IMethodDeclarationNode _FunctionDeclarationsNode_it in _FunctionDeclarationsNode)
        TestMethodDeclarationNode(level + 1, _FunctionDeclarationsNode_it, "FunctionDeclarationsNode");
      IInterfaceBaseClauseNode[] _InheritsClauses = param.InheritsClauses;
      foreach (IInterfaceBaseClauseNode _InheritsClauses_it in _InheritsClauses)
        TestInterfaceBaseClauseNode(level + 1, _InheritsClauses_it, "InheritsClauses");
      ITokenNode _InterfaceKeyword = param.InterfaceKeyword;
      TestTokenNode(level + 1, _InterfaceKeyword, "InterfaceKeyword");
      IModifierListNode _ITypeDeclarationNode_ModifierList = param.ModifierList;
      TestModifierListNode(level + 1, _ITypeDeclarationNode_ModifierList, "ModifierList");
      IVBIdentifierNode _INamespaceMemberDeclarationNode_Name = param.Name;
      TestVBIdentifierNode(level + 1, _INamespaceMemberDeclarationNode_Name, "Name");
      IOperatorDeclarationNode[] _OperatorDeclarationsNode = param.OperatorDeclarationsNode;
      foreach (IOperatorDeclarationNode _OperatorDeclarationsNode_it in _OperatorDeclarationsNode)
        TestOperatorDeclarationNode(level + 1, _OperatorDeclarationsNode_it, "OperatorDeclarationsNode");
      IPropertyDeclarationNode[] _PropertyDeclarationsNode = param.PropertyDeclarationsNode;
      foreach (IPropertyDeclarationNode _PropertyDeclarationsNode_it in _PropertyDeclarationsNode)
        TestPropertyDeclarationNode(level + 1, _PropertyDeclarationsNode_it, "PropertyDeclarationsNode");
      IMethodDeclarationNode[] _SubDeclarationsNode = param.SubDeclarationsNode;
      foreach (IMethodDeclarationNode _SubDeclarationsNode_it in _SubDeclarationsNode)
        TestMethodDeclarationNode(level + 1, _SubDeclarationsNode_it, "SubDeclarationsNode");
      // Nested types are visited through the namespace member handler, so each element is handled
      // according to whatever kind it is.
      INamespaceMemberDeclarationNode[] _TypeDeclarationsNode = param.TypeDeclarationsNode;
      foreach (INamespaceMemberDeclarationNode _TypeDeclarationsNode_it in _TypeDeclarationsNode)
        TestNamespaceMemberDeclarationNode(level + 1, _TypeDeclarationsNode_it, "TypeDeclarationsNode");
      // The node view gives one TypeParameterList node. The interface view further down yields the
      // individual type parameter declarations instead.
      ITypeParameterListNode _TypeParameterList = param.TypeParameterList;
      TestTypeParameterListNode(level + 1, _TypeParameterList, "TypeParameterList");
      // Every line terminator token is visited under the same caller name, so they can be told
      // apart only by their order in the array.
      ITokenNode[] _lineTerminator = param.lineTerminator;
      foreach (ITokenNode _lineTerminator_it in _lineTerminator)
        TestTokenNode(level + 1, _lineTerminator_it, "lineTerminator");
      // From here on the IInterfaceDeclaration view is used. Each element is cast back to its node
      // interface before its handler is called, and an element that does not also implement that
      // node interface throws InvalidCastException at the cast.
      IConstructorDeclaration[] _IInterfaceDeclaration_ConstructorDeclarations = ((IInterfaceDeclaration)param).ConstructorDeclarations;
      foreach (IConstructorDeclaration _IInterfaceDeclaration_ConstructorDeclarations_it in _IInterfaceDeclaration_ConstructorDeclarations)
        TestConstructorDeclarationNode(level + 1, (IConstructorDeclarationNode) _IInterfaceDeclaration_ConstructorDeclarations_it, "ConstructorDeclarations");
      IEventDeclaration[] _IInterfaceDeclaration_EventDeclarations = ((IInterfaceDeclaration)param).EventDeclarations;
      foreach (IEventDeclaration _IInterfaceDeclaration_EventDeclarations_it in _IInterfaceDeclaration_EventDeclarations)
        TestEventDeclarationNode(level + 1, (IEventDeclarationNode) _IInterfaceDeclaration_EventDeclarations_it, "EventDeclarations");
      IMethodDeclaration[] _IInterfaceDeclaration_FunctionDeclarations = ((IInterfaceDeclaration)param).FunctionDeclarations;
      foreach (IMethodDeclaration _IInterfaceDeclaration_FunctionDeclarations_it in _IInterfaceDeclaration_FunctionDeclarations)
        TestMethodDeclarationNode(level + 1, (IMethodDeclarationNode) _IInterfaceDeclaration_FunctionDeclarations_it, "FunctionDeclarations");
      IOperatorDeclaration[] _IInterfaceDeclaration_OperatorDeclarations = ((IInterfaceDeclaration)param).OperatorDeclarations;
      foreach (IOperatorDeclaration _IInterfaceDeclaration_OperatorDeclarations_it in _IInterfaceDeclaration_OperatorDeclarations)
        TestOperatorDeclarationNode(level + 1, (IOperatorDeclarationNode) _IInterfaceDeclaration_OperatorDeclarations_it, "OperatorDeclarations");
      IPropertyDeclaration[] _IInterfaceDeclaration_PropertyDeclarations = ((IInterfaceDeclaration)param).PropertyDeclarations;
      foreach (IPropertyDeclaration _IInterfaceDeclaration_PropertyDeclarations_it in _IInterfaceDeclaration_PropertyDeclarations)
        TestPropertyDeclarationNode(level + 1, (IPropertyDeclarationNode) _IInterfaceDeclaration_PropertyDeclarations_it, "PropertyDeclarations");
      // Sub members come back as IMethodDeclaration, the same type as Function members, so both
      // are cast to IMethodDeclarationNode and dispatched again by runtime type.
      IMethodDeclaration[] _IInterfaceDeclaration_SubDeclarations = ((IInterfaceDeclaration)param).SubDeclarations;
      foreach (IMethodDeclaration _IInterfaceDeclaration_SubDeclarations_it in _IInterfaceDeclaration_SubDeclarations)
        TestMethodDeclarationNode(level + 1, (IMethodDeclarationNode) _IInterfaceDeclaration_SubDeclarations_it, "SubDeclarations");
      INamespaceMemberDeclaration[] _IInterfaceDeclaration_TypeDeclarations = ((IInterfaceDeclaration)param).TypeDeclarations;
      foreach (INamespaceMemberDeclaration _IInterfaceDeclaration_TypeDeclarations_it in _IInterfaceDeclaration_TypeDeclarations)
        TestNamespaceMemberDeclarationNode(level + 1, (INamespaceMemberDeclarationNode) _IInterfaceDeclaration_TypeDeclarations_it, "TypeDeclarations");
      // Unlike the node view, each type parameter declaration is handed to its own handler here
      // rather than reached through the list node.
      ITypeParameterDeclaration[] _IInterfaceDeclaration_TypeParameterDeclarations = ((IInterfaceDeclaration)param).TypeParameterDeclarations;
      foreach (ITypeParameterDeclaration _IInterfaceDeclaration_TypeParameterDeclarations_it in _IInterfaceDeclaration_TypeParameterDeclarations)
        TestTypeParameterDeclarationNode(level + 1, (ITypeParameterDeclarationNode) _IInterfaceDeclaration_TypeParameterDeclarations_it, "TypeParameterDeclarations");
    }

    /// <summary>
    /// The invocation target is visited twice: first as ExpressionNode, then as Expression through
    /// IInvocationStatement, cast back to IPrimaryExpressionNode.
    /// </summary>
    internal static void TestInvocationStatementNode(int level, IInvocationStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      // The Call keyword is a single token child, handed over as is like every other token getter
      // here.
      ITokenNode _CallKeyword = param.CallKeyword;
      TestTokenNode(level + 1, _CallKeyword, "CallKeyword");
      IPrimaryExpressionNode _ExpressionNode = param.ExpressionNode;
      TestPrimaryExpressionNode(level + 1, _ExpressionNode, "ExpressionNode");
      IPrimaryExpression _IInvocationStatement_Expression = ((IInvocationStatement)param).Expression;
      TestPrimaryExpressionNode(level + 1, (IPrimaryExpressionNode) _IInvocationStatement_Expression, "Expression");
    }

    /// <summary>
    /// Each binary expression handler visits the same children in the same order. The left operand,
    /// operator sign and right operand are read through the node getters. LeftExpr and RightExpr
    /// are then read again through IVBBinaryExpression, reached by casting first to the specific
    /// expression interface.
    /// </summary>
    internal static void TestIsExpressionNode(int level, IIsExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      // For a Is b the node getters give a, the Is token and b, all at level + 1. The interface
      // reads below add a and b once more.
      IExpressionNode _IVBBinaryExpressionNode_LeftExprNode = param.LeftExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_LeftExprNode, "LeftExprNode");
      ITokenNode _IVBBinaryExpressionNode_OpSign = param.OpSign;
      TestTokenNode(level + 1, _IVBBinaryExpressionNode_OpSign, "OpSign");
      IExpressionNode _IVBBinaryExpressionNode_RightExprNode = param.RightExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_RightExprNode, "RightExprNode");
      // The operand read through the expression interface must also be an IExpressionNode, or the
      // cast back throws InvalidCastException.
      IExpression _IVBBinaryExpression_LeftExpr = ((IVBBinaryExpression)(IIsExpression)param).LeftExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_LeftExpr, "LeftExpr");
      IExpression _IVBBinaryExpression_RightExpr = ((IVBBinaryExpression)(IIsExpression)param).RightExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_RightExpr, "RightExpr");
    }

    /// <summary>
    /// This has the same shape as TestIsExpressionNode. Only the specific interface in the double
    /// cast differs.
    /// </summary>
    internal static void TestIsNotExpressionNode(int level, IIsNotExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      IExpressionNode _IVBBinaryExpressionNode_LeftExprNode = param.LeftExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_LeftExprNode, "LeftExprNode");
      ITokenNode _IVBBinaryExpressionNode_OpSign = param.OpSign;
      TestTokenNode(level + 1, _IVBBinaryExpressionNode_OpSign, "OpSign");
      IExpressionNode _IVBBinaryExpressionNode_RightExprNode = param.RightExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_RightExprNode, "RightExprNode");
      IExpression _IVBBinaryExpression_LeftExpr = ((IVBBinaryExpression)(IIsNotExpression)param).LeftExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_LeftExpr, "LeftExpr");
      IExpression _IVBBinaryExpression_RightExpr = ((IVBBinaryExpression)(IIsNotExpression)param).RightExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_RightExpr, "RightExpr");
    }

    /// <summary>
    /// A label declaration has a single child, its name node, which gets its own handler.
    /// </summary>
    internal static void TestLabelDeclarationNode(int level, ILabelDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      ILabelNameNode _LabelName = param.LabelName;
      TestLabelNameNode(level + 1, _LabelName, "LabelName");
    }

    internal static void TestLabelNameNode(int level, ILabelNameNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      // Name is typed as a plain IVBTreeNode, so it goes to the general TestVBTreeNode rather than
      // a token or identifier handler.
      IVBTreeNode _Name = param.Name;
      TestVBTreeNode(level + 1, _Name, "Name");
    }

    internal static void TestLabelStatementNode(int level, ILabelStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      // The declaration is visited twice: through the node getter, and through
      // ILabelStatement.Declaration cast back to ILabelDeclarationNode.
      ILabelDeclarationNode _DeclarationNode = param.DeclarationNode;
      TestLabelDeclarationNode(level + 1, _DeclarationNode, "DeclarationNode");
      ILabelDeclaration _ILabelStatement_Declaration = ((ILabelStatement)param).Declaration;
      TestLabelDeclarationNode(level + 1, (ILabelDeclarationNode) _ILabelStatement_Declaration, "Declaration");
    }

    /// <summary>
    /// Both parts of the clause are plain tokens. The library name is visited as a single token,
    /// not as an expression.
    /// </summary>
    internal static void TestLibraryClauseNode(int level, ILibraryClauseNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      ITokenNode _LibKeyword = param.LibKeyword;
      TestTokenNode(level + 1, _LibKeyword, "LibKeyword");
      ITokenNode _LibName = param.LibName;
      TestTokenNode(level + 1, _LibName, "LibName");
    }

    /// <summary>
    /// This uses the same operand, sign, operand, then LeftExpr and RightExpr sequence as the other
    /// binary expression handlers.
    /// </summary>
    internal static void TestLikeExpressionNode(int level, ILikeExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      IExpressionNode _IVBBinaryExpressionNode_LeftExprNode = param.LeftExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_LeftExprNode, "LeftExprNode");
      ITokenNode _IVBBinaryExpressionNode_OpSign = param.OpSign;
      TestTokenNode(level + 1, _IVBBinaryExpressionNode_OpSign, "OpSign");
      IExpressionNode _IVBBinaryExpressionNode_RightExprNode = param.RightExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_RightExprNode, "RightExprNode");
      IExpression _IVBBinaryExpression_LeftExpr = ((IVBBinaryExpression)(ILikeExpression)param).LeftExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_LeftExpr, "LeftExpr");
      IExpression _IVBBinaryExpression_RightExpr = ((IVBBinaryExpression)(ILikeExpression)param).RightExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_RightExpr, "RightExpr");
    }

    /// <summary>
    /// The literal value is one token, so nothing below it is visited except through TestTokenNode.
    /// </summary>
    internal static void TestLiteralExpressionNode(int level, ILiteralExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      ITokenNode _Literal = param.Literal;
      TestTokenNode(level + 1, _Literal, "Literal");
    }

    /// <summary>
    /// Getter name order puts ArgumentList first, then AsKeyword, the commas, the declarations,
    /// EqSign, Initializer, NewKeyword and Type. So every Comma token is visited before any of the
    /// declarations it separates, and Type comes last even though it follows As in the source.
    /// </summary>
    internal static void TestLocalDeclarationListNode(int level, ILocalDeclarationListNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      IArgumentListNode _ArgumentList = param.ArgumentList;
      TestArgumentListNode(level + 1, _ArgumentList, "ArgumentList");
      ITokenNode _AsKeyword = param.AsKeyword;
      TestTokenNode(level + 1, _AsKeyword, "AsKeyword");
      // Each comma is visited under the same caller name "Comma", and only array order tells them
      // apart.
      ITokenNode[] _Comma = param.Comma;
      foreach (ITokenNode _Comma_it in _Comma)
        TestTokenNode(level + 1, _Comma_it, "Comma");
      ILocalVariableDeclarationNode[] _Declarations = param.Declarations;
      // Each variable declaration goes to TestLocalVariableDeclarationNode, which visits its array
      // modifiers and its name.
      foreach (ILocalVariableDeclarationNode _Declarations_it in _Declarations)
        TestLocalVariableDeclarationNode(level + 1, _Declarations_it, "Declarations");
      ITokenNode _EqSign = param.EqSign;
      TestTokenNode(level + 1, _EqSign, "EqSign");
      IVariableInitializerNode _Initializer = param.Initializer;
      TestVariableInitializerNode(level + 1, _Initializer, "Initializer");
      ITokenNode _NewKeyword = param.NewKeyword;
      TestTokenNode(level + 1, _NewKeyword, "NewKeyword");
      ITypeUsageNode _Type = param.Type;
      TestTypeUsageNode(level + 1, _Type, "Type");
    }

    /// <summary>
    /// A statement holds several declaration lists plus a single keyword token. Because of name
    /// order, the commas come first, then the lists, and the keyword that starts the statement
    /// comes last.
    /// </summary>
    internal static void TestLocalDeclarationStatementNode(int level, ILocalDeclarationStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      ITokenNode[] _Comma = param.Comma;
      foreach (ITokenNode _Comma_it in _Comma)
        TestTokenNode(level + 1, _Comma_it, "Comma");
      ILocalDeclarationListNode[] _DeclarationLists = param.DeclarationLists;
      foreach (ILocalDeclarationListNode _DeclarationLists_it in _DeclarationLists)
        TestLocalDeclarationListNode(level + 1, _DeclarationLists_it, "DeclarationLists");
      ITokenNode _Keyword = param.Keyword;
      TestTokenNode(level + 1, _Keyword, "Keyword");
    }

    internal static void TestLocalVariableDeclarationNode(int level, ILocalVariableDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      // ArrayModifiersList is visited before Name because of getter name order.
      IArrayModifiersListNode _ArrayModifiersList = param.ArrayModifiersList;
      TestArrayModifiersListNode(level + 1, _ArrayModifiersList, "ArrayModifiersList");
      IVBIdentifierNode _Name = param.Name;
      TestVBIdentifierNode(level + 1, _Name, "Name");
    }

    /// <summary>
    /// This follows the binary expression sequence, reading operands through ILogicalAndExpression
    /// and then IVBBinaryExpression.
    /// </summary>
    internal static void TestLogicalAndExpressionNode(int level, ILogicalAndExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      IExpressionNode _IVBBinaryExpressionNode_LeftExprNode = param.LeftExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_LeftExprNode, "LeftExprNode");
      ITokenNode _IVBBinaryExpressionNode_OpSign = param.OpSign;
      TestTokenNode(level + 1, _IVBBinaryExpressionNode_OpSign, "OpSign");
      IExpressionNode _IVBBinaryExpressionNode_RightExprNode = param.RightExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_RightExprNode, "RightExprNode");
      IExpression _IVBBinaryExpression_LeftExpr = ((IVBBinaryExpression)(ILogicalAndExpression)param).LeftExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_LeftExpr, "LeftExpr");
      IExpression _IVBBinaryExpression_RightExpr = ((IVBBinaryExpression)(ILogicalAndExpression)param).RightExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_RightExpr, "RightExpr");
    }

    /// <summary>
    /// This is a unary form: the operand is reached through the node getter and again through
    /// ILogicalNotExpression.Expression, with the Keyword token visited between the two.
    /// </summary>
    internal static void TestLogicalNotExpressionNode(int level, ILogicalNotExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      IExpressionNode _ExpressionNode = param.ExpressionNode;
      TestExpressionNode(level + 1, _ExpressionNode, "ExpressionNode");
      ITokenNode _Keyword = param.Keyword;
      TestTokenNode(level + 1, _Keyword, "Keyword");
      IExpression _ILogicalNotExpression_Expression = ((ILogicalNotExpression)param).Expression;
      TestExpressionNode(level + 1, (IExpressionNode) _ILogicalNotExpression_Expression, "Expression");
    }

    /// <summary>
    /// This follows the same binary expression sequence, with the cast going through
    /// ILogicalOrExpression.
    /// </summary>
    internal static void TestLogicalOrExpressionNode(int level, ILogicalOrExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      IExpressionNode _IVBBinaryExpressionNode_LeftExprNode = param.LeftExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_LeftExprNode, "LeftExprNode");
      ITokenNode _IVBBinaryExpressionNode_OpSign = param.OpSign;
      TestTokenNode(level + 1, _IVBBinaryExpressionNode_OpSign, "OpSign");
      IExpressionNode _IVBBinaryExpressionNode_RightExprNode = param.RightExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_RightExprNode, "RightExprNode");
      IExpression _IVBBinaryExpression_LeftExpr = ((IVBBinaryExpression)(ILogicalOrExpression)param).LeftExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_LeftExpr, "LeftExpr");
      IExpression _IVBBinaryExpression_RightExpr = ((IVBBinaryExpression)(ILogicalOrExpression)param).RightExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_RightExpr, "RightExpr");
    }

    /// <summary>
    /// This follows the same binary expression sequence, with the cast going through
    /// ILogicalXorExpression.
    /// </summary>
    internal static void TestLogicalXorExpressionNode(int level, ILogicalXorExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      IExpressionNode _IVBBinaryExpressionNode_LeftExprNode = param.LeftExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_LeftExprNode, "LeftExprNode");
      ITokenNode _IVBBinaryExpressionNode_OpSign = param.OpSign;
      TestTokenNode(level + 1, _IVBBinaryExpressionNode_OpSign, "OpSign");
      IExpressionNode _IVBBinaryExpressionNode_RightExprNode = param.RightExprNode;
      TestExpressionNode(level + 1, _IVBBinaryExpressionNode_RightExprNode, "RightExprNode");
      IExpression _IVBBinaryExpression_LeftExpr = ((IVBBinaryExpression)(ILogicalXorExpression)param).LeftExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_LeftExpr, "LeftExpr");
      IExpression _IVBBinaryExpression_RightExpr = ((IVBBinaryExpression)(ILogicalXorExpression)param).RightExpr;
      TestExpressionNode(level + 1, (IExpressionNode) _IVBBinaryExpression_RightExpr, "RightExpr");
    }

    /// <summary>
    /// Visit order is AsKeyword, Name, then Type, which is getter name order rather than source
    /// order.
    /// </summary>
    internal static void TestLoopControlVariableDeclarationNode(int level, ILoopControlVariableDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      ITokenNode _AsKeyword = param.AsKeyword;
      TestTokenNode(level + 1, _AsKeyword, "AsKeyword");
      IVBIdentifierNode _Name = param.Name;
      TestVBIdentifierNode(level + 1, _Name, "Name");
      ITypeUsageNode _Type = param.Type;
      TestTypeUsageNode(level + 1, _Type, "Type");
    }

    /// <summary>
    /// This is a dispatcher and calls no VisitElement of its own. It passes level and caller
    /// through unchanged, so the concrete handler gets the depth and getter name the parent chose.
    /// The checks run in order, so a node implementing more than one of these interfaces goes to
    /// the first one that matches.
    /// </summary>
    internal static void TestLoopStatementNode(int level, ILoopStatementNode param, string caller)
    {
      // The gate is checked here too, so a refused node is never dispatched. The concrete handler
      // then checks it again.
      if (!CanVisitFurther(param))
        return;

      if (param is IWhileStatementNode)
      {
        TestWhileStatementNode(level, (IWhileStatementNode) param, caller);
        return;
      }
      if (param is IDoLoopStatementNode)
      {
        TestDoLoopStatementNode(level, (IDoLoopStatementNode) param, caller);
        return;
      }
      if (param is IForStatementNode)
      {
        TestForStatementNode(level, (IForStatementNode) param, caller);
        return;
      }
      if (param is IForEachStatementNode)
      {
        TestForEachStatementNode(level, (IForEachStatementNode) param, caller);
        return;
      }
      // This is reached only when param is none of the four loop kinds. The assertion fails, so a
      // loop kind with no branch here is reported instead of being skipped.
      NUnit.Framework.Assertion.Assert(false);
    }

    /// <summary>
    /// This dispatcher checks Sub, Function, external Sub and external Function in that order. It
    /// keeps the same level and caller and calls no VisitElement itself.
    /// </summary>
    internal static void TestMethodDeclarationNode(int level, IMethodDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      if (param is ISubDeclarationNode)
      {
        TestSubDeclarationNode(level, (ISubDeclarationNode) param, caller);
        return;
      }
      if (param is IFunctionDeclarationNode)
      {
        TestFunctionDeclarationNode(level, (IFunctionDeclarationNode) param, caller);
        return;
      }
      if (param is IExternalSubDeclarationNode)
      {
        TestExternalSubDeclarationNode(level, (IExternalSubDeclarationNode) param, caller);
        return;
      }
      if (param is IExternalFunctionDeclarationNode)
      {
        TestExternalFunctionDeclarationNode(level, (IExternalFunctionDeclarationNode) param, caller);
        return;
      }
      // This is reached only for a method declaration that matches none of the four branches, and
      // it fails the assertion.
      NUnit.Framework.Assertion.Assert(false);
    }

    /// <summary>
    /// A modifier list has no children except its tokens.
    /// </summary>
    internal static void TestModifierListNode(int level, IModifierListNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;

      VisitElement(level, param, caller);
      ITokenNode[] _Modifiers = param.Modifiers;
      // All modifier tokens share the caller name "Modifiers" and are visited in array order at
      // level + 1, so a list at level 2 puts each modifier at level 3.
      foreach (ITokenNode _Modifiers_it in _Modifiers)
        TestTokenNode(level + 1, _Modifiers_it, "Modifiers");
    }
  }
}
