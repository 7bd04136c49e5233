/*
 * Offers protected visibility for a member reached through a reference or through its declaration.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakeProtectedFix : VisibilityFixBase
  {
    public MakeProtectedFix(IReference reference)
      : base(reference, AccessRights.PROTECTED)
    {
    }

    public MakeProtectedFix(IModifiersOwnerDeclaration declaration)
      : base(declaration, AccessRights.PROTECTED)
    {
    }

    protected override bool IsAvailableEx()
    {
      if (!base.IsAvailableEx()) return false;
      // On top of the base checks, only a private member qualifies. Other known levels refuse, and
      // an unknown value asserts and then refuses.
      switch (myOwner.GetAccessRights())
      {
        case AccessRights.PUBLIC:
        case AccessRights.INTERNAL:
        case AccessRights.PROTECTED:
        case AccessRights.PROTECTED_INTERNAL:
        case AccessRights.NONE:
          return false;
        case AccessRights.PRIVATE:
          return true;
        default:
          CodeInsightUtil.Assert(false);
          break;
      }
      return false;
    }
  }
}
