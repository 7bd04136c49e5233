/*
 * Walks a tree of VB syntax nodes, one static method per node kind from For Each statements
 * through interface base clauses, so that every property getter on each node runs during a test.
 * Each method that does not dispatch first asks CanVisitFurther whether to go on. It then records
 * the node through VisitElement with its depth and the name of the getter that produced it. Next
 * it reads each child getter and passes the result to the matching Test method one level deeper,
 * using the getter's name as the caller. Nodes that also implement a semantic interface are then
 * cast to it and its getters are walked the same way, while the two clause dispatchers forward by
 * runtime type without adding a level.
 */
using System;
using System.Diagnostics;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using NUnit.Framework;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  public partial class PsiGeneratedGetterTestUtil : PsiGetterTestUtil
  {
    /// <summary>
    /// Visits a For Each statement: the node at level, then its block, three keywords, collection
    /// expression, loop variable, Next clause and each line terminator at level + 1. For example,
    /// called with level 2, the node is recorded at 2 and its Block child at 3 with caller "Block".
    /// </summary>
    internal static void TestForEachStatementNode (int level, IForEachStatementNode param, string caller)
    {
      // Returns before recording when CanVisitFurther rejects the node, so neither this node nor
      // anything reached through its getters is visited.
      if (!CanVisitFurther (param))
        return;
      // Recording comes before any child getter is read, so a parent is always visited ahead of
      // its children.
      VisitElement (level, param, caller);
      
      IBlockNode block = param.Block;
      TestBlockNode (level + 1, block, "Block");
        
      ITokenNode eachKeyword = param.EachKeyword;
      TestTokenNode (level + 1, eachKeyword, "EachKeyword");
        
      IExpressionNode expressionNode = param.ExpressionNode;
      TestExpressionNode (level + 1, expressionNode, "ExpressionNode");
        
      ITokenNode forKeyword = param.ForKeyword;
      TestTokenNode (level + 1, forKeyword, "ForKeyword");
        
      ITokenNode inKeyword = param.InKeyword;
      TestTokenNode (level + 1, inKeyword, "InKeyword");
        
      IVBTreeNode loopVariableNode = param.LoopVariableNode;
      TestVBTreeNode (level + 1, loopVariableNode, "LoopVariableNode");
        
      INextClauseNode nextClause = param.NextClause;
      TestNextClauseNode (level + 1, nextClause, "NextClause");
      
      // Line terminators arrive as an array; each element is visited on its own under the same
      // caller name, and an empty array visits nothing.
      ITokenNode[] lineTerminators = param.lineTerminator;
      foreach (ITokenNode tokenNode in lineTerminators)
      {
        TestTokenNode (level + 1, tokenNode, "lineTerminator");
      }        
      // Debug.Assert only checks in debug builds; the braced block after it is a plain scope that
      // runs in every build, so the casts inside rely on the node also implementing
      // IForEachStatement.
      Debug.Assert (param is IForEachStatement);
      {
        // The semantic getter returns IExpression, which is cast back to IExpressionNode so the
        // same expression walk can handle it; the "Expression" label keeps this visit apart from
        // the "ExpressionNode" visit above.
        IExpression expression = ((IForEachStatement) param).Expression;
        TestExpressionNode (level + 1, (IExpressionNode) expression, "Expression");
          
        IVBTreeNode loopVariable = ((IForEachStatement) param).LoopVariable;
        TestVBTreeNode (level + 1, loopVariable, "LoopVariable");
      }
    }

    /// <summary>
    /// Visits a counted For statement the same way as For Each: its block, start, end and step
    /// expressions, loop variable, Next clause, keywords, equals sign and line terminators, each at
    /// level + 1.
    /// </summary>
    internal static void TestForStatementNode (int level, IForStatementNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      IBlockNode block = param.Block;
      TestBlockNode (level + 1, block, "Block");
        
      // No getter result is checked here; each value is handed straight to the child test, which
      // decides through CanVisitFurther whether to go on.
      IExpressionNode endExpressionNode = param.EndExpressionNode;
      TestExpressionNode (level + 1, endExpressionNode, "EndExpressionNode");
        
      ITokenNode eqSign = param.EqSign;
      TestTokenNode (level + 1, eqSign, "EqSign");
        
      ITokenNode forKeyword = param.ForKeyword;
      TestTokenNode (level + 1, forKeyword, "ForKeyword");
        
      IVBTreeNode loopVariableNode = param.LoopVariableNode;
      TestVBTreeNode (level + 1, loopVariableNode, "LoopVariableNode");
        
      INextClauseNode nextClause = param.NextClause;
      TestNextClauseNode (level + 1, nextClause, "NextClause");
        
      IExpressionNode startExpressionNode = param.StartExpressionNode;
      TestExpressionNode (level + 1, startExpressionNode, "StartExpressionNode");
        
      IExpressionNode stepExpressionNode = param.StepExpressionNode;
      TestExpressionNode (level + 1, stepExpressionNode, "StepExpressionNode");
        
      ITokenNode stepKeyword = param.StepKeyword;
      TestTokenNode (level + 1, stepKeyword, "StepKeyword");
        
      ITokenNode toKeyword = param.ToKeyword;
      TestTokenNode (level + 1, toKeyword, "ToKeyword");
      
      ITokenNode[] lineTerminators = param.lineTerminator;
      foreach (ITokenNode tokenNode in lineTerminators)
      {
        TestTokenNode (level + 1, tokenNode, "lineTerminator");
      }        
      // Four semantic getters follow, each cast to its node interface, so the loop expressions and
      // variable are reached through both interfaces under separate caller names.
      Debug.Assert (param is IForStatement);
      {
        IExpression endExpression = ((IForStatement) param).EndExpression;
        TestExpressionNode (level + 1, (IExpressionNode) endExpression, "EndExpression");
          
        IVBTreeNode loopVariable = ((IForStatement) param).LoopVariable;
        TestVBTreeNode (level + 1, loopVariable, "LoopVariable");
          
        IExpression startExpression = ((IForStatement) param).StartExpression;
        TestExpressionNode (level + 1, (IExpressionNode) startExpression, "StartExpression");
          
        IExpression stepExpression = ((IForStatement) param).StepExpression;
        TestExpressionNode (level + 1, (IExpressionNode) stepExpression, "StepExpression");
      }
    }

    /// <summary>
    /// Visits a Function declaration: attributes, modifiers, keywords, name, type parameters,
    /// parameters, return attributes and type, Handles or Implements clause, body and line
    /// terminators, all at level + 1.
    /// </summary>
    internal static void TestFunctionDeclarationNode (int level, IFunctionDeclarationNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      ITokenNode asKeyword = param.AsKeyword;
      TestTokenNode (level + 1, asKeyword, "AsKeyword");
        
      IAttributeListNode attributeList = param.AttributeList;
      TestAttributeListNode (level + 1, attributeList, "AttributeList");
        
      IBlockNode block = param.Block;
      TestBlockNode (level + 1, block, "Block");
        
      ITokenNode endFunction = param.EndFunction;
      TestTokenNode (level + 1, endFunction, "EndFunction");
        
      ITokenNode functionKeyword = param.FunctionKeyword;
      TestTokenNode (level + 1, functionKeyword, "FunctionKeyword");
        
      // This child goes through the dispatcher, which forwards it at this same level + 1 to the
      // Handles or Implements walk rather than one level deeper.
      IHandlesOrImplementsClauseNode handlesOrImplementsClauseNode = param.HandlesOrImplements;
      TestHandlesOrImplementsClauseNode (level + 1, handlesOrImplementsClauseNode, "HandlesOrImplements");
        
      IModifierListNode modifierList = param.ModifierList;
      TestModifierListNode (level + 1, modifierList, "ModifierList");
        
      IVBIdentifierNode name = param.Name;
      TestVBIdentifierNode (level + 1, name, "Name");
        
      IParameterListNode parameterList = param.ParameterList;
      TestParameterListNode (level + 1, parameterList, "ParameterList");
        
      IAttributeListNode returnAttributeList = param.ReturnAttributeList;
      TestAttributeListNode (level + 1, returnAttributeList, "ReturnAttributeList");
        
      ITypeUsageNode returnType = param.ReturnType;
      TestTypeUsageNode (level + 1, returnType, "ReturnType");
        
      ITypeParameterListNode typeParameterList = param.TypeParameterList;
      TestTypeParameterListNode (level + 1, typeParameterList, "TypeParameterList");
      
      ITokenNode[] lineTerminators = param.lineTerminator;
      foreach (ITokenNode tokenNode in lineTerminators)
      {
        TestTokenNode (level + 1, tokenNode, "lineTerminator");
      }        
        
      // These two assertions only check the node's interfaces in debug builds; nothing is read
      // through IMethodDeclarationNode.
      Debug.Assert (param is IMethodDeclarationNode);
        
      Debug.Assert (param is IFunctionDeclaration);
      {
        // Parameter declarations from the semantic interface are visited one by one, each cast to
        // IParameterDeclarationNode; an empty array visits none.
        IParameterDeclaration[] parameterDeclarations = ((IFunctionDeclaration) param).ParameterDeclarations;
        foreach (IParameterDeclaration parameterDeclaration in parameterDeclarations)
        {
          TestParameterDeclarationNode (level + 1, (IParameterDeclarationNode) parameterDeclaration, "ParameterDeclarations");
        }        
          
        // Type parameter declarations follow the same pattern, cast element by element to their
        // node interface.
        ITypeParameterDeclaration[] typeParameterDeclarations = ((IFunctionDeclaration) param).TypeParameterDeclarations;
        foreach (ITypeParameterDeclaration typeParameterDeclaration in typeParameterDeclarations)
        {
          TestTypeParameterDeclarationNode (level + 1, (ITypeParameterDeclarationNode) typeParameterDeclaration, "TypeParameterDeclarations");
        }        
      }
    }

    /// <summary>
    /// Visits a GetType expression: the keyword, both parentheses and the type inside them.
    /// </summary>
    internal static void TestGetTypeExpressionNode (int level, IGetTypeExpressionNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      ITokenNode getTypeKeyword = param.GetTypeKeyword;
      TestTokenNode (level + 1, getTypeKeyword, "GetTypeKeyword");
        
      ITokenNode lPar = param.LPar;
      TestTokenNode (level + 1, lPar, "LPar");
        
      ITokenNode rPar = param.RPar;
      TestTokenNode (level + 1, rPar, "RPar");
        
      ITypeUsageNode type = param.Type;
      TestTypeUsageNode (level + 1, type, "Type");
    }

    /// <summary>
    /// Visits a GoTo statement: its keyword token and the label name it targets.
    /// </summary>
    internal static void TestGotoStatementNode (int level, IGotoStatementNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      ITokenNode gotoKeyword = param.GotoKeyword;
      TestTokenNode (level + 1, gotoKeyword, "GotoKeyword");
        
      ILabelNameNode labelName = param.LabelName;
      TestLabelNameNode (level + 1, labelName, "LabelName");
    }

    /// <summary>
    /// Visits a Handles clause directly; TestHandlesOrImplementsClauseNode also reaches it, passing
    /// its own level unchanged.
    /// </summary>
    internal static void TestHandlesClauseNode (int level, IHandlesClauseNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      // The comma tokens are read through IHandlesOrImplementsClauseNode and visited before the
      // event specifiers and the Handles keyword.
      ITokenNode[] commaSequence = ((IHandlesOrImplementsClauseNode) param).Comma;
      foreach (ITokenNode tokenNode in commaSequence)
      {
        TestTokenNode (level + 1, tokenNode, "Comma");
      }        
      // The block after this assertion is ordinary scope and runs in every build.
      Debug.Assert (param is IHandlesClauseNode);
      {
        IEventSpecifierNode[] eventSpecifiers = param.EventSpecifiers;
        foreach (IEventSpecifierNode eventSpecifier in eventSpecifiers)
        {
          TestEventSpecifierNode (level + 1, eventSpecifier, "EventSpecifiers");
        }        
          
        ITokenNode handlesKeyword = param.HandlesKeyword;
        TestTokenNode (level + 1, handlesKeyword, "HandlesKeyword");
      }
    }

    /// <summary>
    /// Dispatches without calling VisitElement and without raising the level, so the concrete
    /// clause is recorded once at the caller's level: from a function declaration at level 1, a
    /// Handles clause is recorded at level 2, not 3.
    /// </summary>
    internal static void TestHandlesOrImplementsClauseNode (int level, IHandlesOrImplementsClauseNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      // Handles is tested before Implements, so a node implementing both interfaces would be
      // walked only as a Handles clause.
      if (param is IHandlesClauseNode)
      {
        TestHandlesClauseNode (level, (IHandlesClauseNode) param, caller);
        return ;
      }
      if (param is IImplementsClauseNode)
      {
        TestImplementsClauseNode (level, (IImplementsClauseNode) param, caller);
        return ;
      }
      // Reached only when the node is neither clause kind; the assertion fails instead of letting
      // the node pass unvisited.
      Assertion.Assert (false);
    }

    /// <summary>
    /// Visits an #If preprocessor directive: the sharp token, the If and Then keywords and the
    /// condition expression between them.
    /// </summary>
    internal static void TestIfPreprocessorDirectiveNode (int level, IIfPreprocessorDirectiveNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      IExpressionNode expression = param.Expression;
      TestExpressionNode (level + 1, expression, "Expression");
        
      ITokenNode ifKeyword = param.IfKeyword;
      TestTokenNode (level + 1, ifKeyword, "IfKeyword");
        
      ITokenNode sharp = param.Sharp;
      TestTokenNode (level + 1, sharp, "Sharp");
        
      ITokenNode thenKeyword = param.ThenKeyword;
      TestTokenNode (level + 1, thenKeyword, "ThenKeyword");
    }

    /// <summary>
    /// Visits an If statement: block, colons, ElseIf and Else parts, both statement sequences,
    /// keywords, condition and line terminators, then the condition again through IIfStatement.
    /// </summary>
    internal static void TestIfStatementNode (int level, IIfStatementNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      IBlockNode block = param.Block;
      TestBlockNode (level + 1, block, "Block");
        
      ITokenNode[] colonSequence = param.Colons;
      foreach (ITokenNode tokenNode in colonSequence)
      {
        TestTokenNode (level + 1, tokenNode, "Colons");
      }        
        
      // ElseIf and Else parts are arrays of nodes, each passed to its own test at level + 1; empty
      // arrays add no visits.
      IElseIfStatementNode[] elseIfStatements = param.ElseIfStatements;
      foreach (IElseIfStatementNode elseIfStatement in elseIfStatements)
      {
        TestElseIfStatementNode (level + 1, elseIfStatement, "ElseIfStatements");
      }        
        
      ITokenNode elseKeyword = param.ElseKeyword;
      TestTokenNode (level + 1, elseKeyword, "ElseKeyword");
        
      IElseStatementNode[] elseStatements = param.ElseStatements;
      foreach (IElseStatementNode elseStatement in elseStatements)
      {
        TestElseStatementNode (level + 1, elseStatement, "ElseStatements");
      }        
        
      // Each statement in this sequence is passed to TestStatementNode under the caller name
      // "ElseStmtSeq", and the If sequence below does the same under "IfStmtSeq".
      IStatementNode[] sequence = param.ElseStmtSeq;
      foreach (IStatementNode statement in sequence)
      {
        TestStatementNode (level + 1, statement, "ElseStmtSeq");
      }        
        
      ITokenNode endIf = param.EndIf;
      TestTokenNode (level + 1, endIf, "EndIf");
        
      IExpressionNode expressionNode = param.ExpressionNode;
      TestExpressionNode (level + 1, expressionNode, "ExpressionNode");
        
      ITokenNode ifKeyword = param.IfKeyword;
      TestTokenNode (level + 1, ifKeyword, "IfKeyword");
        
      IStatementNode[] ifStmtSeq = param.IfStmtSeq;
      foreach (IStatementNode statement in ifStmtSeq)
      {
        TestStatementNode (level + 1, statement, "IfStmtSeq");
      }        
        
      ITokenNode thenKeyword = param.ThenKeyword;
      TestTokenNode (level + 1, thenKeyword, "ThenKeyword");
      
      ITokenNode[] lineTerminators = param.lineTerminator;
      foreach (ITokenNode tokenNode in lineTerminators)
      {
        TestTokenNode (level + 1, tokenNode, "lineTerminator");
      }        
      Debug.Assert (param is IIfStatement);
      {
        IExpression expression = ((IIfStatement) param).Expression;
        TestExpressionNode (level + 1, (IExpressionNode) expression, "Expression");
      }
    }

    /// <summary>
    /// Visits an Implements clause: commas, the keyword and every member specifier, read through
    /// both the node interface and IImplementsClause.
    /// </summary>
    internal static void TestImplementsClauseNode (int level, IImplementsClauseNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      ITokenNode[] commaSequence = ((IHandlesOrImplementsClauseNode) param).Comma;
      foreach (ITokenNode tokenNode in commaSequence)
      {
        TestTokenNode (level + 1, tokenNode, "Comma");
      }        
      Debug.Assert (param is IImplementsClauseNode);
      {
        ITokenNode implementsKeyword = param.ImplementsKeyword;
        TestTokenNode (level + 1, implementsKeyword, "ImplementsKeyword");
          
        // Member specifiers are visited from the node array under "MemberSpecifiersNode" and again
        // from the semantic array under "MemberSpecifiers", each element of the latter cast to
        // IReferenceNameNode.
        IReferenceNameNode[] memberSpecifiersNodeEnumerable = param.MemberSpecifiersNode;
        foreach (IReferenceNameNode referenceNameNode in memberSpecifiersNodeEnumerable)
        {
          TestReferenceNameNode (level + 1, referenceNameNode, "MemberSpecifiersNode");
        }        
          
        IReferenceName[] memberSpecifiers = ((IImplementsClause) param).MemberSpecifiers;
        foreach (IReferenceName referenceName in memberSpecifiers)
        {
          TestReferenceNameNode (level + 1, (IReferenceNameNode) referenceName, "MemberSpecifiers");
        }        
      }
    }

    /// <summary>
    /// Visits an import alias clause: the alias identifier, the equals sign and the imported
    /// symbol, the last through both interfaces.
    /// </summary>
    internal static void TestImportAliasClauseNode (int level, IImportAliasClauseNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      IVBIdentifierNode alias = param.Alias;
      TestVBIdentifierNode (level + 1, alias, "Alias");
        
      ITokenNode eqSign = param.EqSign;
      TestTokenNode (level + 1, eqSign, "EqSign");
        
      IReferenceNameNode importedSymbolNode = param.ImportedSymbolNode;
      TestReferenceNameNode (level + 1, importedSymbolNode, "ImportedSymbolNode");
        
      Debug.Assert (param is IImportAliasClause);
      {
        IReferenceName importedSymbol = ((IImportAliasClause) param).ImportedSymbol;
        TestReferenceNameNode (level + 1, (IReferenceNameNode) importedSymbol, "ImportedSymbol");
      }
    }

    /// <summary>
    /// Dispatches an import clause like the Handles or Implements dispatcher: same level, no
    /// VisitElement, alias form checked first, and a failed assertion for any other kind.
    /// </summary>
    internal static void TestImportClauseNode (int level, IImportClauseNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      if (param is IImportAliasClauseNode)
      {
        TestImportAliasClauseNode (level, (IImportAliasClauseNode) param, caller);
        return ;
      }
      if (param is IImportNamespaceClauseNode)
      {
        TestImportNamespaceClauseNode (level, (IImportNamespaceClauseNode) param, caller);
        return ;
      }
      Assertion.Assert (false);
    }

    /// <summary>
    /// Visits an Imports directive: every comma, every clause through the dispatcher at level + 1,
    /// and the Imports keyword.
    /// </summary>
    internal static void TestImportDirectiveNode (int level, IImportDirectiveNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      ITokenNode[] commaSequence = param.Comma;
      foreach (ITokenNode tokenNode in commaSequence)
      {
        TestTokenNode (level + 1, tokenNode, "Comma");
      }        
        
      IImportClauseNode[] importClauses = param.ImportClauses;
      foreach (IImportClauseNode importClause in importClauses)
      {
        TestImportClauseNode (level + 1, importClause, "ImportClauses");
      }        
        
      ITokenNode importsKeyword = param.ImportsKeyword;
      TestTokenNode (level + 1, importsKeyword, "ImportsKeyword");
    }

    /// <summary>
    /// Visits the section of Imports directives, each directive and each line terminator at level +
    /// 1.
    /// </summary>
    internal static void TestImportDirectivesSectionNode (int level, IImportDirectivesSectionNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      IImportDirectiveNode[] importDirectives = param.ImportDirectives;
      foreach (IImportDirectiveNode importDirective in importDirectives)
      {
        TestImportDirectiveNode (level + 1, importDirective, "ImportDirectives");
      }        
      
      ITokenNode[] lineTerminators = param.lineTerminator;
      foreach (ITokenNode tokenNode in lineTerminators)
      {
        TestTokenNode (level + 1, tokenNode, "lineTerminator");
      }        
    }

    /// <summary>
    /// Visits a namespace import clause: the imported namespace name, read once from the node
    /// getter and once from IImportNamespaceClause.
    /// </summary>
    internal static void TestImportNamespaceClauseNode (int level, IImportNamespaceClauseNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      IReferenceNameNode importedNamespaceNode = param.ImportedNamespaceNode;
      TestReferenceNameNode (level + 1, importedNamespaceNode, "ImportedNamespaceNode");
        
      Debug.Assert (param is IImportNamespaceClause);
      {
        IReferenceName importedNamespace = ((IImportNamespaceClause) param).ImportedNamespace;
        TestReferenceNameNode (level + 1, (IReferenceNameNode) importedNamespace, "ImportedNamespace");
      }
    }

    /// <summary>
    /// Visits an index expression: its argument list and the primary expression being indexed, the
    /// latter through both interfaces.
    /// </summary>
    internal static void TestIndexExpressionNode (int level, IIndexExpressionNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      IArgumentListNode argumentList = param.ArgumentList;
      TestArgumentListNode (level + 1, argumentList, "ArgumentList");
        
      IPrimaryExpressionNode expressionNode = param.ExpressionNode;
      TestPrimaryExpressionNode (level + 1, expressionNode, "ExpressionNode");
        
      Debug.Assert (param is IIndexExpression);
      {
        IPrimaryExpression expression = ((IIndexExpression) param).Expression;
        TestPrimaryExpressionNode (level + 1, (IPrimaryExpressionNode) expression, "Expression");
      }
    }

    /// <summary>
    /// Visits an instance expression, whose only child walked here is the Instance token.
    /// </summary>
    internal static void TestInstanceExpressionNode (int level, IInstanceExpressionNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      ITokenNode instance = param.Instance;
      TestTokenNode (level + 1, instance, "Instance");
    }

    /// <summary>
    /// Visits an integer division expression: left operand, operator token and right operand, then
    /// both operands again through the semantic interfaces.
    /// </summary>
    internal static void TestIntegerDivisionExpressionNode (int level, IIntegerDivisionExpressionNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      // The operands and operator are read through IVBBinaryExpressionNode, the shared binary
      // shape, rather than through members of the integer division interface.
      IExpressionNode leftExprNode = ((IVBBinaryExpressionNode) param).LeftExprNode;
      TestExpressionNode (level + 1, leftExprNode, "LeftExprNode");
        
      ITokenNode opSign = ((IVBBinaryExpressionNode) param).OpSign;
      TestTokenNode (level + 1, opSign, "OpSign");
        
      IExpressionNode rightExprNode = ((IVBBinaryExpressionNode) param).RightExprNode;
      TestExpressionNode (level + 1, rightExprNode, "RightExprNode");
        
      Debug.Assert (param is IVBBinaryExpression);
      Debug.Assert (param is IIntegerDivisionExpression);
      {
        // The double cast goes from the node to IIntegerDivisionExpression and on to
        // IVBBinaryExpression, where LeftExpr and RightExpr are read and cast back to
        // IExpressionNode.
        IExpression leftExpr = ((IVBBinaryExpression) (IIntegerDivisionExpression) param).LeftExpr;
        TestExpressionNode (level + 1, (IExpressionNode) leftExpr, "LeftExpr");
          
        IExpression rightExpr = ((IVBBinaryExpression) (IIntegerDivisionExpression) param).RightExpr;
        TestExpressionNode (level + 1, (IExpressionNode) rightExpr, "RightExpr");
      }
    }

    /// <summary>
    /// Visits an interface's Inherits clause: the comma tokens, the Inherits keyword and each
    /// inherited type.
    /// </summary>
    internal static void TestInterfaceBaseClauseNode (int level, IInterfaceBaseClauseNode param, string caller)
    {
      if (!CanVisitFurther (param))
        return;
      VisitElement (level, param, caller);
      
      ITokenNode[] commaSequence = param.Comma;
      foreach (ITokenNode tokenNode in commaSequence)
      {
        TestTokenNode (level + 1, tokenNode, "Comma");
      }        
        
      ITokenNode inheritsKeyword = param.InheritsKeyword;
      TestTokenNode (level + 1, inheritsKeyword, "InheritsKeyword");
        
      // Each inherited type is visited on its own under "InheritsTypes"; a clause with two types
      // records both at level + 1 along with every entry of Comma.
      IDeclaredTypeUsageNode[] inheritsTypes = param.InheritsTypes;
      foreach (IDeclaredTypeUsageNode declaredTypeUsage in inheritsTypes)
      {
        TestDeclaredTypeUsageNode (level + 1, declaredTypeUsage, "InheritsTypes");
      }        
    }
  }
}
