namespace JetBrains.MelbeTra.Psi.CSharp.Util
{
  public sealed class CSharpMiscUtil
  {
    private CSharpMiscUtil()
    {
    }

    /// <summary>
    /// Adds a new member to the type declared by the parts given, last in its body: in the part in
    /// the file of the member it comes from (memberDeclaration, a member of the base type's parts)
    /// where the type has one there, else in its first part.
    /// </summary>
    public static IClassMemberDeclaration AddClassMemberDeclaration(IClassMemberDeclaration newDeclaration, IClassMemberDeclaration memberDeclaration, IClassLikeDeclaration[] typeDeclarations, IClassLikeDeclaration[] baseTypeDeclarations)
    {
      IClassLikeDeclaration target = typeDeclarations[0];
      if (memberDeclaration != null)
        foreach (IClassLikeDeclaration declaration in typeDeclarations)
          if (declaration.GetContainingFile() == memberDeclaration.GetContainingFile())
          {
            target = declaration;
            break;
          }
      return (IClassMemberDeclaration) target.AddTypeMemberDeclaration((ITypeMemberDeclaration) newDeclaration);
    }
  }
}
