/*
 * A visitor that turns one declaration into a new cached element. The caller has the declaration
 * accept the visitor, reads Result, and calls Clear before the next use. Each Visit override
 * builds the matching element from the declaration and overwrites the single result slot. Several
 * declaration kinds share one element type: functions, subs and external functions and subs all
 * become VBMethod, modules and classes both become VBClassPart, and variables become VBField.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  internal class VBCachedElementCreator : ElementVisitor
  {
    /// <summary>
    /// Holds the element built by the most recent visit; it is null before any visit and after
    /// Clear.
    /// </summary>
    private CachedDeclarationBase myResult;

    public CachedDeclarationBase Result
    {
      get { return myResult; }
    }

    /// <summary>
    /// Only the overrides below assign the result, so a reused creator keeps the previous element
    /// until Clear is called. Clearing first lets a caller tell a declaration that produced nothing
    /// from the one before it.
    /// </summary>
    public void Clear()
    {
      myResult = null;
    }

    public override void VisitNamespaceDeclaration(INamespaceDeclaration namespaceDeclarationParam)
    {
      myResult = new VBNamespacePart(namespaceDeclarationParam);
    }

    public override void VisitTypeParameterDeclaration(ITypeParameterDeclaration typeParameterDeclarationParam)
    {
      myResult = new VBTypeParameterPart(typeParameterDeclarationParam);
    }

    public override void VisitConstantDeclaration(IConstantDeclaration constantDeclarationParam)
    {
      myResult = new VBConstant(constantDeclarationParam);
    }

    /// <summary>
    /// A variable declaration is cached as a field element.
    /// </summary>
    public override void VisitVariableDeclaration(IVariableDeclaration variableDeclarationParam)
    {
      myResult = new VBField(variableDeclarationParam);
    }

    public override void VisitConstructorDeclaration(IConstructorDeclaration constructorDeclarationParam)
    {
      myResult = new VBConstructor(constructorDeclarationParam);
    }

    public override void VisitEnumMemberDeclaration(IEnumMemberDeclaration enumMemberDeclarationParam)
    {
      myResult = new VBEnumMember(enumMemberDeclarationParam);
    }

    public override void VisitEventDeclaration(IEventDeclaration eventDeclarationParam)
    {
      myResult = new VBEvent(eventDeclarationParam);
    }

    /// <summary>
    /// External functions and external subs take the same VBMethod element as ordinary functions
    /// and subs.
    /// </summary>
    public override void VisitExternalFunctionDeclaration(IExternalFunctionDeclaration externalFunctionDeclarationParam)
    {
      myResult = new VBMethod(externalFunctionDeclarationParam);
    }

    public override void VisitExternalSubDeclaration(IExternalSubDeclaration externalSubDeclarationParam)
    {
      myResult = new VBMethod(externalSubDeclarationParam);
    }

    public override void VisitFunctionDeclaration(IFunctionDeclaration functionDeclarationParam)
    {
      myResult = new VBMethod(functionDeclarationParam);
    }

    public override void VisitPropertyDeclaration(IPropertyDeclaration propertyDeclarationParam)
    {
      myResult = new VBProperty(propertyDeclarationParam);
    }

    public override void VisitParameterDeclaration(IParameterDeclaration parameterDeclarationParam)
    {
      myResult = new VBParameter(parameterDeclarationParam);
    }

    public override void VisitSubDeclaration(ISubDeclaration subDeclarationParam)
    {
      myResult = new VBMethod(subDeclarationParam);
    }

    /// <summary>
    /// VBAccessor reads the accessor keyword in its constructor, so the kind is known as soon as
    /// the element exists.
    /// </summary>
    public override void VisitAccessorDeclaration(IAccessorDeclaration accessorDeclarationParam)
    {
      myResult = new VBAccessor(accessorDeclarationParam);
    }

    /// <summary>
    /// A module declaration produces a VBClassPart, the same element type as a class declaration.
    /// </summary>
    public override void VisitModuleDeclaration(IModuleDeclaration classDeclarationParam)
    {
      myResult = new VBClassPart(classDeclarationParam);
    }

    public override void VisitClassDeclaration(IClassDeclaration classDeclarationParam)
    {
      myResult = new VBClassPart(classDeclarationParam);
    }

    public override void VisitDelegateDeclaration(IDelegateDeclaration delegateDeclarationParam)
    {
      myResult = new VBDelegatePart(delegateDeclarationParam);
    }

    public override void VisitEnumDeclaration(IEnumDeclaration enumDeclarationParam)
    {
      myResult = new VBEnumPart(enumDeclarationParam);
    }

    public override void VisitInterfaceDeclaration(IInterfaceDeclaration interfaceDeclarationParam)
    {
      myResult = new VBInterfacePart(interfaceDeclarationParam);
    }

    public override void VisitStructureDeclaration(IStructureDeclaration structDeclarationParam)
    {
      myResult = new VBStructPart(structDeclarationParam);
    }
  }
}
