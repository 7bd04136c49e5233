/*
 * Walks syntax tree nodes for a set of VB node kinds, from preprocessor directives through
 * declarations and statements, by reading each getter of a node and recursing into the child it
 * returns. Each Test method first asks CanVisitFurther whether to go on. It then records the node
 * through VisitElement at the given level and hands each child to the matching Test method at
 * level + 1, with the getter's name as the caller label. Where a node exposes children both
 * through node-typed properties and through a semantic interface view, both getters are read, and
 * the semantic results are cast back to node interfaces. TestExpressionNode routes an expression
 * to the method for its concrete kind and fails the NUnit test when none matches.
 */
using System;
using JetBrains.MelbeTra.Psi;

using NUnit.Framework;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  public partial class PsiGeneratedGetterTestUtil : PsiGetterTestUtil {
    internal static void TestEndExternalSourcePreprocessorDirectiveNode(int level,
      IEndExternalSourcePreprocessorDirectiveNode param, string caller) {
      // When CanVisitFurther rejects the node, the method returns before VisitElement, so neither
      // the node nor any of its children is visited; every Test method below starts with this same
      // guard.
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        ITokenNode names = param.EndKeyword;
        // Children go one level deeper: a directive visited at level 2 hands its tokens level 3.
        // The string literal names the getter that produced each child, so it is passed as the
        // caller.
        TestTokenNode(level + 1, names, "EndKeyword");
      }
      {
        ITokenNode names = param.ExternalSourceWord;
        TestTokenNode(level + 1, names, "ExternalSourceWord");
      }
      {
        // Sharp is declared on IPreprocessorDirectiveNode, so it is read through that
        // base-interface cast; every directive method in this class reads it the same way.
        ITokenNode names = ((IPreprocessorDirectiveNode)param).Sharp;
        TestTokenNode(level + 1, names, "Sharp");
      }
    }

    internal static void TestEndIfPreprocessorDirectiveNode(int level,
      IEndIfPreprocessorDirectiveNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        // This directive has a single EndIf token plus the shared Sharp token.
        ITokenNode names = param.EndIf;
        TestTokenNode(level + 1, names, "EndIf");
      }
      {
        ITokenNode names = ((IPreprocessorDirectiveNode)param).Sharp;
        TestTokenNode(level + 1, names, "Sharp");
      }
    }

    internal static void TestEndRegionPreprocessorDirectiveNode(int level,
      IEndRegionPreprocessorDirectiveNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        // The closing region directive is walked like the closing external-source directive, with
        // RegionWord in place of ExternalSourceWord.
        ITokenNode names = param.EndKeyword;
        TestTokenNode(level + 1, names, "EndKeyword");
      }
      {
        ITokenNode names = param.RegionWord;
        TestTokenNode(level + 1, names, "RegionWord");
      }
      {
        ITokenNode names = ((IPreprocessorDirectiveNode)param).Sharp;
        TestTokenNode(level + 1, names, "Sharp");
      }
    }

    internal static void TestEndStatementNode(int level,
      IEndStatementNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        // Only the EndKeyword token is checked for this statement.
        ITokenNode names = param.EndKeyword;
        TestTokenNode(level + 1, names, "EndKeyword");
      }
    }

    internal static void TestEnumDeclarationNode(int level,
      IEnumDeclarationNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        ITokenNode names = param.AsKeyword;
        TestTokenNode(level + 1, names, "AsKeyword");
      }
      {
        // AttributeList, ModifierList and Name are read through the base interfaces
        // ITypeDeclarationNode and INamespaceMemberDeclarationNode, where those getters are
        // declared.
        IAttributeListNode names = ((ITypeDeclarationNode)param).AttributeList;
        TestAttributeListNode(level + 1, names, "AttributeList");
      }
      {
        ITokenNode names = param.BaseTypeName;
        TestTokenNode(level + 1, names, "BaseTypeName");
      }
      {
        ITokenNode names = param.EndEnum;
        TestTokenNode(level + 1, names, "EndEnum");
      }
      {
        ITokenNode names = param.EnumKeyword;
        TestTokenNode(level + 1, names, "EnumKeyword");
      }
      {
        // An empty member array visits nothing. The array must be non-null, because foreach over a
        // null array throws NullReferenceException.
        IEnumMemberDeclarationNode[] names = param.EnumMemberDeclarationsNode;
        foreach (IEnumMemberDeclarationNode names2 in names) {
          TestEnumMemberDeclarationNode(level+1, names2, "EnumMemberDeclarationsNode");
        }
      }
      {
        IModifierListNode names = ((ITypeDeclarationNode)param).ModifierList;
        TestModifierListNode(level + 1, names, "ModifierList");
      }
      {
        IVBIdentifierNode names = ((INamespaceMemberDeclarationNode)param).Name;
        TestVBIdentifierNode(level + 1, names, "Name");
      }
      {
        // The line terminator tokens come from _ITypeMemberOwnerDeclarationNode, reached by cast,
        // and each one is tested as a plain token.
        ITokenNode[] names = ((_ITypeMemberOwnerDeclarationNode)param).lineTerminator;
        foreach (ITokenNode names2 in names) {
          TestTokenNode(level + 1, names2, "lineTerminator");
        }
      }
      {
        // The same members are walked again through the IEnumDeclaration view, and each is cast
        // back to IEnumMemberDeclarationNode. An element that does not implement that interface
        // makes the cast throw InvalidCastException. For an enum with 3 members,
        // TestEnumMemberDeclarationNode is called 6 times, 3 under each caller label.
        IEnumMemberDeclaration[] names = ((IEnumDeclaration)param).EnumMemberDeclarations;
        foreach (IEnumMemberDeclaration names2 in names) {
          TestEnumMemberDeclarationNode(level+1, (IEnumMemberDeclarationNode)names2, "EnumMemberDeclarations");
        }
      }
    }

    internal static void TestEnumMemberDeclarationNode(int level,
      IEnumMemberDeclarationNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IAttributeListNode names = param.AttributeList;
        TestAttributeListNode(level + 1, names, "AttributeList");
      }
      {
        // EqSign and InitializerNode are passed on as returned; whether a member without an
        // initializer gets any further visiting is left to the guard in the called method.
        ITokenNode names = param.EqSign;
        TestTokenNode(level + 1, names, "EqSign");
      }
      {
        IExpressionNode names = param.InitializerNode;
        TestExpressionNode(level + 1, names, "InitializerNode");
      }
      {
        IVBIdentifierNode names = param.Name;
        TestVBIdentifierNode(level + 1, names, "Name");
      }
      {
        // The Initializer view is cast to IExpressionNode before the call. A null result stays
        // null, since casting null to an interface succeeds, while a non-null value of another
        // type throws InvalidCastException.
        IExpression names = ((IEnumMemberDeclaration)param).Initializer;
        TestExpressionNode(level+1, (IExpressionNode)names, "Initializer");
      }
    }

    internal static void TestEraseStatementNode(int level,
      IEraseStatementNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        // Comma tokens, the keyword and the expressions are separate getters, and each array is
        // walked in full, one TestTokenNode or TestExpressionNode call per element.
        ITokenNode[] names = param.Comma;
        foreach (ITokenNode names2 in names) {
          TestTokenNode(level + 1, names2, "Comma");
        }
      }
      {
        ITokenNode names = param.EraseKeyword;
        TestTokenNode(level + 1, names, "EraseKeyword");
      }
      {
        IExpressionNode[] names = param.ExpressionsNode;
        foreach (IExpressionNode names2 in names) {
          TestExpressionNode(level+1, names2, "ExpressionsNode");
        }
      }
      {
        // The expressions are read a second time through IEraseStatement, and each element is cast
        // to IExpressionNode; the two walks use different caller labels so they can be told apart.
        IExpression[] names = ((IEraseStatement)param).Expressions;
        foreach (IExpression names2 in names) {
          TestExpressionNode(level+1, (IExpressionNode)names2, "Expressions");
        }
      }
    }

    internal static void TestErrorStatementNode(int level,
      IErrorStatementNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        ITokenNode names = param.ErrorKeyword;
        TestTokenNode(level + 1, names, "ErrorKeyword");
      }
      {
        // The node-typed NextExpressionNode and the semantic NextExpression are both routed
        // through the TestExpressionNode dispatcher, so each must be one of the expression kinds
        // it recognises or the test fails.
        IExpressionNode names = param.NextExpressionNode;
        TestExpressionNode(level + 1, names, "NextExpressionNode");
      }
      {
        IExpression names = ((IErrorStatement)param).NextExpression;
        TestExpressionNode(level+1, (IExpressionNode)names, "NextExpression");
      }
    }

    internal static void TestEventDeclarationNode(int level,
      IEventDeclarationNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        // Each accessor in the node-typed array gets its own call at level + 1; an empty array
        // adds no calls.
        IAccessorDeclarationNode[] names = param.AccessorDeclarationsNode;
        foreach (IAccessorDeclarationNode names2 in names) {
          TestAccessorDeclarationNode(level+1, names2, "AccessorDeclarationsNode");
        }
      }
      {
        ITokenNode names = param.AsKeyword;
        TestTokenNode(level + 1, names, "AsKeyword");
      }
      {
        IAttributeListNode names = param.AttributeList;
        TestAttributeListNode(level + 1, names, "AttributeList");
      }
      {
        ITokenNode names = param.EndEvent;
        TestTokenNode(level + 1, names, "EndEvent");
      }
      {
        IImplementsClauseNode names = param.ImplementsClause;
        TestImplementsClauseNode(level + 1, names, "ImplementsClause");
      }
      {
        IModifierListNode names = param.ModifierList;
        TestModifierListNode(level + 1, names, "ModifierList");
      }
      {
        IVBIdentifierNode names = param.Name;
        TestVBIdentifierNode(level + 1, names, "Name");
      }
      {
        IParameterListNode names = param.ParameterList;
        TestParameterListNode(level + 1, names, "ParameterList");
      }
      {
        ITokenNode names = param.SubKeyword;
        TestTokenNode(level + 1, names, "SubKeyword");
      }
      {
        // TypeNode is the node-typed getter; the semantic Type view of the same declaration is
        // checked further down.
        IReferenceNameNode names = param.TypeNode;
        TestReferenceNameNode(level + 1, names, "TypeNode");
      }
      {
        ITypeParameterListNode names = param.TypeParameterList;
        TestTypeParameterListNode(level + 1, names, "TypeParameterList");
      }
      {
        // Unlike the enum case, lineTerminator is read directly from IEventDeclarationNode with no
        // cast.
        ITokenNode[] names = param.lineTerminator;
        foreach (ITokenNode names2 in names) {
          TestTokenNode(level + 1, names2, "lineTerminator");
        }
      }
      {
        // The accessors, type, parameter and type-parameter views of IEventDeclaration are each
        // cast back to their node interfaces. A getter that returns something other than a tree
        // node makes its cast throw InvalidCastException.
        IAccessorDeclaration[] names = ((IEventDeclaration)param).AccessorDeclarations;
        foreach (IAccessorDeclaration names2 in names) {
          TestAccessorDeclarationNode(level+1, (IAccessorDeclarationNode)names2, "AccessorDeclarations");
        }
      }
      {
        IReferenceName names = ((IEventDeclaration)param).Type;
        TestReferenceNameNode(level+1, (IReferenceNameNode)names, "Type");
      }
      {
        IParameterDeclaration[] names = ((IEventDeclaration)param).ParameterDeclarations;
        foreach (IParameterDeclaration names2 in names) {
          TestParameterDeclarationNode(level+1, (IParameterDeclarationNode)names2, "ParameterDeclarations");
        }
      }
      {
        ITypeParameterDeclaration[] names = ((IEventDeclaration)param).TypeParameterDeclarations;
        foreach (ITypeParameterDeclaration names2 in names) {
          TestTypeParameterDeclarationNode(level+1, (ITypeParameterDeclarationNode)names2, "TypeParameterDeclarations");
        }
      }
    }

    internal static void TestEventSpecifierNode(int level,
      IEventSpecifierNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        // Base is typed only as IVBTreeNode, so it goes to the general TestVBTreeNode rather than
        // to a kind-specific method.
        IVBTreeNode names = param.Base;
        TestVBTreeNode(level + 1, names, "Base");
      }
      {
        ITokenNode names = param.Dot;
        TestTokenNode(level + 1, names, "Dot");
      }
      {
        IVBIdentifierNode names = param.MemberName;
        TestVBIdentifierNode(level + 1, names, "MemberName");
      }
    }

    internal static void TestExitStatementNode(int level,
      IExitStatementNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        ITokenNode names = param.ExitKeyword;
        TestTokenNode(level + 1, names, "ExitKeyword");
      }
      {
        // ExitKind is a token separate from ExitKeyword, and both are tested as plain tokens.
        ITokenNode names = param.ExitKind;
        TestTokenNode(level + 1, names, "ExitKind");
      }
    }

    internal static void TestExponentiationExpressionNode(int level,
      IExponentiationExpressionNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        // Both operands and the operator token are read through IVBBinaryExpressionNode, because
        // those getters are declared on the shared binary-expression interface.
        IExpressionNode names = ((IVBBinaryExpressionNode)param).LeftExprNode;
        TestExpressionNode(level + 1, names, "LeftExprNode");
      }
      {
        ITokenNode names = ((IVBBinaryExpressionNode)param).OpSign;
        TestTokenNode(level + 1, names, "OpSign");
      }
      {
        IExpressionNode names = ((IVBBinaryExpressionNode)param).RightExprNode;
        TestExpressionNode(level + 1, names, "RightExprNode");
      }
      {
        // The operands are read again through the IVBBinaryExpression view and cast to
        // IExpressionNode, so each operand reaches the dispatcher twice, under the labels
        // LeftExprNode and LeftExpr, and likewise for the right side.
        IExpression names = ((IVBBinaryExpression)param).LeftExpr;
        TestExpressionNode(level+1, (IExpressionNode)names, "LeftExpr");
      }
      {
        IExpression names = ((IVBBinaryExpression)param).RightExpr;
        TestExpressionNode(level+1, (IExpressionNode)names, "RightExpr");
      }
    }

    internal static void TestExpressionNode(int level,
      IExpressionNode param, string caller) {
      // Unlike the other methods, this one calls no VisitElement itself. The concrete method it
      // dispatches to records the node, at the same level and with the same caller, so no extra
      // depth is added.
      if (!CanVisitFurther(param)) return;
      // The checks run top to bottom and the first interface the node implements wins. A node
      // implementing two of these interfaces is tested only as the earlier one, so reordering
      // these lines changes which method runs.
      if (param is ILogicalXorExpressionNode) { TestLogicalXorExpressionNode(level, (ILogicalXorExpressionNode) param, caller); return; }
      if (param is ILogicalOrExpressionNode) { TestLogicalOrExpressionNode(level, (ILogicalOrExpressionNode) param, caller); return; }
      if (param is ILogicalAndExpressionNode) { TestLogicalAndExpressionNode(level, (ILogicalAndExpressionNode) param, caller); return; }
      if (param is ILogicalNotExpressionNode) { TestLogicalNotExpressionNode(level, (ILogicalNotExpressionNode) param, caller); return; }
      if (param is IRelationalExpressionNode) { TestRelationalExpressionNode(level, (IRelationalExpressionNode) param, caller); return; }
      if (param is ILikeExpressionNode) { TestLikeExpressionNode(level, (ILikeExpressionNode) param, caller); return; }
      if (param is ITypeOfIsExpressionNode) { TestTypeOfIsExpressionNode(level, (ITypeOfIsExpressionNode) param, caller); return; }
      if (param is IIsExpressionNode) { TestIsExpressionNode(level, (IIsExpressionNode) param, caller); return; }
      if (param is IIsNotExpressionNode) { TestIsNotExpressionNode(level, (IIsNotExpressionNode) param, caller); return; }
      if (param is IShiftExpressionNode) { TestShiftExpressionNode(level, (IShiftExpressionNode) param, caller); return; }
      if (param is IConcatenationExpressionNode) { TestConcatenationExpressionNode(level, (IConcatenationExpressionNode) param, caller); return; }
      if (param is IAdditiveExpressionNode) { TestAdditiveExpressionNode(level, (IAdditiveExpressionNode) param, caller); return; }
      if (param is IModulusExpressionNode) { TestModulusExpressionNode(level, (IModulusExpressionNode) param, caller); return; }
      if (param is IIntegerDivisionExpressionNode) { TestIntegerDivisionExpressionNode(level, (IIntegerDivisionExpressionNode) param, caller); return; }
      if (param is IMultiplicativeExpressionNode) { TestMultiplicativeExpressionNode(level, (IMultiplicativeExpressionNode) param, caller); return; }
      if (param is IUnaryNegationExpressionNode) { TestUnaryNegationExpressionNode(level, (IUnaryNegationExpressionNode) param, caller); return; }
      if (param is IExponentiationExpressionNode) { TestExponentiationExpressionNode(level, (IExponentiationExpressionNode) param, caller); return; }
      // IPrimaryExpressionNode is checked last, so any expression matching none of the more
      // specific kinds above but implementing this one ends up here.
      if (param is IPrimaryExpressionNode) { TestPrimaryExpressionNode(level, (IPrimaryExpressionNode) param, caller); return; }
      // This is reached only when the node passed the guard but implements none of the listed
      // kinds. NUnit's Assert.Fail throws an AssertionException, which ends the test.
      Assert.Fail();
    }

    internal static void TestExternalFunctionDeclarationNode(int level,
      IExternalFunctionDeclarationNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IAliasClauseNode names = param.AliasClause;
        TestAliasClauseNode(level + 1, names, "AliasClause");
      }
      {
        ITokenNode names = param.AsKeyword;
        TestTokenNode(level + 1, names, "AsKeyword");
      }
      {
        // AttributeList, ModifierList, Name and ParameterList are read through
        // IMethodDeclarationNode. ReturnAttributeList is a separate getter on the node itself and
        // is walked with the same TestAttributeListNode.
        IAttributeListNode names = ((IMethodDeclarationNode)param).AttributeList;
        TestAttributeListNode(level + 1, names, "AttributeList");
      }
      {
        ICharsetModifierNode names = param.CharsetModifier;
        TestCharsetModifierNode(level + 1, names, "CharsetModifier");
      }
      {
        ITokenNode names = param.DeclareKeyword;
        TestTokenNode(level + 1, names, "DeclareKeyword");
      }
      {
        ITokenNode names = param.FunctionKeyword;
        TestTokenNode(level + 1, names, "FunctionKeyword");
      }
      {
        ILibraryClauseNode names = param.LibraryClause;
        TestLibraryClauseNode(level + 1, names, "LibraryClause");
      }
      {
        IModifierListNode names = ((IMethodDeclarationNode)param).ModifierList;
        TestModifierListNode(level + 1, names, "ModifierList");
      }
      {
        IVBIdentifierNode names = ((IMethodDeclarationNode)param).Name;
        TestVBIdentifierNode(level + 1, names, "Name");
      }
      {
        IParameterListNode names = ((IMethodDeclarationNode)param).ParameterList;
        TestParameterListNode(level + 1, names, "ParameterList");
      }
      {
        IAttributeListNode names = param.ReturnAttributeList;
        TestAttributeListNode(level + 1, names, "ReturnAttributeList");
      }
      {
        // ReturnType goes to TestTypeUsageNode, the only type-usage child in this class.
        ITypeUsageNode names = param.ReturnType;
        TestTypeUsageNode(level + 1, names, "ReturnType");
      }
      {
        // The double cast reaches the IMethodDeclaration view by way of
        // IExternalFunctionDeclaration. Each parameter is then cast back to
        // IParameterDeclarationNode, which throws InvalidCastException for any element that is not
        // a tree node.
        IParameterDeclaration[] names = ((IMethodDeclaration)(IExternalFunctionDeclaration)param).ParameterDeclarations;
        foreach (IParameterDeclaration names2 in names) {
          TestParameterDeclarationNode(level+1, (IParameterDeclarationNode)names2, "ParameterDeclarations");
        }
      }
    }

    internal static void TestExternalSourcePreprocessorDirectiveNode(int level,
      IExternalSourcePreprocessorDirectiveNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        // This directive has the most token children here; all seven, Sharp included, are tested
        // as single tokens.
        ITokenNode names = param.Comma;
        TestTokenNode(level + 1, names, "Comma");
      }
      {
        ITokenNode names = param.ExternalSourceWord;
        TestTokenNode(level + 1, names, "ExternalSourceWord");
      }
      {
        ITokenNode names = param.LPar;
        TestTokenNode(level + 1, names, "LPar");
      }
      {
        ITokenNode names = param.Line;
        TestTokenNode(level + 1, names, "Line");
      }
      {
        ITokenNode names = param.RPar;
        TestTokenNode(level + 1, names, "RPar");
      }
      {
        ITokenNode names = ((IPreprocessorDirectiveNode)param).Sharp;
        TestTokenNode(level + 1, names, "Sharp");
      }
      {
        ITokenNode names = param.Source;
        TestTokenNode(level + 1, names, "Source");
      }
    }

    internal static void TestExternalSubDeclarationNode(int level,
      IExternalSubDeclarationNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        // This shares the alias, charset, library and method-base getters with the external
        // function method, but has no return type, return attributes or As keyword to walk.
        IAliasClauseNode names = param.AliasClause;
        TestAliasClauseNode(level + 1, names, "AliasClause");
      }
      {
        IAttributeListNode names = ((IMethodDeclarationNode)param).AttributeList;
        TestAttributeListNode(level + 1, names, "AttributeList");
      }
      {
        ICharsetModifierNode names = param.CharsetModifier;
        TestCharsetModifierNode(level + 1, names, "CharsetModifier");
      }
      {
        ITokenNode names = param.DeclareKeyword;
        TestTokenNode(level + 1, names, "DeclareKeyword");
      }
      {
        ILibraryClauseNode names = param.LibraryClause;
        TestLibraryClauseNode(level + 1, names, "LibraryClause");
      }
      {
        IModifierListNode names = ((IMethodDeclarationNode)param).ModifierList;
        TestModifierListNode(level + 1, names, "ModifierList");
      }
      {
        IVBIdentifierNode names = ((IMethodDeclarationNode)param).Name;
        TestVBIdentifierNode(level + 1, names, "Name");
      }
      {
        IParameterListNode names = ((IMethodDeclarationNode)param).ParameterList;
        TestParameterListNode(level + 1, names, "ParameterList");
      }
      {
        ITokenNode names = param.SubKeyword;
        TestTokenNode(level + 1, names, "SubKeyword");
      }
      {
        // As for external functions, the parameters are reached through IMethodDeclaration by way
        // of the specific declaration interface and cast back to node interfaces.
        IParameterDeclaration[] names = ((IMethodDeclaration)(IExternalSubDeclaration)param).ParameterDeclarations;
        foreach (IParameterDeclaration names2 in names) {
          TestParameterDeclarationNode(level+1, (IParameterDeclarationNode)names2, "ParameterDeclarations");
        }
      }
    }

    internal static void TestFinallyStatementNode(int level,
      IFinallyStatementNode param, string caller) {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        // The body goes to TestBlockNode at level + 1, so statements inside the block, and their
        // own children, are recorded at deeper levels still.
        IBlockNode names = param.Block;
        TestBlockNode(level + 1, names, "Block");
      }
      {
        ITokenNode names = param.FinallyKeyword;
        TestTokenNode(level + 1, names, "FinallyKeyword");
      }
      {
        // Each line terminator token after the Finally keyword is tested separately, and an empty
        // array adds no calls.
        ITokenNode[] names = param.lineTerminator;
        foreach (ITokenNode names2 in names) {
          TestTokenNode(level + 1, names2, "lineTerminator");
        }
      }
    }


  }
}
