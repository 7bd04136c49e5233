/*
 * Represents one namespace as a grouping node in the find-results tree. It shows the namespace's
 * qualified name next to the namespace icon. Equality and hashing follow the wrapped namespace, so
 * two nodes built for the same namespace count as one child.
 */
using System.Drawing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;


namespace JetBrains.MelbeTra.FindResultsView.Impl
{
    internal class NamespaceNode : GroupingNodeBase
    {
        private readonly INamespace myNamespace;
        private RichText myRichText;
        private string myNamespaceName;

        public INamespace Namespace
        {
            get
            {
                return myNamespace;
            }
        }

        public NamespaceNode(INamespace ns)
        {
            myNamespace = ns;
            // A null namespace and a namespace with an empty qualified name both display as "<Root
            // Namespace>". The name is worked out once here, and both Text and ToString reuse it.
            myNamespaceName = myNamespace == null || myNamespace.QualifiedName.Length == 0 ? "<Root Namespace>" : myNamespace.QualifiedName;
            myRichText = new RichText(myNamespaceName, RICH_TEXT_PARAMETERS);
        }

        public override RichText Text
        {
            get
            {
                return myRichText;
            }
        }

        public override Image Icon
        {
            get
            {
                return ModelIconsManager.Instance.GetImage(NodeType.NAMESPACE);
            }
        }

        public override string ToString()
        {
            return string.Format("Namespace: {0}", myNamespaceName);
        }

        public override bool Equals(object obj)
        {
            NamespaceNode namespaceNode = obj as NamespaceNode;
            if (namespaceNode != null)
            {
                // The static Equals treats two nulls as equal, so every node built from a null
                // namespace matches every other one. A non-null namespace with an empty name does
                // not match them.
                bool areEqual = Equals(myNamespace, namespaceNode.myNamespace);
                return areEqual;
            }
            return false;
        }

        public override int GetHashCode()
        {
            if (myNamespace != null)
                return myNamespace.GetHashCode();
            return 0;
        }

        public override void Navigate (bool transferFocus) 
        {
		}
    }
}
