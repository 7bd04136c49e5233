/*
 * Provides the C# type-member and type declaration nodes as three stacked abstract classes.
 * TypeMemberDeclarationBase routes every modifier and access query or edit through helper
 * utilities. TypeElementDeclarationBase adds type-element queries on top of that: member lists,
 * partial parts found through the project's declarations cache, the CLR name and a symbol table
 * built lazily. MemberOwnerDeclarationBase finds members by walking the body child, and inserts or
 * removes them under a write-lock cookie. Its typed Add/Remove wrappers all forward to the general
 * member methods, and each inserted copy passes through Declarator and then InBody before it is
 * returned.
 */
using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Base of the declarations that sit in a type body (methods, properties, constructors, ...).
  /// The modifiers are read from and written to the node's modifiers list; declarations whose
  /// modifiers live elsewhere override them.
  /// </summary>
  internal abstract class TypeMemberDeclarationBase : DeclaredElementDeclarationBase
  {
    internal TypeMemberDeclarationBase(short type) : base(type)
    {
    }

    /// <summary>
    /// Every modifier getter and setter below goes through this cast, so a concrete subclass that
    /// does not implement IModifiersListOwnerNode throws InvalidCastException on the first modifier
    /// query.
    /// </summary>
    private IModifiersListOwnerNode ModifiersOwner
    {
      get { return (IModifiersListOwnerNode) this; }
    }

    /// <summary>
    /// The cast requires the concrete declaration to also implement ITypeMember; the domain itself
    /// is computed by the shared utility.
    /// </summary>
    public ISearchDomain GetAccessibilityDomain()
    {
      return SharedImplUtil.GetAccessibilityDomain((ITypeMember) this);
    }

    /// <summary>
    /// True when any direct child holds the attributes role; it is virtual so declarations whose
    /// attributes sit elsewhere can answer differently.
    /// </summary>
    public virtual bool HasAttributes
    {
      get { return FindChildByRole(ChildRole.CSHARP_ATTRIBUTES) != null; }
    }

    public virtual AccessRights GetAccessRights()
    {
      // With no access keyword written, the default of the member's place applies.
      return AccessUtil.GetAccessRights(this);
    }

    public virtual void SetAccessRights(AccessRights rights)
    {
      // Under the rules of where the member stands: none in an interface or an explicit implementation.
      AccessUtil.SetAccessRights(this, rights);
    }

    /// <summary>
    /// Each Is* getter reads its keyword through ModifiersUtil from the owner's modifiers list;
    /// none of them caches, so each call reflects the current tree.
    /// </summary>
    public virtual bool IsAbstract
    {
      get { return ModifiersUtil.GetAbstract(ModifiersOwner); }
    }

    public virtual bool IsSealed
    {
      get { return ModifiersUtil.GetSealed(ModifiersOwner); }
    }

    public virtual bool IsVirtual
    {
      get { return ModifiersUtil.GetVirtual(ModifiersOwner); }
    }

    public virtual bool IsOverride
    {
      get { return ModifiersUtil.GetOverride(ModifiersOwner); }
    }

    public virtual bool IsStatic
    {
      get { return ModifiersUtil.GetStatic(ModifiersOwner); }
    }

    public virtual bool IsReadonly
    {
      get { return ModifiersUtil.GetReadonly(ModifiersOwner); }
    }

    public virtual bool IsExtern
    {
      get { return ModifiersUtil.GetExtern(ModifiersOwner); }
    }

    public virtual bool IsUnsafe
    {
      get { return ModifiersUtil.GetUnsafe(ModifiersOwner); }
    }

    public virtual bool IsVolatile
    {
      get { return ModifiersUtil.GetVolatile(ModifiersOwner); }
    }

    /// <summary>
    /// The result is computed by ModifiersUtil from the modifiers, not read from a single keyword,
    /// so there is no matching setter.
    /// </summary>
    public virtual bool IsOverridable
    {
      get { return ModifiersUtil.GetOverridable(ModifiersOwner); }
    }

    /// <summary>
    /// Each Set* call edits the modifiers list in the tree through ModifiersUtil; the getter of the
    /// same name reads the result back.
    /// </summary>
    public virtual void SetAbstract(bool value)
    {
      ModifiersUtil.SetAbstract(ModifiersOwner, value);
    }

    public virtual void SetSealed(bool value)
    {
      ModifiersUtil.SetSealed(ModifiersOwner, value);
    }

    public virtual void SetVirtual(bool value)
    {
      ModifiersUtil.SetVirtual(ModifiersOwner, value);
    }

    public virtual void SetOverride(bool value)
    {
      ModifiersUtil.SetOverride(ModifiersOwner, value);
    }

    public virtual void SetStatic(bool value)
    {
      ModifiersUtil.SetStatic(ModifiersOwner, value);
    }

    public virtual void SetReadonly(bool value)
    {
      ModifiersUtil.SetReadonly(ModifiersOwner, value);
    }

    public virtual void SetExtern(bool value)
    {
      ModifiersUtil.SetExtern(ModifiersOwner, value);
    }

    public virtual void SetUnsafe(bool value)
    {
      ModifiersUtil.SetUnsafe(ModifiersOwner, value);
    }

    public virtual void SetVolatile(bool value)
    {
      ModifiersUtil.SetVolatile(ModifiersOwner, value);
    }
  }

  /// <summary>
  /// Base of the declarations that declare a type (delegates and the member owners).
  /// </summary>
  internal abstract class TypeElementDeclarationBase : TypeMemberDeclarationBase, ISymbolTableOwner
  {
    /// <summary>
    /// Cached result of GetSymbolTable. It is null until first requested, and it is set back to
    /// null by SubTreeChanged and in every clone.
    /// </summary>
    private ISymbolTable mySymbolTable;

    internal TypeElementDeclarationBase(short type) : base(type)
    {
    }

    /// <summary>
    /// A type declaration is the type element it declares.
    /// </summary>
    public new ITypeElement DeclaredElement
    {
      // The `new` hides the base property: the node itself is returned, so each concrete
      // declaration class must implement ITypeElement or the getter throws.
      get { return (ITypeElement) this; }
    }

    /// <summary>
    /// The elements the type declares in its body, in the bodies of all its parts for a partial
    /// type; none for a type without one.
    /// </summary>
    public virtual ITypeMember[] GetMembers()
    {
      // Members are gathered across all parts that GetDeclarations returns, appended part by part
      // in that order.
      ArrayList list = new ArrayList();
      foreach (IDeclaration part in GetDeclarations())
      {
        // A part that is not a member owner contributes nothing, so a declaration of this kind
        // without a body yields an empty array.
        IMemberOwnerDeclaration owner = part as IMemberOwnerDeclaration;
        if (owner == null)
          continue;
        // A declaration whose DeclaredElement is null or not an ITypeMember fails the `is` test
        // and is left out.
        foreach (ITypeMemberDeclaration declaration in owner.MemberDeclarations)
          if (declaration.DeclaredElement is ITypeMember)
            list.Add(declaration.DeclaredElement);
      }
      return (ITypeMember[]) list.ToArray(typeof (ITypeMember));
    }

    /// <summary>
    /// A partial type (C# 2.0) is declared by all its parts: the partial declarations of its name
    /// in its namespace or type, in its project.
    /// </summary>
    public override IDeclaration[] GetDeclarations()
    {
      // A non-class-like declaration, a non-partial one, or one outside any project falls back to
      // the base answer.
      CSharp.IClassLikeDeclaration self = this as CSharp.IClassLikeDeclaration;
      ProjectModel.IProject project = GetProject();
      if (self == null || !self.IsPartial || project == null)
        return base.GetDeclarations();
      string qualifiedName = ((ITypeElement) this).QualifiedName;
      // The entry is looked up by the full qualified name in the project-scope cache; the `as`
      // yields null both for a missing entry and for an entry of another kind, and either case
      // falls back.
      Caches.SourceTrieData data = GetManager().GetDeclarationsCache(Psi.Caches.DeclarationsCacheScope.ProjectScope(project, false))[qualifiedName] as Caches.SourceTrieData;
      if (data == null)
        return base.GetDeclarations();
      ArrayList parts = new ArrayList();
      // Each project item that the cache records as declaring the name is opened; an item with no
      // PSI file gives a null first node and is skipped.
      foreach (ProjectModel.IProjectItem item in data.GetDeclaringItems())
      {
        IFile file = PsiManager.PsiFile(item);
        IElement first = file == null ? null : ((IFileNode) file.ToTreeNode()).FindElementByQualifiedName(qualifiedName);
        // The file's first part, and the parts after it in the same body.
        for (ITreeNode node = first == null ? null : first.ToTreeNode(); node != null; node = node.NextSibling)
        {
          CSharp.IClassLikeDeclaration part = node as CSharp.IClassLikeDeclaration;
          // A sibling counts only if it is itself partial and has the same qualified name.
          // Contains keeps a part that is reached from two items from being listed twice.
          if (part != null && part.IsPartial && ((ITypeElement) part).QualifiedName == qualifiedName && !parts.Contains(part))
            parts.Add(part);
        }
      }
      // The declaration asking is always in the result, added last if the cache did not lead to
      // it, so the array is never empty.
      if (!parts.Contains(this))
        parts.Add(this);
      return (IDeclaration[]) parts.ToArray(typeof (IDeclaration));
    }

    public ITypeMember[] GetMembers(string name)
    {
      return SharedImplUtil.GetMembersByName((ITypeElement) this, name);
    }

    public ITypeParameter[] TypeParameters
    {
      // Read from the TYPE_PARAMETER_LIST child; a non-generic type gets the shared empty array.
      get { return TypeParameterList.TypeParametersOf(this); }
    }

    /// <summary>
    /// Outer+Inner for a nested type, Name`2 for a generic one with two parameters.
    /// </summary>
    public string CLRName
    {
      get
      {
        // The name is built recursively. For Inner<K, V> nested in Outer<T> in namespace N: the
        // containing type gives "N.Outer`1", then "+Inner" is added, and two parameters add "`2",
        // giving "N.Outer`1+Inner`2".
        ITypeElement containing = GetContainingType();
        string name = containing != null ? containing.CLRName + "+" + ShortName : ((ITypeElement) this).QualifiedName;
        int count = TypeParameters.Length;
        return count > 0 ? name + "`" + count : name;
      }
    }

    public bool IsSubtypeOf(ITypeElement otherType)
    {
      return SharedImplUtil.IsSubtypeOfType((ITypeElement) this, otherType);
    }

    public IDocCommentBlockNode GetDocCommentBlockNode()
    {
      return XMLDocUtil.GetDocCommentBlockNode((IDocCommentBlockOwnerNode) this);
    }

    public void SetDocCommentBlockNode(IDocCommentBlockNode node)
    {
      XMLDocUtil.SetDocCommentBlockNode((IDocCommentBlockOwnerNode) this, node);
    }

    public ISymbolTable GetSymbolTable()
    {
      // Built on first request from this type element and reused until SubTreeChanged or Clone
      // clears it.
      if (mySymbolTable == null)
        mySymbolTable = ResolveUtil.CreateSymbolTableByTypeElement((ITypeElement) this);
      return mySymbolTable;
    }

    /// <summary>
    /// A change below may add or remove members, so the symbol table is built anew.
    /// </summary>
    public override void SubTreeChanged()
    {
      // The table is cleared before the base notification runs, so anything called from
      // base.SubTreeChanged that asks for the table gets a fresh one.
      mySymbolTable = null;
      base.SubTreeChanged();
    }

    public override object Clone()
    {
      TypeElementDeclarationBase clone = (TypeElementDeclarationBase) base.Clone();
      // The clone starts with no table, so its first request builds one from the clone's own tree.
      clone.mySymbolTable = null;
      return clone;
    }
  }

  /// <summary>
  /// Base of the type declarations that have a body of members (class, struct, interface, enum).
  /// The body is the child in the CSHARP_BLOCK role; a member is a declaration in it, and the
  /// declarators of a multiple declaration (fields, constants, events) are members one by one.
  /// </summary>
  internal abstract class MemberOwnerDeclarationBase : TypeElementDeclarationBase
  {
    internal MemberOwnerDeclarationBase(short type) : base(type)
    {
    }

    /// <summary>
    /// Null when there is no child in the block role, or when that child is not a CompositeElement.
    /// </summary>
    private CompositeElement MemberBody
    {
      get { return FindChildByRole(ChildRole.CSHARP_BLOCK) as CompositeElement; }
    }

    public virtual ITypeMemberDeclaration[] MemberDeclarations
    {
      get
      {
        // Only direct children of the body are looked at. A member declaration is taken as itself
        // and a multiple declaration is expanded into its declarators, while braces, whitespace
        // and comments match neither test. For "int a, b; void M() {}" the result is [a, b, M].
        ArrayList list = new ArrayList();
        CompositeElement body = MemberBody;
        if (body != null)
        {
          for (ITreeNode node = body.FirstChild; node != null; node = node.NextSibling)
          {
            if (node is ITypeMemberDeclaration)
              list.Add(node);
            else if (node is IMultipleDeclarationNode)
              list.AddRange(((IMultipleDeclarationNode) node).Declarators);
          }
        }
        return (ITypeMemberDeclaration[]) list.ToArray(typeof (ITypeMemberDeclaration));
      }
    }

    public virtual ITypeElement[] NestedTypes
    {
      get
      {
        // Index-aligned with NestedTypeDeclarations; the cast requires the concrete class to
        // implement IMemberOwnerDeclaration.
        ITypeDeclaration[] declarations = ((IMemberOwnerDeclaration) this).NestedTypeDeclarations;
        ITypeElement[] result = new ITypeElement[declarations.Length];
        for (int i = 0; i < declarations.Length; i++)
          result[i] = declarations[i].DeclaredElement;
        return result;
      }
    }

    /// <summary>
    /// The name, the first identifier among the declaration's own children.
    /// </summary>
    public IIdentifierNode NameIdentifier
    {
      // Only direct children are scanned, so identifiers nested in the base list or the type
      // parameter list are not found; the result is null when there is no identifier child.
      get { return (IIdentifierNode) TypeParameterList.ChildOfType(this, CSharpTokenType.IDENTIFIER); }
    }

    /// <summary>
    /// Declared with the "partial" modifier (C# 2.0).
    /// </summary>
    public bool IsPartial
    {
      get
      {
        // A declaration with no modifiers list is not partial.
        IModifiersListNode modifiers = ((IModifiersOwnerDeclarationNode) this).ModifiersList;
        return modifiers != null && modifiers.HasModifier(JetBrains.MelbeTra.Parsing.ContextualKeywordLexer.PARTIAL_KEYWORD);
      }
    }

    public CSharp.IClassMemberDeclaration AddClassMemberDeclarationAfter(CSharp.IClassMemberDeclaration param, CSharp.IClassMemberDeclaration anchor)
    {
      // This is an adapter only: both arguments are cast, so they must be ITypeMemberDeclaration
      // nodes.
      return AddTypeMemberDeclarationAfter((ITypeMemberDeclaration) param, (ITypeMemberDeclaration) anchor);
    }

    /// <summary>
    /// The member goes last in the body.
    /// </summary>
    public ITypeMemberDeclaration AddTypeMemberDeclaration(ITypeMemberDeclaration param)
    {
      // A null anchor selects the "before the closing brace" branch of
      // AddTypeMemberDeclarationBefore.
      return AddTypeMemberDeclarationBefore(param, null);
    }

    /// <summary>
    /// With no anchor the member goes first in the body.
    /// </summary>
    public ITypeMemberDeclaration AddTypeMemberDeclarationAfter(ITypeMemberDeclaration param, ITypeMemberDeclaration anchor)
    {
      // The insertion and InBody's later modifier edits run inside one cookie, which the using
      // releases even if an insert throws.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // For a declarator, MemberNode returns its whole multiple declaration: inserting b from
        // "int a, b;" inserts all of "int a, b;", and Declarator then picks b's copy.
        ITreeNode node = MemberNode(param);
        ITreeNode inserted;
        if (anchor != null)
          inserted = ModifyUtil.AddChildAfter(MemberNode(anchor), node);
        else
        {
          CompositeElement body = MemberBody;
          // The scan goes forward from the body's first child to the LBRACE token. Without one,
          // the node is appended at the end of the body. With no body at all, body is null and
          // this line throws, so a body is a precondition when anchor is null.
          ITreeNode lBrace = body.FirstChild;
          while (lBrace != null && !(lBrace is ITokenNode && ((TreeElement) lBrace).type == CSharpTokenType.LBRACE))
            lBrace = lBrace.NextSibling;
          inserted = lBrace != null ? ModifyUtil.AddChildAfter(lBrace, node) : ModifyUtil.AddChild(body, node);
        }
        // Declarator must run first: it finds the inserted copy, so that InBody edits the copy
        // placed in the tree and not the caller's param.
        return InBody(Declarator(param, inserted));
      }
    }

    /// <summary>
    /// With no anchor the member goes last in the body, before the closing brace.
    /// </summary>
    public ITypeMemberDeclaration AddTypeMemberDeclarationBefore(ITypeMemberDeclaration param, ITypeMemberDeclaration anchor)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        ITreeNode node = MemberNode(param);
        ITreeNode inserted;
        if (anchor != null)
          inserted = ModifyUtil.AddChildBefore(MemberNode(anchor), node);
        else
        {
          CompositeElement body = MemberBody;
          // This mirrors the forward scan: it goes backward from the last child to the RBRACE
          // token, and appends to the body when there is none.
          ITreeNode rBrace = body.LastChild;
          while (rBrace != null && !(rBrace is ITokenNode && ((TreeElement) rBrace).type == CSharpTokenType.RBRACE))
            rBrace = rBrace.PrevSibling;
          inserted = rBrace != null ? ModifyUtil.AddChildBefore(rBrace, node) : ModifyUtil.AddChild(body, node);
        }
        return InBody(Declarator(param, inserted));
      }
    }

    public void RemoveTypeMemberDeclaration(ITypeMemberDeclaration param)
    {
      // A declarator goes to MultipleDeclarationUtil, which deals with its shared multiple
      // declaration; any other member node is deleted directly under a write lock.
      ITreeNode node = param.ToTreeNode();
      if (node is IMultipleDeclarationMemberNode)
        MultipleDeclarationUtil.DeleteDeclaration((IMultipleDeclarationMemberNode) node);
      else
      {
        using (WriteLockCookie.Create(IsPhysical()))
          ModifyUtil.DeleteChild(node);
      }
    }

    public ITopLevelDeclarationsRange GetAllDeclarationsRange()
    {
      CompositeElement body = MemberBody;
      // An empty TreeRange(null, null) stands for "no declarations", both when there is no body
      // and when the body has no members.
      if (body == null)
        return new TopLevelDeclarationsRange(new TreeRange(null, null));
      ITypeMemberDeclaration[] members = MemberDeclarations;
      if (members.Length == 0)
        return new TopLevelDeclarationsRange(new TreeRange(null, null));
      // The range runs from the first member node to the last one, so it also covers the comments
      // and whitespace lying between them.
      return GetDeclarationsRange(members[0], members[members.Length - 1]);
    }

    /// <summary>
    /// The members lying wholly inside the range.
    /// </summary>
    public ITopLevelDeclarationsRange GetDeclarationsRange(TextRange range)
    {
      // Bounds are inclusive and compared on MemberNode ranges, so a declarator counts by its
      // whole multiple declaration. With range 10..50, members at 12..30 and 30..50 qualify, while
      // one at 5..20 does not.
      ITypeMemberDeclaration first = null, last = null;
      foreach (ITypeMemberDeclaration member in MemberDeclarations)
      {
        TextRange memberRange = MemberNode(member).GetRange();
        if (memberRange.StartOffset >= range.StartOffset && memberRange.EndOffset <= range.EndOffset)
        {
          if (first == null)
            first = member;
          last = member;
        }
      }
      if (first == null)
        return new TopLevelDeclarationsRange(new TreeRange(null, null));
      return GetDeclarationsRange(first, last);
    }

    public ITopLevelDeclarationsRange GetDeclarationsRange(ITypeMemberDeclaration first, ITypeMemberDeclaration last)
    {
      // Both ends go through MemberNode, so a range ending on a declarator takes in its whole
      // multiple declaration.
      return new TopLevelDeclarationsRange(TreeRange.Build(MemberNode(first), MemberNode(last)));
    }

    public void RemoveDeclarationsRange(ITopLevelDeclarationsRange range)
    {
      // The cast accepts only ranges built by TopLevelDeclarationsRange; any other implementation
      // throws InvalidCastException.
      using (WriteLockCookie.Create(IsPhysical()))
        ModifyUtil.DeleteChildRange(((TopLevelDeclarationsRange) range).TreeRange);
    }

    public ITopLevelDeclarationsRange AddDeclarationsRangeAfter(ITopLevelDeclarationsRange range, ITypeMemberDeclaration anchor)
    {
      // The anchor is required here: MemberNode(null) throws. The range returned wraps the
      // inserted nodes as ModifyUtil reports them.
      using (WriteLockCookie.Create(IsPhysical()))
        return new TopLevelDeclarationsRange(ModifyUtil.AddChildRangeAfter(MemberNode(anchor), ((TopLevelDeclarationsRange) range).TreeRange));
    }

    public ITopLevelDeclarationsRange AddDeclarationsRangeBefore(ITopLevelDeclarationsRange range, ITypeMemberDeclaration anchor)
    {
      using (WriteLockCookie.Create(IsPhysical()))
        return new TopLevelDeclarationsRange(ModifyUtil.AddChildRangeBefore(MemberNode(anchor), ((TopLevelDeclarationsRange) range).TreeRange));
    }


    /// <summary>
    /// The short names of the types in the base list ("B" for "class A : N.B"), which the symbol
    /// cache indexes inheritors by.
    /// </summary>
    public string[] GetSuperTypeNames()
    {
      // Usages with a qualification give their short name. Predefined keywords are mapped to a
      // full name and cut after the last dot, so "object" becomes "System.Object" and then
      // "Object"; with no dot, LastIndexOf gives -1 and the whole name is kept.
      ArrayList names = new ArrayList();
      IExtendsListNode extendsList = FindChildByRole(ChildRole.CSHARP_BASE) as IExtendsListNode;
      if (extendsList != null)
      {
        foreach (IDeclaredTypeUsageNode typeUsage in extendsList.ExtendedInterfaces)
        {
          if (typeUsage.Qualification != null)
            names.Add(((IReferenceName) typeUsage.Qualification.ToElement()).ShortName);
          else if (typeUsage.PredefinedType != null)
          {
            string keyword = typeUsage.PredefinedType.TypeKeyword.GetText();
            string qualifiedName = GetManager().Predefined.Type.GetFullyQualifiedNameByKeyword(keyword);
            // A keyword that the predefined table does not know gives null and adds nothing; a
            // usage with neither a qualification nor a predefined type is skipped as well.
            if (qualifiedName != null)
              names.Add(qualifiedName.Substring(qualifiedName.LastIndexOf('.') + 1));
          }
        }
      }
      return (string[]) names.ToArray(typeof (string));
    }

    /// <summary>
    /// The members of the given declaration type, in body order.
    /// </summary>
    protected System.Array MembersOf(System.Type type)
    {
      // ToArray(type) builds an array whose element type is the given type, so a caller can cast
      // the result, for example to IMethodDeclaration[] when passing typeof(IMethodDeclaration).
      ArrayList list = new ArrayList();
      foreach (ITypeMemberDeclaration member in MemberDeclarations)
        if (type.IsInstanceOfType(member))
          list.Add(member);
      return list.ToArray(type);
    }

    /// <summary>
    /// Each typed Add/Remove pair from here on forwards to the general member methods; the cast on
    /// the result throws if the inserted element is not of that interface.
    /// </summary>
    public virtual IConstantDeclaration AddConstantDeclarationBefore(IConstantDeclaration param, IConstantDeclaration anchor)
    {
      return (IConstantDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public virtual IConstantDeclaration AddConstantDeclarationAfter(IConstantDeclaration param, IConstantDeclaration anchor)
    {
      return (IConstantDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public virtual void RemoveConstantDeclaration(IConstantDeclaration param)
    {
      RemoveTypeMemberDeclaration(param);
    }

    public virtual IConstructorDeclaration AddConstructorDeclarationBefore(IConstructorDeclaration param, IConstructorDeclaration anchor)
    {
      return (IConstructorDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public virtual IConstructorDeclaration AddConstructorDeclarationAfter(IConstructorDeclaration param, IConstructorDeclaration anchor)
    {
      return (IConstructorDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public virtual void RemoveConstructorDeclaration(IConstructorDeclaration param)
    {
      RemoveTypeMemberDeclaration(param);
    }

    public virtual IDestructorDeclaration AddDestructorDeclarationBefore(IDestructorDeclaration param, IDestructorDeclaration anchor)
    {
      return (IDestructorDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public virtual IDestructorDeclaration AddDestructorDeclarationAfter(IDestructorDeclaration param, IDestructorDeclaration anchor)
    {
      return (IDestructorDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public virtual void RemoveDestructorDeclaration(IDestructorDeclaration param)
    {
      RemoveTypeMemberDeclaration(param);
    }

    public virtual IEventDeclaration AddEventDeclarationBefore(IEventDeclaration param, IEventDeclaration anchor)
    {
      return (IEventDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public virtual IEventDeclaration AddEventDeclarationAfter(IEventDeclaration param, IEventDeclaration anchor)
    {
      return (IEventDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public virtual void RemoveEventDeclaration(IEventDeclaration param)
    {
      RemoveTypeMemberDeclaration(param);
    }

    public virtual IFieldDeclaration AddFieldDeclarationBefore(IFieldDeclaration param, IFieldDeclaration anchor)
    {
      return (IFieldDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public virtual IFieldDeclaration AddFieldDeclarationAfter(IFieldDeclaration param, IFieldDeclaration anchor)
    {
      return (IFieldDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public virtual void RemoveFieldDeclaration(IFieldDeclaration param)
    {
      RemoveTypeMemberDeclaration(param);
    }

    public virtual IIndexerDeclaration AddIndexerDeclarationBefore(IIndexerDeclaration param, IIndexerDeclaration anchor)
    {
      return (IIndexerDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public virtual IIndexerDeclaration AddIndexerDeclarationAfter(IIndexerDeclaration param, IIndexerDeclaration anchor)
    {
      return (IIndexerDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public virtual void RemoveIndexerDeclaration(IIndexerDeclaration param)
    {
      RemoveTypeMemberDeclaration(param);
    }

    public virtual IMethodDeclaration AddMethodDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor)
    {
      return (IMethodDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public virtual IMethodDeclaration AddMethodDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor)
    {
      return (IMethodDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public virtual void RemoveMethodDeclaration(IMethodDeclaration param)
    {
      RemoveTypeMemberDeclaration(param);
    }

    /// <summary>
    /// Nested types take the same insertion path, so a nested type placed in an interface also
    /// passes through InBody.
    /// </summary>
    public virtual ITypeDeclaration AddNestedTypeDeclarationBefore(ITypeDeclaration param, ITypeDeclaration anchor)
    {
      return (ITypeDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public virtual ITypeDeclaration AddNestedTypeDeclarationAfter(ITypeDeclaration param, ITypeDeclaration anchor)
    {
      return (ITypeDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public virtual void RemoveNestedTypeDeclaration(ITypeDeclaration param)
    {
      RemoveTypeMemberDeclaration(param);
    }

    public virtual IOperatorDeclaration AddOperatorDeclarationBefore(IOperatorDeclaration param, IOperatorDeclaration anchor)
    {
      return (IOperatorDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public virtual IOperatorDeclaration AddOperatorDeclarationAfter(IOperatorDeclaration param, IOperatorDeclaration anchor)
    {
      return (IOperatorDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public virtual void RemoveOperatorDeclaration(IOperatorDeclaration param)
    {
      RemoveTypeMemberDeclaration(param);
    }

    public virtual IPropertyDeclaration AddPropertyDeclarationBefore(IPropertyDeclaration param, IPropertyDeclaration anchor)
    {
      return (IPropertyDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public virtual IPropertyDeclaration AddPropertyDeclarationAfter(IPropertyDeclaration param, IPropertyDeclaration anchor)
    {
      return (IPropertyDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public virtual void RemovePropertyDeclaration(IPropertyDeclaration param)
    {
      RemoveTypeMemberDeclaration(param);
    }

    /// <summary>
    /// The child of the body that holds the member: a declarator is held by its multiple
    /// declaration.
    /// </summary>
    private static ITreeNode MemberNode(ITypeMemberDeclaration member)
    {
      // A declarator is replaced by its parent only when that parent really is a multiple
      // declaration; a declarator standing alone is used as it is.
      ITreeNode node = member.ToTreeNode();
      if (node is IMultipleDeclarationMemberNode && node.Parent is IMultipleDeclarationNode)
        return node.Parent;
      return node;
    }

    /// <summary>
    /// The inserted member as its place allows: in an interface, without the access modifier and
    /// abstract that it may have had in a class.
    /// </summary>
    private ITypeMemberDeclaration InBody(ITypeMemberDeclaration member)
    {
      // Only interface targets are changed. For example, "public abstract void M();" copied into
      // an interface becomes "void M();", while class and struct targets keep the modifiers they
      // came with.
      if (this is IInterfaceDeclaration)
      {
        member.SetAccessRights(AccessRights.NONE);
        member.SetAbstract(false);
      }
      return member;
    }

    /// <summary>
    /// The inserted copy of param: the declarator at param's place when a multiple declaration
    /// was inserted.
    /// </summary>
    private static ITypeMemberDeclaration Declarator(ITypeMemberDeclaration param, ITreeNode inserted)
    {
      // Declarator maps param to its copy through the declarator order: b in "int a, b, c;" is at
      // index 1, so index 1 of the inserted copy's declarators is returned.
      ITreeNode node = param.ToTreeNode();
      if (inserted is IMultipleDeclarationNode && node.Parent is IMultipleDeclarationNode)
      {
        IMultipleDeclarationMemberNode[] declarators = ((IMultipleDeclarationNode) node.Parent).Declarators;
        int index = System.Array.IndexOf(declarators, node);
        return (ITypeMemberDeclaration) ((IMultipleDeclarationNode) inserted).Declarators[index];
      }
      // In every other case the inserted node is itself the new member, and its element is
      // returned.
      return (ITypeMemberDeclaration) inserted.ToElement();
    }
  }
}
