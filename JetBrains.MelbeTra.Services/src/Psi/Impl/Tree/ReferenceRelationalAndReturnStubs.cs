/*
 * Provides syntax-tree nodes for reference expressions, dotted reference names, relational
 * expressions and return statements. Resolution on reference expressions runs from Resolve through
 * ResolveUtil, symbol tables and per-context filters, and GetReferences keeps a cached array that
 * is cleared whenever the node is cloned or its subtree changes. Each node assigns a role to a
 * child by its numeric node type and, for relational expressions, also by its position. The
 * setters run under a write-lock cookie and walk the children in order with an anchor. Each then
 * replaces, inserts before, appends after or deletes one child, and returns the new child, or null
 * when it deletes one or finds an unexpected layout.
 */
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  /// <summary>
  /// Shared resolution logic for reference expressions: the node is itself the reference, so
  /// resolving, checking, naming and completion all work from this node and the symbol tables
  /// ResolveUtil builds for it.
  /// </summary>
  internal abstract class ReferenceExpressionBase: ExpressionBase, Psi.Resolve.IQualifiableReference, Psi.Impl.Resolve.IInternalReference, Psi.Resolve.ICompleteableReference {
    /// <summary>
    /// Returned by CheckResolveResult only when the element to check is null; until SetResolveError
    /// is called it holds the enum's default value.
    /// </summary>
    private ResolveErrorType myResolveErrorType;
    public abstract bool IsQualified();
    public abstract Psi.Resolve.IQualifier GetQualifier();
    public abstract string GetName();
    public abstract IReference BindTo(IDeclaredElement element);
    public void SetResolveError(ResolveErrorType error) { myResolveErrorType = error; }
    /// <summary>
    /// Built lazily by GetReferences; null means the array must be rebuilt on the next call.
    /// </summary>
    private IReference[] myCachedReferences = null;
    public ReferenceExpressionBase(short type): base(type) {}
    public override void Accept(ElementVisitor visitor) { visitor.VisitReferenceExpression((IReferenceExpression)this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitReferenceExpressionNode((IReferenceExpressionNode)this); }
    public override object Clone() {
      ReferenceExpressionBase clone = (ReferenceExpressionBase)base.Clone();
      // The copy starts without the original's array, because that array was built with the
      // original node as its owner; the copy builds its own on first use.
      clone.myCachedReferences = null;
      return clone;
    }
    public override void SubTreeChanged() {
      // Cleared before the base notification so that any edit below this node makes the next
      // GetReferences call rebuild the array.
      myCachedReferences = null;
      base.SubTreeChanged();
    }
    public override IType Type() {
      IDeclaredElement element = this.Resolve();
      // A field or property of a generic type has its type parameters as the qualifier's type has them.
      if (element != null) return Substitution.Apply(Psi.Impl.Resolve.ResolveUtil.GetType(element), ((IReferenceExpression) this).QualifierExpression);
      // An unresolved name yields the solution's Unknown predefined type rather than null, so
      // callers of Type() always get a value.
      return Predefined.GetInstance(GetManager().Solution).Type.Unknown;
    }
    /// <summary>
    /// True only when resolution yields an IConstant; an unresolved name (null) is not a constant.
    /// </summary>
    public override bool IsCompileTimeConstant() { return this.Resolve() is IConstant; }
    protected override ConstantValue CompileTimeConstantValueInternal() {
      IDeclaredElement element = this.Resolve();
      // For a resolved constant the value comes from the declaration; any other element falls back
      // to the base computation.
      if (element is IConstant) return ((IConstant)element).Value;
      return base.CompileTimeConstantValueInternal();
    }
    #region IReferenceExpression Members
    /// <summary>
    /// Looked up afresh on every call rather than stored, so it reflects the current children.
    /// </summary>
    public ITypeArgumentListNode TypeArgumentList { get { return Psi.Impl.Tree.TypeArgumentList.Of(this); } }
    /// <summary>
    /// The expression node acts as its own reference, so Reference and GetElement both return this
    /// instance.
    /// </summary>
    public IReference Reference { get { return this; } }
    public virtual ReferenceType ReferenceType { get { return Psi.ReferenceType.REFERENCE_EXPRESSION; } }
    public IElement GetElement() { return this; }
    public Psi.Resolve.ISymbolTable GetReferenceSymbolTable(bool useReferenceName) {
      return Psi.Impl.Resolve.ResolveUtil.GetSymbolTableByReference(this, useReferenceName);
    }
    public Psi.Resolve.ISymbolTable GetCompletionSymbolTable() {
      // Passing false asks for the table without the by-name restriction, and the completion
      // filters are then applied to that wider table.
      Psi.Resolve.ISymbolTable table = GetReferenceSymbolTable(false);
      return Psi.Impl.Completion.CompletionUtil.ApplyReferenceExpressionFilters(this, this, table);
    }
    /// <summary>
    /// Default resolution goes through ResolveUtil.ResolveWithCache; ResolveWithoutCache below
    /// hands this node to ResolveQualifiableReference as both the reference and the qualifiable
    /// element.
    /// </summary>
    public virtual IDeclaredElement Resolve() { return Psi.Impl.Resolve.ResolveUtil.ResolveWithCache(this); }
    public Psi.Resolve.IResolveResult ResolveWithoutCache() { return Psi.Impl.Resolve.ResolveUtil.ResolveQualifiableReference(this, this); }
    /// <summary>
    /// No adaptation is done: the table given is the table used.
    /// </summary>
    public Psi.Resolve.ISymbolTable AdaptedSymbolTable(Psi.Resolve.ISymbolTable original) { return original; }
    public virtual Psi.Resolve.IResolveResult Resolve(Psi.Resolve.ISymbolTable table, Psi.Resolve.IAccessContext context) {
      // A missing table gives the empty result instead of failing.
      if (table == null) return Psi.Impl.Resolve.ResolveResult.EMPTY;
      string name = GetName();
      // A name with type arguments (C# 2.0) names a generic type by its runtime name (List`1), or
      // else a generic method by its name.
      if (Psi.Impl.Tree.TypeArgumentList.Of(this) != null) {
        // The runtime-name lookup is tried first with filters built for the given context; only
        // when it yields no declared element is the plain name looked up below, so a match on the
        // runtime name always wins over one on the plain name.
        string runtimeName = Psi.Impl.Tree.TypeArgumentList.RuntimeName(this, name);
        Psi.Resolve.IResolveResult generic = Psi.Impl.Resolve.ResolveUtil.Filter(table, runtimeName, Psi.Impl.Resolve.ResolveUtil.ReferenceExpressionResolveFilters(this, context)).GetResolveResult(runtimeName);
        if (generic.DeclaredElement != null) return generic;
      }
      // Also the only path taken when there is no type-argument list; the filters are rebuilt here
      // for the plain name.
      table = Psi.Impl.Resolve.ResolveUtil.Filter(table, name, Psi.Impl.Resolve.ResolveUtil.ReferenceExpressionResolveFilters(this, context));
      return table.GetResolveResult(name);
    }
    /// <summary>
    /// Uses the same test as the generic branch of Resolve, so the names reported here match the
    /// names Resolve tries.
    /// </summary>
    public bool HasMultipleNames { get { return Psi.Impl.Tree.TypeArgumentList.Of(this) != null; } }
    public string[] GetAllNames() {
      if (!HasMultipleNames) return new string[] {GetName()};
      // The plain name comes first, then the runtime name; for a node without type arguments only
      // the plain name is returned.
      return new string[] {GetName(), Psi.Impl.Tree.TypeArgumentList.RuntimeName(this, GetName())};
    }
    /// <summary>
    /// For a null element the stored error is reported. Otherwise only SimpleSymbolFilter instances
    /// are checked, in filter order, and the first one that rejects the element decides the error;
    /// filters of any other kind are skipped, and OK is returned when none rejects.
    /// </summary>
    public ResolveErrorType CheckResolveResult(IDeclaredElement element, Psi.Resolve.IAccessContext context) {
      if (element == null) return myResolveErrorType;
      foreach(Psi.Resolve.ISymbolFilter filter in Psi.Impl.Resolve.ResolveUtil.ReferenceExpressionResolveFilters(this, context)) {
        Psi.Impl.Resolve.SimpleSymbolFilter simpleFilter = filter as Psi.Impl.Resolve.SimpleSymbolFilter;
        if (simpleFilter != null) {
          if (!simpleFilter.Accepts(element)) return simpleFilter.ErrorType;
        }
      }
      return ResolveErrorType.OK;
    }
    /// <summary>
    /// Casts this node to IAccessContext, so a concrete subclass must implement that interface or
    /// the cast throws InvalidCastException.
    /// </summary>
    public virtual ResolveErrorType CheckResolveResult() { return CheckResolveResult(this.Resolve(), (Psi.Resolve.IAccessContext)this); }
    public override IReference[] GetReferences() {
      // The array combines this node's own references with the base ones and is reused until Clone
      // or SubTreeChanged clears it.
      if (myCachedReferences == null) myCachedReferences = SharedImplUtil.CreateReferencesArray(this, base.GetReferences());
      return myCachedReferences;
    }
    #endregion
    #region IExpression Members
    public override Psi.Resolve.ISymbolTable GetSymbolTable() {
      // Member lookup after this expression depends on what it resolves to.
      IDeclaredElement element = this.Resolve();
      INamespace ns = element as INamespace;
      // A namespace's members are gathered for the containing project, so the same namespace can
      // give different tables in different projects.
      if (ns != null) return Psi.Impl.Resolve.ResolveUtil.GetSymbolTableByNamespace(ns, GetContainingProject());
      return Psi.Impl.Resolve.ResolveUtil.GetSymbolTable(element);
    }
    /// <summary>
    /// Decides how a following member access is treated.
    /// </summary>
    public override Psi.Resolve.QualifierKind GetKind() {
      IDeclaredElement element = this.Resolve();
      if (element is INamespace) return Psi.Resolve.QualifierKind.NAMESPACE;
      if (element is ITypeElement) return Psi.Resolve.QualifierKind.TYPE;
      // An unresolved name (null) also falls through to OBJECT, since the type tests are false for
      // null.
      return Psi.Resolve.QualifierKind.OBJECT;
    }
    #endregion
    #region IExpression Members (Resolved)
    public override bool Resolved { get { return this.Resolve() != null; } }
    #endregion
  }

  /// <summary>
  /// Concrete reference-expression node with node type 254; it lays out its children by type and
  /// edits the name child.
  /// </summary>
  internal abstract class ReferenceExpressionStub: ReferenceExpressionBase {
    public const ChildRole CSHARP_REFERENCE = ChildRole.CSHARP_REFERENCE;
    public const ChildRole CSHARP_DOT = ChildRole.CSHARP_DOT;
    public ReferenceExpressionStub(): base(254) {}

    #region IReferenceExpression Members
    /// <summary>
    /// Only children of type 5 (reference role) and type 97 (dot role) get a role; every other
    /// child gets NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) { 
        case 5: return CSHARP_REFERENCE;
        case 97: return CSHARP_DOT;
      }
      return ChildRole.NONE;
    }

    public IIdentifierNode NameIdentifier { get { return (IIdentifierNode)FindChildByRole(ChildRole.CSHARP_REFERENCE); } }
    /// <summary>
    /// Climbs at most one level: the result is non-null only when the parent is an ArgumentStub and
    /// this node fills its CSHARP_ARGUMENT_EXPR slot.
    /// </summary>
    public IArgument ContainerArgument {
      get {
        CompositeElement root = this;
        if (root.parent is ArgumentStub) {
          if (root.parent.GetChildRole(root) != ChildRole.CSHARP_ARGUMENT_EXPR) return null;
          else root = root.parent;
        } else return null;
        return (IArgument)root;
      }
    }

    /// <summary>
    /// Only the first child is examined. When it is absent, param is added as the first child. When
    /// it has type 5, a non-null param replaces it and null deletes it. Any other first child
    /// leaves the node unchanged and returns null.
    /// </summary>
    public virtual IIdentifierNode SetNameIdentifier(IIdentifierNode param) {
      TreeElement anchor = null;
      TreeElement firstChild = null;
      TreeElement res;
      // The cookie is disposed when the using block ends, so the lock also covers the early return
      // below.
      using(WriteLockCookie.Create(IsPhysical())) {
        anchor = null;
        res = null;
        firstChild = this.GetNextFilteredChild(anchor);
        if (firstChild == null || firstChild.type == 5) { firstChild = this.GetNextFilteredChild(anchor);
          if (firstChild == null) { res = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param); }
          else if (firstChild.type == 5) {
            if (param != null) { res = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param); }
            else { anchor = this.GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild); }
          }
          else { res = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param); anchor = firstChild; }
        }
        else if (firstChild.type != 196) return null;
        // Returns the inserted or replacing node, or null after a deletion.
        return (IIdentifierNode)res;
      }
    }
    public override string ToString() {return "IReferenceExpression";}
    #endregion
  }

  /// <summary>
  /// Dotted-name node with node type 255; a qualified name keeps its qualifier as a nested node of
  /// the same type, so A.B.C nests A.B inside the outer name.
  /// </summary>
  internal abstract class ReferenceNameStub: CompositeElement {
    public const ChildRole QUALIFIER = ChildRole.CSHARP_ARGUMENT_EXPR;
    public const ChildRole CSHARP_DOT = ChildRole.CSHARP_DOT;
    public const ChildRole CSHARP_REFERENCE = ChildRole.CSHARP_REFERENCE;
    public ReferenceNameStub(): base(255) {}

    #region IReferenceName Members
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
        case 97: return CSHARP_DOT;
        case 5: return CSHARP_REFERENCE;
        // The qualifier is recognised purely by the child having this node's own type 255, and it
        // is stored under the CSHARP_ARGUMENT_EXPR role.
        case 255: return QUALIFIER;
      }
      return ChildRole.NONE;
    }
    public ITokenNode Dot { get { return (ITokenNode)FindChildByRole(CSHARP_DOT); } }
    public IIdentifierNode NameIdentifier { get { return (IIdentifierNode)FindChildByRole(ChildRole.CSHARP_REFERENCE); } }
    /// <summary>
    /// Searches the same CSHARP_ARGUMENT_EXPR role as QUALIFIER and as the Qualifier property
    /// below; the two differ only in the interface they cast to.
    /// </summary>
    public IReferenceNameNode QualifierInternal { get { return (IReferenceNameNode)FindChildByRole(ChildRole.CSHARP_ARGUMENT_EXPR); } }
    
    /// <summary>
    /// Non-null only when the parent is an AttributeStub and this name fills its CSHARP_REFERENCE
    /// slot.
    /// </summary>
    public IAttribute ContainingAttribute {
      get {
        CompositeElement root = this;
        if (root.parent is AttributeStub) {
          if (root.parent.GetChildRole(root) != ChildRole.CSHARP_REFERENCE) return null;
          else root = root.parent;
        } else return null;
        return (IAttribute)root;
      }
    }
    /// <summary>
    /// Climbs exactly two levels: the name must be the CSHARP_TYPE child of a
    /// DeclaredTypeUsageStub, which in turn must be the CSHARP_TYPE child of an
    /// ObjectCreationExpressionStub; any other layout returns null.
    /// </summary>
    public IObjectCreationExpression ContainingCreationExpression {
      get {
        CompositeElement root = this;
        if (root.parent is DeclaredTypeUsageStub) {
          if (root.parent.GetChildRole(root) != ChildRole.CSHARP_TYPE) return null;
          else root = root.parent;
        } else return null;
        if (root.parent is ObjectCreationExpressionStub) {
          if (root.parent.GetChildRole(root) != ChildRole.CSHARP_TYPE) return null;
          else root = root.parent;
        } else return null;
        return (IObjectCreationExpression)root;
      }
    }

    public IReferenceName Qualifier {
      get {
        CompositeElement root = this;
        IReferenceName name = null;
        // An unqualified name has no child in this role, so null is returned.
        TreeElement firstChild = root.FindChildByRole(ChildRole.CSHARP_ARGUMENT_EXPR);
        if (firstChild != null) name = (IReferenceName)firstChild;
        return name;
      }
    }

    /// <summary>
    /// Works only on a qualified name: the first child must be a type-255 qualifier, otherwise
    /// nothing changes and null is returned. For children [A, dot, B], SetNameIdentifier(C) moves
    /// the anchor to A, then to the dot, then replaces B by C and returns C.
    /// </summary>
    public virtual IIdentifierNode SetNameIdentifier(IIdentifierNode param) {
      TreeElement anchor = null;
      TreeElement firstChild = null;
      TreeElement res;
      using(WriteLockCookie.Create(IsPhysical())) {
        anchor = null;
        res = null;
        firstChild = this.GetNextFilteredChild(anchor);
        // A node with no children has no qualifier to attach a name to.
        if (firstChild == null) { return (IIdentifierNode)res; }
        else if (firstChild.type == 255) { anchor = firstChild; }
        else return (IIdentifierNode)res;
        firstChild = this.GetNextFilteredChild(anchor);
        // With only a qualifier present, as in the single child A, a new type-97 dot is created
        // after it, and the name is then appended after that dot, giving A.C.
        if (firstChild == null) { res = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateTreeElement(97)); }
        else if (firstChild.type == 97) {
          // A null param also deletes the existing dot, so the qualifier is left without a
          // separator. The anchor stays on the qualifier, so the name after it is deleted below.
          if (param != null) { anchor = firstChild; }
          else { ModifyUtil.DeleteChild(firstChild); }
        }
        else return (IIdentifierNode)res;
        // The anchor is now the dot, or the qualifier when the dot was deleted, so the name is
        // placed immediately after it.
        firstChild = this.GetNextFilteredChild(anchor);
        // This step always overwrites res with the added or replacing node, so the dot stored
        // above is never returned; only a deletion leaves res null.
        if (firstChild == null) { res = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param); }
        else if (firstChild.type == 5) {
          if (param != null) { res = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param); }
          else { anchor = this.GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild); }
        }
        else { res = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param); anchor = firstChild; }
        return (IIdentifierNode)res;
      }
    }

    /// <summary>
    /// Edits only the leading slot: with no children param becomes the first child, an existing
    /// type-255 qualifier is replaced or, for null, deleted on its own, and any other first child
    /// gets param inserted before it without a dot being added.
    /// </summary>
    public virtual IReferenceName SetQualifier(IReferenceName param) {
      TreeElement anchor = null;
      TreeElement firstChild = null;
      TreeElement res;
      using(WriteLockCookie.Create(IsPhysical())) {
        anchor = null;
        res = null;
        firstChild = this.GetNextFilteredChild(anchor);
        if (firstChild == null) { res = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param); }
        else if (firstChild.type == 255) {
          if (param != null) { res = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, (ITreeNode)param); }
          else { anchor = this.GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild); }
        }
        else { res = (TreeElement)ModifyUtil.AddChildBefore(firstChild, (ITreeNode)param); anchor = firstChild; }
        return (IReferenceName)res;
      }
    }
    /// <summary>
    /// Fixed text naming the interface, not the source text of the name.
    /// </summary>
    public override string ToString() {return "IReferenceName";}
    #endregion
  }


  /// <summary>
  /// Binary comparison node with node type 256; its layout is operand, one of four operator tokens,
  /// operand.
  /// </summary>
  internal class RelationalExpressionStub: BinaryExpressionBase, IRelationalExpressionNode, IRelationalExpression {
    public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
    public const ChildRole OP_SIGN = ChildRole.CSHARP_OP;
    public const ChildRole CSHARP_OP2 = ChildRole.CSHARP_OP2;
    internal RelationalExpressionStub(): base(256) {}
    public override void Accept(ElementVisitor visitor) { visitor.VisitRelationalExpression(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitRelationalExpressionNode(this); }

    #region IRelationalExpression Members
    /// <summary>
    /// Children of types 115, 99, 100 and 114 get OP_SIGN wherever they stand; every other child
    /// gets its role from its position.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
        case 115:
        case 99:
        case 100:
        case 114: return OP_SIGN;
      }
      // The walk starts at the first child and advances one child per slot, so a child is matched
      // only if all earlier slots have the expected types.
      TreeElement prev = this.GetNextFilteredChild(null);
      if (prev == null) return ChildRole.NONE;
      // A node that is not a direct child of this expression gets no role.
      if (child.parent != this) return ChildRole.NONE;
      // The first child must be one of the operand node types listed here; this set includes 254
      // and 256, the types of reference expressions and of this node itself, so nested comparisons
      // are operands too.
      if (prev.type == 164 ||
        prev.type == 167 ||
        prev.type == 169 ||
        prev.type == 170 ||
        prev.type == 175 ||
        prev.type == 176 ||
        prev.type == 177 ||
        prev.type == 178 ||
        prev.type == 181 ||
        prev.type == 183 ||
        prev.type == 187 ||
        prev.type == 188 ||
        prev.type == 189 ||
        prev.type == 200 ||
        prev.type == 206 ||
        prev.type == 226 ||
        prev.type == 227 ||
        prev.type == 231 ||
        prev.type == 242 ||
        prev.type == 245 ||
        prev.type == 248 ||
        prev.type == 249 ||
        prev.type == 254 ||
        prev.type == 256 ||
        prev.type == 258 ||
        prev.type == 264 ||
        prev.type == 268 ||
        prev.type == 269 ||
        prev.type == 270 ||
        prev.type == 272 ||
        prev.type == 277 ||
        prev.type == 278 ||
        prev.type == 279) {
        // The first operand slot matches only when the child asked about is the first child.
        if (prev == child) return CSHARP_OP1;
        prev = this.GetNextFilteredChild(prev);
        if (prev == null) return ChildRole.NONE;
      } else return ChildRole.NONE;
      // The second slot must hold one of the four operator types; whichever it is, the child asked
      // about matches only if it is that node, and the walk then moves past it.
      if (prev.type == 100) {
        if (prev.type == 100) {
          if (prev == child) return OP_SIGN;
          prev = this.GetNextFilteredChild(prev);
          if (prev == null) return ChildRole.NONE;
        } else return ChildRole.NONE;
      }
      else if (prev.type == 99) {
        if (prev.type == 99) {
          if (prev == child) return OP_SIGN;
          prev = this.GetNextFilteredChild(prev);
          if (prev == null) return ChildRole.NONE;
        } else return ChildRole.NONE;
      }
      else if (prev.type == 114) {
        if (prev.type == 114) {
          if (prev == child) return OP_SIGN;
          prev = this.GetNextFilteredChild(prev);
          if (prev == null) return ChildRole.NONE;
        } else return ChildRole.NONE;
      }
      else if (prev.type == 115) {
        if (prev.type == 115) {
          if (prev == child) return OP_SIGN;
          prev = this.GetNextFilteredChild(prev);
          if (prev == null) return ChildRole.NONE;
        } else return ChildRole.NONE;
      }
      else return ChildRole.NONE;
      // The third slot uses the same operand set. For children [x, op, y], asking about y passes x
      // and op and returns CSHARP_OP2 here.
      if (prev.type == 164 ||
        prev.type == 167 ||
        prev.type == 169 ||
        prev.type == 170 ||
        prev.type == 175 ||
        prev.type == 176 ||
        prev.type == 177 ||
        prev.type == 178 ||
        prev.type == 181 ||
        prev.type == 183 ||
        prev.type == 187 ||
        prev.type == 188 ||
        prev.type == 189 ||
        prev.type == 200 ||
        prev.type == 206 ||
        prev.type == 226 ||
        prev.type == 227 ||
        prev.type == 231 ||
        prev.type == 242 ||
        prev.type == 245 ||
        prev.type == 248 ||
        prev.type == 249 ||
        prev.type == 254 ||
        prev.type == 256 ||
        prev.type == 258 ||
        prev.type == 264 ||
        prev.type == 268 ||
        prev.type == 269 ||
        prev.type == 270 ||
        prev.type == 272 ||
        prev.type == 277 ||
        prev.type == 278 ||
        prev.type == 279) {
        if (prev == child) return CSHARP_OP2;
        prev = this.GetNextFilteredChild(prev);
        if (prev == null) return ChildRole.NONE;
      } else return ChildRole.NONE;
      // Reached only when the child asked about comes after the third slot, so extra trailing
      // children get no role.
      return ChildRole.NONE;
    }

    /// <summary>
    /// The three accessors find children through GetChildRole, so they return null whenever the
    /// layout does not match the positional rules above.
    /// </summary>
    public IExpression LeftOperand { get { return (IExpression)FindChildByRole(ChildRole.CSHARP_OP1); } }
    public ITokenNode OperationSign { get { return (ITokenNode)FindChildByRole(ChildRole.CSHARP_OP); } }
    public IExpression RightOperand { get { return (IExpression)FindChildByRole(ChildRole.CSHARP_OP2); } }
    /// <summary>
    /// Edits the first slot: with no children param becomes the only child; an operand first child
    /// is replaced or, for null, deleted; any other first child, such as a bare operator, gets
    /// param inserted before it.
    /// </summary>
    public virtual IExpression SetLeftOperand(IExpression param) {
      TreeElement anchor = null;
      TreeElement firstChild = null;
      TreeElement res;
      using(WriteLockCookie.Create(IsPhysical())) {
        anchor = null;
        res = null;
        firstChild = this.GetNextFilteredChild(anchor);
        // Appending to an empty node makes param the first child, which GetChildRole then reports
        // as CSHARP_OP1.
        if (firstChild == null) { res = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param); }
        else if (firstChild.type == 169 ||
          firstChild.type == 175 ||
          firstChild.type == 264 ||
          firstChild.type == 277 ||
          firstChild.type == 242 ||
          firstChild.type == 245 ||
          firstChild.type == 189 ||
          firstChild.type == 183 ||
          firstChild.type == 170 ||
          firstChild.type == 164 ||
          firstChild.type == 278 ||
          firstChild.type == 226 ||
          firstChild.type == 231 ||
          firstChild.type == 227 ||
          firstChild.type == 256 ||
          firstChild.type == 176 ||
          firstChild.type == 249 ||
          firstChild.type == 187 ||
          firstChild.type == 258 ||
          firstChild.type == 269 ||
          firstChild.type == 206 ||
          firstChild.type == 177 ||
          firstChild.type == 272 ||
          firstChild.type == 254 ||
          firstChild.type == 268 ||
          firstChild.type == 181 ||
          firstChild.type == 248 ||
          firstChild.type == 270 ||
          firstChild.type == 200 ||
          firstChild.type == 279 ||
          firstChild.type == 167 ||
          firstChild.type == 178 ||
          firstChild.type == 188) {
          if (param != null) { res = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, (ITreeNode)param); }
          else { anchor = this.GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild); }
        }
        else { res = (TreeElement)ModifyUtil.AddChildBefore(firstChild, (ITreeNode)param); anchor = firstChild; }
        // Returns the new node, or null when the operand was deleted.
        return (IExpression)res;
      }
    }
    /// <summary>
    /// Requires an operand followed by an operator; if either is missing or of the wrong type,
    /// nothing changes and null is returned. Only then is the third slot edited.
    /// </summary>
    public virtual IExpression SetRightOperand(IExpression param) {
      TreeElement anchor = null;
      TreeElement firstChild = null;
      TreeElement res;
      using(WriteLockCookie.Create(IsPhysical())) {
        anchor = null;
        res = null;
        firstChild = this.GetNextFilteredChild(anchor);
        // A node without children has no operator to attach a right operand to.
        if (firstChild == null) { return (IExpression)res; }
        else if (firstChild.type == 169 ||
          firstChild.type == 175 ||
          firstChild.type == 264 ||
          firstChild.type == 277 ||
          firstChild.type == 242 ||
          firstChild.type == 245 ||
          firstChild.type == 189 ||
          firstChild.type == 183 ||
          firstChild.type == 170 ||
          firstChild.type == 164 ||
          firstChild.type == 278 ||
          firstChild.type == 226 ||
          firstChild.type == 231 ||
          firstChild.type == 227 ||
          firstChild.type == 256 ||
          firstChild.type == 176 ||
          firstChild.type == 249 ||
          firstChild.type == 187 ||
          firstChild.type == 258 ||
          firstChild.type == 269 ||
          firstChild.type == 206 ||
          firstChild.type == 177 ||
          firstChild.type == 272 ||
          firstChild.type == 254 ||
          firstChild.type == 268 ||
          firstChild.type == 181 ||
          firstChild.type == 248 ||
          firstChild.type == 270 ||
          firstChild.type == 200 ||
          firstChild.type == 279 ||
          firstChild.type == 167 ||
          firstChild.type == 178 ||
          firstChild.type == 188) { anchor = firstChild; }
        else return (IExpression)res;
        // The child after the left operand must be one of the four operator types; each branch
        // re-reads that same child and moves the anchor onto it.
        firstChild = this.GetNextFilteredChild(anchor);
        if (firstChild == null) { return (IExpression)res; }
        else if (firstChild.type == 100) { firstChild = this.GetNextFilteredChild(anchor);
          if (firstChild == null) { return (IExpression)res; }
          else if (firstChild.type == 100) { anchor = firstChild; }
          else return (IExpression)res;
        }
        else if (firstChild.type == 99) { firstChild = this.GetNextFilteredChild(anchor);
          if (firstChild == null) { return (IExpression)res; }
          else if (firstChild.type == 99) { anchor = firstChild; }
          else return (IExpression)res;
        }
        else if (firstChild.type == 114) { firstChild = this.GetNextFilteredChild(anchor);
          if (firstChild == null) { return (IExpression)res; }
          else if (firstChild.type == 114) { anchor = firstChild; }
          else return (IExpression)res;
        }
        else if (firstChild.type == 115) { firstChild = this.GetNextFilteredChild(anchor);
          if (firstChild == null) { return (IExpression)res; }
          else if (firstChild.type == 115) { anchor = firstChild; }
          else return (IExpression)res;
        }
        else return null;
        // For [x, op] the anchor is op and nothing follows, so param is appended; for [x, op, y],
        // y is replaced or, for null, deleted.
        firstChild = this.GetNextFilteredChild(anchor);
        if (firstChild == null) { res = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param); }
        else if (firstChild.type == 169 ||
          firstChild.type == 175 ||
          firstChild.type == 264 ||
          firstChild.type == 277 ||
          firstChild.type == 242 ||
          firstChild.type == 245 ||
          firstChild.type == 189 ||
          firstChild.type == 183 ||
          firstChild.type == 170 ||
          firstChild.type == 164 ||
          firstChild.type == 278 ||
          firstChild.type == 226 ||
          firstChild.type == 231 ||
          firstChild.type == 227 ||
          firstChild.type == 256 ||
          firstChild.type == 176 ||
          firstChild.type == 249 ||
          firstChild.type == 187 ||
          firstChild.type == 258 ||
          firstChild.type == 269 ||
          firstChild.type == 206 ||
          firstChild.type == 177 ||
          firstChild.type == 272 ||
          firstChild.type == 254 ||
          firstChild.type == 268 ||
          firstChild.type == 181 ||
          firstChild.type == 248 ||
          firstChild.type == 270 ||
          firstChild.type == 200 ||
          firstChild.type == 279 ||
          firstChild.type == 167 ||
          firstChild.type == 178 ||
          firstChild.type == 188) {
          if (param != null) { res = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, (ITreeNode)param); }
          else { anchor = this.GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild); }
        }
        else { res = (TreeElement)ModifyUtil.AddChildBefore(firstChild, (ITreeNode)param); anchor = firstChild; }
        // Returns the added or replacing node, or null when the right operand was deleted or the
        // layout check failed.
        return (IExpression)res;
      }
    }
    /// <summary>
    /// Fixed text naming the interface, not the expression's source text.
    /// </summary>
    public override string ToString() {return "IRelationalExpression";}
    #endregion
  }

  /// <summary>
  /// Return-statement node with node type 257, made of the keyword child of type 64, an optional
  /// value, and a type-95 semicolon.
  /// </summary>
  internal class ReturnStatementStub: StatementBase, IReturnStatementNode, IReturnStatement {
    /// <summary>
    /// The keyword is held under the CSHARP_ARGUMENT_EXPR role and the value under CSHARP_OP, so
    /// ReturnKeyword and Value search those roles.
    /// </summary>
    public const ChildRole KEYWORD = ChildRole.CSHARP_ARGUMENT_EXPR;
    public const ChildRole EXPR = ChildRole.CSHARP_OP;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
    internal ReturnStatementStub(): base(257) {}
    public override void Accept(ElementVisitor visitor) { visitor.VisitReturnStatement(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitReturnStatementNode(this); }

    #region IReturnStatement Members
    /// <summary>
    /// Roles depend on the child's type alone, not its position: type 64 is the keyword, type 95
    /// the semicolon, and the listed operand types, the same set RelationalExpressionStub uses, are
    /// the value.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
        case 64: return KEYWORD;
        case 95: return CSHARP_SEMICOLON;
        case 164:
        case 167:
        case 169:
        case 170:
        case 175:
        case 176:
        case 177:
        case 178:
        case 181:
        case 183:
        case 187:
        case 188:
        case 189:
        case 200:
        case 206:
        case 226:
        case 227:
        case 231:
        case 242:
        case 245:
        case 248:
        case 249:
        case 254:
        case 256:
        case 258:
        case 264:
        case 268:
        case 269:
        case 270:
        case 272:
        case 277:
        case 278:
        case 279: return EXPR;
      }
      return ChildRole.NONE;
    }

    public ITokenNode ReturnKeyword { get { return (ITokenNode)FindChildByRole(ChildRole.CSHARP_ARGUMENT_EXPR); } }
    public ITokenNode Semicolon { get { return (ITokenNode)FindChildByRole(CSHARP_SEMICOLON); } }
    /// <summary>
    /// Null for a bare return, since no child then has an operand type.
    /// </summary>
    public IExpression Value { get { return (IExpression)FindChildByRole(EXPR); } }
    /// <summary>
    /// Requires the keyword as the first child, or nothing changes and null is returned. For
    /// [keyword, semicolon], SetValue(e) finds the semicolon in the second slot and inserts e
    /// before it, giving [keyword, e, semicolon].
    /// </summary>
    public virtual IExpression SetValue(IExpression param) {
      TreeElement anchor = null;
      TreeElement firstChild = null;
      TreeElement res;
      using(WriteLockCookie.Create(IsPhysical())) {
        anchor = null;
        res = null;
        firstChild = this.GetNextFilteredChild(anchor);
        if (firstChild == null) { return (IExpression)res; }
        else if (firstChild.type == 64) { anchor = firstChild; }
        else return (IExpression)res;
        firstChild = this.GetNextFilteredChild(anchor);
        // With only the keyword present, the value is appended after it.
        if (firstChild == null) { res = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param); }
        else if (firstChild.type == 169 ||
          firstChild.type == 175 ||
          firstChild.type == 264 ||
          firstChild.type == 277 ||
          firstChild.type == 242 ||
          firstChild.type == 245 ||
          firstChild.type == 189 ||
          firstChild.type == 183 ||
          firstChild.type == 170 ||
          firstChild.type == 164 ||
          firstChild.type == 278 ||
          firstChild.type == 226 ||
          firstChild.type == 231 ||
          firstChild.type == 227 ||
          firstChild.type == 256 ||
          firstChild.type == 176 ||
          firstChild.type == 249 ||
          firstChild.type == 187 ||
          firstChild.type == 258 ||
          firstChild.type == 269 ||
          firstChild.type == 206 ||
          firstChild.type == 177 ||
          firstChild.type == 272 ||
          firstChild.type == 254 ||
          firstChild.type == 268 ||
          firstChild.type == 181 ||
          firstChild.type == 248 ||
          firstChild.type == 270 ||
          firstChild.type == 200 ||
          firstChild.type == 279 ||
          firstChild.type == 167 ||
          firstChild.type == 178 ||
          firstChild.type == 188) {
          // An existing value is replaced, or for a null param deleted, which turns the statement
          // into a bare return.
          if (param != null) { res = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, (ITreeNode)param); }
          else { anchor = this.GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild); }
        }
        else { res = (TreeElement)ModifyUtil.AddChildBefore(firstChild, (ITreeNode)param); anchor = firstChild; }
        // Returns the inserted or replacing value node, or null after a deletion or a failed
        // keyword check.
        return (IExpression)res;
      }
    }
    /// <summary>
    /// Fixed text naming the interface, not the statement's source text.
    /// </summary>
    public override string ToString() {return "IReturnStatement";}
    #endregion
  }
}
