using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;


namespace MelbeTra
{
	public class ProjectManagement
	{
		//internal structure to store the project item
		// a directory in the project is associated with and the file system path
		private struct ProjectDirectoryInfo
		{
			public String dirPath;
			public IProjectItem projectItem;
			/// <summary>
			/// Filled only while the item is removed from the project, or when loaded from
			/// settings, so the folder chain can be recreated.
			/// </summary>
			private String[] projectPath; //saved while the project item is "excluded" from the project

			public void Serialize(XmlDocument xmlDoc, XmlNode parent)
			{
				XmlElement myNode = xmlDoc.CreateElement("ProjectDirectory");
				myNode.SetAttribute("dirPath", dirPath);
				myNode.SetAttribute("projectPath", ProjectUtil.ProjectPathAsString(projectItem != null ? ProjectUtil.GetProjectPath(projectItem) : projectPath));

				parent.AppendChild(myNode);
			}

			public void Deserialize(XmlNode node)
			{
				XmlElement myNode = (XmlElement)node;
				dirPath = myNode.GetAttribute("dirPath");
				try
				{
                    projectPath = ProjectUtil.ProjectPathAsArray(myNode.GetAttribute("projectPath"));
					// A failure is logged and the entry is kept with a null projectItem, which
					// then makes AddToTrackedItems fail on the null key.
					projectItem = JetBrains.MelbeTra.Shell.Shell.Instance.ProjectManager.EnsureProjectPathExists(projectPath);
				}
				catch(Exception e)
				{
					Logger.LogException(e);
				}
			}

			/// <summary>
			/// Removes the project item from the project, saves its project-path. Can be restored by calling IncludeIntoProject
			/// </summary>
			public void ExcludeFromProject()
			{
				projectPath = ProjectUtil.GetProjectPath(projectItem);
				projectItem.Remove();
				projectItem = null;
			}

			/// <summary>
			/// Restores the project item in the project using the saved project path
			/// </summary>
			/// <returns>The project item in the project</returns>
			public IProjectItem IncludeIntoProject()
			{
			    // Recreates any missing folders along the saved path and rebinds projectItem to
			    // the result.
			    return projectItem = JetBrains.MelbeTra.Shell.Shell.Instance.ProjectManager.EnsureProjectPathExists(projectPath);
			}

			public ProjectDirectoryInfo(XmlNode node)
			{
				dirPath = null;
				projectPath = null;
				projectItem = null;

				Deserialize(node);
			}

			public ProjectDirectoryInfo(String dirPath, IProjectItem projectItem)
			{
				this.dirPath = dirPath;
				this.projectItem = projectItem;
				projectPath = null;
			}
		}

		private const String FILE_MASK = "*.cs";

		/// <summary>
		/// Keyed by project item and valued by ProjectDirectoryInfo. It holds the folders the user
		/// linked to disk folders.
		/// </summary>
		private static Hashtable trackedProjectItems = new Hashtable(10);
		private static ProjectItemFilter ourFileProjectItemFilter = new ProjectItemFilter(_FileProjectItem);
		private static ProjectItemFilter ourDirProjectItemFilter = new ProjectItemFilter(_DirectoryProjectItem);

		private ProjectManagement()
		{
		}

		static ProjectManagement()
		{
            NantBuildLauncher.buildFinished += new BuildProcessFinishHandler(NantBuildLauncher_buildFinished);
		}

		private static bool _FileProjectItem(IProjectItem prjItem)
		{
			return prjItem.GetKind()==ProjectItemType.FILE;
		}

		private static bool _DirectoryProjectItem(IProjectItem prjItem)
		{
			return prjItem.GetKind()==ProjectItemType.DIRECTORY;
		}

		/// <summary>
		/// Cleans up the project item (recursively if they are folders), remove all non folder sub items
		/// </summary>
		/// <param name="prjItem"></param>
		private static void KeepOnlyDirsInProject(IProjectItem prjItem)
		{
			// Both lists are taken before any removal, so removing files does not disturb the
			// directory list.
			IProjectItem[] fileItems = prjItem.GetFilteredSubItems(ourFileProjectItemFilter);
			IProjectItem[] dirItems = prjItem.GetFilteredSubItems(ourDirProjectItemFilter);

			foreach(IProjectItem f in fileItems)
			{
				f.Remove();
			}

			foreach(IProjectItem d in dirItems)
			{
				KeepOnlyDirsInProject(d);
			}
			
		}

		/// <summary>
		/// Makes sure that project model reflects the file system state
		/// </summary>
		/// <param name="pdi"></param>
		private static void SynchronizeDirectory(ProjectDirectoryInfo pdi)
		{
			IProjectItem dirItem = pdi.projectItem;
			String dirPath = pdi.dirPath;

			// If the item is tracked with a different disk path, the sync is skipped so that one
			// folder is not filled from two locations.
			if(trackedProjectItems.ContainsKey(dirItem))
			{
				ProjectDirectoryInfo trackedInfo = (ProjectDirectoryInfo)(trackedProjectItems[dirItem]);
				if(!trackedInfo.dirPath.Equals(dirPath))
				{
					//Maybe event handler has not been fired yet...
					//OR the item track was not removed during a previous session
					return;
				}
			}

			// A missing disk folder leaves the project contents untouched.
			if(!Directory.Exists(dirPath))
			{
				return;
			}
			
			IProjectItem[] items = dirItem.GetFilteredSubItems(ourFileProjectItemFilter);
			String[] files = Directory.GetFiles(dirPath, FILE_MASK);

			// Provides easy search by path
			Hashtable projectFiles = new Hashtable(new CaseInsensitiveHashCodeProvider(), new CaseInsensitiveComparer());
			Hashtable files2 = new Hashtable(new CaseInsensitiveHashCodeProvider(), new CaseInsensitiveComparer());
			foreach(String f in files)
			{
				files2.Add(f, true);
			}

			// Scan project files. "Keep" if they are on disk, "Delete" if they are not.
			foreach(IProjectItem item in items)
			{
				// Matches the item's full location against the full paths returned by GetFiles.
				if(files2.ContainsKey(item.Location))
				{
					// Keep the project file.
					projectFiles.Add(item.Location, item);
				}
				else
				{
					// Delete the project file.
					item.Remove();
				}
			}

			// Loop through all the file system files, add to the project any
			// file that is not yet in the project.
			foreach(String f in files)
			{
				// Only disk files not already kept are added. Files that were removed above are
				// not re-added.
				if(!projectFiles.ContainsKey(f))
				{
					// Add the file.
					dirItem.CreateProjectFile(f);
				}
			}

			IProjectItem[] dirItems = dirItem.GetFilteredSubItems(ourDirProjectItemFilter);

			// Look through the directories and synchronize those present in the project
			// Also store an Hashtable of indexed by dir name of the project items
			// for performance reason
			String[] dirs = Directory.GetDirectories(dirPath );
			Hashtable dirItems2 = new Hashtable(new CaseInsensitiveHashCodeProvider(), new CaseInsensitiveComparer());
			Hashtable dirs2 = new Hashtable(new CaseInsensitiveHashCodeProvider(), new CaseInsensitiveComparer());
			foreach(IProjectItem dItem in dirItems)
			{
				dirItems2.Add(dItem.Name, dItem);
			}
		
			foreach(String d in dirs)
			{
				String dirItemName = Path.GetFileName(d);
				dirs2.Add(dirItemName, true);
				IProjectItem dItem = null;
				// Excluded disk folders are not synchronized, but they are still recorded in
				// dirs2, so their project folders are not emptied below.
				if (Options.ExcludeMaskRegex==null || !Options.ExcludeMaskRegex.IsMatch(dirItemName))
				{
					// Only disk folders that already exist in the project are synchronized. New
					// disk folders are never added by this method.
					if(dirItems2.ContainsKey(dirItemName))
					{
						dItem = (IProjectItem)(dirItems2[dirItemName]);
						if (dItem!=null)
						{
							SynchronizeDirectory(new ProjectDirectoryInfo(Path.Combine(dirPath, dirItemName), dItem));
						}
					}
				}
			}

			// Remove the files of non existing dirs except if they were directly added by user to the project
			foreach(IProjectItem dItem in dirItems)
			{
				// Project folders with no disk counterpart lose their files but keep their nested
				// folders. Tracked folders are left alone because they map to their own path.
				if(!(trackedProjectItems.ContainsKey(dItem)))
				{
					if(!dirs2.ContainsKey(dItem.Name))
					{
						KeepOnlyDirsInProject(dItem);
					}
				}
			}

		}

		/// <summary>
		/// Synchronizes project contents with the file system based on tracked items
		/// </summary>
		public static void Synchronize()
		{
			// The After call sits in the finally block, so Before and After always come in pairs
			// even if a sync throws.
			NantBuildManager.BeforeSynchronization();
			try
			{
				// SynchronizeDirectory does not add or remove tracked entries, so enumerating the
				// table here stays valid.
				foreach (ProjectDirectoryInfo pdi in trackedProjectItems.Values)
				{
					SynchronizeDirectory(pdi);
				}
			}
			catch(Exception e)
			{
				Logger.LogException(e);
			}
			finally
			{
			    NantBuildManager.AfterSynchronization();
			}
		}

		private static bool ProjectFileFilter(JetBrains.MelbeTra.ProjectModel.IProjectItem prjItem)
		{
			return prjItem.GetKind()==ProjectItemType.FILE;
		}

		/// <summary>
		/// Returns the file system path of a project item
		/// </summary>
		/// <param name="prjItem"></param>
		/// <returns></returns>
		public static String GetPathFromProjectItem(JetBrains.MelbeTra.ProjectModel.IProjectItem prjItem)
		{
			IProjectItem[] fileItems = prjItem.GetFilteredSubItems(new ProjectItemFilter(ProjectFileFilter));

			// A tracked folder's own path wins over the folder of its first file.
			if(trackedProjectItems.ContainsKey(prjItem))
			{
				//If this is the folder item directly attached to a file system folder
				return ((ProjectDirectoryInfo)trackedProjectItems[prjItem]).dirPath;
			} 
			else if(fileItems.Length>0)
			{
				//If files were added as top level items in the project - the file system path is the same as the files
				return Path.GetDirectoryName(fileItems[0].Location);
			} 
			else
			{
				//No path attached
				return String.Empty;
			}
		}

		/// <summary>
		/// Synchronizes the specified project item with the file system.
		/// This item must have been created initially using AddDirToProject or AddDirLinkToProject
		/// Trying to synchronize "folders" or "projects" (VS projects) will have no effects
		/// </summary>
		/// <param name="prjItem"></param>
        public static void Synchronize(JetBrains.MelbeTra.ProjectModel.IProjectItem prjItem)
		{
			String dirPath = GetPathFromProjectItem(prjItem);

			// An empty path means the item is not linked. If the user cancels the dialog, dirPath
			// stays empty and the synchronize call below is given an empty path.
			if(dirPath.Equals(String.Empty))
			{
				AddToProjectForm frmAdd = new AddToProjectForm(ProjectUtil.ProjectPathAsString(ProjectUtil.GetProjectPath(prjItem)), true);

                if(frmAdd.ShowDialog()==DialogResult.OK)
				{
					dirPath = frmAdd.FilePath;
					AddToTrackedItems(prjItem, dirPath);
				}
			} 
			
			SynchronizeDirectory(new ProjectDirectoryInfo(dirPath, prjItem));
		}

		/// <summary>
		/// Adds nested folders to a project, based on a projectPath like "Project|Dir1|Dir2"
		/// </summary>
		/// <param name="projectPath"></param>
		/// <returns></returns>
        private static JetBrains.MelbeTra.ProjectModel.IProjectItem CreateProjectPath(String projectPath)
		{
			IProjectManager prjMgr = JetBrains.MelbeTra.Shell.Shell.Instance.ProjectManager;

            String[] prjTypePath = ProjectUtil.ProjectPathAsArray(projectPath);

			return prjMgr.EnsureProjectPathExists(prjTypePath);
		}

		/// <summary>
		/// Creates a file in the project at [projectPath]/fileName, project folders are created as needed
		/// </summary>
        /// <param name="fileName"></param>
        /// <param name="projectPath"></param>
		/// <returns></returns>
        public static IProjectItem AddLinkToProject(String fileName, String projectPath)
		{
            IProjectItem itmProJect = CreateProjectPath(projectPath);

            return itmProJect.CreateProjectFile(fileName);
		}

		public static void AddToTrackedItems(IProjectItem dirItem, string dirPath)
		{
			AddToTrackedItems(new ProjectDirectoryInfo(dirPath, dirItem));
		}

		/// <summary>
		/// Add a project item to the list of tracked item based on the path of
		/// the underlying file system folder
		/// </summary>
        /// <param name="pdi"></param>
        private static void AddToTrackedItems(ProjectManagement.ProjectDirectoryInfo pdi)
        {
            try
            {
                // Hashtable.Add throws for a duplicate or null key. The exception is logged, and
                // the first mapping stays in place.
                trackedProjectItems.Add(pdi.projectItem, pdi);
            }
            catch(Exception e)
            {
                Logger.LogException(e);
            }
        }

		/// <summary>
		/// Adds the files of a directory to a project, recursively if requested
		/// </summary>
		/// <param name="dirPath"></param>
		/// <param name="dirItem"></param>
		/// <param name="recurse"></param>        
		private static void AddDirToProject(String dirPath, IProjectItem dirItem, bool recurse, bool track, Regex excludeMask)
		{
			// The exclude mask matches the folder name, both at this point and in
			// the loop below.
			if (excludeMask!=null && excludeMask.IsMatch(Path.GetFileName(dirPath)))
			{
				return;
			}

			String[] files = Directory.GetFiles(dirPath, FILE_MASK);
			foreach(String f in files)
			{
				dirItem.CreateProjectFile(f);
			}

			// Only the top folder is tracked, because the recursive call passes track=false.
			// Synchronizing it reaches the subfolders through recursion.
			if (track)
			{
				AddToTrackedItems(dirItem, dirPath);
			}

			if(recurse)
			{
				String[] dirs = Directory.GetDirectories(dirPath);
				foreach(String d in dirs)
				{
					if (excludeMask==null || !excludeMask.IsMatch(Path.GetFileName(d)) )
					{
						IProjectItem subDir = dirItem.CreateProjectDirectory(Path.GetFileName(d));
						AddDirToProject(d, subDir, recurse, false, excludeMask);
					}
				}
			}
		}

		public static void Serialize(XmlDocument xmlDoc, XmlNode parent)
		{
			XmlElement synchroNode = xmlDoc.CreateElement("SynchronizedProjectDirectories");
			parent.AppendChild(synchroNode);

			foreach (ProjectDirectoryInfo pdi in trackedProjectItems.Values)
			{
				pdi.Serialize(xmlDoc, synchroNode);
			}
		}

		public static void Deserialize(XmlNode parent)
		{
			// Clears the table first so that a load replaces the tracked set. A missing section or
			// a bad entry is logged and the rest of the load continues.
			trackedProjectItems.Clear();
			try
			{
				XmlElement dirsNode = (XmlElement)parent.SelectSingleNode("SynchronizedProjectDirectories");
				XmlNodeList dirsNodes = dirsNode.SelectNodes("ProjectDirectory");
			
				ProjectDirectoryInfo pdi;
				foreach(XmlNode xmlNode in dirsNodes)
				{
					pdi = new ProjectDirectoryInfo(xmlNode);
					try
					{
						AddToTrackedItems(pdi);
					}
					catch(Exception e)
					{
						Logger.LogException(e);
					}
				}
			} 
			catch(Exception e)
			{
				Logger.LogException(e);
			}
		}

        public static IProjectItem AddDirLinkToProject(String dirPath, String projectPath, bool recurse, bool track, String excludeMask)
		{
			IProjectItem itmRoot = (IProjectItem)(CreateProjectPath(projectPath));
			// An empty mask means nothing is excluded. An invalid pattern makes the Regex
			// constructor throw ArgumentException to the caller.
			AddDirToProject(dirPath, itmRoot, recurse, track, String.IsNullOrEmpty(excludeMask) ? null : new Regex(excludeMask));
			return itmRoot;
		}

		private static void HandleBuildFinished(int exitCode)
		{
			// A failed build-tool run cancels the editor's current build. Synchronization runs
			// only after a zero exit code.
			if (exitCode != 0)
			{
				IBuildManager buildMgr = JetBrains.MelbeTra.ProjectModel.BuildManager.Instance;
                buildMgr.CancelCurrentBuild();
				return;
			}

			// Synchronize once the build has successfuly finished
			Synchronize();
		}

		public static void NantBuildLauncher_buildFinished(int exitCode)
		{
			HandleBuildFinished(exitCode);
		}
	}
}
