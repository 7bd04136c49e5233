/*
 * Undo records for syntax-tree edits: each transaction keeps the nodes of one add, delete or
 * replace and reverses it in RollBack. TreeChangeRegister keeps transactions in order, collects
 * the project items they touched, and undoes them newest first.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl {
  interface ITreeChangeTransaction {
    void RollBack();
    IProjectItem ProjectItem { get; }
  }

  class AddNodesTransaction:ITreeChangeTransaction {
    ITreeNode[] myNodes;
    public AddNodesTransaction(params ITreeNode[] nodes) {
      myNodes = nodes;
    }
    public void RollBack() {
      foreach (ITreeNode node in myNodes) {
        TreeChangeUtil.DeleteChild(node);
      }
    }
    public IProjectItem ProjectItem {
      // Looks at the first node only, so nodes must be non-empty.
      get { return TreeChangeRegister.GetProjectItem(myNodes[0]); }
    }
  }

  class DeleteNodesTransaction:ITreeChangeTransaction {
    ITreeNode myRoot;
    ITreeNode[] myNodes;
    ITreeNode myAnchor;
    public DeleteNodesTransaction(ITreeNode root, ITreeNode anchor, params ITreeNode[] nodes) {
      myRoot = root;
      myAnchor = anchor;
      myNodes = nodes;
    }
    public void RollBack() {
      // A null anchor re-adds the nodes under root; otherwise they go back just before anchor.
      if (myAnchor == null) TreeChangeUtil.AddChild(myRoot, myNodes);
      else TreeChangeUtil.AddChildBefore(myAnchor, myNodes);
    }
    public IProjectItem ProjectItem {
      get { return TreeChangeRegister.GetProjectItem(myRoot); }
    }
  }

  class ReplaceNodesTransaction:ITreeChangeTransaction {
    ITreeNode[] myOldNodes;
    ITreeNode[] myNewNodes;
    public ReplaceNodesTransaction(ITreeNode[] oldNodes, params ITreeNode[] newNodes) {
      myOldNodes = oldNodes;
      myNewNodes = newNodes;
    }
    public void RollBack() {
      // The new nodes are taken as one range from first to last and swapped back for the old ones.
      TreeChangeUtil.ReplaceChildRange(myNewNodes[0], myNewNodes[myNewNodes.Length - 1], myOldNodes);
    }
    public IProjectItem ProjectItem {
      get { return TreeChangeRegister.GetProjectItem(myNewNodes[0]); }
    }
  }

  class TreeChangeRegister {
    System.Collections.ArrayList myRegister = new System.Collections.ArrayList();
    HashSet myAffectedProjectItems = new HashSet();

    public IProjectItem[] ProjectItems {
      get { return (IProjectItem[])myAffectedProjectItems.ToArray(typeof(IProjectItem)); }
    }

    public void Add(ITreeChangeTransaction transaction) {
      myRegister.Add(transaction);
      IProjectItem projectItem = transaction.ProjectItem;
      // Changes outside any file add no project item; the set keeps each item once.
      if (projectItem != null)
        myAffectedProjectItems.Add(projectItem);
    }

    public void RollBack() {
      // Newest first: after adding X then replacing X with Y, X must be restored before its add is
      // undone.
      for (int i = myRegister.Count - 1; i >= 0; i--) {
        ITreeChangeTransaction transaction = (ITreeChangeTransaction) myRegister[i];
        transaction.RollBack();
      }
      // Clearing stops a second RollBack from repeating the undo; the affected item set is kept.
      myRegister.Clear();
    }

    internal static IProjectItem GetProjectItem(ITreeNode node) {
      IElement containingFile = node.ToElement().GetContainingFile();
      if (containingFile == null)
        return null;
      return ((IFile) containingFile).ProjectItem;
    }
  }
}
