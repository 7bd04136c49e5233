/*
 * Moves the type member under the caret one place down among its containing type's member
 * declarations and keeps the caret at the same relative spot inside the moved member. IsAvailable
 * allows this only while an editor is present, for a member with at least one declaration inside a
 * class, struct or interface. Execute depends on those conditions and casts without further
 * checks.
 */
using System;
using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
    public class MoveMemberDownAction : Action
    {
        public MoveMemberDownAction()
        {
        }

        public override String Description { get { return ""; } }

        public override void Execute(IDataContext invocationContext)
        {
            IEditor editor = (IEditor) invocationContext.GetData("editor");

            // If the document cannot be made writable, the action ends before any tree change.
            if (Shell.Instance.DocumentManager.EnsureWritable(editor.Document) != EnsureWritableResult.SUCCESS)
                return;

            ITypeMember element = invocationContext.GetData("psiTypeMember") as ITypeMember;

            // When a member has several declarations, only the first is moved.
            ITypeMemberDeclaration declaration = (ITypeMemberDeclaration) element.GetDeclarations()[0];
			ITypeDeclaration typeDeclaration = declaration.GetContainingTypeDeclaration();
			IMemberOwnerDeclaration memberOwnerDeclaration = (IMemberOwnerDeclaration) typeDeclaration;

			// Snapshot of the member order; the last member has no successor, so it stays where it
			// is.
			ITypeMemberDeclaration[] typeMemberDeclarations = memberOwnerDeclaration.MemberDeclarations;

			for (int i = 0; i < typeMemberDeclarations.Length; i++)
			{
				ITypeMemberDeclaration member = typeMemberDeclarations[i];
				if (declaration == member && i < typeMemberDeclarations.Length - 1)
				{
					ITypeMemberDeclaration nextDeclaration = typeMemberDeclarations[i + 1];

					TextRange range = member.ToTreeNode().GetRange();
					
					int caretOffset = editor.CaretModel.GetOffset();
					
					// The returned declaration is the copy inserted after the neighbour; the
					// original is removed only after that insertion.
					declaration = memberOwnerDeclaration.
						AddTypeMemberDeclarationAfter(declaration, nextDeclaration);
					memberOwnerDeclaration.RemoveTypeMemberDeclaration(member);

					// Caret example: with an old range of 100 to 160, the caret at 130 and the new
					// copy starting at 180, the caret moves to 180 + 30 = 210. A caret outside the
					// old range is left alone.
					if (range.Contains(caretOffset))
						editor.CaretModel.
							MoveToOffset(declaration.ToTreeNode().GetRange().
							StartOffset + (caretOffset-range.StartOffset));
				}
			}
        }

        public override bool IsAvailable(IDataContext context)
        {
            IEditor editor = (IEditor) context.GetData("editor");
            ITypeMember psiTypeMember = context.GetData("psiTypeMember") as ITypeMember;
            if (psiTypeMember == null || psiTypeMember.GetDeclarations().Length == 0 || editor == null)
                return false;

            ITypeElement containingType = psiTypeMember.GetContainingType();
            return containingType is IClass || containingType is IStruct || containingType is IInterface;
        }
    }
}
