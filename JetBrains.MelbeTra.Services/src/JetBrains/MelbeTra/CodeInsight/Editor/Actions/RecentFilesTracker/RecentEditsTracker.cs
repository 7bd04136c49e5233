/*
 * Records where the user recently edited, as a newest-first list of at most 10 places, and lets
 * Restore step back through them. Each edit is handled just before the current command finishes:
 * an edit within 5 lines of a tracked place in the same file moves that entry to the front, while
 * any other edit adds a new one. A cursor field marks how far back Restore has gone. Moving the
 * caret or switching editors clears it, unless the caret sits exactly on the entry restored last;
 * the restore flag keeps Restore's own editor and caret changes from clearing it.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using System.Collections;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.RecentFilesTracker
{
	public class RecentEditsTracker : IActiveEditorTracker, IShellComponent
	{
		private const int ourMaxTrackedLocations = 10;
	
		private const int ourLineDistanceThreshold = 5;
	
		/// <summary>
		/// The entry Restore went to last; null means the next step starts from the newest entry.
		/// </summary>
		private TrackedRecentFile myTrackedRecentFile = null;
	
		private ArrayList myTrackedLocations = new ArrayList();
	
		private IEditor myEditor = null;
	
		bool myInRestore = false;
		public static RecentEditsTracker Instance
		{
			get { return (RecentEditsTracker) Shell.Shell.Instance.GetComponent(typeof(RecentEditsTracker)); }
		}

		public void Init()
		{
			ActiveEditorTrackerManager.GetInstance().RegisterTracker(this);
		}

		public void Dispose()
		{
		}
	
		public void OnShellStartup()
		{
		}

		public void OnEditorChanged(IEditor editor)
		{
			if (myEditor != editor)
			{
				myEditor = editor;
				if (!myInRestore)
				{
					ResetTrackedPlace(myEditor);
				}
			}
		}
	
		public void OnCaretMoved(CaretMovedEventArgs args)
		{
			if (!myInRestore)
			{
				ResetTrackedPlace(myEditor);
			}
		}
	
		public void OnDocumentModified(DocumentChangeEventArgs args)
		{
			// Defers the work to DocumentModified, run before the current command finishes rather
			// than inside the change notification.
			CommandProcessor.Instance.ExecuteBeforeCurrentCommandFinished((Action) DocumentModified);
		}

		public void OnVisibleAreaChanged(VisibleAreaChangedEventArgs args)
		{
		}

		public void OnSelectionChanged(SelectionChangedEventArgs args)
		{
		}

		void DocumentModified()
		{
			if (myEditor == null)
			{
				return;
			}
			int offset = myEditor.CaretModel.GetOffset();
			int idx = 0;
			TrackedRecentFile tracked;
			for (; idx < myTrackedLocations.Count; idx++)
			{
				tracked = (TrackedRecentFile) myTrackedLocations[idx];
				// Stops at the first, that is the most recent, entry that suits the caret.
				if (Suits(tracked, myEditor.Document, offset))
				{
					break;
				}
			}
			if (idx < myTrackedLocations.Count)
			{
				TrackedRecentFile tracked1 = (TrackedRecentFile) myTrackedLocations[idx];
				myTrackedLocations.RemoveAt(idx);
				myTrackedLocations.Insert(0, tracked1);
			}
			else
			{
				TrackedRecentFile tracked1 = new TrackedRecentFile(myEditor.Document.ProjectItem.Location, offset);
				myTrackedLocations.Insert(0, tracked1);
				// Adding an eleventh entry drops the oldest one at the end.
				if (myTrackedLocations.Count > ourMaxTrackedLocations)
				{
					myTrackedLocations.RemoveAt(myTrackedLocations.Count - 1);
				}
			}
			TrackedRecentFile tracked1_ = (TrackedRecentFile) myTrackedLocations[0];
			tracked1_.VisualPosition = myEditor.ScrollingModel.VisibleArea.TopLeftCorner;
			tracked1_.Offset = offset;
			myTrackedRecentFile = null;
		}

		private static bool Suits(TrackedRecentFile file, IDocument document, int offset)
		{
			if (file.Location == document.ProjectItem.Location)
			{
				return System.Math.Abs(document.GetCoordsByOffset(file.Offset).Line - document.GetCoordsByOffset(offset).Line) < ourLineDistanceThreshold;
			}
			return false;
		}
	
		private static bool SameLocation(TrackedRecentFile file, IDocument document, int offset)
		{
			return file.Location == document.ProjectItem.Location && file.Offset == offset;
		}
	
		public bool IsAvailable()
		{
			if (myTrackedLocations.Count == 0)
			{
				return false;
			}
			// Nothing is older than the last entry, so another step has nowhere to go.
			if (myTrackedRecentFile == myTrackedLocations[myTrackedLocations.Count - 1])
			{
				return false;
			}
			if (myEditor == null || myTrackedLocations.Count > 1)
			{
				return true;
			}
			// With a single entry, going back is only worthwhile if the caret is not already
			// exactly there.
			return !SameLocation((TrackedRecentFile) myTrackedLocations[0], myEditor.Document, myEditor.CaretModel.GetOffset());
		}
	
		private void ResetTrackedPlace(IEditor editor)
		{
			if (myTrackedRecentFile != null && editor != null && myTrackedRecentFile.Location == editor.Document.ProjectItem.Location && myTrackedRecentFile.Offset == editor.CaretModel.GetOffset())
			{
				return;
			}
			myTrackedRecentFile = null;
		}

		private TrackedRecentFile Pop()
		{
			if (myTrackedLocations.Count == 0)
			{
				return null;
			}
			if (myTrackedRecentFile != null)
			{
				int idx = myTrackedLocations.IndexOf(myTrackedRecentFile);
				if (idx >= 0)
				{
					// Steps one entry older, or to null past the oldest.
					myTrackedRecentFile = idx == myTrackedLocations.Count - 1 ? null : (TrackedRecentFile) myTrackedLocations[idx + 1];
					return myTrackedRecentFile;
				}
			}
		
			// Starting fresh, takes the newest entry that is not exactly the caret's place, or the
			// newest one if every entry is.
			myTrackedRecentFile = (TrackedRecentFile) myTrackedLocations[0];
			if (myEditor != null)
			{
				for (int idx = 0; idx < myTrackedLocations.Count; idx++)
				{
					TrackedRecentFile tracked = (TrackedRecentFile) myTrackedLocations[idx];
					if (!SameLocation(tracked, myEditor.Document, myEditor.CaretModel.GetOffset()))
					{
						myTrackedRecentFile = tracked;
						break;
					}
				}
			}
			return myTrackedRecentFile;
		}

		public void Restore(ISolution solution)
		{
			TrackedRecentFile target = Pop();
			if (target != null)
			{
				// Works on a copy; the cursor has already moved even when the file is not found
				// and nothing opens.
				target = (TrackedRecentFile) target.Clone();
				IProjectItem projectItem = solution.FindProjectItem(target.Location);
				if (projectItem == null)
				{
					return;
				}
				myInRestore = true;
				IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
				IEditor editor = Shell.Shell.Instance.EditorManager.OpenEditor(document);
				if (editor != null)
				{
					target.Restore(editor);
				}
				myInRestore = false;
			}
		}
	}
}
