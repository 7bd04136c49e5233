/*
 * Searches tree nodes in order from a start node and reports the first node that MatchWithNode
 * accepts to the callback supplied at construction.
 */
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.MelbeTra.PsiViewer
{
    public partial class FindModel
    {
        public struct FindArgs
        {
            public string TextToFind;
            public bool MatchCase;
            public bool SearchUp;

            public FindArgs(string textToSearch, bool matchCase, bool searchUp) {
                TextToFind = textToSearch;
                MatchCase = matchCase;
                SearchUp = searchUp;
            }
        }

        public delegate void FoundHandler(IAbstractTreeNode found);
        /// <summary>
        /// Called at most once per search, with the matching node.
        /// </summary>
        private FoundHandler myFound;
        
        public FindModel(FoundHandler found) {
            myFound = found;
        }

        public void OnFindInvoked(IAbstractTreeControl treeControl, IAbstractTreeNode focusedNode, FindArgs args) 
        {
            TreeControlNodeIterator it = new TreeControlNodeIterator((DevExpressTreeControl)treeControl);
            
            // Iteration starts at focusedNode, and its direction follows SearchUp.
            System.Collections.IEnumerator enumerator = it.GetEnumerator(focusedNode, args.SearchUp, false);
            while(enumerator.MoveNext()) {
                IAbstractTreeNode node = (IAbstractTreeNode)enumerator.Current;
                // Only the first match is reported. When no node matches, the callback is not
                // called and nothing signals the miss.
                if(MatchWithNode(node, args)) {
                    myFound(node);
                    return;
                }
            }
        }
    }
}
