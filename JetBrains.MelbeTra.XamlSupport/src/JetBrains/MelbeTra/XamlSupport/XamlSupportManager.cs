/*
 * Keeps a generated code file (".g.cs" in C# projects, ".g.vb" in VB projects) for each XAML file
 * of one project, placed under the active configuration's intermediate directory and added to the
 * project with the COMPILE build action. For other languages myGeneratedExtension is null and
 * every lifecycle method returns at once, so nothing is registered or tracked. After the project
 * opens, the manager registers with ProjectModelChangeProxy, which forwards XAML item deltas to
 * OnProjectItemChange: additions and moves track and refresh the file, and removals delete its
 * generated file. A build configuration change refreshes every tracked file, so generated files
 * follow the new intermediate directory. myGeneratedFiles maps each tracked XAML file to its
 * generated file.
 */
using System;
using System.Collections.Generic;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Build;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using Action = JetBrains.MelbeTra.Shell.Action;

namespace JetBrains.MelbeTra.XamlSupport
{
    [ProjectComponentImplementation(ProgramConfigurations.STANDALONE)]
    [ProjectComponentInterface(ProgramConfigurations.STANDALONE)]
    internal class XamlSupportManager : IProjectComponent
    {
        /// <summary>
        /// Value null means the XAML file is tracked but has no generated file yet, for example
        /// because no path could be computed; such entries are kept so a later configuration change
        /// retries them.
        /// </summary>
        private readonly Dictionary<IProjectFile, IProjectFile> myGeneratedFiles = new Dictionary<IProjectFile, IProjectFile>();

        private readonly IProject myProject;
        /// <summary>
        /// Null for projects that are neither C# nor VB; every lifecycle method uses this as its
        /// switch to do nothing.
        /// </summary>
        private readonly string myGeneratedExtension;

        public XamlSupportManager(IProject project)
        {
            myProject = project;
            myGeneratedExtension = project.LanguageType == ProjectFileType.CSHARP ? ".g.cs"
                    : project.LanguageType == ProjectFileType.VBASIC ? ".g.vb" : null;
        }

        public IProject Project => myProject;

        public static bool IsXamlFile(IProjectItem item)
        {
            IProjectFile file = item as IProjectFile;
            return file != null && file.LanguageType == XamlLanguageService.XAML;
        }

        private void OnProjectConfigurationChanged(object sender, EventArgs e)
        {
            // Keys are copied first because refreshing removes and reassigns entries while the
            // loop runs.
            List<IProjectFile> xamlFiles = new List<IProjectFile>(myGeneratedFiles.Keys);
            foreach (IProjectFile xamlFile in xamlFiles)
            {
                RefreshGeneratedFile(xamlFile);
            }
        }

        /// <summary>
        /// Example: a project in folder P with P/Views/Main.xaml gives the relative path
        /// Views/Main.xaml, which becomes &lt;intermediate dir&gt;/Views/Main.g.cs. Empty is
        /// returned when there is no project or the active configuration is not a managed one, and
        /// callers treat Empty as "no generated file".
        /// </summary>
        private FileSystemPath GetGeneratedFilePath(IProjectFile file)
        {
            IProject project = file.GetProject();
            if (project == null)
            {
                return FileSystemPath.Empty;
            }
			
            // The relative path is taken against the directory part of the project's location, so
            // folder structure is kept under the intermediate directory.
            FileSystemPath path = new FileSystemPath(file.Location).ConvertToRelativePath(new FileSystemPath(project.Location).Directory);
            IManagedProjectConfiguration config =
                BuildSettingsManager.GetInstance(project).ActiveConfiguration as IManagedProjectConfiguration;
            if (config == null)
            {
                return FileSystemPath.Empty;
            }

            return config.IntermediateDirectory.Combine(path).ChangeExtension(myGeneratedExtension);
        }

        private void OnXamlFileRemoved(IProjectFile file)
        {
            IProjectFile generatedFile;
            if (!myGeneratedFiles.TryGetValue(file, out generatedFile))
            {
                return;
            }

            // A null entry is tracked but never got a generated file, so only the mapping has to
            // go.
            if (generatedFile == null)
            {
                myGeneratedFiles.Remove(file);
                return;
            }

            RemoveGeneratedFile(file, generatedFile);
        }

        private void RemoveGeneratedFile(IProjectFile xamlFile, IProjectFile generatedFile)
        {
            ((ProjectItemBase) generatedFile).DoRemove();
            // The mapping is dropped so later refreshes don't compare against a removed item.
            myGeneratedFiles.Remove(xamlFile);
        }

        private void CreateGeneratedFile(IProjectFile xamlFile, FileSystemPath generatedFilePath)
        {
            // The file is recorded before its build action is set, then marked COMPILE so the
            // generated code is built with the project.
            IProjectFile generatedFile = ((ProjectFolderImpl) myProject).DoCreateFile(generatedFilePath);
            myGeneratedFiles[xamlFile] = generatedFile;
            BuildActionProperty.SetForProjectItem(generatedFile, BuildAction.COMPILE, true);
        }

        private void RefreshGeneratedFile(IProjectFile xamlFile)
        {
            IProjectFile generatedFile;
            if (!myGeneratedFiles.TryGetValue(xamlFile, out generatedFile))
            {
                generatedFile = null;
            }
			
            // The cases: with no path, drop any existing generated file and stop; with a generated
            // file already at the path, do nothing; otherwise replace the old file. Example:
            // switching from Debug to Release changes the intermediate directory, so the Debug
            // file is removed and a Release one created.
            FileSystemPath generatedFilePath = GetGeneratedFilePath(xamlFile);
            if (generatedFilePath.IsEmpty)
            {
                if (generatedFile != null)
                {
                    RemoveGeneratedFile(xamlFile, generatedFile);
                    return;
                }
                return;
            }

            if (generatedFile != null && new FileSystemPath(generatedFile.Location) == generatedFilePath)
            {
                return;
            }

            if (generatedFile != null)
            {
                RemoveGeneratedFile(xamlFile, generatedFile);
            }
            CreateGeneratedFile(xamlFile, generatedFilePath);
        }

        private void OnXamlFileAdded(IProjectFile file)
        {
            if (!myGeneratedFiles.ContainsKey(file))
            {
                // The null entry tracks the file even if the refresh below finds no path, so
                // OnProjectConfigurationChanged will try it again later.
                myGeneratedFiles.Add(file, null);
            }
            RefreshGeneratedFile(file);
        }

        #region IProjectComponent Members

        public void AfterProjectOpened()
        {
            // Skipping registration here matches BeforeProjectClosed, so Unregister's assert only
            // sees managers that registered.
            if (myGeneratedExtension == null)
            {
                return;
            }
            ProjectModelChangeProxy.GetInstance(Project.GetSolution())
                .RegisterXamlManager(this);
        }

        public void BeforeProjectClosed()
        {
            if (myGeneratedExtension == null)
            {
                return;
            }
            ProjectModelChangeProxy.GetInstance(Project.GetSolution())
                .UnregisterXamlManager(this);
        }

        public void Init()
        {
            if (myGeneratedExtension == null)
            {
                return;
            }

            myGeneratedFiles.Clear();
            // Dispose removes this handler; the dictionary starts empty and is refilled only by
            // change deltas.
            BuildSettingsManager.GetInstance(myProject).ConfigurationsChanged += OnProjectConfigurationChanged;
        }

        public void Dispose()
        {
            if (myGeneratedExtension == null)
            {
                return;
            }

            BuildSettingsManager.GetInstance(myProject).ConfigurationsChanged -= OnProjectConfigurationChanged;
            myGeneratedFiles.Clear();
        }

        #endregion

        public void OnProjectItemChange(ProjectItemChange changeDelta)
        {
            Action onModelAdded = null;
            Action onModelRemoved = null;
            // The cast holds because ProjectModelChangeProxy forwards only deltas whose item
            // passed IsXamlFile, which requires an IProjectFile.
            IProjectFile file = (IProjectFile) changeDelta.ProjectItem;
            // A move is handled like an addition and returns, so the refresh recomputes the
            // generated path for the file's new location.
            if (file.GetProject() == myProject)
            {
                // Moves and additions create entries for this project's files.
                if (changeDelta.IsMoved ||
                    changeDelta.IsAdded)
                {
                    if (onModelAdded == null)
                    {
                        onModelAdded = () => OnXamlFileAdded(file);
                    }
                    Invocator.Invoke(onModelAdded);
                    return;
                }
            }
            
            // Removals are not filtered by project, because OnXamlFileRemoved ignores files this
            // manager does not track. Removals during solution close are skipped, and Dispose
            // clears the mapping instead.
            if (changeDelta.IsRemoved &&
                !changeDelta.IsClosingSolution)
            {
                if (onModelRemoved == null)
                {
                    onModelRemoved = () => OnXamlFileRemoved(file);
                }
                Invocator.Invoke(onModelRemoved);
            }
        }
    }
}
