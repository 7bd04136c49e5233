/*
 * Models one attribute section node in the syntax tree and lets callers read and rewrite its
 * parts. GetChildRole gives each child a role from its node type alone, and the getters look
 * children up by those roles. The two setters instead walk the filtered children in grammar order
 * from the first '[' and edit the tree under a write lock held for the call. They return null
 * without change when the children break that order. Adding or removing a single attribute throws
 * NotImplementedException.
 */
using System;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// One bracketed section in the form '[', an optional target name and ':', an attribute list,
  /// then ']'.
  /// </summary>
  internal class AttributeSectionStub : CompositeElement, IAttributeSectionNode, ITreeNode, IAttributeSection, IElement
  {
    /// <summary>
    /// Each of these constants equals the ChildRole member of the same name, so a lookup through
    /// either gives the same child.
    /// </summary>
    public const ChildRole CSHARP_LBRACKET = ChildRole.CSHARP_LBRACKET;

    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;

    public const ChildRole CSHARP_COLON = ChildRole.CSHARP_COLON;

    public const ChildRole CSHARP_RBRACKET = ChildRole.CSHARP_RBRACKET;

    /// <summary>
    /// Type 173 is the type that AttributeSectionListStub.GetChildRole maps to its section role, so
    /// nodes built here are what that list reports in Sections.
    /// </summary>
    internal AttributeSectionStub() : base(173)
    {
    }

    /// <summary>
    /// The class implements both the element view and the tree-node view, so each visitor kind is
    /// sent to its own visit method.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitAttributeSection(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitAttributeSectionNode(this);
    }

    /// <summary>
    /// Roles depend on node type only, not on position: a name token placed after ']' would still
    /// get CSHARP_NAME. Only the setters below check the order of the children.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch(child.type)
      {
        case 94 : 
          return ChildRole.CSHARP_RBRACKET;
        case 5 : 
          return ChildRole.CSHARP_NAME;
        case 93 : 
          return ChildRole.CSHARP_LBRACKET;
        case 104 : 
          return ChildRole.CSHARP_COLON;
        case 172 : 
          return ATTRIBUTE_LIST;
      }
      return ChildRole.NONE;
    }

    public IAttributeListNode AttributeList
    {
      get
      {
        return ((IAttributeListNode)FindChildByRole(ATTRIBUTE_LIST));
      }
    }

    /// <summary>
    /// AttributeSectionListStub.Attributes reads this same role through
    /// AttributeSectionStub.ATTRIBUTE_LIST, so changing the value changes what that getter
    /// collects.
    /// </summary>
    public const ChildRole ATTRIBUTE_LIST = (ChildRole)38;

    public ITokenNode Colon
    {
      get
      {
        return ((ITokenNode)FindChildByRole(ChildRole.CSHARP_COLON));
      }
    }

    public ITokenNode LBracket
    {
      get
      {
        return ((ITokenNode)FindChildByRole(ChildRole.CSHARP_LBRACKET));
      }
    }

    public ITokenNode RBracket
    {
      get
      {
        return ((ITokenNode)FindChildByRole(ChildRole.CSHARP_RBRACKET));
      }
    }

    /// <summary>
    /// The target is the type-5 name token that GetChildRole maps to CSHARP_NAME, looked up by role
    /// rather than by its place between '[' and ':'.
    /// </summary>
    public IIdentifierNode Target
    {
      get
      {
        return ((IIdentifierNode)FindChildByRole(ChildRole.CSHARP_NAME));
      }
    }

    /// <summary>
    /// An empty array when the section has no attribute list, and never null.
    /// </summary>
    public IAttribute[] Attributes
    {
      get
      {
        CompositeElement _this = this;
        IAttribute[] attributes = EmptyArrays.EMPTY_IAttribute;
        CompositeElement attributeList = (CompositeElement)(_this.FindChildByRole(ATTRIBUTE_LIST));
        if(attributeList != null)
        {
          // The empty default is replaced only when a list child exists; the result holds the
          // list's children with the AttributeListStub.ATTRIBUTE role.
          attributes = (IAttribute[])attributeList.FindChildrenByRole(AttributeListStub.ATTRIBUTE, (Array)attributes);
        }
        return (attributes);
      }
    }

    /// <summary>
    /// Requires '[' as the first child, otherwise returns null without change. After ':', or
    /// after '[' when there is no target, the list is replaced, deleted (returning null)
    /// or inserted.
    /// </summary>
    public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
    {
      // The lock is created from IsPhysical() and released when the using block ends, on every
      // early return as well.
      using(JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        // anchor tracks the last matched child, and last holds the result, which stays null on
        // every path that neither adds nor replaces.
        TreeElement anchor = null;
        TreeElement last = null;
        TreeElement firstChild;
        TreeElement child;
        if((firstChild = GetNextFilteredChild(anchor)) == null)
          return ((IAttributeListNode)last);
        if(firstChild.type == 93)
          anchor = firstChild;
        else
          return ((IAttributeListNode)last);
        // A section holding only '[' returns null here.
        firstChild = GetNextFilteredChild(anchor);
        if(firstChild == null)
          return ((IAttributeListNode)last);
        // Target path: the lookup from '[' is repeated, so child is the same name token, and ':'
        // must follow it. Example: with '[' name ':' list ']' and a non-null param, the list is
        // replaced and the new node returned.
        if(firstChild.type == 5)
        {
          if((child = GetNextFilteredChild(anchor)) == null)
            return ((IAttributeListNode)last);
          if(child.type == 5)
            anchor = child;
          else
            return ((IAttributeListNode)last);
          if((child = GetNextFilteredChild(anchor)) == null)
            return ((IAttributeListNode)last);
          if(child.type == 104)
            anchor = child;
          else
            return ((IAttributeListNode)last);
          // When nothing follows ':', param is appended after the colon as the last child.
          if((child = GetNextFilteredChild(anchor)) == null)
          {
            last = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
            return ((IAttributeListNode)last);
          }
          if(child.type == 172)
          {
            if(param != null)
            {
              last = anchor = (TreeElement)ModifyUtil.ReplaceChild(child, param);
              return ((IAttributeListNode)last);
            }
            anchor = GetNextFilteredChild(child);
            ModifyUtil.DeleteChild(child);
            return ((IAttributeListNode)last);
          }
          // Any other child after ':' gets param inserted before it, so '[' name ':' ']' becomes
          // '[' name ':' list ']'.
          last = (TreeElement)ModifyUtil.AddChildBefore(child, param);
          anchor = child;
          return ((IAttributeListNode)last);
        }
        // Without a target the list after '[' is replaced, deleted or inserted.
        if(firstChild.type == 172)
        {
          if(param != null)
          {
            last = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
            return ((IAttributeListNode)last);
          }
          ModifyUtil.DeleteChild(firstChild);
          return ((IAttributeListNode)last);
        }
        // With neither a target nor a list after '[', a null param leaves the tree as it is;
        // otherwise the list goes before that child, for example before ']'.
        if(param == null)
          return null;
        last = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
        return ((IAttributeListNode)last);
      }
    }

    /// <summary>
    /// After '[', a non-null param replaces the name child, or is inserted with ':' when there is
    /// none; a null param deletes the name and its ':' and returns null.
    /// </summary>
    public virtual IIdentifierNode SetTarget(IIdentifierNode param)
    {
      using(JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        TreeElement firstChild;
        TreeElement child;
        if((firstChild = GetNextFilteredChild(anchor)) == null)
          return ((IIdentifierNode)last);
        if(firstChild.type == 93)
          anchor = firstChild;
        else
          return ((IIdentifierNode)last);
        firstChild = GetNextFilteredChild(anchor);
        if(firstChild == null)
          return ((IIdentifierNode)last);
        if(firstChild.type == 5)
        {
          // Unreachable once a type-5 child was found, since the same lookup is repeated from the
          // same anchor.
          if((child = GetNextFilteredChild(anchor)) == null)
          {
            last = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
            return ((IIdentifierNode)last);
          }
          if(child.type == 5)
          {
            if(param != null)
            {
              last = anchor = (TreeElement)ModifyUtil.ReplaceChild(child, param);
              return ((IIdentifierNode)last);
            }
            // The child after the name is fetched before the name is deleted, because the sibling
            // lookup starts from the name node. A following ':' is then removed too, so '[' name
            // ':' list becomes '[' list.
            anchor = GetNextFilteredChild(child);
            ModifyUtil.DeleteChild(child);
            if(anchor != null && anchor.type == 104)
              ModifyUtil.DeleteChild(anchor);
            return ((IIdentifierNode)last);
          }
          last = (TreeElement)ModifyUtil.AddChildBefore(child, param);
          anchor = child;
          return ((IIdentifierNode)last);
        }
        // A section without a target gains one before its attribute list, with ':' after it.
        if(firstChild.type != 172)
          return null;
        if(param != null)
        {
          // Both inserts go before the list, so the colon, added second, lands after the new name.
          last = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
          // The colon is a new leaf of type 104, the type GetChildRole maps to CSHARP_COLON, so
          // Colon finds it afterwards.
          ModifyUtil.AddChildBefore(firstChild, TreeElementFactory.CreateLeafElement((short) 104));
        }
        return ((IIdentifierNode)last);
      }
    }

    /// <summary>
    /// Single attribute insert and remove always throw NotImplementedException; in this class the
    /// attributes change only by replacing or deleting the whole list through SetAttributeList.
    /// </summary>
    public virtual IAttribute AddAttributeBefore(IAttribute param, IAttribute anchor)
    {
      throw new NotImplementedException("AddAttributeBefore");
    }

    public virtual IAttribute AddAttributeAfter(IAttribute param, IAttribute anchor)
    {
      throw new NotImplementedException("AddAttributeAfter");
    }

    public virtual void RemoveAttribute(IAttribute param)
    {
      throw new NotImplementedException("RemoveAttribute");
    }

    public override string ToString()
    {
      return "IAttributeSection";
    }
  }
}
