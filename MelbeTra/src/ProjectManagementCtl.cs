/*
 * Provides a toolbar user control with four buttons for linking a file, linking a directory,
 * synchronizing with the file system and showing NAnt build association. The constructor builds
 * the designer layout and then fills the image list from the install's Resources folder in the
 * order the buttons' ImageIndex values expect. Clicks are dispatched by the button's position in
 * the toolbar.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EnvDTE;


namespace MelbeTra
{
	public class ProjectManagementCtl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButtonLinkFile;
		private System.Windows.Forms.ToolBarButton toolBarButtonLinkDir;
		private System.Windows.Forms.ToolBarButton toolBarButtonSync;
		private System.Windows.Forms.ToolBarButton toolBarButtonProperties;
		private System.ComponentModel.Container components = null;

		public ProjectManagementCtl()
		{
			InitializeComponent();
			
			string imageDir = System.IO.Path.Combine(Options.GetInstallPath(), "Resources");
			this.toolBar1.ImageList = new ImageList();
			// Images are added in the order that matches ImageIndex 0 to 3. If a file fails to
			// load, the IOException stops the remaining adds and the later buttons have no image.
			try
			{
				this.toolBar1.ImageList.Images.Add(Image.FromFile(System.IO.Path.Combine(imageDir, "add.png")));
				this.toolBar1.ImageList.Images.Add(Image.FromFile(System.IO.Path.Combine(imageDir, "adddir.png")));
				this.toolBar1.ImageList.Images.Add(Image.FromFile(System.IO.Path.Combine(imageDir, "sync.png")));
				this.toolBar1.ImageList.Images.Add(Image.FromFile(System.IO.Path.Combine(imageDir, "properties.png")));
			}
			catch (IOException)
			{
			} 
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The components container is never assigned here and stays null, so this check is
				// what lets disposal run.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.toolBarButtonLinkFile = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLinkDir = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonSync = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonProperties = new System.Windows.Forms.ToolBarButton();
			this.SuspendLayout();
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.toolBarButtonLinkFile,
																						this.toolBarButtonLinkDir,
																						this.toolBarButtonSync,
																						this.toolBarButtonProperties});
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(150, 28);
			this.toolBar1.TabIndex = 0;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// toolBarButtonLinkFile
			// 
			this.toolBarButtonLinkFile.ImageIndex = 0;
			this.toolBarButtonLinkFile.ToolTipText = "Link a file to the project";
			// 
			// toolBarButtonLinkDir
			// 
			this.toolBarButtonLinkDir.ImageIndex = 1;
			this.toolBarButtonLinkDir.ToolTipText = "Link all the contents of a directory to the project";
			// 
			// toolBarButtonSync
			// 
			this.toolBarButtonSync.ImageIndex = 2;
			this.toolBarButtonSync.ToolTipText = "Synchronize project with the file system";
			// 
			// toolBarButtonProperties
			// 
			this.toolBarButtonProperties.ImageIndex = 3;
			this.toolBarButtonProperties.ToolTipText = "Display association of the project with NAnt build";
			// 
			// ProjectManagementCtl
			// 
			this.Controls.Add(this.toolBar1);
			this.Name = "ProjectManagementCtl";
			this.Size = new System.Drawing.Size(150, 40);
			this.ResumeLayout(false);
		}
		#endregion

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The index follows the order passed to Buttons.AddRange, from 0 for link file to 3
			// for properties.
			switch (this.toolBar1.Buttons.IndexOf(e.Button))
			{
				case 0: // link file to the project
				{
					break;
				}
				case 1: // link a directory to the project
				{
					break;
				}
				case 2: // synchronize project with filesystem
				{
					break;
				}
				case 3: // Display association of the project with NAnt build
				{
					break;
				}
			}
		}
	}
}
