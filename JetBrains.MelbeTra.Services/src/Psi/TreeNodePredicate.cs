/*
 * Callback that judges a tree node, answering ACCEPT, CONTINUE or IGNORE_SUBTREE.
 */
namespace JetBrains.MelbeTra.Psi {

  public delegate TreeNodeActionType TreeNodePredicate(ITreeNode treeNode);
}
