/*
 * Reuses the create-from-usage logic but builds its context with false as the second argument to
 * GetContext, and shows the overload caption.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class CreateMethodOverloadFix : CreateMethodFromUsageFix
  {
    #region Life cycle
    public CreateMethodOverloadFix(IReference reference)
      : base(reference)
    {
    }
    #endregion

    protected override CreateFromUsageFixBase.Context GetContext()
    {
      return CreateFromUsageFixBase.GetContext(Reference as IQualifiableReference, false);
    }

    #region Why
    public override string Text
    {
      get
      {
        return GetText(Resources.ResourcesMessages.GetQFixCreateMethodOverload(), true);
      }
    }
    #endregion
  }
}
