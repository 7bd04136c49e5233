/*
 * Quick fix that removes the body from a method that is abstract or declared in an interface, then
 * reformats the declaration around its terminating semicolon.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal class RemoveBodyFix : FixBase
    {
        private IMethodDeclaration myDeclaration;

        public RemoveBodyFix(IMethodDeclaration declaration)
        {
            myDeclaration = declaration;
        }

        public override string Text
        {
            get { return Resources.ResourcesMessages.GetQFixRemoveBody(); }
        }

        protected override bool IsValid
        {
            get { return Valid(myDeclaration); }
        }

        protected override bool IsAvailableEx()
        {
            // The fix is offered only when there is a body to remove and the method is abstract or
            // its containing type declaration is an interface.
            return myDeclaration.Body != null  && (myDeclaration.IsAbstract || myDeclaration.GetContainingTypeDeclaration() is IInterface);
        }

        protected override void ExecuteEx(IEditor editor)
        {
            myDeclaration.SetBody(null);
            // The semicolon node is reached through the tree-node view of the declaration, and
            // formatting is applied to that node after the body is cleared.
            CodeFormatter.Format(((IMethodDeclarationNode)myDeclaration.ToTreeNode()).Semicolon);
        }

        protected override ICollection AffectedElements()
        {
            return new IElement[] { myDeclaration };
        }
    }
}
