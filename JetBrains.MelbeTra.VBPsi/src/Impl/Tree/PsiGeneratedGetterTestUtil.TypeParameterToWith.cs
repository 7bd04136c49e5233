/*
 * Walks a VB syntax tree by calling each child getter of a node, so every getter's result is
 * exercised and passed on with a depth and the getter's name. Each concrete handler first asks
 * CanVisitFurther, then reports its own node through VisitElement at the current level and
 * recurses into each child at level + 1, looping over array-valued getters one element at a time.
 * Abstract node kinds are routed by runtime type to a concrete handler at the same level, and a
 * type that matches no branch ends in Assertion.Assert(false). Where a node also exposes a child
 * through a non-node interface, that value is cast back to the node interface and walked again
 * under the interface getter's name.
 */
using System;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi;
using NUnit.Framework;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
public partial class PsiGeneratedGetterTestUtil : PsiGetterTestUtil
  {
    /// <summary>
    /// The constraint is reported before its children, so for a constraint at level 3 the
    /// NewKeyword and TypeUsage children are handed on at level 4, each with its getter name as
    /// caller.
    /// </summary>
    internal static void TestTypeParameterConstraintNode(int level, ITypeParameterConstraintNode param, string caller)
    {
      // When CanVisitFurther returns false, neither this node nor anything below it reaches
      // VisitElement.
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        ITokenNode node = param.NewKeyword;
        TestTokenNode(level + 1, node, "NewKeyword");
      }
      {
        IDeclaredTypeUsageNode node = param.TypeUsage;
        TestDeclaredTypeUsageNode(level + 1, node, "TypeUsage");
      }
    }

    /// <summary>
    /// Children are walked in a fixed getter order: As, every Comma, every Constraint, then LBrace
    /// and RBrace. An empty array adds no visits, and each element of an array is reported under
    /// the same caller name.
    /// </summary>
    internal static void TestTypeParameterConstraintListNode(int level, ITypeParameterConstraintListNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        ITokenNode node = param.AsKeyword;
        TestTokenNode(level + 1, node, "AsKeyword");
      }
      {
        // The array is iterated directly, so the getter must return an array rather than null;
        // foreach over a null array throws NullReferenceException.
        ITokenNode[] nodes = param.Comma;
        foreach (ITokenNode node in nodes)
        {
          TestTokenNode(level + 1, node, "Comma");
        }
      }
      {
        // Each constraint recurses into TestTypeParameterConstraintNode, so constraints sit at
        // level + 1 and their own tokens at level + 2.
        ITypeParameterConstraintNode[] nodes = param.Constraint;
        foreach (ITypeParameterConstraintNode node in nodes)
        {
          TestTypeParameterConstraintNode(level + 1, node, "Constraint");
        }
      }
      {
        ITokenNode node = param.LBrace;
        TestTokenNode(level + 1, node, "LBrace");
      }
      {
        ITokenNode node = param.RBrace;
        TestTokenNode(level + 1, node, "RBrace");
      }
    }

    /// <summary>
    /// A type parameter declaration contributes only its Name identifier, which
    /// TestVBIdentifierNode expands further into its name and type-character tokens.
    /// </summary>
    internal static void TestTypeParameterDeclarationNode(int level, ITypeParameterDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IVBIdentifierNode node = param.Name;
        TestVBIdentifierNode(level + 1, node, "Name");
      }
    }

    /// <summary>
    /// Children are reported in this getter order rather than source order: commas first, then
    /// LPar, OfKeyword, RPar, and the declarations last.
    /// </summary>
    internal static void TestTypeParameterListNode(int level, ITypeParameterListNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        ITokenNode[] nodes = param.Comma;
        foreach (ITokenNode node in nodes)
        {
          TestTokenNode(level + 1, node, "Comma");
        }
      }
      {
        ITokenNode node = param.LPar;
        TestTokenNode(level + 1, node, "LPar");
      }
      {
        ITokenNode node = param.OfKeyword;
        TestTokenNode(level + 1, node, "OfKeyword");
      }
      {
        ITokenNode node = param.RPar;
        TestTokenNode(level + 1, node, "RPar");
      }
      {
        ITypeParameterDeclarationNode[] nodes = param.TypeParameterDeclarations;
        foreach (ITypeParameterDeclarationNode node in nodes)
        {
          TestTypeParameterDeclarationNode(level + 1, node, "TypeParameterDeclarations");
        }
      }
    }

    /// <summary>
    /// Dispatches on runtime type without calling VisitElement itself, so the concrete handler
    /// records the node with the unchanged level and caller; a type usage reached at level 2 as
    /// Type is reported once, at level 2.
    /// </summary>
    internal static void TestTypeUsageNode(int level, ITypeUsageNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      // User type usages are tested first, so a node implementing both interfaces is handled only
      // by the user branch.
      if (param is IUserTypeUsageNode) 
      {
        TestUserTypeUsageNode(level, (IUserTypeUsageNode) param, caller);
        return;
      }
      if (param is IPredefinedTypeUsageNode) 
      {
        TestPredefinedTypeUsageNode(level, (IPredefinedTypeUsageNode) param, caller);
        return;
      }
      // Reached only when the node is neither kind; Assert is called with false so the unhandled
      // type is reported through Assertion instead of being skipped.
      Assertion.Assert(false);
    }

    /// <summary>
    /// The operand is walked through two getters: the node getter ExpressionNode and
    /// IUnaryNegationExpression.Expression, each under its own caller name, with the operator token
    /// between them.
    /// </summary>
    internal static void TestUnaryNegationExpressionNode(int level, IUnaryNegationExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IExpressionNode node = param.ExpressionNode;
        TestExpressionNode(level + 1, node, "ExpressionNode");
      }
      {
        ITokenNode node = param.OpSign;
        TestTokenNode(level + 1, node, "OpSign");
      }
      {
        // The explicit cast to IExpressionNode throws InvalidCastException if the interface getter
        // returns an object that is not a node; a null result passes through the cast unchanged.
        IExpression node = ((IUnaryNegationExpression)param).Expression;
        TestExpressionNode(level + 1, (IExpressionNode)node, "Expression");
      }
    }

    /// <summary>
    /// The type name is walked twice, through TypeNameNode and through
    /// IUserDeclaredTypeUsage.TypeName cast back to IReferenceNameNode.
    /// </summary>
    internal static void TestUserDeclaredTypeUsageNode(int level, IUserDeclaredTypeUsageNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IReferenceNameNode node = param.TypeNameNode;
        TestReferenceNameNode(level + 1, node, "TypeNameNode");
      }
      {
        IReferenceName node = ((IUserDeclaredTypeUsage)param).TypeName;
        TestReferenceNameNode(level + 1, (IReferenceNameNode)node, "TypeName");
      }
    }

    /// <summary>
    /// ArrayModifiersList is read after casting param to ITypeUsageNode, the base node interface;
    /// the name is then walked through both TypeNameNode and IUserTypeUsage.TypeName.
    /// </summary>
    internal static void TestUserTypeUsageNode(int level, IUserTypeUsageNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IArrayModifiersListNode node = ((ITypeUsageNode)param).ArrayModifiersList;
        TestArrayModifiersListNode(level + 1, node, "ArrayModifiersList");
      }
      {
        IReferenceNameNode node = param.TypeNameNode;
        TestReferenceNameNode(level + 1, node, "TypeNameNode");
      }
      {
        IReferenceName node = ((IUserTypeUsage)param).TypeName;
        TestReferenceNameNode(level + 1, (IReferenceNameNode)node, "TypeName");
      }
    }

    /// <summary>
    /// Walks the body block, the End Using token, the declaration, the With keyword and each line
    /// terminator, then the declaration again through IUsingStatement.VariableDeclaration, cast
    /// back to IUsingVariableDeclarationNode.
    /// </summary>
    internal static void TestUsingStatementNode(int level, IUsingStatementNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IBlockNode node = param.Block;
        TestBlockNode(level + 1, node, "Block");
      }
      {
        ITokenNode node = param.EndUsing;
        TestTokenNode(level + 1, node, "EndUsing");
      }
      {
        IUsingVariableDeclarationNode node = param.VariableDeclarationNode;
        TestUsingVariableDeclarationNode(level + 1, node, "VariableDeclarationNode");
      }
      {
        ITokenNode node = param.WithKeyword;
        TestTokenNode(level + 1, node, "WithKeyword");
      }
      {
        // The getter is named lineTerminator in lower case, and that same string is passed as the
        // caller name.
        ITokenNode[] nodes = param.lineTerminator;
        foreach (ITokenNode node in nodes)
        {
          TestTokenNode(level + 1, node, "lineTerminator");
        }
      }
      {
        IUsingVariableDeclaration node = ((IUsingStatement)param).VariableDeclaration;
        TestUsingVariableDeclarationNode(level + 1, (IUsingVariableDeclarationNode)node, "VariableDeclaration");
      }
    }

    /// <summary>
    /// Both Expression, typed as an object creation, and Initializer, typed as a general
    /// expression, are walked alongside Name and Type.
    /// </summary>
    internal static void TestUsingVariableDeclarationNode(int level, IUsingVariableDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        ITokenNode node = param.AsKeyword;
        TestTokenNode(level + 1, node, "AsKeyword");
      }
      {
        ITokenNode node = param.EqSign;
        TestTokenNode(level + 1, node, "EqSign");
      }
      {
        IObjectCreationExpressionNode node = param.Expression;
        TestObjectCreationExpressionNode(level + 1, node, "Expression");
      }
      {
        IExpressionNode node = param.Initializer;
        TestExpressionNode(level + 1, node, "Initializer");
      }
      {
        IVBIdentifierNode node = param.Name;
        TestVBIdentifierNode(level + 1, node, "Name");
      }
      {
        // Type goes through the TestTypeUsageNode dispatcher, so the user or predefined handler
        // does the recording at level + 1.
        ITypeUsageNode node = param.Type;
        TestTypeUsageNode(level + 1, node, "Type");
      }
    }

    /// <summary>
    /// Forwards to the handler for the first matching operator kind, checked in the order Is,
    /// IsNot, Xor, Or, And, relational, Like, shift, concatenation, additive, modulus, integer
    /// division, multiplicative, exponentiation. Because each match returns at once, a node
    /// implementing two of these interfaces is walked only by the earlier branch, so reordering the
    /// checks changes which handler runs.
    /// </summary>
    internal static void TestVBBinaryExpressionNode(int level, IVBBinaryExpressionNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      if (param is IIsExpressionNode) 
      {
        TestIsExpressionNode(level, (IIsExpressionNode) param, caller);
        return;
      }
      if (param is IIsNotExpressionNode) 
      {
        TestIsNotExpressionNode(level, (IIsNotExpressionNode) param, caller);
        return;
      }
      if (param is ILogicalXorExpressionNode) 
      {
        TestLogicalXorExpressionNode(level, (ILogicalXorExpressionNode) param, caller);
        return;
      }
      if (param is ILogicalOrExpressionNode) 
      {
        TestLogicalOrExpressionNode(level, (ILogicalOrExpressionNode) param, caller);
        return;
      }
      if (param is ILogicalAndExpressionNode) 
      {
        TestLogicalAndExpressionNode(level, (ILogicalAndExpressionNode) param, caller);
        return;
      }
      if (param is IRelationalExpressionNode) 
      {
        TestRelationalExpressionNode(level, (IRelationalExpressionNode) param, caller);
        return;
      }
      if (param is ILikeExpressionNode) 
      {
        TestLikeExpressionNode(level, (ILikeExpressionNode) param, caller);
        return;
      }
      if (param is IShiftExpressionNode) 
      {
        TestShiftExpressionNode(level, (IShiftExpressionNode) param, caller);
        return;
      }
      if (param is IConcatenationExpressionNode) 
      {
        TestConcatenationExpressionNode(level, (IConcatenationExpressionNode) param, caller);
        return;
      }
      if (param is IAdditiveExpressionNode) 
      {
        TestAdditiveExpressionNode(level, (IAdditiveExpressionNode) param, caller);
        return;
      }
      if (param is IModulusExpressionNode) 
      {
        TestModulusExpressionNode(level, (IModulusExpressionNode) param, caller);
        return;
      }
      if (param is IIntegerDivisionExpressionNode) 
      {
        TestIntegerDivisionExpressionNode(level, (IIntegerDivisionExpressionNode) param, caller);
        return;
      }
      if (param is IMultiplicativeExpressionNode) 
      {
        TestMultiplicativeExpressionNode(level, (IMultiplicativeExpressionNode) param, caller);
        return;
      }
      if (param is IExponentiationExpressionNode) 
      {
        TestExponentiationExpressionNode(level, (IExponentiationExpressionNode) param, caller);
        return;
      }
      // No operator kind matched, so Assert is called with false.
      Assertion.Assert(false);
    }

    /// <summary>
    /// Type member declarations are checked before module and namespace-member declarations, so a
    /// node that is more than one of these is routed as a type member; type parameter declarations,
    /// last in the chain, go to TestTypeParameterDeclarationNode above.
    /// </summary>
    internal static void TestVBDeclarationNode(int level, IVBDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      if (param is ITypeMemberDeclarationNode) 
      {
        TestTypeMemberDeclarationNode(level, (ITypeMemberDeclarationNode) param, caller);
        return;
      }
      if (param is IModuleDeclarationNode) 
      {
        TestModuleDeclarationNode(level, (IModuleDeclarationNode) param, caller);
        return;
      }
      if (param is INamespaceMemberDeclarationNode) 
      {
        TestNamespaceMemberDeclarationNode(level, (INamespaceMemberDeclarationNode) param, caller);
        return;
      }
      if (param is IAccessorDeclarationNode) 
      {
        TestAccessorDeclarationNode(level, (IAccessorDeclarationNode) param, caller);
        return;
      }
      if (param is IParameterDeclarationNode) 
      {
        TestParameterDeclarationNode(level, (IParameterDeclarationNode) param, caller);
        return;
      }
      if (param is ITypeParameterDeclarationNode) 
      {
        TestTypeParameterDeclarationNode(level, (ITypeParameterDeclarationNode) param, caller);
        return;
      }
      Assertion.Assert(false);
    }

    /// <summary>
    /// Reaches the file's members through casts to _IVBFileNode and _IVBFile, walking global
    /// attributes, the imports section, top-level declarations and line terminators, then the
    /// declarations and import clauses again through the _IVBFile getters.
    /// </summary>
    internal static void TestVBFileNode(int level, IVBFileNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IAttributeListNode[] nodes = ((_IVBFileNode)param).GlobalAttributes;
        foreach (IAttributeListNode node in nodes)
        {
          TestAttributeListNode(level + 1, node, "GlobalAttributes");
        }
      }
      {
        IImportDirectivesSectionNode node = ((_IVBFileNode)param).ImportsSection;
        TestImportDirectivesSectionNode(level + 1, node, "ImportsSection");
      }
      {
        INamespaceMemberDeclarationNode[] nodes = ((_IVBFileNode)param).NamespacesAndTypesNode;
        foreach (INamespaceMemberDeclarationNode node in nodes)
        {
          TestNamespaceMemberDeclarationNode(level + 1, node, "NamespacesAndTypesNode");
        }
      }
      {
        ITokenNode[] nodes = ((_IVBFileNode)param).lineTerminator;
        foreach (ITokenNode node in nodes)
        {
          TestTokenNode(level + 1, node, "lineTerminator");
        }
      }
      {
        // The double cast first views the node as IVBFile and then as _IVBFile; either cast throws
        // InvalidCastException if the object lacks that interface.
        INamespaceMemberDeclaration[] nodes = ((_IVBFile)(IVBFile)param).NamespacesAndTypes;
        foreach (INamespaceMemberDeclaration node in nodes)
        {
          TestNamespaceMemberDeclarationNode(level + 1, (INamespaceMemberDeclarationNode)node, "NamespacesAndTypes");
        }
      }
      {
        // Imports yields IImportClause values, each cast to IImportClauseNode so
        // TestImportClauseNode can walk it under the caller name Imports.
        IImportClause[] nodes = ((_IVBFile)(IVBFile)param).Imports;
        foreach (IImportClause node in nodes)
        {
          TestImportClauseNode(level + 1, (IImportClauseNode)node, "Imports");
        }
      }
    }

    /// <summary>
    /// NameToken and TypeChar are reached through _IVBIdentifierNode, and both are handed to
    /// TestTokenNode at level + 1.
    /// </summary>
    internal static void TestVBIdentifierNode(int level, IVBIdentifierNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        ITokenNode node = ((_IVBIdentifierNode)param).NameToken;
        TestTokenNode(level + 1, node, "NameToken");
      }
      {
        ITokenNode node = ((_IVBIdentifierNode)param).TypeChar;
        TestTokenNode(level + 1, node, "TypeChar");
      }
    }

    /// <summary>
    /// A declared variable is walked as its array modifier list followed by its identifier.
    /// </summary>
    internal static void TestVariableDeclarationNode(int level, IVariableDeclarationNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IArrayModifiersListNode node = param.ArrayModifiersList;
        TestArrayModifiersListNode(level + 1, node, "ArrayModifiersList");
      }
      {
        IVBIdentifierNode node = param.Name;
        TestVBIdentifierNode(level + 1, node, "Name");
      }
    }

    /// <summary>
    /// Walks the argument list, As, commas, each declaration, the equals sign, the initializer, New
    /// and the type, in that order.
    /// </summary>
    internal static void TestVariableDeclarationListNode(int level, IVariableDeclarationListNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IArgumentListNode node = param.ArgumentList;
        TestArgumentListNode(level + 1, node, "ArgumentList");
      }
      {
        ITokenNode node = param.AsKeyword;
        TestTokenNode(level + 1, node, "AsKeyword");
      }
      {
        ITokenNode[] nodes = param.Comma;
        foreach (ITokenNode node in nodes)
        {
          TestTokenNode(level + 1, node, "Comma");
        }
      }
      {
        IVariableDeclarationNode[] nodes = param.Declarations;
        foreach (IVariableDeclarationNode node in nodes)
        {
          TestVariableDeclarationNode(level + 1, node, "Declarations");
        }
      }
      {
        ITokenNode node = param.EqSign;
        TestTokenNode(level + 1, node, "EqSign");
      }
      {
        // The initializer goes through TestVariableInitializerNode, which decides by runtime type
        // whether it is an expression or an array element initializer.
        IVariableInitializerNode node = param.Initializer;
        TestVariableInitializerNode(level + 1, node, "Initializer");
      }
      {
        ITokenNode node = param.NewKeyword;
        TestTokenNode(level + 1, node, "NewKeyword");
      }
      {
        ITypeUsageNode node = param.Type;
        TestTypeUsageNode(level + 1, node, "Type");
      }
    }

    /// <summary>
    /// Expressions are tested before array element initializers; a node that is neither triggers
    /// Assert(false).
    /// </summary>
    internal static void TestVariableInitializerNode(int level, IVariableInitializerNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      if (param is IExpressionNode) 
      {
        TestExpressionNode(level, (IExpressionNode) param, caller);
        return;
      }
      if (param is IArrayElementInitializerNode) 
      {
        TestArrayElementInitializerNode(level, (IArrayElementInitializerNode) param, caller);
        return;
      }
      Assertion.Assert(false);
    }

    /// <summary>
    /// Block and lineTerminator are read through ILoopStatementNode, the loop base node interface,
    /// while EndWhile, the condition and the While keyword come from IWhileStatementNode.
    /// </summary>
    internal static void TestWhileStatementNode(int level, IWhileStatementNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IBlockNode node = ((ILoopStatementNode)param).Block;
        TestBlockNode(level + 1, node, "Block");
      }
      {
        ITokenNode node = param.EndWhile;
        TestTokenNode(level + 1, node, "EndWhile");
      }
      {
        IExpressionNode node = param.ExpressionNode;
        TestExpressionNode(level + 1, node, "ExpressionNode");
      }
      {
        ITokenNode node = param.WhileKeyword;
        TestTokenNode(level + 1, node, "WhileKeyword");
      }
      {
        ITokenNode[] nodes = ((ILoopStatementNode)param).lineTerminator;
        foreach (ITokenNode node in nodes)
        {
          TestTokenNode(level + 1, node, "lineTerminator");
        }
      }
      {
        // The condition is walked a second time through IWhileStatement.Expression, cast back to
        // IExpressionNode.
        IExpression node = ((IWhileStatement)param).Expression;
        TestExpressionNode(level + 1, (IExpressionNode)node, "Expression");
      }
    }

    /// <summary>
    /// Walks the condition, the keyword token and the condition again through
    /// IWhileUntilCondition.Expression; whatever token Keyword returns is reported under the caller
    /// name Keyword.
    /// </summary>
    internal static void TestWhileUntilConditionNode(int level, IWhileUntilConditionNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IExpressionNode node = param.ExpressionNode;
        TestExpressionNode(level + 1, node, "ExpressionNode");
      }
      {
        ITokenNode node = param.Keyword;
        TestTokenNode(level + 1, node, "Keyword");
      }
      {
        IExpression node = ((IWhileUntilCondition)param).Expression;
        TestExpressionNode(level + 1, (IExpressionNode)node, "Expression");
      }
    }

    /// <summary>
    /// Same pattern as the using statement: block, End With, the target expression, the With
    /// keyword and each line terminator, then the target again through IWithStatement.Expression.
    /// </summary>
    internal static void TestWithStatementNode(int level, IWithStatementNode param, string caller)
    {
      if (!CanVisitFurther(param)) return;
      VisitElement(level, param, caller);
      {
        IBlockNode node = param.Block;
        TestBlockNode(level + 1, node, "Block");
      }
      {
        ITokenNode node = param.EndWith;
        TestTokenNode(level + 1, node, "EndWith");
      }
      {
        IExpressionNode node = param.ExpressionNode;
        TestExpressionNode(level + 1, node, "ExpressionNode");
      }
      {
        ITokenNode node = param.WithKeyword;
        TestTokenNode(level + 1, node, "WithKeyword");
      }
      {
        ITokenNode[] nodes = param.lineTerminator;
        foreach (ITokenNode node in nodes)
        {
          TestTokenNode(level + 1, node, "lineTerminator");
        }
      }
      {
        IExpression node = ((IWithStatement)param).Expression;
        TestExpressionNode(level + 1, (IExpressionNode)node, "Expression");
      }
    }
  }
}
