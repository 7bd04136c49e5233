/*
 * Access context built from a single PSI element that answers which type declaration and file
 * contain it and whether access from there is limited to static members. It never has a qualifier:
 * GetQualifierKind reports NONE and GetQualifierTypeElement returns null.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class ElementAccessContext : IAccessContext
  {
    private IElement myElement;

    public ElementAccessContext(IElement element)
    {
      myElement = element;
    }

    /// <summary>
    /// Null when the element is not inside any type declaration.
    /// </summary>
    public ITypeElement GetAccessContainingTypeElement()
    {
      ITypeDeclaration containingTypeDeclaration = (ITypeDeclaration) ResolveUtil.GetContainingElement(myElement, typeof (ITypeDeclaration));
      if (containingTypeDeclaration != null)
        return containingTypeDeclaration.DeclaredElement;
      else
        return null;
    }

    /// <summary>
    /// Inside a static member only static members count as accessible, and inside an instance
    /// member any member does. Outside every type member, for example at type level, access is
    /// treated as static-only.
    /// </summary>
    public Staticness GetStaticness()
    {
      ITypeMemberDeclaration memberDeclaration = myElement.GetContainingTypeMemberDeclaration();
      if(memberDeclaration != null)
      {
        ITypeMember member = (ITypeMember) memberDeclaration.DeclaredElement;
        return member.IsStatic ? Staticness.OnlyStatic : Staticness.Any;
      }
      return Staticness.OnlyStatic;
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
      return (IFile) ResolveUtil.GetContainingElement(myElement, typeof (IFile));
    }
  }
}
