/*
 * Offers public visibility and relies wholly on VisibilityFixBase for availability: any type
 * member not already public and, when built from a reference, accessible there.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakePublicFix : VisibilityFixBase
  {
    public MakePublicFix(IReference reference)
      : base(reference, AccessRights.PUBLIC)
    {
    }

    public MakePublicFix(IModifiersOwnerDeclaration declaration)
      : base(declaration, AccessRights.PUBLIC)
    {
    }
  }
}
