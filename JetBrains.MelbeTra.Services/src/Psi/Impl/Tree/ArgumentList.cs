/*
 * Argument list tree node whose only behaviour is sending tree visitors to VisitArgumentListNode.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class ArgumentList : ArgumentListStub, IArgumentListNode{
    //---------- TreeNode implementation
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitArgumentListNode(this);
    }
  }
}
