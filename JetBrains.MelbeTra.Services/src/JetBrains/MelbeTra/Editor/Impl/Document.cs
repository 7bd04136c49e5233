/*
 * Keeps a document's text in an ArrayBuffer, with a line index beside it, and routes every edit
 * through HandleDocumentChange. That method raises BeforeDocumentChanged, then under a write lock
 * stamps the time, replaces the text, updates the line index and calls OnDocumentChanged.
 * OnDocumentChanged drops the cached char array, raises DocumentChanged and runs actions deferred
 * with ExecuteAfterDocumentChanged. DocumentImpl fills the buffer from a file path, a project
 * item's location or a given string, marks itself dirty on edits and can reload the file through
 * NotifyExternalChange.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.Events;
using JetBrains.MelbeTra.Editor.RangeMarkers;

using Action = JetBrains.MelbeTra.Shell.Action;

namespace JetBrains.MelbeTra.Editor.Impl
{
	using RangeMarkers;

	/// <summary>
	/// Summary description for Document.
	/// </summary>
	internal abstract class DocumentBase : DefaultUserDataHolderImpl, IDocument
	{
		// ==================================================	Instance members ================================================== 
		protected long	myLastModificationStamp;

		/// <summary>
		/// Supplies the file location when no explicit file path was given; also exposed as
		/// ProjectItem.
		/// </summary>
		protected IProjectItem myProjectItem;

		/// <summary>
		/// Must be pointed at the current buffer with SetBuffer whenever the buffer object is
		/// replaced.
		/// </summary>
		protected ILineIndex	myLineIndex	= new SimpleLineIndex();
		protected ArrayBuffer	myTextBuffer;

		//	==================================================	Document modification support ================================================== 
		private ArrayList myActionsToExecuteAfterChange = null;

		protected EventDispatcher myDocumentChangedEventDispatcher = new EventDispatcher();
		protected EventDispatcher myBeforeDocumentChangedEventDispatcher = new EventDispatcher();
		/// <summary>
		/// True while DocumentChanged listeners and deferred actions run;
		/// ExecuteAfterDocumentChanged queues instead of running while it is set.
		/// </summary>
		private bool myIsDocumentChanging = false;

		public event DocumentChangedEventHandler DocumentChanged
		{
			add { myDocumentChangedEventDispatcher.AddListener(value); }
			remove { myDocumentChangedEventDispatcher.RemoveListener(value); }
		}
		public event DocumentChangedEventHandler BeforeDocumentChanged 
		{
			add { myBeforeDocumentChangedEventDispatcher.AddListener(value); }
			remove { myBeforeDocumentChangedEventDispatcher.RemoveListener(value); }
		}

		//	==================================================	Public members ================================================== 
		public abstract void InsertText(int offset, string text);
		public abstract void DeleteText(TextRange fromRange);
		public abstract void ReplaceText(TextRange atRange, string text);
		public abstract IHighlightModel HighlightModel {get;}
		public abstract bool Dirty {get;}
		public abstract bool IsReadOnly {get;}
		public abstract IRangeMarker CreateRangeMarker(TextRange range);
		public abstract void NotifyExternalChange();
		public abstract void Dump(StreamWriter to);

		public IProjectItem ProjectItem
		{
			get { return myProjectItem; }
		}

		/// <summary>
		/// Char copy of the text, shared by every GetChars caller until the next change clears it;
		/// callers must not modify it.
		/// </summary>
		private char[] myCachedText = null;
		public virtual char[] GetChars()
		{
			if (myCachedText == null) myCachedText = myTextBuffer.GetText().ToCharArray(); 
			return myCachedText;
		}
		public virtual string GetText()
		{
			return myTextBuffer.GetText();
		}
		public virtual string GetText(TextRange fromRange)
		{
			return myTextBuffer.GetText(fromRange);
		}
		public virtual string GetLine(int lineNumber)
		{
			return myLineIndex.GetLine(lineNumber);
		}

		public void DispatchPendingDocumentChangedEvents(Delegate listener)
		{
			myDocumentChangedEventDispatcher.DispatchPendingEvents(listener);
		}

		public virtual long LastModificationStamp { get{ return myLastModificationStamp;}}

		public virtual DocumentCoords GetCoordsByOffset(int offset)
		{
			return myLineIndex.GetCoordsByOffset(offset);
		}
		public virtual int GetOffsetByCoords(DocumentCoords coords)
		{
			return myLineIndex.GetOffsetByCoords(coords);
		}

		public virtual int GetLineStartOffset(int lineNumber)
		{
			return myLineIndex.GetLineStartOffset(lineNumber);
		}
		public int GetLineEndOffset(int lineNumber)
		{
			return myLineIndex.GetLineEndOffset(lineNumber);
		}

		public virtual int  GetLineCount() { return myLineIndex.GetLineCount(); }
		public virtual int GetTextLength() { return myTextBuffer.Length; }
		public virtual IBuffer Buffer {get{return myTextBuffer;}}

		/// <summary>
		/// Outside a change the action runs at once; during one it waits until all DocumentChanged
		/// listeners have been told.
		/// </summary>
		public void ExecuteAfterDocumentChanged(Action action)
		{
			if (myIsDocumentChanging)
			{
				if (myActionsToExecuteAfterChange == null)
				{
					myActionsToExecuteAfterChange = new ArrayList();
				}
				myActionsToExecuteAfterChange.Add(action);
				return;
			}
			action.Invoke();
		}

		public virtual void Validate()
		{
			
		}

		// ==================================================	Life cycle ================================================== 
		protected virtual void OnDocumentChanged(DocumentChangeEventArgs args)
		{
			myIsDocumentChanging = true;
			myCachedText = null;
			myDocumentChangedEventDispatcher.RaiseEvent(args);

			// Actions queued by the running actions land in a new list and run in the next round:
			// if A runs here and queues B, B runs on the second pass. The loop ends when a round
			// queues nothing.
			while (myActionsToExecuteAfterChange != null)
			{
				Action[] actions = (Action[])myActionsToExecuteAfterChange.ToArray(typeof(Action));
				myActionsToExecuteAfterChange = null;
				foreach (Action action in actions)
				{
					action.Invoke();
				}
			}
			myIsDocumentChanging = false;
		}

		/// <summary>
		/// BeforeDocumentChanged is raised before the lock is taken and before the buffer changes,
		/// so its listeners still see the old text; the change itself and the DocumentChanged
		/// notification happen under the write lock.
		/// </summary>
		protected virtual void HandleDocumentChange(DocumentChangeEventArgs args)
		{
			myBeforeDocumentChangedEventDispatcher.RaiseEvent(args);

			using (WriteLockCookie cookie = WriteLockCookie.Create())
			{
				// The stamp is wall-clock ticks, so two edits within the clock's resolution can
				// share one value.
				myLastModificationStamp = System.DateTime.Now.Ticks;
				// Buffer first, then the line index from the same args, so both describe the new
				// text before listeners are called.
				myTextBuffer.Replace(args.StartOffset, args.OldLength, args.NewText);
				myLineIndex.UpdateByChange(args);
				OnDocumentChanged(args);
			}
		}
	}

	//	---------------------------------
	internal class DocumentImpl : DocumentBase
	{
		// ==================================================	Instance members ================================================== 
		DefaultUserDataHolderImpl	myUserDataHolder	= new DefaultUserDataHolderImpl();
		/// <summary>
		/// Set only by the FileInfo constructor, and preferred over the project item location by
		/// GetFilePath.
		/// </summary>
		private string	myFilePath;
		/// <summary>
		/// Set by edits and never cleared in this class; reloading or saving does not change it.
		/// </summary>
		private bool	myIsDirty;

		//	==================================================	Constructor ================================================== 
		public DocumentImpl(IProjectItem projectItem)
		{
			myProjectItem = projectItem;
			Synchronize();
		}
		public DocumentImpl(FileInfo fileInfo)
		{
			myFilePath = fileInfo.FullName;
			Synchronize();
		}
		/// <summary>
		/// Neither a file path nor a project item is set, so IsReadOnly is false,
		/// NotifyExternalChange reloads empty text and the modification stamp stays 0.
		/// </summary>
		public DocumentImpl(string text)
		{
			myTextBuffer = new ArrayBuffer(text);
			myLineIndex.SetBuffer(myTextBuffer);
		}

		//	==================================================	Public methods ================================================== 

		public void SaveAs(string filePath)
		{
			// Overwrites the file with the whole text as UTF-8, which this writer starts with a
			// byte order mark; Dirty and the file path are left as they are.
			using(StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8))
			{
				writer.Write(GetText());
			}
		}

		public override bool Dirty
		{
			get
			{
				return myIsDirty;
			}
		}

		public override bool IsReadOnly
		{
			get
			{
				string filePath = GetFilePath();
				if (filePath == null)
					return false;
				// File.GetAttributes throws when the path is set but the file does not exist.
				FileAttributes attributes = File.GetAttributes(filePath);
				return (attributes & FileAttributes.ReadOnly) != 0;
			}
		}

		public override void InsertText(int offset, string text)
		{
			myIsDirty = true;
			HandleDocumentChange(new DocumentChangeEventArgs(this, offset, 0, text));
		}
		public override void DeleteText(TextRange fromRange)
		{
			// Ranges that end before they start are ignored; an empty range still marks the
			// document dirty and raises a change with zero old length.
			if (fromRange.EndOffset - fromRange.StartOffset < 0)
				return;
				myIsDirty = true;
			HandleDocumentChange(new DocumentChangeEventArgs(this, fromRange.StartOffset, fromRange.Length, String.Empty));
		}
		public override void ReplaceText(TextRange atRange, string text)
		{
			if (atRange.EndOffset - atRange.StartOffset < 0)
				return;
				myIsDirty = true;
			HandleDocumentChange(new DocumentChangeEventArgs(this, atRange.StartOffset, atRange.Length, text));
		}
		/// <summary>
		/// Replaces the whole text, offsets 0 to the current length, with the file's contents, so
		/// listeners see one full replacement; a missing or unreadable file empties the document.
		/// Dirty is not changed.
		/// </summary>
		public override void NotifyExternalChange()
		{
				Shell.Shell.Instance.AssertWriteAccessAllowed();


				int textLength = GetTextLength();
				string newText = ReadTextFromFile() ?? String.Empty;
				HandleDocumentChange(new DocumentChangeEventArgs(this, 0, textLength, newText));
		}

		public override IRangeMarker CreateRangeMarker(TextRange range)
		{
			return RangeMarkersManager.Instance.CreateRangeMarker(this, range);
		}

		public override void Dump(StreamWriter to)
		{
			to.WriteLine(this.GetType().FullName);
		}

		//	==================================================	Private members ================================================== 
		private string GetFilePath()
		{
			if (myFilePath != null)
				return myFilePath;
			if (myProjectItem != null)
				return myProjectItem.Location;
			return null;
		}

		private void Synchronize()
		{
			string text = ReadTextFromFile();
			if (text == null)  
				text = String.Empty;
			SetNewText(text);
		}

		/// <summary>
		/// Returns null when there is no path, the file does not exist or reading failed; failures
		/// become a high-priority task in the normal shell and are logged in the test shell.
		/// </summary>
		private string ReadTextFromFile()
		{
			string filePath = GetFilePath();
			if (filePath != null)
			{
				try
				{
					if (File.Exists(filePath))
					{
						using(StreamReader reader = new StreamReader(GetFilePath(), Encoding.Default))
							return reader.ReadToEnd();
					}
				}
				catch(Exception e)
				{

					if (!Shell.Shell.Instance.IsTestShell)
						TaskList.Instance.AddTask(Resources.ResourcesMessages.GetErrorFailedReadFile(GetFilePath(), e.Message), TaskPriority.HIGH);
					else
					{
						Logger.LogError("Exception reading file " + GetFilePath());
						Logger.LogException(e);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Swaps the buffer without raising change events; only the constructors reach it, through
		/// Synchronize.
		/// </summary>
		private void SetNewText(string newText)
		{
			myTextBuffer = new ArrayBuffer(newText);
			myLineIndex.SetBuffer(myTextBuffer);
			myLastModificationStamp = DateTime.Now.Ticks;
			
		}

		/// <summary>
		/// Returns null after a failed assertion, so callers must not depend on highlighting for
		/// this document class.
		/// </summary>
		public override IHighlightModel HighlightModel
		{
			get
			{
				Logger.Assert(false, "This implementation of document does not support highlighting");
				return null;
			}
		}
	}
}
