/*
 * Base for objects that find anonymous methods inside one element and turn them into edits.
 * SearchingForDelegated walks the element's tree depth first, passes each anonymous method found
 * to the abstract GetDelegateData and sets the flag that IsNotEmpty reports. DelegateChange is the
 * hook through which a subclass applies its edit with a file change adapter.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Degenerator.FileChanges;

namespace JetBrains.MelbeTra.Degenerator.Delegates
{
    public abstract class DelegatesManager
    {
        /// <summary>
        /// Set once the search meets an anonymous method and not cleared here, so IsNotEmpty stays
        /// true after the first find.
        /// </summary>
        protected bool delegateFound = false;

        protected abstract void GetDelegateData(IAnonymousMethodExpression expression);
        public abstract void DelegateChange(FileChangeManagerAdapter adapter, IAnonymousMethodExpression expression);

        public bool IsNotEmpty
        {
            get { return delegateFound; }
        }


        protected delegate void Action(ITreeNode node);
        protected delegate bool ShouldVisitChilds(ITreeNode node);

        protected void SearchingForDelegated(IElement element)
        {
            ITreeNode treeNode = element.ToTreeNode();
            ChildRecursiveProcessor(treeNode, delegate(ITreeNode node)
                                                    {
                                                        if (node is IAnonymousMethodExpression)
                                                        {
                                                            if (Program.DEBUG)
                                                                Console.Out.WriteLine("Found Delegate!!!");
                                                            delegateFound = true;
                                                            GetDelegateData((IAnonymousMethodExpression) node);
                                                        }
                                                    }, delegate(ITreeNode node)
                                                           {
                                                               // Anonymous methods are reported but not searched
                                                               // inside, so one nested in another is not reported
                                                               // separately.
                                                               if (node is IAnonymousMethodExpression)
                                                                   return false;
                                                               return true;
                                                           }
                );
        }

        /// <summary>
        /// Visits the children of node in order, calling action on each before deciding whether to
        /// recurse into it; node itself is never passed to action.
        /// </summary>
        protected void ChildRecursiveProcessor(ITreeNode node, Action action, ShouldVisitChilds shouldVisit)
        {
            for (ITreeNode childNode = node.FirstChild; childNode != null; childNode = childNode.NextSibling)
            {
                action(childNode);
                if (shouldVisit(childNode))
                    ChildRecursiveProcessor(childNode, action, shouldVisit);
            }
        }
    }
}
