/*
 * Coordinates background highlighting for the editors of an open solution. It keeps one
 * EditorHighlightingManager per editor in a table keyed by the editor and tracks which manager is
 * current. A 200 ms WinForms timer drives the work: the first tick after user activity only marks
 * the editor as idle, and a later idle tick starts highlighting in the current manager. Caret
 * moves and write-lock requests clear the idle mark and raise the interrupt flag that running
 * highlighting polls through InterruptFlag. SolutionBeforeOpened must run first to hook events,
 * the timer and the polling thread; BeforeSolutionClosed and Dispose undo most of that.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using MethodInvoker=System.Windows.Forms.MethodInvoker;
using Timer = System.Windows.Forms.Timer;
using Logger=JetBrains.MelbeTra.Util.Logger;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
	internal abstract class HighlightingManagerImpl : HighlightingManager, ISolutionVisitorComponent, IComponent, IDisposable
	{
		/// <summary>
		/// Timer interval in milliseconds. Because of the two-tick idle check, highlighting starts
		/// one to two intervals (200–400 ms) after the last caret move.
		/// </summary>
		private const int DELAY = 200;
		private ISolution mySolution;
		private Timer myTimer = new Timer();
		/// <summary>
		/// Keeps the RunCheckTime loop alive; Dispose clears it so the background thread can end.
		/// </summary>
		private bool myDoCheckInterrupFrequency = true;
		/// <summary>
		/// Maps each editor to its EditorHighlightingManager; entries are added on activation and
		/// removed when the editor closes.
		/// </summary>
		private Hashtable myEditorManagers = new Hashtable();
		private EditorHighlightingManager myCurrentEditorManager = null;
		/// <summary>
		/// Set by a timer tick and cleared by user activity. A tick starts highlighting only if the
		/// flag was already set, so one quiet interval must pass first.
		/// </summary>
		private bool myNoUserActivityFlag = false;
		private bool myInterruptFlag = false;
		private bool myWorkInProgress = false;
		/// <summary>
		/// Tick count, in ms, of the last time InterruptFlag sampled the clock; reset just before
		/// each highlighting run.
		/// </summary>
		private long myLastTimeInterruptChecked = -1;
		/// <summary>
		/// Largest gap in ms between two InterruptFlag samples since the last run started;
		/// int.MinValue makes the first sample always win.
		/// </summary>
		private int myMaxCheckInterval = int.MinValue;
		/// <summary>
		/// Raised every 10 ms by the background thread and lowered by InterruptFlag, so the clock
		/// is sampled at most once per raise; volatile because it is written off the UI thread.
		/// </summary>
		private volatile bool myNeedToCheckTime = true;

		public HighlightingManagerImpl(ISolution solution)
		{
			mySolution = solution;
		}

		public override void InvalidateAllHighlightings()
		{
			foreach(EditorHighlightingManager manager in myEditorManagers.Values)
			{
				manager.FullRehighlightingRequired = true;
			}
		}

		/// <summary>
		/// Runs on the background thread started in SolutionBeforeOpened, waking every 10 ms until
		/// Dispose clears the loop flag.
		/// </summary>
		private void RunCheckTime()
		{
			while(myDoCheckInterrupFrequency)
			{
				Thread.Sleep(10);
				myNeedToCheckTime = true;
			}
		}

		public void InterruptHighlighting()
		{
			myInterruptFlag = true;
		}

		/// <summary>
		/// Besides returning the interrupt flag, this measures how often callers poll. For example,
		/// samples at ticks 1000 and 1035 give an interval of 35, which becomes myMaxCheckInterval
		/// if it is the largest so far.
		/// </summary>
		public override bool InterruptFlag
		{
			get
			{
				if(myNeedToCheckTime)
				{
					long curTime = Environment.TickCount;
					int interval = (int)(curTime - myLastTimeInterruptChecked);
				
					if(interval > myMaxCheckInterval) 
					{
						myMaxCheckInterval = interval;
					}

					myLastTimeInterruptChecked = curTime;
					myNeedToCheckTime = false;
				}

				return myInterruptFlag;
			}
		}

		public override bool WorkInProgress
		{
			get
			{
				return myWorkInProgress;
			}
			set
			{
				myWorkInProgress = value;
			}
		}

		/// <summary>
		/// Invalidating after starting the timer makes every known editor rehighlight fully on its
		/// next run.
		/// </summary>
		public override void Start()
		{
			myTimer.Start();
			InvalidateAllHighlightings();
		}

		private void RemoveAllHighlighters()
		{
			foreach(EditorHighlightingManager manager in myEditorManagers.Values)
			{
				manager.RemoveCurrentHighlighting();
			}
		}

		/// <summary>
		/// Removal of drawn highlighting goes through Invocator.Invoke. Clearing the
		/// full-rehighlight requests afterwards means a later Start re-invalidates from scratch.
		/// </summary>
		public override void Stop()
		{
			Invocator.Invoke(new Shell.Action(RemoveAllHighlighters));
			
			foreach(EditorHighlightingManager manager in myEditorManagers.Values)
			{
				manager.FullRehighlightingRequired = false;
			}

			myTimer.Stop();
		}

		/// <summary>
		/// Mirrors the timer state. Setting it calls Stop or Start only when the value changes, so
		/// repeated sets do nothing.
		/// </summary>
		public bool Enabled
		{
			get 
			{
				return myTimer.Enabled;
			}
			set
			{
				bool enabled = Enabled;

				if(enabled == value) return;

				if(enabled) 
				{
					Stop();
				}
				else
				{
					Start();
				}
			}
		}

		public virtual void Init()
		{
		}

		/// <summary>
		/// Hooks editor, write-lock, project and PSI events, configures the timer, and starts the
		/// polling thread. Finally it applies the saved enabled setting, which may call Start.
		/// </summary>
		public virtual void SolutionBeforeOpened(ISolutionVisitor solutionVisitor)
		{
			IEditorManager editorManager = (IEditorManager) Shell.Shell.Instance.GetComponent(typeof(IEditorManager));
			editorManager.EditorOpened    += new EditorOpenedEventHandler(OnEditorOpened);
			editorManager.EditorActivated += new EditorActivatedEventHandler(OnEditorActivated);
			editorManager.EditorClosing   += new EditorClosingEventHandler(OnEditorClosing);
			Shell.Shell.Instance.BeforeAcquiringWriteLock += new BeforeAcquiringWriteLockEventHandler(OnBeforeAcquiringWriteLock);
			
			IProjectManager projectManager = (IProjectManager)Shell.Shell.Instance.GetComponent(typeof(IProjectManager));
			projectManager.ItemMoved += new ItemMovedEventHandler(projectManager_ItemMoved);
			projectManager.ItemRenamed += new ItemRenamedEventHandler(projectManager_ItemRenamed);

			
			//highlighting thread
			myTimer.Interval = DELAY;
			myTimer.Tick += new EventHandler(OnTimerEvent);
			
			myDoCheckInterrupFrequency = true;
			Thread checkTickCountThread = new Thread(new ThreadStart(RunCheckTime));
			checkTickCountThread.IsBackground = true;
			checkTickCountThread.Start();

			Enabled = HighlightingSettingsManager.Instance.Settings.HighlightingEnabled;

			Psi.PsiManager.GetInstance(mySolution).PsiChanged += new Psi.PsiChangedEventHandler(OnPsiChange);
		}

		public void AfterSolutionOpened()
		{
		}

		/// <summary>
		/// Removing handlers with new delegate instances works because delegates to the same method
		/// on the same target compare equal.
		/// </summary>
		public void BeforeSolutionClosed()
		{
			IEditorManager editorManager = (IEditorManager) Shell.Shell.Instance.GetComponent(typeof(IEditorManager));
			editorManager.EditorOpened    -= new EditorOpenedEventHandler(OnEditorOpened);
			editorManager.EditorActivated -= new EditorActivatedEventHandler(OnEditorActivated);
			editorManager.EditorClosing   -= new EditorClosingEventHandler(OnEditorClosing);
			Shell.Shell.Instance.BeforeAcquiringWriteLock -= new BeforeAcquiringWriteLockEventHandler(OnBeforeAcquiringWriteLock);

			IProjectManager projectManager = (IProjectManager)Shell.Shell.Instance.GetComponent(typeof(IProjectManager));
			projectManager.ItemMoved -= new ItemMovedEventHandler(projectManager_ItemMoved);
			projectManager.ItemRenamed -= new ItemRenamedEventHandler(projectManager_ItemRenamed);
		}

		/// <summary>
		/// Stops the timer and ends the polling loop.
		/// </summary>
		public virtual void Dispose()
		{
			Stop();
			myDoCheckInterrupFrequency = false;
		}

		/// <summary>
		/// Does nothing while no supported editor is current or its manager is already
		/// highlighting. Exceptions are logged, not rethrown, so later ticks still run.
		/// </summary>
		private void OnTimerEvent(object sender, EventArgs eventArgs)
		{
			try
			{
				if(myCurrentEditorManager == null || myCurrentEditorManager.HighlightingInProgress) 
				{
					return;
				}
		
				if(myNoUserActivityFlag)
				{
					// The interrupt flag and poll statistics are reset just before a run, so
					// InterruptFlag reports only on this run.
					myInterruptFlag = false;
				
					myLastTimeInterruptChecked = Environment.TickCount;
					myMaxCheckInterval = int.MinValue;
				
					myCurrentEditorManager.StartHighlighting();
				}
				else
				{
					myNoUserActivityFlag = true;
				}
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
			}	
		}

		/// <summary>
		/// Re-activating the current editor does nothing. Otherwise it interrupts any running work,
		/// moves the caret and document handlers from the old editor to the new one, and makes the
		/// new editor's manager current, creating it on first use.
		/// </summary>
		protected internal void OnEditorActivated(IEditor editor)
		{
			if(myCurrentEditorManager != null && editor == myCurrentEditorManager.Editor) 
			{
				return;
			}

			InterruptHighlighting();
			
			try
			{
				if(myCurrentEditorManager != null)
				{
					IEditor currentEditor = myCurrentEditorManager.Editor;
				
					currentEditor.CaretModel.CaretMoved -= new CaretMovedEventHandler(OnUserEvent);
					currentEditor.Document.DocumentChanged -= new DocumentChangedEventHandler(OnDocumentChange);
				}
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
			}
			
			// Cleared before the support check, so an unsupported editor or a failure leaves no
			// current manager and timer ticks do nothing.
			myCurrentEditorManager = null;

			try
			{
				if(!HighlightingManager.IsHighlightingSupported(editor.Document.ProjectItem)) 
				{
					return;
				}

				myCurrentEditorManager = (EditorHighlightingManager)myEditorManagers[editor];
			
				if(myCurrentEditorManager == null)
				{
					myCurrentEditorManager = new EditorHighlightingManager(this, editor);
					myEditorManagers.Add(editor, myCurrentEditorManager);
				}
			
				editor.CaretModel.CaretMoved += new CaretMovedEventHandler(OnUserEvent);
				editor.Document.DocumentChanged += new DocumentChangedEventHandler(OnDocumentChange);
			}
			catch(Exception ex)
			{
				Logger.LogException(new InternalErrorException("OnEditorActivated", ex));
			}
		}

		/// <summary>
		/// Opening an editor is treated the same as activating it.
		/// </summary>
		private void OnEditorOpened(IEditor editor)
		{
			OnEditorActivated(editor);	
		}

		/// <summary>
		/// If the closing editor is current, its work is interrupted and its handlers removed
		/// before its table entry goes.
		/// </summary>
		private void OnEditorClosing(IEditor editor)
		{
			EditorHighlightingManager manager = (EditorHighlightingManager)myEditorManagers[editor];

			if(manager != null)
			{
				if(myCurrentEditorManager == manager)
				{
					InterruptHighlighting();

					editor.CaretModel.CaretMoved -= new CaretMovedEventHandler(OnUserEvent);
					editor.Document.DocumentChanged -= new DocumentChangedEventHandler(OnDocumentChange);

					myCurrentEditorManager = null;
				}

				myEditorManagers.Remove(editor);
			}
		}

		/// <summary>
		/// Temporary changes are ignored. For a change inside a block of a non-type member,
		/// managers whose document has that member's project item receive the member. All other
		/// managers get null, as do all managers when the change lies outside such a block or the
		/// element is null.
		/// </summary>
		private void OnPsiChange(Psi.IElement changedElement, Psi.PsiChangedElementType type)
		{
			if((type & Psi.PsiChangedElementType.TEMPORARY_CHANGE) == Psi.PsiChangedElementType.TEMPORARY_CHANGE) return;
		
			if(changedElement != null)
			{
				Psi.ITypeMemberDeclaration typeMember = null;
				IProjectItem projectItem = null;

				Psi.IBlock block = (Psi.IBlock)changedElement.GetContainingElement(typeof(Psi.IBlock), true);

				if(block != null)
				{
					typeMember = block.GetContainingTypeMemberDeclaration();

					// A block whose nearest member is a type declaration is treated like a change
					// outside any member.
					if(typeMember is Psi.ITypeDeclaration)
					{
						typeMember = null;
					}

					projectItem = typeMember != null ? typeMember.GetContainingFile().ProjectItem : null;
				}

				foreach(EditorHighlightingManager manager in myEditorManagers.Values)
				{
					manager.OnPsiChange(manager.Editor.Document.ProjectItem == projectItem ? typeMember : null);
				}
			}
			else
			{
				foreach(EditorHighlightingManager manager in myEditorManagers.Values)
				{
					manager.OnPsiChange(null);
				}
			}
		}

		/// <summary>
		/// A caret move counts as user activity: it restarts the idle wait, interrupts highlighting
		/// and refreshes the status bar for the new offset.
		/// </summary>
		private void OnUserEvent(CaretMovedEventArgs args)
		{
			myNoUserActivityFlag = false;
			InterruptHighlighting();
			ResetStatusBarInfo(args.NewOffset);
		}
	
		/// <summary>
		/// Shows the tooltip of the error highlighter at the offset, or empty text when there is
		/// none; nothing is written while the shell is inactive.
		/// </summary>
		private void ResetStatusBarInfo(int offset)
		{
			if(myCurrentEditorManager == null) return;
			
			IRangeHighlighter highlighter = myCurrentEditorManager.GetErrorHighlighterByOffset(offset);

			if(!Shell.Shell.IsActive) return;
			Shell.StatusBar.GetInstance().SetText(highlighter != null ? highlighter.ToolTipText : "");
		}

		/// <summary>
		/// A pending write lock stops highlighting and restarts the idle wait, like user input.
		/// </summary>
		private void OnBeforeAcquiringWriteLock()
		{
			myNoUserActivityFlag = false;
			InterruptHighlighting();
		}

		public virtual void OnHighlightingBegin(IEditor editor)
		{
			EditorHighlightingManager manager = (EditorHighlightingManager)myEditorManagers[editor];

			if(manager != null)
			{
				manager.OnStartHighlighting();
			}
		}

		/// <summary>
		/// After the manager finishes, the status bar is refreshed from the caret only if this
		/// editor's manager is the current one.
		/// </summary>
		public virtual void OnHighlightingEnd(IEditor editor)
		{
			EditorHighlightingManager manager = (EditorHighlightingManager)myEditorManagers[editor];

			if(manager != null)
			{
				manager.OnFinishHighlighting();
			}

			if(manager == myCurrentEditorManager)
			{
				ResetStatusBarInfo(editor.CaretModel.GetOffset());
			}
		}

		/// <summary>
		/// For each error key, drops error highlighters that are valid and whose range contains the
		/// edit's start offset. Only the current editor's document is handled.
		/// </summary>
		private void OnDocumentChange(DocumentChangeEventArgs args)
		{
			IEditor editor = myCurrentEditorManager == null ? null : myCurrentEditorManager.Editor;

			if(editor == null || editor.Document != args.Document) return;

			foreach(Key errorKey in EditorHighlightingManager.ErrorKeys)
			{
				ArrayList errorHighlighters = (ArrayList)editor.Document.GetData(errorKey);

				if(errorHighlighters == null) continue;

				// The index advances only when nothing was removed, since RemoveAt shifts the next
				// item into slot i.
				for(int i = 0; i < errorHighlighters.Count;)
				{
					IRangeHighlighter highlighter = (IRangeHighlighter) errorHighlighters[i];

					if(highlighter.IsValid && highlighter.Range.Contains(args.StartOffset))
					{
						errorHighlighters.RemoveAt(i);
						editor.HighlightModel.RemoveHighlighter(highlighter);
					}
					else
					{
						i++;
					}
				}
			}
		}

		/// <summary>
		/// Editors without a manager count as not up to date.
		/// </summary>
		public override bool IsEditorUpToDate(IEditor editor)
		{
			EditorHighlightingManager manager = (EditorHighlightingManager)myEditorManagers[editor];
			return manager != null && manager.IsUpToDate;
		}

		public override bool IsHighlightingInProgress(IEditor editor)
		{
			EditorHighlightingManager manager = (EditorHighlightingManager)myEditorManagers[editor];
			return manager != null && manager.HighlightingInProgress;
		}

		/// <summary>
		/// Clears drawn highlighting in every editor whose document belongs to the given project
		/// item; used when that item is moved or renamed.
		/// </summary>
		private void RemoveCurrentHighlighting(IProjectItem projectItem)
		{
			foreach(EditorHighlightingManager man in myEditorManagers.Values)
			{
				if(man.Editor.Document.ProjectItem == projectItem)
				{
					man.RemoveCurrentHighlighting();
				}
			}
		}


		private void projectManager_ItemMoved(IProjectItem prjItemBeingMoved, IProjectItem oldParent)
		{
			RemoveCurrentHighlighting(prjItemBeingMoved);
		}

		private void projectManager_ItemRenamed(IProjectItem prjItem, string oldName)
		{
			RemoveCurrentHighlighting(prjItem);
		}
	}
}
