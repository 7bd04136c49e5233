/*
 * Walks a VB syntax tree in tests by reading the getters of each node kind and recursing into what
 * they return. Each concrete Test method first asks CanVisitFurther whether to go on. It then
 * records the node through VisitElement with its depth and the label of the getter that reached
 * it, and calls the matching Test method for each child at level + 1. Methods for abstract kinds
 * record nothing; they pick a concrete method through an ordered chain of type checks and end the
 * test with Assert.Fail when no branch matches.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using NUnit.Framework;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{

  public partial class PsiGeneratedGetterTestUtil : PsiGetterTestUtil
  {
    #region PsiGetterTestUtil for class StopStatementNode
    /// <summary>
    /// Checks a Stop statement: the node at level, then its one StopKeyword token at level + 1,
    /// labelled "StopKeyword".
    /// </summary>
    internal static void TestStopStatementNode(int level, IStopStatementNode param, string caller)
    {
      // When CanVisitFurther returns false the method returns before VisitElement, so neither this
      // node nor any of its children is recorded; every Test method in this class starts with the
      // same guard.
      if (!CanVisitFurther(param))
        return;
      // The node is recorded before any child is read, so a parent always comes ahead of its
      // children; for example a node at level 2 has its children visited at level 3 and its
      // grandchildren at level 4.
      VisitElement(level, param, caller);
      {
        // Whatever the getter returns, null included, is passed straight on; how a missing token
        // is treated is decided inside TestTokenNode, not here.
        ITokenNode child = param.StopKeyword;
        TestTokenNode(level + 1, child, "StopKeyword");
      }
    }
    #endregion

    #region PsiGetterTestUtil for class StructureDeclarationNode
    /// <summary>
    /// Checks a Structure declaration by reading its node-typed getters in ordinal name order
    /// (upper-case names first, then lineTerminator), then reading the IStructureDeclaration
    /// getters, also by name, so member kinds are walked once through each view.
    /// </summary>
    internal static void TestStructureDeclarationNode(int level, IStructureDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      // Every child below is visited at level + 1 whatever its kind; the label string, not the
      // depth, tells single children, array elements and interface-view elements apart in the
      // record.
      VisitElement(level, param, caller);
      {
        // The cast binds the call to ITypeDeclarationNode's AttributeList; ModifierList and Name
        // further down are read the same way, through ITypeDeclarationNode and
        // INamespaceMemberDeclarationNode.
        IAttributeListNode child = ((ITypeDeclarationNode) param).AttributeList;
        TestAttributeListNode(level + 1, child, "AttributeList");
      }
      {
        // Array getters are walked element by element in array order, each element at level + 1
        // under the same label; an empty array adds no visits, while foreach needs a non-null
        // array to run.
        IConstructorDeclarationNode[] children = param.ConstructorDeclarationsNode;
        foreach (IConstructorDeclarationNode child in children)
          TestConstructorDeclarationNode(level + 1, child, "ConstructorDeclarationsNode");
      }
      {
        ITokenNode child = param.EndStructure;
        TestTokenNode(level + 1, child, "EndStructure");
      }
      {
        IEventDeclarationNode[] children = param.EventDeclarationsNode;
        foreach (IEventDeclarationNode child in children)
          TestEventDeclarationNode(level + 1, child, "EventDeclarationsNode");
      }
      {
        // Functions and subs both come back as IMethodDeclarationNode and both go to
        // TestMethodDeclarationNode; only the label, "FunctionDeclarationsNode" or
        // "SubDeclarationsNode", tells them apart in the record.
        IMethodDeclarationNode[] children = param.FunctionDeclarationsNode;
        foreach (IMethodDeclarationNode child in children)
          TestMethodDeclarationNode(level + 1, child, "FunctionDeclarationsNode");
      }
      {
        // A structure can carry several Implements clauses, so each one is checked on its own with
        // its own commas and types.
        ITypeImplementsClauseNode[] children = param.ImplementsClauses;
        foreach (ITypeImplementsClauseNode child in children)
          TestTypeImplementsClauseNode(level + 1, child, "ImplementsClauses");
      }
      {
        IModifierListNode child = ((ITypeDeclarationNode) param).ModifierList;
        TestModifierListNode(level + 1, child, "ModifierList");
      }
      {
        IVBIdentifierNode child = ((INamespaceMemberDeclarationNode) param).Name;
        TestVBIdentifierNode(level + 1, child, "Name");
      }
      {
        IOperatorDeclarationNode[] children = param.OperatorDeclarationsNode;
        foreach (IOperatorDeclarationNode child in children)
          TestOperatorDeclarationNode(level + 1, child, "OperatorDeclarationsNode");
      }
      {
        IPropertyDeclarationNode[] children = param.PropertyDeclarationsNode;
        foreach (IPropertyDeclarationNode child in children)
          TestPropertyDeclarationNode(level + 1, child, "PropertyDeclarationsNode");
      }
      {
        ITokenNode child = param.StructureKeyword;
        TestTokenNode(level + 1, child, "StructureKeyword");
      }
      {
        IMethodDeclarationNode[] children = param.SubDeclarationsNode;
        foreach (IMethodDeclarationNode child in children)
          TestMethodDeclarationNode(level + 1, child, "SubDeclarationsNode");
      }
      {
        // Nested types go to the dispatching TestNamespaceMemberDeclarationNode, which chooses the
        // concrete method per element, so a mix of kinds in the array is handled element by
        // element.
        INamespaceMemberDeclarationNode[] children = param.TypeDeclarationsNode;
        foreach (INamespaceMemberDeclarationNode child in children)
          TestNamespaceMemberDeclarationNode(level + 1, child, "TypeDeclarationsNode");
      }
      {
        ITypeParameterListNode child = param.TypeParameterList;
        TestTypeParameterListNode(level + 1, child, "TypeParameterList");
      }
      {
        // lineTerminator is read through the _ITypeMemberOwnerDeclarationNode view, and each token
        // in it is visited like the keyword tokens.
        ITokenNode[] children = ((_ITypeMemberOwnerDeclarationNode) param).lineTerminator;
        foreach (ITokenNode child in children)
          TestTokenNode(level + 1, child, "lineTerminator");
      }
      {
        // From here the same member kinds are fetched again through IStructureDeclaration; each
        // element is cast to its node interface before the call, so an element that is not also a
        // node raises InvalidCastException, while a null element passes the cast as null.
        IConstructorDeclaration[] children = ((IStructureDeclaration) param).ConstructorDeclarations;
        foreach (IConstructorDeclaration child in children)
          TestConstructorDeclarationNode(level + 1, (IConstructorDeclarationNode) child, "ConstructorDeclarations");
      }
      {
        IEventDeclaration[] children = ((IStructureDeclaration) param).EventDeclarations;
        foreach (IEventDeclaration child in children)
          TestEventDeclarationNode(level + 1, (IEventDeclarationNode) child, "EventDeclarations");
      }
      {
        IMethodDeclaration[] children = ((IStructureDeclaration) param).FunctionDeclarations;
        foreach (IMethodDeclaration child in children)
          TestMethodDeclarationNode(level + 1, (IMethodDeclarationNode) child, "FunctionDeclarations");
      }
      {
        IOperatorDeclaration[] children = ((IStructureDeclaration) param).OperatorDeclarations;
        foreach (IOperatorDeclaration child in children)
          TestOperatorDeclarationNode(level + 1, (IOperatorDeclarationNode) child, "OperatorDeclarations");
      }
      {
        IPropertyDeclaration[] children = ((IStructureDeclaration) param).PropertyDeclarations;
        foreach (IPropertyDeclaration child in children)
          TestPropertyDeclarationNode(level + 1, (IPropertyDeclarationNode) child, "PropertyDeclarations");
      }
      {
        // Subs again share TestMethodDeclarationNode with functions; the label "SubDeclarations"
        // is all that marks the source.
        IMethodDeclaration[] children = ((IStructureDeclaration) param).SubDeclarations;
        foreach (IMethodDeclaration child in children)
          TestMethodDeclarationNode(level + 1, (IMethodDeclarationNode) child, "SubDeclarations");
      }
      {
        INamespaceMemberDeclaration[] children = ((IStructureDeclaration) param).TypeDeclarations;
        foreach (INamespaceMemberDeclaration child in children)
          TestNamespaceMemberDeclarationNode(level + 1, (INamespaceMemberDeclarationNode) child, "TypeDeclarations");
      }
      {
        // Type parameters are reached here as declarations, one call per parameter, whereas
        // TypeParameterList above reached the whole list node once.
        ITypeParameterDeclaration[] children = ((IStructureDeclaration) param).TypeParameterDeclarations;
        foreach (ITypeParameterDeclaration child in children)
          TestTypeParameterDeclarationNode(level + 1, (ITypeParameterDeclarationNode) child, "TypeParameterDeclarations");
      }
    }
    #endregion

    #region PsiGetterTestUtil for class SubDeclarationNode
    /// <summary>
    /// Checks a Sub declaration: the node, then its attribute list, block, End Sub token, Handles
    /// or Implements clause, modifiers, name, parameter list, Sub keyword, type parameter list and
    /// line terminators, and finally the parameter and type-parameter declarations through the
    /// interface views.
    /// </summary>
    internal static void TestSubDeclarationNode(int level, ISubDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        // AttributeList, ModifierList, Name and ParameterList are read through
        // IMethodDeclarationNode, binding each call to that interface's member.
        IAttributeListNode child = ((IMethodDeclarationNode) param).AttributeList;
        TestAttributeListNode(level + 1, child, "AttributeList");
      }
      {
        IBlockNode child = param.Block;
        TestBlockNode(level + 1, child, "Block");
      }
      {
        ITokenNode child = param.EndSub;
        TestTokenNode(level + 1, child, "EndSub");
      }
      {
        // A single child, so the clause node is handed over as is and
        // TestHandlesOrImplementsClauseNode decides what a Handles or an Implements form needs.
        IHandlesOrImplementsClauseNode child = param.HandlesOrImplements;
        TestHandlesOrImplementsClauseNode(level + 1, child, "HandlesOrImplements");
      }
      {
        IModifierListNode child = ((IMethodDeclarationNode) param).ModifierList;
        TestModifierListNode(level + 1, child, "ModifierList");
      }
      {
        IVBIdentifierNode child = ((IMethodDeclarationNode) param).Name;
        TestVBIdentifierNode(level + 1, child, "Name");
      }
      {
        IParameterListNode child = ((IMethodDeclarationNode) param).ParameterList;
        TestParameterListNode(level + 1, child, "ParameterList");
      }
      {
        ITokenNode child = param.SubKeyword;
        TestTokenNode(level + 1, child, "SubKeyword");
      }
      {
        ITypeParameterListNode child = param.TypeParameterList;
        TestTypeParameterListNode(level + 1, child, "TypeParameterList");
      }
      {
        ITokenNode[] children = param.lineTerminator;
        foreach (ITokenNode child in children)
          TestTokenNode(level + 1, child, "lineTerminator");
      }
      {
        // The double cast first views the node as ISubDeclaration and then as IMethodDeclaration,
        // so ParameterDeclarations is taken from IMethodDeclaration; each parameter is then cast
        // back to IParameterDeclarationNode for the node test.
        IParameterDeclaration[] children = ((IMethodDeclaration) (ISubDeclaration) param).ParameterDeclarations;
        foreach (IParameterDeclaration child in children)
          TestParameterDeclarationNode(level + 1, (IParameterDeclarationNode) child, "ParameterDeclarations");
      }
      {
        ITypeParameterDeclaration[] children = ((ISubDeclaration) param).TypeParameterDeclarations;
        foreach (ITypeParameterDeclaration child in children)
          TestTypeParameterDeclarationNode(level + 1, (ITypeParameterDeclarationNode) child, "TypeParameterDeclarations");
      }
    }
    #endregion

    #region PsiGetterTestUtil for class SyncLockStatementNode
    /// <summary>
    /// Checks a SyncLock statement: its block, End SyncLock token, locked expression, keyword and
    /// line terminators, and then the expression once more through ISyncLockStatement.
    /// </summary>
    internal static void TestSyncLockStatementNode(int level, ISyncLockStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IBlockNode child = param.Block;
        TestBlockNode(level + 1, child, "Block");
      }
      {
        ITokenNode child = param.EndSyncLock;
        TestTokenNode(level + 1, child, "EndSyncLock");
      }
      {
        // The locked expression is reached twice, as ExpressionNode here and as Expression at the
        // end; both go through TestExpressionNode, and only the label shows which getter was used.
        IExpressionNode child = param.ExpressionNode;
        TestExpressionNode(level + 1, child, "ExpressionNode");
      }
      {
        ITokenNode child = param.SyncLockKeyword;
        TestTokenNode(level + 1, child, "SyncLockKeyword");
      }
      {
        ITokenNode[] children = param.lineTerminator;
        foreach (ITokenNode child in children)
          TestTokenNode(level + 1, child, "lineTerminator");
      }
      {
        // The interface getter returns IExpression, so the value is cast to IExpressionNode; a
        // non-null value that is not a node raises InvalidCastException.
        IExpression child = ((ISyncLockStatement) param).Expression;
        TestExpressionNode(level + 1, (IExpressionNode) child, "Expression");
      }
    }
    #endregion

    #region PsiGetterTestUtil for class ThrowStatementNode
    /// <summary>
    /// Checks a Throw statement: the thrown expression through the node getter, the Throw keyword,
    /// then the same expression through IThrowStatement under the label "NextExpression".
    /// </summary>
    internal static void TestThrowStatementNode(int level, IThrowStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IExpressionNode child = param.NextExpressionNode;
        TestExpressionNode(level + 1, child, "NextExpressionNode");
      }
      {
        ITokenNode child = param.ThrowKeyword;
        TestTokenNode(level + 1, child, "ThrowKeyword");
      }
      {
        IExpression child = ((IThrowStatement) param).NextExpression;
        TestExpressionNode(level + 1, (IExpressionNode) child, "NextExpression");
      }
    }
    #endregion

    #region PsiGetterTestUtil for class TryStatementNode
    /// <summary>
    /// Checks a Try statement: the protected block, each Catch, End Try, each Finally, the Try
    /// keyword and line terminators, then Catch and Finally again through ITryStatement.
    /// </summary>
    internal static void TestTryStatementNode(int level, ITryStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IBlockNode child = param.Block;
        TestBlockNode(level + 1, child, "Block");
      }
      {
        // Catch clauses are an array, so zero, one or many are each visited in source order under
        // "CatchStatementsNode".
        ICatchStatementNode[] children = param.CatchStatementsNode;
        foreach (ICatchStatementNode child in children)
          TestCatchStatementNode(level + 1, child, "CatchStatementsNode");
      }
      {
        ITokenNode child = param.EndTry;
        TestTokenNode(level + 1, child, "EndTry");
      }
      {
        // Finally clauses are also an array here, so each element is visited in turn; an empty
        // array simply adds no visits.
        IFinallyStatementNode[] children = param.FinallyStatementsNode;
        foreach (IFinallyStatementNode child in children)
          TestFinallyStatementNode(level + 1, child, "FinallyStatementsNode");
      }
      {
        ITokenNode child = param.TryKeyword;
        TestTokenNode(level + 1, child, "TryKeyword");
      }
      {
        ITokenNode[] children = param.lineTerminator;
        foreach (ITokenNode child in children)
          TestTokenNode(level + 1, child, "lineTerminator");
      }
      {
        // Second pass over the catch clauses via ITryStatement, each cast back to
        // ICatchStatementNode before being checked.
        ICatchStatement[] children = ((ITryStatement) param).CatchStatements;
        foreach (ICatchStatement child in children)
          TestCatchStatementNode(level + 1, (ICatchStatementNode) child, "CatchStatements");
      }
      {
        IFinallyStatement[] children = ((ITryStatement) param).FinallyStatements;
        foreach (IFinallyStatement child in children)
          TestFinallyStatementNode(level + 1, (IFinallyStatementNode) child, "FinallyStatements");
      }
    }
    #endregion

    #region PsiGetterTestUtil for class TypeArgumentListNode
    /// <summary>
    /// Checks a type argument list: the commas, the left parenthesis, the Of keyword, the right
    /// parenthesis and each type usage; commas and type usages are separate arrays, and their
    /// counts are not compared here.
    /// </summary>
    internal static void TestTypeArgumentListNode(int level, ITypeArgumentListNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        ITokenNode[] children = param.Comma;
        foreach (ITokenNode child in children)
          TestTokenNode(level + 1, child, "Comma");
      }
      {
        ITokenNode child = param.LPar;
        TestTokenNode(level + 1, child, "LPar");
      }
      {
        ITokenNode child = param.OfKeyword;
        TestTokenNode(level + 1, child, "OfKeyword");
      }
      {
        ITokenNode child = param.RPar;
        TestTokenNode(level + 1, child, "RPar");
      }
      {
        IDeclaredTypeUsageNode[] children = param.TypeUsages;
        foreach (IDeclaredTypeUsageNode child in children)
          TestDeclaredTypeUsageNode(level + 1, child, "TypeUsages");
      }
    }
    #endregion

    #region PsiGetterTestUtil for class TypeDeclarationNode
    /// <summary>
    /// Dispatch for the abstract type-declaration kind: it records nothing and passes level and
    /// caller unchanged, so the concrete method records the node at the same depth, with the same
    /// label, after repeating the CanVisitFurther check.
    /// </summary>
    internal static void TestTypeDeclarationNode(int level, ITypeDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      // Type member owners are tested before delegates, so a node implementing both interfaces
      // goes the owner way; a node that is neither reaches Assert.Fail, which throws NUnit's
      // AssertionException and ends the test.
      if (param is ITypeMemberOwnerDeclarationNode)
        TestTypeMemberOwnerDeclarationNode(level, (ITypeMemberOwnerDeclarationNode)param, caller);
      else if (param is IDelegateDeclarationNode)
        TestDelegateDeclarationNode(level, (IDelegateDeclarationNode)param, caller);
      else
        Assert.Fail();
    }
    #endregion

    #region PsiGetterTestUtil for class TypeDeclarationAuxErrorNode
    /// <summary>
    /// The auxiliary error node is typed only as IVBTreeNode, so just the node itself is recorded
    /// and no getter is read.
    /// </summary>
    internal static void TestTypeDeclarationAuxErrorNode(int level, IVBTreeNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
    }
    #endregion

    #region PsiGetterTestUtil for class TypeImplementsClauseNode
    /// <summary>
    /// Checks an Implements clause of a type: its commas, the Implements keyword and each
    /// implemented type usage.
    /// </summary>
    internal static void TestTypeImplementsClauseNode(int level, ITypeImplementsClauseNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        ITokenNode[] children = param.Comma;
        foreach (ITokenNode child in children)
          TestTokenNode(level + 1, child, "Comma");
      }
      {
        ITokenNode child = param.ImplementsKeyword;
        TestTokenNode(level + 1, child, "ImplementsKeyword");
      }
      {
        IDeclaredTypeUsageNode[] children = param.ImplementsTypes;
        foreach (IDeclaredTypeUsageNode child in children)
          TestDeclaredTypeUsageNode(level + 1, child, "ImplementsTypes");
      }
    }
    #endregion

    #region PsiGetterTestUtil for class TypeMemberDeclarationNode
    /// <summary>
    /// Dispatch for type members through a chain of is-checks where the first match wins, level and
    /// caller passed unchanged; for example a node implementing IStructureDeclarationNode goes to
    /// TestStructureDeclarationNode even if it also implements a later interface in the chain, and
    /// a kind not listed fails the test.
    /// </summary>
    internal static void TestTypeMemberDeclarationNode(int level, ITypeMemberDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      if (param is IEnumDeclarationNode)
        TestEnumDeclarationNode(level, (IEnumDeclarationNode)param, caller);
      else if (param is IStructureDeclarationNode)
        TestStructureDeclarationNode(level, (IStructureDeclarationNode)param, caller);
      else if (param is IInterfaceDeclarationNode)
        TestInterfaceDeclarationNode(level, (IInterfaceDeclarationNode)param, caller);
      else if (param is IClassDeclarationNode)
        TestClassDeclarationNode(level, (IClassDeclarationNode)param, caller);
      else if (param is IDelegateDeclarationNode)
        TestDelegateDeclarationNode(level, (IDelegateDeclarationNode)param, caller);
      else if (param is IEventDeclarationNode)
        TestEventDeclarationNode(level, (IEventDeclarationNode)param, caller);
      else if (param is IVariableDeclarationNode)
        TestVariableDeclarationNode(level, (IVariableDeclarationNode)param, caller);
      else if (param is IConstantDeclarationNode)
        TestConstantDeclarationNode(level, (IConstantDeclarationNode)param, caller);
      else if (param is IMethodDeclarationNode)
        TestMethodDeclarationNode(level, (IMethodDeclarationNode)param, caller);
      else if (param is IPropertyDeclarationNode)
        TestPropertyDeclarationNode(level, (IPropertyDeclarationNode)param, caller);
      else if (param is IConstructorDeclarationNode)
        TestConstructorDeclarationNode(level, (IConstructorDeclarationNode)param, caller);
      else if (param is IOperatorDeclarationNode)
        TestOperatorDeclarationNode(level, (IOperatorDeclarationNode)param, caller);
      else if (param is IEnumMemberDeclarationNode)
        TestEnumMemberDeclarationNode(level, (IEnumMemberDeclarationNode)param, caller);
      else
        Assert.Fail();
    }
    #endregion

    #region PsiGetterTestUtil for class TypeMemberOwnerDeclarationNode
    /// <summary>
    /// Dispatch for declarations that own type members, covering modules, enums, structures,
    /// interfaces and classes in that order; the first matching branch wins and anything else fails
    /// the test.
    /// </summary>
    internal static void TestTypeMemberOwnerDeclarationNode(int level, ITypeMemberOwnerDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      if (param is IModuleDeclarationNode)
        TestModuleDeclarationNode(level, (IModuleDeclarationNode)param, caller);
      else if (param is IEnumDeclarationNode)
        TestEnumDeclarationNode(level, (IEnumDeclarationNode)param, caller);
      else if (param is IStructureDeclarationNode)
        TestStructureDeclarationNode(level, (IStructureDeclarationNode)param, caller);
      else if (param is IInterfaceDeclarationNode)
        TestInterfaceDeclarationNode(level, (IInterfaceDeclarationNode)param, caller);
      else if (param is IClassDeclarationNode)
        TestClassDeclarationNode(level, (IClassDeclarationNode)param, caller);
      else
        Assert.Fail();
    }
    #endregion

    #region PsiGetterTestUtil for class TypeOfIsExpressionNode
    /// <summary>
    /// Checks a TypeOf ... Is expression: the tested expression, the Is keyword, the type, the
    /// TypeOf keyword, and the expression again through ITypeOfIsExpression.
    /// </summary>
    internal static void TestTypeOfIsExpressionNode(int level, ITypeOfIsExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IExpressionNode child = param.ExpressionNode;
        TestExpressionNode(level + 1, child, "ExpressionNode");
      }
      {
        ITokenNode child = param.IsKeyword;
        TestTokenNode(level + 1, child, "IsKeyword");
      }
      {
        // The single Type child goes to TestTypeUsageNode with an ITypeUsageNode, while list
        // getters such as TypeUsages and ImplementsTypes above use IDeclaredTypeUsageNode.
        ITypeUsageNode child = param.Type;
        TestTypeUsageNode(level + 1, child, "Type");
      }
      {
        ITokenNode child = param.TypeOfKeyword;
        TestTokenNode(level + 1, child, "TypeOfKeyword");
      }
      {
        IExpression child = ((ITypeOfIsExpression) param).Expression;
        TestExpressionNode(level + 1, (IExpressionNode) child, "Expression");
      }
    }
    #endregion

    #region PsiGetterTestUtil for class StatementNode
    /// <summary>
    /// Dispatch for statements across 35 concrete kinds, with level and caller passed unchanged;
    /// the first is-check that matches decides the method, and a statement of any other kind fails
    /// the test.
    /// </summary>
    internal static void TestStatementNode(int level, IStatementNode param, string caller)
    {
      if (!CanVisitFurther(param))
        return;
      // Order matters where kinds may overlap: ILoopStatementNode is checked before
      // IWhileStatementNode, IDoLoopStatementNode, IForStatementNode and IForEachStatementNode, so
      // a node implementing ILoopStatementNode goes to TestLoopStatementNode even if it also
      // implements one of those.
      if (param is ILabelStatementNode)
        TestLabelStatementNode(level, (ILabelStatementNode)param, caller);
      else if (param is ILocalDeclarationStatementNode)
        TestLocalDeclarationStatementNode(level, (ILocalDeclarationStatementNode)param, caller);
      else if (param is IWithStatementNode)
        TestWithStatementNode(level, (IWithStatementNode)param, caller);
      else if (param is IUsingStatementNode)
        TestUsingStatementNode(level, (IUsingStatementNode)param, caller);
      else if (param is ISyncLockStatementNode)
        TestSyncLockStatementNode(level, (ISyncLockStatementNode)param, caller);
      else if (param is IRaiseEventStatementNode)
        TestRaiseEventStatementNode(level, (IRaiseEventStatementNode)param, caller);
      else if (param is IAddHandlerStatementNode)
        TestAddHandlerStatementNode(level, (IAddHandlerStatementNode)param, caller);
      else if (param is IRemoveHandlerStatementNode)
        TestRemoveHandlerStatementNode(level, (IRemoveHandlerStatementNode)param, caller);
      else if (param is IIfStatementNode)
        TestIfStatementNode(level, (IIfStatementNode)param, caller);
      else if (param is IElseIfStatementNode)
        TestElseIfStatementNode(level, (IElseIfStatementNode)param, caller);
      else if (param is IElseStatementNode)
        TestElseStatementNode(level, (IElseStatementNode)param, caller);
      else if (param is ISelectStatementNode)
        TestSelectStatementNode(level, (ISelectStatementNode)param, caller);
      else if (param is ICaseStatementNode)
        TestCaseStatementNode(level, (ICaseStatementNode)param, caller);
      else if (param is ILoopStatementNode)
        TestLoopStatementNode(level, (ILoopStatementNode)param, caller);
      else if (param is IWhileStatementNode)
        TestWhileStatementNode(level, (IWhileStatementNode)param, caller);
      else if (param is IDoLoopStatementNode)
        TestDoLoopStatementNode(level, (IDoLoopStatementNode)param, caller);
      else if (param is IForStatementNode)
        TestForStatementNode(level, (IForStatementNode)param, caller);
      else if (param is IForEachStatementNode)
        TestForEachStatementNode(level, (IForEachStatementNode)param, caller);
      else if (param is IThrowStatementNode)
        TestThrowStatementNode(level, (IThrowStatementNode)param, caller);
      else if (param is ITryStatementNode)
        TestTryStatementNode(level, (ITryStatementNode)param, caller);
      else if (param is ICatchStatementNode)
        TestCatchStatementNode(level, (ICatchStatementNode)param, caller);
      else if (param is IFinallyStatementNode)
        TestFinallyStatementNode(level, (IFinallyStatementNode)param, caller);
      else if (param is IErrorStatementNode)
        TestErrorStatementNode(level, (IErrorStatementNode)param, caller);
      else if (param is IOnErrorStatementNode)
        TestOnErrorStatementNode(level, (IOnErrorStatementNode)param, caller);
      else if (param is IResumeStatementNode)
        TestResumeStatementNode(level, (IResumeStatementNode)param, caller);
      else if (param is IContinueStatementNode)
        TestContinueStatementNode(level, (IContinueStatementNode)param, caller);
      else if (param is IGotoStatementNode)
        TestGotoStatementNode(level, (IGotoStatementNode)param, caller);
      else if (param is IExitStatementNode)
        TestExitStatementNode(level, (IExitStatementNode)param, caller);
      else if (param is IStopStatementNode)
        TestStopStatementNode(level, (IStopStatementNode)param, caller);
      else if (param is IEndStatementNode)
        TestEndStatementNode(level, (IEndStatementNode)param, caller);
      else if (param is IReturnStatementNode)
        TestReturnStatementNode(level, (IReturnStatementNode)param, caller);
      else if (param is IRedimStatementNode)
        TestRedimStatementNode(level, (IRedimStatementNode)param, caller);
      else if (param is IEraseStatementNode)
        TestEraseStatementNode(level, (IEraseStatementNode)param, caller);
      else if (param is IInvocationStatementNode)
        TestInvocationStatementNode(level, (IInvocationStatementNode)param, caller);
      else if (param is IAssignmentStatementNode)
        TestAssignmentStatementNode(level, (IAssignmentStatementNode)param, caller);
      else
        Assert.Fail();
    }
    #endregion
  }
}
