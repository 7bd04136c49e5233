/*
 * Gives a typed view of a method declaration node in the syntax tree. GetChildRole gives each
 * child a role based on its type code, and the read accessors look children up by those roles. The
 * Set methods each edit one slot in the child sequence. Each setter takes a write lock and walks
 * the filtered children from the start in a fixed order: attributes, modifiers, type, qualifier,
 * name, '(', parameter list, ')', then body or semicolon. It then replaces, deletes or inserts the
 * node for its slot. Adding or removing single parameters is left to concrete subclasses.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  using System.Collections;
  using JetBrains.MelbeTra.Shell;

  internal abstract class MethodDeclarationStub
              : TypeMemberDeclarationBase {
    #region ChildRole constants

    /// <summary>
    /// Most role constants alias members of the shared ChildRole enum, while MODIFIERS and PARAMS
    /// are given as raw role values; GetChildRole returns these same constants, so the accessors
    /// and GetChildRole must stay in agreement.
    /// </summary>
    public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
    public const ChildRole MODIFIERS = (ChildRole)36;
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    public const ChildRole CSHARP_QUALIFIER = ChildRole.CSHARP_QUALIFIER;
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    public const ChildRole PARAMS = (ChildRole)41;
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
    public const ChildRole CSHARP_BLOCK = ChildRole.CSHARP_BLOCK;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

    #endregion

    public MethodDeclarationStub()
      : base(235) {
      }

    /// <summary>
    /// These abstract members edit single parameters; the SetParams method below only swaps the
    /// whole parameter list node.
    /// </summary>
    public abstract IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
    public abstract IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);
    public abstract void RemoveParameterDeclaration(IParameterDeclaration param);

    /// <summary>
    /// Maps a child's type code to its role, for example type 236 to MODIFIERS, the same code
    /// ModifiersListStub passes to its base constructor, and type 219 to PARAMS; any unlisted type
    /// yields NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch(child.type) {
        case 90:
          return ChildRole.CSHARP_RPAR;
        case 174:
          return ChildRole.CSHARP_ATTRIBUTES;
        case 236:
          return MODIFIERS;
        case 89:
          return ChildRole.CSHARP_LPAR;
        case 219:
          return PARAMS;
        case 246:
          return ChildRole.CSHARP_QUALIFIER;
        case 95:
          return ChildRole.CSHARP_SEMICOLON;
        case 179:
          return ChildRole.CSHARP_BLOCK;
        case 5:
          return ChildRole.CSHARP_NAME;
        case 267:
          return ChildRole.CSHARP_TYPE;
      }
      return ChildRole.NONE;
    }

    /// <summary>
    /// Each typed accessor returns null when no child holds the role; the direct cast throws if the
    /// child found does not implement the expected interface.
    /// </summary>
    public IBlock Body {
      get {return (IBlock)FindChildByRole(ChildRole.CSHARP_BLOCK);}
    }

    public IOwnerQualificationNode InterfaceQualification {
      get {return (IOwnerQualificationNode)FindChildByRole(ChildRole.CSHARP_QUALIFIER);}
    }

    public ITokenNode LPar {
      get {return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR);}
    }

    public IIdentifierNode NameInternal {
      get {return (IIdentifierNode)FindChildByRole(ChildRole.CSHARP_NAME);}
    }

    public IFormalParameterListNode Params {
      get {return (IFormalParameterListNode)FindChildByRole(PARAMS);}
    }

    public ITokenNode RPar {
      get {return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR);}
    }

    public ITokenNode Semicolon {
      get {return (ITokenNode)FindChildByRole(ChildRole.CSHARP_SEMICOLON);}
    }

    public ITypeUsageNode TypeUsage {
      get {return (ITypeUsageNode)FindChildByRole(ChildRole.CSHARP_TYPE);}
    }

    /// <summary>
    /// Collects attributes through three levels: the attribute-list child, its role-35 sections,
    /// each section's role-38 child, and that child's role-35 children; a missing level is skipped.
    /// </summary>
    public IAttribute[] Attributes {
      get {
        CompositeElement this1 = this;
        ArrayList targetCollection = new ArrayList();
        {
          CompositeElement attributeSections = (CompositeElement)this1.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
          if(attributeSections != null) {
            foreach (CompositeElement attributeSection in attributeSections.FindChildrenByRole((ChildRole)35)) {
              CompositeElement at = (CompositeElement)attributeSection.FindChildByRole((ChildRole)38);
              if(at != null) {
                foreach (TreeElement data in at.FindChildrenByRole((ChildRole)35)) {
                  targetCollection.Add(data);
                }
              }
            }
          }
        }
        // With no attribute list the result is an empty array, not null; ArrayList.ToArray(Type)
        // throws if a collected element does not implement IAttribute.
        return (IAttribute[])targetCollection.ToArray(typeof(IAttribute));
      }
    }

    public ITokenNode[] ModifiersInternal {
      get {
        CompositeElement this1 = this;
        // The shared empty array is the default and is also passed to FindChildrenByRole, so a
        // declaration without a modifiers list yields that shared instance.
        ITokenNode[] targetCollection = EmptyArrays.EMPTY_ITokenNode;
        {
          CompositeElement modifiersList = (CompositeElement)this1.FindChildByRole(MODIFIERS);
          if(modifiersList != null) {
            targetCollection = (ITokenNode[])modifiersList.FindChildrenByRole(ModifiersListStub.MODIFIER, targetCollection);
          }
        }
        return targetCollection;
      }
    }

    public IModifiersListNode ModifiersList {
      get {
        CompositeElement this1 = this;
        IModifiersListNode __retval = null;
        {
          TreeElement modifiersList = this1.FindChildByRole(MODIFIERS);
          if(modifiersList != null) {
            // Null when no child has the MODIFIERS role, so callers must check before reading
            // modifiers.
            __retval = (IModifiersListNode)modifiersList;
          }
        }
        return __retval;
      }
    }

    /// <summary>
    /// Parameters are children with role CSHARP_PARAMETER of the parameter list. The result is the shared empty
    /// array when no list exists.
    /// </summary>
    public IParameterDeclaration[] ParameterDeclarations {
      get {
        CompositeElement this1 = this;
        IParameterDeclaration[] targetCollection = EmptyArrays.EMPTY_IParameterDeclaration;
        {
          CompositeElement parameters = (CompositeElement)this1.FindChildByRole(PARAMS);
          if(parameters != null) {
            targetCollection = (IParameterDeclaration[])parameters.FindChildrenByRole(ChildRole.CSHARP_PARAMETER, targetCollection);
          }
        }
        return targetCollection;
      }
    }


    /// <summary>
    /// Expects optional attributes (174) and modifiers (236), then required type (267), qualifier
    /// (246), name (5), '(' (89), parameter list (219) and ')' (90). If any required child is
    /// missing or out of order, it returns null and changes nothing. Otherwise the slot after ')'
    /// is filled. A body block (179) or semicolon (95) there is replaced by param, or deleted when
    /// param is null. For example, a declaration ending in ';' gets its semicolon replaced by the
    /// given block.
    /// </summary>
    public virtual IBlock SetBody(IBlock param) {
      // The lock is released in the finally block, so every path, including the early null returns
      // and any exception from the tree edits, disposes the cookie.
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement last = null;
        TreeElement newChild = GetNextFilteredChild(last);
        // Each optional child advances last only when its type matches; otherwise last keeps its
        // previous value and the next check re-reads the same child.
        if(newChild != null && newChild.type == 174)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild != null && newChild.type == 236)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 267)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 246)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 5)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 89)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 219)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 90)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        // Nothing follows ')', so param is appended right after it.
        if(newChild == null) {
          return (IBlock)ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)last, (ITreeNode)param);
        }
        if(newChild.type == 179 || newChild.type == 95) {
          if(param != null) {
            return (IBlock)ModifyUtil.ReplaceChild(newChild, (ITreeNode)param);
          }
          ModifyUtil.DeleteChild(newChild);
          return null;
        }
        // A child of some other type follows ')', so param is inserted before it instead of
        // replacing it.
        return (IBlock)ModifyUtil.AddChildBefore((ITreeNode)newChild, (ITreeNode)param);
      } finally {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Unlike SetBody, the qualifier is the slot being edited here, so only the type (267) is
    /// required before it. A following qualifier (246) is replaced or deleted, and any other
    /// following child gets param inserted before it.
    /// </summary>
    public virtual IOwnerQualificationNode SetInterfaceQualification(IOwnerQualificationNode param) {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement last = null;
        TreeElement newChild = GetNextFilteredChild(last);
        if(newChild != null && newChild.type == 174)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild != null && newChild.type == 236)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 267)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null) {
          return (IOwnerQualificationNode)ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)last, (ITreeNode)param);
        }
        if(newChild.type == 246) {
          if(param != null) {
            return (IOwnerQualificationNode)ModifyUtil.ReplaceChild(newChild, (ITreeNode)param);
          }
          ModifyUtil.DeleteChild(newChild);
          return null;
        }
        return (IOwnerQualificationNode)ModifyUtil.AddChildBefore((ITreeNode)newChild, (ITreeNode)param);
      } finally {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// The modifiers slot comes right after the optional attributes. For example, with attributes
    /// followed directly by the type, the next child is not 236, so param is inserted before the
    /// type node.
    /// </summary>
    public virtual IModifiersListNode SetModifiersList(IModifiersListNode param) {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement last = null;
        TreeElement newChild = GetNextFilteredChild(last);
        if(newChild != null && newChild.type == 174)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null) {
          return (IModifiersListNode)ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)last, (ITreeNode)param);
        }
        if(newChild.type == 236) {
          if(param != null) {
            return (IModifiersListNode)ModifyUtil.ReplaceChild(newChild, (ITreeNode)param);
          }
          ModifyUtil.DeleteChild(newChild);
          return null;
        }
        return (IModifiersListNode)ModifyUtil.AddChildBefore((ITreeNode)newChild, (ITreeNode)param);
      } finally {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Requires type, qualifier, name and '(' in order, returning null if any is missing; a
    /// parameter list (219) right after '(' is replaced or deleted, otherwise param is inserted
    /// there.
    /// </summary>
    public virtual IFormalParameterListNode SetParams(IFormalParameterListNode param) {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement last = null;
        TreeElement newChild = GetNextFilteredChild(last);
        if(newChild != null && newChild.type == 174)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild != null && newChild.type == 236)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 267)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 246)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 5)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null || newChild.type != 89)
          return null;
        last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null) {
          return (IFormalParameterListNode)ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)last, (ITreeNode)param);
        }
        if(newChild.type == 219) {
          if(param != null) {
            return (IFormalParameterListNode)ModifyUtil.ReplaceChild(newChild, (ITreeNode)param);
          }
          ModifyUtil.DeleteChild(newChild);
          return null;
        }
        return (IFormalParameterListNode)ModifyUtil.AddChildBefore((ITreeNode)newChild, (ITreeNode)param);
      } finally {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// The type slot follows the optional attributes and modifiers; an existing 267 child is
    /// replaced, or deleted when param is null.
    /// </summary>
    public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param) {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement last = null;
        TreeElement newChild = GetNextFilteredChild(last);
        if(newChild != null && newChild.type == 174)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild != null && newChild.type == 236)
          last = newChild;
        newChild = GetNextFilteredChild(last);
        if(newChild == null) {
          return (ITypeUsageNode)ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)last, (ITreeNode)param);
        }
        if(newChild.type == 267) {
          if(param != null) {
            return (ITypeUsageNode)ModifyUtil.ReplaceChild(newChild, (ITreeNode)param);
          }
          ModifyUtil.DeleteChild(newChild);
          return null;
        }
        return (ITypeUsageNode)ModifyUtil.AddChildBefore((ITreeNode)newChild, (ITreeNode)param);
      } finally {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Returns a fixed label rather than the declaration's source text.
    /// </summary>
    public override string ToString() {
      return "IMethodDeclaration";
    }
  }
}
