/*
 * Moves the caret to the next member after the token under it, using GotoNextMethodActionHandler;
 * available only while the editor has a source token.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using IDE.Actions;
using IDE;
using JetBrains.MelbeTra.Tips;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	public class GotoNextMethodAction : Action
	{
		#region IAction members

		public override string Description
		{
			get { return Resources.Messages.GetMessage("IDS_ACTION_GOTO_NEXT_METHOD"); }
		}

		public override bool IsAvailable(IDataContext context)
		{
			return DataContextUtil.GetSourceTokenFromEditor(context) != null;
		}

		public override void Execute(IDataContext invocationContext)
		{
			TipsManager.Instance.FeatureIsUsed("NextPrevMethod");
			IEditor editor = (IEditor) invocationContext.GetData("editor");

			ITokenNode currentNode = DataContextUtil.GetSourceTokenFromEditor(editor);
			if (currentNode != null)
			{
				IMemberOwnerDeclaration ownerDeclaration = currentNode.ToElement().GetContainingTypeDeclaration() as IMemberOwnerDeclaration;
				if (ownerDeclaration != null)
				{
					IMemberOwnerDeclarationNode ownerNode = (IMemberOwnerDeclarationNode) ownerDeclaration.ToTreeNode();
					// When the next token is the closing brace of the containing type, the search
					// starts from that brace instead.
					if (ownerNode.RBrace == currentNode.GetNextToken())
						currentNode = currentNode.GetNextToken();
				}
			}
			// Runs even if no token was found, passing null to the handler.
			ITreeNode nextElement = new GotoNextMethodActionHandler(currentNode).GetNextElement();
			// No next element leaves the caret where it is.
			if (nextElement != null)
			{
				IDE.NavigationUtil.NavigateToElement(editor, nextElement);
			}
		}

		#endregion
	}
}
