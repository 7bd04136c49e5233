/*
 * Picks the parameter info handler for an action: an open lookup window takes precedence,
 * otherwise the editor from the data context is used. IsAvailable checks in the same order, and
 * only in the editor case does it also ask whether the caret offset supports the action.
 */
using JetBrains.MelbeTra.Actions;

using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public class ParameterInfoHandlerFactory : IParameterInfoHandlerFactory
	{
		public IParameterInfoHandler CreateHandler(IDataContext context)
		{
			JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupWindow window =JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.LookupWindowManager.Instance.CurrentLookupWindow;
			if (window != null)
			{
				return new LookupParameterInfoHandler(window, false);
			}
		
			// The editor comes from the context under the key "editor"; with neither a lookup nor
			// an editor, no handler is made.
			JetBrains.MelbeTra.Editor.IEditor editor = (JetBrains.MelbeTra.Editor.IEditor) context.GetData("editor");
			if (editor != null)
			{
				return new EditorParameterInfoHandler(editor);
			}
		
			return null;
		}
	
		public bool IsAvailable(IDataContext context)
		{
			JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupWindow window =JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.LookupWindowManager.Instance.CurrentLookupWindow;
			if (window != null)
			{
				return true;
			}
		
			JetBrains.MelbeTra.Editor.IEditor editor = (JetBrains.MelbeTra.Editor.IEditor) context.GetData("editor");
			if (editor == null)
			{
				return false;
			}

			return EditorParameterInfoHandler.ActionIsAvailable(editor.Document, editor.CaretModel.GetOffset());
		}
	}
}
