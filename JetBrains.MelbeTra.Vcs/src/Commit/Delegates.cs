/*
 * Callback signatures for the commit view; most pass the affected CommitNode, and the
 * inline-action one also passes its action description.
 */
using JetBrains.MelbeTra.Vcs.SCI;

namespace JetBrains.MelbeTra.Vcs.Commit
{
  internal delegate void FocusedNodeChangedHandler(CommitNode node);
  
  internal delegate void PopupMenuHandler(CommitNode node);
  
  internal delegate void SelectionChangedHandler();

  internal delegate void InlineActionHandler(CommitNode node, CommitTargetActionDescription actionDescription);
}
