using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl
{
  /// <summary>
  /// Re-targets references: binds a reference to a declared element by renaming it and, where
  /// the name alone does not reach the element, by qualifying it; and shortens qualified references
  /// that resolve the same without their qualifiers.
  /// </summary>
  public sealed class ReferenceUtil
  {
    /// <summary>
    /// Holds, on a reference of a copied subtree, the element the original resolved to, until the
    /// copy is in place and the reference can be bound to it.
    /// </summary>
    public static readonly Key InProcessKey = new Key("ReferenceUtil.InProcess");

    private ReferenceUtil()
    {
    }

    /// <summary>
    /// The references that the element itself holds (not those of its children), in the order
    /// GetReferences gives them, so that a copy lists its references in the same order. Operator,
    /// constructor and attribute references follow their operands and names and cannot be bound.
    /// </summary>
    public static IReference[] ExtractBindableReferences(IElement element)
    {
      if (element == null)
        return new IReference[0];
      ArrayList result = new ArrayList();
      foreach (IReference reference in element.GetReferences())
        if (reference.GetElement() == element && reference.ReferenceType != ReferenceType.OPERATOR &&
            reference.ReferenceType != ReferenceType.CONSTRUCTOR && reference.ReferenceType != ReferenceType.ATTRIBUTE)
          result.Add(reference);
      return (IReference[]) result.ToArray(typeof (IReference));
    }

    /// <summary>
    /// The reference of the leftmost qualifier of a qualified reference ("A" of "A.B.C"); the
    /// reference itself when it is not qualified.
    /// </summary>
    public static IReference ExtractTopmostQualifierReference(IReference reference)
    {
      IReference current = reference;
      while (current != null)
      {
        IElement element = current.GetElement();
        IReference qualifier = null;
        if (element is IReferenceExpression && ((IReferenceExpression) element).QualifierExpression is IReferenceExpression)
          qualifier = ((IReferenceExpression) ((IReferenceExpression) element).QualifierExpression).Reference;
        else if (element is IReferenceName && ((IReferenceName) element).Qualifier != null)
          qualifier = ((IReferenceName) element).Qualifier.Reference;
        if (qualifier == null)
          return current;
        current = qualifier;
      }
      return reference;
    }

    /// <summary>
    /// Makes the reference resolve to the element: it takes the element's name, and if that does
    /// not reach the element it is replaced by a reference written with the element's qualified
    /// name. Returns the reference that now stands in the tree.
    /// </summary>
    public static IReference BindReferenceTo(IReference reference, IDeclaredElement element, IIdentifierNode nameIdentifier)
    {
      if (Resolves(reference, element))
        return reference;
      if (nameIdentifier != null && reference.GetName() != element.ShortName)
      {
        SharedImplUtil.ReplaceIdentifier(nameIdentifier, element.ShortName);
        if (Resolves(reference, element))
          return reference;
      }
      if (!(reference is IQualifiableReference))
        return reference;
      if (element is ITypeElement && ImportNamespace(reference.GetElement(), (ITypeElement) element) && Resolves(reference, element))
        return reference;
      string name = GetQualifiedReferenceName(element);
      if (name == null || name == reference.GetName())
        return reference;
      return ReplaceReferenceElement(reference.GetElement(), name);
    }

    /// <summary>
    /// As a doc comment binds to a type (DocCommentBlock.BuildTypeElementQualification): unless qualified
    /// references are preferred, a using directive for the type's namespace goes to the file (to the innermost
    /// namespace declaration with AddImportsToDeepestScope) where it is missing and conflicts with nothing.
    /// Answers whether one was added.
    /// </summary>
    private static bool ImportNamespace(IElement element, ITypeElement type)
    {
      UsingsSettings settings = CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings;
      INamespace ns = type.GetContainingNamespace();
      if (settings.PreferQualifiedReference || ns == null || ns.QualifiedName == null || ns.QualifiedName.Length == 0)
        return false;
      ITypeAndNamespaceHolder scope = (ITypeAndNamespaceHolder) element.GetContainingElement(typeof (INamespaceDeclaration), false);
      if (scope == null || !settings.AddImportsToDeepestScope)
        scope = element.GetContainingFile();
      if (scope == null)
        return false;
      IUsingDirective directive = element.GetManager().ElementFactory.CreateUsingDirective(ns.QualifiedName);
      if (UsingUtil.CheckAlreadyExists(scope, directive) || UsingUtil.GetImportConflictsInternal(scope, ns, InProcessKey).Count > 0)
        return false;
      UsingUtil.AddImportTo(scope, directive);
      return true;
    }

    /// <summary>
    /// Puts a reference written as name in the place of the element that holds a reference, and
    /// gives the new reference.
    /// </summary>
    public static IReference ReplaceReferenceElement(IElement referenceElement, string name)
    {
      IElementFactory factory = referenceElement.GetManager().ElementFactory;
      using (WriteLockCookie.Create(referenceElement.IsPhysical()))
      {
        if (referenceElement is IReferenceExpression)
        {
          IReferenceExpression expression = factory.CreateReferenceExpression(name);
          return ((IReferenceExpression) ModifyUtil.ReplaceChild(referenceElement.ToTreeNode(), expression).ToElement()).Reference;
        }
        IReferenceName referenceName = factory.CreateReferenceName(name);
        return ((IReferenceName) ModifyUtil.ReplaceChild(referenceElement.ToTreeNode(), referenceName).ToElement()).Reference;
      }
    }

    /// <summary>
    /// The shortest right part of the target's qualified name that the using directives and the
    /// enclosing namespaces at the reference make known: "Foo" for A.B.Foo under "using A.B;".
    /// </summary>
    public static string SuggestShortReferenceName(IQualifiableReference reference, IDeclaredElement target)
    {
      string qualifiedName = GetQualifiedReferenceName(target);
      if (qualifiedName == null)
        return target.ShortName;
      IElement element = reference.GetElement();
      for (ITypeAndNamespaceHolder holder = HolderOf(element); holder != null; holder = holder.ContainingTypeAndNamespaceHolder)
      {
        if (holder is INamespaceDeclaration)
        {
          string prefix = ((INamespaceDeclaration) holder).QualifiedName + ".";
          if (qualifiedName.StartsWith(prefix))
            return qualifiedName.Substring(prefix.Length);
        }
        foreach (IUsingDirective directive in holder.Imports)
        {
          IUsingNamespaceDirective namespaceDirective = directive as IUsingNamespaceDirective;
          if (namespaceDirective == null || namespaceDirective.ImportedNamespace == null)
            continue;
          string prefix = namespaceDirective.ImportedNamespace.QualifiedName + ".";
          if (qualifiedName.StartsWith(prefix) && qualifiedName.IndexOf('.', prefix.Length) < 0)
            return qualifiedName.Substring(prefix.Length);
        }
      }
      return qualifiedName;
    }

    /// <summary>
    /// Drops the qualifiers of a qualified reference when the shorter name resolves to the same
    /// element; otherwise leaves it as it is.
    /// </summary>
    public static IReference ShortenReference(IQualifiableReference reference)
    {
      // Only namespace and type qualifiers are dropped; an object qualifier (item.Price) is the expression's own.
      if (!reference.IsQualified() || (reference.GetQualifier().GetKind() != QualifierKind.NAMESPACE && reference.GetQualifier().GetKind() != QualifierKind.TYPE))
        return reference;
      IDeclaredElement target = reference.Resolve();
      if (target == null)
        return reference;
      string shortName = SuggestShortReferenceName(reference, target);
      if (shortName == reference.GetElement().ToTreeNode().GetText())
        return reference;
      IElement element = reference.GetElement();
      IReference shortened = ReplaceReferenceElement(element, shortName);
      if (Resolves(shortened, target))
        return shortened;
      // The short name means something else here: the qualified form goes back.
      return shortened.BindTo(target);
    }

    /// <summary>
    /// Shortens every qualified reference lying wholly inside the range of the document.
    /// </summary>
    public static void ShortenReferences(IDocument document, TextRange range)
    {
      IProjectItem projectItem = document.ProjectItem;
      PsiManager manager = PsiManager.GetInstance(projectItem.GetSolution());
      manager.Commit(projectItem);
      IFile file = manager.GetPsiFile(projectItem);
      if (file == null)
        return;
      ArrayList references = new ArrayList();
      CollectQualifiedReferences(file.ToTreeNode(), range, references);
      foreach (IQualifiableReference reference in references)
        if (reference.IsValid())
          ShortenReference(reference);
    }

    /// <summary>
    /// The outermost qualified references in the range: the qualifiers inside them are shortened
    /// with them.
    /// </summary>
    private static void CollectQualifiedReferences(ITreeNode node, TextRange range, ArrayList result)
    {
      TextRange nodeRange = node.GetRange();
      if (nodeRange.EndOffset <= range.StartOffset || nodeRange.StartOffset >= range.EndOffset)
        return;
      if (nodeRange.StartOffset >= range.StartOffset && nodeRange.EndOffset <= range.EndOffset)
      {
        foreach (IReference reference in ExtractBindableReferences(node.ToElement()))
        {
          IQualifiableReference qualifiable = reference as IQualifiableReference;
          if (qualifiable != null && qualifiable.IsQualified())
          {
            result.Add(qualifiable);
            return;
          }
        }
      }
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
        CollectQualifiedReferences(child, range, result);
    }

    /// <summary>
    /// "A.B.Foo" for a type or namespace, "A.B.Foo.Bar" for a static type member; null for local
    /// elements and instance members, which no qualification by name reaches.
    /// </summary>
    private static string GetQualifiedReferenceName(IDeclaredElement element)
    {
      if (element is ITypeElement)
        return ((ITypeElement) element).QualifiedName;
      if (element is INamespace)
        return ((INamespace) element).QualifiedName;
      if (element is ITypeMember && ((ITypeMember) element).IsStatic && element.GetContainingType() != null)
        return element.GetContainingType().QualifiedName + "." + element.ShortName;
      return null;
    }

    private static ITypeAndNamespaceHolder HolderOf(IElement element)
    {
      for (ITreeNode node = element.ToTreeNode().Parent; node != null; node = node.Parent)
        if (node is ITypeAndNamespaceHolder)
          return (ITypeAndNamespaceHolder) node;
      return null;
    }

    private static bool Resolves(IReference reference, IDeclaredElement element)
    {
      IDeclaredElement resolved = reference.Resolve();
      return resolved != null && resolved.Equals(element);
    }
  }
}
