/*
 * Implements a constructor initializer such as ": base(...)" or ": this(...)" as both a tree node
 * and the reference that resolves to the constructor it invokes. The Instance keyword chooses the
 * type to search: the superclass of the enclosing class for base, otherwise the enclosing type.
 * ResolveUtil.ResolveConstructor then picks an overload by that type's short name and the
 * initializer's Arguments. Resolve goes through ResolveUtil.ResolveWithCache while
 * ResolveWithoutCache performs the lookup, and CheckResolveResult validates the resolved
 * constructor in a fixed order. The node is also its own access context, describing an
 * unqualified, instance-only access from its containing type and file.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class ConstructorInitializer : ConstructorInitializerStub, IConstructorInitializerNode, _IConstructorInitializerNode, IArgumentsOwnerNode, ITreeNode, IConstructorInitializer, _IConstructorInitializer, IArgumentsOwner, IElement, IInternalReference, IReference, IAccessContext {
    /// <summary>
    /// Error stored by SetResolveError; CheckResolveResult reports it only when resolution yields
    /// no constructor.
    /// </summary>
    private ResolveErrorType myResolveErrorType;

    public void SetResolveError(ResolveErrorType error) {
      this.myResolveErrorType = error;
    }

    override public IReference[] GetReferences () {
      // Hands both this node, which is itself an IReference, and the references found by the base
      // class to the shared helper that builds the array.
      return SharedImplUtil.CreateReferencesArray(this, base.GetReferences());
    }

    public override void Accept(ElementVisitor visitor) {
      visitor.VisitConstructorInitializer(this);
    }

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitConstructorInitializerNode(this);
    }

    public ReferenceType ReferenceType {
      get {
        return ReferenceType.CONSTRUCTOR;
      }
    }

    public IAccessContext GetAccessContext() {
      return this;
    }

    public IElement GetElement() {
      return this;
    }

    public string GetName() {
      // The reference name is the literal keyword text, such as "base" or "this"; a missing
      // keyword yields the shared placeholder name.
      if (Instance != null) {
        return ((ITreeNode) Instance).GetText();
      } 
      else {
        return SharedImplUtil.MISSING_DECLARATION_NAME; 
      }
    }

    public bool HasMultipleNames {
      get {
        return false;
      }
    }

    public string[] GetAllNames() {
      return new string[] { GetName() };
    }

    /// <summary>
    /// Chooses whose constructors are searched: for ": base(...)" inside class Derived : Base the
    /// keyword text is "base", so Base is returned, and for ": this(...)" Derived itself. A missing
    /// containing declaration or element, or base inside a non-class type, gives null, which
    /// ResolveWithoutCache turns into an empty result.
    /// </summary>
    ITypeElement ConstructedTypeElement {
      get {
        ITypeDeclaration containingType = GetContainingTypeDeclaration();
        if (containingType == null) return null;
        ITypeElement typeElement = containingType.DeclaredElement;
        if (typeElement == null) return null;

        // Compares the keyword's text rather than its token type as Kind does; any other text, and
        // a missing keyword, fall through to the enclosing type.
        if (Instance != null && ((ITreeNode)Instance).GetText() == "base") {
          if (!(typeElement is IClass)) return null;
          return ((IClass) typeElement).GetSuperClass();
        }
        else
          return typeElement;
      }
    }

    public ISymbolTable GetReferenceSymbolTable(bool useReferenceName) {
      // The useReferenceName flag is ignored; the table is built from ConstructedTypeElement,
      // which may be null.
      return ResolveUtil.CreateConstructorSymbolTable(ConstructedTypeElement);
    }

    public IDeclaredElement Resolve() {
      return ResolveUtil.ResolveWithCache(this);
    }

    public IResolveResult ResolveWithoutCache() {
      ITypeElement typeElement = ConstructedTypeElement;
      if (typeElement == null) return ResolveResult.EMPTY;
      // This node is passed both as the reference and as the access context, and the initializer's
      // Arguments choose among the overloads.
      return ResolveUtil.ResolveConstructor(this, this, typeElement.ShortName, Arguments);
    }

    public ISymbolTable AdaptedSymbolTable(ISymbolTable original) {
      return original;
    }

    TextRange IReference.GetRange() {
      // The reference range covers just the keyword, falling back to the whole node's range when
      // the keyword is missing.
      return (Instance != null) ? Instance.GetRange() : GetRange();
    }

    public ResolveErrorType CheckResolveResult() {
      // A direct cast is used, so a resolved element that is not a constructor throws here instead
      // of counting as unresolved.
      IConstructor resolve = (IConstructor) Resolve();
      // An unresolved reference reports whatever error SetResolveError last stored.
      if (resolve == null) return this.myResolveErrorType;
      // Checks run in the order access, parameter count, parameter types, and only the first
      // failure is reported; an inaccessible constructor called with too few arguments gives
      // ACCESS_RIGHTS.
      if (!new AccessRightsFilter(this).Accepts(resolve)) return ResolveErrorType.ACCESS_RIGHTS;
      if (!new ParameterNumberFilter(Arguments.Length).Accepts(resolve)) return ResolveErrorType.INCORRECT_PARAMETER_NUMBER;
      if (!new MatchParametersFilter(Arguments).Accepts(resolve)) return ResolveErrorType.INCORRECT_PARAMETER_TYPE;
      return ResolveErrorType.OK;
    }

    public IReference BindTo(IDeclaredElement element) {
      // Rebinding is not supported, so every call throws.
      throw new InvalidOperationException();
    }

    public ITypeElement GetAccessContainingTypeElement() {
      // Walks up to the nearest enclosing type declaration; the result is null when there is none.
      ITypeDeclaration containingType = (ITypeDeclaration) ResolveUtil.GetContainingElement(this, typeof(ITypeDeclaration));
      if (containingType != null) return containingType.DeclaredElement;
      return null;
    }

    public Staticness GetStaticness() {
      // A constructor initializer is an instance call with no qualifier, so staticness, qualifier
      // kind and qualifier type are fixed values.
      return Staticness.OnlyInstance;
    }

    public QualifierKind GetQualifierKind() {
      return QualifierKind.NONE;
    }

    public ITypeElement GetQualifierTypeElement() {
      return null;
    }

    public IFile GetAccessContainingFile() {
      return (IFile) ResolveUtil.GetContainingElement(this, typeof(IFile));
    }

    public IReference Reference {
      get { return this; }
    }

    public ConstructorInitializerKind Kind {
      get {
        if (Instance == null) return ConstructorInitializerKind.UNKNOWN;
        // Uses the token type rather than the text, and any token other than base or this maps to
        // UNKNOWN.
        short type = Instance.GetTokenType();
        if (type == CSharpTokenType.BASE_KEYWORD) return ConstructorInitializerKind.BASE;
        if (type == CSharpTokenType.THIS_KEYWORD) return ConstructorInitializerKind.THIS;
        return ConstructorInitializerKind.UNKNOWN;
      }
    }

    public override IArgument AddArgumentAfter(IArgument param, IArgument anchor) {
      // Argument edits use the arguments child role with argument items and comma separators,
      // through the same helpers used for parameter lists.
      return (IArgument) SharedImplUtil.AddListItemAfter(this, ChildRole.CSHARP_ARGUMENTS, ChildRole.CSHARP_ARGUMENT, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
    }

    public override IArgument AddArgumentBefore(IArgument param, IArgument anchor) {
      return (IArgument) SharedImplUtil.AddListItemBefore(this, ChildRole.CSHARP_ARGUMENTS, ChildRole.CSHARP_ARGUMENT, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
    }

    public override void RemoveArgument(IArgument param) {
      SharedImplUtil.RemoveListItem(this, ChildRole.CSHARP_ARGUMENTS, ChildRole.CSHARP_ARGUMENT, ChildRole.CSHARP_COMMA, param);
    }
  }
}
