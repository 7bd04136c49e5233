/*
 * Holds an editor, a caret offset and a scroll mode, and replays them on Show: it brings the
 * editor up, moves the caret only when the offset is not negative, then scrolls to the caret.
 */
using System;

using JetBrains.MelbeTra.Editor;

namespace IDE.Impl
{
	class EditorNavigationResult : INavigationResult
	{
		private IEditor myEditor;
		private int myCaretOffset;
		private ScrollType myScrollType;
		
		public EditorNavigationResult(IEditor editor, int caretOffset, ScrollType scrollType)
		{
			myEditor = editor;
			myCaretOffset = caretOffset;
			myScrollType = scrollType;
		}
		
		public bool Equals(INavigationResult other)
		{
			EditorNavigationResult editorNavigationResult = other as EditorNavigationResult;
			if (editorNavigationResult == null)
				return false;
			
			// Two results match when they share the editor and the caret offset; the scroll type
			// is not compared.
			return myEditor.Equals(editorNavigationResult.myEditor) &&
				myCaretOffset == editorNavigationResult.myCaretOffset;
		}

		public void Show()
		{
			myEditor.Show();
			if(myCaretOffset >= 0)
				myEditor.CaretModel.MoveToOffset(myCaretOffset);
			myEditor.ScrollToCaret(myScrollType);
		}
		
		public override string ToString()
		{
			return "(" + myEditor.Document.ProjectItem.Location + "," + myCaretOffset + ")";
		}
	}
}
