/*
 * Follows the single active editor and relays its document, caret, scrolling and selection events
 * to registered trackers. Init subscribes to the editor manager. OnEditorActivated moves the
 * editor subscriptions to the new editor, while losing focus or closing detaches them, and each
 * change is reported to trackers through OnEditorChanged. CachingLexer builds a token buffer from
 * the whole document on first request, then patches it from the ranges DocumentUpdatesAccumulator
 * recorded between requests. Editor, token buffer and accumulator are cleared together whenever
 * the editor changes.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.Editor
{
	using Impl;

	/// <summary>
	/// Summary description for ActiveEditorTrackerManager.
	/// </summary>
	public abstract class ActiveEditorTrackerManager
	{
		//	==================================================  Class members  ================================================== 
		public static ActiveEditorTrackerManager GetInstance()
		{
			// Resolves the manager through the shell's component container, where it is registered
			// under this abstract type.
			return (ActiveEditorTrackerManager)Shell.Shell.Instance.GetComponent(typeof(ActiveEditorTrackerManager));
		}

		//	==================================================	Public members ================================================== 
		public abstract void RegisterTracker(IActiveEditorTracker tracker);
		public abstract void UnregisterTracker(IActiveEditorTracker tracker);

		/// <summary>
		/// Null when no editor is active or when its file extension maps to no language service.
		/// </summary>
		public abstract Lexing.CachingLexer CachingLexer {get;}
		public abstract bool IsValidLanguageFile();
	}

}

namespace JetBrains.MelbeTra.Editor.Impl
{
	/// <summary>
	/// Summary description for ActiveEditorTracker.
	/// </summary>
	public class ActiveEditorTrackerManagerImpl : 
		ActiveEditorTrackerManager, Shell.IShellComponent
	{
		//	==================================================	Instance members ================================================== 
		IEditor						myEditor						= null;
		Lexing.TokenBuffer			myTokenBuffer					= null;
		ArrayList					myTrackers						= new ArrayList();
		DocumentUpdatesAccumulator	myDocumentUpdatesAccumulator	= null;

		//	==================================================	Interface implementation ================================================== 
		public void OnShellStartup() {}
		/// <summary>
		/// Must run before any editor activation can be seen; until then no editor is tracked.
		/// </summary>
		public void Init() 
		{

			IEditorManager editorManager = (IEditorManager)Shell.Shell.Instance.GetComponent(typeof(IEditorManager));
			editorManager.EditorActivated	+= new EditorActivatedEventHandler(OnEditorActivated);
			editorManager.EditorClosing	+= new EditorClosingEventHandler(OnEditorClosing);
			editorManager.EditorLostFocus	+= new EditorLostFocusEventHandler(OnEditorLostFocus);
		}

		/// <summary>
		/// Chooses the language service by the extension of the document's project item location,
		/// for example ".cs" for a path ending in Foo.cs.
		/// </summary>
		private Psi.LanguageService GetLanguageService(IEditor editor)
		{
			return Psi.LanguageService.GetLanguageService(
				Psi.LanguageService.GetLanguageTypeByFileExtension(
				System.IO.Path.GetExtension(
				editor.Document.ProjectItem.Location)));
		}
		/// <summary>
		/// Reactivating the current editor is ignored and its token buffer kept. Switching editors
		/// first detaches the old one, which reports OnEditorChanged(null) to trackers, and then
		/// reports the new editor; a null editor leaves none active.
		/// </summary>
		private void OnEditorActivated(IEditor editor)
		{
			if (myEditor == editor)
				return;
			if (myEditor != null)
				Unsubscribe();

			myTokenBuffer = null;
			myDocumentUpdatesAccumulator = null;
			if (editor != null)
			{
				myEditor = editor;
				myEditor.Document.DocumentChanged += new DocumentChangedEventHandler(OnDocumentChange);
				myEditor.CaretModel.CaretMoved    += new CaretMovedEventHandler(OnCaretMoved);
				myEditor.ScrollingModel.VisibleAreaChanged += new VisibleAreaChangedEventHandler(OnVisibleAreaChanged);
				myEditor.SelectionModel.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged);
				myDocumentUpdatesAccumulator = new DocumentUpdatesAccumulator(myEditor.Document);
				RaiseActiveEditorChanged(myEditor);
			}
		}

		private void OnEditorLostFocus(IEditor editor)
		{
			if (myEditor == editor)
				Unsubscribe();
		}

		private void OnEditorClosing(IEditor editor)
		{
			if (myEditor == editor)
				Unsubscribe();
		}

		/// <summary>
		/// Fresh delegates are used for removal; delegates with the same target and method compare
		/// equal, so they match the ones added. Trackers are then told the editor is null.
		/// </summary>
		private void Unsubscribe()
		{
			Logger.Assert(myEditor != null);
			myEditor.Document.DocumentChanged   -= new DocumentChangedEventHandler(OnDocumentChange);
			myEditor.CaretModel.CaretMoved      -= new CaretMovedEventHandler(OnCaretMoved);
			myEditor.ScrollingModel.VisibleAreaChanged -= new VisibleAreaChangedEventHandler(OnVisibleAreaChanged);
			myEditor.SelectionModel.SelectionChanged -= new SelectionChangedEventHandler(OnSelectionChanged);
			myEditor                             = null;
			myTokenBuffer						 = null;
			myDocumentUpdatesAccumulator		 = null;
			RaiseActiveEditorChanged(myEditor);
		}

		//	==================================================	Public members ================================================== 
		public override void RegisterTracker(IActiveEditorTracker tracker)
			{ myTrackers.Add(tracker); }
		/// <summary>
		/// Removes only the first occurrence, so a tracker registered twice stays registered once.
		/// </summary>
		public override void UnregisterTracker(IActiveEditorTracker tracker)
		{
			Logger.Assert(myTrackers.Contains(tracker), "Attempt to remove not registered tracker");
			myTrackers.Remove(tracker);
		}
		public override Lexing.CachingLexer CachingLexer
		{
			get
			{
				// With an existing buffer, changes recorded since the last request are applied
				// through ReSync before a lexer is created, and the accumulator is cleared so they
				// are not applied twice.
				if (myTokenBuffer != null)
				{
					if (myDocumentUpdatesAccumulator != null)
					{
						if (myDocumentUpdatesAccumulator.IsDirty)
							myDocumentUpdatesAccumulator.ReSync(myTokenBuffer);
						myDocumentUpdatesAccumulator.Reset();
					}
					return myTokenBuffer.CreateLexer();
				}
				else
				{
					if (myEditor == null) return null;
					Psi.LanguageService langService = GetLanguageService(myEditor);
					if (langService == null) return null;
					// The accumulator is clean here because OnDocumentChange resets it while no
					// buffer exists, and the new buffer is built from the current text anyway.
					Logger.Assert(myDocumentUpdatesAccumulator != null && !myDocumentUpdatesAccumulator.IsDirty);
					myTokenBuffer = new Lexing.TokenBuffer(langService, myEditor.Document.GetChars());
					return myTokenBuffer.CreateLexer();
				}
			}
		}
		public override bool IsValidLanguageFile()
		{
			if (myEditor == null)			return false;
			return GetLanguageService(myEditor) != null;
		}
		//	==================================================	Private members ================================================== 
		private void OnDocumentChange(DocumentChangeEventArgs args)
		{
			if (myTokenBuffer != null)
			{
				Logger.Assert(myDocumentUpdatesAccumulator != null && myDocumentUpdatesAccumulator.Document == args.Document );
				// Records the changed range in pre-change offsets: replacing 3 characters at
				// offset 10 records 10 to 13.
				myDocumentUpdatesAccumulator.DocumentChanged(args.StartOffset, args.StartOffset + args.OldLength);
			}
			else if (myDocumentUpdatesAccumulator != null)
				myDocumentUpdatesAccumulator.Reset();

			RaiseActiveDocumentModified(args);
		}

		private void OnCaretMoved(CaretMovedEventArgs args)
		{
			RaiseCaretMoved(args);
		}

		private void OnVisibleAreaChanged(object sender, VisibleAreaChangedEventArgs args)
		{
			RaiseVisibleAreaChanged(args);
		}

		private void OnSelectionChanged(SelectionChangedEventArgs args)
		{
			RaiseSelectionChanged(args);
		}

		//	==================================================	Event dispatcher ================================================== 
		private void RaiseActiveDocumentModified(DocumentChangeEventArgs args)
		{
			// Trackers must not register or unregister during a callback, because the ArrayList
			// enumerator then throws InvalidOperationException.
			foreach(IActiveEditorTracker visitor in myTrackers)
				visitor.OnDocumentModified(args);
		}

		private void RaiseActiveEditorChanged(IEditor args)
		{
			foreach(IActiveEditorTracker visitor in myTrackers)
				visitor.OnEditorChanged(args);
		}

		private void RaiseCaretMoved(CaretMovedEventArgs args)
		{
			foreach(IActiveEditorTracker visitor in myTrackers)
				visitor.OnCaretMoved(args);
		}

		private void RaiseVisibleAreaChanged(VisibleAreaChangedEventArgs args)
		{
			foreach(IActiveEditorTracker visitor in myTrackers)
				visitor.OnVisibleAreaChanged(args);
		}

		private void RaiseSelectionChanged(SelectionChangedEventArgs args)
		{
			foreach(IActiveEditorTracker visitor in myTrackers)
				visitor.OnSelectionChanged(args);
		}

		public void Dispose()
		{
		}
	}
}
