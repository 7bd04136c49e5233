/*
 * Watches the file system for changes to a solution's source directories and referenced assemblies
 * and reports them in batches as project model elements. Each project's root directories are
 * computed once from its item tree, cached in the project's user data, and extended when items
 * outside them are added. Each root gets one recursive FileSystemWatcher per watched extension,
 * and each assembly reference gets a watcher on its own file; all of these are kept per project in
 * a path-to-watchers table. Watcher events reach OnWatcherChanged through Invocator.BeginInvoke,
 * which records full paths. CommitExternalChanges later resolves them under a write lock and
 * raises ExternalChange. Project, item and reference callbacks arrive only after
 * SolutionBeforeOpened registers this object as a listener; BeforeSolutionClosed unregisters it
 * and disposes the watchers.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Shell;


namespace JetBrains.MelbeTra.ProjectModel.VS
{
	internal class VSFileManager : FileManager
	{
		/// <summary>
		/// The solution whose projects are watched and in which changed paths are resolved.
		/// </summary>
		ISolution mySolution;

		public VSFileManager(ISolution solution)
		{
			mySolution = solution;
		}

		/// <summary>
		/// Replaces any list already stored under the same path; the table is keyed by the exact
		/// string given, not by a canonical path.
		/// </summary>
		static void AddPathToWatch(IProject project, string path, ArrayList watchers)
		{
			Hashtable  pathToWatcherMap = (Hashtable)project.GetData(ourPathToWatcherMapKey);
			if (pathToWatcherMap == null)
			{
				pathToWatcherMap = new Hashtable();
				project.PutData(ourPathToWatcherMapKey, pathToWatcherMap);
			}
			pathToWatcherMap[path] = watchers;			
		}

		/// <summary>
		/// Returns null when the project has no table yet or when this exact path string was never
		/// advised.
		/// </summary>
		static ArrayList GetWatchers(IProject project, string filePath)
		{
			Hashtable pathToWatcherMap = (Hashtable)project.GetData(ourPathToWatcherMapKey);
			if (pathToWatcherMap == null)
				return null;
			return (ArrayList)pathToWatcherMap[filePath];			
		}

		static void RemovePathFromWatched(IProject project, string filePath)
		{
			Hashtable pathToWatcherMap = (Hashtable)project.GetData(ourPathToWatcherMapKey);
			if (pathToWatcherMap == null)
				return;			
			pathToWatcherMap.Remove(filePath);			
		}
		

		/// <summary>
		/// Comparison is done on canonical forms, so two spellings of the same path count as equal.
		/// </summary>
		static bool PathsEqual(string firstPath, string secondPath)
		{
			return PathUtil.GetCanonicalPath(firstPath) == PathUtil.GetCanonicalPath(secondPath);
		}

		void AdviseToExternalDirectoryChanges(IProject project, string directoryPath)
		{
			// workaround to previous bug
			if (File.Exists(directoryPath))
				directoryPath = Path.GetDirectoryName(directoryPath);

			// Missing directories are skipped without a task entry, so a root that is created
			// later gets no watcher until it is advised again.
			if(!Directory.Exists(directoryPath))
				return;

			ArrayList watchers = new ArrayList();

			// One watcher per extension pattern, so a root gets up to four recursive watchers.
			foreach (string extToWatch in ourExtensionsToWatch)
			{
				try
				{
					FileSystemWatcher watcher = new FileSystemWatcher(directoryPath, extToWatch); 
					watcher.Deleted += new FileSystemEventHandler(watcher_Deleted);
					watcher.Changed += new FileSystemEventHandler(watcher_Changed);
					watcher.Created += new FileSystemEventHandler(watcher_Created);
					watcher.Renamed += new RenamedEventHandler( watcher_Renamed );
					watcher.NotifyFilter = ourWatcherFilter;
					watcher.IncludeSubdirectories = true;
					watcher.EnableRaisingEvents = true;			
					watchers.Add(watcher);
					// The same list object is stored on every pass, so after the loop the table
					// entry holds every watcher that started successfully.
					AddPathToWatch(project, directoryPath, watchers);
				}
				catch (Exception e)
				{
					// A failure for one extension is reported as a high-priority task and does not
					// stop the remaining patterns.
					TaskList.Instance.AddTask("Failed to attach watcher to the directory:" + directoryPath + 
						".Details:" + e.Message, TaskPriority.HIGH);
				}
			}
		}

		/// <summary>
		/// Watches a single file by using its name as the filter in its directory. No NotifyFilter
		/// is set, so the FileSystemWatcher default applies, and subdirectories are not included.
		/// </summary>
		void AdviseToExternalFileChanges(IProject project, string filePath)
		{
			string path = Path.GetDirectoryName(filePath);			
			ArrayList watchers = new ArrayList();
			try
			{				
				FileSystemWatcher watcher = new FileSystemWatcher(path, Path.GetFileName(filePath) );
				watcher.Deleted += new FileSystemEventHandler( watcher_Deleted );
				watcher.Changed += new FileSystemEventHandler(watcher_Changed);
				watcher.Created += new FileSystemEventHandler(watcher_Created);
				watcher.Renamed += new RenamedEventHandler( watcher_Renamed );
				watcher.EnableRaisingEvents = true;			
				watchers.Add(watcher);
				// Keyed by the file path itself, which is the key OnReferenceRemoved later passes
				// to UnadviseFromExternalChanges.
				AddPathToWatch(project, filePath, watchers);
			}
			catch (Exception e)
			{
				TaskList.Instance.AddTask("Failed to attach watcher to the path:" + filePath + 
					".Details:" + e.Message, TaskPriority.HIGH);				
			}
		}

		/// <summary>
		/// Only an entry stored under exactly this string is found, disposed and removed from the
		/// table.
		/// </summary>
		void UnadviseFromExternalChanges(IProject project, string filePath)
		{
			ArrayList watchers = VSFileManager.GetWatchers(project, filePath);
			if (watchers == null)
				return;			
			RemoveWatchers(watchers);
			VSFileManager.RemovePathFromWatched(project, filePath);			
		}

		/// <summary>
		/// Copies the current roots, which are computed first if absent, appends the path and
		/// caches the new array in project data.
		/// </summary>
		void AddToProjectRoots(IProject project, string path)
		{
			ArrayList root = new ArrayList(GetRootDirectories(project));
			root.Add(path);
			project.PutData(ourRootDirectoriesKey, (string[]) root.ToArray( typeof( string ) ));
		}

		void RemoveFromProjectRoots(IProject project, string path)
		{
			ArrayList root = new ArrayList(GetRootDirectories(project));
			root.Remove(path);
			project.PutData(ourRootDirectoriesKey, (string[]) root.ToArray( typeof( string ) ));
		}

		void RemoveWatchers(ArrayList watchers)
		{
			foreach (FileSystemWatcher watcher in watchers)
			{
				// Raising is turned off before Dispose so that no further events are delivered.
				watcher.EnableRaisingEvents = false;
				watcher.Dispose();
			}
		}

		/// <summary>
		/// Prefix test on canonical paths that ends at a folder boundary, so "C:\ab" is not
		/// under "C:\a".
		/// </summary>
		static bool IsUnderRoot(string path, string root)
		{
			string canonicalPath = PathUtil.GetCanonicalPath(path);
			string canonicalRoot = PathUtil.GetCanonicalPath(root);
			if (!canonicalPath.StartsWith(canonicalRoot))
				return false;
			// Equal paths count as under each other, and a root that ends with a separator, such
			// as "C:\", accepts any path that has that prefix.
			return canonicalPath.Length == canonicalRoot.Length
				|| canonicalRoot.EndsWith(Path.DirectorySeparatorChar.ToString())
				|| canonicalPath[canonicalRoot.Length] == Path.DirectorySeparatorChar;
		}
		
		/// <summary>
		/// True if the path lies under any root, including one equal to it.
		/// </summary>
		bool IsUnderProjectRoots(IProject project, string path)
		{
			string[] rootDirectories = GetRootDirectories(project);
			foreach (string root in rootDirectories)
			{				
				if ( IsUnderRoot(path, root) )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Walks the item tree depth first, comparing each item's directory only with its parent's,
		/// not with all roots; a file contributes the folder that contains it. Example: a folder
		/// C:\p\src holding a linked file D:\shared\a.cs adds D:\shared. An empty location on
		/// either side stops descent into that branch.
		/// </summary>
		void ComputeRootDirectories(string currRoot, IProjectItem projectItem, HashSet rootDirectories)
		{
			string currLocation = projectItem.Location;
			if (currLocation == string.Empty || currRoot == string.Empty)
				return;

			if (projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE)
			{
				currLocation = Path.GetDirectoryName(projectItem.Location);
			}

			if (!IsUnderRoot(currLocation, currRoot))
				rootDirectories.Add(currLocation);

			IProjectItem[] subitems = projectItem.GetSubItems();
			foreach (IProjectItem subitem in subitems)
			{
				ComputeRootDirectories(currLocation, subitem, rootDirectories);
			}
		}

		string[] ComputeRootDirectories(IProject project)
		{
			HashSet rootDirectories = new HashSet();			
			// Seeding with the project's own location makes it a candidate root even when it has
			// no items.
			rootDirectories.Add(project.Location);
			ComputeRootDirectories(project.Location, project, rootDirectories);
          	// Removals are collected in a second set because the set being enumerated cannot be
          	// modified inside the loop. Any entry nested under another is dropped, so {C:\p,
          	// C:\p\src, D:\shared} becomes {C:\p, D:\shared}.
          	HashSet pathsToRemove = new HashSet();
			foreach (string path in rootDirectories)
			{
				foreach (string path2 in rootDirectories)
				{
					// A path must be skipped against itself, because IsUnderRoot treats equal
					// paths as nested and would otherwise remove every entry.
					if (path2 == path)
						continue;

					if (IsUnderRoot(path, path2))
					{
						pathsToRemove.Add(path);
					}
				}
			}

			rootDirectories.RemoveAll( pathsToRemove );
			string [] ret = (string[]) rootDirectories.ToArray( typeof( string ) );
			// The result is cached under ourRootDirectoriesKey so later GetRootDirectories calls
			// skip the tree walk.
			project.PutData(ourRootDirectoriesKey, ret);
			return ret;
		}

		#region externally visible methods

		ExternalChangeEventHandler myExternalChange;

		public override event ExternalChangeEventHandler ExternalChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				myExternalChange += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				myExternalChange -= value;
			}
		}

		/// <summary>
		/// Roots are computed on the first request only. After that, only AddToProjectRoots and
		/// RemoveFromProjectRoots change them, so folders added inside existing roots leave the
		/// cached array as it is.
		/// </summary>
		public override string[] GetRootDirectories(IProject project)
		{
			string[] roots = null;
			roots = (string[])project.GetData(ourRootDirectoriesKey);
			if (roots == null)
				roots = ComputeRootDirectories(project);
			return roots;
		}

		/// <summary>
		/// Directory watchers for every root plus a file watcher for each assembly reference's
		/// location.
		/// </summary>
		void AdviseToExternalChanges(IProject project)
		{		
			string[] roots = GetRootDirectories(project);
			foreach (string dir in roots)
			{
				AdviseToExternalDirectoryChanges(project, dir);
			}
			IAssemblyReference[] assemRefs = project.GetAssemblyReferences();
			foreach (IAssemblyReference refAss in assemRefs)
			{				
				AdviseToExternalFileChanges(project, refAss.Location);
			}						
		}

		void UnadiviseFromExternalChanges(IProject project)
		{
			// Disposes the watchers in every table entry; the table itself stays in the project's
			// data.
			Hashtable pathToWatcherMap = (Hashtable)project.GetData(ourPathToWatcherMapKey);
			if (pathToWatcherMap == null)
				return;

			foreach(ArrayList watchers in pathToWatcherMap.Values)
			{
				RemoveWatchers(watchers);				
			}			
		}

		public override void SolutionBeforeOpened(ISolutionVisitor solutionVisitor)
		{			
			// listen to itself
			Shell.Shell.Instance.ProjectManager.AddListener(this);

			// Projects already in the solution are advised here; projects added later are advised
			// through OnProjectAdded.
			foreach (IProject project in mySolution.GetAllProjects())
			{
				AdviseToExternalChanges( project );
			}						
		}

		public override void BeforeSolutionClosed()
		{
			Shell.Shell.Instance.ProjectManager.RemoveListener(this);
			foreach (IProject project in mySolution.GetAllProjects())
			{
				UnadiviseFromExternalChanges( project );
			}						
		}


		/// <summary>
		/// An added item whose directory lies outside every root becomes a new root with its own
		/// watchers; items inside existing roots are already covered by the recursive directory
		/// watchers.
		/// </summary>
		public override void OnItemAdded(IProjectItem prjItem)
		{
			IProject project = prjItem.GetProject();

			string location = prjItem.Location;
			if (prjItem.GetKind() == ProjectItemType.PHYSICAL_FILE)
				location = Path.GetDirectoryName(location);

			if (!IsUnderProjectRoots(project, location))
			{
				AddToProjectRoots(project, location);
				AdviseToExternalDirectoryChanges(project, location);				
			}
		}

		public override void OnItemRemoved(IProjectItem prjItem)
		{
			// Removing an item changes neither the roots nor the watchers.
			return;
		}

		public override void OnProjectAdded(IProject prj, ISolutionVisitor projectVisitor)
		{
			AdviseToExternalChanges(prj);			
		}
		
		public override void OnProjectRemoved(IProject prj, ISolutionVisitor projectVisitor)
		{
			UnadiviseFromExternalChanges(prj);
		}

		public override void OnReferenceAdded(IProject prj, IModuleReference reference, IProgressIndicator pi)
		{
			IAssemblyReference asmRef = reference as IAssemblyReference;
			// Only assembly references have files to watch; project and other module references
			// are ignored.
			if (asmRef == null)
				return;			
			AdviseToExternalFileChanges(prj, asmRef.Location);
		}

		public override void OnReferenceRemoved(IProject prj, IModuleReference reference)
		{
			IAssemblyReference asmRef = reference as IAssemblyReference;
			if (asmRef == null)
				return;			
			UnadviseFromExternalChanges(prj, asmRef.Location);
		}

		public override void CommitExternalChanges()
		{
			// Returns early without taking the write lock when nothing is pending.
			if (myChangedFiles.Count == 0)
				return;

			WriteLockCookie wlc = WriteLockCookie.Create();
			try
			{
				// Iterates a copy so the pending set may change while handlers run; the Clear
				// after the loop also drops any path added during it.
				HashSet changedFilesCopy = new HashSet(myChangedFiles);
				foreach (string fileName in changedFilesCopy)
				{
					try
					{
						// A path that resolves to no item or assembly reference is discarded
						// without notification.
						IProjectModelElement projectModelElement = FindProjectModelElementByFileName(fileName);
						if (myExternalChange != null && projectModelElement != null)
							myExternalChange(projectModelElement);					
					}
					catch (Exception e)
					{
						// Each path is handled separately, so one handler exception is logged and
						// the remaining paths are still processed.
						Logger.LogException( e );
					}				
				}		
				myChangedFiles.Clear();
			}
			finally
			{
				// The write lock is released in finally, even if the loop throws.
				wlc.Dispose();
			}
		}

		/// <summary>
		/// Searches the solution's project items first, then every assembly reference of every
		/// project by canonical path; the first match wins, and null is returned if there is none.
		/// </summary>
		IProjectModelElement FindProjectModelElementByFileName(string fileName)
		{
			IProjectItem pi = mySolution.FindProjectItem(fileName);
			if (pi != null)
				return pi;

			foreach (IProject prj in mySolution.GetAllProjects())
			{
				foreach (IAssemblyReference ar in prj.GetAssemblyReferences())
				{
					if (VSFileManager.PathsEqual( ar.Location, fileName ))
						return ar;
				}
			}
			return null;
		}

		void OnWatcherChanged(object sender, FileSystemEventArgs e)
		{
			// Events arriving while Shell.Shell.IsActive is false are dropped rather than queued.
			if( !Shell.Shell.IsActive )
				return;

			// The set holds each path once, so several events for one file between commits produce
			// a single ExternalChange.
			myChangedFiles.Add(e.FullPath); 
		}

		#endregion

		#region event handlers

		void watcher_Changed(object sender, FileSystemEventArgs e)
		{
			// FileSystemWatcher raises events on pool threads; the path is recorded later through
			// Invocator.BeginInvoke rather than on the watcher's thread.
			Invocator.BeginInvoke( new FileSystemEventHandler(OnWatcherChanged), new object[]{sender, e});
		}

		void watcher_Created(object sender, FileSystemEventArgs e)
		{
			Invocator.BeginInvoke( new FileSystemEventHandler(OnWatcherChanged), new object[]{sender, e});
		}

		void watcher_Renamed(object sender, RenamedEventArgs e)
		{

		}

		void watcher_Deleted(object sender, FileSystemEventArgs e)
		{
			Invocator.BeginInvoke( new FileSystemEventHandler(OnWatcherChanged), new object[]{sender, e});
		}
		#endregion


		/// <summary>
		/// Project user-data key for the cached root directory array.
		/// </summary>
		readonly static Key ourRootDirectoriesKey  = new Key("RootDirs");
		/// <summary>
		/// Project user-data key for the Hashtable that maps a watched path to its list of
		/// watchers.
		/// </summary>
		readonly static Key ourPathToWatcherMapKey = new Key("PathToCookieMap");
		HashSet myChangedFiles = new HashSet();
		/// <summary>
		/// File patterns for the directory watchers; each one becomes a separate watcher per root.
		/// </summary>
		readonly static string[] ourExtensionsToWatch = new string[] {"*.cs", "*.cpp", "*.vb", "*.xml" };
		/// <summary>
		/// Applied only to directory watchers; single-file watchers keep the default filter.
		/// </summary>
		NotifyFilters ourWatcherFilter = NotifyFilters.LastWrite | NotifyFilters.Attributes | NotifyFilters.FileName | NotifyFilters.DirectoryName;
	}	
}
