/*
 * Models a Visual Basic reference name whose children come in a fixed order: an optional qualifier
 * that is itself a reference name, a dot, an identifier and an optional type argument list.
 * GetChildRole tags each child with a role number by its element type, and the properties fetch
 * children by that role. Both setters take a write lock and walk the children in that order with
 * an anchor, inserting, replacing or deleting their target and placing empty error elements where
 * an expected child is missing.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ReferenceNameStub : VBCompositeElement, IReferenceNameNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, IReferenceName, IVBElement, JetBrains.MelbeTra.Psi.IElement
  {
    /// <summary>
    /// Role numbers returned by GetChildRole and looked up by the properties below; each role maps
    /// to one child element type.
    /// </summary>
    public const short VB_QUALIFIER = 21;

    public const short VB_DOT = 1;

    public const short VB_REFERENCE = 22;
    
    public const short VB_TYPE_ARGUMENT_LIST = 26;

    internal ReferenceNameStub()
      : base(ElementType.REFERENCE_NAME)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitReferenceName(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitReferenceNameNode(this);
    }

    /// <summary>
    /// Roles come from the child's element type, not its position; any other child type gets role 0
    /// and is not found by the properties.
    /// </summary>
    public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child)
    {
      if (child.type == ElementType.V_B_IDENTIFIER)
        return VB_REFERENCE;
      if (child.type == ElementType.TYPE_ARGUMENT_LIST)
        return VB_TYPE_ARGUMENT_LIST;
      if (child.type == ElementType.REFERENCE_NAME)
        return VB_QUALIFIER;
      if (child.type == TokenType.DOT)
        return VB_DOT;
      return 0;
    }

    /// <summary>
    /// Each property looks up the child holding the matching role and casts it to that part's
    /// interface.
    /// </summary>
    public ITokenNode Dot
    {
      get
      {
        return (ITokenNode)FindChildByRole(VB_DOT);
      }
    }

    public IVBIdentifierNode NameIdentifier
    {
      get
      {
        return (IVBIdentifierNode)FindChildByRole(VB_REFERENCE);
      }
    }

    public IReferenceNameNode QualifierInternal
    {
      get
      {
        return (IReferenceNameNode)FindChildByRole(VB_QUALIFIER);
      }
    }

    public ITypeArgumentListNode TypeArgumentList
    {
      get
      {
        return (ITypeArgumentListNode)FindChildByRole(VB_TYPE_ARGUMENT_LIST);
      }
    }

    /// <summary>
    /// Replaces, inserts or, with a null param, removes the identifier, returning the identifier
    /// now in the tree or null. For A.B(Of T), a new C passes A and the dot and replaces B, giving
    /// A.C(Of T) and returning C; a null param removes the dot, B and the type argument list,
    /// leaving A.
    /// </summary>
    public virtual IVBIdentifierNode SetNameIdentifier(IVBIdentifierNode param)
    {
      // Every edit below happens inside this using block, so the cookie is disposed on each return
      // path.
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement current = null;
        TreeElement firstIdentifier = GetNextFilteredChild(null);
        TreeElement last = null;
        // The qualifier and its dot are optional: an unqualified name leaves the anchor null, so
        // the walk goes on at its identifier. If the first child is missing or is neither, nothing
        // is changed and null is returned.
        firstIdentifier = GetNextFilteredChild(current);
        if (firstIdentifier == null)
        {
          return (IVBIdentifierNode)last;
        }
        else if (firstIdentifier.type == ElementType.REFERENCE_NAME)
        {
          current = firstIdentifier;
        }
        else if (firstIdentifier.type != ElementType.V_B_IDENTIFIER)
        {
          return (IVBIdentifierNode)last;
        }
        firstIdentifier = GetNextFilteredChild(current);
        if (firstIdentifier == null)
        {
          // A qualifier with nothing after it gets an empty error element in place of the dot,
          // which becomes the anchor for the identifier.
          last = current = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)ModificationUtil.AddChildAfter(this, current, TreeElementFactory.CreateErrorElement(String.Empty));
        }
        else if (firstIdentifier.type == TokenType.DOT)
        {
          // The dot is kept only when a new identifier will follow it; removing the identifier
          // also deletes the dot, so no trailing dot is left. The anchor stays on the qualifier,
          // so the identifier that followed the dot comes next and goes below.
          if (param != null)
          {
            current = firstIdentifier;
          }
          else
          {
            ModificationUtil.DeleteChild(firstIdentifier);
          }
        }
        else if (current != null)
        {
          // A qualifier followed by something other than a dot stops the walk, since the
          // identifier's place cannot be found.
          return (IVBIdentifierNode)last;
        }
        firstIdentifier = GetNextFilteredChild(current);
        if (firstIdentifier == null)
        {
          if (param == null)
          {
            return null;
          }
          last = current = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)ModificationUtil.AddChildAfter(this, current, (TreeElement)param);
        }
        else if (firstIdentifier.type == ElementType.V_B_IDENTIFIER)
        {
          if (param != null)
          {
            last = current = (TreeElement)ModificationUtil.ReplaceChild(firstIdentifier, (TreeElement)param);
          }
          else
          {
            ModificationUtil.DeleteChild(firstIdentifier);
          }
        }
        else
        {
          // Any other child here has param inserted before it; that child becomes the anchor so
          // the type argument check below looks past it.
          if (param == null)
          {
            return null;
          }
          last = (TreeElement)ModificationUtil.AddChildBefore(firstIdentifier, (TreeElement)param);
          current = firstIdentifier;
        }
        firstIdentifier = GetNextFilteredChild(current);
        // After a removed identifier the anchor is still the qualifier, so a type argument list
        // left behind is deleted too; with a new identifier the list is only passed.
        if ((firstIdentifier != null) && (firstIdentifier.type == ElementType.TYPE_ARGUMENT_LIST))
        {
          firstIdentifier = GetNextFilteredChild(current);
          if (firstIdentifier == null)
          {
            last = current = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)ModificationUtil.AddChildAfter(this, current, TreeElementFactory.CreateErrorElement(String.Empty));
          }
          else if (firstIdentifier.type == ElementType.TYPE_ARGUMENT_LIST)
          {
            if (param != null)
            {
              current = firstIdentifier;
            }
            else
            {
              // The anchor moves to the list's next sibling before the list is deleted, so it
              // never points at a removed node.
              current = GetNextFilteredChild(firstIdentifier);
              ModificationUtil.DeleteChild(firstIdentifier);
            }
          }
          else
          {
            return (IVBIdentifierNode)last;
          }
        }
        return (IVBIdentifierNode)last;
      }
    }

    /// <summary>
    /// Same ordered walk as SetNameIdentifier, ending at the type argument list; an empty name or
    /// an unexpected child stops it, returning null without changes.
    /// </summary>
    public virtual ITypeArgumentListNode SetTypeArgumentList(ITypeArgumentListNode param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement current = null;
        TreeElement firstIdentifier = GetNextFilteredChild(current);
        TreeElement last = null;
        // As in SetNameIdentifier, an unqualified name leaves the anchor null and goes on at its
        // identifier.
        firstIdentifier = GetNextFilteredChild(current);
        if (firstIdentifier == null)
        {
          return (ITypeArgumentListNode)last;
        }
        else if (firstIdentifier.type == ElementType.REFERENCE_NAME)
        {
          current = firstIdentifier;
        }
        else if (firstIdentifier.type != ElementType.V_B_IDENTIFIER)
        {
          return (ITypeArgumentListNode)last;
        }
        // Unlike SetNameIdentifier, the dot is always kept and becomes the anchor; a qualifier
        // with nothing after it gets an empty error element in the dot's place.
        firstIdentifier = GetNextFilteredChild(current);
        if (firstIdentifier == null)
        {
          last = current = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)ModificationUtil.AddChildAfter(this, current, TreeElementFactory.CreateErrorElement(String.Empty));
        }
        else if (firstIdentifier.type == TokenType.DOT)
        {
          current = firstIdentifier;
        }
        else if (current != null)
        {
          return (ITypeArgumentListNode)last;
        }
        firstIdentifier = GetNextFilteredChild(current);
        if (firstIdentifier == null)
        {
          // A missing identifier is filled by an empty error element, which becomes the anchor so
          // the list lands after it.
          last = current = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)ModificationUtil.AddChildAfter(this, current, TreeElementFactory.CreateErrorElement(String.Empty));
        }
        else if (firstIdentifier.type == ElementType.V_B_IDENTIFIER)
        {
          // The dot and identifier met along the way stay; a null param removes only the type
          // argument list.
          current = firstIdentifier;
        }
        else
        {
          return (ITypeArgumentListNode)last;
        }
        // For X(Of T) with a new list U, the anchor sits on X, T is replaced by U and U is
        // returned; with null, T is deleted and null is returned.
        firstIdentifier = GetNextFilteredChild(current);
        if (firstIdentifier == null)
        {
          if (param == null)
          {
            return null;
          }
          last = current = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)ModificationUtil.AddChildAfter(this, current, (TreeElement)param);
        }
        else if (firstIdentifier.type == ElementType.TYPE_ARGUMENT_LIST)
        {
          if (param != null)
          {
            last = current = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)ModificationUtil.ReplaceChild(firstIdentifier, (TreeElement)param);
          }
          else
          {
            current = GetNextFilteredChild(firstIdentifier);
            ModificationUtil.DeleteChild(firstIdentifier);
          }
        }
        else
        {
          // Any other child after the identifier keeps its place: param goes in before it, or
          // nothing changes when param is null.
          if (param == null)
          {
            return null;
          }
          last = (TreeElement)ModificationUtil.AddChildBefore(firstIdentifier, (TreeElement)param);
          current = firstIdentifier;
        }
        return (ITypeArgumentListNode)last;
      }
    }

    /// <summary>
    /// Returns a fixed label whatever the children; SimpleReferenceName overrides it to show the
    /// identifier.
    /// </summary>
    public override string ToString()
    {
      return "IReferenceName";
    }
  }
}
