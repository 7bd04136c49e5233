/*
 * Static helpers that express C# source transformations as insert and delete changes on a
 * FileChangeManagerAdapter. A replacement is a delete of an element plus an insert at its start
 * offset. The manager emits inserts at an offset before skipping a delete there, so the new text
 * takes the old text's place. Wrapping is an insert before an element's start plus one after its
 * end. Nothing touches text until the adapter commits.
 */
using System.Collections.Generic;
using System.Text;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.FileChanges
{
    public class FileChangeUtil
    {
        /// <summary>
        /// The private constructor leaves the class as a holder for static methods only.
        /// </summary>
        private FileChangeUtil()
        {
        }

        /// <summary>
        /// Wraps as (T)(expr): for type name int and expression a + b the result is (int)(a + b),
        /// so the cast covers the whole expression.
        /// </summary>
        public static void CastExpressionAssignmentChange(FileChangeManagerAdapter adapter, IExpression expression,
                                                          IType type)
        {
            string typeName = type.GetLongPresentableName();
            adapter.AppendInsertChangeBefore(expression, "(" + typeName + ")(");
            adapter.AppendInsertChangeAfter(expression, ")");
        }

        /// <summary>
        /// Wraps as ((T)expr): for type int and expression x the result is ((int)x), with the cast
        /// enclosed in its own parentheses.
        /// </summary>
        public static void CastExpressionChange(FileChangeManagerAdapter adapter, IExpression expression, IType type)
        {
            string typeName = type.GetLongPresentableName();
            adapter.AppendInsertChangeBefore(expression, "((" + typeName + ")");
            adapter.AppendInsertChangeAfter(expression, ")");
        }

        /// <summary>
        /// Removes the name identifier and any type argument list, then inserts the new name at the
        /// identifier's start. For List&lt;int&gt; renamed to Items the result is Items, with the
        /// type arguments gone.
        /// </summary>
        public static void RenameChange(FileChangeManagerAdapter adapter, IReferenceExpression reference, string name)
        {
            IReferenceExpressionNode node = (IReferenceExpressionNode)reference.ToTreeNode();
            ITreeNode nameIdentifier = node.NameIdentifier;
            ITreeNode typeArgumentList = node.TypeArgumentList;

            adapter.AppendDeleteChangeNode(nameIdentifier);
            if (typeArgumentList != null)
            {
                adapter.AppendDeleteChangeNode(typeArgumentList);
            }
            adapter.AppendInsertChangeBeforeNode(nameIdentifier, name);
        }

        /// <summary>
        /// Inserts typeof(T) right after the invocation's opening parenthesis, using the short
        /// presentable name: with type Foo, x.ToArray() becomes x.ToArray(typeof(Foo)).
        /// </summary>
        public static void ToArrayChange(FileChangeManagerAdapter adapter, IInvocationExpression expression, IType type)
        {
            IInvocationExpressionNode node =
                expression.ToTreeNode() as IInvocationExpressionNode;
            string arrayTypeof = string.Format("typeof({0})", type.PresentableName);
            adapter.AppendInsertChangeAfterNode(node.LPar, arrayTypeof);
        }

        /// <summary>
        /// Replaces the element's whole text with the new name.
        /// </summary>
        public static void TypeElementRenameChange(FileChangeManagerAdapter adapter,
                                                   IElement reference,
                                                   string name)
        {
            adapter.AppendDeleteChange(reference);
            adapter.AppendInsertChangeBefore(reference, name);
        }

        public static void UsingRemoveChange(FileChangeManagerAdapter adapter, IUsingDirective import)
        {
            adapter.AppendDeleteChange(import);
        }

        /// <summary>
        /// Inserted at the file's start and marked unimportant, so adding usings alone leaves
        /// ChangeNeeded false.
        /// </summary>
        public static void UsingCreateChange(FileChangeManagerAdapter adapter, ICSharpFile file, List<string> namespaces)
        {
            adapter.AppendInsertChangeBefore(file, BuildUsings(namespaces), false);
        }

        /// <summary>
        /// For System and System.Text the result is the header comment, then \r\nusing
        /// System;\r\nusing System.Text; and a final \r\n. An empty list yields only the header and
        /// the final line break.
        /// </summary>
        private static string BuildUsings(List<string> namespaces)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\r\n//Degenerator generated\r\n    ");
            foreach (string ns in namespaces)
            {
                sb.AppendFormat("\r\nusing {0};", ns);
            }
            sb.Append("\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Deletes only the first static modifier token found; a declaration without a modifiers
        /// list is left unchanged.
        /// </summary>
        public static void TryStaticClassChange(FileChangeManagerAdapter adapter, IClassLikeDeclaration declaration)
        {
            IClassLikeDeclarationNode node =
                declaration.ToTreeNode() as IClassLikeDeclarationNode;

            IModifiersListNode modifiers = node.ModifiersList;
            if (modifiers != null)
            {
                ITokenNode[] tokens = modifiers.Modifiers;
                foreach (ITokenNode token in tokens)
                {
                    if (token.GetTokenType() == CSharpTokenType.STATIC_KEYWORD)
                    {
                        adapter.AppendDeleteChangeNode(token);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the method group reference text with newDelegateInitializer.
        /// </summary>
        public static void MethodGroupChange(FileChangeManagerAdapter adapter, IReferenceExpression expression,
                                             string newDelegateInitializer)
        {
            adapter.AppendDeleteChange(expression);
            adapter.AppendInsertChangeBefore(expression, newDelegateInitializer);
        }

        /// <summary>
        /// Same replacement pattern, applied to an anonymous method expression.
        /// </summary>
        public static void DelegateChange(FileChangeManagerAdapter adapter, IAnonymousMethodExpression expression,
                                          string newDelegateInitializer)
        {
            adapter.AppendDeleteChange(expression);
            adapter.AppendInsertChangeBefore(expression, newDelegateInitializer);
        }

        /// <summary>
        /// Inserts methodBegin before the first body statement; a method with no statements gets
        /// nothing.
        /// </summary>
        public static void DelegateMethodChange(FileChangeManagerAdapter adapter, IFunctionDeclaration method,
                                                string methodBegin)
        {
            IStatement[] statements = method.Body.Statements;
            if (statements.Length != 0)
            {
                IStatement firstStatement = statements[0];
                adapter.AppendInsertChangeBefore(firstStatement, methodBegin);
            }
        }

        public static void DelegateLocalDeclarationChange(FileChangeManagerAdapter adapter,
                                                          IDeclarationStatement statement,
                                                          string fieldsInitializer)
        {
            // Places fieldsInitializer right after the declaration statement's end.
            adapter.AppendInsertChangeAfter(statement, fieldsInitializer);
        }

        public static void DelegateForChange(FileChangeManagerAdapter adapter, IForStatement forStatement,
                                             string initializers)
        {
            // Places initializers right before the for statement.
            adapter.AppendInsertChangeBefore(forStatement, initializers);
        }

        /// <summary>
        /// When every initializer declaration is removed, the whole initializer is deleted at once.
        /// Otherwise each declaration is deleted together with the comma right after it, if its
        /// next sibling is a comma token: for a = 0, b = 1, removing a deletes a = 0 and the comma.
        /// </summary>
        public static void DelegateForInitializerChange(FileChangeManagerAdapter adapter, IForStatement forStatement,
                                                        ILocalVariableDeclaration[] removingDeclarations)
        {
            IForStatementNode node = forStatement.ToTreeNode() as IForStatementNode;
            if (forStatement.InitializerDeclarations.Length == removingDeclarations.Length)
            {
                adapter.AppendDeleteChangeNode(node.Initializer);
                return;
            }
            foreach (ILocalVariableDeclaration declaration in removingDeclarations)
            {
                ILocalVariableDeclarationNode declarationNode =
                    declaration.ToTreeNode() as ILocalVariableDeclarationNode;
                ITokenNode nextToken = declarationNode.NextSibling as ITokenNode;
                if (nextToken != null && nextToken.GetTokenType() == CSharpTokenType.COMMA)
                {
                    adapter.AppendDeleteChangeNode(nextToken);
                }
                adapter.AppendDeleteChangeNode(declarationNode);
            }
        }

        /// <summary>
        /// Replaces the using statement's declaration with expressionInitializer; a using over a
        /// plain expression has no declaration and is left unchanged.
        /// </summary>
        public static void DelegateUsingChange(FileChangeManagerAdapter adapter, IUsingStatement usingStatement,
                                               string expressionInitializer)
        {
            IUsingStatementNode node = usingStatement.ToTreeNode() as IUsingStatementNode;
            IMultipleLocalVariableDeclarationNode declaration = node.Declaration;
            if (declaration != null)
            {
                adapter.AppendInsertChangeBeforeNode(declaration, expressionInitializer);
                adapter.AppendDeleteChangeNode(declaration);
            }
        }

        /// <summary>
        /// Wraps the body in new braces with foreachInitializer right after the opening brace,
        /// ahead of the original body; a missing body leaves the statement unchanged.
        /// </summary>
        public static void DelegateForeachChange(FileChangeManagerAdapter adapter, IForeachStatement foreachStatement,
                                                 string foreachInitializer)
        {
            IStatement body = foreachStatement.Body;
            if (body != null)
            {
                string bodyBegin = "\n{ " + foreachInitializer;
                string bodyEnd = "\n}";
                adapter.AppendInsertChangeBefore(body, bodyBegin);
                adapter.AppendInsertChangeAfter(body, bodyEnd);
            }
        }

        /// <summary>
        /// Replaces this with instanceName.
        /// </summary>
        public static void InDelegateThisChange(FileChangeManagerAdapter adapter, IThisExpression expression,
                                                string instanceName)
        {
            adapter.AppendDeleteChange(expression);
            adapter.AppendInsertChangeBefore(expression, instanceName);
        }

        /// <summary>
        /// Only prefixes the reference with instancePrefix; nothing is deleted.
        /// </summary>
        public static void InDelegateMembersChange(FileChangeManagerAdapter adapter, IReferenceExpression expression,
                                                   string instancePrefix)
        {
            adapter.AppendInsertChangeBefore(expression, instancePrefix);
        }

        /// <summary>
        /// Places delegateClass text right after the member declaration's end.
        /// </summary>
        public static void DelegateClassInsertChange(FileChangeManagerAdapter adapter, IClassMemberDeclaration method,
                                                     string delegateClass)
        {
            adapter.AppendInsertChangeAfter(method, delegateClass);
        }
    }
}
