using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Base of the VB composites. A child's role is a number from its parent's role table (0: none),
  /// which the engine's role lookups (FindChildByRole, FindChildrenByRole, the index of a child in
  /// its role) read as the child's ChildRole. The filtered children pass over whitespace, line
  /// continuations, comments, preprocessor directives and error elements, so the role lookups and
  /// the edit methods see only the syntax.
  /// </summary>
  public abstract class VBCompositeElement : VBRoleCompositeElement, IVBTreeNode, IVBElement
  {
    protected VBCompositeElement(CompositeNodeType type) : base(type)
    {
    }

    /// <summary>
    /// The role of a child that plays no part its parent names.
    /// </summary>
    public const short UNKNOWN_ROLE = 0;

    public new virtual short GetChildRole(TreeElement child)
    {
      return UNKNOWN_ROLE;
    }

    protected sealed override short GetVBChildRole(TreeElement child)
    {
      return GetChildRole(child);
    }

    public override TreeElement GetNextFilteredChild(TreeElement child)
    {
      return GetNextFilteredChild(this, child);
    }

    internal static TreeElement GetNextFilteredChild(CompositeElement parent, TreeElement child)
    {
      for (TreeElement next = child == null ? parent.firstChild : child.nextSibling; next != null; next = next.nextSibling)
      {
        if (next is LeafElement && VBLanguageService.WHITESPACE_OR_COMMENT[next.type]) continue;
        if (next is VBPreprocessorElementBase || next is IErrorElementNode) continue;
        return next;
      }
      return null;
    }

    public virtual void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitNode(this);
    }

    public virtual void Accept(ElementVisitor visitor)
    {
      visitor.VisitElement(this);
    }
  }

  /// <summary>
  /// Answers the engine's question for a child's role with the VB role number.
  /// </summary>
  public abstract class VBRoleCompositeElement : CompositeElement
  {
    protected VBRoleCompositeElement(CompositeNodeType type) : base(type)
    {
    }

    public sealed override ChildRole GetChildRole(TreeElement child)
    {
      return (ChildRole) GetVBChildRole(child);
    }

    protected abstract short GetVBChildRole(TreeElement child);
  }
}
