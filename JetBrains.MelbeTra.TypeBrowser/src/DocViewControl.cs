/*
 * Shows XML documentation as HTML in a docked navigable browser and sends clicked cref links to
 * the owning type browser. ShowDocumentation stores the module before it renders. OnNavigateCRef
 * later resolves link IDs against that stored module, so links are always resolved in the module
 * of the most recently shown documentation.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.CommonControls.Browser;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.XmlDoc;


namespace JetBrains.MelbeTra.TypeBrowser
{
	public class DocViewControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Owner that receives resolved link targets; set once in the constructor.
		/// </summary>
		readonly TypeBrowserControl myTypeBrowserControl;
   
		private JetBrains.MelbeTra.CommonControls.Browser.NavigableBrowser myBrowser = null;
		/// <summary>
		/// Module of the last ShowDocumentation call; OnNavigateCRef needs it to resolve IDs.
		/// </summary>
		private IModule myModule = null;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DocViewControl(TypeBrowserControl typeBrowserControl)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			myTypeBrowserControl = typeBrowserControl;

			myBrowser = new NavigableBrowser(true, false, true);
			myBrowser.Dock = DockStyle.Fill;
			myBrowser.BackColor = SystemColors.Window;
			// Local navigation events from the rendered page come to OnNavigateCRef.
			myBrowser.LocalNavigation += new LocalNavigationHandler(OnNavigateCRef);
			Controls.Add(myBrowser);
		}

		void OnNavigateCRef(string cref)
		{
			Logger.Assert(cref.StartsWith("cref://"));
			cref = cref.Substring("cref://".Length);

			// An ID that does not resolve in myModule gives null, and the click is then ignored.
			IDeclaredElement declaredElement = XMLDocUtil.ResolveID(cref, myModule);
			if (declaredElement != null)
			{
			  myTypeBrowserControl.NavigateTo(declaredElement);
			}
		}

		public void ShowDocumentation(XmlNode node, IModule module)
		{
			// Stored even when node is null, so later link clicks use this module.
			myModule = module;

			if (node != null)
			{
				myBrowser.SetHTMLContent(XmlDocHtmlPresenter.Run(node, module, true), false);
			}
			else
			{
				// A null node clears the page instead of leaving stale documentation on screen.
				myBrowser.SetHTMLContent(string.Empty, false);
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
