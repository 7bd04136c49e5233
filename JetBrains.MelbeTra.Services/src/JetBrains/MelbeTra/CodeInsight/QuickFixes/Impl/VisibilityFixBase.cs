/*
 * Base for fixes that set one access level on a type member, built either from a reference to the
 * member or from its declaration. Exactly one of myReference and myDeclaration is set, and that
 * one drives validity and availability.
 */
using System;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  abstract class VisibilityFixBase : ModifierFixBase
  {
    private readonly IReference myReference;
    private readonly IModifiersOwnerDeclaration myDeclaration;
    private readonly AccessRights myAccessRights;

    protected VisibilityFixBase(IReference reference, AccessRights accessRights)
      : base(reference != null && reference.IsValid() ? reference.Resolve() as IModifiersOwner : null)
    {
      myReference = reference;
      myDeclaration = null;
      myAccessRights = accessRights;
    }

    protected VisibilityFixBase(IModifiersOwnerDeclaration declaration, AccessRights accessRights)
      : base(declaration == null ? null : (IModifiersOwner) declaration.DeclaredElement)
    {
      myReference = null;
      myDeclaration = declaration;
      myAccessRights = accessRights;
    }

    protected override bool IsValid
    {
      // Besides the owner, whichever source the fix was built from must still be valid.
      get { return base.IsValid && (Valid(myReference) || Valid((IElement) myDeclaration)); }
    }

    protected override bool IsAvailableEx()
    {
      ITypeMember typeMember = myOwner as ITypeMember;
      if (typeMember == null) return false;
      if (typeMember.GetAccessRights() == myAccessRights) return false;
      // From a reference, the new level must make the member accessible in the reference's access
      // context. From a declaration, nothing is checked beyond the level differing.
      if (myReference != null)
      {
        return AccessUtil.IsSymbolAccessible(
          new DeclaredElementInfo(typeMember), myReference.GetAccessContext(), myAccessRights);
      }
      return myDeclaration != null;
    }

    protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
    {
      declaration.SetAccessRights(myAccessRights);
    }

    protected override string ModifiersText
    {
      // The access level's enum name in lower case, so PROTECTED becomes protected.
      get { return Enum.GetName(typeof(AccessRights), myAccessRights).ToLowerInvariant(); }
    }
  }
}
