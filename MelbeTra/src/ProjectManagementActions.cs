/*
 * Defines project-tree actions, each of which reads the selected item from its data context under
 * the "projectItem" key. The three link actions accept only a project or a virtual folder as the
 * target, while rename and synchronize accept any non-null item. The dialog-based actions act only
 * when their modal dialog returns DialogResult.OK; they then hand the dialog's values to
 * ProjectManagement, or rename the item directly.
 */
using System;
using System.IO;
using System.Windows.Forms;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;

namespace MelbeTra
{
    /// <summary>
    /// Links a file-system directory into the selected project or virtual folder. AddToProjectForm
    /// is built with true here where LinkFileAction passes false, and its recursion, tracking and
    /// exclude-mask choices are forwarded as well.
    /// </summary>
    internal class LinkDirectoryAction : JetBrains.MelbeTra.Actions.Action
    {
        public override string Description
        {
            get
            {
                return "Link all the contents of a directory in the file system to a project";
            }
        }

        public override bool IsAvailable( JetBrains.MelbeTra.Actions.IDataContext context )
        {
            JetBrains.MelbeTra.ProjectModel.IProjectItem item = (JetBrains.MelbeTra.ProjectModel.IProjectItem)context.GetData( "projectItem" );
            return  ( item != null ) &&
                    ( ( item.GetKind()== ProjectItemType.PROJECT ) ||
                    ( item.GetKind() == ProjectItemType.VIRTUAL_FOLDER ) );
        }

        public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
        {
            JetBrains.MelbeTra.ProjectModel.IProjectItem item = (JetBrains.MelbeTra.ProjectModel.IProjectItem)invocationContext.GetData( "projectItem" );

	        // Execute reads its own invocation context, so it repeats the null and kind checks
	        // made by IsAvailable before touching the item.
	        if ( item != null )
            {
                if ( ( item.GetKind()== ProjectItemType.PROJECT ) ||
                    ( item.GetKind() == ProjectItemType.VIRTUAL_FOLDER ) )
                {
                    // The dialog starts from the target item's project path as a string. The call
                    // below passes the dialog's ProjectPath, not this value.
                    String projPath = ProjectUtil.ProjectPathAsString( ProjectUtil.GetProjectPath( item ) );

                    AddToProjectForm addDirDlg = new AddToProjectForm( projPath, true );

                    if ( addDirDlg.ShowDialog() == DialogResult.OK )
                    {
                        // Every argument comes from the closed dialog and is forwarded unchanged.
                        ProjectManagement.AddDirLinkToProject( addDirDlg.FilePath, addDirDlg.ProjectPath, 
                            addDirDlg.IsRecursively, addDirDlg.IsTracked, addDirDlg.ExcludeMask );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same gate and flow as LinkDirectoryAction, but the dialog is built with false, and only the
    /// file path and project path go to AddLinkToProject.
    /// </summary>
    internal class LinkFileAction : JetBrains.MelbeTra.Actions.Action
    {
        public override string Description
        {
            get
            {
                return "Link an existing file to a project";
            }
        }

        public override bool IsAvailable( JetBrains.MelbeTra.Actions.IDataContext context )
        {
            JetBrains.MelbeTra.ProjectModel.IProjectItem item = (JetBrains.MelbeTra.ProjectModel.IProjectItem)context.GetData( "projectItem" );
            return  ( item != null ) &&
                    ( ( item.GetKind()== ProjectItemType.PROJECT ) ||
                    ( item.GetKind() == ProjectItemType.VIRTUAL_FOLDER ) );
        }

        public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
        {
            JetBrains.MelbeTra.ProjectModel.IProjectItem item = (JetBrains.MelbeTra.ProjectModel.IProjectItem)invocationContext.GetData( "projectItem" );

	        if ( item != null )
            {
                if ( ( item.GetKind()== ProjectItemType.PROJECT ) ||
                    ( item.GetKind() == ProjectItemType.VIRTUAL_FOLDER ) )
                {
                    String projPath = ProjectUtil.ProjectPathAsString( ProjectUtil.GetProjectPath( item ) );

                    AddToProjectForm dlg = new AddToProjectForm( projPath, false );

                    if ( dlg.ShowDialog() == DialogResult.OK )
                    {
                        ProjectManagement.AddLinkToProject( dlg.FilePath, dlg.ProjectPath );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates an empty file on disk in the directory chosen in AddNewItemForm, adds it to the
    /// selected project or virtual folder, and opens it in an editor.
    /// </summary>
    internal class LinkNewFileAction : JetBrains.MelbeTra.Actions.Action
    {
        public override string Description
        {
            get
            {
                return "Create new file and link it to the project";
            }
        }

        public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
        {
            JetBrains.MelbeTra.ProjectModel.IProjectItem item = (JetBrains.MelbeTra.ProjectModel.IProjectItem)invocationContext.GetData( "projectItem" );

            if ( item != null )
            {
                if ( ( item.GetKind()== ProjectItemType.PROJECT ) ||
                    ( item.GetKind() == ProjectItemType.VIRTUAL_FOLDER ) )
                {
                    // The dialog starts at the path ProjectManagement derives from the target
                    // item; the file is then created in dlg.FileDirectory, which the dialog
                    // supplies.
                    String newFilePath = ProjectManagement.GetPathFromProjectItem( item );

                    AddNewItemForm dlg = new AddNewItemForm( newFilePath );

                    if ( dlg.ShowDialog() == DialogResult.OK )
                    {
                        // A failure at any step of AddNewFile skips the later steps and is logged
                        // and shown instead of propagating. For example, an existing file stops at
                        // CreateNew, before anything is added to the project.
                        try
                        {
                            AddNewFile( item, dlg.FileDirectory, dlg.FileName, dlg.FileType );
                        }
                        catch ( Exception ex )
                        {
                            Logger.LogException( ex ); 
                            // Exception.ToString puts the exception type, message and stack trace
                            // after "Details:".
                            MessageBox.Show( "Can't add new file " + Path.Combine( dlg.FileDirectory, dlg.FileName ) + ".Details:" + ex );
                        }
                    }
                }
            }
        }

        public override bool IsAvailable( JetBrains.MelbeTra.Actions.IDataContext context )
        {
            JetBrains.MelbeTra.ProjectModel.IProjectItem item = (JetBrains.MelbeTra.ProjectModel.IProjectItem)context.GetData( "projectItem" );
            return  ( item != null ) &&
                ( ( item.GetKind()== ProjectItemType.PROJECT ) ||
                ( item.GetKind() == ProjectItemType.VIRTUAL_FOLDER ) );
        }

        /// <summary>
        /// Creating the file fails if a file of the same name already exists. The stream
        /// is closed before the project and editor open the file. The file type argument is not
        /// used.
        /// </summary>
        private void AddNewFile( JetBrains.MelbeTra.ProjectModel.IProjectItem parent, string newFilePath, string newFileName, string newFileType )
        {
            // Path.Combine joins directory and name, so "a.cs" in directory "src" gives
            // "src\a.cs"; a rooted file name replaces the directory entirely.
            string newFileFullPath = Path.Combine( newFilePath, newFileName );
            FileStream temp = new FileStream( newFileFullPath, FileMode.CreateNew );
            temp.Close();

            // If this call throws, the empty file just created stays on disk and no editor is
            // opened.
            parent.CreateProjectFile( newFileFullPath );

            JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.OpenEditor( newFileFullPath );
        }
    }

    /// <summary>
    /// Renames the selected item to the name typed in RenameDialog. The string constructor is used,
    /// so the dialog checks the name with file-name rules rather than identifier rules.
    /// </summary>
    internal class RenameProjectFileAction : JetBrains.MelbeTra.Actions.Action
    {
        public override string Description
        {
            get
            {
                return "Rename a file in a project";
            }
        }

        public override bool IsAvailable( JetBrains.MelbeTra.Actions.IDataContext context )
        {
            return context.GetData( "projectItem" )!= null;
        }

        public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
        {
            JetBrains.MelbeTra.ProjectModel.IProjectItem item = (JetBrains.MelbeTra.ProjectModel.IProjectItem)invocationContext.GetData( "projectItem" );

            // IsAvailable has already required a non-null item; Execute relies on that and reads
            // item.Name without a further check.
            RenameDialog renameDlg = new RenameDialog(item.Name);

            if ( renameDlg.ShowDialog() == DialogResult.OK )
            {
                string newName = renameDlg.NewName;
                // RenameDialog enables OK only while the typed name is non-empty, differs from
                // item.Name and holds no invalid file-name characters.
                item.Rename( newName );
            }
        }
    }

    /// <summary>
    /// Passes the selected item, of any kind, to ProjectManagement.Synchronize without a dialog.
    /// </summary>
    internal class SynchronizeProjectAction : JetBrains.MelbeTra.Actions.Action
    {
        public override string Description
        {
            get
            {
                return "Synchronize project with the file system";
            }
        }
        public override bool IsAvailable( JetBrains.MelbeTra.Actions.IDataContext context )
        {
            return context.GetData( "projectItem" )!=null;
        }

        public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
        {
            JetBrains.MelbeTra.ProjectModel.IProjectItem item = (JetBrains.MelbeTra.ProjectModel.IProjectItem)invocationContext.GetData( "projectItem" );            

            if ( item != null )
            {
                ProjectManagement.Synchronize( item );
            }
        }
    }
}
