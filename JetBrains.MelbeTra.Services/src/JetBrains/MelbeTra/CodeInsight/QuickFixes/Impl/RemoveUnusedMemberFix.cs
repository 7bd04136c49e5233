/*
 * Quick fix that deletes an unused member declaration from the type declaration containing it.
 * Both constructors hand the declaration to the unused-member base, and GetText builds the label
 * from the member kind it is given.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal class RemoveUnusedMemberFix : UnusedMemberFixBase
    {
        public RemoveUnusedMemberFix(IVariableDeclaration declaration)
            : base(declaration)
        {
        }

        public RemoveUnusedMemberFix(ITypeMemberDeclaration declaration)
            : base(declaration)
        {
        }

        protected override bool IsAvailableEx()
        {
            // Offered only when the containing type declaration can own members, because ExecuteEx
            // casts to IMemberOwnerDeclaration without a check.
            return Declaration.GetContainingTypeDeclaration() as IMemberOwnerDeclaration != null;
        }

        protected override void ExecuteEx(IEditor editor)
        {
            IMemberOwnerDeclaration typeDeclaration = (IMemberOwnerDeclaration)Declaration.GetContainingTypeDeclaration();

            typeDeclaration.RemoveTypeMemberDeclaration(Declaration);
        }

        protected override string GetText(string memberKind)
        {
            return Resources.ResourcesMessages.GetQFixRemoveUnusedMember(memberKind);
        }
    }
}
