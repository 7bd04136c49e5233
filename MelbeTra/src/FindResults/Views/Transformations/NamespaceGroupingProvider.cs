/*
 * Places occurrence nodes under their namespace, reusing one grouping SmartElementNode per
 * namespace. A text occurrence is resolved through the PSI tree, starting from the tree node at
 * the hit's range. Its parent is the enclosing namespace declaration or, failing that, the next
 * namespace declaration reached before any function, block or member-owner declaration. Element
 * and library nodes use the containing namespace of their type. Nodes with no namespace get no
 * parent, and Dispose releases the cached namespace nodes.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using MelbeTra.FindResults.Views.Nodes;

namespace MelbeTra.FindResults.Views.Transformations
{
    public class NamespaceGroupingProvider : IGroupingProvider, IDisposable
    {
        /// <summary>
        /// Maps each INamespace to its grouping node so that repeated lookups return the same
        /// parent object.
        /// </summary>
        private Hashtable myNamespacesNodes;

        public NamespaceGroupingProvider()
        {
            myNamespacesNodes = new Hashtable();
        }

        /// <summary>
        /// Predicate for the forward search: ACCEPT stops at the first namespace declaration,
        /// function, block or member-owner declaration, and the caller then uses the result only if
        /// it is a namespace declaration; anything else continues the search.
        /// </summary>
        private TreeNodeActionType AcceptNode(ITreeNode node)
        {
            IElement element = node.ToElement();

            if( element is INamespaceDeclaration )
            {
                return TreeNodeActionType.ACCEPT;
            }

            if( element is IFunctionDeclaration )
            {
                // Skipping namespace declarations in Main functions and in methods
                return TreeNodeActionType.ACCEPT;
            }

            if( element is IBlock )
            {
                // We reached the end of the search
                return TreeNodeActionType.ACCEPT;
            }

            if( element is IMemberOwnerDeclaration )
            {
                // We reach the end of a search if we hit "class" declaration
                return TreeNodeActionType.ACCEPT;
            }

            return TreeNodeActionType.CONTINUE;
        }

        private INamespaceDeclaration GetNearestNamespaceDeclaration( ITreeNode sourceElement)
        {
            // An enclosing namespace declaration takes priority; only hits outside any namespace
            // declaration reach the forward search and are grouped under the first namespace
            // declaration found after them.
            INamespaceDeclaration result = sourceElement.ToElement().GetContainingNamespaceDeclaration();
            if (result != null)
                return result;

            // So, there were no "namespace" declaration found for the given element
            // we need to search forward for some other namespace namespace declarations.


            ITreeNode possibleNSDecl = sourceElement.FindNextNode(new TreeNodePredicate(AcceptNode));

            if (possibleNSDecl != null)
            {
                result = possibleNSDecl.ToElement() as INamespaceDeclaration;
                if (result != null)
                    return result;
            }

            return null;
        }

        private SmartElementNode GetNamespaceNode( INamespace ns )
        {
            SmartElementNode result = myNamespacesNodes[ ns ] as SmartElementNode;
            if( result == null )
            {
                // Created as a grouping node, so it does not subscribe to document changes.
                result = new SmartElementNode( ns, true );
                myNamespacesNodes.Add( ns, result );
            }
            return result;
        }
        #region IGroupingProvider Members

        public object[] GetParents(object node)
        {
            if( node is OccurenceNode )
            {
                OccurenceNode occurenceNode = (OccurenceNode)node;

                // We are probably safe to use PSI API here...

                IFile file = JetBrains.MelbeTra.Psi.PsiManager.GetInstance( occurenceNode.ProjectItem.GetSolution() ).GetPsiFile( occurenceNode.ProjectItem );
                if( file == null )
                {
                    Logger.Assert( false, "File was deleted? Do not know what to do." );
                    return null;
                }

                // Finds the tree node at the hit's result range in the file's current PSI tree.
                ITreeNode elementOccurence = ((IElement) file).ToTreeNode().FindNodeAt( occurenceNode.ResultRange );

                INamespaceDeclaration namespaceDecl = GetNearestNamespaceDeclaration( elementOccurence );

                if( namespaceDecl != null )
                {
                    // The namespace declaration's declared element is cast to INamespace, and the
                    // cache returns the shared node for it.
                    return new object[]{ GetNamespaceNode( (INamespace)((IDeclaration) namespaceDecl).DeclaredElement ) };
                }
            }
            else if( node is ElementOccurenceNode || node is LibraryUsageNode )
            {
                IDeclaredElement element = node is ElementOccurenceNode ? ((ElementOccurenceNode)node ).DeclaredElement : ((LibraryUsageNode)node).PresentedElement;

                if( element != null )
                {
                    // A member is mapped to its containing type, and a type element is used as is;
                    // an element with no containing type ends up with no namespace parent.
                    if( ! (element is ITypeElement ) )
                        element = element.GetContainingType();

                    ITypeElement ownerElement = element as ITypeElement;
                    if( ownerElement != null )
                    {
                        INamespace ns = ownerElement.GetContainingNamespace();
                        if( ns != null )
                        {
                            return new object[]{ GetNamespaceNode( ns ) };
                        }
                    }
                }
                return null;
            }
            return null;
        }

        #endregion

        public void Dispose()
        {
            // Disposes each cached node; grouping nodes have no subscriptions, so this only marks
            // them disposed.
            foreach (SmartElementNode node in myNamespacesNodes.Values)
            {
                node.Dispose();
            }
        }
    }
}
