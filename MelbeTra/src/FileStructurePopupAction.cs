/*
 * Editor action that opens a popup listing the declarations in the container around the caret: a
 * type, a namespace or the whole file. It records the feature use, builds the model from the caret
 * token and hands the model's items and preselected row to the popup form.
 */
using System;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.IDE.Actions;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
    public class FileStructurePopupAction : Action
    {
        public override string Description
        {
            get { return "Shows the list of members of the current class"; }
        }

        public override bool IsAvailable(IDataContext context)
        {
            // Offered only while the editor has a source token at the caret.
            return DataContextUtil.GetSourceTokenFromEditor(context) != null;
        }

        public override void Execute(IDataContext invocationContext)
        {
            TipsManager.Instance.FeatureIsUsed("FileStructurePopup");
            IEditor editor = (IEditor)invocationContext.GetData("editor");
            // The token is fetched again from the editor itself, and the action quietly does
            // nothing if there is none.
            ITokenNode tokenNode = DataContextUtil.GetSourceTokenFromEditor(editor);
            if (tokenNode == null) return;
            int index;
            ITokenNode nextToken = tokenNode.GetNextToken();

            // When the caret sits just before an identifier, the identifier is used instead, so a
            // caret in front of a member name preselects that member.
            if (nextToken != null && nextToken is IIdentifierNode)
            {
                tokenNode = nextToken;
            }

            FileStructurePopupModel model = new FileStructurePopupModel(editor, tokenNode, out index);
            FileStructurePopupForm form = new FileStructurePopupForm(model);
            int x;
            // The index filled by the model's constructor picks the selected row; the one
            // GetListItems returns is discarded.
            form.ShowList(model.GetListItems(null, out x, string.Empty), index);
        }
    }
}
