/*
 * Hosts the tab strip that fills the control, with the shared source preview control and its
 * splitter docked below it. When the selected page changes, the previous page is disabled and the
 * new one enabled. The source preview's SignatureContainer and the main status bar's
 * StatusProvider are then pointed at the new page's SelectedControl, or both are cleared when no
 * page is selected. TabPageCollection reaches the tab control through InternalTabControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.dotTrace.Components;
using JetBrains.dotTrace.Resources;
using JetBrains.dotTrace.SourcePreview;
using JetBrains.MelbeTra.TabControl;

namespace JetBrains.dotTrace.Controls.PageManager
{
	public class TabPageManagerControl : UserControl
	{
		private TabControlX myTabControl;

		public TabControlX InternalTabControl
		{
			get
			{
				return myTabControl;
			}
		}

		/// <summary>
		/// Remembers the page that was selected before, so the next selection change can disable
		/// it.
		/// </summary>
		private ITabPage mySelectedTabPage = null;
		private TabPageCollection myTabPages = null;

		public TabPageManagerControl()
		{
			InitializeComponent();
			myTabControl = new TabControlX();
			myTabControl.Alignment = TabAlignment.Top;
			myTabControl.Dock = DockStyle.Fill;
			SetStyle(ControlStyles.DoubleBuffer, true);
			SourcePreviewComponent.Instance.SourcePreviewControl.Dock = DockStyle.Bottom;
			// In WinForms, docking is laid out from the back of the z-order to the front. The
			// BringToFront calls below put the splitter in front of the preview control and the
			// tab control in front of both, so the bottom-docked controls take their space first
			// and the tab control fills what is left.
			Controls.Add(myTabControl);
			Controls.Add(SourcePreviewComponent.Instance.SourcePreviewControl);
			Controls.Add(SourcePreviewComponent.Instance.SourcePreviewLabeledSplitter);
			SourcePreviewComponent.Instance.SourcePreviewLabeledSplitter.Dock = DockStyle.Bottom;
			SourcePreviewComponent.Instance.SourcePreviewLabeledSplitter.BringToFront();
			myTabControl.BringToFront();
			// Created after the tab control exists, since the collection reads it through
			// InternalTabControl.
			myTabPages = new TabPageCollection(this);
			myTabControl.SelectedPageChanged += new EventHandler(OnSelectedPageChanged);
			myTabControl.Alignment = TabAlignment.Top;
			// The image list holds the root, merged and not-merged tab icons, in that order.
			myTabControl.ImageList = new ImageList();
			myTabControl.ImageList.Images.Add(IconsResources.RootTabPageImage);
			myTabControl.ImageList.Images.Add(IconsResources.MergedTabPageImage);
			myTabControl.ImageList.Images.Add(IconsResources.NotMergedTabPageImage);
			// No signature source is active until a page is selected.
			SourcePreviewComponent.Instance.SignatureContainer = null;
		}

		private void OnSelectedPageChanged(object sender, EventArgs e)
		{
			if (mySelectedTabPage != null)
			{
				((Control)mySelectedTabPage).Enabled = false;
			}

			mySelectedTabPage = myTabControl.SelectedPage;

			if (myTabControl.SelectedPage != null)
			{
				((Control)myTabControl.SelectedPage).Enabled = true;
				// The as casts yield null when SelectedControl lacks the interface, which clears
				// the preview source or the status provider for that page.
				SourcePreviewComponent.Instance.SignatureContainer = ((TabPageControlBase)myTabControl.SelectedPage).SelectedControl as ISignatureContainer;
				MainFormContainer.Instance.StatusBar.StatusProvider = ((TabPageControlBase)myTabControl.SelectedPage).SelectedControl as IStatusProvider;
				return;
			}

			SourcePreviewComponent.Instance.SignatureContainer = null;
			MainFormContainer.Instance.StatusBar.StatusProvider = null;
		}

		public TabPageControlBase ActiveTabPage
		{
			get
			{
				return (TabPageControlBase)myTabControl.SelectedPage;
			}
		}

		private void InitializeComponent()
		{
			Name = "TabPageManagerControl";
			Size = new Size(552, 424);
		}

		public TabPageCollection TabPages
		{
			get
			{
				return myTabPages;
			}
		}
	}
}
