/*
 * Modifier quick fix that clears the override flag on a member's declaration. It is offered only
 * when the member reports itself as overridable, and its label is the negated polymorphic message.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal class RemoveOverrideFix : ModifierFixBase
    {
        public RemoveOverrideFix(IDeclaredElement declaredElement)
            : base(declaredElement as IModifiersOwner)
        {
        }

        protected override bool IsAvailableEx()
        {
            return myOwner.IsOverridable;
        }

        protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
        {
            declaration.SetOverride(false);
        }

        protected override string ModifiersText
        {
            get { return Negate(Resources.ResourcesMessages.GetPolymorphic()); }
        }
    }
}
