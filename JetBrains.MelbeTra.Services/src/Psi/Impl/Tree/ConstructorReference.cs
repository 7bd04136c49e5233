/*
 * Resolves an object creation expression to the constructor it calls, layered on that expression's
 * class reference. Resolution first resolves the class reference, then selects a constructor of
 * the resulting type using the creation expression's arguments. Name, element and range are all
 * forwarded to the class reference, and the creation expression serves as the access context. Both
 * objects are given at construction, and the reference is valid only while both of them are.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class ConstructorReference : DefaultUserDataHolderImpl, IInternalReference, IReference {
    /// <summary>
    /// Supplies the type to construct, and also the name, element and range this reference reports.
    /// </summary>
    IReference myClassReference;
    /// <summary>
    /// Provides the arguments for overload selection and is cast to IAccessContext wherever an
    /// access context is needed, so it must implement that interface.
    /// </summary>
    IObjectCreationExpression myCreationExpression;
    ResolveErrorType myResolveErrorType;

    public void SetResolveError(ResolveErrorType error) {
      this.myResolveErrorType = error;
    }

    public ConstructorReference(IReference classReference, IObjectCreationExpression creationExpression) {
      myClassReference = classReference;
      myCreationExpression = creationExpression;
    }

    public IResolveResult ResolveWithoutCache() {
      IDeclaredElement classTypeElement = myClassReference.Resolve();
      // If the class reference resolves to nothing or to an element that is not a type, the result
      // is empty.
      if (classTypeElement is ITypeElement) {
        return ResolveUtil.ResolveConstructor(this, (IAccessContext) this.myCreationExpression, ((ITypeElement) classTypeElement).ShortName, myCreationExpression.Arguments);
      }
      return ResolveResult.EMPTY;
    }

    public ISymbolTable AdaptedSymbolTable(ISymbolTable original) {
      return original;
    }

    public ReferenceType ReferenceType {
      get {
        return ReferenceType.CONSTRUCTOR;
      }
    }

    public IAccessContext GetAccessContext() {
      return (IAccessContext) myCreationExpression;
    }

    public IElement GetElement() {
      return myClassReference.GetElement();
    }

    public string GetName() {
      return myClassReference.GetName();
    }

    public bool HasMultipleNames {
      get {
        return false;
      }
    }

    public string[] GetAllNames() {
      return new string[] { GetName() };
    }

    public ISymbolTable GetReferenceSymbolTable(bool useReferenceName) {
      // The as cast yields null for a non-type result, and the constructor table is then created
      // for null.
      return ResolveUtil.CreateConstructorSymbolTable(myClassReference.Resolve() as ITypeElement);
    }

    public IDeclaredElement Resolve() {
      return ResolveUtil.ResolveWithCache(this);
    }

    public TextRange GetRange() {
      return myClassReference.GetRange();
    }

    public ResolveErrorType CheckResolveResult() {
      // A non-constructor result becomes null through as and is handled as unresolved rather than
      // throwing.
      IConstructor resolve = Resolve() as IConstructor;
      if (resolve == null) return this.myResolveErrorType;
      // Access, then argument count, then argument types are checked; the first failing check
      // decides the error.
      if (!new AccessRightsFilter((IAccessContext) myCreationExpression).Accepts(resolve)) return ResolveErrorType.ACCESS_RIGHTS;
      if (!new ParameterNumberFilter(myCreationExpression.Arguments.Length).Accepts(resolve)) return ResolveErrorType.INCORRECT_PARAMETER_NUMBER;
      if (!new MatchParametersFilter(myCreationExpression.Arguments).Accepts(resolve)) return ResolveErrorType.INCORRECT_PARAMETER_TYPE;
      return ResolveErrorType.OK;
    }

    public IReference BindTo(IDeclaredElement element) {
      throw new InvalidOperationException();
    }

    public bool IsValid() {
      return myCreationExpression.IsValid() && myClassReference.IsValid();
    }
  }
}
