/*
 * Tree node for a property declaration. GetChildRole assigns a role per child type, and the
 * getters read children by role. Some getters reach into nested nodes to flatten attributes and
 * modifiers. The setters edit under a write lock and walk the children with an anchor in the order
 * optional attribute section list, optional modifiers list, type usage, owner qualification. They
 * stop with null when a required part is missing.
 */
using JetBrains.MelbeTra.Lexing;
using System.Collections;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Property declaration.
  /// </summary>
  internal abstract class PropertyDeclarationStub : TypeMemberDeclarationBase
  {
    /// <summary>
    /// MODIFIERS and ACCESSOR_DECL use local numbers, 36 and 41, while the other roles reuse named
    /// ChildRole values.
    /// </summary>
    public const ChildRole  CSHARP_ATTRIBUTES        = (ChildRole)ChildRole.CSHARP_ATTRIBUTES;
    public const ChildRole  MODIFIERS                = (ChildRole)36;
    public const ChildRole  CSHARP_TYPE              = (ChildRole)ChildRole.CSHARP_TYPE;
    public const ChildRole  CSHARP_QUALIFIER         = (ChildRole)ChildRole.CSHARP_QUALIFIER;
    public const ChildRole  CSHARP_NAME              = (ChildRole)ChildRole.CSHARP_NAME;
    public const ChildRole  CSHARP_LBRACE            = (ChildRole)ChildRole.CSHARP_LBRACE;
    public const ChildRole  ACCESSOR_DECL            = (ChildRole)41;
    public const ChildRole  CSHARP_RBRACE            = (ChildRole)ChildRole.CSHARP_RBRACE;
    public PropertyDeclarationStub () : base (ElementType.PROPERTY_DECLARATION)
    {
    }


    /// <summary>
    /// Any IDENTIFIER child is the name and every ACCESSOR_DECLARATION is an accessor; children of
    /// any other type get NONE.
    /// </summary>
    public override ChildRole GetChildRole (TreeElement child)
    {
      switch (child.type) {
      case (short)CSharpTokenType.IDENTIFIER:
        return CSHARP_NAME;
      case (short)CSharpTokenType.LBRACE:
        return CSHARP_LBRACE;
      case (short)ElementType.ACCESSOR_DECLARATION:
        return ACCESSOR_DECL;
      case (short)CSharpTokenType.RBRACE:
        return CSHARP_RBRACE;
      case (short)ElementType.MODIFIERS_LIST:
        return MODIFIERS;
      case (short)ElementType.ATTRIBUTE_SECTION_LIST:
        return CSHARP_ATTRIBUTES;
      case (short)ElementType.OWNER_QUALIFICATION:
        return CSHARP_QUALIFIER;
      case (short)ElementType.TYPE_USAGE:
        return CSHARP_TYPE;
      default:
        return ChildRole.NONE;
      }
    }


    /// <summary>
    /// Collects all children in the accessor role, for example both a get and a set accessor.
    /// </summary>
    public IAccessorDeclaration[] AccessorDeclarations {
      get { return (IAccessorDeclaration[])FindChildrenByRole (ACCESSOR_DECL, EmptyArrays.EMPTY_IAccessorDeclaration); }
    }


    public IAttributeSectionListNode AttributesInternal {
      get { return (IAttributeSectionListNode)FindChildByRole (CSHARP_ATTRIBUTES); }
    }


    public IOwnerQualificationNode InterfaceQualification {
      get { return (IOwnerQualificationNode)FindChildByRole (CSHARP_QUALIFIER); }
    }


    public ITokenNode LBrace {
      get { return (ITokenNode)FindChildByRole (CSHARP_LBRACE); }
    }


    public IIdentifierNode NameInternal {
      get { return (IIdentifierNode)FindChildByRole (CSHARP_NAME); }
    }


    public ITokenNode RBrace {
      get { return (ITokenNode)FindChildByRole (CSHARP_RBRACE); }
    }


    public ITypeUsageNode TypeUsage {
      get { return (ITypeUsageNode)FindChildByRole (CSHARP_TYPE); }
    }


    /// <summary>
    /// Flattens nested lists. The role 35 children of the attribute section list are sections, each
    /// section's role 38 child is an attribute list, and that list's role 35 children are the
    /// attributes. Those role numbers belong to the nested nodes' own classes. Example: [A, B] [C]
    /// yields A, B, C in one array. With no section list, the result is an empty array, not null.
    /// </summary>
    public IAttribute[] Attributes {
      get {
        CompositeElement thisCopy = this;
        ArrayList externResult = new ArrayList();
        CompositeElement attributeList = (CompositeElement)thisCopy.FindChildByRole (CSHARP_ATTRIBUTES);
        if (attributeList != null) {
          foreach (CompositeElement section in attributeList.FindChildrenByRole ((ChildRole)35)) {
            CompositeElement attributesList = (CompositeElement)section.FindChildByRole ((ChildRole)38);
            if (attributesList != null) {
              foreach (IAttribute attribute in attributesList.FindChildrenByRole ((ChildRole)35)) {
                externResult.Add (attribute);
              }
            }
          }
        }
        // ArrayList.ToArray with a type builds a real IAttribute[], so the cast succeeds.
        return (IAttribute[])externResult.ToArray (typeof(IAttribute));
      }
    }


    /// <summary>
    /// Starts from the shared empty token array, so a declaration without a modifiers list returns
    /// that array instead of null.
    /// </summary>
    public ITokenNode[] ModifiersInternal {
      get {
        CompositeElement parentCopy = this;
        ITokenNode[] externResult = EmptyArrays.EMPTY_ITokenNode;
        CompositeElement modifierList = (CompositeElement)parentCopy.FindChildByRole (MODIFIERS);
        if (modifierList != null) {
          externResult = (ITokenNode[])modifierList.FindChildrenByRole ((ChildRole)35, externResult);
        }
        return externResult;
      }
    }


    /// <summary>
    /// Returns the modifiers list node, or null when the declaration has none.
    /// </summary>
    public IModifiersListNode ModifiersList {
      get {
        CompositeElement parent = this;
        IModifiersListNode resultVar = null;
        TreeElement child = parent.FindChildByRole (MODIFIERS);
        if (child != null) {
          resultVar = (IModifiersListNode)child;
        }
        return resultVar;
      }
    }


    /// <summary>
    /// Looks two levels down: first the TYPE_USAGE child, then the child that the type usage node
    /// reports in its own CSHARP_TYPE role. Null when either level is missing.
    /// </summary>
    public IReferenceName ScalarTypeName {
      get {
        CompositeElement thisCopy = this;
        IReferenceName externResult = null;
        CompositeElement typeNode = (CompositeElement)thisCopy.FindChildByRole (CSHARP_TYPE);
        if (typeNode != null) {
          TreeElement childTypename = typeNode.FindChildByRole (CSHARP_TYPE);
          if (childTypename != null) {
            externResult = (IReferenceName)childTypename;
          }
        }
        return externResult;
      }
    }


    /// <summary>
    /// Moves the anchor past an optional attribute section list and an optional modifiers list. It
    /// then requires a type usage and returns null with no change when that is missing. The child
    /// after the type usage is the qualification slot. Example: for attributes, modifiers, int, P,
    /// the child after int is the identifier P, so param is inserted before P. An existing owner
    /// qualification there is replaced, or deleted when param is null.
    /// </summary>
    public virtual IOwnerQualificationNode SetInterfaceQualification (IOwnerQualificationNode param)
    {
      using (WriteLockCookie.Create (IsPhysical ()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        TreeElement firstChild = GetNextFilteredChild (anchor);
        // When the first child is an attribute section list, the anchor moves past it; otherwise
        // the anchor stays, and the next step reads the same first child.
        if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) {
          firstChild = GetNextFilteredChild (anchor);
          if (firstChild == null)
            return (IOwnerQualificationNode)last;
          if (firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
            anchor = firstChild;
          else
            return (IOwnerQualificationNode)last;
        }
        // The same skip applies to the modifiers list, read relative to the current anchor.
        firstChild = GetNextFilteredChild (anchor);
        if (firstChild != null && firstChild.type == ElementType.MODIFIERS_LIST) {
          firstChild = GetNextFilteredChild (anchor);
          if (firstChild == null)
            return (IOwnerQualificationNode)last;
          if (firstChild.type == ElementType.MODIFIERS_LIST)
            anchor = firstChild;
          else
            return (IOwnerQualificationNode)last;
        }
        firstChild = GetNextFilteredChild (anchor);
        if (firstChild == null)
          return (IOwnerQualificationNode)last;
        if (firstChild.type == ElementType.TYPE_USAGE)
          anchor = firstChild;
        else
          return (IOwnerQualificationNode)last;
        // No child after the type usage, so param is appended after it.
        firstChild = GetNextFilteredChild (anchor);
        if (firstChild == null)
          last = anchor = (TreeElement)ModifyUtil.AddChildAfter (this, anchor, param);
          // remove old, add new
        else if (firstChild.type == ElementType.OWNER_QUALIFICATION) {
          if (param != null)
            last = anchor = (TreeElement)ModifyUtil.ReplaceChild (firstChild, param);
          else {
            anchor = GetNextFilteredChild (firstChild);
            ModifyUtil.DeleteChild (firstChild);
          }
        } else {
          last = (TreeElement)ModifyUtil.AddChildBefore (firstChild, param);
          anchor = firstChild;
        }
        return (IOwnerQualificationNode)last;
      }
    }


    /// <summary>
    /// Skips an optional attribute section list and treats the next child as the modifiers slot. An
    /// existing modifiers list is replaced, or deleted when param is null. Any other child, such as
    /// the type usage, gets param inserted before it. With no further child, param is appended.
    /// </summary>
    public virtual IModifiersListNode SetModifiersList (IModifiersListNode param)
    {
      using (WriteLockCookie.Create (IsPhysical ()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        TreeElement firstChild = GetNextFilteredChild (anchor);
        if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) {
          firstChild = GetNextFilteredChild (anchor);
          if (firstChild == null)
            return (IModifiersListNode)last;
          if (firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
            anchor = firstChild;
          else
            return (IModifiersListNode)last;
        }
        firstChild = GetNextFilteredChild (anchor);
        if (firstChild == null)
          last = anchor = (TreeElement)ModifyUtil.AddChildAfter (this, anchor, param);
          // remove old, add new
        else if (firstChild.type == ElementType.MODIFIERS_LIST) {
          if (param != null)
            last = anchor = (TreeElement)ModifyUtil.ReplaceChild (firstChild, param);
          else {
            anchor = GetNextFilteredChild (firstChild);
            ModifyUtil.DeleteChild (firstChild);
          }
        } else {
          last = (TreeElement)ModifyUtil.AddChildBefore (firstChild, param);
          anchor = firstChild;
        }
        return (IModifiersListNode)last;
      }
    }


    /// <summary>
    /// Delegates to the type usage child's SetQualification and takes no write lock of its own.
    /// Returns null when there is no type usage or it is not a TypeUsageStub. The cast of param to
    /// IReferenceNameNode throws if param does not implement it.
    /// </summary>
    public virtual IReferenceName SetScalarTypeName (IReferenceName param)
    {
      CompositeElement elemRoot = this;
      elemRoot = (CompositeElement)elemRoot.FindChildByRole (CSHARP_TYPE);
      if (elemRoot == null) {
        return null;
      }
      TypeUsageStub typeUsageRoot = elemRoot as TypeUsageStub;
      if (typeUsageRoot != null) {
        return (IReferenceName)typeUsageRoot.SetQualification ((IReferenceNameNode)param);
      }
      return null;
    }


    /// <summary>
    /// Same walk as SetInterfaceQualification, but the slot after the optional attribute and
    /// modifiers lists is the type usage itself. This lets it add a missing type usage by inserting
    /// it before whatever child comes next.
    /// </summary>
    public virtual ITypeUsageNode SetTypeUsage (ITypeUsageNode param)
    {
      using (WriteLockCookie.Create (IsPhysical ()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        TreeElement firstChild = GetNextFilteredChild (anchor);
        if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) {
          firstChild = GetNextFilteredChild (anchor);
          if (firstChild == null)
            return (ITypeUsageNode)last;
          if (firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST)
            anchor = firstChild;
          else
            return (ITypeUsageNode)last;
        }
        firstChild = GetNextFilteredChild (anchor);
        if (firstChild != null && firstChild.type == ElementType.MODIFIERS_LIST) {
          firstChild = GetNextFilteredChild (anchor);
          if (firstChild == null)
            return (ITypeUsageNode)last;
          if (firstChild.type == ElementType.MODIFIERS_LIST)
            anchor = firstChild;
          else
            return (ITypeUsageNode)last;
        }
        firstChild = GetNextFilteredChild (anchor);
        if (firstChild == null)
          last = anchor = (TreeElement)ModifyUtil.AddChildAfter (this, anchor, param);
          // remove old, add new
        else if (firstChild.type == ElementType.TYPE_USAGE) {
          if (param != null)
            last = anchor = (TreeElement)ModifyUtil.ReplaceChild (firstChild, param);
          else {
            anchor = GetNextFilteredChild (firstChild);
            ModifyUtil.DeleteChild (firstChild);
          }
        } else {
          last = (TreeElement)ModifyUtil.AddChildBefore (firstChild, param);
          anchor = firstChild;
        }
        return (ITypeUsageNode)last;
      }
    }


    public override string ToString ()
    {
      return "IPropertyDeclaration";
    }
  }
}
