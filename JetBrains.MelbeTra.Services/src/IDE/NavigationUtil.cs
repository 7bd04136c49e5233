/*
 * Static helpers turn a declared element or a syntax-tree node into a navigation result and then
 * show it. A declared element that has declarations is resolved through the tree node of its first
 * declaration, and an editor is opened for the containing file when none is given. An element
 * without declarations is handed to the object browser component taken from the shell. The To
 * variants move the caret to the element's navigation offset, while the Into variants leave the
 * caret where it is when it already sits inside the element.
 */
using System;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;

using JetBrains.MelbeTra.Psi;
using IDE.Impl;

namespace IDE
{
	public sealed class NavigationUtil
	{
		private NavigationUtil()
		{}

		public static IObjectBrowser GetObjectBrowser()
		{
			// Nothing is cached: the component is looked up in the shell's container on every
			// call.
			IComponentContainer componentContainer = JetBrains.MelbeTra.Shell.Shell.Instance;
			return (IObjectBrowser)componentContainer.GetComponent(typeof(IObjectBrowser));
		}
		
		/// <summary>
		/// Gets the editor by the file that contains the element.
		/// </summary>
		/// <param name="element">
		/// The element whith the file containing it to use for editor opening.
		/// </param>
		/// <returns>
		/// An <see cref="IEditor" /> instance which hosts the <i>element</i>. Null if
		/// an appropriate editor was not found.
		/// </returns>
		public static IEditor GetEditorBySourceElement(ITreeNode element)
		{
			// A node that lies outside any file yields null, and no editor is opened.
			IFile file = element.ToElement().GetContainingFile();
			IEditor retVal = null;
			if(file != null)
			{
				IProjectItem projectItem = file.ProjectItem;
				IDocumentManager documentManager = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager;
				IDocument document = documentManager.GetDocument(projectItem);
				IEditorManager editorManager = JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager;
				retVal = editorManager.OpenEditor(document);
			}

			return retVal;
		}

		#region GetNavigationResult methods
		public static INavigationResult GetNavigationResult(IDeclaredElement element, bool precisely)
		{
			IDeclaration[] decls = element.GetDeclarations();
			// When an element is declared in several places, only the first declaration is used.
			if(decls.Length > 0)
				return GetNavigationResult(null, decls[0].ToTreeNode(), precisely);
			
			// Elements without declarations fall back to the object browser; if no browser is
			// available, the result is null.
			IObjectBrowser objectBrowser = GetObjectBrowser();
			if(objectBrowser != null)
				return objectBrowser.GetNavigationResult(element);

			return null;
		}

		public static INavigationResult GetNavigationResult(IEditor editor, ITreeNode element, bool precisely)
		{
			if(editor == null)
				editor = GetEditorBySourceElement(element);

			if(editor != null)
			{
				ScrollType scrollType = ScrollType.CENTERED;
				int offset;
				if(precisely)
				{
					offset = element.GetNavigationOffset();
				}
				else
				{
					// In imprecise mode, a caret already inside the element's range gives offset
					// -1, which EditorNavigationResult.Show treats as keeping the caret, so the
					// editor is only shown and scrolled. Otherwise the caret moves to the
					// navigation offset.
					offset = editor.CaretModel.GetOffset();
					if(!element.GetRange().Contains(offset))
					{
						offset = element.GetNavigationOffset();
					}
					else
						offset = -1;
				}
				
				return new EditorNavigationResult(editor, offset, scrollType);
			}

			return null;

		}
		
		/// <summary>
		/// The offset is passed through unchanged, so a negative value shows and scrolls the editor
		/// without moving the caret.
		/// </summary>
		public static INavigationResult GetNavigationResult(IEditor editor, int offset)
		{
			return new EditorNavigationResult(editor, offset, ScrollType.CENTERED);
		}
		#endregion
		
		#region NavigateTo methods
		/// <summary>
		/// The NavigateTo methods pass precisely as true and the NavigateInto methods pass false; a
		/// null result means there is nothing to show and is ignored.
		/// </summary>
		public static void NavigateToElement(IDeclaredElement element)
		{
			INavigationResult navigationResult = GetNavigationResult(element, true);
			if(navigationResult != null)
				navigationResult.Show();
		}

		public static void NavigateToElement(IEditor editor, ITreeNode element)
		{
			INavigationResult navigationResult = GetNavigationResult(editor, element, true);
			if(navigationResult != null)
				navigationResult.Show();
		}
		
		public static void NavigateIntoElement(IDeclaredElement element)
		{
			INavigationResult navigationResult = GetNavigationResult(element, false);
			if(navigationResult != null)
				navigationResult.Show();
		}
		
		public static void NavigateIntoElement(IEditor editor, ITreeNode element)
		{
			INavigationResult navigationResult = GetNavigationResult(editor, element, false);
			if(navigationResult != null)
				navigationResult.Show();
		}
		#endregion
	}
}
