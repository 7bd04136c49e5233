/*
 * Implements a reference to a label that acts as its own reference, access context and qualifier.
 * It resolves by name against a symbol table filtered to labels and caches the results. It reports
 * a stored error only when resolution fails. It is never qualified.
 */
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class LabelReferenceElement: LabelReferenceElementStub, ILabelReferenceElementNode, ILabelReferenceElement, IAccessContext, IQualifiableReference, IInternalReference, ICompleteableReference
  {
    /// <summary>
    /// Set by SetResolveError, and returned by CheckResolveResult only when Resolve yields null.
    /// </summary>
    private ResolveErrorType myResolveErrorType;

    public void SetResolveError(ResolveErrorType error)
    {
      myResolveErrorType = error;
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitLabelReferenceElement(this);
    }

		public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitLabelReferenceElementNode(this);
    }

    public IReference Reference
    {
      get { return this; }
    }

    /// <summary>
    /// Combines this reference with the references the base node reports.
    /// </summary>
    public override IReference[] GetReferences()
    {
      return SharedImplUtil.CreateReferencesArray(this, base.GetReferences());
    }

    public ReferenceType ReferenceType
    {
      get { return Psi.ReferenceType.LABEL; }
    }

    public IAccessContext GetAccessContext()
    {
      return this;
    }

    public IElement GetElement()
    {
      return this;
    }

    /// <summary>
    /// The name is derived from the whole node text through ResolveUtil.ReferenceName.
    /// </summary>
    public string GetName()
    {
      return ResolveUtil.ReferenceName(GetText());
    }

		public bool HasMultipleNames
		{
			get { return false; }
		}

		public string[] GetAllNames()
		{
			return new string[] { GetName() };
		}

    public ISymbolTable GetReferenceSymbolTable(bool useReferenceName)
    {
      return ResolveUtil.GetSymbolTableByReference(this, useReferenceName);
    }

    /// <summary>
    /// Completion uses the table built with useReferenceName set to false, then keeps only labels.
    /// </summary>
    public ISymbolTable GetCompletionSymbolTable()
    {
      ISymbolTable table = GetReferenceSymbolTable(false);
      table = table.Filter(IsLabelFilter.INSTANCE);
      return table;
    }

    public IDeclaredElement Resolve()
    {
      return ResolveUtil.ResolveWithCache(this);
    }

    public ResolveErrorType CheckResolveResult()
    {
      if (Resolve() != null)
        return ResolveErrorType.OK;
      return myResolveErrorType;
    }

    /// <summary>
    /// Only labels may be bound, and the binding goes through the name token.
    /// </summary>
    public IReference BindTo(IDeclaredElement element)
    {
      Logger.Assert(element is ILabel);
      return ReferenceUtil.BindReferenceTo(this, element, NameInternal);
    }

    /// <summary>
    /// Any result whose element is not a label becomes the empty result, so a non-label symbol with
    /// the same name is never returned.
    /// </summary>
    public IResolveResult ResolveWithoutCache()
    {
      IResolveResult result = ResolveUtil.ResolveQualifiableReference(this, this);
      if (!(result.DeclaredElement is ILabel))
        return ResolveResult.EMPTY;
      return result;
    }

		public ISymbolTable AdaptedSymbolTable(ISymbolTable original)
		{
      return original;
		}

    /// <summary>
    /// The element of the containing type declaration, or null outside any type.
    /// </summary>
    public ITypeElement GetAccessContainingTypeElement()
    {
      ITypeDeclaration containingTypeDeclaration = (ITypeDeclaration) ResolveUtil.GetContainingElement(this, typeof(ITypeDeclaration));
      if (containingTypeDeclaration != null) 
        return containingTypeDeclaration.DeclaredElement;
      return null;
    }

    /// <summary>
    /// Label references accept any staticness and have no qualifier kind, qualifier type or
    /// qualifier.
    /// </summary>
    public Staticness GetStaticness()
    {
      return Staticness.Any;
    }

    public QualifierKind GetQualifierKind()
    {
      return QualifierKind.NONE;
    }

    public ITypeElement GetQualifierTypeElement()
    {
      return null;
    }

    public IFile GetAccessContainingFile()
    {
      return (IFile) ResolveUtil.GetContainingElement(this, typeof(IFile));
    }

    /// <summary>
    /// A null table gives the empty result; otherwise the table is filtered to labels and looked up
    /// by this reference's name.
    /// </summary>
    public IResolveResult Resolve(ISymbolTable table, IAccessContext context)
    {
      if (table == null)
        return ResolveResult.EMPTY;
      return table.Filter(IsLabelFilter.INSTANCE).GetResolveResult(GetName());
    }

    public bool IsQualified()
    {
      return false;
    }

    public IQualifier GetQualifier()
    {
      return null;
    }
  }
}
