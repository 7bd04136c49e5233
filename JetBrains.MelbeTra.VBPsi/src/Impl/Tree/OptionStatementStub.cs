/*
 * Represents a VB Option statement: the Option keyword, a name identifier and a value identifier
 * that may be absent. Unlike the other nodes, the two identifiers share an element type, so their
 * roles depend on position. GetChildRole walks the filtered children from the start and matches
 * the child against the expected order: keyword, then identifier, then identifier. SetName and
 * SetValue follow the same order to find their slot before replacing, inserting or deleting, under
 * a write lock.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

// MelbeTra disable RedundantEmptyObjectCreationArgumentList
// MelbeTra disable RedundantNameQualifier
// MelbeTra disable RedundantUsingDirective
// MelbeTra disable InconsistentNaming

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class OptionStatementStub : VBCompositeElement, IOptionStatementNode, IOptionStatement
  {
    public const short KEYWORD = 101;
    public const short VB_NAME = 37;
    public const short VALUE = 103;

    internal OptionStatementStub() : base (ElementType.OPTION_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitOptionStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitOptionStatementNode(this);
    }

    /// <summary>
    /// For filtered children [keyword, A, B], A gets VB_NAME and B gets VALUE. A further identifier
    /// C gets 0, because the walk moves past B and falls through to the final return. Once the
    /// order breaks, every later child gets 0, for example when the second filtered child is not an
    /// identifier.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // The keyword is recognised by type before any walk, so an OPTION_KEYWORD token gets KEYWORD
      // wherever it sits.
      if (child.type == TokenType.OPTION_KEYWORD)
        return KEYWORD;
      TreeElement next = GetNextFilteredChild(null);
      if (next == null)
        return 0;
      // The walk only visits this node's own children, so a child belonging to another parent
      // cannot be matched and gets 0.
      if (child.parent != this)
        return 0;
      // If the statement does not start with the Option keyword, neither identifier receives a
      // role, so Name and Value find nothing.
      if (next.type == TokenType.OPTION_KEYWORD) {
        if (next == child)
          return KEYWORD;
        next = GetNextFilteredChild(next);
        if (next == null)
          return 0;
      }
      else
        return 0;
      
      if (next.type == ElementType.V_B_IDENTIFIER) {
        if (next == child)
          return VB_NAME;
        next = GetNextFilteredChild(next);
        if (next == null)
          return 0;
      }
      else
        return 0;
      
      if (next.type == ElementType.V_B_IDENTIFIER) {
        if (next == child)
          return VALUE;
        next = GetNextFilteredChild(next);
        if (next == null)
          return 0;
      }
      else
        return 0;

      return 0;
    }

    public IVBIdentifierNode Name { get {return (IVBIdentifierNode)FindChildByRole(VB_NAME);} }
    public ITokenNode OptionKeyword { get {return (ITokenNode)FindChildByRole(KEYWORD);} }
    public IVBIdentifierNode Value { get {return (IVBIdentifierNode)FindChildByRole(VALUE);} }
    /// <summary>
    /// Finds the keyword as the first filtered child and returns null with no change if it is
    /// missing. It then looks at the next filtered child: an identifier there is replaced by param,
    /// or deleted when param is null. Any other child has param inserted before it, and an empty
    /// slot gets param appended after the keyword. For [keyword] and param X, the tree becomes
    /// [keyword, X] and X is returned.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param) {
      WriteLockCookie writeLock = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(null);
        TreeElement result = null;
        firstChild = GetNextFilteredChild(anchor);
        // result is still null here, so this early exit returns null.
        if (firstChild == null) {
          return (IVBIdentifierNode)result;
        }
        else if (firstChild.type == TokenType.OPTION_KEYWORD) {
          anchor = firstChild;
        }
        else return (IVBIdentifierNode)result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null) {
          if (firstChild.type == ElementType.V_B_IDENTIFIER) {
            if (param != null) {
              anchor = result =
                (TreeElement)ModificationUtil.ReplaceChild(firstChild, param);
            }
            else {
              anchor = GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else {
            if (param == null) {
              return null;
            }
            result = (TreeElement)ModificationUtil.AddChildBefore(firstChild, param);
            anchor = firstChild;
          }
        }
        else {
          if (param == null) {
            return null;
          }
          result = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, anchor, param);
        }
        return (IVBIdentifierNode)result;
      }
      finally {
        writeLock.Dispose();
      }
    }

    /// <summary>
    /// Requires the keyword followed by a name identifier, and returns null unchanged if either is
    /// missing, so a value cannot be set before a name exists. The third slot is then handled like
    /// the name slot in SetName. For [keyword, A, B] and a null param, B is deleted and null is
    /// returned; for [keyword, A] and param V, V is appended after A.
    /// </summary>
    public virtual IVBIdentifierNode SetValue(IVBIdentifierNode param) {
      WriteLockCookie writeLock = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(null);
        TreeElement result = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) {
          return (IVBIdentifierNode)result;
        }
        else if (firstChild.type == TokenType.OPTION_KEYWORD) {
          anchor = firstChild;
        }
        else return (IVBIdentifierNode)result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) {
          return (IVBIdentifierNode)result;
        }
        else if (firstChild.type == ElementType.V_B_IDENTIFIER) {
          anchor = firstChild;
        }
        else return (IVBIdentifierNode)result;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null) {
          if (firstChild.type == ElementType.V_B_IDENTIFIER) {
            if (param != null) {
              anchor = result =
                (TreeElement)ModificationUtil.ReplaceChild(firstChild, param);
            }
            else {
              anchor = GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else {
            if (param == null) {
              return null;
            }
            result = (TreeElement)ModificationUtil.AddChildBefore(firstChild, param);
            anchor = firstChild;
          }
        }
        else {
          if (param == null) {
            return null;
          }
          result = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, anchor, param);
        }
        return (IVBIdentifierNode)result;
      }
      finally {
        // Disposing in finally releases the lock on every exit, including the early returns before
        // any change is made.
        writeLock.Dispose();
      }
    }

    public override String ToString()
    {
      return "IOptionStatement";
    }
  }
}
