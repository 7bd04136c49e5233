/*
 * Follows the active editor and feeds the per-solution RecentFilesComponent. Opening or switching
 * to an editor records its file there, and the returned entry is then kept current with the caret
 * offset and the top-left corner of the visible area. Both editor events go through
 * OnEditorOpened; a null editor clears the entry, so later caret and scroll events change nothing.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.RecentFilesTracker
{
	public class RecentFilesTracker : IActiveEditorTracker, IShellComponent
	{
		private TrackedRecentFile myLatestTrackedFile = null;

		public static RecentFilesTracker Instance
		{
			get { return (RecentFilesTracker) Shell.Shell.Instance.GetComponent(typeof(RecentFilesTracker)); }
		}

		public void Init()
		{
			ActiveEditorTrackerManager.GetInstance().RegisterTracker(this);
			IEditorManager editorManager = (IEditorManager) Shell.Shell.Instance.GetComponent(typeof(IEditorManager));
			editorManager.EditorOpened += new EditorOpenedEventHandler(OnEditorOpened);
		}
		
		public void OnShellStartup()
		{
		}

		public void Dispose()
		{
		}

		private void OnEditorOpened(IEditor editor)
		{
			if (editor == null)
			{
				myLatestTrackedFile = null;
				return;
			}
			// The component is looked up in the solution of the editor's document and must exist.
			ISolution solution = editor.Document.ProjectItem.GetSolution();
			RecentFilesComponent files = (RecentFilesComponent) solution.GetComponent(typeof (RecentFilesComponent));

			Logger.Assert(files != null);
			myLatestTrackedFile = files.OnEditorActivated(editor);
		}

		public void OnEditorChanged(IEditor editor)
		{
			OnEditorOpened(editor);
		}
	
		public void OnCaretMoved(CaretMovedEventArgs args)
		{
			if (myLatestTrackedFile != null)
			{
				myLatestTrackedFile.Offset = args.NewOffset;
			}
		}
	
		public void OnDocumentModified(DocumentChangeEventArgs args)
		{
		}
	
		public void OnVisibleAreaChanged(VisibleAreaChangedEventArgs args)
		{	
			if (myLatestTrackedFile != null)
			{
				// This stored corner is what TrackedRecentFile.Restore later scrolls back to.
				myLatestTrackedFile.VisualPosition = args.NewVisibleArea.TopLeftCorner;
			}
		}
	
		public void OnSelectionChanged(SelectionChangedEventArgs args)
		{
		}
	}
}
