/*
 * Moves the caret to the previous member before the token under it, using
 * GotoPreviousMethodActionHandler; available only while the editor has a source token.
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
	public class GotoPreviousMethodAction : Action
	{
		#region Overrides

		public override string Description
		{
			get { return Resources.Messages.GetMessage("IDS_ACTION_GOTO_PREV_METHOD"); }
		}

		public override bool IsAvailable(IDataContext context)
		{
			return DataContextUtil.GetSourceTokenFromEditor(context) != null;
		}

		public override void Execute(IDataContext invocationContext)
		{
			TipsManager.Instance.FeatureIsUsed("NextPrevMethod");
			IEditor editor = (IEditor) invocationContext.GetData("editor");

			ITreeNode currentNode = DataContextUtil.GetSourceTokenFromEditor(editor);
			// Unlike the next-method action, nothing happens when no token is found, and no
			// closing-brace adjustment is made.
			if (currentNode != null)
			{
				ITreeNode previousElement = new GotoPreviousMethodActionHandler(
					currentNode).GetPreviousElement();

				// A null result means no earlier element, and the caret stays put.
				if (previousElement != null)
				{
					IDE.NavigationUtil.NavigateToElement(editor, previousElement);
				}
			}
		}

		private class NodePredicate
		{
			private ITreeNode myCurrentNode;

			public NodePredicate(ITreeNode currentElement)
			{
				myCurrentNode = currentElement;
			}
		}
		#endregion
	}
}
