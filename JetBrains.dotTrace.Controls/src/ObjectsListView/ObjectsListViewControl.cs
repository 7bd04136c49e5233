/*
 * Shows a tree of objects as indented link labels under a "Views" header, and shows the selected
 * node's description and legend entries in a scrolling panel under a "Legend" header. Assigning
 * Objects removes the controls of the tree shown before, lays out the new links depth-first and
 * moves the legend header below them. Clicking a link sets SelectedObject on a later message-loop
 * turn; the setter deselects the old node, removes its legend controls, raises
 * ObjectSelectedChanged and lays out the new node's legend. Wheel, drag and the two held arrow
 * buttons share one scroll offset, LegendY, and all of them go through Scroll, which clamps the
 * offset, moves the items and updates the arrows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace JetBrains.dotTrace.Controls.ObjectsListView
{
    using JetBrains.dotTrace.Resources;
    using JetBrains.dotTrace.Utils;
    using JetBrains.MelbeTra.Shell;
    using JetBrains.UI.Components.ImageListButton;

    public class ObjectsListViewControl : UserControl
    {
        #region Controls
        private System.Windows.Forms.Label myViews;
        private System.Windows.Forms.Label myLegend;
        private ImageListButton myLegendUp;
        private ImageListButton myLegendDown;
        private System.Windows.Forms.Panel myLegendPanel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion
        #region Constructors
        public ObjectsListViewControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //MouseTimer
            this.MouseTimer = new System.Windows.Forms.Timer();
            // While an arrow button is held, each tick scrolls MouseScroll pixels, so the legend
            // moves 9 pixels every 100 ms.
            this.MouseTimer.Interval = 100;
            this.MouseTimer.Tick += new System.EventHandler(this.MouseTimer_Tick);

            //LegendUp button
            myLegendUp = new ImageListButton();
            // Images 0, 1 and 2 of the list are used for the hot, normal and pressed states; the
            // location set below is only a starting point, because UpdateLegendLabels moves the
            // button when a node is selected.
            myLegendUp.ImageList = IconsResources.UpImage;
            myLegendUp.HotImageIndex = 0;
            myLegendUp.NormalImageIndex = 1;
            myLegendUp.PressedImageIndex = 2;
            myLegendUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            myLegendUp.Location = new Point(136, 64);
            myLegendUp.Name = "myLegendUp";
            // The button is exactly as large as one image of its list.
            myLegendUp.Size = myLegendUp.ImageList.ImageSize;
            myLegendUp.TabIndex = 2;
            myLegendUp.MouseDown += new MouseEventHandler(this.myLegendUp_MouseDown);
            myLegendUp.MouseMove += new MouseEventHandler(this.myLegendUp_MouseMove);
            myLegendUp.MouseUp += new MouseEventHandler(this.myLegendUp_MouseUp);

            //LegendDown button
            myLegendDown = new ImageListButton();
            myLegendDown.ImageList = IconsResources.DownImage;
            myLegendDown.HotImageIndex = 0;
            myLegendDown.NormalImageIndex = 1;
            myLegendDown.PressedImageIndex = 2;
            myLegendDown.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            myLegendDown.Location = new Point(136, 288);
            myLegendDown.Name = "myLegendDown";
            myLegendDown.Size = myLegendDown.ImageList.ImageSize;
            myLegendDown.TabIndex = 3;
            myLegendDown.MouseDown += new MouseEventHandler(this.myLegendDown_MouseDown);
            myLegendDown.MouseMove += new MouseEventHandler(this.myLegendDown_MouseMove);
            myLegendDown.MouseUp += new MouseEventHandler(this.myLegendDown_MouseUp);

            this.Controls.Add(myLegendUp);
            this.Controls.Add(myLegendDown);

        }
        #endregion
        #region Control
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Private members
        /// <summary>
        /// Current scroll offset of the legend items in pixels, kept between 0 and MaxLegendY by
        /// Scroll and reset to 0 on every new selection.
        /// </summary>
        private int LegendY = 0;
        /// <summary>
        /// Total height of the laid-out legend content as returned by UpdateLegendItems, or 0 when
        /// the selected node has no legend.
        /// </summary>
        private int LegendCY = 0;
        /// <summary>
        /// True from a left press on the legend panel or one of its items until the left button is
        /// released; only then does a mouse move scroll.
        /// </summary>
        private bool MouseDrag = false;
        /// <summary>
        /// True while an arrow button is held with the left button; MouseTimer_Tick only scrolls
        /// while it is set.
        /// </summary>
        private bool MousePressed = false;
        /// <summary>
        /// Pixels per arrow step and per wheel notch (a Delta of 120).
        /// </summary>
        private const int ScrollDY = 9;
        #region Update ,LinkLabels
        /// <summary>
        /// Places each child's link at x and its descendants at x + mySX, recursing depth-first so
        /// a node's subtree follows it directly, and returns the next free y. Each link advances y
        /// by its height plus 1, and each non-leaf level adds myNormalDY - 1 at its end. Example:
        /// two leaf children 14 pixels high starting at y 28 go to 28 and 43, and the call returns
        /// 58 + 4 = 62; a leaf returns y unchanged.
        /// </summary>
        private int UpdateLinkLabels(ObjectsTreeNode root, int x, int y)
        {
            if (root.Nodes == null || root.Nodes.Length == 0) return y;

            LinkLabel c;
            foreach (ObjectsTreeNode node in root.Nodes)
            {
                c = node.LinkCtrl;
                c.Width = c.PreferredWidth;
                c.Height = c.PreferredHeight;
                c.LinkClicked += new LinkLabelLinkClickedEventHandler(OnLinkClicked);
                c.Location = new Point(x, y);
                Controls.Add(c);
                y += c.Height + 1;

                // The children are indented one more step of 13 pixels and continue directly below
                // their parent.
                y = UpdateLinkLabels(node, x + mySX, y);
            }
            ControlHelper.SetFalseTabStopToAllLabels(this);
            return y + myNormalDY - 1;
        }
        #endregion
        #region Update legend
        /// <summary>
        /// Lays out the legend area for node in a column of width cx starting at y: the up arrow at
        /// the top right, the panel 5 pixels below it, the down arrow 5 pixels above the bottom of
        /// this control, and the panel filling the space between. The arrows are made visible first
        /// and UpdateLegendControls then hides whichever cannot scroll.
        /// </summary>
        private void UpdateLegendLabels(ObjectsTreeNode node, int x, int y, int cx)
        {
            // && binds tighter than ||, so the legend is present when there is a description text
            // or a non-empty Legends array.
            LegendPresented = (node.DescriptionCtrl.Text.Length > 0 || node.Legends != null && node.Legends.Length > 0);

            // A new selection always starts with its legend scrolled to the top.
            LegendY = 0;
            if (LegendPresented)
            {
                myLegendUp.Location = new Point(x + cx - myLegendUp.Width, y);
                myLegendPanel.Location = new Point(x, myLegendUp.Location.Y + myLegendUp.Height + 5);
                myLegendDown.Location = new Point(x + cx - myLegendDown.Width, Size.Height - myLegendDown.Height - 5);
                myLegendPanel.Width = cx;
                myLegendPanel.Height = myLegendDown.Location.Y - myLegendPanel.Location.Y - 5;

                myLegendUp.Visible = true;

                myLegendPanel.Visible = true;

                myLegendDown.Visible = true;

                LegendCY = UpdateLegendItems(node);
            }
            else
                LegendCY = 0;

            UpdateLegendControls();
        }
        /// <summary>
        /// Stacks the node's description and then, for each legend entry, an optional separator,
        /// the body label and its description link, and returns the content height. Gaps are 5
        /// pixels after the description, a separator and an entry's description, and 1 pixel
        /// between body and its description. The final 5-pixel gap is taken off, so a lone 28-pixel
        /// description gives 28.
        /// </summary>
        private int UpdateLegendItems(ObjectsTreeNode node)
        {
            int y = 0;

            Label descriptionCtrl;

            //Label description
            if (node.DescriptionCtrl.Text.Length > 0)
            {
                descriptionCtrl = node.DescriptionCtrl;

                descriptionCtrl.Width = myLegendPanel.ClientSize.Width;
                // MeasureString with the panel width wraps the text to that width; adding 0.5
                // before the cast rounds, so 27.6 becomes 28.
                descriptionCtrl.Height = (int)(descriptionCtrl.CreateGraphics().MeasureString(descriptionCtrl.Text, descriptionCtrl.Font, descriptionCtrl.Width).Height + 0.5);
                descriptionCtrl.Location = new Point(0, y);

                // Handlers go on each child too, so a drag or press that starts over an item
                // scrolls the same way as one on the empty panel.
                descriptionCtrl.MouseDown += new MouseEventHandler(this.myLegendPanel_MouseDown);
                descriptionCtrl.MouseMove += new MouseEventHandler(this.myLegendPanel_MouseMove);
                descriptionCtrl.MouseUp += new MouseEventHandler(this.myLegendPanel_MouseUp);

                myLegendPanel.Controls.Add(descriptionCtrl);

                y += descriptionCtrl.Height + 5;
            }

            Panel separatorCtrl;
            Label bodyCtrl;
            LinkLabel bodyDescriptionCtrl;

            bool first = true;
            if (node.Legends != null)
            foreach (LegendNode legendNode in node.Legends)
            {
                //Separator
                if (node.DescriptionCtrl.Text.Length > 0 || !first)
                {
                    separatorCtrl = legendNode.SeparatorCtrl;

                    separatorCtrl.Width = myLegendPanel.ClientSize.Width;
                    // The separator between the description and the first entry is 2 pixels high;
                    // those between entries are 1 pixel.
                    separatorCtrl.Height = (first ? 2 : 1);

                    separatorCtrl.MouseDown += new MouseEventHandler(this.myLegendPanel_MouseDown);
                    separatorCtrl.MouseMove += new MouseEventHandler(this.myLegendPanel_MouseMove);
                    separatorCtrl.MouseUp += new MouseEventHandler(this.myLegendPanel_MouseUp);

                    separatorCtrl.Location = new Point(0, y);

                    myLegendPanel.Controls.Add(separatorCtrl);
                    y += separatorCtrl.Height + 5;
                }

                //Body label
                bodyCtrl = legendNode.BodyCtrl;

                int w = ((bodyCtrl.Image != null) ? bodyCtrl.Image.Width + 4 : 0);
                // The body is at least as wide as its image plus 4 pixels, or its preferred width
                // if that is larger.
                bodyCtrl.Width = w > bodyCtrl.PreferredWidth ? w : bodyCtrl.PreferredWidth;
                int h = ((bodyCtrl.Image != null) ? bodyCtrl.Image.Height : 0);
                int th = (int)(bodyCtrl.CreateGraphics().MeasureString(bodyCtrl.Text, bodyCtrl.Font, bodyCtrl.Width).Height + 0.5);
                // The body is as high as the taller of its image and its wrapped text.
                bodyCtrl.Height = (h > th ? h : th);

                bodyCtrl.MouseDown += new MouseEventHandler(this.myLegendPanel_MouseDown);
                bodyCtrl.MouseMove += new MouseEventHandler(this.myLegendPanel_MouseMove);
                bodyCtrl.MouseUp += new MouseEventHandler(this.myLegendPanel_MouseUp);

                bodyCtrl.Location = new Point(0, y);

                myLegendPanel.Controls.Add(bodyCtrl);

                y += bodyCtrl.Height + 1;

                //Description label
                bodyDescriptionCtrl = legendNode.DescriptionCtrl;
                bodyDescriptionCtrl.Width = myLegendPanel.ClientSize.Width;
                bodyDescriptionCtrl.Height = (int)(bodyDescriptionCtrl.CreateGraphics().MeasureString(bodyDescriptionCtrl.Text, bodyDescriptionCtrl.Font, bodyDescriptionCtrl.Width).Height + 0.5);
                // Removing before adding keeps a single help handler on the link even when the
                // same node's legend is laid out again.
                bodyDescriptionCtrl.LinkClicked -= new LinkLabelLinkClickedEventHandler(OnDescriptionLinkClicked);
                bodyDescriptionCtrl.LinkClicked += new LinkLabelLinkClickedEventHandler(OnDescriptionLinkClicked);

                bodyDescriptionCtrl.MouseDown += new MouseEventHandler(this.myLegendPanel_MouseDown);
                bodyDescriptionCtrl.MouseMove += new MouseEventHandler(this.myLegendPanel_MouseMove);
                bodyDescriptionCtrl.MouseUp += new MouseEventHandler(this.myLegendPanel_MouseUp);

                bodyDescriptionCtrl.Location = new Point(0, y);
                myLegendPanel.Controls.Add(bodyDescriptionCtrl);

                y += bodyDescriptionCtrl.Height + 5;

                first = false;
            }
            // Drops the trailing 5-pixel gap left by the last item.
            return y - 5;
        }
        #endregion
        #region Update Legend Positions
        /// <summary>
        /// Moves the items already laid out by UpdateLegendItems up by LegendY without resizing
        /// them; its gaps and separator rule must match that method's, or items would shift when
        /// scrolled. Example: with LegendY 18 and a description, the description sits at y -18.
        /// </summary>
        private void ScrollLegendItems(ObjectsTreeNode node)
        {
            int y = -LegendY;
            Label descriptionCtrl;

            if (node.DescriptionCtrl.Text.Length > 0)
            {
                descriptionCtrl = node.DescriptionCtrl;
                descriptionCtrl.Location = new Point(0, y);


                y += descriptionCtrl.Height + 5;
            }

            Panel separatorCtrl;
            Label bodyCtrl;
            LinkLabel bodyDescriptionCtrl;

            bool first = true;
            if (node.Legends != null)
            foreach (LegendNode legendNode in node.Legends)
            {
                if (node.DescriptionCtrl.Text.Length > 0 || !first)
                {
                    separatorCtrl = legendNode.SeparatorCtrl;

                    separatorCtrl.Location = new Point(0, y);

                    y += separatorCtrl.Height + 5;
                }

                bodyCtrl = legendNode.BodyCtrl;

                bodyCtrl.Location = new Point(0, y);

                y += bodyCtrl.Height + 1;

                bodyDescriptionCtrl = legendNode.DescriptionCtrl;
                bodyDescriptionCtrl.Location = new Point(0, y);

                y += bodyDescriptionCtrl.Height + 5;

                first = false;
            }
        }
        #endregion
        #region Update Buttons
        /// <summary>
        /// Furthest the content can scroll: content height minus the panel's client height, or 0
        /// when it fits. Example: 300 pixels of content in a 192-pixel panel gives 108.
        /// </summary>
        private int MaxLegendY
        {
            get
            {
                if (LegendCY < myLegendPanel.ClientSize.Height)
                    return 0;
                else
                    return (LegendCY - myLegendPanel.ClientSize.Height); 
            }
        }
        /// <summary>
        /// The panel shows only when there is a legend and it has some height; the up arrow needs
        /// LegendY above 0 and the down arrow needs content left below. The hand cursor marks a
        /// panel whose content can be dragged.
        /// </summary>
        private void UpdateLegendControls()
        {
            bool display = LegendPresented && myLegendPanel.ClientSize.Height > 0;

            myLegendUp.Visible = display && LegendY > 0;
            myLegendPanel.Visible = display;
            myLegendDown.Visible = display && LegendY < MaxLegendY;

            if (MaxLegendY > 0 && myLegendPanel.Cursor != IconsResources.HandCursor)
                myLegendPanel.Cursor = IconsResources.HandCursor;
            if (MaxLegendY == 0 && myLegendPanel.Cursor != Cursors.Default)
                myLegendPanel.Cursor = Cursors.Default;
        }
        #endregion
        #region Scroll
        /// <summary>
        /// Shifts the offset by delta, clamped to 0..MaxLegendY, then repositions items and arrows.
        /// Example: LegendY 5 and delta -9 give 0, which hides the up arrow.
        /// </summary>
        private void Scroll(ObjectsTreeNode node, int delta)
        {
            // Nothing is selected yet, so there is no legend to scroll.
            if (node == null) return;

            LegendY = Math.Min(Math.Max(LegendY + delta, 0), MaxLegendY);

            ScrollLegendItems(node);

            UpdateLegendControls();
        }
        #endregion
        #region myLegendPanel event handlers
        private void myLegendPanel_Resize(object sender, EventArgs e)
        {
            UpdateLegendControls();
        }
        private void myLegendPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            // A notch away from the user has Delta 120 and scrolls 9 pixels toward the top; Delta
            // -240 scrolls 18 pixels down.
            Scroll(SelectedObjectsTreeNode, -ScrollDY * e.Delta / 120);
        }
        private void myLegendPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Screen coordinates keep the drag consistent whichever child label the press came
                // from, since each child has its own origin.
                Point mp = ((Control)sender).PointToScreen(new Point(e.X, e.Y));
                // Capturing on the panel keeps move and release events coming while the pointer
                // leaves the panel.
                myLegendPanel.Capture = true;
                MouseLastY = mp.Y;
                MouseDrag = true;
            }
        }
        private void myLegendPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (MouseDrag)
            {
                Point mp = ((Control)sender).PointToScreen(new Point(e.X, e.Y));
                // Moving the pointer up gives a positive delta, so the content follows the
                // pointer.
                Scroll(SelectedObjectsTreeNode, MouseLastY - mp.Y);
                MouseLastY = mp.Y;
                // Repaints at once so the arrows and items keep up with the drag instead of
                // waiting for the next paint.
                myLegendUp.Update();
                myLegendPanel.Update();
                myLegendDown.Update();
            }
        }
        private void myLegendPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && MouseDrag)
            {
                MouseDrag = false;
                myLegendPanel.Capture = false;
            }
        }
        #endregion
        #region MouseTimer ,myLegendUp ,myLegendDown event handlers
        private void MouseTimer_Tick(object sender, EventArgs e)
        {
            // Repeats the step chosen by the arrow that was pressed.
            if (MousePressed)
                Scroll(SelectedObjectsTreeNode, MouseScroll);
        }
        private void myLegendUp_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The first step happens on the press itself; the timer then repeats it every 100
                // ms until release.
                Scroll(SelectedObjectsTreeNode, -ScrollDY);
                // Capture keeps move and release events on the button when the pointer leaves it.
                myLegendUp.Capture = true;
                MouseScroll = -ScrollDY;
                MousePressed = true;
                MouseTimer.Start();
            }
        }
        private void myLegendDown_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Scroll(SelectedObjectsTreeNode, ScrollDY);
                myLegendDown.Capture = true;
                MouseScroll = ScrollDY;
                MousePressed = true;
                MouseTimer.Start();
            }
        }
        private void myLegendUp_MouseMove(object sender, MouseEventArgs e)
        {
            if (MousePressed)
            {
                Point p = ((Control)sender).PointToScreen(new Point(e.X, e.Y));
                // Repeating pauses while the captured pointer is outside the button and resumes
                // when it comes back.
                if (!myLegendUp.RectangleToScreen(myLegendUp.ClientRectangle).Contains(p))
                {
                    if (MouseTimer.Enabled)
                        MouseTimer.Stop();
                }
                else
                {
                    if (!MouseTimer.Enabled)
                        MouseTimer.Start();
                }
            }
        }
        private void myLegendDown_MouseMove(object sender, MouseEventArgs e)
        {
            if (MousePressed)
            {
                Point p = ((Control)sender).PointToScreen(new Point(e.X, e.Y));
                // Repeating pauses while the captured pointer is outside the button and resumes
                // when it comes back.
                if (!myLegendDown.RectangleToScreen(myLegendDown.ClientRectangle).Contains(p))
                {
                    if (MouseTimer.Enabled)
                        MouseTimer.Stop();
                }
                else
                {
                    if (!MouseTimer.Enabled)
                        MouseTimer.Start();
                }
            }
        }
        private void myLegendUp_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && MousePressed)
            {
                // Stops repeating and releases the button's capture on left release.
                MouseTimer.Stop();
                MousePressed = false;
                myLegendUp.Capture = false;
            }
        }
        private void myLegendDown_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && MousePressed)
            {
                // Stops repeating and releases the button's capture on left release.
                MouseTimer.Stop();
                MousePressed = false;
                myLegendDown.Capture = false;
            }
        }
        #endregion
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.myViews = new System.Windows.Forms.Label();
            this.myLegend = new System.Windows.Forms.Label();
            this.myLegendPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // myViews
            // 
            this.myViews.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.myViews.BackColor = System.Drawing.Color.FromArgb(213, 210, 200);
            this.myViews.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
            this.myViews.ForeColor = System.Drawing.Color.FromArgb(115, 109, 99);
            this.myViews.Location = new System.Drawing.Point(0, 0);
            this.myViews.Name = "myViews";
            this.myViews.Size = new System.Drawing.Size(156, 23);
            this.myViews.TabIndex = 0;
            this.myViews.Text = "    Views";
            this.myViews.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // myLegend
            // 
            this.myLegend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.myLegend.BackColor = System.Drawing.Color.FromArgb(213, 210, 200);
            this.myLegend.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
            this.myLegend.ForeColor = System.Drawing.Color.FromArgb(115, 109, 99);
            this.myLegend.Location = new System.Drawing.Point(0, 32);
            this.myLegend.Name = "myLegend";
            this.myLegend.Size = new System.Drawing.Size(156, 23);
            this.myLegend.TabIndex = 1;
            this.myLegend.Text = "    Legend";
            this.myLegend.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // myLegendPanel
            // 
            this.myLegendPanel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.myLegendPanel.BackColor = System.Drawing.Color.Transparent;
            this.myLegendPanel.Location = new System.Drawing.Point(0, 88);
            this.myLegendPanel.Name = "myLegendPanel";
            this.myLegendPanel.Size = new System.Drawing.Size(152, 192);
            this.myLegendPanel.TabIndex = 4;
            this.myLegendPanel.Resize += new System.EventHandler(this.myLegendPanel_Resize);
            this.myLegendPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.myLegendPanel_MouseUp);
            this.myLegendPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.myLegendPanel_MouseMove);
            this.myLegendPanel.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.myLegendPanel_MouseWheel);
            this.myLegendPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myLegendPanel_MouseDown);
            // 
            // ObjectsListViewControl
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.myLegendPanel);
            this.Controls.Add(this.myLegend);
            this.Controls.Add(this.myViews);
            this.Name = "ObjectsListViewControl";
            this.Size = new System.Drawing.Size(160, 312);
            this.ResumeLayout(false);
        }
        #endregion
        #region Constants
        /// <summary>
        /// Indent in pixels per tree level, and the gap added after each block of links or between
        /// a header and its content.
        /// </summary>
        private const int mySX = 13;
        private const int myNormalDY = 5;
        private const int myMinDY = 1;
        #endregion
        /// <summary>
        /// Removes every link, description and legend control of the tree shown before, then lays
        /// out the links of Objects below the Views header and moves the Legend header below the
        /// last link. Objects must not be null here, because UpdateLinkLabels reads its Nodes.
        /// </summary>
        private void OnObjectsCollectionChanged(object sender, EventArgs e)
        {
            //Remove all links and description
            if (myShownObjects != null)
            foreach (ObjectsTreeNode node in myShownObjects.GetNodesCollection())
            {
                if (node.Legends != null)
                    foreach (LegendNode legendNode in node.Legends)
                    {
                        myLegendPanel.Controls.Remove(legendNode.SeparatorCtrl);
                        myLegendPanel.Controls.Remove(legendNode.BodyCtrl);
                        myLegendPanel.Controls.Remove(legendNode.DescriptionCtrl);
                    }
                myLegendPanel.Controls.Remove(node.DescriptionCtrl);
                Controls.Remove(node.LinkCtrl);
            }
            // Remembered so the next change can remove exactly the controls added now.
            myShownObjects = Objects;

            //Update links
            int y = UpdateLinkLabels(Objects, myViews.Location.X + mySX, myViews.Location.Y + myViews.Height + myNormalDY);
            myLegend.Location = new Point(myLegend.Location.X, y);
        }

        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkLabel c = (LinkLabel)sender;
            if (c.Tag != null && SelectedObject != c.Tag)
            {
                // The clicked link gives up the focus before the selection takes its link area away (Mono's LinkLabel,
                // losing the focus afterwards, would look for the link it had).
                if (mySelectedObject is Control)
                    ((Control) mySelectedObject).Focus();
                // The selection runs after the click handling has returned; it is skipped when the
                // link's object is already selected or the link has no Tag.
                BeginInvoke(new MethodInvoker(delegate { SelectedObject = c.Tag; }));
            }
        }
        private int MouseLastY = 0;
        private int MouseScroll = 0;
        private void OnDescriptionLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the dotTrace.chm help file in the install folder at the topic stored in the
            // clicked link's data.
            Help.ShowHelp(Control.FromHandle(UIApplicationShell.Instance.MainWindow.Handle), Path.Combine(UIApplicationShell.Instance.InstallPath, "dotTrace.chm"), HelpNavigator.Topic, e.Link.LinkData);
        }
        private System.Windows.Forms.Timer MouseTimer;
        #region Fields and properties
        private ObjectsTreeNode mySelectedObjectsTreeNode = null;
        public ObjectsTreeNode SelectedObjectsTreeNode
        { get { return mySelectedObjectsTreeNode; } }
        private object mySelectedObject = null;
        private bool LegendPresented;
        /// <summary>
        /// Every assignment, even of the same tree, rebuilds the link list.
        /// </summary>
        public ObjectsTreeNode Objects
        {
            get { return myObjects; }
            set
            {
                myObjects = value;
                OnObjectsCollectionChanged(this, EventArgs.Empty);
            }
        }
        #endregion
        #region Public properties
        public event ObjectSelectedChangedEventHandler ObjectSelectedChanged;

        /// <summary>
        /// Nodes are matched with reference equality on their Object. When no node holds value, the
        /// old node is still deselected and its legend removed, while SelectedObject and
        /// SelectedObjectsTreeNode keep their previous values.
        /// </summary>
        public object SelectedObject
        {
            set
            {
                foreach (ObjectsTreeNode node in myObjects.GetNodesCollection())
                    if (node.Object == mySelectedObject)
                    {
                        if (node.Legends != null)
                            foreach (LegendNode legendNode in node.Legends)
                            {
                                myLegendPanel.Controls.Remove(legendNode.SeparatorCtrl);
                                myLegendPanel.Controls.Remove(legendNode.BodyCtrl);
                                myLegendPanel.Controls.Remove(legendNode.DescriptionCtrl);
                            }
                        myLegendPanel.Controls.Remove(node.DescriptionCtrl);
                        node.Selected = false;
                        break;
                    }
                foreach (ObjectsTreeNode node in myObjects.GetNodesCollection())
                {
                    if (node.Object == value)
                    {
                        node.Selected = true;

                        //Event
                        ObjectSelectedChangedEventArgs ObjectSelectedChangedEvent = new ObjectSelectedChangedEventArgs(mySelectedObject, node.Object);

                        if (ObjectSelectedChanged != null)
                            ObjectSelectedChanged(this, ObjectSelectedChangedEvent);

                        mySelectedObjectsTreeNode = node;
                        mySelectedObject = node.Object;

                        // The legend column starts one indent right of the Legend header, 5 pixels
                        // below it, and is 142 pixels wide.
                        UpdateLegendLabels(node, myLegend.Location.X + mySX, myLegend.Location.Y + myLegend.Height + myNormalDY, 142);

                        break;
                    }
                }
                // Repaints this control without forcing its children to repaint.
                Invalidate(false);
            }
            get { return mySelectedObject; }
        }
        
        #endregion
        #region Private fields
        private ObjectsTreeNode myObjects;
        /// <summary>
        /// Tree whose controls are currently added; OnObjectsCollectionChanged uses it to remove
        /// them before showing a new tree.
        /// </summary>
        private ObjectsTreeNode myShownObjects;
        #endregion
    }
}
