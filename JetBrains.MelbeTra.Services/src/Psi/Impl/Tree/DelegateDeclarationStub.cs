/*
 * Models a delegate declaration node as an ordered list of children. The order is an optional
 * attribute section list, an optional modifiers list, the delegate keyword, a type usage, an
 * identifier, an opening brace token, a formal parameter list, a closing brace token and a
 * semicolon. GetChildRole turns each child's type into a role. The getters fetch a child by role,
 * and the attribute, modifier and parameter getters go on to collect that child's own children
 * into arrays. Each setter takes a write lock and walks the children in declaration order to reach
 * its slot. If a required child is missing or out of place, the setter returns null without
 * changing anything. Otherwise it replaces, deletes or inserts at the slot.
 */
using JetBrains.MelbeTra.Lexing;
using NodeType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.Util;

  internal abstract class DelegateDeclarationStub : TypeElementDeclarationBase
  {
    public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
    /// <summary>
    /// Numeric roles that have no named ChildRole member. MODIFIERS, KEYWORD and PARAMS are the
    /// ones GetChildRole and the getters look up.
    /// </summary>
    public const ChildRole MODIFIERS = (ChildRole) 36;
    public const ChildRole KEYWORD = (ChildRole) 37;
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    public const ChildRole PARAMS = (ChildRole) 41;
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
    
    /// <summary>
    /// Tags the node with the DELEGATE_DECLARATION element type.
    /// </summary>
    public DelegateDeclarationStub() : base((short) NodeType.DELEGATE_DECLARATION) {}

    /// <summary>
    /// Adding and removing single parameter declarations is left to subclasses; this class only
    /// swaps the whole formal parameter list.
    /// </summary>
    public abstract IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
    public abstract IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);
    public abstract void RemoveParameterDeclaration(IParameterDeclaration param);

    /// <summary>
    /// LBRACE and RBRACE tokens get the CSHARP_LPAR and CSHARP_RPAR roles, which are the roles that
    /// LPar and RPar read. Any unlisted type gets NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
         case ((short) NodeType.ATTRIBUTE_SECTION_LIST):
           return CSHARP_ATTRIBUTES;
         case ((short) NodeType.MODIFIERS_LIST):
           return MODIFIERS;
         case ((short) ElementType.FORMAL_PARAMETER_LIST):
           return PARAMS;
         case ((short) CSharpTokenType.DELEGATE_KEYWORD):
           return KEYWORD;
         case ((short) CSharpTokenType.LBRACE):
           return CSHARP_LPAR;
         case ((short) CSharpTokenType.RBRACE):
           return CSHARP_RPAR;
         case ((short) CSharpTokenType.SEMICOLON):
           return CSHARP_SEMICOLON;
         case ((short) NodeType.TYPE_USAGE):
           return CSHARP_TYPE;
         case ((short) CSharpTokenType.IDENTIFIER):
           return CSHARP_NAME;
      }
      return ChildRole.NONE;
    }

    #region Internal API

    public IAttributeSectionListNode AttributesInternal {
      get {
        object ret = FindChildByRole(CSHARP_ATTRIBUTES);
        if (ret == null) return null;
        return (IAttributeSectionListNode) ret;
      }
    }

    /// <summary>
    /// Returns the child with the KEYWORD role, which GetChildRole gives to the delegate keyword
    /// token, or null when there is none.
    /// </summary>
    public ITokenNode EnumKeyword {
      get {
        object ret = FindChildByRole(KEYWORD);
        if (ret == null) return null;
        return (ITokenNode) ret;
      }
    }
    
    public ITokenNode LPar {
      get {
        object ret = FindChildByRole(CSHARP_LPAR);
        if (ret == null) return null;
        return (ITokenNode) ret;
      }
    }

    public IIdentifierNode NameInternal {
      get {
        object ret = FindChildByRole(CSHARP_NAME);
        if (ret == null) return null;
        return (IIdentifierNode) ret;
      }
    }

    public IFormalParameterListNode Params {
      get {
        object ret = FindChildByRole(PARAMS);
        if (ret == null) return null;
        return (IFormalParameterListNode) ret;
      }
    }

    public ITokenNode RPar {
      get {
        object ret = FindChildByRole(CSHARP_RPAR);
        if (ret == null) return null;
        return (ITokenNode) ret;
      }
    }

    public ITokenNode Semicolon {
      get {
        object ret = FindChildByRole(CSHARP_SEMICOLON);
        if (ret == null) return null;
        return (ITokenNode) ret;
      }
    }
    
    public ITypeUsageNode TypeUsage {
      get {
        object ret = FindChildByRole(CSHARP_TYPE);
        if (ret == null) return null;
        return (ITypeUsageNode) ret;
      }
    }
    #endregion

    #region IAttributesOwnerDeclaration Members

    /// <summary>
    /// Takes the attribute section list, then each of its role-35 sections, then each section's
    /// role-38 child, and gathers that child's role-35 children in document order. A section
    /// without a role-38 child is skipped.
    /// </summary>
    public IAttribute[] Attributes {
      get {
        CompositeElement This = this;
        System.Collections.ArrayList outdata = new System.Collections.ArrayList();
        CompositeElement list = (CompositeElement) This.FindChildByRole(CSHARP_ATTRIBUTES);
        if (list != null) {
          foreach (CompositeElement section in list.FindChildrenByRole((ChildRole) 35)) {
            CompositeElement attribListNode = (CompositeElement) section.FindChildByRole((ChildRole) 38);
            if (attribListNode != null) {
              foreach (TreeElement attrib in attribListNode.FindChildrenByRole((ChildRole) 35)) {
                outdata.Add(attrib);
              }
            }
          }
        }
        // Yields an empty array when there is no attribute section list; ArrayList.ToArray throws
        // InvalidCastException if a gathered node is not an IAttribute.
        return (IAttribute[]) outdata.ToArray(typeof(IAttribute));
      }
    }

    #endregion

    #region IModifiersOwnerDeclaration Members
    
    /// <summary>
    /// Passing `outdata` in lets FindChildrenByRole build an array of the right type. Without a
    /// modifiers list, the shared empty array is returned.
    /// </summary>
    public ITokenNode[] ModifiersInternal {
      get {
        CompositeElement This = this;
        ITokenNode[] outdata = EmptyArrays.EMPTY_ITokenNode;
        CompositeElement modifierlist = (CompositeElement) This.FindChildByRole(MODIFIERS);
        if (modifierlist != null)
          outdata = (ITokenNode[]) modifierlist.FindChildrenByRole((ChildRole) 35, outdata);
        return outdata;
      }
    }

    /// <summary>
    /// Casts the modifiers list child directly; null when the declaration has none.
    /// </summary>
    public IModifiersListNode ModifiersList {
      get {
        CompositeElement This = this;
        IModifiersListNode outdata = null;
        TreeElement modifierlist = This.FindChildByRole(MODIFIERS);
        if (modifierlist != null)
          outdata = (IModifiersListNode) modifierlist;
        return outdata;
      }
    }

    #endregion

    #region ITypeDeclaration Members
    /// <summary>
    /// Climbs at most two levels. The parent must be a NamespaceBodyStub holding this node in role
    /// 38, and that body's parent must be a NamespaceDeclarationStub holding it in CSHARP_BLOCK.
    /// Any mismatch gives null, for example a delegate whose parent is not a namespace body.
    /// </summary>
    public INamespaceDeclaration OwnerNamespaceDeclaration {
      get {
        CompositeElement This = this;
        if (This.parent is NamespaceBodyStub) {
          if (This.parent.GetChildRole(This) != (ChildRole) 38) return null; else This = This.parent;
        }
        else return null;
        if (This.parent is NamespaceDeclarationStub) {
          if (This.parent.GetChildRole(This) != ChildRole.CSHARP_BLOCK) return null; else This = This.parent;
        }
        else return null;
        return (INamespaceDeclaration) This;
      }
    }
    #endregion
    
    #region IParameterCollectionOwnerDeclaration Members

    /// <summary>
    /// Lists the CSHARP_PARAMETER children of the formal parameter list, or the shared empty array
    /// when that list is missing.
    /// </summary>
    public IParameterDeclaration[] ParameterDeclarations {
      get {
        CompositeElement This = this;
        IParameterDeclaration[] outdata = EmptyArrays.EMPTY_IParameterDeclaration;
        CompositeElement list = (CompositeElement) This.FindChildByRole(PARAMS);
        if (list != null)
          outdata = (IParameterDeclaration[]) list.FindChildrenByRole(ChildRole.CSHARP_PARAMETER, outdata);
        return outdata;
      }
    }
    #endregion
    
    #region IDelegateDeclaration Members
    
    /// <summary>
    /// The modifiers slot comes right after the optional attribute list, so only that list is
    /// skipped before the edit.
    /// </summary>
    public virtual IModifiersListNode SetModifiersList(IModifiersListNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement firstChild = null;
        TreeElement oldChild = null, newChild = null;
        oldChild = GetNextFilteredChild(firstChild);
        // When the first child is an attribute section list, `firstChild` moves onto it so that
        // the next lookup lands just past it.
        if (oldChild != null && oldChild.type == ((short) NodeType.ATTRIBUTE_SECTION_LIST)) {
          oldChild = GetNextFilteredChild(firstChild);
          if (oldChild == null) return null;
          if (oldChild.type == ((short) NodeType.ATTRIBUTE_SECTION_LIST)) firstChild = oldChild;
          else return null;
        }
        // With nothing after the anchor, param is appended after `firstChild`, which is null when
        // there are no attributes.
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild == null)
          newChild = firstChild = (TreeElement) ModifyUtil.AddChildAfter(this, firstChild, param);
        else if (oldChild.type == ((short) NodeType.MODIFIERS_LIST)) {
          // A null param removes the existing modifiers list, and the method then returns null.
          if (param != null) newChild = firstChild = (TreeElement) ModifyUtil.ReplaceChild(oldChild, param);
          else {
            firstChild = GetNextFilteredChild(oldChild);
            ModifyUtil.DeleteChild(oldChild);
          }
        } else {
          // A child other than a modifiers list sits in the slot, so param is placed before it to
          // keep the declaration order.
          newChild = (TreeElement) ModifyUtil.AddChildBefore(oldChild, param);
          firstChild = oldChild;
        }
        return (IModifiersListNode) newChild;
      }
    }
    
    /// <summary>
    /// Skips the optional attribute and modifiers lists, then requires the delegate keyword, type
    /// usage, identifier and LBRACE in that order. If any of them is missing or of another type,
    /// the method returns null without editing.
    /// </summary>
    public virtual IFormalParameterListNode SetParams(IFormalParameterListNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement firstChild = null;
        TreeElement oldChild = null, newChild = null;
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild != null && oldChild.type == ((short) NodeType.ATTRIBUTE_SECTION_LIST)) {
          oldChild = GetNextFilteredChild(firstChild);
          if (oldChild == null) return null;
          if (oldChild.type == ((short) NodeType.ATTRIBUTE_SECTION_LIST)) firstChild = oldChild;
          else return null;
        }
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild != null && oldChild.type == ((short) NodeType.MODIFIERS_LIST)) {
          oldChild = GetNextFilteredChild(firstChild);
          if (oldChild == null) return null;
          if (oldChild.type == ((short) NodeType.MODIFIERS_LIST)) firstChild = oldChild;
          else return null;
        }
        // From here on each child is mandatory. A gap or a different type stops the walk and
        // returns null.
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild == null) return null;
        if (oldChild.type == ((short) CSharpTokenType.DELEGATE_KEYWORD)) firstChild = oldChild;
        else return null;
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild == null) return null;
        if (oldChild.type == ((short) NodeType.TYPE_USAGE)) firstChild = oldChild;
        else return null;
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild == null) return null;
        if (oldChild.type == ((short) CSharpTokenType.IDENTIFIER)) firstChild = oldChild;
        else return null;
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild == null) return null;
        if (oldChild.type == ((short) CSharpTokenType.LBRACE)) firstChild = oldChild;
        else return null;
        // Example: with the children keyword, type usage, identifier, LBRACE, RBRACE and
        // semicolon, the child found here is RBRACE. Since it is not a formal parameter list,
        // param is inserted before it.
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild == null)
          newChild = firstChild = (TreeElement) ModifyUtil.AddChildAfter(this, firstChild, param);
        else if (oldChild.type == ((short) ElementType.FORMAL_PARAMETER_LIST)) {
          if (param != null) newChild = firstChild = (TreeElement) ModifyUtil.ReplaceChild(oldChild, param);
          else {
            firstChild = GetNextFilteredChild(oldChild);
            ModifyUtil.DeleteChild(oldChild);
          }
        } else {
          newChild = (TreeElement) ModifyUtil.AddChildBefore(oldChild, param);
          firstChild = oldChild;
        }
        return (IFormalParameterListNode) newChild;
      }
    }
    
    /// <summary>
    /// Walks the same prefix as SetParams but stops after the delegate keyword, because the type
    /// usage comes right after it.
    /// </summary>
    public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement firstChild = null;
        TreeElement oldChild = null, newChild = null;
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild != null && oldChild.type == ((short) NodeType.ATTRIBUTE_SECTION_LIST)) {
          oldChild = GetNextFilteredChild(firstChild);
          if (oldChild == null) return null;
          if (oldChild.type == ((short) NodeType.ATTRIBUTE_SECTION_LIST)) firstChild = oldChild;
          else return null;
        }
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild != null && oldChild.type == ((short) NodeType.MODIFIERS_LIST)) {
          oldChild = GetNextFilteredChild(firstChild);
          if (oldChild == null) return null;
          if (oldChild.type == ((short) NodeType.MODIFIERS_LIST)) firstChild = oldChild;
          else return null;
        }
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild == null) return null;
        if (oldChild.type == ((short) CSharpTokenType.DELEGATE_KEYWORD)) firstChild = oldChild;
        else return null;
        // If the keyword is the last child, param is appended. A type usage in the slot is
        // replaced, or deleted when param is null. Any other child gets param inserted before it.
        oldChild = GetNextFilteredChild(firstChild);
        if (oldChild == null)
          newChild = firstChild = (TreeElement) ModifyUtil.AddChildAfter(this, firstChild, param);
        else if (oldChild.type == ((short) NodeType.TYPE_USAGE)) {
          if (param != null) newChild = firstChild = (TreeElement) ModifyUtil.ReplaceChild(oldChild, param);
          else {
            firstChild = GetNextFilteredChild(oldChild);
            ModifyUtil.DeleteChild(oldChild);
          }
        } else {
          newChild = (TreeElement) ModifyUtil.AddChildBefore(oldChild, param);
          firstChild = oldChild;
        }
        return (ITypeUsageNode) newChild;
      }
    }
    
    #endregion

    /// <summary>
    /// A fixed label that names the interface, with no declaration content in it.
    /// </summary>
    public override string ToString()
    {
      return "IDelegateDeclaration";
    }
  }
}
