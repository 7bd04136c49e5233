/*
 * A project node that keeps VSProjectFile objects made by CreateProjectFile in a private list
 * rather than as tree children. GetSubItems, GetFilteredSubItems and GetSubItem therefore see none
 * of them, while GetFileCount counts them. It has no parent, a fixed "Unknown" location, PROJECT
 * kind and unknown language, and it is always valid. Reference queries return empty arrays, while
 * adding or removing references, renaming, removing and creating directories throw
 * NotImplementedException.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel.VS
{
    internal class VSMissingItemsHolder : VSProjectItem, IProject
    {
        VSSolution mySolution;
        /// <summary>
        /// Files made by CreateProjectFile; they are counted by GetFileCount but never returned by
        /// the sub-item accessors.
        /// </summary>
        ArrayList myProjectItems = new ArrayList();

        public VSMissingItemsHolder(VSSolution solution) : base( null, "Missing items holder" )
        {
            mySolution = solution;
        }

        public IOutputItem[] GetOutputItems(OutputItemFilter filter)
        {
            return EmptyArrays.OutputItems;
        }

        public IAssemblyReference[] GetAssemblyReferences()
        {
            return EmptyArrays.AssemblyReferences;
        }

        public IProjectReference[] GetProjectReferences()
        {
            return EmptyArrays.ProjectReferences;
        }

        public System.Collections.ICollection GetModuleReferences()
        {
            return ProjectUtil.GetModuleReferences(this);
        }

        public IProjectItem FindProjectItemByLocation(FileSystemPath location)
        {
            return ProjectUtil.FindProjectItemByLocation(this, location);
        }

        public override IProjectItem GetParent()
        {
            return null;
        }


        public override IProjectItem[] GetSubItems()
        {
            return EmptyArrays.ProjectItems;
        }


        public override IProjectItem[] GetFilteredSubItems(ProjectItemFilter filter)
        {
            return EmptyArrays.ProjectItems;
        }

        /// <summary>
        /// Can be non-zero while GetSubItems is empty, because created files live only in
        /// myProjectItems.
        /// </summary>
        public int GetFileCount()
        {
            return myProjectItems.Count;
        }

        public override string Location
        {
            get
            {
                // A fixed word, not a path. A child file's Location combines
                // Path.GetDirectoryName("Unknown"), which is empty, with its own name, so the
                // child's location is just the string it was created with.
                return "Unknown";
            }
        }

        public override void Remove()
        {
            throw new NotImplementedException("Removet");
        }

        public override ProjectItemType GetKind()
        {
            return ProjectItemType.PROJECT;
        }

        public override IProjectItem GetSubItem(string name)
        {
            return null;
        }

        public override void Rename(string newName)
        {
            throw new NotImplementedException("Remove");
        }

        public IAssemblyReference AddAssemblyReference(string fullPathToLibrary)
        {
            throw new NotImplementedException("AddReferencedLibrary");
        }

        public IProjectReference AddProjectReference(IProject projectToReference)
        {
            throw new NotImplementedException("AddReferencedProject");
        }

        public void RemoveAssemblyReference(IAssemblyReference library)
        {
            throw new NotImplementedException("RemoveReferencedLibrary");
        }

        public void RemoveProjectReference(IProject project)
        {
            throw new NotImplementedException("RemoveReferencedProject");
        }

        public override IProjectItem CreateProjectFile(string location)
        {
            // The new file's parent and project are both this holder, so "a.cs" yields Location
            // "a.cs" and a rooted "C:\x\a.cs" yields "C:\x\a.cs".
            VSProjectItem item = new VSProjectFile( this, location );
            myProjectItems.Add( item );
            return item;
        }

        public override IProjectItem CreateProjectDirectory(string Name)
        {
            throw new NotImplementedException("CreateProjectFile");
        }

        /// <summary>
        /// Always true, and because VSProjectItem.IsValid asks the parent, every file created here
        /// is valid too.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }

        public override IProject GetProject()
        {
            return this;
        }

        public override void Accept(ProjectVisitor projectVisitor)
        {
            projectVisitor.VisitProject(this);
        }

        /// <summary>
        /// Returns the solution passed to the constructor instead of asking a project manager.
        /// </summary>
        public override ISolution GetSolution()
        {
            return mySolution;
        }

        public string GetVariableValue(string varName)
        {
            return null;
        }

        public void SetVariableValue(string varName, string varValue)
        {
        }

        public bool IsSpecialProject
        {
            get { return true; }
        }

        public IAssemblyReference CurrentOutputAssembly
        {
            get
            {
                return null;
            }
        }
        
        public LanguageType LanguageType
        {
            get
            {
                return LanguageType.UNKNOWN;
            }
        }

        public Component.IComponent GetComponent(System.Type componentType)
        {
            return Impl.ProjectComponentContainer.GetComponent(this, componentType);
        }

        public object GetProperty(string propertyName)
        {
            return null;
        }        
    }
}
