/*
 * Base for a tab page that shows one of several profiler views. A list on the left offers the
 * objects of a tree the subclass supplies, and picking one shows the matching control filling the
 * rest of the page, with a marker strip on the right following it. A subclass calls
 * InitializeProfilerViewControls once its tree is ready; from then on, selection changes flow
 * through OnObjectSelectedChanged. The page also owns the signature helper for its snapshot: it is
 * built under a progress window at construction or on first need, rebuilt on each filter change,
 * and served through GetData. Static methods build the legend entries for each view kind.
 */
#region using

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.TabControl;
using JetBrains.MelbeTra.Shell.Progress;

using JetBrains.dotTrace.Controls;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.Controls.ObjectsListView;
using JetBrains.dotTrace.Utils;
using JetBrains.dotTrace.Components;
using JetBrains.dotTrace.Components.FilterManagement;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.SourcePreview;
using JetBrains.dotTrace.Resources;
using ControlUpdater = JetBrains.dotTrace.Utils.ControlUpdater;

#endregion

namespace JetBrains.dotTrace.Controls.PageManager
{
	public abstract class TabPageControlBase: System.Windows.Forms.Control, ITabPage, IDataProvider, IFilterListenerControl, ControlUpdater.IObjectWithEnablingState
	{
		#region Fonts and other constants

		private static readonly Font myFontBold = new Font(SystemInformation.MenuFont, FontStyle.Bold);
		private static readonly Font myFontRegular = new Font(SystemInformation.MenuFont, FontStyle.Regular);
		
		#endregion

		#region Fields

		private ObjectsListViewControl myObjectsListViewControl;
		private TreeMarkerControl myTreeMarkerControl;

		public TabPageCollection TabPageCollection;

		#endregion

		#region Signature helper

		/// <summary>
		/// The constructor, the lazy getter, GetData and OnFilterChanged all share this field; it
		/// comes either from the constructor argument or from CalculateAvailableSignatures.
		/// </summary>
		private AvaliableSignatures myAvaliableSignature;

		public AvaliableSignatures ValidAvaliableSignaturesOfPage
		{
			get
			{
				// When no helper exists yet, it is built synchronously behind a non-cancelable
				// progress window, so the field is filled before it is returned.
				if (myAvaliableSignature == null)
				{
					ProfilerProgressWindow window = new ProfilerProgressWindow(false);
					window.ExecuteTaskNonCancelable(new TaskWithProgress(CalculateAvailableSignatures), "Updating...");
				}
				return myAvaliableSignature;
			}
		}

		/// <summary>
		/// The helper for the root snapshot node is created only if none exists. Then the current
		/// global filter is applied and the cache is rebuilt from scratch, reporting through the
		/// given indicator; null is returned because the task delegate returns object.
		/// </summary>
		private object CalculateAvailableSignatures(IProgressIndicator progress)
		{
			if (myAvaliableSignature == null)
				myAvaliableSignature = new AvaliableSignatures(myRootSNAPSHOTMetaNode);
			myAvaliableSignature.Filter = FilterManager.Instance.SnapshotNodeFilter;
			myAvaliableSignature.ClearCache();
			myAvaliableSignature.UpdateCache(progress);
			return null;
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{ 
			// 
			// myObjectsListViewControl
			//
			this.myObjectsListViewControl = new ObjectsListViewControl();
			// 
			// myTreeMarkerControl
			// 
			this.myTreeMarkerControl = new TreeMarkerControl();
			// 
			// TabPageControlBase
			// 

			this.SuspendLayout();
			this.myObjectsListViewControl.BackColor = System.Drawing.SystemColors.Control;
			this.myObjectsListViewControl.Dock = System.Windows.Forms.DockStyle.Left;
			this.myObjectsListViewControl.Location = new System.Drawing.Point(0, 0);
			this.myObjectsListViewControl.Name = "myObjectsListViewControl";
			this.myObjectsListViewControl.TabIndex = 0;
			this.myTreeMarkerControl.Dock = System.Windows.Forms.DockStyle.Right;
			this.myTreeMarkerControl.ListeredControl = null;
			this.myTreeMarkerControl.Location = new System.Drawing.Point(592, 0);
			this.myTreeMarkerControl.Name = "myTreeMarkerControl";
			this.myTreeMarkerControl.Size = new System.Drawing.Size(16, 345);
			this.myTreeMarkerControl.TabIndex = 1;
			this.Controls.Add(this.myTreeMarkerControl);
			this.Controls.Add(this.myObjectsListViewControl);
			this.Size = new System.Drawing.Size(608, 456);
			this.ResumeLayout(false);
		}
		#endregion

		#region Disposer
		protected override void Dispose(bool disposing)
		{
			if(disposing )
			{
				// Child controls are disposed first. Then every object in the view tree, including
				// any never added to Controls, goes through CollectionHelper.Iterate with
				// ControlHelper.Dispose.
				foreach(Control c in Controls)
				{
					if(c != null)
						c.Dispose();
				}
				CollectionHelper.Iterate((ProfilerViewControlsCollection.GetObjectsCollection()), new CollectionHelper.SampleUnitDelegate(ControlHelper.Dispose));
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Description strings (for some reason cannot use resources)
		public readonly string ThreadDescription = "All executed functions are listed hierarchically in this Call Tree. " +
			"Each node is a function and its children are the functions it called";

		public readonly string BackTracesDescription = "The Back Traces view shows which functions called a particular function "+ 
			"and how much time each call path contributed. Each node is a function and its children are the functions that called it";
		public readonly string PlainViewDescription = "The Plain View displays all executed functions in a list";
		public readonly string HotSpotsDescription = "This view shows the Top 100 hot spots, i.e. functions having the highest own time. "+ 
			"Each node is a function and its children are the functions that called it";
		#endregion

		#region Abstract properties
		/// <summary>
		/// This is the tree of view objects listed at the left; its objects that are Controls
		/// become the page's views.
		/// </summary>
		protected abstract ObjectsTreeNode ProfilerViewControlsCollection
		{ get; }

		/// <summary>
		/// InitializeProfilerViewControls selects this object first.
		/// </summary>
		protected abstract object DefaultProfilerViewControl
		{ get; }
		#endregion

		#region Ctor

		public TabPageControlBase(SnapshotMetaNode root, AvaliableSignatures av, bool mayClosed)
		{
			// The child controls must exist before anything touches them, and the caption must
			// exist before Image or CaptionText is set.
			InitializeComponent();
			myCaption = new MyTabCaption(this, null, " ", true);
			MayClosed = mayClosed;

			// This registers the page for filter changes, which arrive through OnFilterChanged.
			FilterChangedEventHelper.SubscribeControl(this);

			myRootSNAPSHOTMetaNode = root;
			myAvaliableSignature = av;
			GotFocus += new EventHandler(OnPageGotFocus);

			// A helper passed in is reused as is; otherwise it is computed now, so that GetData
			// can return it without another wait.
			if (myAvaliableSignature == null)
			{
				ProfilerProgressWindow window = new ProfilerProgressWindow(false);
				window.ExecuteTaskNonCancelable(new TaskWithProgress(CalculateAvailableSignatures), "Preparing view...");
			}
		}

		#endregion

		#region OnPageGotFocus
		private void OnPageGotFocus(object sender, EventArgs e)
		{
			// Focus is forwarded to the shown view, so keyboard input reaches it rather than the
			// page itself.
			if (SelectedControl != null)
				SelectedControl.Focus();
		}
		#endregion

		#region InitializeProfilerViewControls
		/// <summary>
		/// Initialize profiles control - add necessary controls to page control, etc.
		/// </summary>
		protected void InitializeProfilerViewControls()
		{
			// The list gets the whole tree. Each Control among the tree's objects is added to the
			// page once, hidden and disabled and docked to fill, so that only the selected one
			// becomes visible.
			myObjectsListViewControl.Objects = ProfilerViewControlsCollection;
			foreach(object o in ProfilerViewControlsCollection.GetObjectsCollection())
			{
				if(o is Control)
				{
					Control control = (Control) o;
					control.Visible = false;
					if(!Controls.Contains(control))
					{
						Controls.Add(control);
						// A Fill-docked control at the front of the z-order takes only the space
						// left by the left list and the right marker.
						control.BringToFront();
						control.Dock = DockStyle.Fill;
					}
					control.Enabled = false;
				}
			}
			// Subscribing before the default is assigned means a change event raised by that
			// assignment already reaches OnObjectSelectedChanged.
			myObjectsListViewControl.ObjectSelectedChanged += new ObjectsListView.ObjectSelectedChangedEventHandler(OnObjectSelectedChanged);
			myObjectsListViewControl.SelectedObject = DefaultProfilerViewControl;
		}
		#endregion

		#region SelectedControl
		public Control SelectedControl
		{
			// This is null when the selected object is not a Control.
			get { return myObjectsListViewControl.SelectedObject as Control; }
		}
		#endregion

		#region OnObjectSelectedChanged
		private void OnObjectSelectedChanged(object sender, ObjectsListView.ObjectSelectedChangedEventArgs args)
		{
			// The as-casts pass null when the new object lacks the interface, which clears the
			// source preview and status bar instead of leaving the previous view's data there.
			SourcePreviewComponent.Instance.SignatureContainer = args.NewSelectedObject as ISignatureContainer;
			MainFormContainer.Instance.StatusBar.StatusProvider = args.NewSelectedObject as IStatusProvider;
			if (args.NewSelectedObject is Control)
			{
				((Control) args.NewSelectedObject).Visible = false;
				if (!Controls.Contains((Control) args.NewSelectedObject))
				{
					Controls.Add((Control) args.NewSelectedObject);
					((Control) args.NewSelectedObject).BringToFront();
					((Control) args.NewSelectedObject).Dock = DockStyle.Fill;
					((Control) args.NewSelectedObject).Focus();
				}
				// The marker strip follows whichever view is now shown.
				myTreeMarkerControl.ListeredControl = (Control) args.NewSelectedObject;
				((Control) args.NewSelectedObject).Enabled = true;
				((Control) args.NewSelectedObject).Visible = true;
			}
			// The old view is hidden and disabled only if it is a child of this page.
			if (args.PrevSelectedObject is Control)
				if (Controls.Contains((Control) args.PrevSelectedObject))
				{
					((Control) args.PrevSelectedObject).Visible = false;
					((Control) args.PrevSelectedObject).Enabled = false;
				}

			// Focus is set again here because a hidden control cannot take focus; by this point
			// the view is visible and enabled.
			if (args.NewSelectedObject is Control)
				((Control) args.NewSelectedObject).Focus();
		}

		#endregion

		#region Properties

		/// <summary>
		/// This is always true here; the close actions check MayClosed, which is fixed at
		/// construction.
		/// </summary>
		public virtual bool CanClose
		{
			get { return true; }
		}

		public ITabCaption TabCaption
		{
			get { return myCaption; }
		}

		public Control TabContent
		{
			get { return this; }
		}

		private Image myImage;

		public Image Image
		{
			get { return myImage; }
			set 
			{
				myImage = value;

				// The image is mirrored onto the tab caption so the tab header shows it, in the
				// same way CaptionText mirrors the text.
				myCaption.Image = value;
			}
		}

		public readonly bool MayClosed;

		private MyTabCaption myCaption;

		private string myCaptionText;

		private SnapshotMetaNode myRootSNAPSHOTMetaNode;

		public SnapshotMetaNode RootSNAPSHOTMetaNode
		{
			get { return myRootSNAPSHOTMetaNode; }
		}
		#endregion

		#region Captions
		public string CaptionText
		{
			get { return myCaptionText; }
			set 
			{ 
				myCaptionText = value;

				myCaption.Text = value;
			}
		}
		#endregion

		#region IDataProvider Members

		public object GetData(IDataConstant dataConstant)
		{
			// The helper is reported as available unconditionally, while asking for the helper
			// itself may start the lazy build.
			if(dataConstant == DataConstants.SIGNATURE_HELPER_AVAILABLE)
				return true;
			else if(dataConstant == DataConstants.SIGNATURE_HELPER)
				return ValidAvaliableSignaturesOfPage;
			return null;
		}
		#endregion
		
		#region OnFilterChanged implementation

		public void OnFilterChanged(ISnapshotNodeFilter newFilter, IProgressIndicator i)
		{
			// The filter is read from FilterManager inside CalculateAvailableSignatures, which
			// uses the caller's progress indicator.
			CalculateAvailableSignatures(i);
		}

		public double FilterChangingPresumablyTime
		{
			get {return 0;}
		}

		#endregion
		#region Legends
		public static LegendNode[] GetThreadLegends()
		{
			// There are nine fixed entries; text samples such as 132 ms and 0.11% only show the
			// format of the figures each entry describes.
			LegendNode[] legends = new LegendNode[9];
			legends[0] = new LegendNode(IconsResources.DownArrowImage, "All time was spent in functions called by this one");
			legends[1] = new LegendNode(IconsResources.ClockImage, "All time was spent within this function");
			legends[2] = new LegendNode(IconsResources.DownArrowAndClockImage, "Time was spent within this function AND the functions it called");
			legends[3] = new LegendNode("132 ms", Color.Blue, myFontRegular, "Total time spent in this function (including the functions it called)");
			legends[4] = new LegendNode("132* ms", Color.Blue, myFontRegular, "Function execution was partially outside the profiling session");
			legends[5] = new LegendNode("0.11%", Color.Blue, myFontBold,
				"Time spent in this function as a percentage of total execution time");
			legends[6] = GetBattertyLegend();
			legends[7] = GetUnmanagedFunctionLegend();
			// The string array passes filtering.htm along with the bracketed text in the
			// description.
			legends[8] = new LegendNode("CreateWorkerRequest", Color.LightGray, Color.White, myFontBold, "Function is filtered ([about filtering...])", new string[]{"filtering.htm"});
			return legends;
		}

		public static LegendNode[] GetPlainViewLegends()
		{
			LegendNode[] legends = new LegendNode[4];
			legends[0] = new LegendNode("Time, ms", Color.Black, myFontRegular,
				"Total time spent in this function (including time spent in functions it calls)");
			legends[1] = new LegendNode("Own Time, ms", Color.Black, myFontRegular,
				"Time spent in this function (excluding time spent in functions it called), in ms and as a percentage of total execution time");
			legends[2] = new LegendNode("Calls", Color.Black, myFontRegular, "Number of calls to this func");
			legends[3] = new LegendNode("Rec. Calls", Color.Black, myFontRegular, "Number of recursive calls to this function");
			return legends;
		}

		public static LegendNode[] GetBackTracesLegends()
		{
			LegendNode[] legends = new LegendNode[4];
			legends[0] = new LegendNode("0.11%", Color.Blue, myFontBold,
				"Percentage of time spent in the root function due to calls through this particular call path");
			// The battery and unmanaged entries come from shared helpers, so every view that uses
			// them gets the same entry.
			legends[1] = GetBattertyLegend();
			legends[2] = new LegendNode("132 ms", Color.Blue, myFontRegular, "Total time spent in all calls to the root function");
			legends[3] = GetUnmanagedFunctionLegend();
			return legends;
		}

		public static LegendNode[] GetHotSpotsLegends()
		{
			LegendNode[] legends = new LegendNode[5];
			legends[0] = new LegendNode(IconsResources.RootNodeImage, "A hot spot");
			legends[1] = new LegendNode("0.11%", Color.Blue, myFontBold, "Percentage of time spent due to calls through this particular call path");
			legends[2] = new LegendNode("132 ms", Color.Blue, myFontRegular, "Total time spent in all calls to this hot spot");
			legends[3] = GetBattertyLegend();
			legends[4] = GetUnmanagedFunctionLegend();
			return legends;
		}
		private static LegendNode GetBattertyLegend()
		{
			// The sample ratio icon is drawn for a ratio of one third.
			return new LegendNode(IconCreator.RatioIconCreator.GetImage((float)1/(float)3), "Visual representation of this node’s contribution to the parent node’s execution time");
		}
		private static LegendNode GetUnmanagedFunctionLegend()
		{
			return new LegendNode("ProcessRequest*", Color.Black, myFontBold, "Function is unmanaged");
		}
		#endregion

		#region IObjectWithEnablingState Members

		/// <summary>
		/// This explicit implementation forwards to Control.Enabled and EnabledChanged, so
		/// ControlUpdater sees the page's own enabled state.
		/// </summary>
		bool ControlUpdater.IObjectWithEnablingState.Enabled
		{
			get
			{
				return Enabled;
			}
		}

		event EventHandler ControlUpdater.IObjectWithEnablingState.EnabledChanged
		{
			add
			{
				EnabledChanged += value;
			}
			remove
			{
				EnabledChanged -= value;
			}
		}

		#endregion
	}
}
