/*
 * Models a checked statement made of the checked keyword followed by a block body. GetChildRole
 * maps those two child kinds to roles for the Body and CheckedKeyword getters. SetBody edits the
 * block slot under a write lock once it has confirmed that the keyword comes first.
 */
using JetBrains.MelbeTra.Lexing;
using TreeNodeTypes = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell;

  internal class CheckedStatementStub : StatementBase, ICheckedStatementNode, ICheckedStatement
  {
    public const ChildRole KEYWORD = (ChildRole)35;

    public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;

    internal CheckedStatementStub() : base(TreeNodeTypes.CHECKED_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitCheckedStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitCheckedStatementNode(this);
    }

    /// <summary>
    /// Only the block and the checked keyword get roles; any other child gets NONE and cannot be
    /// reached through the getters.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (((TreeElement) child).type)
      {
        case (short)ElementType.BLOCK:
          return ChildRole.CSHARP_BODY;

        case (short)CSharpTokenType.CHECKED_KEYWORD:
          return (ChildRole) 35;

        default:
          return ChildRole.NONE;
      }
    }

    public IBlock Body
    {
      get
      {
        return (IBlock)FindChildByRole(ChildRole.CSHARP_BODY);
      }
    }

    public ITokenNode CheckedKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole((ChildRole)35);
      }
    }

    /// <summary>
    /// Returns null with no change unless the first filtered child is the checked keyword. With the
    /// keyword as anchor, a missing next child means param is appended. An existing block is
    /// replaced, or deleted when param is null. Any other child gets param inserted before it.
    /// </summary>
    public virtual IBlock SetBody(IBlock param)
    {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      
      try
      {
        TreeElement anchor = (TreeElement)null;
        TreeElement returnValue = (TreeElement)null;
        TreeElement nextReplacedElement = GetNextFilteredChild(anchor);
        
        if (nextReplacedElement == null)
          return (IBlock) returnValue;
        
        if (nextReplacedElement.type == CSharpTokenType.CHECKED_KEYWORD)
          anchor = nextReplacedElement;
        else
          return (IBlock) returnValue;

        nextReplacedElement = GetNextFilteredChild(anchor);

        if (nextReplacedElement == null)
        {
          returnValue = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, (ITreeNode) anchor, (ITreeNode) param);
        }
        else if (nextReplacedElement.type == ElementType.BLOCK)
        {
          if (param != null)
          {
            returnValue = anchor = (TreeElement) ModifyUtil.ReplaceChild(nextReplacedElement, (ITreeNode) param);
          }
          else
          {
            anchor = GetNextFilteredChild(nextReplacedElement);
            ModifyUtil.DeleteChild(nextReplacedElement);
          }
        }
        else
        {
          returnValue = (TreeElement) ModifyUtil.AddChildBefore((ITreeNode) nextReplacedElement, (ITreeNode) param);
          anchor = nextReplacedElement;
        }

        return (IBlock) returnValue;
      }
      finally
      {
        // Disposing in finally releases the write lock on the early return as well as when an edit
        // throws.
        cookie.Dispose();
      }
    }

    public override string ToString()
    {
      return "ICheckedStatement";
    }
  }
}
