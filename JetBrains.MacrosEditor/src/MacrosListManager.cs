/*
 * Keeps the list of known macros, keyed by name. Each entry holds the macro's file path, its
 * hotkey text, and the shell action and shortcut that run it. The list is read from state.mst in
 * the user's application data folder when the manager is created and written back there by Uninit,
 * so hotkeys survive restarts and are bound again through AddItem and Assign on load. Assign and
 * Resign keep an entry's Hotkey, Action and Shortcut in step with what is registered in
 * ActionManager, and Remove unregisters them before the entry goes. Once the Macros object exists,
 * the manager follows renames of the open macro through its property-change event, and it tracks
 * one current entry for the editor's commands.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MacrosEditor.CodeStructure;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell;
using System.IO;
using System.Xml;

namespace JetBrains.MacrosEditor
{
	/// <summary>
	/// Enumerating yields MacrosInfo objects, not dictionary entries, in Hashtable order, which is
	/// not the order in which items were added.
	/// </summary>
	public class MacrosListManager : IEnumerable
    {
        #region Constants
        private const string STATE      = "state";
        private const string ITEM = "item";
        private const string NAME = "name";
        private const string PATH = "path";
        private const string HOTKEY = "hotkey";
        private const string STATE_FILE = "state.mst";
        private const string ACTION_COMMON_PREFIX = "MacrosEditorRun.";
        #endregion

        /// <summary>
        /// Maps each macro name to its MacrosInfo. The key matches the info's Name, and the rename
        /// methods keep the two in step by removing the entry and adding it again.
        /// </summary>
        private Hashtable    myMap;
        /// <summary>
        /// The entry picked by SetCurrentInfo, and null until then. It refers to the same object
        /// stored in the map, so renames and hotkey changes to that entry show through it.
        /// </summary>
        private MacrosInfo   myCurrentInfo = null;
        /// <summary>
        /// Guards against subscribing twice, because HandleMacrosLoaded and HandleNewMacrosCreated
        /// both attach the same handler.
        /// </summary>
        private bool mySubscribedToEvents = false;

        #region Constructor
        public MacrosListManager()
        {
            Init();
        }

        private void Init()
        {
            myMap = new Hashtable();
            // The state file is AppData\JetBrains\MelbeTra\state.mst. SaveState builds the same
            // path, so the two must change together.
            string path = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData );
            path = Path.Combine( path, @"JetBrains\MelbeTra" );
            path = Path.Combine( path, STATE_FILE );
            // RestoreState logs its own failures and does not rethrow. A missing or damaged state
            // file therefore leaves only the items read before the failure, and construction still
            // succeeds.
            RestoreState(path);
            // Macros.MacrosPropertiesChanged can only be hooked after a Macros object exists, and
            // these two events signal that it does.
            MacrosManager.Instance.NewMacrosCreated += new NewMacrosCreatedHandler( HandleNewMacrosCreated );
            MacrosManager.Instance.MacrosLoaded += new MacrosLoadedHandler( HandleMacrosLoaded );
        }

        private void HandleMacrosLoaded()
        {
            if( !mySubscribedToEvents )
            {
                MacrosManager.Instance.Macros.MacrosPropertiesChanged += new MacrosPropertiesChangedHandler( HandleMacrosPropertiesChanged );
                mySubscribedToEvents = true;
            }
        }

        private void HandleNewMacrosCreated()
        {
            if( !mySubscribedToEvents )
            {
                MacrosManager.Instance.Macros.MacrosPropertiesChanged += new MacrosPropertiesChangedHandler( HandleMacrosPropertiesChanged );
                mySubscribedToEvents = true;
            }
        }

        private void HandleMacrosPropertiesChanged(string oldName, string oldDescription)
        {
            // The entry stored under oldName is moved to the open macro's current name.
            ChangeMacrosName( oldName );
        }

        private void SaveState()
        {
            string path = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData );
            path = Path.Combine( path, @"JetBrains\MelbeTra" );
            path = Path.Combine( path, STATE_FILE );
            SaveStateInternal( path );
        }
        #endregion

        #region Private methods
        private void Assert( string name )
        {
            if( !myMap.Contains(name) )
                throw new ArgumentException( "Item " + name + " doesn't exist" );
        }
        #endregion

        #region Restore/Save state
        protected void SaveStateInternal( string path )
        {
            // Creates or overwrites the file at path, so the folder must already exist. Each macro
            // becomes one item element with name, hotkey and path attributes under a single state
            // element.
            XmlTextWriter writer = new XmlTextWriter( path, System.Text.Encoding.UTF8);
            writer.WriteStartElement( STATE );
            foreach (DictionaryEntry entry in myMap)
            {
                MacrosInfo info = (MacrosInfo)entry.Value;
                writer.WriteStartElement( ITEM );
                writer.WriteAttributeString( NAME,   info.Name );
                // A null hotkey is written as an empty string, and RestoreState turns that back
                // into null.
                writer.WriteAttributeString( HOTKEY, info.Hotkey == null ? "" : info.Hotkey );
                writer.WriteAttributeString( PATH,   info.Path );
                writer.WriteString( "" );
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Flush();
            writer.Close();
        }
                
        public void RestoreState(string path)
        {
            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader( path );
            }
            catch( Exception e )
            {
                Logger.LogExceptionSilently(e);
                return;
            }
            // With no resolver, the reader does not fetch external resources the file refers to,
            // such as a DTD.
            reader.XmlResolver = null;
            string name = "";
            string filePath = "";
            string hotkey = null;
            try
            {
                while( reader.Read() )
                {
                    XmlNodeType type = reader.NodeType;
                    // Only item elements are read. The state element and all other nodes are
                    // passed over.
                    if ( type == XmlNodeType.Element && reader.Name == ITEM)
                    {
                        reader.MoveToAttribute( NAME );
                        name       = reader.Value;
                        reader.MoveToAttribute( PATH );
                        filePath   = reader.Value;
                        reader.MoveToAttribute( HOTKEY );
                        hotkey     = reader.Value;
                        // An item whose file no longer exists makes AddItem throw. That item is
                        // logged and skipped, and later items are still loaded.
                        try
                        {
                            // An empty hotkey attribute means no hotkey. A non-empty one goes
                            // through Assign again, which registers a fresh action and shortcut.
                            AddItem( name, filePath, hotkey == "" ? null : hotkey );
                        }
                        catch( Exception ex )
                        {
                            Logger.LogExceptionSilently(ex);
                        }
                        
                    }
                }    
                reader.Close();
            }
            catch( Exception e )
            {
                // A malformed file stops reading at the point of failure, and items already added
                // stay in the map.
                Logger.LogExceptionSilently(e);
            }            
        }
        #endregion
        
        #region Public methods
        public void ChangeMacrosName( string oldName)
        {
            // The new key is the open macro's current Name, and an unknown oldName is ignored. If
            // the new name is already a key, Hashtable.Add throws ArgumentException, and by then
            // the old entry has already been removed.
            if( myMap[oldName] != null )
            {
                MacrosInfo info = (MacrosInfo)myMap[oldName];
                info.Name = MacrosManager.Instance.Macros.Name;
                myMap.Remove(oldName);
                myMap.Add( MacrosManager.Instance.Macros.Name, info );
            }
        }

        /// <summary>
        /// Change name of the macros
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public void ChangeMacrosName( string oldName, string newName)
        {
            // Checked before anything changes, so a clash leaves the list untouched. An unknown
            // oldName is ignored without error, and the entry's action and shortcut are left as
            // they are.
            if( myMap[newName] != null )
                throw new ArgumentException( "The item with this name already exists", "newName" );
            if( myMap[oldName] != null )
            {
                MacrosInfo info = (MacrosInfo)myMap[oldName];
                info.Name = newName;
                myMap.Remove(oldName);
                myMap.Add( newName, info );
            }
        }

        /// <summary>
        /// Add macros to the list
        /// </summary>
        public void AddItem( string name, string macrosPath, string hotkey )
        {
            // A name already in the list is ignored. The existing entry keeps its path and hotkey,
            // and nothing is saved.
            if( myMap[name] != null )
                return;
            if( macrosPath != null )
            {
                if( !File.Exists( macrosPath ) )
                    throw new ArgumentException( "The file \"" + macrosPath + "\" doesn't exist" );
            }
            else
            {
                // With no path given, the open macro is saved in the MelbeTra application data
                // folder under its name. For example, the name "Test" gives
                // ...\JetBrains\MelbeTra\Test.mcr.
                macrosPath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), @"JetBrains\MelbeTra\" + name + ".mcr" );
                MacrosManager.Instance.Macros.Save( macrosPath );
            }
            MacrosInfo info = new MacrosInfo();
            info.Name = name;
            info.Hotkey = hotkey;
            info.Path = macrosPath;
            // The entry is stored before Assign runs, because Assign asserts that the name is
            // present and reads the path from it.
            myMap[name] = info;
            if( hotkey != null )
                Assign( hotkey, name);
        }

        /// <summary>
        /// Remove item with specified name from the list
        /// </summary>
        public void Remove( string name )
        {
            // A name not in the list throws ArgumentException.
            Assert( name );
            MacrosInfo info = (MacrosInfo)myMap[name];
            // Both the shortcut and the action are removed before the entry itself, while the info
            // still holds them; a macro without a hotkey has neither.
            if( info.Shortcut != null && info.Action != null )
            {
                ActionManager.Instance.RemoveShortcut( info.Shortcut, info.Action );
                ActionManager.Instance.RemoveAction( info.Action );
            }
            myMap.Remove(name);
        }
        /// <summary>
        /// Set keyboard shortcut for this macros
        /// </summary>
        /// <param name="shortcut">Specifies shortcut in form "Ctrl+Alt+N" or "Ctrl+K, Ctrl+M"</param>
        /// <param name="name">Name of the macros</param>
        public void Assign( string shortcut, string name )
        {
            Assert( name );
            // The command id is built from the name, so any earlier action and shortcut of this
            // macro are removed before the command id is created again.
            Resign( name );
            // Spaces become the letter Z. For example, "My Macro" gives the command id
            // "MacrosEditorRun.MyZMacro", so "My Macro" and "MyZMacro" map to the same id.
            string command = ACTION_COMMON_PREFIX + name.Replace( ' ', 'Z' );
            IExecutableAction action = ActionManager.Instance.CreateAction( command, ActionPresentation.Empty );
            ShortcutActionHandler handler = new ShortcutActionHandler();
            // The handler receives the file path stored for this macro at the time of assigning.
            handler.Path = ( (MacrosInfo)myMap[name] ).Path;
            action.AddHandler( handler );
            // The three fields below are set only after the action and shortcut have been created
            // and registered.
            ActionShortcut actionShortcut = ShortcutUtil.BindingsToShortcut( shortcut );
            ActionManager.Instance.AddShortcut( actionShortcut, action );
            ( (MacrosInfo)myMap[name] ).Action = action;
            ( (MacrosInfo)myMap[name] ).Shortcut = actionShortcut;
            ( (MacrosInfo)myMap[name] ).Hotkey = shortcut;
        }

        /// <summary>
        /// Remove hotkey for specified macros
        /// </summary>
        public void Resign( string name )
        {
            Assert( name );
            MacrosInfo info = (MacrosInfo)myMap[name];

            // Unregistering needs both the shortcut and the action. The three fields are cleared
            // in every case, so a later HasShortcut returns false.
            if( info.Shortcut != null && info.Action != null )
            {
                ActionManager.Instance.RemoveShortcut( info.Shortcut, info.Action );
                ActionManager.Instance.RemoveAction( info.Action );
            }
            info.Action = null;
            info.Shortcut = null;
            info.Hotkey = null;
        }

        /// <summary>
        /// Get the full path to the macros file with specified name
        /// </summary>
        public string GetMacrosPath ( string name )
        {
            Assert(name);
            // Assert makes an unknown name throw ArgumentException instead of a
            // NullReferenceException on the cast.
            return ( (MacrosInfo)myMap[name] ).Path;
        }

        public bool HasShortcut( string name )
        {
            try
            {
                // An unknown name gives a null info and a NullReferenceException on the next line,
                // and a null name makes the Hashtable indexer throw. Both are logged and reported
                // as false.
                MacrosInfo info = (MacrosInfo)myMap[name];
                return info.Hotkey != null;
            }
            catch( Exception e )
            {
                Logger.LogExceptionSilently( e );
            }
            return false;
        }

        public void Uninit()
        {
            foreach( DictionaryEntry entry in myMap )
            {
                MacrosInfo info = (MacrosInfo)entry.Value;
                // Actions are unregistered on shutdown, but hotkeys stay in the map, so SaveState
                // still writes them and the next start registers them again. A macro without a
                // hotkey has no action.
                if( info.Action != null )
                    ActionManager.Instance.RemoveAction( info.Action );
            }
            // Writes the list, hotkeys included, to state.mst after the actions have been
            // unregistered.
            SaveState();
        }
        #endregion


        #region Enumerable, Enumerator
        public IEnumerator GetEnumerator()
        {
            return new MacrosInfoEnumerator( myMap.GetEnumerator() );
        }

        /// <summary>
        /// Wraps the dictionary enumerator so that Current is the MacrosInfo value. It keeps the
        /// Hashtable rule that changing the map during enumeration makes MoveNext throw.
        /// </summary>
        private class MacrosInfoEnumerator : IEnumerator
        {
            private IDictionaryEnumerator myEnumerator;
            public MacrosInfoEnumerator( IDictionaryEnumerator enumerator)
            {
                myEnumerator = enumerator;
            }
            public object Current
            {
                get
                {
                    return myEnumerator.Value;
                }
            }
            public bool MoveNext()
            {
                return myEnumerator.MoveNext();
            }
            
            public void Reset()
            {
                myEnumerator.Reset();
            }
        }
        #endregion

        public void SetCurrentInfo( string name )
        {
            // An unknown name throws and leaves the previous current entry unchanged.
            if( myMap[name] == null )
                throw new ArgumentException( "The info for macros " + name + " doesn't exist", NAME );
            myCurrentInfo = (MacrosInfo)myMap[name];
        }

        internal MacrosInfo GetCurrentInfo()
        {
            // Null until SetCurrentInfo succeeds. In that case MacrosManager's Assign, Resign and
            // Remove do nothing.
            return myCurrentInfo;
        }
	}

    /// <summary>
    /// Plain holder for one list entry. Hotkey is the shortcut text, while Action and Shortcut are
    /// the registered objects, set together by Assign and cleared together by Resign.
    /// </summary>
    internal class MacrosInfo
    {
        public string   Name;
        public string   Hotkey;
        public string   Path;
        public IExecutableAction    Action;
        public ActionShortcut Shortcut;
    }
}
