/*
 * Offers protected internal visibility, only for members that are currently internal or protected.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakeProtectedInternalFix : VisibilityFixBase
  {
    public MakeProtectedInternalFix(IReference reference)
      : base(reference, AccessRights.PROTECTED_INTERNAL)
    {
    }

    public MakeProtectedInternalFix(IModifiersOwnerDeclaration declaration)
      : base(declaration, AccessRights.PROTECTED_INTERNAL)
    {
    }

    protected override bool IsAvailableEx()
    {
      if (!base.IsAvailableEx()) return false;
      switch (myOwner.GetAccessRights())
      {
        case AccessRights.PUBLIC:
        case AccessRights.PROTECTED_INTERNAL:
        case AccessRights.PRIVATE:
        case AccessRights.NONE:
          return false;
        case AccessRights.INTERNAL:
        case AccessRights.PROTECTED:
          return true;
        default:
          CodeInsightUtil.Assert(false);
          break;
      }
      return false;
    }

    protected override string ModifiersText
    {
      // Overridden because the base text, built from the enum name, would read protected_internal
      // with an underscore.
      get { return "protected internal"; }
    }
  }
}
