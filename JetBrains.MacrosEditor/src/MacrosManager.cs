/*
 * Acts as the shell-wide hub of the macros editor. It owns the open Macros object and the list,
 * runner, namespaces, highlighting and editor parts, and turns editor commands into calls on them.
 * Start builds the namespaces manager, list manager, runner and the editor tool window. The Macros
 * object and highlighting manager are created lazily through InitAfterMacrosCreated, by the first
 * load, new macro or file run. Commands that act on the selected entry read it from the list
 * manager's current info and raise an event for the UI when done. Closing the tool window saves
 * pending edits, stores the list state and shuts highlighting down.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;
using JetBrains.MacrosEditor.CodeStructure;
using JetBrains.MacrosEditor.UI;
using JetBrains.MelbeTra.WindowManagement;
using Microsoft.Win32;
using Microsoft.CSharp;
using JetBrains.MacrosEditor.Highlighting;

namespace JetBrains.MacrosEditor
{
	/// <summary>
	/// Registered as a shell component, so Instance fetches the object the shell holds. The
	/// compiler and list manager reach this class through Instance.
	/// </summary>
	[ShellComponentInterface(ProgramConfigurations.ALL)]
	[ShellComponentImplementation]
    public class MacrosManager : IShellComponent
	{
		public event NewMacrosCreatedHandler NewMacrosCreated;
        public event MacrosSavedHandler MacrosSaved;
        public event MacrosAddedHandler MacrosAdded;
        public event MacrosLoadedHandler MacrosLoaded;
        public event ShortcutAssignedHandler ShortcutAssigned; 
        public event ShortcutResignedHandler ShortcutResigned;
        public event MacrosRemovedHandler MacrosRemoved;
        public event MacrosCreatedHandler MacrosCreated;
        
        /// <summary>
        /// Init does nothing. Setup happens in Start, which must run before any member that uses
        /// the list, runner or namespaces manager.
        /// </summary>
        public void Init(){}

        public void Dispose(){}

        #region Private members
        /// <summary>
        /// Null until the first Load, NewMacros or CreateMacrosIfNone call. Later calls reuse this
        /// one object, so new and loaded macros replace its content rather than the object itself.
        /// </summary>
        private Macros                  myMacros = null;
        private MacrosEditor            myEditor = null;
        private MacrosListManager       myListManager = null;
        /// <summary>
        /// Created in InitAfterMacrosCreated. The HighlightingManager property throws until then.
        /// </summary>
        private HighlightingManager     myHighlightingManager = null;
        private NamespacesManager       myNamespacesManager = null;
        private MacrosRunner			myRunner = null;
        #endregion

        #region Public properties
		public static MacrosManager Instance
		{
			get { return (MacrosManager)Shell.Instance.GetComponent(typeof(MacrosManager)); }
		}

		public MacrosManager()
		{
		}

        public Macros Macros
        {
            get
            {
                return myMacros;
            }
        }

        public MacrosEditor Editor
        {
            get
            {
                return myEditor;
            }
        }

        public MacrosListManager ListManager
        {
            get
            {
                return myListManager;
            }
        }

		public MacrosRunner Runner
		{
			get
			{
				return myRunner;
			}
		}

        public HighlightingManager HighlightingManager
        {
            get
            {
                if( myHighlightingManager == null )
                    throw new InternalErrorException("Cannot access Highlighting manager since it has not been initialized yet");
                return myHighlightingManager;
            }
        }

        public NamespacesManager NamespacesManager
        {
            get
            {
                if( myNamespacesManager == null )
                    throw new InternalErrorException( "NamespacesManager has not been initialized before accessing" );
                return myNamespacesManager;
            }
        }
        #endregion

        #region Public methods
        public bool Load(string name)
        {
            if (myMacros != null)
            {
                // Cancel aborts the whole load and returns false. Yes opens the save dialog, and
                // the load goes on even if that dialog is cancelled. No drops the unsaved edits.
                if (myMacros.Changed)
                {
                    DialogResult result = MessageBox.Show("The macro has been changed. Do you want to save it?", "Macros Editor", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Cancel)
                        return false;
                    if (result == DialogResult.Yes)
                        SaveMacros();
                }
            }
            else
            {
                // A first load creates the Macros object and raises MacrosCreated before any file
                // is read.
                myMacros = new Macros();
                InitAfterMacrosCreated();
            }
            // An unknown name throws ArgumentException here, after any save prompt has already
            // run.
            string path = myListManager.GetMacrosPath(name);
            myMacros.Load( path );
			// This event is what makes the list manager hook the macro's rename event.
			if( MacrosLoaded != null )
                MacrosLoaded();
            return true;
        }

        public void Start( IDataContext context )
        {
            // Created first, because InitAfterMacrosCreated and compilation read it and the
            // property throws while it is null.
            myNamespacesManager = new NamespacesManager();
            
            // Constructing the list manager reads state.mst and can bind hotkeys right away.
            myListManager = new MacrosListManager();
            myRunner = new MacrosRunner();
            // context may be null, and the runner is then left without one.
            if ( context != null )
            {
                myRunner.SetContext( context );
            }
			MacrosEditor macrosEditor = new MacrosEditor();
		    myEditor = macrosEditor;
			ToolContent toolContent = new ToolContent( "MacrosEditorTool", true, null, macrosEditor );
            toolContent.ToolClosing += HandleToolClosing;
			OnSideLayout layout = new OnSideLayout( ESide.RIGHT, new SingleToolContentLayout( toolContent.Id ), 1, new Point( 500, 100 ), new Size( 300, 400 ) );
			WindowManager.Instance.AddTool( toolContent, layout );
		}

        /// <summary>
        /// Closing the tool window runs HandleEditorClosed first, and this handler always returns
        /// true.
        /// </summary>
        private bool HandleToolClosing( object closingObject )
        {
            HandleEditorClosed();
            return true;
        }

        public void Run( string name, Control syncControl, RunMode mode )
        {
            Logger.Assert( myRunner != null, "MacrosRunner is not initialized");
            myRunner.SyncControl = syncControl;
            // A name not in the list throws ArgumentException before anything is run.
            string path = myListManager.GetMacrosPath( name );
			myRunner.Run( path, mode );
        }

		/// <summary>
		/// Runs a macro file directly by path, so the file need not be in the list.
		/// </summary>
		public void Run( Control syncControl, RunMode mode, string path )
		{
			Logger.Assert( myRunner != null, "MacrosRunner is not initialized");
			myRunner.SyncControl = syncControl;
			myRunner.Run( path, mode );
		}
 
        /// <summary>
        /// Append shortcut that will run macros
        /// </summary>
        public void Assign()
        {
            MacrosInfo info = myListManager.GetCurrentInfo();
            if( info != null )
            {
                AssignShortcutForm assignForm = new AssignShortcutForm();
                if( assignForm.ShowDialog( Form.ActiveForm ) == DialogResult.OK )
                {
                    // ShortcutAssigned is raised only after the dialog is confirmed and the list
                    // manager has registered the shortcut.
                    myListManager.Assign( assignForm.Shortcut, info.Name );
                    if( ShortcutAssigned != null )
                       ShortcutAssigned( assignForm.Shortcut );    
                }
            }
        }

        /// <summary>
        /// Remove shortcut created before
        /// </summary>
        public void Resign()
        {
            MacrosInfo info = myListManager.GetCurrentInfo();
            if( info != null )
            {
                myListManager.Resign( info.Name);
                if( ShortcutResigned != null )
                    ShortcutResigned();
            }
        }

        /// <summary>
        /// New
        /// </summary>
        public void NewMacros()
        {
            // macrosExist stays true when a Macros object already existed. Only then do the editor
            // parts need resetting, since a freshly created one has just been initialized.
            bool macrosExist = true;
            if( myMacros != null )
            {
                // There is no Cancel here. Answering No discards the unsaved edits when Reset runs
                // below.
                if( myMacros.Changed )
                {
                    DialogResult result = MessageBox.Show( "The macros has been changed. Do you want to save it?", "Macros Editor", MessageBoxButtons.YesNo, MessageBoxIcon.Question );
                    if( result == DialogResult.Yes )
                        SaveMacros();
                }
            }
            else
            {
                myMacros = new Macros();
                InitAfterMacrosCreated();
                macrosExist = false;
            }
            if( macrosExist )
            {
                myMacros.Reset();
                myHighlightingManager.Clear();
                myNamespacesManager.Reset();
            }
            // The null path makes AddItem save the new macro into the application data folder
            // under its current name. If that name is already listed, AddItem keeps the old entry
            // and saves nothing.
            myListManager.AddItem( myMacros.Name, null, null );
            // Listeners include the list manager, which hooks the rename event of the Macros
            // object on the first such call.
            if( NewMacrosCreated != null )
                NewMacrosCreated();
        }

        /// <summary>
        /// A run that loads its macro from the file needs the Macros object even before any macro
        /// was opened; it is then created as the first load creates it.
        /// </summary>
        internal void CreateMacrosIfNone()
        {
            if( myMacros == null )
            {
                myMacros = new Macros();
                InitAfterMacrosCreated();
            }
        }

        internal void InitAfterMacrosCreated()
        {
            // The highlighting manager must be created and initialized before its Solution is used
            // to reach the generated-document service.
            myNamespacesManager.InitAvailableNamespaces();
            myHighlightingManager = new HighlightingManager();
            myHighlightingManager.InitManager();
            MacrosGeneratedDocumentService.GetInstance( myHighlightingManager.Solution ).InitAfter();
            if( MacrosCreated != null )
                MacrosCreated();
        }

        public void ChangeMacrosName( string oldName, string newName)
        {
            // A null oldName is ignored.
            if (oldName != null)
            {
                // For the open macro only its Name is changed, and the list entry is not touched
                // here.
                if (myMacros != null && myMacros.Name == oldName)
                {
                    Instance.Macros.Name = newName;
                    return;
                }
                // For any other macro the name is changed first in its file through the static
                // Macros.ChangeName, and then in the list.
                string path = myListManager.GetMacrosPath(oldName);
                Macros.ChangeName( path, newName);
                myListManager.ChangeMacrosName(oldName, newName);
            }
        }
        /// <summary>
        /// Save a macros to file
        /// </summary>
        public void SaveMacros()
        {
            // newMacros is true when the open macro was not loaded from a file, and it is passed
            // to MacrosSaved listeners.
            bool newMacros = false;
            if( !myMacros.IsLoaded )
                newMacros = true;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Macros Files(*.mcr) | *.mcr";
			if (dialog.ShowDialog(myEditor) == DialogResult.OK)
			{
                // SaveFile shows its own error box and does not rethrow, so MacrosSaved is raised
                // whenever the dialog was confirmed.
                SaveFile( dialog.FileName );
                if( MacrosSaved != null )
                    MacrosSaved( newMacros, dialog.FileName );
            }
        }

        public string AddMacros()
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "Macros files|*.mcr";
            if( openDialog.ShowDialog( myEditor ) == DialogResult.OK )
            {
                // The list key is the name stored in the file. If that name is already listed,
                // AddItem ignores the new file, but the name is still returned and MacrosAdded
                // still fires.
                string name = Macros.FetchNameFromFile( openDialog.FileName );
                myListManager.AddItem( name, openDialog.FileName, null );
                if( MacrosAdded != null )
                    MacrosAdded( name );
                return name;
            } 
            return null;
        }

        public void OpenAndAdd()
        {
            // Null means the file dialog was cancelled, so nothing is loaded.
            string name = AddMacros();
            if( name != null )
                Load( name );
        }

        public void Remove()
        {
            MacrosInfo info = myListManager.GetCurrentInfo();
            if( info != null )
            {
                // The list manager unregisters the entry's shortcut and action before dropping it.
                myListManager.Remove( info.Name );
                if( MacrosRemoved != null )
                    MacrosRemoved();
            }
        }
        #endregion

        #region Private methods
        private void SaveFile( string fileName )
        {
            try
            {
                Instance.Macros.Save( fileName );
            }
			catch(Exception ex)
			{
				// The message includes the whole exception text, not just its Message.
				MessageBox.Show("An exception occurred while saving the macros: " + ex, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
        }

		private void HandleEditorClosed()
        {
            // Goes through SaveMacros, so the user can still cancel the save dialog. The list
            // state is written either way.
            if( Instance.Macros != null && Instance.Macros.Changed )
                Instance.SaveMacros();
            // Uninit unregisters the macro actions and writes state.mst.
            myListManager.Uninit();
            // Null when no macro was created or loaded in this session.
            if( myHighlightingManager != null )
                myHighlightingManager.UnInit();
        }
        #endregion
	}
}
