/*
 * Moves the type member under the caret one place up among its containing type's member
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
    public class MoveMemberUpAction : Action
    {
        public MoveMemberUpAction()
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

			ITypeMemberDeclaration[] typeMemberDeclarations = memberOwnerDeclaration.MemberDeclarations;

			for (int i = 0; i < typeMemberDeclarations.Length; i++)
			{
				ITypeMemberDeclaration member = typeMemberDeclarations[i];
				// The first member has no predecessor, so it stays where it is; the array is a
				// snapshot taken before the move.
				if (declaration == member && i > 0)
				{
					ITypeMemberDeclaration nextDeclaration = typeMemberDeclarations[i-1];

					TextRange range = member.ToTreeNode().GetRange();
					
					int caretOffset = editor.CaretModel.GetOffset();
					
					// The returned declaration is the copy inserted before the neighbour; the
					// original is removed only after that insertion.
					declaration = memberOwnerDeclaration.
						AddTypeMemberDeclarationBefore(declaration, nextDeclaration);
					memberOwnerDeclaration.RemoveTypeMemberDeclaration(member);

					// Caret example: with an old range of 200 to 260, the caret at 215 and the new
					// copy starting at 140, the caret moves to 140 + 15 = 155.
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
