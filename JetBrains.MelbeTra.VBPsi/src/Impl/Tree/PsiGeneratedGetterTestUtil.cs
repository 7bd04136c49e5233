/*
 * Walks a Visual Basic syntax tree one node at a time. For each node it reads every typed child
 * getter and recurses into the child, so that all of those getters run under test. Each Test*Node
 * method takes a nesting level, the node, and a caller label naming the property it was reached
 * through. It stops early when CanVisitFurther rejects the node; otherwise it records the node
 * through VisitElement and tests the children at level + 1, using their property names as labels.
 * Abstract node kinds go through dispatch methods, which forward to the matching concrete kind at
 * the same level. Where a node also exposes semantic-interface getters, those results are cast
 * back to node types and walked by the same methods.
 */
using NUnit.Framework;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    public partial class PsiGeneratedGetterTestUtil : PsiGetterTestUtil
    {
        #region getter tests

        /// <summary>
        /// Tests an accessor declaration: its attribute list, block, End and keyword tokens,
        /// modifiers, parameter list and line terminators, then the parameter declarations seen
        /// through IAccessorDeclaration. Called with level 2, it visits itself at 2, and
        /// TestBlockNode then calls VisitElement for the Block at level 3 with the label "Block".
        /// </summary>
        internal static void TestAccessorDeclarationNode(int level, IAccessorDeclarationNode param, string caller)
        {
            // When CanVisitFurther returns false, the node is neither visited nor descended into,
            // so none of its getters are read.
            if (!CanVisitFurther(param)) return;
            // Visiting comes before the children, so each parent is recorded at its own level
            // ahead of any child at level + 1.
            VisitElement(level, param, caller);

            IAttributeListNode attributeList = param.AttributeList;
            TestAttributeListNode(level + 1, attributeList, "AttributeList");
            IBlockNode block = param.Block;
            TestBlockNode(level + 1, block, "Block");
            ITokenNode end = param.End;
            TestTokenNode(level + 1, end, "End");
            ITokenNode keyword = param.Keyword;
            TestTokenNode(level + 1, keyword, "Keyword");
            IModifierListNode modifierList = param.ModifierList;
            TestModifierListNode(level + 1, modifierList, "ModifierList");
            IParameterListNode parameterList = param.ParameterList;
            TestParameterListNode(level + 1, parameterList, "ParameterList");
            // foreach needs a non-null array. An empty array tests nothing, while a null one would
            // throw NullReferenceException here.
            ITokenNode[] lineTerminators = param.lineTerminator;
            foreach (ITokenNode lineTerminator in lineTerminators)
            {
                TestTokenNode(level + 1, lineTerminator, "lineTerminator");
            }

            {
                // The interface view returns semantic declarations. Each is cast back to
                // IParameterDeclarationNode, which throws InvalidCastException for an element that
                // is not also that node type. Each element then goes through the same
                // parameter-declaration test as the node view.
                IParameterDeclaration[] parameterDeclarations = ((IAccessorDeclaration) param).ParameterDeclarations;
                foreach (IParameterDeclaration parameterDeclaration in parameterDeclarations)
                {
                    TestParameterDeclarationNode(level + 1, (IParameterDeclarationNode) parameterDeclaration, "ParameterDeclarations");
                }
            }
        }

        /// <summary>
        /// Tests an AddHandler statement: the keyword, comma, event and handler expression nodes,
        /// and then the same two expressions as exposed by IAddHandlerStatement.
        /// </summary>
        internal static void TestAddHandlerStatementNode(int level, IAddHandlerStatementNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            ITokenNode addHandlerKeyword = param.AddHandlerKeyword;
            TestTokenNode(level + 1, addHandlerKeyword, "AddHandlerKeyword");
            ITokenNode comma = param.Comma;
            TestTokenNode(level + 1, comma, "Comma");
            IExpressionNode eventExpressionNode = param.EventExpressionNode;
            TestExpressionNode(level + 1, eventExpressionNode, "EventExpressionNode");
            IExpressionNode handlerExpressionNode = param.HandlerExpressionNode;
            TestExpressionNode(level + 1, handlerExpressionNode, "HandlerExpressionNode");

            {
                // Both expressions are walked a second time, now under the labels
                // "EventExpression" and "HandlerExpression". A null result survives the cast and
                // is passed on to the expression test like any other child.
                IExpression eventExpression = ((IAddHandlerStatement) param).EventExpression;
                TestExpressionNode(level + 1, (IExpressionNode) eventExpression, "EventExpression");
                IExpression handlerExpression = ((IAddHandlerStatement) param).HandlerExpression;
                TestExpressionNode(level + 1, (IExpressionNode) handlerExpression, "HandlerExpression");
            }
        }

        /// <summary>
        /// Tests an additive expression through its operand and operator getters. The operands are
        /// then read again through the shared IVBBinaryExpression interface.
        /// </summary>
        internal static void TestAdditiveExpressionNode(int level, IAdditiveExpressionNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            IExpressionNode leftExprNode = param.LeftExprNode;
            TestExpressionNode(level + 1, leftExprNode, "LeftExprNode");
            ITokenNode opSign = param.OpSign;
            TestTokenNode(level + 1, opSign, "OpSign");
            IExpressionNode rightExprNode = param.RightExprNode;
            TestExpressionNode(level + 1, rightExprNode, "RightExprNode");

            {
                // Reading LeftExpr and RightExpr through IVBBinaryExpression exercises the general
                // binary-expression getters as well as the additive-specific node getters above.
                IExpression leftExpr = ((IVBBinaryExpression) param).LeftExpr;
                TestExpressionNode(level + 1, (IExpressionNode) leftExpr, "LeftExpr");
                IExpression rightExpr = ((IVBBinaryExpression) param).RightExpr;
                TestExpressionNode(level + 1, (IExpressionNode) rightExpr, "RightExpr");
            }
        }

        /// <summary>
        /// Tests an AddressOf expression: the keyword token and operand node, then the operand
        /// again as exposed by IAddressOfExpression.
        /// </summary>
        internal static void TestAddressOfExpressionNode(int level, IAddressOfExpressionNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            ITokenNode addressOfKeyword = param.AddressOfKeyword;
            TestTokenNode(level + 1, addressOfKeyword, "AddressOfKeyword");
            IExpressionNode expressionNode = param.ExpressionNode;
            TestExpressionNode(level + 1, expressionNode, "ExpressionNode");

            {
                IExpression expression = ((IAddressOfExpression) param).Expression;
                TestExpressionNode(level + 1, (IExpressionNode) expression, "Expression");
            }
        }

        /// <summary>
        /// Tests an alias clause. Both children are plain tokens, and no semantic-interface getters
        /// are read.
        /// </summary>
        internal static void TestAliasClauseNode(int level, IAliasClauseNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            ITokenNode aliasKeyword = param.AliasKeyword;
            TestTokenNode(level + 1, aliasKeyword, "AliasKeyword");
            ITokenNode aliasName = param.AliasName;
            TestTokenNode(level + 1, aliasName, "AliasName");
        }

        /// <summary>
        /// Dispatches on the concrete argument kind. It neither calls VisitElement nor raises the
        /// level, so the concrete method records the argument at the level chosen by the argument
        /// list. The checks run positional, named, then empty, and the first match returns.
        /// </summary>
        internal static void TestArgumentNode(int level, IArgumentNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;

            if (param is IPositionalArgumentNode)
            {
                TestPositionalArgumentNode(level, (IPositionalArgumentNode) param, caller);
                return;
            }

            if (param is INamedArgumentNode)
            {
                TestNamedArgumentNode(level, (INamedArgumentNode) param, caller);
                return;
            }

            if (param is IEmptyArgumentNode)
            {
                TestEmptyArgumentNode(level, (IEmptyArgumentNode) param, caller);
                return;
            }
            // Reached only when the argument is none of the three kinds. Assertion.Assert(false)
            // then flags a kind this walk does not handle.
            Assertion.Assert(false);
        }

        /// <summary>
        /// Arguments and commas are walked as two separate sequences, with the parentheses last.
        /// For an argument list with two arguments, both arguments are visited before the one
        /// comma, and LPar comes after them. Visit order follows this code, not the source text.
        /// </summary>
        internal static void TestArgumentListNode(int level, IArgumentListNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            {
                IArgumentNode[] arguments = param.Arguments;
                foreach (IArgumentNode argument in arguments)
                {
                    TestArgumentNode(level + 1, argument, "Arguments");
                }
            }

            {
                ITokenNode[] comma = param.Comma;
                foreach (ITokenNode token in comma)
                {
                    TestTokenNode(level + 1, token, "Comma");
                }
            }

            {
                ITokenNode lPar = param.LPar;
                TestTokenNode(level + 1, lPar, "LPar");
            }

            {
                ITokenNode rPar = param.RPar;
                TestTokenNode(level + 1, rPar, "RPar");
            }
        }

        /// <summary>
        /// Tests an array bound. Bound1 and Bound2 are walked before the To keyword, and all three
        /// sit at level + 1.
        /// </summary>
        internal static void TestArrayBoundNode(int level, IArrayBoundNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            IExpressionNode bound1 = param.Bound1;
            TestExpressionNode(level + 1, bound1, "Bound1");
            IExpressionNode bound2 = param.Bound2;
            TestExpressionNode(level + 1, bound2, "Bound2");
            ITokenNode toKeyword = param.ToKeyword;
            TestTokenNode(level + 1, toKeyword, "ToKeyword");
        }

        /// <summary>
        /// NewLeyword is used verbatim as both the property and the label. Type is read through
        /// INewExpressionNode, so a node that does not implement that interface makes the cast
        /// throw InvalidCastException.
        /// </summary>
        internal static void TestArrayCreationExpressionNode(int level, IArrayCreationExpressionNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            IArrayElementInitializerNode arrayInitializer = param.ArrayInitializer;
            TestArrayElementInitializerNode(level + 1, arrayInitializer, "ArrayInitializer");
            IArrayModifiersListNode arrayModifiersList = param.ArrayModifiersList;
            TestArrayModifiersListNode(level + 1, arrayModifiersList, "ArrayModifiersList");
            ITokenNode newLeyword = param.NewLeyword;
            TestTokenNode(level + 1, newLeyword, "NewLeyword");

            {
                // Only this getter comes from INewExpressionNode. The other children use getters
                // declared on the array creation node itself.
                IDeclaredTypeUsageNode type = ((INewExpressionNode) param).Type;
                TestDeclaredTypeUsageNode(level + 1, type, "Type");
            }
        }

        /// <summary>
        /// Tests an array initializer. All commas are walked first, then every variable
        /// initializer, then the braces.
        /// </summary>
        internal static void TestArrayElementInitializerNode(int level, IArrayElementInitializerNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            {
                ITokenNode[] comma = param.Comma;
                foreach (ITokenNode token in comma)
                {
                    TestTokenNode(level + 1, token, "Comma");
                }
            }

            {
                IVariableInitializerNode[] initializer = param.Initializer;
                foreach (IVariableInitializerNode variableInitializer in initializer)
                {
                    TestVariableInitializerNode(level + 1, variableInitializer, "Initializer");
                }
            }

            {
                ITokenNode lBrace = param.LBrace;
                TestTokenNode(level + 1, lBrace, "LBrace");
            }

            {
                ITokenNode rBrace = param.RBrace;
                TestTokenNode(level + 1, rBrace, "RBrace");
            }
        }

        /// <summary>
        /// Dispatches array modifiers in the same way as arguments: size modifier first, then rank
        /// modifier, at the unchanged level. Any other kind fails the assertion below.
        /// </summary>
        internal static void TestArrayModifierNode(int level, IArrayModifierNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;

            if (param is IArraySizeModifierNode)
            {
                TestArraySizeModifierNode(level, (IArraySizeModifierNode) param, caller);
                return;
            }

            if (param is IArrayRankModifierNode)
            {
                TestArrayRankModifierNode(level, (IArrayRankModifierNode) param, caller);
                return;
            }
            Assertion.Assert(false);
        }

        /// <summary>
        /// Each modifier in the list goes through the dispatcher, so a list of size and rank
        /// modifiers is walked in list order with each element routed to its own kind.
        /// </summary>
        internal static void TestArrayModifiersListNode(int level, IArrayModifiersListNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            IArrayModifierNode[] arrayModifiers = param.ArrayModifiers;
            foreach (IArrayModifierNode arrayModifier in arrayModifiers)
            {
                TestArrayModifierNode(level + 1, arrayModifier, "ArrayModifiers");
            }
        }

        /// <summary>
        /// Tests a rank modifier, which carries only commas and parentheses. Its commas come from
        /// the Commas getter, while the size modifier below uses Comma.
        /// </summary>
        internal static void TestArrayRankModifierNode(int level, IArrayRankModifierNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            {
                ITokenNode[] commas = param.Commas;
                foreach (ITokenNode token in commas)
                {
                    TestTokenNode(level + 1, token, "Commas");
                }
            }

            {
                // The parentheses are read through the base IArrayModifierNode getters, not
                // through any member of IArrayRankModifierNode.
                ITokenNode lPar = ((IArrayModifierNode)param).LPar;
                TestTokenNode(level + 1, lPar, "LPar");
            }

            {
                ITokenNode rPar = ((IArrayModifierNode)param).RPar;
                TestTokenNode(level + 1, rPar, "RPar");
            }
        }

        /// <summary>
        /// Tests a size modifier. All bounds are walked before any comma, then the parentheses come
        /// through the base interface, as in the rank modifier.
        /// </summary>
        internal static void TestArraySizeModifierNode(int level, IArraySizeModifierNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            {
                IArrayBoundNode[] arrayBounds = param.ArrayBounds;
                foreach (IArrayBoundNode arrayBound in arrayBounds)
                {
                    TestArrayBoundNode(level + 1, arrayBound, "ArrayBounds");
                }
            }

            {
                ITokenNode[] comma = param.Comma;
                foreach (ITokenNode token in comma)
                {
                    TestTokenNode(level + 1, token, "Comma");
                }
            }

            {
                ITokenNode lPar = ((IArrayModifierNode)param).LPar;
                TestTokenNode(level + 1, lPar, "LPar");
            }

            {
                ITokenNode rPar = ((IArrayModifierNode)param).RPar;
                TestTokenNode(level + 1, rPar, "RPar");
            }
        }

        /// <summary>
        /// Tests an assignment. The target goes through TestPrimaryExpressionNode and the value
        /// through TestExpressionNode, both for the node getters and for the IAssignmentStatement
        /// getters.
        /// </summary>
        internal static void TestAssignmentStatementNode(int level, IAssignmentStatementNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            IPrimaryExpressionNode lValueNode = param.LValueNode;
            TestPrimaryExpressionNode(level + 1, lValueNode, "LValueNode");
            ITokenNode opSign = param.OpSign;
            TestTokenNode(level + 1, opSign, "OpSign");
            IExpressionNode rValueNode = param.RValueNode;
            TestExpressionNode(level + 1, rValueNode, "RValueNode");

            {
                // The casts require the interface results to be node types too. A value that is
                // not the matching node type makes the cast throw InvalidCastException.
                IPrimaryExpression lValue = ((IAssignmentStatement) param).LValue;
                TestPrimaryExpressionNode(level + 1, (IPrimaryExpressionNode) lValue, "LValue");
                IExpression rValue = ((IAssignmentStatement) param).RValue;
                TestExpressionNode(level + 1, (IExpressionNode) rValue, "RValue");
            }
        }

        /// <summary>
        /// Tests an attribute: its argument list, type name, colon and target, then the type name
        /// again as seen through IAttribute.
        /// </summary>
        internal static void TestAttributeNode(int level, IAttributeNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            IArgumentListNode argumentList = param.ArgumentList;
            TestArgumentListNode(level + 1, argumentList, "ArgumentList");
            IReferenceNameNode attributeTypeNode = param.AttributeTypeNode;
            TestReferenceNameNode(level + 1, attributeTypeNode, "AttributeTypeNode");
            ITokenNode colon = param.Colon;
            TestTokenNode(level + 1, colon, "Colon");
            IAttributeTargetNode target = param.Target;
            TestAttributeTargetNode(level + 1, target, "Target");

            {
                IReferenceName attributeType = ((IAttribute) param).AttributeType;
                TestReferenceNameNode(level + 1, (IReferenceNameNode) attributeType, "AttributeType");
            }
        }

        /// <summary>
        /// Tests an attribute list. Attributes are walked first, then commas, then the angle
        /// brackets.
        /// </summary>
        internal static void TestAttributeListNode(int level, IAttributeListNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            {
                IAttributeNode[] attributes = param.Attributes;
                foreach (IAttributeNode attribute in attributes)
                {
                    TestAttributeNode(level + 1, attribute, "Attributes");
                }
            }

            {
                ITokenNode[] comma = param.Comma;
                foreach (ITokenNode token in comma)
                {
                    TestTokenNode(level + 1, token, "Comma");
                }
            }

            {
                ITokenNode leftAngle = param.LeftAngle;
                TestTokenNode(level + 1, leftAngle, "LeftAngle");
            }

            {
                ITokenNode rightAngle = param.RightAngle;
                TestTokenNode(level + 1, rightAngle, "RightAngle");
            }
        }

        /// <summary>
        /// No child getters are walked for an attribute target, so the node is only guarded and
        /// visited.
        /// </summary>
        internal static void TestAttributeTargetNode(int level, IAttributeTargetNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);
        }

        /// <summary>
        /// Tests a block. All statement terminators are walked before any statement, so the
        /// terminators come first in visit order.
        /// </summary>
        internal static void TestBlockNode(int level, IBlockNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            {
                ITokenNode[] statementTerminators = param.StatementTerminators;
                foreach (ITokenNode token in statementTerminators)
                {
                    TestTokenNode(level + 1, token, "StatementTerminators");
                }
            }

            {
                IStatementNode[] statements = param.Statements;
                foreach (IStatementNode statement in statements)
                {
                    // Each statement goes through TestStatementNode, which may descend into nested
                    // blocks and so raise the level further for deeper code.
                    TestStatementNode(level + 1, statement, "Statements");
                }
            }
        }

        /// <summary>
        /// Tests a built-in type name, whose only walked child is the TypeName token.
        /// </summary>
        internal static void TestBuiltInTypeNameExpressionNode(int level, IBuiltInTypeNameExpressionNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            ITokenNode typeName = param.TypeName;
            TestTokenNode(level + 1, typeName, "TypeName");
        }

        /// <summary>
        /// Tests a case clause. The plain expression, Is keyword, To expression and To keyword are
        /// all walked, whichever of them the clause actually uses, followed by the two expressions
        /// as seen through ICaseClause.
        /// </summary>
        internal static void TestCaseClauseNode(int level, ICaseClauseNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            IExpressionNode expressionNode = param.ExpressionNode;
            TestExpressionNode(level + 1, expressionNode, "ExpressionNode");
            ITokenNode isKeyword = param.IsKeyword;
            TestTokenNode(level + 1, isKeyword, "IsKeyword");
            IExpressionNode toExpressionNode = param.ToExpressionNode;
            TestExpressionNode(level + 1, toExpressionNode, "ToExpressionNode");
            ITokenNode toKeyword = param.ToKeyword;
            TestTokenNode(level + 1, toKeyword, "ToKeyword");

            {
                IExpression expression = ((ICaseClause) param).Expression;
                TestExpressionNode(level + 1, (IExpressionNode) expression, "Expression");
                IExpression toExpression = ((ICaseClause) param).ToExpression;
                TestExpressionNode(level + 1, (IExpressionNode) toExpression, "ToExpression");
            }
        }

        /// <summary>
        /// Tests a Case statement. The block is walked first, then each clause, the Case keyword,
        /// each comma, the Else keyword and the line terminators. Only node getters are read, with
        /// no semantic-interface view.
        /// </summary>
        internal static void TestCaseStatementNode(int level, ICaseStatementNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            IBlockNode block = param.Block;
            TestBlockNode(level + 1, block, "Block");
            ICaseClauseNode[] caseClauses = param.CaseClauses;
            foreach (ICaseClauseNode caseClause in caseClauses)
            {
                TestCaseClauseNode(level + 1, caseClause, "CaseClauses");
            }
            ITokenNode caseKeyword = param.CaseKeyword;
            TestTokenNode(level + 1, caseKeyword, "CaseKeyword");
            // A statement with three clauses would normally carry two commas, but the loops do not
            // relate the two counts. Each array is walked on its own.
            ITokenNode[] comma = param.Comma;
            foreach (ITokenNode token in comma)
            {
                TestTokenNode(level + 1, token, "Comma");
            }
            ITokenNode elseKeyword = param.ElseKeyword;
            TestTokenNode(level + 1, elseKeyword, "ElseKeyword");
            ITokenNode[] lineTerminators = param.lineTerminator;
            foreach (ITokenNode lineTerminator in lineTerminators)
            {
                TestTokenNode(level + 1, lineTerminator, "lineTerminator");
            }
        }

        /// <summary>
        /// Tests a cast expression. All six node getters are walked, and the target type goes
        /// through TestTypeUsageNode rather than a declared-type test. Only the operand is read
        /// again through ICastExpression.
        /// </summary>
        internal static void TestCastExpressionNode(int level, ICastExpressionNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            ITokenNode comma = param.Comma;
            TestTokenNode(level + 1, comma, "Comma");
            IExpressionNode expressionNode = param.ExpressionNode;
            TestExpressionNode(level + 1, expressionNode, "ExpressionNode");
            ITokenNode keyword = param.Keyword;
            TestTokenNode(level + 1, keyword, "Keyword");
            ITokenNode lPar = param.LPar;
            TestTokenNode(level + 1, lPar, "LPar");
            ITokenNode rPar = param.RPar;
            TestTokenNode(level + 1, rPar, "RPar");
            ITypeUsageNode type = param.Type;
            TestTypeUsageNode(level + 1, type, "Type");

            {
                IExpression expression = ((ICastExpression) param).Expression;
                TestExpressionNode(level + 1, (IExpressionNode) expression, "Expression");
            }
        }

        /// <summary>
        /// Tests a Catch statement: the block, keyword, catch variable, filter expression, When
        /// keyword and line terminators, then the variable and the expression through
        /// ICatchStatement.
        /// </summary>
        internal static void TestCatchStatementNode(int level, ICatchStatementNode param, string caller)
        {
            if (!CanVisitFurther(param)) return;
            VisitElement(level, param, caller);

            IBlockNode block = param.Block;
            TestBlockNode(level + 1, block, "Block");
            ITokenNode catchKeyword = param.CatchKeyword;
            TestTokenNode(level + 1, catchKeyword, "CatchKeyword");
            ICatchVariableDeclarationNode catchVariableNode = param.CatchVariableNode;
            TestCatchVariableDeclarationNode(level + 1, catchVariableNode, "CatchVariableNode");
            IExpressionNode expressionNode = param.ExpressionNode;
            TestExpressionNode(level + 1, expressionNode, "ExpressionNode");
            ITokenNode whenKeyword = param.WhenKeyword;
            TestTokenNode(level + 1, whenKeyword, "WhenKeyword");
            ITokenNode[] lineTerminators = param.lineTerminator;
            foreach (ITokenNode lineTerminator in lineTerminators)
            {
                TestTokenNode(level + 1, lineTerminator, "lineTerminator");
            }

            {
                ICatchVariableDeclaration catchVariable = ((ICatchStatement) param).CatchVariable;
                TestCatchVariableDeclarationNode(level + 1, (ICatchVariableDeclarationNode) catchVariable, "CatchVariable");
                {
                    IExpression expression = ((ICatchStatement) param).Expression;
                    TestExpressionNode(level + 1, (IExpressionNode) expression, "Expression");
                }
            }
        }

        #endregion
    }
}
