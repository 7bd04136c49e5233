/*
 * Implements a possibly qualified type or namespace name that is its own reference, qualifier and
 * access context. GetAllNames and HasMultipleNames decide which spellings are looked up. The
 * private Resolve filters a symbol table by name with type-or-namespace, import, access and
 * overriding filters, and inside an attribute uses the attribute filter in place of the pre-import
 * filter. The access context members derive qualifier kind, qualifier type and staticness from the
 * qualifier and the enclosing member. Inside an object creation, GetReferences also returns a
 * cached ConstructorReference before the name itself.
 */
using System;
using JetBrains.MelbeTra.Psi.Impl.Completion;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal partial class ReferenceName : ReferenceNameStub, IReferenceName, IReferenceNameNode, IInternalReference, IQualifiableReference, ICompleteableReference, IAccessContext, IQualifier
  {
    /// <summary>
    /// Built on first use by GetReferences, and only for names inside an object creation
    /// expression.
    /// </summary>
    private ConstructorReference myConstructorReference;
    /// <summary>
    /// Error kind that CheckResolveResult returns when nothing resolves; it keeps the enum default
    /// until SetResolveError is called.
    /// </summary>
    private ResolveErrorType myResolveErrorType;

    public void SetResolveError(ResolveErrorType error)
    {
      myResolveErrorType = error;
    }

    #region TreeChildren
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitReferenceName(this);
    }
    
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitReferenceNameNode(this);
    }

    public override object Clone()
    {
      ReferenceName result = (ReferenceName) base.Clone();
      // The cached constructor reference was created for the original node, so the copy drops it
      // and GetReferences builds a new one for the copy.
      result.myConstructorReference = null;
      return result;
    }

    #endregion TreeChildren

    #region IQualifiableReference members

    public string ShortName
    {
      get
      {
        IIdentifierNode name = NameIdentifier;
        return name != null ? name.Name : SharedImplUtil.MISSING_DECLARATION_NAME;
      }
    }

    public string QualifiedName
    {
      get
      {
        IReferenceName qualifier = Qualifier;
        // Recurses through qualifiers: a qualifier System.Collections with short name Generic
        // gives System.Collections.Generic.
        return qualifier == null ? ShortName : (qualifier.QualifiedName + "." + ShortName);
      }
    }

    public ReferenceType ReferenceType
    {
      get { return ReferenceType.REFERENCE_NAME; }
    }

    public IAccessContext GetAccessContext()
    {
      return this;
    }

    public bool IsQualified()
    {
      return GetQualifier() != null;
    }

    public IQualifier GetQualifier()
    {
      // The cast assumes the Qualifier node also implements IQualifier.
      return (IQualifier) Qualifier;
    }

    #endregion

    #region IReferenceName members

    TextRange IReference.GetRange()
    {
      IIdentifierNode name = NameIdentifier;
      return name != null ? name.GetRange() : TextRange.InvalidRange;
    }

    public IElement GetElement()
    {
      return this;
    }

    public string GetName()
    {
      IIdentifierNode name = NameIdentifier;
      // Unlike ShortName, the identifier text is normalized by ResolveUtil.ReferenceName.
      return name != null ? ResolveUtil.ReferenceName(name.Name) : SharedImplUtil.MISSING_DECLARATION_NAME;
    }

    /// <summary>
    /// A name with type arguments (C# 2.0) is looked up by its runtime name, as List`1, and, for
    /// a generic type of the sources, as written.
    /// </summary>
    private bool IsGeneric
    {
      get { return TypeArgumentList.Of(this) != null; }
    }

    public bool HasMultipleNames
    {
      get
      {
        // Generic names always have several spellings; otherwise only a name inside an attribute
        // does, and only when it is non-empty and does not start with the verbatim prefix @.
        if (IsGeneric)
          return true;
        if (ContainingAttribute == null)
          return false;
        if (NameIdentifier == null)
          return false;
        string name = NameIdentifier.Name;
        return name != null && name.Length > 0 && name[0] != '@';
      }
    }

    public string[] GetAllNames()
    {
      string name = GetName();
      // The runtime name comes first, then the name as written.
      if (IsGeneric)
        return new string[] {TypeArgumentList.RuntimeName(this, name), name};
      if (!HasMultipleNames)
        return new string[] {name};

      // Example: Obsolete inside an attribute is looked up as Obsolete and ObsoleteAttribute.
      return new string[] {name, name + "Attribute"};
    }

    public ISymbolTable GetReferenceSymbolTable(bool useReferenceName)
    {
      return ResolveUtil.GetSymbolTableByReference(this, useReferenceName);
    }

    public IDeclaredElement Resolve()
    {
      return ResolveUtil.ResolveWithCache(this);
    }

    public IResolveResult ResolveWithoutCache()
    {
      return ResolveUtil.ResolveQualifiableReference(this, this);
    }

    public ISymbolTable AdaptedSymbolTable(ISymbolTable original)
    {
      // A null table stays null; only non-generic attribute names get the
      // AttributeSymbolTableAdapter, and every other table is returned unchanged.
      if (original == null)
        return null;
      if (!HasMultipleNames || IsGeneric)
        return original;
      return new AttributeSymbolTableAdapter(original);
    }

    public IResolveResult Resolve(ISymbolTable table, IAccessContext context)
    {
      // With no table there is nothing to resolve against.
      if (table == null)
        return ResolveResult.EMPTY;
      if (IsGeneric)
      {
        string runtimeName = TypeArgumentList.RuntimeName(this, GetName());
        // If neither the runtime name nor a matching candidate gives an element, resolution falls
        // through to the plain name.
        IResolveResult generic = Resolve(table, context, runtimeName);
        if (generic.DeclaredElement != null)
          return generic;
        // The table holds both names: the type of the runtime name wins over a type of the plain
        // one (KeyValuePair`2 and the static class KeyValuePair).
        foreach (IDeclaredElementInfo candidate in generic.Candidates)
          if (candidate.ShortName == runtimeName)
            return new ResolveResult(candidate.GetDeclaredElement(), ResolveErrorType.OK);
      }
      return Resolve(table, context, GetName());
    }

    private IResolveResult Resolve(ISymbolTable table, IAccessContext context, string name)
    {
      // Inside an attribute, AttributeFilter takes the place of PreImportedElementsFilter; the
      // other filters match the non-attribute case.
      if (ContainingAttribute != null)
      {
        table = ResolveUtil.Filter(table, name,
          TypeOrNamespaceFilter.INSTANCE,
          AttributeFilter.INSTANCE,
          ImportedElementsFilter.INSTANCE,
          SameElementsFilter.INSTANCE,
          new AccessRightsFilter(this),
          OverriddenFilter.INSTANCE);
      }
      else
      {
        table = ResolveUtil.Filter(table, name,
          TypeOrNamespaceFilter.INSTANCE,
          PreImportedElementsFilter.INSTANCE,
          ImportedElementsFilter.INSTANCE,
          SameElementsFilter.INSTANCE,
          new AccessRightsFilter(this),
          OverriddenFilter.INSTANCE);
      }
      return table.GetResolveResult(name);
    }

    public ISymbolTable GetCompletionSymbolTable()
    {
      ISymbolTable result = GetReferenceSymbolTable(false);
      // Completion starts from the table built without the reference name, then applies the
      // filters for reference names.
      return CompletionUtil.ApplyReferenceNameFilters(this, result);
    }

    public ResolveErrorType CheckResolveResult()
    {
      // Checks run in order: unresolved names return the stored error, then type-or-namespace,
      // then access rights, then the attribute check, which applies only inside an attribute.
      IDeclaredElement declaredElement = Resolve();
      if (declaredElement == null)
        return myResolveErrorType;

      if (!TypeOrNamespaceFilter.INSTANCE.Accepts(declaredElement))
        return ResolveErrorType.TYPE_OR_NAMESPACE_EXPECTED;

      if (!new AccessRightsFilter(this).Accepts(declaredElement))
        return ResolveErrorType.ACCESS_RIGHTS;

      if (ContainingAttribute != null && !AttributeFilter.INSTANCE.Accepts(declaredElement))
        return ResolveErrorType.IS_NOT_ATTRIBUTE;

      return ResolveErrorType.OK;
    }

    public IReference BindTo(IDeclaredElement element)
    {
      return ReferenceUtil.BindReferenceTo(this, element, NameIdentifier);
    }

    public IReference Reference
    {
      get { return this; }
    }

    public virtual ISymbolTable GetSymbolTable()
    {
      // A namespace gives a table limited to the containing project; any other element gives its
      // own symbol table.
      IDeclaredElement element = Resolve();
      INamespace ns = element as INamespace;
      if (ns != null)
        return ResolveUtil.GetSymbolTableByNamespace(ns, GetContainingProject());
      return ResolveUtil.GetSymbolTable(element);
    }

    public QualifierKind GetKind()
    {
      // NAMESPACE only when the name resolves to a namespace; every other case, unresolved ones
      // included, reports TYPE.
      return Resolved && Reference.Resolve() is INamespace
        ? QualifierKind.NAMESPACE
        : QualifierKind.TYPE;
    }

    public bool Resolved
    {
      get
      {
        // A namespace always counts as resolved; any other element counts only when its type is
        // not the solution's Unknown type.
        IDeclaredElement declaredElement = Reference.Resolve();
        if (declaredElement == null)
          return false;

        if (declaredElement is INamespace)
          return true;

        return !ResolveUtil.GetType(declaredElement).Equals(Predefined.GetInstance(GetManager().Solution).Type.Unknown);
      }
    }

    public override IReference[] GetReferences()
    {
      // The constructor reference is created once and kept until Clone clears it; outside an
      // object creation none is made.
      if (myConstructorReference == null)
      {
        IObjectCreationExpression objectCreation = ContainingCreationExpression;
        if (objectCreation != null)
          myConstructorReference = new ConstructorReference(this, objectCreation);
      }
      if (myConstructorReference != null)
      {
        IReference[] refs = base.GetReferences();
        // Order is constructor reference, this name, then the base references; this path builds
        // the array directly instead of using SharedImplUtil.CreateReferencesArray.
        IReference[] referencesWithCreation = new IReference[refs.Length + 2];
        referencesWithCreation[0] = myConstructorReference;
        referencesWithCreation[1] = this;
        refs.CopyTo(referencesWithCreation, 2);
        return referencesWithCreation;
      }
      return SharedImplUtil.CreateReferencesArray(this, base.GetReferences());
    }
    #endregion

    #region IAccessContext{TReferenceName} Implementation

    public QualifierKind GetQualifierKind()
    {
      // An unqualified name reports NONE; otherwise the qualifier decides between namespace and
      // type.
      return !IsQualified()
        ? QualifierKind.NONE
        : GetQualifier().GetKind();
    }
    public ITypeElement GetQualifierTypeElement()
    {
      IReferenceName qualifier = Qualifier;
      // A qualifier that resolves to a namespace or to nothing gives null.
      return qualifier == null
        ? null
        : qualifier.Reference.Resolve() as ITypeElement;
    }
    public ITypeElement GetAccessContainingTypeElement()
    {
      // Uses the nearest enclosing type declaration; outside any type the result is null.
      ITypeDeclaration containingTypeDeclaration = (ITypeDeclaration)ResolveUtil.GetContainingElement(this, typeof(ITypeDeclaration));
      return containingTypeDeclaration == null
        ? null
        : containingTypeDeclaration.DeclaredElement;
    }
    public Staticness GetStaticness()
    {
      // A staticness forced by the qualifier wins; otherwise no enclosing member or a static
      // member gives OnlyStatic, and an instance member gives Any.
      Staticness result = AccessUtil.GetQualifierStaticness(GetQualifier());
      if (result != Staticness.Any)
        return result;

      ITypeMemberDeclaration typeMemberDeclaration = (ITypeMemberDeclaration)ResolveUtil.GetContainingElement(this, typeof(ITypeMemberDeclaration));
      if (typeMemberDeclaration == null)
        return Staticness.OnlyStatic;

      return typeMemberDeclaration.IsStatic
        ? Staticness.OnlyStatic
        : Staticness.Any;
    }
    public IFile GetAccessContainingFile()
    {
      return (IFile)ResolveUtil.GetContainingElement(this, typeof(IFile));
    }
    #endregion

    public ITypeArgumentListNode SetTypeArgumentList(ITypeArgumentListNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // Four cases: no old list and no param gives null; no old list inserts param after the
        // name identifier; an old list with param is replaced; an old list with null param is
        // deleted and null returned.
        TreeElement old = TypeArgumentList.Of(this);
        if (old == null)
          return param == null ? null : (ITypeArgumentListNode) ModifyUtil.AddChildAfter(NameIdentifier, param);
        if (param != null)
          return (ITypeArgumentListNode) ModifyUtil.ReplaceChild(old, param);
        ModifyUtil.DeleteChild(old);
        return null;
      }
    }

    public IReferenceName ReplaceBy(IReferenceName name)
    {
      IReferenceName result;
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // The result is the element of the node that ModifyUtil returns for the replacement, not
        // this node.
        result = (IReferenceName) ModifyUtil.ReplaceChild(ToTreeNode(), name.ToTreeNode()).ToElement();
      }
      return result;
    }
  }
}
