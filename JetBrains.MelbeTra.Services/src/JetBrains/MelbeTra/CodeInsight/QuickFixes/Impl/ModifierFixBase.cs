/*
 * Base for fixes that change modifiers of one declared element. A subclass supplies availability,
 * the modifier phrase and SetModifiers. The base builds the menu text, checks validity and applies
 * SetModifiers to every declaration of the element.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  abstract class ModifierFixBase : FixBase
  {
    protected readonly IModifiersOwner myOwner;

    protected ModifierFixBase(IModifiersOwner owner)
    {
      myOwner = owner;
    }

    protected IModifiersOwner Owner
    {
      get { return myOwner; }
    }

    public override string Text
    {
      get
      {
        String modifiersText = ModifiersText;
        // Combines the element's short name with the subclass's modifier phrase through the
        // IDS_QFIX_CHANGE_MODIFIER message.
        return Resources.Messages.GetMessage(
          "IDS_QFIX_CHANGE_MODIFIER",
          DeclaredElementPresenter.NAME_PRESENTER.Format((IDeclaredElement) myOwner),
          modifiersText);
      }
    }

    protected override bool IsValid
    {
      get { return Valid(myOwner as IDeclaredElement, true); }
    }

    protected abstract String ModifiersText { get; }

    protected override void ExecuteEx(IEditor editor)
    {
      foreach (IDeclaration declaration in ((IDeclaredElement) myOwner).GetDeclarations())
      {
        // Each declaration is cast to ITypeMemberDeclaration, so every declaration of the owner
        // must be one.
        ITypeMemberDeclaration typeMemberDeclaration = (ITypeMemberDeclaration) declaration;
        SetModifiers(typeMemberDeclaration);
      }
    }

    protected abstract void SetModifiers(IModifiersOwnerDeclaration declaration);

    protected override ICollection AffectedElements()
    {
      return ((IDeclaredElement) myOwner).GetDeclarations();
    }

    protected string Negate(string modifier)
    {
      // Prefixes the localized negation text to the decapitalized modifier, giving phrases used by
      // the Make-Non fixes.
      return Resources.Messages.GetMessage("IDS_NEGATION_PREFIX") + StringUtil.Decapitalize(modifier);
    }

    protected static ITypeMember GetTypeMember(IReference reference)
    {
      // A null reference, an unresolved one, or one that resolves to something other than a type
      // member gives null.
      if (reference == null) return null;
      else return reference.Resolve() as ITypeMember;
    }
  }
}
