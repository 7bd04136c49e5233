/*
 * Walks a VB PSI syntax tree depth-first so that every generated getter on each node kind below is
 * called during a test. Each Test…Node method first asks CanVisitFurther whether to go on. It then
 * records the node with VisitElement at its depth, labelled with the getter name it was reached
 * through. Next it reads each child getter in turn and passes the result to the matching Test
 * method at depth plus one. Array getters are iterated element by element, and many kinds are read
 * through both node-typed and interface-typed getters, so one child can be walked twice under two
 * labels. Abstract kinds pick a concrete Test method by runtime type and fail the NUnit test when
 * none fits.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using System;
  using NUnit.Framework;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  
  public partial class PsiGeneratedGetterTestUtil : PsiGetterTestUtil
  {
    /// <summary>
    /// Getters are read in a fixed order: first the node-typed ones in ordinal name order, with
    /// lowercase lineTerminator after the capitalised names, then the interface-typed ones. Each
    /// child is passed level + 1, so a module at level 2 has its Name, EndModule token and members
    /// recorded at level 3, and their own children at level 4.
    /// </summary>
    internal static void TestModuleDeclarationNode(int level, IModuleDeclarationNode param, string caller)
    {
      // When CanVisitFurther returns false, nothing below runs, so neither this node nor any of
      // its children is recorded; every method here opens with this check, so it decides how deep
      // each walk goes.
      if (!CanVisitFurther(param))
        return;
      // The node is recorded before any child, so the record lists each parent ahead of its
      // subtree; caller is the getter name the parent used, not this node's own kind.
      VisitElement(level, param, caller);
      IAttributeListNode node1 = param.AttributeList;
      TestAttributeListNode(level + 1, node1, "AttributeList");
      IConstructorDeclarationNode[] semiImmutableList1 = param.ConstructorDeclarationsNode;
      foreach (IConstructorDeclarationNode node2 in semiImmutableList1)
        TestConstructorDeclarationNode(level + 1, node2, "ConstructorDeclarationsNode");
      ITokenNode node3 = param.EndModule;
      TestTokenNode(level + 1, node3, "EndModule");
      IEventDeclarationNode[] semiImmutableList2 = param.EventDeclarationsNode;
      foreach (IEventDeclarationNode node4 in semiImmutableList2)
        TestEventDeclarationNode(level + 1, node4, "EventDeclarationsNode");
      // Functions and subs both come back as IMethodDeclarationNode and go to the same
      // TestMethodDeclarationNode; only the caller label, FunctionDeclarationsNode or
      // SubDeclarationsNode, tells them apart in the record.
      IMethodDeclarationNode[] semiImmutableList3 = param.FunctionDeclarationsNode;
      foreach (IMethodDeclarationNode node5 in semiImmutableList3)
        TestMethodDeclarationNode(level + 1, node5, "FunctionDeclarationsNode");
      IModifierListNode node6 = param.ModifierList;
      TestModifierListNode(level + 1, node6, "ModifierList");
      ITokenNode node7 = param.ModuleKeyword;
      TestTokenNode(level + 1, node7, "ModuleKeyword");
      IVBIdentifierNode node8 = param.Name;
      TestVBIdentifierNode(level + 1, node8, "Name");
      IOperatorDeclarationNode[] semiImmutableList4 = param.OperatorDeclarationsNode;
      foreach (IOperatorDeclarationNode node9 in semiImmutableList4)
        TestOperatorDeclarationNode(level + 1, node9, "OperatorDeclarationsNode");
      IPropertyDeclarationNode[] semiImmutableList5 = param.PropertyDeclarationsNode;
      foreach (IPropertyDeclarationNode node10 in semiImmutableList5)
        TestPropertyDeclarationNode(level + 1, node10, "PropertyDeclarationsNode");
      IMethodDeclarationNode[] semiImmutableList6 = param.SubDeclarationsNode;
      foreach (IMethodDeclarationNode node11 in semiImmutableList6)
        TestMethodDeclarationNode(level + 1, node11, "SubDeclarationsNode");
      // Nested types go through the namespace-member dispatcher, which picks
      // TestTypeDeclarationNode by runtime type and keeps the level it is given.
      INamespaceMemberDeclarationNode[] semiImmutableList7 = param.TypeDeclarationsNode;
      foreach (INamespaceMemberDeclarationNode node12 in semiImmutableList7)
        TestNamespaceMemberDeclarationNode(level + 1, node12, "TypeDeclarationsNode");
      // The lowercase lineTerminator getter is read like the other token arrays; a module with
      // three line terminators yields three TestTokenNode calls at level + 1.
      ITokenNode[] semiImmutableList8 = param.lineTerminator;
      foreach (ITokenNode node13 in semiImmutableList8)
        TestTokenNode(level + 1, node13, "lineTerminator");
      // From here the same members are read again through the interface-typed getters. Each
      // element is cast back to its node interface before recursing, and a non-null element that
      // does not implement it makes the cast throw InvalidCastException. A module with two
      // constructors therefore gives four calls to TestConstructorDeclarationNode: two labelled
      // ConstructorDeclarationsNode and two labelled ConstructorDeclarations.
      IConstructorDeclaration[] semiImmutableList9 = param.ConstructorDeclarations;
      foreach (IConstructorDeclaration node14 in semiImmutableList9)
        TestConstructorDeclarationNode(level + 1, (IConstructorDeclarationNode) node14, "ConstructorDeclarations");
      IEventDeclaration[] semiImmutableList10 = param.EventDeclarations;
      foreach (IEventDeclaration node15 in semiImmutableList10)
        TestEventDeclarationNode(level + 1, (IEventDeclarationNode) node15, "EventDeclarations");
      IMethodDeclaration[] semiImmutableList11 = param.FunctionDeclarations;
      foreach (IMethodDeclaration node16 in semiImmutableList11)
        TestMethodDeclarationNode(level + 1, (IMethodDeclarationNode) node16, "FunctionDeclarations");
      IOperatorDeclaration[] semiImmutableList12 = param.OperatorDeclarations;
      foreach (IOperatorDeclaration node17 in semiImmutableList12)
        TestOperatorDeclarationNode(level + 1, (IOperatorDeclarationNode) node17, "OperatorDeclarations");
      IPropertyDeclaration[] semiImmutableList13 = param.PropertyDeclarations;
      foreach (IPropertyDeclaration node18 in semiImmutableList13)
        TestPropertyDeclarationNode(level + 1, (IPropertyDeclarationNode) node18, "PropertyDeclarations");
      IMethodDeclaration[] semiImmutableList14 = param.SubDeclarations;
      foreach (IMethodDeclaration node19 in semiImmutableList14)
        TestMethodDeclarationNode(level + 1, (IMethodDeclarationNode) node19, "SubDeclarations");
      INamespaceMemberDeclaration[] semiImmutableList15 = param.TypeDeclarations;
      foreach (INamespaceMemberDeclaration node20 in semiImmutableList15)
        TestNamespaceMemberDeclarationNode(level + 1, (INamespaceMemberDeclarationNode) node20, "TypeDeclarations");
    }
    
    /// <summary>
    /// Reads the left operand, operator token and right operand, then both operands again through
    /// LeftExpr and RightExpr. For a binary node at level 0, the record shows left, OpSign and
    /// right at level 1, followed by left and right once more.
    /// </summary>
    internal static void TestModulusExpressionNode(int level, IModulusExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      IExpressionNode node1 = param.LeftExprNode;
      TestExpressionNode(level + 1, node1, "LeftExprNode");
      ITokenNode node2 = param.OpSign;
      TestTokenNode(level + 1, node2, "OpSign");
      IExpressionNode node3 = param.RightExprNode;
      TestExpressionNode(level + 1, node3, "RightExprNode");
      // LeftExpr and RightExpr return IExpression; the cast to IExpressionNode lets them reuse the
      // node dispatcher and throws if a getter returns a non-null value that is not an
      // IExpressionNode.
      IExpression node4 = param.LeftExpr;
      TestExpressionNode(level + 1, (IExpressionNode) node4, "LeftExpr");
      IExpression node5 = param.RightExpr;
      TestExpressionNode(level + 1, (IExpressionNode) node5, "RightExpr");
    }
    
    /// <summary>
    /// Reads the Comma token array as a block, then the declarators twice: through DeclarationLists
    /// and through ConstantDeclarations. Both arrays hold IConstantDeclarationNode, so the second
    /// pass needs no cast.
    /// </summary>
    internal static void TestMultipleConstantDeclarationNode(int level, IMultipleConstantDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      IAttributeListNode node1 = param.AttributeList;
      TestAttributeListNode(level + 1, node1, "AttributeList");
      ITokenNode[] semiImmutableList1 = param.Comma;
      foreach (ITokenNode node2 in semiImmutableList1)
        TestTokenNode(level + 1, node2, "Comma");
      ITokenNode node3 = param.ConstKeyword;
      TestTokenNode(level + 1, node3, "ConstKeyword");
      IConstantDeclarationNode[] semiImmutableList2 = param.DeclarationLists;
      foreach (IConstantDeclarationNode node4 in semiImmutableList2)
        TestConstantDeclarationNode(level + 1, node4, "DeclarationLists");
      IModifierListNode node5 = param.ModifierList;
      TestModifierListNode(level + 1, node5, "ModifierList");
      IConstantDeclarationNode[] semiImmutableList3 = param.ConstantDeclarations;
      foreach (IConstantDeclarationNode node6 in semiImmutableList3)
        TestConstantDeclarationNode(level + 1, node6, "ConstantDeclarations");
    }
    
    /// <summary>
    /// Has the same shape as the constant version, with one difference: DeclarationLists yields
    /// IVariableDeclarationListNode groups, while VariableDeclarations yields single
    /// IVariableDeclarationNode entries, so the two passes go to different Test methods.
    /// </summary>
    internal static void TestMultipleVariableDeclarationNode(int level, IMultipleVariableDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      IAttributeListNode node1 = param.AttributeList;
      TestAttributeListNode(level + 1, node1, "AttributeList");
      ITokenNode[] semiImmutableList1 = param.Comma;
      foreach (ITokenNode node2 in semiImmutableList1)
        TestTokenNode(level + 1, node2, "Comma");
      IVariableDeclarationListNode[] semiImmutableList2 = param.DeclarationLists;
      foreach (IVariableDeclarationListNode node3 in semiImmutableList2)
        TestVariableDeclarationListNode(level + 1, node3, "DeclarationLists");
      IModifierListNode node4 = param.ModifierList;
      TestModifierListNode(level + 1, node4, "ModifierList");
      IVariableDeclarationNode[] semiImmutableList3 = param.VariableDeclarations;
      foreach (IVariableDeclarationNode node5 in semiImmutableList3)
        TestVariableDeclarationNode(level + 1, node5, "VariableDeclarations");
    }
    
    /// <summary>
    /// Walked exactly like TestModulusExpressionNode, and only the parameter type differs, so a
    /// change to the shared binary-expression getters touches both methods.
    /// </summary>
    internal static void TestMultiplicativeExpressionNode(int level, IMultiplicativeExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      IExpressionNode node1 = param.LeftExprNode;
      TestExpressionNode(level + 1, node1, "LeftExprNode");
      ITokenNode node2 = param.OpSign;
      TestTokenNode(level + 1, node2, "OpSign");
      IExpressionNode node3 = param.RightExprNode;
      TestExpressionNode(level + 1, node3, "RightExprNode");
      IExpression node4 = param.LeftExpr;
      TestExpressionNode(level + 1, (IExpressionNode) node4, "LeftExpr");
      IExpression node5 = param.RightExpr;
      TestExpressionNode(level + 1, (IExpressionNode) node5, "RightExpr");
    }
    
    /// <summary>
    /// ColonSign and EqSign are read as two separate tokens; the argument value is then visited
    /// before its Name, following the getter order rather than any source order.
    /// </summary>
    internal static void TestNamedArgumentNode(int level, INamedArgumentNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      ITokenNode node1 = param.ColonSign;
      TestTokenNode(level + 1, node1, "ColonSign");
      ITokenNode node2 = param.EqSign;
      TestTokenNode(level + 1, node2, "EqSign");
      IExpressionNode node3 = param.Expression;
      TestExpressionNode(level + 1, node3, "Expression");
      IVBIdentifierNode node4 = param.Name;
      TestVBIdentifierNode(level + 1, node4, "Name");
    }
    
    /// <summary>
    /// NamespaceQualification is walked by TestOwnerQualificationNode, which reads a Dot token and
    /// then a Qualifier reference name.
    /// </summary>
    internal static void TestNamespaceDeclarationNode(int level, INamespaceDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      ITokenNode node1 = param.EndNamespace;
      TestTokenNode(level + 1, node1, "EndNamespace");
      IVBIdentifierNode node2 = param.Name;
      TestVBIdentifierNode(level + 1, node2, "Name");
      ITokenNode node3 = param.NamespaceKeyword;
      TestTokenNode(level + 1, node3, "NamespaceKeyword");
      IOwnerQualificationNode node4 = param.NamespaceQualification;
      TestOwnerQualificationNode(level + 1, node4, "NamespaceQualification");
      // Nested namespaces and types share one array; each entry is routed by
      // TestNamespaceMemberDeclarationNode, so a namespace inside a namespace recurses back into
      // this method.
      INamespaceMemberDeclarationNode[] semiImmutableList1 = param.NamespacesAndTypesNode;
      foreach (INamespaceMemberDeclarationNode node5 in semiImmutableList1)
        TestNamespaceMemberDeclarationNode(level + 1, node5, "NamespacesAndTypesNode");
      ITokenNode[] semiImmutableList2 = param.lineTerminator;
      foreach (ITokenNode node6 in semiImmutableList2)
        TestTokenNode(level + 1, node6, "lineTerminator");
      // Repeats the members through the interface-typed getter, casting each non-null entry back
      // to INamespaceMemberDeclarationNode before dispatch.
      INamespaceMemberDeclaration[] semiImmutableList3 = param.NamespacesAndTypes;
      foreach (INamespaceMemberDeclaration node7 in semiImmutableList3)
        TestNamespaceMemberDeclarationNode(level + 1, (INamespaceMemberDeclarationNode) node7, "NamespacesAndTypes");
    }
    
    /// <summary>
    /// Dispatcher for the abstract namespace-member kind; it does not call VisitElement itself and
    /// leaves that to the concrete method it picks.
    /// </summary>
    internal static void TestNamespaceMemberDeclarationNode(int level, INamespaceMemberDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      // Cases are tried in order, namespace before type, so a node implementing both interfaces
      // goes only to TestNamespaceDeclarationNode.
      switch (param)
      {
        case INamespaceDeclarationNode paramName1:
          // level and caller pass through unchanged, so the concrete node is recorded at the depth
          // and under the label its parent chose, not one level deeper.
          TestNamespaceDeclarationNode(level, paramName1, caller);
          return;
        case ITypeDeclarationNode paramName2:
          TestTypeDeclarationNode(level, paramName2, caller);
          return;
      }
      // Reached when param matches neither case, including a null that CanVisitFurther let
      // through, since a type pattern never matches null; Assert.Fail throws NUnit's
      // AssertionException.
      Assert.Fail();
      return;
    }
    
    /// <summary>
    /// Name is a plain token here, not an identifier node, so it goes to TestTokenNode.
    /// </summary>
    internal static void TestNamespacePrefixExpressionNode(int level, INamespacePrefixExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      ITokenNode node1 = param.Name;
      TestTokenNode(level + 1, node1, "Name");
    }
    
    /// <summary>
    /// Uses the same dispatch pattern for new-expressions: object creation is tried before array
    /// creation, and any other runtime type fails the test.
    /// </summary>
    internal static void TestNewExpressionNode(int level, INewExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      switch (param)
      {
        case IObjectCreationExpressionNode paramName1:
          TestObjectCreationExpressionNode(level, paramName1, caller);
          return;
        case IArrayCreationExpressionNode paramName2:
          TestArrayCreationExpressionNode(level, paramName2, caller);
          return;
      }
      Assert.Fail();
      return;
    }
    
    /// <summary>
    /// Commas and NextExpressions are two independent arrays, so the record lists all commas first
    /// and then all expressions, not interleaved.
    /// </summary>
    internal static void TestNextClauseNode(int level, INextClauseNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      ITokenNode[] semiImmutableList1 = param.Comma;
      foreach (ITokenNode node1 in semiImmutableList1)
        TestTokenNode(level + 1, node1, "Comma");
      IExpressionNode[] semiImmutableList2 = param.NextExpressions;
      foreach (IExpressionNode node2 in semiImmutableList2)
        TestExpressionNode(level + 1, node2, "NextExpressions");
      ITokenNode node3 = param.NextKeyword;
      TestTokenNode(level + 1, node3, "NextKeyword");
    }
    
    /// <summary>
    /// ArgumentList is visited before NewKeyword and Type because getters follow name order; the
    /// Type child goes to TestDeclaredTypeUsageNode rather than TestTypeUsageNode.
    /// </summary>
    internal static void TestObjectCreationExpressionNode(int level, IObjectCreationExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      IArgumentListNode node1 = param.ArgumentList;
      TestArgumentListNode(level + 1, node1, "ArgumentList");
      ITokenNode node2 = param.NewKeyword;
      TestTokenNode(level + 1, node2, "NewKeyword");
      IDeclaredTypeUsageNode node3 = param.Type;
      TestDeclaredTypeUsageNode(level + 1, node3, "Type");
    }
    
    /// <summary>
    /// All keyword and expression getters are read unconditionally; which of them a given statement
    /// fills in is left to the getters, and this method passes on whatever they return.
    /// </summary>
    internal static void TestOnErrorStatementNode(int level, IOnErrorStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      ITokenNode node1 = param.ErrorKeyword;
      TestTokenNode(level + 1, node1, "ErrorKeyword");
      IExpressionNode node2 = param.GotoExpressionNode;
      TestExpressionNode(level + 1, node2, "GotoExpressionNode");
      ITokenNode node3 = param.GotoKeyword;
      TestTokenNode(level + 1, node3, "GotoKeyword");
      ITokenNode node4 = param.NextKeyword;
      TestTokenNode(level + 1, node4, "NextKeyword");
      ITokenNode node5 = param.OnKeyword;
      TestTokenNode(level + 1, node5, "OnKeyword");
      ITokenNode node6 = param.ResumeKeyword;
      TestTokenNode(level + 1, node6, "ResumeKeyword");
      // GotoExpression repeats GotoExpressionNode through the IExpression view, cast back to
      // IExpressionNode.
      IExpression node7 = param.GotoExpression;
      TestExpressionNode(level + 1, (IExpressionNode) node7, "GotoExpression");
    }
    
    /// <summary>
    /// An operator declaration carries two attribute lists, AttributeList and ReturnAttributeList,
    /// both walked by TestAttributeListNode and told apart only by label.
    /// </summary>
    internal static void TestOperatorDeclarationNode(int level, IOperatorDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      ITokenNode node1 = param.AsKeyword;
      TestTokenNode(level + 1, node1, "AsKeyword");
      IAttributeListNode node2 = param.AttributeList;
      TestAttributeListNode(level + 1, node2, "AttributeList");
      IBlockNode node3 = param.Block;
      TestBlockNode(level + 1, node3, "Block");
      ITokenNode node4 = param.EndOperator;
      TestTokenNode(level + 1, node4, "EndOperator");
      IModifierListNode node5 = param.ModifierList;
      TestModifierListNode(level + 1, node5, "ModifierList");
      ITokenNode node6 = param.OpSign;
      TestTokenNode(level + 1, node6, "OpSign");
      ITokenNode node7 = param.OperatorKeyword;
      TestTokenNode(level + 1, node7, "OperatorKeyword");
      IParameterListNode node8 = param.ParameterList;
      TestParameterListNode(level + 1, node8, "ParameterList");
      IAttributeListNode node9 = param.ReturnAttributeList;
      TestAttributeListNode(level + 1, node9, "ReturnAttributeList");
      ITypeUsageNode node10 = param.ReturnType;
      TestTypeUsageNode(level + 1, node10, "ReturnType");
      ITokenNode[] semiImmutableList1 = param.lineTerminator;
      foreach (ITokenNode node11 in semiImmutableList1)
        TestTokenNode(level + 1, node11, "lineTerminator");
      // Parameters are read here through the interface getter ParameterDeclarations, with each
      // non-null entry cast to IParameterDeclarationNode before recursing.
      IParameterDeclaration[] semiImmutableList2 = param.ParameterDeclarations;
      foreach (IParameterDeclaration node12 in semiImmutableList2)
        TestParameterDeclarationNode(level + 1, (IParameterDeclarationNode) node12, "ParameterDeclarations");
    }
    
    /// <summary>
    /// Both Name and Value are identifier nodes, so both go to TestVBIdentifierNode rather than
    /// TestTokenNode.
    /// </summary>
    internal static void TestOptionStatementNode(int level, IOptionStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      IVBIdentifierNode node1 = param.Name;
      TestVBIdentifierNode(level + 1, node1, "Name");
      ITokenNode node2 = param.OptionKeyword;
      TestTokenNode(level + 1, node2, "OptionKeyword");
      IVBIdentifierNode node3 = param.Value;
      TestVBIdentifierNode(level + 1, node3, "Value");
    }
    
    /// <summary>
    /// Option statements are walked before the section's line terminators; a section with neither
    /// still has its own node recorded by VisitElement.
    /// </summary>
    internal static void TestOptionStatementsSectionNode(int level, IOptionStatementsSectionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      IOptionStatementNode[] semiImmutableList1 = param.OptionStatements;
      foreach (IOptionStatementNode node1 in semiImmutableList1)
        TestOptionStatementNode(level + 1, node1, "OptionStatements");
      ITokenNode[] semiImmutableList2 = param.lineTerminator;
      foreach (ITokenNode node2 in semiImmutableList2)
        TestTokenNode(level + 1, node2, "lineTerminator");
    }
    
    internal static void TestOwnerQualificationNode(int level, IOwnerQualificationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      ITokenNode node1 = param.Dot;
      TestTokenNode(level + 1, node1, "Dot");
      IReferenceNameNode node2 = param.Qualifier;
      TestReferenceNameNode(level + 1, node2, "Qualifier");
    }
    
    /// <summary>
    /// Modifier is a token array with one TestTokenNode call per modifier, and the attribute list
    /// comes from the lowercase attributeList getter.
    /// </summary>
    internal static void TestParameterDeclarationNode(int level, IParameterDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      IArrayModifiersListNode node1 = param.ArrayModifiersList;
      TestArrayModifiersListNode(level + 1, node1, "ArrayModifiersList");
      ITokenNode node2 = param.AsKeyword;
      TestTokenNode(level + 1, node2, "AsKeyword");
      IExpressionNode node3 = param.DefaultInitializerNode;
      TestExpressionNode(level + 1, node3, "DefaultInitializerNode");
      ITokenNode node4 = param.EqSign;
      TestTokenNode(level + 1, node4, "EqSign");
      ITokenNode[] semiImmutableList1 = param.Modifier;
      foreach (ITokenNode node5 in semiImmutableList1)
        TestTokenNode(level + 1, node5, "Modifier");
      IVBIdentifierNode node6 = param.Name;
      TestVBIdentifierNode(level + 1, node6, "Name");
      ITypeUsageNode node7 = param.Type;
      TestTypeUsageNode(level + 1, node7, "Type");
      IAttributeListNode node8 = param.attributeList;
      TestAttributeListNode(level + 1, node8, "attributeList");
      // DefaultInitializer repeats DefaultInitializerNode through the IExpression view; as
      // elsewhere, the cast throws for a non-null value that is not an IExpressionNode.
      IExpression node9 = param.DefaultInitializer;
      TestExpressionNode(level + 1, (IExpressionNode) node9, "DefaultInitializer");
    }
  }
}
