/*
 * Represents one event declarator inside a shared multiple-event declaration, serving both as a
 * tree node and as a declared element. Modifier and access queries read the enclosing declaration
 * returned by MultipleDeclaration. The type, access and modifier setters first call
 * MultipleDeclarationUtil.ExtractDeclaration, then write to MultipleDeclaration, which at that
 * point holds only this event. Accessor inserts go through AccessorBraces, which turns a
 * field-like event into the brace form on demand. Being inside an interface changes how
 * abstractness, overridability and access edits behave.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

using System;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// An event can share one declaration with others, such as event E a, b;. Modifiers and type
  /// belong to that shared declaration.
  /// </summary>
  internal class EventDeclaration : EventDeclarationStub, IEvent, IEventDeclaration, IEventDeclarationNode, IMultipleDeclarationMemberNode, IInterfaceQualificationOwner
  {
    public IReferenceNameNode InterfaceQualificationReference
    {
      get { return InterfaceQualification != null ? InterfaceQualification.Qualifier : null; }
    }

    public void SetInterfaceQualificationReference(IReferenceNameNode qualifier)
    {
      // The reference is wrapped in a new owner-qualification node built with this node's manager.
      // SetInterfaceQualification then replaces an existing qualifier, or inserts the new one
      // before the first child.
      SetInterfaceQualification(CSharpParserUtil.OwnerQualification(qualifier, GetManager()));
    }

    /// <summary>
    /// The element-level visitor gets VisitEventDeclaration. The tree-level overload below sends
    /// the same node to VisitEventDeclarationNode.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitEventDeclaration(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitEventDeclarationNode(this);
    }

    public IModifiersListNode SetModifiersNode(IModifiersListNode param)
    {
      // Modifiers live on the shared declaration, not on this node, so this method always throws.
      throw new InvalidOperationException();
    }

    /// <summary>
    /// Only declared types are accepted. Splitting this event out of a shared declaration first
    /// keeps the change from touching sibling events.
    /// </summary>
    public void SetType(IType type)
    {
      if (!(type is IDeclaredType))
      {
        // A type that is not a declared type is reported through the logger, and the declaration
        // is left unchanged.
        JetBrains.MelbeTra.Util.Logger.Assert(false);
        return;
      }
      // MultipleDeclaration is read only after this split, so the new type usage lands on this
      // event's own declaration and not on the one shared with siblings.
      MultipleDeclarationUtil.ExtractDeclaration(this);
      // The new usage node is built from the declared type and the current usage node. The setter
      // on the multiple declaration then installs it.
      IDeclaredTypeUsageNode newTypeUsageNode = CSharpParserUtil.DeclaredTypeUsage((IDeclaredType) type, (ITreeNode)((IMultipleEventDeclarationNode) MultipleDeclaration).DeclaredTypeUsage);
      ((MultipleEventDeclarationStub) MultipleDeclaration).SetDeclaredTypeUsage(newTypeUsageNode);
    }

    /// <summary>
    /// Interface events count as abstract and overridable even without modifiers.
    /// </summary>
    public override bool IsAbstract
    {
      get
      {
        // The interface test comes first, so an interface event with no modifiers still reports
        // true.
        return GetContainingTypeDeclaration() is IInterfaceDeclaration || ModifiersUtil.GetAbstract((IModifiersListOwnerNode)MultipleDeclaration);
      }
    }

    public override bool IsSealed
    {
      get
      {
        // This and the other modifier getters below read the shared list. In static event H a, b;
        // both a and b report IsStatic.
        return ModifiersUtil.GetSealed((IModifiersListOwnerNode)MultipleDeclaration);
      }
    }

    public override bool IsVirtual
    {
      get
      {
        return ModifiersUtil.GetVirtual((IModifiersListOwnerNode)MultipleDeclaration);
      }
    }

    public override bool IsOverride
    {
      get
      {
        return ModifiersUtil.GetOverride((IModifiersListOwnerNode)MultipleDeclaration);
      }
    }

    public override bool IsStatic
    {
      get
      {
        return ModifiersUtil.GetStatic((IModifiersListOwnerNode)MultipleDeclaration);
      }
    }

    public override bool IsReadonly
    {
      get
      {
        return ModifiersUtil.GetReadonly((IModifiersListOwnerNode)MultipleDeclaration);
      }
    }

    public override bool IsExtern
    {
      get
      {
        return ModifiersUtil.GetExtern((IModifiersListOwnerNode)MultipleDeclaration);
      }
    }

    public override bool IsUnsafe
    {
      get
      {
        return ModifiersUtil.GetUnsafe((IModifiersListOwnerNode)MultipleDeclaration);
      }
    }

    public override bool IsVolatile
    {
      get
      {
        return ModifiersUtil.GetVolatile((IModifiersListOwnerNode)MultipleDeclaration);
      }
    }

    public override bool IsOverridable
    {
      get
      {
        return GetContainingTypeDeclaration() is IInterfaceDeclaration || ModifiersUtil.GetOverridable((IModifiersListOwnerNode)MultipleDeclaration);
      }
    }

    public override AccessRights GetAccessRights()
    {
      // Access rights also come from the shared declaration, so sibling events report the same
      // access until one is split out.
      return (AccessUtil.GetAccessRights(MultipleDeclaration.ToElement()));
    }

    /// <summary>
    /// Access on interface members is left as it is. Elsewhere the event is split out first so
    /// siblings keep their access.
    /// </summary>
    public override void SetAccessRights(AccessRights rights)
    {
      if (GetContainingTypeDeclaration() is IInterfaceDeclaration)
      {
        return;
      }
      // The split must come before the write, or the new rights would reach every sibling in the
      // declaration.
      MultipleDeclarationUtil.ExtractDeclaration(this);
      AccessUtil.SetAccessRights(MultipleDeclaration.ToElement(), rights);
    }

    /// <summary>
    /// The four modifier setters share one order: split this event out, then change the flag on the
    /// modifiers list it now owns.
    /// </summary>
    public override void SetAbstract(bool value)
    {
      MultipleDeclarationUtil.ExtractDeclaration(this);
      ModifiersUtil.SetAbstract((IModifiersListOwnerNode)MultipleDeclaration, value);
    }

    public override void SetVirtual(bool value)
    {
      MultipleDeclarationUtil.ExtractDeclaration(this);
      ModifiersUtil.SetVirtual((IModifiersListOwnerNode)MultipleDeclaration, value);
    }

    public override void SetOverride(bool value)
    {
      MultipleDeclarationUtil.ExtractDeclaration(this);
      ModifiersUtil.SetOverride((IModifiersListOwnerNode)MultipleDeclaration, value);
    }

    public override void SetStatic(bool value)
    {
      MultipleDeclarationUtil.ExtractDeclaration(this);
      ModifiersUtil.SetStatic((IModifiersListOwnerNode)MultipleDeclaration, value);
    }

    /// <summary>
    /// Missing name gives the placeholder name, not null.
    /// </summary>
    public override string ShortName
    {
      get
      {
        IIdentifierNode name = NameInternal;
        if (name != null)
        {
          return ResolveUtil.ReferenceName(name.Name);
        }
        return SharedImplUtil.MISSING_DECLARATION_NAME;
      }
    }

    public override string DeclaredName
    {
      get
      {
        // Unlike ShortName, this value is built from both the interface qualification and the
        // name.
        return SharedImplUtil.DeclaredName(InterfaceQualification, NameInternal);
      }
    }

    public IIdentifierNode NameIdentifier
    {
      // This is null when the declarator has no identifier child.
      get { return NameInternal as IIdentifierNode; }
    }

    public override void SetName(string name)
    {
      // The identifier is replaced in place with no split, because each declarator holds its own
      // name token.
      SharedImplUtil.ReplaceIdentifier(NameInternal, name);
    }

    public override JetBrains.MelbeTra.Util.TextRange GetNameRange()
    {
      if (NameInternal != null)
      {
        return NameInternal.GetRange();
      }
      // InvalidRange is returned when the name is missing, so callers need to check it before
      // using the range.
      return JetBrains.MelbeTra.Util.TextRange.InvalidRange;
    }

    public override bool HasAttributes
    {
      get
      {
        return Attributes != null;
      }
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitEvent(this);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.EVENT;
    }

    public IType Type
    {
      get
      {
        // The delegate type usage sits on the shared declaration. If it is absent, including when
        // this node is not a declarator of one, the solution's Unknown type is returned.
        IDeclaredTypeUsageNode node = DelegateTypeUsage;
        if (node != null)
        {
          return TypeFactory.CreateType(node);
        }
        return Predefined.GetInstance(GetManager().Solution).Type.Unknown;
      }
    }

    /// <summary>
    /// Returns the first adder accessor, or null when there are no explicit accessors.
    /// </summary>
    public IAccessor Adder
    {
      get
      {
        // Accessors are scanned in source order, and each DeclaredElement is cast to IAccessor.
        // The first adder wins, so a second adder is never returned.
        foreach (IAccessorDeclaration accessorDeclaration in AccessorDeclarations)
        {
          IAccessor accessor = (IAccessor) accessorDeclaration.DeclaredElement;
          if (accessor.Kind == AccessorKind.ADDER)
          {
            return accessor;
          }
        }
        return null;
      }
    }

    public IAccessor Raiser
    {
      // C# events have no raise accessor, so this is always null.
      get { return null; }
    }

    public IAccessor Remover
    {
      get
      {
        // Like Adder, this returns the first remover found, or null for a field-like event.
        foreach (IAccessorDeclaration accessorDeclaration in AccessorDeclarations)
        {
          IAccessor accessor = (IAccessor) accessorDeclaration.DeclaredElement;
          if (accessor.Kind == AccessorKind.REMOVER)
          {
            return accessor;
          }
        }
        return null;
      }
    }

    public bool IsReadable
    {
      get
      {
        return true;
      }
    }

    public bool IsWritable
    {
      get
      {
        return true;
      }
    }

    public override IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor)
    {
      using (Shell.WriteLockCookie.Create(IsPhysical()))
      {
        // i.e. add to the end
        ITreeNode before = anchor != null ? anchor.ToTreeNode() : (ITreeNode) AccessorBraces().RBrace;
        // AccessorBraces is called only when no anchor is given. In that case the new accessor
        // goes before the closing brace, so it is appended last, and a field-like event gains
        // braces first.
        return (IAccessorDeclaration) ModifyUtil.AddChildBefore(before, param.ToTreeNode()).ToElement();
      }
    }

    public override IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor)
    {
      using (Shell.WriteLockCookie.Create(IsPhysical()))
      {
        // i.e. add to the beginning
        ITreeNode after = anchor != null ? anchor.ToTreeNode() : (ITreeNode) AccessorBraces().LBrace;
        // With no anchor, the accessor goes right after the opening brace and so becomes the first
        // one.
        return (IAccessorDeclaration) ModifyUtil.AddChildAfter(after, param.ToTreeNode()).ToElement();
      }
    }

    /// <summary>
    /// A field-like event gets the braces of its accessors after its name, in a declaration of its
    /// own, whose semicolon goes.
    /// </summary>
    private IEventDeclarationNode AccessorBraces()
    {
      // A missing LBrace marks the field-like form, for example event H E; with no accessor body.
      if (LBrace == null)
      {
        // Splitting first keeps the new braces and the semicolon removal from affecting sibling
        // declarators.
        MultipleDeclarationUtil.ExtractDeclaration(this);
        // The braces go right after the name, so event H E; turns into event H E{}. RBrace is then
        // placed after the new LBrace.
        ITreeNode lbrace = ModifyUtil.AddChildAfter(NameIdentifier, TreeElementFactory.CreateLeafElement(CSharpTokenType.LBRACE));
        ModifyUtil.AddChildAfter(lbrace, TreeElementFactory.CreateLeafElement(CSharpTokenType.RBRACE));
        // The semicolon belongs to the multiple declaration, which after the split contains only
        // this event.
        ITokenNode semicolon = ((IMultipleEventDeclarationNode) MultipleDeclaration).Semicolon;
        if (semicolon != null)
          ModifyUtil.DeleteChild(semicolon);
      }
      // Returning this lets callers read LBrace and RBrace, which are both present now.
      return this;
    }

    public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
    {
      // Override lookups are delegated to OverridableMemberImpl with this event as the member. The
      // two methods below do the same.
      return OverridableMemberImpl.GetImmediateSuperMembers(this, searchQuasi);
    }

    public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
    {
      return OverridableMemberImpl.GetRootSuperMembers(this, searchQuasi);
    }

    public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
    {
      return OverridableMemberImpl.IsSuperMemberFor(this, member, includeQuasi);
    }

    public IDeclaredType QualifyingInterfaceType
    {
      get
      {
        if (InterfaceQualification != null)
        {
          // The qualifier reference becomes a declared type. The result is null for an event that
          // does not name an interface explicitly.
          return TypeFactory.CreateType(InterfaceQualification.Qualifier);
        }
        return null;
      }
    }

    /// <summary>
    /// Copies this event as a standalone declaration, not the whole shared declaration.
    /// </summary>
    public override IElement Copy()
    {
      return MultipleDeclarationUtil.Copy(this).ToElement();
    }
  }
}
