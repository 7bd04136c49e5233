/*
 * A Windows Forms user control that shows NAnt build files as a tree. Each root node is a file's
 * project element and its children are the file's targets. Every node's Tag holds a NantTarget.
 * Toolbar buttons and a context menu act on the selected node: they add or remove files, launch or
 * terminate builds through NantBuildLauncher, and open property forms. They can also register the
 * selected target with BuildManager, to run before or after chosen projects' builds or IDE
 * commands. Serialize saves only the build file paths, and Deserialize rebuilds the whole tree by
 * reloading each file from disk.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using Logger = JetBrains.MelbeTra.Util.Logger;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	public class NantBuildCtl : UserControl
	{
        /// <summary>
        /// Roots are build files and children are their targets. Handlers cast every node's Tag to
        /// NantTarget without checking, so any node added here must carry one.
        /// </summary>
        private TreeView treeView1;
        /// <summary>
        /// Element names written by Serialize and looked up by Deserialize. Renaming them stops
        /// previously saved layouts from being read back.
        /// </summary>
        private const string BUILD_FILES_TAG = "BuildFiles";
        private const string BUILD_FILE_TAG  = "BuildFile";

        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton toolBarButtonAdd;
        private System.Windows.Forms.ToolBarButton toolBarButtonRemove;
        private System.Windows.Forms.ToolBarButton toolBarButtonRun;
        private System.Windows.Forms.ToolBarButton toolBarButtonExpandAll;
        private System.Windows.Forms.ToolBarButton toolBarButtonCollapseAll;

        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItemRunTarget;
        private System.Windows.Forms.MenuItem menuItemEditSource;
        private System.Windows.Forms.MenuItem menuItemProperties;
        private System.Windows.Forms.ToolBarButton toolBarButtonOptions;
        private System.Windows.Forms.ToolBarButton toolBarButtonTerminate;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItemBeforeCommand;
        private System.Windows.Forms.MenuItem menuItemAfterCommand;
        private System.Windows.Forms.MenuItem menuItemBeforeBuild;
        private System.Windows.Forms.MenuItem menuItemAfterBuild;

        public TreeView NAntBuildTreeView
        {
            get { return treeView1; }
        }
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NantBuildCtl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // The image list is built here rather than in the designer code. The order of the Add
            // calls below defines the indices assigned to the buttons afterwards.
            toolBar1.ImageList = new ImageList();
            // An IOException from any image stops loading at that point, but construction of the
            // control continues.
            try
            {
                toolBar1.ImageList.Images.Add(Resources.ResourceLoader.GetImage("add.gif"));
                toolBar1.ImageList.Images.Add(Resources.ResourceLoader.GetImage("remove.gif"));
                toolBar1.ImageList.Images.Add(Resources.ResourceLoader.GetImage("run.gif"));
                toolBar1.ImageList.Images.Add(Resources.ResourceLoader.GetImage("expandall.gif"));
                toolBar1.ImageList.Images.Add(Resources.ResourceLoader.GetImage("collapseall.gif"));
                toolBar1.ImageList.Images.Add(Resources.ResourceLoader.GetImage("options.gif"));
                toolBar1.ImageList.Images.Add(Resources.ResourceLoader.GetImage("terminate.gif"));

            } catch(IOException)
            {}

            // These indices mirror the Add order above: add=0, remove=1, run=2, expand=3,
            // collapse=4, options=5, terminate=6.
            toolBarButtonAdd.ImageIndex = 0;
            toolBarButtonRemove.ImageIndex = 1;
            toolBarButtonRun.ImageIndex = 2;
            toolBarButtonExpandAll.ImageIndex = 3;
            toolBarButtonCollapseAll.ImageIndex = 4;
            toolBarButtonOptions.ImageIndex = 5;
            toolBarButtonTerminate.ImageIndex = 6;

            // Attaching the menu to the tree makes right-clicks show it, and contextMenu1_Popup
            // then decides whether its items are enabled.
            treeView1.ContextMenu = contextMenu1;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButtonAdd = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonRemove = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonRun = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonExpandAll = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonCollapseAll = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonOptions = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonTerminate = new System.Windows.Forms.ToolBarButton();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItemRunTarget = new System.Windows.Forms.MenuItem();
            this.menuItemEditSource = new System.Windows.Forms.MenuItem();
            this.menuItemProperties = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemBeforeCommand = new System.Windows.Forms.MenuItem();
            this.menuItemAfterCommand = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemBeforeBuild = new System.Windows.Forms.MenuItem();
            this.menuItemAfterBuild = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.ImageIndex = -1;
            this.treeView1.Location = new System.Drawing.Point(8, 40);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = -1;
            this.treeView1.Size = new System.Drawing.Size(208, 136);
            this.treeView1.TabIndex = 0;
            // 
            // toolBar1
            // 
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                        this.toolBarButtonAdd,
                                                                                        this.toolBarButtonRemove,
                                                                                        this.toolBarButtonRun,
                                                                                        this.toolBarButtonExpandAll,
                                                                                        this.toolBarButtonCollapseAll,
                                                                                        this.toolBarButtonOptions,
                                                                                        this.toolBarButtonTerminate});
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(224, 28);
            this.toolBar1.TabIndex = 1;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButtonAdd
            // 
            this.toolBarButtonAdd.ToolTipText = "Add a NAnt build file";
            // 
            // toolBarButtonRemove
            // 
            this.toolBarButtonRemove.ToolTipText = "Remove build file";
            // 
            // toolBarButtonRun
            // 
            this.toolBarButtonRun.ToolTipText = "Launch build";
            // 
            // toolBarButtonExpandAll
            // 
            this.toolBarButtonExpandAll.ToolTipText = "Expand all";
            // 
            // toolBarButtonCollapseAll
            // 
            this.toolBarButtonCollapseAll.ToolTipText = "Collapse all";
            // 
            // toolBarButtonOptions
            // 
            this.toolBarButtonOptions.ToolTipText = "Display options dialog";
            // 
            // toolBarButtonTerminate
            // 
            this.toolBarButtonTerminate.ToolTipText = "Terminate current build";
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.menuItemRunTarget,
                                                                                         this.menuItemEditSource,
                                                                                         this.menuItemProperties,
                                                                                         this.menuItem1});
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // menuItemRunTarget
            // 
            this.menuItemRunTarget.Index = 0;
            this.menuItemRunTarget.Text = "&Run Target";
            this.menuItemRunTarget.Click += new System.EventHandler(this.menuItemRunTarget_Click);
            // 
            // menuItemEditSource
            // 
            this.menuItemEditSource.Index = 1;
            this.menuItemEditSource.Text = "&Edit source";
            this.menuItemEditSource.Click += new System.EventHandler(this.menuItemEditSource_Click);
            // 
            // menuItemProperties
            // 
            this.menuItemProperties.Index = 2;
            this.menuItemProperties.Text = "&Properties";
            this.menuItemProperties.Click += new System.EventHandler(this.menuItemProperties_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 3;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItemBeforeCommand,
                                                                                      this.menuItemAfterCommand,
                                                                                      this.menuItem4,
                                                                                      this.menuItemBeforeBuild,
                                                                                      this.menuItemAfterBuild});
            this.menuItem1.Text = "E&xecute On";
            // 
            // menuItemBeforeCommand
            // 
            this.menuItemBeforeCommand.Index = 0;
            this.menuItemBeforeCommand.Text = "Before command...";
            this.menuItemBeforeCommand.Click += new System.EventHandler(this.menuItemBeforeCommand_Click);
            // 
            // menuItemAfterCommand
            // 
            this.menuItemAfterCommand.Index = 1;
            this.menuItemAfterCommand.Text = "After command...";
            this.menuItemAfterCommand.Click += new System.EventHandler(this.menuItemAfterCommand_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "-";
            // 
            // menuItemBeforeBuild
            // 
            this.menuItemBeforeBuild.Index = 3;
            this.menuItemBeforeBuild.Text = "Before project build...";
            this.menuItemBeforeBuild.Click += new System.EventHandler(this.menuItemBeforeBuild_Click);
            // 
            // menuItemAfterBuild
            // 
            this.menuItemAfterBuild.Index = 4;
            this.menuItemAfterBuild.Text = "After project build...";
            this.menuItemAfterBuild.Click += new System.EventHandler(this.menuItemAfterBuild_Click);
            // 
            // NantBuildCtl
            // 
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.treeView1);
            this.Name = "NantBuildCtl";
            this.Size = new System.Drawing.Size(224, 184);
            this.ResumeLayout(false);

        }

        #endregion

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // This keeps the left and right margins equal to the tree's X offset and leaves 10
            // pixels at the bottom. With the designer values, a 224x184 parent and a tree at
            // (8,40) give 224-16=208 wide and 184-40-10=134 high.
            treeView1.Size = new Size(treeView1.Parent.Size.Width - 2*treeView1.Location.X, treeView1.Parent.Size.Height - treeView1.Location.Y - 10);
        }

        /// <summary>
        /// Loads and checks a build file, then appends one root node for it with a child node per
        /// target. Each rejection shows a message box and adds nothing to the tree, which is also
        /// what happens to files that fail during Deserialize.
        /// </summary>
        private void AddBuildFile(string filename)
        {
            var xmlDoc = new XmlDocument();

            try
            {
                // Any load failure, such as a missing file or malformed XML, is caught here and
                // reported with the exception text.
                xmlDoc.Load(filename);
            }
            catch(Exception ex)
            {
                MessageBox.Show("Can't load build file " + filename + ". Details:" + ex, "NAnt build");
                return;
            }

            // Selecting relative to the document finds the root element only when it is named
            // project.
            var projectNode = (XmlElement) xmlDoc.SelectSingleNode("project");
            if(projectNode == null)
            {
                MessageBox.Show("Can't find project node in the build file", "NAnt build");
                return;
            }

            // Only direct target children of project count. A file with none is rejected rather
            // than shown as an empty root.
            XmlNodeList list = projectNode.SelectNodes("target");
            if(list.Count == 0)
            {
                MessageBox.Show("Can't find any targets in the build file", "NAnt build");
                return;
            }

            var buildTreeViewNode = new TreeNode(projectNode.GetAttribute("name"));
            string defaultTarget = projectNode.GetAttribute("default");

            // The root node's NantTarget is given the project's default attribute as its target
            // name, so launching from the root runs the default target. Each node gets its own new
            // PropertiesTable constructed from GlobalProperties.
            var buildTarget = new NantTarget(filename, projectNode, new PropertiesTable(PropertiesTable.GlobalProperties), defaultTarget);
            buildTreeViewNode.Tag = buildTarget;

            foreach(XmlNode node in list)
            {
                var element = (XmlElement) node;

                var targetName = element.GetAttribute("name");
                var targetNode = new TreeNode(targetName);
                targetNode.Tag = new NantTarget(filename, element, new PropertiesTable(PropertiesTable.GlobalProperties), element.GetAttribute("name"));
                // The default target is shown in blue so it stands out among its siblings.
                if(targetName == defaultTarget)
                {
                    targetNode.ForeColor = Color.Blue;
                }

                buildTreeViewNode.Nodes.Add(targetNode);
            }

            treeView1.Nodes.Add(buildTreeViewNode);
        }

        private void treeView1_MouseUp(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Right)
            {
                treeView1.ContextMenu.Show(treeView1, new Point(e.X, e.Y));
            }
        }

        private void LaunchBuild(TreeNode tvTargetNode)
        {
            // The Tag cast assumes a NantTarget is present, which holds for every node
            // AddBuildFile creates.
            NantBuildLauncher.LaunchBuild((NantTarget)tvTargetNode.Tag, true);
        }

        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            TreeNode selectedNode = treeView1.SelectedNode;

            // The action is chosen by the button's position in the toolbar, in the AddRange order
            // from InitializeComponent. Reordering buttons there means renumbering these cases.
            switch(toolBar1.Buttons.IndexOf(e.Button))
            { 
                case 0: // add build file
                    {
                        var fileDialog = new OpenFileDialog();

                        fileDialog.Filter = "NAnt build files (*.build)|*.build";
                        if(fileDialog.ShowDialog() == DialogResult.OK)
                        {
                            AddBuildFile(fileDialog.FileName);
                        }
                    }
                    break;

                case 1: // remove build file
                    // Only root nodes, which represent whole build files, can be removed. With a
                    // target selected, this button does nothing.
                    if(selectedNode != null && selectedNode.Parent == null /* root node */)
                    {
                        treeView1.Nodes.Remove(selectedNode);
                    }

                    break;

                case 2: // launch build
                    // Works for both root and target nodes, since both carry a NantTarget.
                    if(selectedNode != null)
                        LaunchBuild(selectedNode);
                    break;

                case 3: // expand all
                    treeView1.ExpandAll();
                    break;

                case 4: // collapse all
                    treeView1.CollapseAll();
                    break;
                case 5: // options
                    {
                        // Edits the shared global properties table, which AddBuildFile uses when
                        // creating each node's table.
                        var f = new NantTargetPropertiesForm(PropertiesTable.GlobalProperties);
                        f.ShowDialog();
                    }
                    break;
                case 6: // terminate build
                    NantBuildLauncher.TerminateBuild();
                    break;
            }
        }

        private void menuItemRunTarget_Click(object sender, System.EventArgs e)
        {
            TreeNode selectedNode = treeView1.SelectedNode;
            if(selectedNode != null)
            {
                LaunchBuild(selectedNode);
            }
        }

        private void menuItemEditSource_Click(object sender, System.EventArgs e)
        {
            TreeNode selectedNode = treeView1.SelectedNode;
            if(selectedNode != null)
            {
                var target = (NantTarget) selectedNode.Tag;
                // Target nodes also store the file name, so this opens the whole build file
                // whichever node is selected.
                Shell.Instance.EditorManager.OpenEditor(target.BuildFile);
            }
        }

        private void menuItemProperties_Click(object sender, System.EventArgs e)
        {
            TreeNode selectedNode = treeView1.SelectedNode;
            if(selectedNode == null)
                return;

            var target = (NantTarget) selectedNode.Tag;

            // Opens the properties form for this node's own target.
            var f = new NantTargetPropertiesForm(target);
            f.ShowDialog();
        }

        private void menuItemProperties_Popup(object sender, System.EventArgs e)
        {
            TreeNode selectedNode = treeView1.SelectedNode;
            menuItemProperties.Enabled = selectedNode != null;
        }

        /// <summary>
        /// Writes a BuildFiles element holding one BuildFile element with a path attribute per root
        /// node. Targets and property values are not saved.
        /// </summary>
        public void Serialize(XmlDocument xmlDoc, XmlNode parent)
        {
            XmlElement buildFilesNode = xmlDoc.CreateElement(BUILD_FILES_TAG);
            parent.AppendChild(buildFilesNode);

            foreach(TreeNode node in treeView1.Nodes)
            {
                var target = (NantTarget) node.Tag;
                string buildFileName = target.BuildFile;

                var buildFileNode = xmlDoc.CreateElement(BUILD_FILE_TAG);
                buildFileNode.SetAttribute("path", buildFileName);

                buildFilesNode.AppendChild(buildFileNode);
            }
        }

        /// <summary>
        /// The tree is cleared first, so a failure leaves it partly filled or empty. If no
        /// BuildFiles element exists, the null result throws inside the try block, the exception is
        /// logged, and the tree stays empty.
        /// </summary>
        public void Deserialize(XmlNode parent)
        {
            treeView1.Nodes.Clear();

            try
            {
                var buildFilesNode = (XmlElement) parent.SelectSingleNode(BUILD_FILES_TAG);
                
                XmlNodeList buildFilesNodes = buildFilesNode.SelectNodes(BUILD_FILE_TAG);
                foreach(XmlNode node in buildFilesNodes)
                {
                    var buildFileNode = (XmlElement) node;
                    string buildFileName = buildFileNode.GetAttribute("path");

                    // Reloading goes through the same checks as a manual add, so a file that has
                    // changed or disappeared shows its own message box and is skipped.
                    AddBuildFile(buildFileName);
                }
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Returns project names in the same order as the array it receives.
        /// </summary>
        private ArrayList GetProjectNames(IProject[] projects)
        {
            var projectNames = new ArrayList();
            foreach(IProject project in projects)
            {
                projectNames.Add(project.Name);
            }

            return projectNames;
        }

        /// <summary>
        /// Offers every project in the current solution. For each project the user picks, the
        /// selected node's target is registered as a before-build action.
        /// </summary>
        private void menuItemBeforeBuild_Click(object sender, System.EventArgs e)
        {
            IProject[] projects = Shell.Instance.ProjectManager.GetCurrentSolution().GetAllProjects();
            ArrayList  projectNames = GetProjectNames(projects);

            var form = new SelectItemsForm(projectNames);
            form.Text = "Select projects";
            if(form.ShowDialog() == DialogResult.OK)
            {
                ICollection result = form.SelectedNames;
                foreach(string name in result)
                {
                    // SelectedNode is read inside the loop without a null check. The popup handler
                    // disables the menu when nothing is selected, which keeps this reachable only
                    // with a selection.
                    BuildManager.AddBeforeAction(name, (NantTarget) treeView1.SelectedNode.Tag);
                }
            }
        }

        private void menuItemAfterBuild_Click(object sender, System.EventArgs e)
        {
            IProject[] projects = Shell.Instance.ProjectManager.GetCurrentSolution().GetAllProjects();
            var projectNames = GetProjectNames(projects);

            var form = new SelectItemsForm(projectNames);
            form.Text = "Select projects";
            if(form.ShowDialog() == DialogResult.OK)
            {
                ICollection result = form.SelectedNames;
                foreach(string name in result)
                {
                    // Mirrors the before-build handler, but registers after-build actions through
                    // AddAfterAction.
                    BuildManager.AddAfterAction(name, (NantTarget) treeView1.SelectedNode.Tag, true);
                }
            }
        }

        private void menuItemBeforeCommand_Click(object sender, System.EventArgs e)
        {
            // Command names are sorted so the selection list appears in alphabetical order.
            string[] commands = VSConnectivity.GetAllCommands();
            Array.Sort(commands);
            var form = new SelectItemsForm(commands);
            form.Text = "Select commands";
            if(form.ShowDialog() == DialogResult.OK)
            {
                ICollection result = form.SelectedNames;
                foreach(string command in result)
                {
                    // Each chosen command gets the selected target registered to run before it.
                    BuildManager.AddBeforeCommandAction(command, (NantTarget) treeView1.SelectedNode.Tag);
                }
            }
        }

        private void menuItemAfterCommand_Click(object sender, System.EventArgs e)
        {
            string[] commands = VSConnectivity.GetAllCommands();
            Array.Sort(commands);
            var form = new SelectItemsForm(commands);
            form.Text = "Select commands";
            if(form.ShowDialog() == DialogResult.OK)
            {
                ICollection result = form.SelectedNames;
                foreach(string command in result)
                {
                    // Each chosen command gets the selected target registered to run after it.
                    BuildManager.AddAfterCommandAction(command, (NantTarget) treeView1.SelectedNode.Tag);
                }
            }
        }

        private void contextMenu1_Popup(object sender, System.EventArgs e)
        {
            // Every top-level item, including the Execute On submenu, is enabled only when a node
            // is selected. This protects the handlers that cast SelectedNode.Tag.
            bool enabled = treeView1.Nodes.Count > 0 && treeView1.SelectedNode != null;
            foreach(MenuItem item in contextMenu1.MenuItems)
            {
                item.Enabled = enabled;
            }
        }
    }
}
