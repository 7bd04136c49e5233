namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;

  /// <summary>
  /// Called for each visited node, and its result steers the traversal.
  /// </summary>
  public delegate TreeNodeActionType TreeNodePredicate(ITreeNode treeNode);
}
