/*
 * Represents an attribute usage and is itself the reference to the attribute class's constructor.
 * The name is resolved first; when it names a type, a constructor is chosen from that type using
 * the attribute's arguments. CheckResolveResult then tests access, argument count and argument
 * types, in that order. The attribute also serves as its own access context: inside its containing
 * type, instance-only and without a qualifier.
 */
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class Attribute : AttributeStub, IAttribute, IInternalReference, IAccessContext, IAttributeNode{
    /// <summary>
    /// Returned by CheckResolveResult when nothing resolves; set through SetResolveError.
    /// </summary>
    private ResolveErrorType myResolveErrorType;

    public void SetResolveError(ResolveErrorType error) {
      myResolveErrorType = error;
    }
    //---------- IElement implementation
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitAttribute(this);
    }

    //---------- TreeNode implementation
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitAttributeNode(this);
    }

    public IResolveResult ResolveWithoutCache() {
      IReferenceName name = Name;
      // With no name, or a name that does not resolve to a type, the result is empty.
      if (name == null)
        return ResolveResult.EMPTY;
      IDeclaredElement element = name.Reference.Resolve();
      if (element is ITypeElement)
        return ResolveUtil.ResolveConstructor(this, this, GetName(), Arguments);
      return ResolveResult.EMPTY;
    }

    public ISymbolTable AdaptedSymbolTable(ISymbolTable original) {
      if (original == null)
        return null;
      // Wraps a non-null table for attribute lookup; null stays null.
      return new AttributeSymbolTableAdapter(original);
    }

    public ReferenceType ReferenceType { get { return ReferenceType.ATTRIBUTE; } }

    public IAccessContext GetAccessContext() {
      return this;
    }

    public IElement GetElement() {
      return this;
    }

    public string GetName() {
      return ResolveUtil.ReferenceName(Name.ShortName);
    }

    public bool HasMultipleNames {
      get {
        string name = Name.ShortName;
        // A non-empty name not starting with @ is also tried with the Attribute suffix.
        return name != null && name.Length > 0 && name[0] != '@';
      }
    }

    public string[] GetAllNames() {
      string name = GetName();
      // For a name N from GetName, the result is [N] or [N, N + "Attribute"].
      if (!HasMultipleNames)
        return new string[] { name };
      else 
        return new string[] { name, name + "Attribute" };
    }

    public ISymbolTable GetReferenceSymbolTable(bool useReferenceName) {
      return ResolveUtil.CreateConstructorSymbolTable(Name.Reference.Resolve() as ITypeElement);
    }

    public IDeclaredElement Resolve() {
      return ResolveUtil.ResolveWithCache(this);
    }

    TextRange IReference.GetRange() {
      // Runs from the start of the name's first reference to the opening parenthesis, or to the
      // attribute's end when there are no parentheses; in Obsolete("x") it covers Obsolete.
      int startOffset = Name.GetReferences()[0].GetRange().StartOffset;
      return (LPar != null
        ? new TextRange(startOffset, LPar.GetStartOffset())
        : new TextRange(startOffset, GetRange().EndOffset));
    }

    public ResolveErrorType CheckResolveResult() {
      IDeclaredElement element = Resolve();
      if (element == null)
        return myResolveErrorType;

      // A resolved element that is not a constructor is NOT_RESOLVED. For a constructor, the first
      // failing filter decides the error.
      if (element is IConstructor) {
        if (!new AccessRightsFilter(this).Accepts(element))
          return ResolveErrorType.ACCESS_RIGHTS;
        if (!new ParameterNumberFilter(Arguments.Length).Accepts(element))
          return ResolveErrorType.INCORRECT_PARAMETER_NUMBER;
        if (!new MatchParametersFilter(Arguments).Accepts(element))
          return ResolveErrorType.INCORRECT_PARAMETER_TYPE;
        return ResolveErrorType.OK;
      }
      else {
        return ResolveErrorType.NOT_RESOLVED;
      }
    }

    public IReference BindTo(IDeclaredElement element) {
      throw new System.InvalidOperationException();
    }

    public ITypeElement GetAccessContainingTypeElement() {
      ITypeDeclaration typeDeclaration = (ITypeDeclaration)ResolveUtil.GetContainingElement(this, typeof(ITypeDeclaration));
      if (typeDeclaration != null) return typeDeclaration.DeclaredElement;
      return null;
    }

    public Staticness GetStaticness() {
      return Staticness.OnlyInstance;
    }

    public QualifierKind GetQualifierKind() {
      return QualifierKind.NONE;
    }

    public ITypeElement GetQualifierTypeElement() {
      return null;
    }

    public IFile GetAccessContainingFile() {
      return (IFile)ResolveUtil.GetContainingElement(this, typeof(IFile));
    }

    public IReference Reference {
      get { return this; }
    }

    public IReference TypeReference {
      get { return Name.Reference; }
    }

    public override IReference[] GetReferences() {
      // The attribute's own constructor reference comes ahead of the base node's references.
      return SharedImplUtil.CreateReferencesArray(this, base.GetReferences());
    }
  }
}
