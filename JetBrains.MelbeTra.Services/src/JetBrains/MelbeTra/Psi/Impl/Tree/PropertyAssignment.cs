/*
 * Represents an assignment to a property or field inside an attribute, and the node serves as its
 * own reference. GetQualifierTypeElement climbs to the enclosing attribute and takes the type its
 * name resolves to. ResolveWithoutCache looks the assigned name up among that type's members
 * passed by IsWritableVariableFilter, then filters by access rights, staticness and overriding.
 * Resolve goes through ResolveUtil.ResolveWithCache, and CheckResolveResult turns the resolved
 * member into an error kind.
 */
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal partial class PropertyAssignment : PropertyAssignmentStub, IPropertyAssignment, IPropertyAssignmentNode, IInternalReference, IReference, IAccessContext
  {
    /// <summary>
    /// Error kind that CheckResolveResult returns when the name resolves to no variable; it keeps
    /// the enum's default value until SetResolveError is called.
    /// </summary>
    private ResolveErrorType myResolveErrorType;

    public void SetResolveError(ResolveErrorType error)
    {
      myResolveErrorType = error;
    }
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitPropertyAssignment(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitPropertyAssignmentNode(this);
    }

    public IAttribute ContainingAttribute
    {
      get
      {
        // The walk starts at the parent, so this node itself is never tested; it stops at the
        // first ancestor whose element is an IAttribute, or yields null after passing the root.
        ITreeNode current = parent;
        while (current != null && !(current.ToElement() is IAttribute))
          current = current.Parent;

        if (current != null)
          return (IAttribute) current.ToElement();

        return null;
      }
    }
    public override IType Type()
    {
      IDeclaredElement declaredElement = Resolve();
      if (declaredElement != null)
        return ResolveUtil.GetType(declaredElement);
      // An unresolved name gives the solution's Unknown type rather than null.
      return Predefined.GetInstance(GetManager().Solution).Type.Unknown;
    }

    public override Staticness GetStaticness()
    {
      // This node acts as its own access context, so StaticFilter and AccessRightsFilter, built
      // with this, see the assigned member as reached through an instance, with an OBJECT
      // qualifier.
      return Staticness.OnlyInstance;
    }

    public override QualifierKind GetQualifierKind()
    {
      return QualifierKind.OBJECT;
    }

    public override ITypeElement GetQualifierTypeElement()
    {
      // The attribute name may carry several references; the first one that resolves to a type
      // element supplies the type whose members are assigned.
      IReference[] references = ContainingAttribute.Name.GetReferences();
      foreach (IReference reference in references)
      {
        ITypeElement typeElement = reference.Resolve() as ITypeElement;
        if (typeElement != null)
          return typeElement;
      }
      return null;
    }

    public override IReference[] GetReferences()
    {
      return SharedImplUtil.CreateReferencesArray(this, base.GetReferences());
    }
    #region IReference

    public IReference Reference
    {
      get { return this; }
    }

    public IResolveResult ResolveWithoutCache()
    {
      ITypeElement classType = GetQualifierTypeElement();
      if (classType != null)
      {
        // Candidates are first cut down to writable variables of the attribute type, then filtered
        // by the assigned name, access rights, staticness and overriding.
        ISymbolTable result = ResolveUtil.GetSymbolTable(classType).Filter(IsWritableVariableFilter.INSTANCE);
        string name = GetName();
        result = ResolveUtil.Filter(result, name,
          new AccessRightsFilter(this),
          new StaticFilter(this),
          OverriddenFilter.INSTANCE
          );
        return result.GetResolveResult(name);
      }
      // With no attribute type there is nothing to look in, so the result is the empty result.
      return ResolveResult.EMPTY;
    }

    public ISymbolTable AdaptedSymbolTable(ISymbolTable original)
    {
      return original;
    }

    public ReferenceType ReferenceType
    {
      get { return ReferenceType.PROPERTY_ASSIGNMENT; }
    }

    /// <summary>
    /// The reference range covers only the property name identifier, not the whole assignment.
    /// </summary>
    TextRange IReference.GetRange()
    {
      return PropertyNameIdentifier.GetRange();
    }

    public ISymbolTable GetReferenceSymbolTable(bool useReferenceName)
    {
      return null;
    }

    public IElement GetElement()
    {
      return this;
    }

    public string GetName()
    {
      // The name is the text of the first filtered child, normalized by ResolveUtil.ReferenceName.
      return ResolveUtil.ReferenceName(GetNextFilteredChild(null).GetText());
    }

    public bool HasMultipleNames
    {
      get { return false; }
    }

    public string[] GetAllNames()
    {
      return new string[] {GetName()};
    }

    public IDeclaredElement Resolve()
    {
      return ResolveUtil.ResolveWithCache(this);
    }

    public ResolveErrorType CheckResolveResult()
    {
      // Checks run in a fixed order: anything other than a variable returns the stored error, then
      // access rights are checked, then staticness.
      IVariable variable = Resolve() as IVariable;
      if (variable == null)
        return myResolveErrorType;
      
      if (!new AccessRightsFilter(this).Accepts(variable))
        return ResolveErrorType.ACCESS_RIGHTS;
      
      if (!new StaticFilter(this).Accepts(variable))
        return ResolveErrorType.STATIC_PROBLEM;

      return ResolveErrorType.OK;
    }

    public IReference BindTo(IDeclaredElement element)
    {
      // Only a property or a field may be bound; the identifier text is replaced with the
      // element's short name, and the same node is returned.
      Logger.Assert(element is IProperty || element is IField);
      SharedImplUtil.ReplaceIdentifier(PropertyNameIdentifier, element.ShortName);
      return this;
    }
    #endregion
  }
}
