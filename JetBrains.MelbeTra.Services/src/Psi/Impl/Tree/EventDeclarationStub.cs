/*
 * Abstract base for the tree node of one event declarator, such as the X in `event EventHandler X
 * = h;`, whose GetChildRole maps each child's node type to a role so the getters can find children
 * by role instead of by position. The name, an optional interface qualification, '=' with its
 * initializer, and braces with accessors are children of this node. Attributes, modifiers and the
 * delegate type are read from the enclosing MultipleEventDeclarationStub, and only when this node
 * is that parent's DECLARATOR child. SetInitial and SetInterfaceQualification edit the children
 * inside a WriteLockCookie scope by walking them in declaration order. CSharpElementType is an
 * alias of ElementType, so both spellings name the same constants.
 */
using CSharpElementType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using System;
  using System.Collections;

  using JetBrains.MelbeTra.Shell;

  // roles
  internal abstract class EventDeclarationStub: 
    TypeMemberDeclarationBase
  {
    /// <summary>
    /// Each constant equals the ChildRole of the same name, so EventDeclarationStub.CSHARP_NAME and
    /// ChildRole.CSHARP_NAME are interchangeable.
    /// </summary>
    public const ChildRole CSHARP_QUALIFIER = ChildRole.CSHARP_QUALIFIER;
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
    public const ChildRole EQ = ChildRole.EQ;
    public const ChildRole CSHARP_INITIALIZER = ChildRole.CSHARP_INITIALIZER;
    public const ChildRole CSHARP_LBRACE = ChildRole.CSHARP_LBRACE;
    public const ChildRole ACCESSOR_DECL = ChildRole.ACCESSOR_DECL;
    public const ChildRole CSHARP_RBRACE = ChildRole.CSHARP_RBRACE;

    /// <summary>
    /// Every instance carries the EVENT_DECLARATION node type.
    /// </summary>
    public EventDeclarationStub()
      : base(CSharpElementType.EVENT_DECLARATION)
    {
    }

    /// <summary>
    /// Classification uses only the child's node type; any type not listed gets NONE, so no role
    /// lookup below can return it.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        default:
          return ChildRole.NONE;
        // Three node types share the initializer role, so Initial returns whichever
        // of them is present.
        case ElementType.UNSAFE_CODE_STACK_ALLOC_INITIALIZER:
          return ChildRole.CSHARP_INITIALIZER;
        case CSharpElementType.EXPRESSION_INITIALIZER:
          return ChildRole.CSHARP_INITIALIZER;
        case ElementType.ARRAY_INITIALIZER:
          return ChildRole.CSHARP_INITIALIZER;
        case ElementType.OWNER_QUALIFICATION:
          return ChildRole.CSHARP_QUALIFIER;
        case CSharpTokenType.IDENTIFIER:
          return ChildRole.CSHARP_NAME;
        case CSharpTokenType.LBRACE:
          return ChildRole.CSHARP_LBRACE;
        case CSharpTokenType.RBRACE:
          return ChildRole.CSHARP_RBRACE;
        case CSharpTokenType.EQ:
          return ChildRole.EQ;
        case CSharpElementType.ACCESSOR_DECLARATION:
          return ChildRole.ACCESSOR_DECL;
      }
    }

    /// <summary>
    /// Gathers every ACCESSOR_DECLARATION child in order, so an event with add and remove bodies
    /// yields two entries.
    /// </summary>
    public IAccessorDeclaration[] AccessorDeclarations
    {
      get
      {
        return (IAccessorDeclaration[]) this.FindChildrenByRole(ChildRole.ACCESSOR_DECL, EmptyArrays.EMPTY_IAccessorDeclaration);
      }
    }

    public ITokenNode EquivalenceSign
    {
      get
      {
        return (ITokenNode) this.FindChildByRole(ChildRole.EQ);
      }
    }

    public IVariableInitializer Initial
    {
      get
      {
        return (IVariableInitializer) this.FindChildByRole(ChildRole.CSHARP_INITIALIZER);
      }
    }

    public IOwnerQualificationNode InterfaceQualification
    {
      get
      {
        return (IOwnerQualificationNode) this.FindChildByRole(ChildRole.CSHARP_QUALIFIER);
      }
    }

    public ITokenNode LBrace
    {
      get
      {
        return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_LBRACE);
      }
    }

    public IIdentifierNode NameInternal
    {
      get
      {
        return (IIdentifierNode) this.FindChildByRole(ChildRole.CSHARP_NAME);
      }
    }

    public ITokenNode RBrace
    {
      get
      {
        return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_RBRACE);
      }
    }


    public IAttribute[] Attributes
    {
      get
      {
        // The block climbs one level, because attributes belong to the enclosing
        // MultipleEventDeclarationStub; a node without that parent, or not in its DECLARATOR role,
        // gets an empty array, and the getters down to MultipleDeclaration open with the same
        // climb.
        CompositeElement multi = this;
        {
          if (!(multi.parent is MultipleEventDeclarationStub))
            return new IAttribute[0];
          if (multi.parent.GetChildRole(multi) != MultipleEventDeclarationStub.DECLARATOR) return new IAttribute[0];
          multi = multi.parent;
        }

        ArrayList children = new ArrayList();
        CompositeElement attrs =  (CompositeElement) multi.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
        if (attrs != null)
        {
          // Flattens the sections: for each EXPR-role section of the attributes node, the
          // EXPR-role children of its attribute list are appended, so `[A, B] [C]` yields A, B, C;
          // a section without a list adds nothing.
          foreach(CompositeElement sect in attrs.FindChildrenByRole(ChildRole.EXPR))
          {
            CompositeElement list = (CompositeElement) sect.FindChildByRole(ChildRole.CSHARP_ATTRIBUTE_LIST);
            if (list != null)
            {
              foreach(TreeElement child in list.FindChildrenByRole(ChildRole.EXPR))
                children.Add(child);
            }
          }
        }

        // ToArray(typeof(IAttribute)) builds the typed array the cast needs, and it throws if a
        // collected child is not an IAttribute.
        return (IAttribute[]) children.ToArray(typeof(IAttribute));
      }
    }

    public IReferenceName DelegateName
    {
      get
      {
        CompositeElement multi = this;
        {
          if (!(multi.parent is MultipleEventDeclarationStub))
            return null;
          if (multi.parent.GetChildRole(multi) != MultipleEventDeclarationStub.DECLARATOR) return null;
          multi = multi.parent;
        }

        IReferenceName result = null;;
        // The delegate name is two levels down: the parent's CSHARP_TYPE child, then that node's
        // own CSHARP_TYPE child; if either is absent, null is returned.
        CompositeElement typeUsage =  (CompositeElement) multi.FindChildByRole(ChildRole.CSHARP_TYPE);
        if (typeUsage != null)
        {
          TreeElement owner = typeUsage.FindChildByRole(ChildRole.CSHARP_TYPE);
          if (owner != null)
          {
            result = (IReferenceName) owner;
          }
        }
        return result;
      }
    }

    public IDeclaredTypeUsageNode DelegateTypeUsage
    {
      get
      {
        CompositeElement multi = this;
        {
          if (!(multi.parent is MultipleEventDeclarationStub))
            return null;
          if (multi.parent.GetChildRole(multi) != MultipleEventDeclarationStub.DECLARATOR) return null;
          multi = multi.parent;
        }

        IDeclaredTypeUsageNode result = null;;
        // Unlike DelegateName, this returns the type usage node itself, one level above the name.
        TreeElement typeUsage = multi.FindChildByRole(ChildRole.CSHARP_TYPE);
        if (typeUsage != null)
        {
          result = (IDeclaredTypeUsageNode) typeUsage;
        }
        return result;
      }
    }

    public ITokenNode[] ModifiersInternal
    {
      get
      {
        CompositeElement multi = this;
        {
          if (!(multi.parent is MultipleEventDeclarationStub))
            return new ITokenNode[0];
          if (multi.parent.GetChildRole(multi) != MultipleEventDeclarationStub.DECLARATOR) return new ITokenNode[0];
          multi = multi.parent;
        }

        // Starts from the shared EMPTY_ITokenNode, which comes back unchanged when the parent has
        // no modifiers node; otherwise the modifier tokens are the EXPR-role children of that
        // node.
        ITokenNode[] result = EmptyArrays.EMPTY_ITokenNode;
        CompositeElement modifiersElem = (CompositeElement) multi.FindChildByRole(ChildRole.CSHARP_MODIFIERS);
        if (modifiersElem != null)
        {
          result = (ITokenNode[]) modifiersElem.FindChildrenByRole(ChildRole.EXPR, result);
        }
        return result;
      }
    }

    public IModifiersListNode ModifiersList
    {
      get
      {
        CompositeElement multi = this;
        {
          if (!(multi.parent is MultipleEventDeclarationStub))
            return null;
          if (multi.parent.GetChildRole(multi) != MultipleEventDeclarationStub.DECLARATOR) return null;
          multi = multi.parent;
        }

        IModifiersListNode result = null;;
        TreeElement modifiersElem = multi.FindChildByRole(ChildRole.CSHARP_MODIFIERS);
        if (modifiersElem != null)
        {
          result = (IModifiersListNode) modifiersElem;
        }
        return result;
      }
    }

    public IMultipleDeclarationNode MultipleDeclaration
    {
      get
      {
        CompositeElement multi = this;
        {
          if (!(multi.parent is MultipleEventDeclarationStub))
            return null;
          if (multi.parent.GetChildRole(multi) != MultipleEventDeclarationStub.DECLARATOR) return null;
          multi = multi.parent;
        }

        // After a successful climb the parent itself is the multiple declaration.
        return (IMultipleDeclarationNode) multi;
      }
    }

    /// <summary>
    /// Writes through the immediate parent's type child without the DECLARATOR check the getters
    /// make: if that child is a DeclaredTypeUsageStub, param becomes its qualification and
    /// SetQualification's result is returned; a missing parent or type child, or a type child of
    /// another kind, yields null.
    /// </summary>
    public virtual IReferenceName SetDelegateName(IReferenceName param)
    {
      CompositeElement anchor = parent;
      if (anchor == null) return null;
      anchor = (CompositeElement) anchor.FindChildByRole(ChildRole.CSHARP_TYPE);
      if (anchor == null) return null;

      DeclaredTypeUsageStub old = anchor as DeclaredTypeUsageStub;
      if (old != null) return (IReferenceName) old.SetQualification((IReferenceNameNode) param);

      return null;
    }

    public virtual IVariableInitializer SetInitial(IVariableInitializer param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // anchor is the last child the walk has passed and starts null; result is the node this
        // call created or placed. Each step accepts the expected child, creates a missing token,
        // or returns result when an unexpected child is in the way.
        TreeElement anchor = null;
        TreeElement result = null;
        TreeElement oldChild;

        // A leading interface qualification is passed over so the walk continues from it.
        if ((oldChild = GetNextFilteredChild(anchor)) != null && (oldChild.type == ElementType.OWNER_QUALIFICATION) )
        {
          oldChild = GetNextFilteredChild(anchor);
          if (oldChild == null)
            return (IVariableInitializer) result;
          else if (oldChild.type == ElementType.OWNER_QUALIFICATION)
            anchor = oldChild;
          else
            return (IVariableInitializer) result;
        }

        // The name must come next; without it nothing is changed and null is returned.
        if ((oldChild = GetNextFilteredChild(anchor)) == null)
          return (IVariableInitializer) result;
        else if (oldChild.type == CSharpTokenType.IDENTIFIER)
          anchor = oldChild;
        else
          return (IVariableInitializer) result;

        // A brace after the name marks the accessor form; every path of this branch returns, so
        // the '=' and initializer steps below run only when no brace follows the name.
        if ((oldChild = GetNextFilteredChild(anchor)) != null && oldChild.type != CSharpTokenType.EQ && oldChild.type == CSharpTokenType.LBRACE)
        {
          oldChild = GetNextFilteredChild(anchor);
          if (oldChild == null)
            result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateTreeElement(CSharpTokenType.LBRACE));
          else if (oldChild.type == CSharpTokenType.LBRACE)
          {
            if (param != null)
              anchor = oldChild;
            else
            {
              anchor = GetNextFilteredChild(oldChild);
              ModifyUtil.DeleteChild(oldChild);
            }
          }
          else
            return (IVariableInitializer) result;

          while (oldChild != null && oldChild.type == CSharpElementType.ACCESSOR_DECLARATION)
          {
            oldChild = GetNextFilteredChild(anchor);
            if (oldChild == null)
              result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateTreeElement(CSharpElementType.ACCESSOR_DECLARATION));
            else if (oldChild.type == CSharpElementType.ACCESSOR_DECLARATION)
            {
              if (param != null)
                anchor = oldChild;
              else
              {
                anchor = GetNextFilteredChild(oldChild);
                ModifyUtil.DeleteChild(oldChild);
              }
            }
            else
              return (IVariableInitializer) result;
          }

          oldChild = GetNextFilteredChild(anchor);
          if (oldChild == null)
            result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateTreeElement(CSharpTokenType.RBRACE));
          else if (oldChild.type == CSharpTokenType.RBRACE)
          {
            if (param != null)
              anchor = oldChild;
            else
            {
              anchor = GetNextFilteredChild(oldChild);
              ModifyUtil.DeleteChild(oldChild);
            }
          }
          else
            return (IVariableInitializer) result;

          return (IVariableInitializer) result;
        }

        // With param set, an existing '=' is kept, and a missing one is created after the name and
        // is result until the initializer is placed; with param null, an existing '=' is deleted.
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null)
        {
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateTreeElement(CSharpTokenType.EQ));
        }
        else if (oldChild.type == CSharpTokenType.EQ)
        {
          if (param != null)
            anchor = oldChild;
          else
          {
            anchor = GetNextFilteredChild(oldChild);
            ModifyUtil.DeleteChild(oldChild);
          }
        }
        else
          return (IVariableInitializer) result;

        // param is appended when nothing follows, replaces an existing node of any initializer
        // type, or is inserted before any other child. For `X` with param P, '=' is appended, then
        // P, and the placed P is returned; for `X = a`, a is replaced by P.
        if ((oldChild = GetNextFilteredChild(anchor)) == null)
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        else if (oldChild.type == CSharpElementType.ARRAY_INITIALIZER || oldChild.type == ElementType.ARRAY_INITIALIZER || oldChild.type == CSharpElementType.EXPRESSION_INITIALIZER || oldChild.type == ElementType.UNSAFE_CODE_STACK_ALLOC_INITIALIZER)
        {
          if (param != null)
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(oldChild, (ITreeNode) param);
          else
          {
            anchor = GetNextFilteredChild(oldChild);
            ModifyUtil.DeleteChild(oldChild);
          }
        }
        else
          result = (TreeElement) ModifyUtil.AddChildBefore(oldChild, (ITreeNode) param);
        return (IVariableInitializer) result;
      }
    }

    public virtual IOwnerQualificationNode SetInterfaceQualification(IOwnerQualificationNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement result = null;
        TreeElement oldChild;

        // Only the first child is examined: with no children param is appended, a leading
        // qualification is replaced by param (or deleted when param is null), and otherwise param
        // is inserted before the first child, ahead of the name. The placed node is returned, or
        // null after a deletion.
        if ((oldChild = GetNextFilteredChild(anchor)) == null)
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (oldChild.type == ElementType.OWNER_QUALIFICATION)
        {
          if (param != null)
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(oldChild, param);
          else
          {
            anchor = GetNextFilteredChild(oldChild);
            ModifyUtil.DeleteChild(oldChild);
          }
        }
        else
          result = (TreeElement) ModifyUtil.AddChildBefore(oldChild, param);
        return (IOwnerQualificationNode) result;
      }
    }

    public virtual IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor)
    {
      throw new NotImplementedException("AddAccessorDeclarationBefore");
    }

    public virtual IAttribute AddAttributeBefore(IAttribute param, IAttribute anchor)
    {
      throw new NotImplementedException("AddAttributeBefore");
    }

    public virtual IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor)
    {
      throw new NotImplementedException("AddAccessorDeclarationAfter");
    }

    public virtual IAttribute AddAttributeAfter(IAttribute param, IAttribute anchor)
    {
      throw new NotImplementedException("AddAttributeAfter");
    }

    public virtual void RemoveAccessorDeclaration(IAccessorDeclaration param)
    {
      throw new NotImplementedException("RemoveAccessorDeclaration");
    }

    public virtual void RemoveAttribute(IAttribute param)
    {
      throw new NotImplementedException("RemoveAttribute");
    }

    /// <summary>
    /// The fixed text names the interface, not the event, so it is the same for every event.
    /// </summary>
    public override string ToString()
    {
      return "IEventDeclaration";
    }
  }
}
