/*
 * Base tree node for items of a Visual Studio project. Each node keeps a parent link, its owning
 * project, a name and a child list that is created when the first child is appended. Location is
 * derived by walking up the parents: a rooted name is used as is, a child of a project is resolved
 * against the directory of the project's location, and any other child is combined with its
 * parent's location. Tree edits go through AppendChild, RemoveChild and MoveTo, while Remove,
 * Rename and create requests are forwarded to the owning VSProject; for any other project they do
 * nothing or return null.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;
using System.IO;

namespace JetBrains.MelbeTra.ProjectModel.VS
{
    internal class VSProjectItem : DefaultUserDataHolderImpl, IProjectItem
    {
        // null for project
        protected IProject myProject;
        protected VSProjectItem myParentItem;

        // name for item, localtion for project
        protected string myName;
        protected ArrayList mySubItems = null;
        private static IProjectItem[] ourEmptyProjectItemArray = new IProjectItem[0];

        public VSProjectItem( VSProjectItem parent, string name )
        {
            myParentItem = parent;
            // Captured once from the parent; only MoveTo updates it, and only for the item being
            // moved.
            myProject = ReferenceEquals(parent, null) ? null : parent.GetProject();
            myName = name;
        }

        /// <summary>
        /// The location this item would have from its parent alone, ignoring a rooted name: parent
        /// C:\p\src with name D:\lib\a.cs gives C:\p\src\a.cs.
        /// </summary>
        protected string GetInheritedLocation()
        {
            IProjectItem parent = GetParent();
            if ( parent == null )
            {
                return Location;
            }

            return Path.Combine(parent.Location, Path.GetFileName(myName));
        }

        internal void MoveTo( VSProjectItem newParent, string newLocation )
        {
            // The item is reattached first, so GetInheritedLocation below already sees the new
            // parent. The old parent must exist and hold a child list, or RemoveChild fails.
            myParentItem.RemoveChild(this);
            myProject = newParent.GetProject();
            myParentItem = newParent;
            myParentItem.AppendChild(this);

            // A linked item moved to where it would sit by inheritance, for example newLocation
            // C:\p\src\a.cs under C:\p\src, becomes the plain name a.cs and is no longer linked;
            // otherwise newLocation becomes its name. Items that are not linked keep their
            // relative name.
            if (IsLinked)
            {
                // if new name is not linked to his new position leave as it is
                if( PathUtil.GetCanonicalPath(GetInheritedLocation()) == PathUtil.GetCanonicalPath(newLocation) )
                {
                    myName = Path.GetFileName(myName);
                }
                else
                {
                	myName = newLocation;
                }
            }
        }


        private bool IsLinked
        {
            get
            {
                // A rooted name marks a linked item whose path does not come from its parent.
                return Path.IsPathRooted( myName );
            }
        }

        public virtual IProject GetProject()
        {
            return myProject;
        }

        public virtual IProjectItem GetParent()
        {
            return myParentItem;
        }


        public virtual IProjectItem[] GetSubItems()
        {
            if (mySubItems == null)
                return ourEmptyProjectItemArray;

            // Returns a fresh array, so callers cannot change the child list through it.
            return (IProjectItem[]) mySubItems.ToArray( typeof( IProjectItem ) );
        }

        public virtual IProjectItem[] GetFilteredSubItems(ProjectItemFilter filter)
        {
            if (mySubItems == null)
                return ourEmptyProjectItemArray;

            ArrayList result = new ArrayList();
            foreach( IProjectItem projectItem in mySubItems )
            {
                if( filter( projectItem ) )
                    result.Add( projectItem );
            }
            return (IProjectItem[]) result.ToArray(typeof( IProjectItem));
        }

        public virtual string Name
        {
            get
            {
                // Only the last path segment is returned, so a linked item or a project shows just
                // its file name.
                return Path.GetFileName(myName);
            }
        }

        public virtual string Location
        {
            get
            {
                // Examples: with a project parent at C:\p\p.csproj, the name src\a.cs gives
                // C:\p\src\a.cs; with a folder parent at C:\p\src, the name a.cs gives
                // C:\p\src\a.cs.
                if (IsLinked || myParentItem == null)
                    return myName;

                if (myParentItem is IProject)
                    return Path.Combine( Path.GetDirectoryName(myParentItem.Location), myName );

                return Path.Combine( myParentItem.Location, myName );
            }
        }


        public virtual void Remove()
        {
            if (myProject is VSProject)
                ((VSProject)myProject).RemoveProjectItem(this);
        }

        public virtual ProjectItemType GetKind()
        {
            return ProjectItemType.PHYSICAL_FILE;            
        }

        public virtual void Rename(string newName)
        {
            if (myProject is VSProject)
                ((VSProject)myProject).RenameProjectItem(this, newName);
        }

        public virtual void Accept(ProjectVisitor visitor)
        {
            visitor.VisitProjectItem(this);
        }

        public string GetPresentableProjectPath()
        {
            return ProjectUtil.GetProjectPathAsString(this);
        }

        public virtual IProjectItem GetSubItem(string name)
        {
            if (mySubItems == null)
                return null;

            foreach (IProjectItem item in mySubItems)
            {
                // The first child whose Name matches exactly, by case-sensitive string comparison,
                // is returned.
                if (item.Name == name)
                    return item;
            }

            return null;
        }

        public virtual IProjectItem CreateProjectFile(string location)
        {
            VSProject project = myProject as VSProject;
            if ( project == null )
                return null;

            return project.CreateProjectFile(this, location);
        }

        public virtual IProjectItem CreateProjectDirectory(string name)
        {
            VSProject project = myProject as VSProject;
            if ( project == null )
                return null;

            return project.CreateProjectDirectory(this, name);
        }

        public virtual ISolution GetSolution()
        {
            return GetProject().GetSolution();
        }

        public virtual bool IsValid
        {
            get
            {
                // Valid only while the whole chain of ancestors is valid, ending at the project
                // node's own override; DetachFromParent therefore makes the item and everything
                // below it invalid.
                return myParentItem != null && myParentItem.IsValid;
            }
            set
            {
                throw new NotImplementedException("VSProjectItem.IsValid");
            }
        }


        public void DetachFromParent()
        {
            // Clears only the back link; RemoveChild is what also takes the item out of the
            // parent's list.
            myParentItem = null;
        }

        public virtual void Dump(TextWriter dumpWriter, int offset)
        {
            // Indents offset*2 spaces, and children are dumped at offset + 2, so each level adds
            // four spaces.
            dumpWriter.WriteLine(new string(' ', offset*2) + GetKind() + ":" + Location);

            foreach (VSProjectItem item in GetSubItems())
            {
                item.Dump(dumpWriter, offset + 2);
            }
        }

        public virtual void RenameInternal(string newName)
        {
            // Sets the raw name directly without going through the VSProject, unlike Rename.
            myName = newName;
        }

        public void AppendChild( VSProjectItem subItem )
        {
            if ( mySubItems == null )
                mySubItems = new ArrayList();

            mySubItems.Add( subItem );
        }

        public void RemoveChild( VSProjectItem subItem )
        {
            // Requires that a child was appended before. Removing an item that is not in the list
            // leaves the list unchanged but still detaches that item.
            Logger.Assert( mySubItems != null );
            mySubItems.Remove( subItem );

            subItem.DetachFromParent();
        }
    }
}
