/*
 * Models a VB label-name tree node whose name child may be an identifier or an integer literal;
 * the roles assigned in GetChildRole are what the Name property looks up.
 */
using JetBrains.MelbeTra.Psi;

using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class LabelNameStub : VBCompositeElement, ILabelNameNode
  {
    internal LabelNameStub()
      : base(ElementType.LABEL_NAME)
    {
    }

    public const short VB_NAME = 37;

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitLabelNameNode(this);
    }

    public override short GetChildRole(TreeElement child)
    {
      // Identifiers and integer literals share one role, so Name yields whichever is present;
      // other children get role 0 and are not reachable through Name.
      if (child.type == ElementType.V_B_IDENTIFIER)
        return VB_NAME;
      if (child.type == TokenType.INTEGER_LITERAL)
        return VB_NAME;
      return 0;
    }

    #region ILabelNameNode Members

    public IVBTreeNode Name
    {
      get { return (IVBTreeNode)FindChildByRole(VB_NAME); }
    }
    #endregion

    public override string ToString()
    {
      return "ILabelName";
    }
  }
}
