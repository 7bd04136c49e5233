/*
 * Offers a command that opens a modal project-properties dialog; both availability and execution
 * read the "projectItem" context entry and act only when it is an IProject, so the command is
 * disabled for any other selection.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace MelbeTra
{
    internal class EditProjectPropertiesAction : JetBrains.MelbeTra.Actions.Action
    {
        public override string Description
        {
            get
            {
                return "Show dialog for editing project properties";
            }
        }

        public override bool IsAvailable( JetBrains.MelbeTra.Actions.IDataContext context )
        {
           JetBrains.MelbeTra.ProjectModel.IProject project = context.GetData( "projectItem" ) as JetBrains.MelbeTra.ProjectModel.IProject;
           return project != null;
        }

        public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
        {
            JetBrains.MelbeTra.ProjectModel.IProject project = invocationContext.GetData( "projectItem" ) as JetBrains.MelbeTra.ProjectModel.IProject;
            if ( project != null )
            {
                // Only the project's name reaches the form; the dialog gets no reference to the
                // project object itself.
                ProjectPropertiesForm propertyForm = new ProjectPropertiesForm( project.Name );
                propertyForm.ShowDialog();
            }
	    }
    }
}
