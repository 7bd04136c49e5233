/*
 * Walks a parsed VB syntax tree one node kind at a time and calls every generated getter on each
 * node, so that the getter code is exercised. Each Test method first asks CanVisitFurther whether
 * to go on. It then reports the node through VisitElement with its depth and the name of the
 * getter that returned it, and hands each child to the matching Test method at depth plus one. The
 * two dispatch methods, for preprocessor directives and primary expressions, report nothing
 * themselves and forward to the concrete method at the same depth. Token children go to
 * TestTokenNode, and node children recurse through this partial class, so one call on a root
 * reaches its whole subtree.
 */
using System;

using NUnit.Framework;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  public partial class PsiGeneratedGetterTestUtil : PsiGetterTestUtil {
    /// <summary>
    /// Visits a parameter list and its children in a fixed order: commas, opening parenthesis, each
    /// parameter declaration, then closing parenthesis.
    /// </summary>
    internal static void TestParameterListNode(int level, IParameterListNode param, string caller) {
      // CanVisitFurther is checked before VisitElement. A node that fails the check is not
      // reported, and none of its children are reached through this call.
      if (!CanVisitFurther(param))
        return;
      // Children are passed level+1. For example, a list visited at level 3 reports its LPar token
      // and each parameter declaration at level 4.
      VisitElement(level, param, caller);
      {
        // Array getters are enumerated directly with foreach, so a null array would throw
        // NullReferenceException. An empty array simply visits nothing.
        ITokenNode[] nodes = param.Comma;
        foreach(ITokenNode node in nodes) {
          // The caller argument is the literal name of the getter that produced the child, so each
          // report can be traced to the property that returned it.
          TestTokenNode(level+1, node, "Comma");
        }
      }
      {
        ITokenNode node = param.LPar;
        TestTokenNode(level+1, node, "LPar");
      }
      {
        IParameterDeclarationNode[] nodes = param.ParameterDeclarations;
        foreach(IParameterDeclarationNode node in nodes) {
          PsiGeneratedGetterTestUtil.TestParameterDeclarationNode(level+1, node, "ParameterDeclarations");
        }
      }
      {
        ITokenNode node = param.RPar;
        TestTokenNode(level+1, node, "RPar");
      }
    }

    /// <summary>
    /// Reaches the inner expression twice: once through the node getter ExpressionNode and once
    /// through the IParenthesizedExpression view's Expression, so both getter paths run.
    /// </summary>
    internal static void TestParenthesizedExpressionNode(int level, IParenthesizedExpressionNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IExpressionNode node = param.ExpressionNode;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "ExpressionNode");
      }
      {
        ITokenNode node = param.LPar;
        TestTokenNode(level+1, node, "LPar");
      }
      {
        ITokenNode node = param.RPar;
        TestTokenNode(level+1, node, "RPar");
      }
      {
        // The interface-typed result is cast back to IExpressionNode before recursing. An explicit
        // cast throws InvalidCastException if the object does not implement that interface, while
        // a null result passes through the cast unchanged.
        IExpression node = ((IParenthesizedExpression)param).Expression;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, (IExpressionNode) node, "Expression");
      }
    }

    /// <summary>
    /// Visits a positional argument and recurses into its single expression child.
    /// </summary>
    internal static void TestPositionalArgumentNode(int level, IPositionalArgumentNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IExpressionNode node = param.Expression;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "Expression");
      }
    }

    /// <summary>
    /// Visits only the type-name token beneath the node; no array modifiers are read here.
    /// </summary>
    internal static void TestPredefinedDeclaredTypeUsageNode(int level, IPredefinedDeclaredTypeUsageNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        ITokenNode node = param.TypeName;
        TestTokenNode(level+1, node, "TypeName");
      }
    }

    /// <summary>
    /// Unlike the declared-type variant above, this also reads ArrayModifiersList, through the
    /// ITypeUsageNode view of the node, before reading the type-name token.
    /// </summary>
    internal static void TestPredefinedTypeUsageNode(int level, IPredefinedTypeUsageNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IArrayModifiersListNode node = ((ITypeUsageNode)param).ArrayModifiersList;
        PsiGeneratedGetterTestUtil.TestArrayModifiersListNode(level+1, node, "ArrayModifiersList");
      }
      {
        ITokenNode node = param.TypeName;
        TestTokenNode(level+1, node, "TypeName");
      }
    }

    /// <summary>
    /// Dispatcher only. It never calls VisitElement itself, so the concrete method it forwards to
    /// reports the directive at the same level the caller passed in.
    /// </summary>
    internal static void TestPreprocessorDirectiveNode(int level, IPreprocessorDirectiveNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      // The interface checks run top to bottom and the first match returns. The order only decides
      // the outcome for an object that implements more than one of these directive interfaces.
      if (param is IConstPreprocessorDirectiveNode) {
        TestConstPreprocessorDirectiveNode(level, (IConstPreprocessorDirectiveNode)param, caller);
        return;
      }
      if (param is IIfPreprocessorDirectiveNode) {
        TestIfPreprocessorDirectiveNode(level, (IIfPreprocessorDirectiveNode)param, caller);
        return;
      }
      if (param is IElseIfPreprocessorDirectiveNode) {
        TestElseIfPreprocessorDirectiveNode(level, (IElseIfPreprocessorDirectiveNode)param, caller);
        return;
      }
      if (param is IElsePreprocessorDirectiveNode) {
        TestElsePreprocessorDirectiveNode(level, (IElsePreprocessorDirectiveNode)param, caller);
        return;
      }
      if (param is IEndIfPreprocessorDirectiveNode) {
        TestEndIfPreprocessorDirectiveNode(level, (IEndIfPreprocessorDirectiveNode)param, caller);
        return;
      }
      if (param is IRegionPreprocessorDirectiveNode) {
        TestRegionPreprocessorDirectiveNode(level, (IRegionPreprocessorDirectiveNode)param, caller);
        return;
      }
      if (param is IExternalSourcePreprocessorDirectiveNode) {
        TestExternalSourcePreprocessorDirectiveNode(level, (IExternalSourcePreprocessorDirectiveNode)param, caller);
        return;
      }
      if (param is IEndRegionPreprocessorDirectiveNode) {
        TestEndRegionPreprocessorDirectiveNode(level, (IEndRegionPreprocessorDirectiveNode)param, caller);
        return;
      }
      if (param is IEndExternalSourcePreprocessorDirectiveNode) {
        TestEndExternalSourcePreprocessorDirectiveNode(level, (IEndExternalSourcePreprocessorDirectiveNode)param, caller);
        return;
      }
      // Reached only when the directive matched none of the nine listed kinds. The assertion is
      // then called with false.
      Assertion.Assert(false);
    }

    /// <summary>
    /// Dispatcher for primary expressions, with the same first-match, same-level forwarding as the
    /// directive dispatcher. Nested expressions that are typed as primary expressions come back
    /// through here.
    /// </summary>
    internal static void TestPrimaryExpressionNode(int level, IPrimaryExpressionNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      if (param is ILiteralExpressionNode) {
        TestLiteralExpressionNode(level, (ILiteralExpressionNode)param, caller);
        return;
      }
      if (param is IParenthesizedExpressionNode) {
        TestParenthesizedExpressionNode(level, (IParenthesizedExpressionNode)param, caller);
        return;
      }
      if (param is IInstanceExpressionNode) {
        TestInstanceExpressionNode(level, (IInstanceExpressionNode)param, caller);
        return;
      }
      if (param is IAddressOfExpressionNode) {
        TestAddressOfExpressionNode(level, (IAddressOfExpressionNode)param, caller);
        return;
      }
      if (param is IGetTypeExpressionNode) {
        TestGetTypeExpressionNode(level, (IGetTypeExpressionNode)param, caller);
        return;
      }
      if (param is INewExpressionNode) {
        TestNewExpressionNode(level, (INewExpressionNode)param, caller);
        return;
      }
      if (param is ICastExpressionNode) {
        TestCastExpressionNode(level, (ICastExpressionNode)param, caller);
        return;
      }
      if (param is INamespacePrefixExpressionNode) {
        TestNamespacePrefixExpressionNode(level, (INamespacePrefixExpressionNode)param, caller);
        return;
      }
      if (param is IBuiltInTypeNameExpressionNode) {
        TestBuiltInTypeNameExpressionNode(level, (IBuiltInTypeNameExpressionNode)param, caller);
        return;
      }
      if (param is IDictionaryAccessExpressionNode) {
        TestDictionaryAccessExpressionNode(level, (IDictionaryAccessExpressionNode)param, caller);
        return;
      }
      // The reference-expression check comes before the index-expression check, so an object
      // implementing both interfaces would be handled as a reference expression.
      if (param is IReferenceExpressionNode) {
        TestReferenceExpressionNode(level, (IReferenceExpressionNode)param, caller);
        return;
      }
      if (param is IIndexExpressionNode) {
        TestIndexExpressionNode(level, (IIndexExpressionNode)param, caller);
        return;
      }
      // Reached only when the expression matched none of the twelve listed kinds.
      Assertion.Assert(false);
    }

    /// <summary>
    /// Visits every getter of a property declaration: accessors, As keyword, attribute lists, End
    /// Property token, implements clause, modifiers, name, parameter list, Property keyword, type
    /// and line terminators. It then reads accessors and parameters a second time through the
    /// IPropertyDeclaration view.
    /// </summary>
    internal static void TestPropertyDeclarationNode(int level, IPropertyDeclarationNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IAccessorDeclarationNode[] nodes = param.AccessorDeclarationsNode;
        foreach(IAccessorDeclarationNode node in nodes) {
          PsiGeneratedGetterTestUtil.TestAccessorDeclarationNode(level+1, node, "AccessorDeclarationsNode");
        }
      }
      {
        ITokenNode node = param.AsKeyword;
        TestTokenNode(level+1, node, "AsKeyword");
      }
      {
        IAttributeListNode node = param.AttributeList;
        PsiGeneratedGetterTestUtil.TestAttributeListNode(level+1, node, "AttributeList");
      }
      {
        ITokenNode node = param.EndProperty;
        TestTokenNode(level+1, node, "EndProperty");
      }
      {
        IImplementsClauseNode node = param.ImplementsClause;
        PsiGeneratedGetterTestUtil.TestImplementsClauseNode(level+1, node, "ImplementsClause");
      }
      {
        IModifierListNode node = param.ModifierList;
        PsiGeneratedGetterTestUtil.TestModifierListNode(level+1, node, "ModifierList");
      }
      {
        IVBIdentifierNode node = param.Name;
        PsiGeneratedGetterTestUtil.TestVBIdentifierNode(level+1, node, "Name");
      }
      {
        // The parameter list is handed to TestParameterListNode, which goes one level deeper
        // again. So the parameter declarations inside it are visited at level+2 relative to this
        // property.
        IParameterListNode node = param.ParameterList;
        PsiGeneratedGetterTestUtil.TestParameterListNode(level+1, node, "ParameterList");
      }
      {
        ITokenNode node = param.PropertyKeyword;
        TestTokenNode(level+1, node, "PropertyKeyword");
      }
      {
        IAttributeListNode node = param.ReturnAttributeList;
        PsiGeneratedGetterTestUtil.TestAttributeListNode(level+1, node, "ReturnAttributeList");
      }
      {
        ITypeUsageNode node = param.Type;
        PsiGeneratedGetterTestUtil.TestTypeUsageNode(level+1, node, "Type");
      }
      {
        // lineTerminator is an array of tokens, and each one is reported under the same caller
        // name.
        ITokenNode[] nodes = param.lineTerminator;
        foreach(ITokenNode node in nodes) {
          TestTokenNode(level+1, node, "lineTerminator");
        }
      }
      {
        // Accessors read through the IPropertyDeclaration interface come back as
        // IAccessorDeclaration and are cast to IAccessorDeclarationNode, which throws if an
        // element does not implement it. This runs in addition to the AccessorDeclarationsNode
        // loop above.
        IAccessorDeclaration[] nodes = ((IPropertyDeclaration)param).AccessorDeclarations;
        foreach(IAccessorDeclaration node in nodes) {
          PsiGeneratedGetterTestUtil.TestAccessorDeclarationNode(level+1, (IAccessorDeclarationNode) node, "AccessorDeclarations");
        }
      }
      {
        // Parameters come straight from the declaration view here. The earlier route reached them
        // through the ParameterList node.
        IParameterDeclaration[] nodes = ((IPropertyDeclaration)param).ParameterDeclarations;
        foreach(IParameterDeclaration node in nodes) {
          PsiGeneratedGetterTestUtil.TestParameterDeclarationNode(level+1, (IParameterDeclarationNode) node, "ParameterDeclarations");
        }
      }
    }

    /// <summary>
    /// The raised-event expression is typed as a primary expression, so both its getters route
    /// through the TestPrimaryExpressionNode dispatcher rather than TestExpressionNode.
    /// </summary>
    internal static void TestRaiseEventStatementNode(int level, IRaiseEventStatementNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IPrimaryExpressionNode node = param.ExpressionNode;
        PsiGeneratedGetterTestUtil.TestPrimaryExpressionNode(level+1, node, "ExpressionNode");
      }
      {
        ITokenNode node = param.RaiseEventKeyword;
        TestTokenNode(level+1, node, "RaiseEventKeyword");
      }
      {
        IPrimaryExpression node = ((IRaiseEventStatement)param).Expression;
        PsiGeneratedGetterTestUtil.TestPrimaryExpressionNode(level+1, (IPrimaryExpressionNode) node, "Expression");
      }
    }

    /// <summary>
    /// Visits a single ReDim clause and its expression.
    /// </summary>
    internal static void TestRedimClauseNode(int level, IRedimClauseNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IExpressionNode node = param.Expression;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "Expression");
      }
    }

    /// <summary>
    /// Visits a ReDim statement: commas, the Preserve keyword, each clause and the ReDim keyword,
    /// in that order.
    /// </summary>
    internal static void TestRedimStatementNode(int level, IRedimStatementNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        ITokenNode[] nodes = param.Comma;
        foreach(ITokenNode node in nodes) {
          TestTokenNode(level+1, node, "Comma");
        }
      }
      {
        // PreserveKeyword is a single token getter and is passed to TestTokenNode whether or not
        // the source contains the keyword.
        ITokenNode node = param.PreserveKeyword;
        TestTokenNode(level+1, node, "PreserveKeyword");
      }
      {
        IRedimClauseNode[] nodes = param.RedimClauses;
        foreach(IRedimClauseNode node in nodes) {
          PsiGeneratedGetterTestUtil.TestRedimClauseNode(level+1, node, "RedimClauses");
        }
      }
      {
        ITokenNode node = param.RedimKeyword;
        TestTokenNode(level+1, node, "RedimKeyword");
      }
    }

    /// <summary>
    /// Every node-level getter here is read through the _IReferenceExpressionNode view, and
    /// BaseExpression through the _IReferenceExpression view of IReferenceExpression. Each cast
    /// throws InvalidCastException if the object does not implement that interface.
    /// </summary>
    internal static void TestReferenceExpressionNode(int level, IReferenceExpressionNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IPrimaryExpressionNode node = ((_IReferenceExpressionNode)param).BaseExpressionNode;
        // The base expression goes through the primary-expression dispatcher. If the base is
        // itself a reference expression, control comes back to this method one level deeper.
        PsiGeneratedGetterTestUtil.TestPrimaryExpressionNode(level+1, node, "BaseExpressionNode");
      }
      {
        ITokenNode node = ((_IReferenceExpressionNode)param).Dot;
        TestTokenNode(level+1, node, "Dot");
      }
      {
        IVBIdentifierNode node = ((_IReferenceExpressionNode)param).Reference;
        PsiGeneratedGetterTestUtil.TestVBIdentifierNode(level+1, node, "Reference");
      }
      {
        ITypeArgumentListNode node = ((_IReferenceExpressionNode)param).TypeArgumentList;
        PsiGeneratedGetterTestUtil.TestTypeArgumentListNode(level+1, node, "TypeArgumentList");
      }
      {
        IPrimaryExpression node = ((_IReferenceExpression)((IReferenceExpression)param)).BaseExpression;
        PsiGeneratedGetterTestUtil.TestPrimaryExpressionNode(level+1, (IPrimaryExpressionNode) node, "BaseExpression");
      }
    }

    /// <summary>
    /// Visits a reference name: its dot token, its identifier and its type-argument list.
    /// </summary>
    internal static void TestReferenceNameNode(int level, IReferenceNameNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        ITokenNode node = param.Dot;
        TestTokenNode(level+1, node, "Dot");
      }
      {
        IVBIdentifierNode node = param.NameIdentifier;
        PsiGeneratedGetterTestUtil.TestVBIdentifierNode(level+1, node, "NameIdentifier");
      }
      {
        ITypeArgumentListNode node = param.TypeArgumentList;
        PsiGeneratedGetterTestUtil.TestTypeArgumentListNode(level+1, node, "TypeArgumentList");
      }
    }

    /// <summary>
    /// Visits the region name and the Region word tokens, then the Sharp token.
    /// </summary>
    internal static void TestRegionPreprocessorDirectiveNode(int level, IRegionPreprocessorDirectiveNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        ITokenNode node = param.RegionName;
        TestTokenNode(level+1, node, "RegionName");
      }
      {
        ITokenNode node = param.RegionWord;
        TestTokenNode(level+1, node, "RegionWord");
      }
      {
        // Sharp is read through the IPreprocessorDirectiveNode view of the region directive rather
        // than directly from the region interface.
        ITokenNode node = ((IPreprocessorDirectiveNode)param).Sharp;
        TestTokenNode(level+1, node, "Sharp");
      }
    }

    /// <summary>
    /// Takes a plain IVBTreeNode and reports only the node itself. No getters are read and no
    /// children are visited.
    /// </summary>
    internal static void TestRegularTypeMemberDeclarationAuxErrorNode(int level, IVBTreeNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
    }

    /// <summary>
    /// Binary-operator shape: the left operand, operator token and right operand are read through
    /// IVBBinaryExpressionNode. Both operands are then read again through IVBBinaryExpression
    /// reached via IRelationalExpression, with each result cast back to IExpressionNode.
    /// </summary>
    internal static void TestRelationalExpressionNode(int level, IRelationalExpressionNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IExpressionNode node = ((IVBBinaryExpressionNode)param).LeftExprNode;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "LeftExprNode");
      }
      {
        ITokenNode node = ((IVBBinaryExpressionNode)param).OpSign;
        TestTokenNode(level+1, node, "OpSign");
      }
      {
        IExpressionNode node = ((IVBBinaryExpressionNode)param).RightExprNode;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "RightExprNode");
      }
      {
        IExpression node = ((IVBBinaryExpression)((IRelationalExpression)param)).LeftExpr;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, (IExpressionNode) node, "LeftExpr");
      }
      {
        IExpression node = ((IVBBinaryExpression)((IRelationalExpression)param)).RightExpr;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, (IExpressionNode) node, "RightExpr");
      }
    }

    /// <summary>
    /// Visits the comma, both expression nodes and the RemoveHandler keyword. It then re-reads the
    /// event and handler expressions through the IRemoveHandlerStatement view.
    /// </summary>
    internal static void TestRemoveHandlerStatementNode(int level, IRemoveHandlerStatementNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        ITokenNode node = param.Comma;
        TestTokenNode(level+1, node, "Comma");
      }
      {
        IExpressionNode node = param.EventExpressionNode;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "EventExpressionNode");
      }
      {
        IExpressionNode node = param.HandlerExpressionNode;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "HandlerExpressionNode");
      }
      {
        ITokenNode node = param.RemoveHandlerKeyword;
        TestTokenNode(level+1, node, "RemoveHandlerKeyword");
      }
      {
        IExpression node = ((IRemoveHandlerStatement)param).EventExpression;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, (IExpressionNode) node, "EventExpression");
      }
      {
        IExpression node = ((IRemoveHandlerStatement)param).HandlerExpression;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, (IExpressionNode) node, "HandlerExpression");
      }
    }

    /// <summary>
    /// Visits the label name, the Next keyword and the Resume keyword.
    /// </summary>
    internal static void TestResumeStatementNode(int level, IResumeStatementNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        ILabelNameNode node = param.LabelName;
        PsiGeneratedGetterTestUtil.TestLabelNameNode(level+1, node, "LabelName");
      }
      {
        ITokenNode node = param.NextKeyword;
        TestTokenNode(level+1, node, "NextKeyword");
      }
      {
        ITokenNode node = param.ResumeKeyword;
        TestTokenNode(level+1, node, "ResumeKeyword");
      }
    }

    /// <summary>
    /// Reads the returned expression both as ExpressionNode and through the IReturnStatement view.
    /// Both results go to TestExpressionNode under different caller names.
    /// </summary>
    internal static void TestReturnStatementNode(int level, IReturnStatementNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IExpressionNode node = param.ExpressionNode;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "ExpressionNode");
      }
      {
        ITokenNode node = param.ReturnKeyword;
        TestTokenNode(level+1, node, "ReturnKeyword");
      }
      {
        IExpression node = ((IReturnStatement)param).Expression;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, (IExpressionNode) node, "Expression");
      }
    }

    /// <summary>
    /// Visits a Select statement: the Case keyword, each case statement, End Select, the selector
    /// expression, the Select keyword, both terminator arrays, and finally the selector again
    /// through the ISelectStatement view.
    /// </summary>
    internal static void TestSelectStatementNode(int level, ISelectStatementNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        ITokenNode node = param.CaseKeyword;
        TestTokenNode(level+1, node, "CaseKeyword");
      }
      {
        // Each case statement is handed to TestCaseStatementNode at level+1, so the case bodies
        // are walked as part of this statement's subtree.
        ICaseStatementNode[] nodes = param.CaseStatements;
        foreach(ICaseStatementNode node in nodes) {
          PsiGeneratedGetterTestUtil.TestCaseStatementNode(level+1, node, "CaseStatements");
        }
      }
      {
        ITokenNode node = param.EndSelect;
        TestTokenNode(level+1, node, "EndSelect");
      }
      {
        IExpressionNode node = param.ExpressionNode;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "ExpressionNode");
      }
      {
        ITokenNode node = param.SelectKeyword;
        TestTokenNode(level+1, node, "SelectKeyword");
      }
      {
        // StatementTerminators and lineTerminator are two separate token arrays, each enumerated
        // under its own caller name.
        ITokenNode[] nodes = param.StatementTerminators;
        foreach(ITokenNode node in nodes) {
          TestTokenNode(level+1, node, "StatementTerminators");
        }
      }
      {
        ITokenNode[] nodes = param.lineTerminator;
        foreach(ITokenNode node in nodes) {
          TestTokenNode(level+1, node, "lineTerminator");
        }
      }
      {
        IExpression node = ((ISelectStatement)param).Expression;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, (IExpressionNode) node, "Expression");
      }
    }

    /// <summary>
    /// Same traversal as the relational method, except that the operands are reached through the
    /// IShiftExpression view. Both operand pairs are visited twice, first as nodes and then as
    /// interface values cast back to IExpressionNode.
    /// </summary>
    internal static void TestShiftExpressionNode(int level, IShiftExpressionNode param, string caller) {
      if (!CanVisitFurther(param))
        return;
      VisitElement(level, param, caller);
      {
        IExpressionNode node = ((IVBBinaryExpressionNode)param).LeftExprNode;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "LeftExprNode");
      }
      {
        ITokenNode node = ((IVBBinaryExpressionNode)param).OpSign;
        TestTokenNode(level+1, node, "OpSign");
      }
      {
        IExpressionNode node = ((IVBBinaryExpressionNode)param).RightExprNode;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, node, "RightExprNode");
      }
      {
        IExpression node = ((IVBBinaryExpression)((IShiftExpression)param)).LeftExpr;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, (IExpressionNode) node, "LeftExpr");
      }
      {
        IExpression node = ((IVBBinaryExpression)((IShiftExpression)param)).RightExpr;
        PsiGeneratedGetterTestUtil.TestExpressionNode(level+1, (IExpressionNode) node, "RightExpr");
      }
    }
  }
}
