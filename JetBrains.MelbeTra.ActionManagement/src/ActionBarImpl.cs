/*
 * Shows an action group as a flow-laid tool strip and keeps the strip in step with the group. The
 * constructor subscribes to the group's ContentsChanged event and to system preference changes. It
 * then builds one item per action through the manager's factories, and later group changes remove
 * and insert items in place. Update pushes a data context into every tracked item, then lets the
 * manager hide redundant separators. Items built from actions live in both myItems and the strip's
 * Items, while controls added through the Insert methods go only into Items; Dispose undoes both
 * subscriptions and unregisters the bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.CommonControls.Src.Controls.StripEx;
using JetBrains.MelbeTra.Resources.Shell;
using Microsoft.Win32;

namespace JetBrains.MelbeTra.ActionManagement
{
    internal class ActionBarImpl : ToolStripEx, IActionBar
    {
        #region Member variables

        private readonly ActionBarManagerImpl myManager;
        private IActionGroup myActionGroup;
        /// <summary>
        /// Items created from the group's actions, in the same order as their ToolStripItems;
        /// InsertItem uses one index for both lists. Custom controls from the Insert methods are
        /// not kept here, so Update never refreshes them.
        /// </summary>
        private readonly List<IActionBarItem> myItems = new List<IActionBarItem>();
        private Control myOwner;

        #endregion

        #region ctors

        public ActionBarImpl(ActionBarManagerImpl manager, IActionGroup actionGroup)
        {
            myManager = manager;
            myActionGroup = actionGroup;
            // The handler is removed again in Dispose; without that the group would keep calling
            // into a disposed bar.
            myActionGroup.ContentsChanged += OnActionGroupChanged;

            InitializeCustomComponent();
            // SystemEvents.UserPreferenceChanged is a static event, so this subscription keeps the
            // bar reachable until Dispose removes it.
            SystemEvents.UserPreferenceChanged += OnUserPreferencesChanged;
        }

        public ActionBarImpl(ActionBarManagerImpl manager, IActionGroup actionGroup, Control owner) : this(manager, actionGroup)
        {
            // Assigned only after the chained constructor has already built the items, so Owner is
            // still null while the factories run.
            myOwner = owner;
        }

        #endregion

        #region UI elements

        private void InitializeCustomComponent()
        {
            // Layout is suspended while the renderer, style and initial items are set, so the
            // strip lays out once at ResumeLayout.
            SuspendLayout();

            UpdateRenderer();

            ClickThrough = true;
            Padding = new Padding(1, 2, 1, 2);
            CanOverflow = false;
            GripStyle = ToolStripGripStyle.Hidden;
            LayoutStyle = ToolStripLayoutStyle.Flow;
            Build();

            ResumeLayout(true);
        }

        private void UpdateRenderer()
        {
            // A new renderer and color table are constructed on every call, so colours are read
            // again after a system preference change.
            var actionBarRenderer = new ToolStripProfessionalRenderer(new VsSpecialColorTable())
            {
                RoundedEdges = false
            };
            this.Renderer = actionBarRenderer;
            // Invalidate(true) also repaints child controls, so hosted controls pick up the new
            // colours.
            Invalidate(true);
        }

        private void OnUserPreferencesChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            UpdateRenderer();
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            // The base disposal runs first; the myActionGroup null check then makes a second
            // Dispose call skip the unsubscribing and the manager call.
            base.Dispose(disposing);

            if (disposing && myActionGroup != null)
            {
                SystemEvents.UserPreferenceChanged -= OnUserPreferencesChanged;
                myActionGroup.ContentsChanged -= OnActionGroupChanged;
                myActionGroup = null;

                // Removes the bar from the manager's list, so manager-wide updates stop reaching
                // it.
                myManager.DestroyActionBar(this);
            }
        }

        private void AddItem(IActionBarItem item)
        {
            // CreateItem returns null when no factory produced an item; such an action is dropped,
            // so it just gets no button.
            if (item == null) return;

            myItems.Add(item);

            var toolStripItem = item as ToolStripItem;
            Items.Add(toolStripItem);
        }

        private void RemoveItem(IActionBarItem item)
        {
            if (item == null) return;

            myItems.Remove(item);

            var toolStripItem = item as ToolStripItem;
            Items.Remove(toolStripItem);
        }

        private void InsertItem(int index, IActionBarItem item)
        {
            if (item == null) return;

            myItems.Insert(index, item);

            var toolStripItem = item as ToolStripItem;
            Items.Insert(index, toolStripItem);
        }

        private void Build()
        {
            foreach (var action in myActionGroup.Actions)
            {
                AddItem(CreateItem(action));
            }
        }

        /// <summary>
        /// Removals run before insertions, so the indices that GetActionIndex reports for added
        /// actions are applied to lists that no longer hold the removed items. Example: group [A,
        /// B, C] becomes [A, C, D]; B's item is removed, then D is inserted at index 2, after A and
        /// C.
        /// </summary>
        private void OnActionGroupChanged(IActionGroup group, IActionBase[] oldContents, IActionBase[] addedActions, IActionBase[] removedActions)
        {
            // Removing
            var removedItems = new List<IActionBarItem>(removedActions.Length);
            foreach (var action in removedActions)
            {
                // Find returns null when no item was made for that action, and RemoveItem ignores
                // the null.
                removedItems.Add(myItems.Find(obj => obj.Action == action));
            }

            foreach (var item in removedItems)
            {
                RemoveItem(item);   
            }

            // Inserting
            foreach (var action in addedActions)
            {
                InsertItem(group.GetActionIndex(action), CreateItem(action));
            }
        
        }
        #endregion

        #region IActionBar Members


        public IActionGroup ActionGroup
        {
            get { return myActionGroup; }
        }

        #endregion

        #region IActionItemParent Members

        public Control Owner
        {
            get { return myOwner; }
        }

        public Control Control
        {
            get { return this; }
        }

        public bool PreferMenuItems
        {
            get { return false; }
        }

        public void Update(IDataContext context)
        {
            foreach (var item in myItems)
            {
                item.Update(context);
            }

            // Separators are pruned only after every item has applied its own visibility, because
            // HideExcessSeparators reads each item's Available state.
            myManager.HideExcessSeparators(Items);
        }

        #endregion

        #region IActionBar Members

        public int GetActionIndex(string actionID)
        {
            return myActionGroup.GetActionIndex(actionID);
        }

        #endregion

        #region IActionBar Members


        public ICustomStripComboBox InsertComboBox(int index)
        {
            var comboBox = new CustomStripComboBox();
            // An index at or past the end appends instead of inserting. For example, index 10 on a
            // strip of 4 items adds the combo box as the fifth item.
            if (index >= Items.Count)
            {
                Items.Add(comboBox);
            }
            else
            {
                Items.Insert(index, comboBox);
            }
            return comboBox;
        }

        public ICustomStripLabel InsertLabel(int index, string title, Image image)
        {
            var customLabel = new CustomStripLabel(title, image) { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
            if (index >= Items.Count)
            {
                Items.Add(customLabel);
            }
            else
            {
                Items.Insert(index, customLabel);
            }
            return customLabel;
        }

        public ICustomStripSeparator InsertSplitter(int index)
        {
            var splitter = new CustomStripSeparator();
            if (index >= Items.Count)
            {
                Items.Add(splitter);
            }
            else
            {
                Items.Insert(index, splitter);
            }
            return splitter;
        }

        public ICustomStripProgressBar InsertProgressBar(int index)
        {
            var progressBar = new CustomStripProgressBar();
            if (index >= Items.Count)
            {
                Items.Add(progressBar);
            }
            else
            {
                Items.Insert(index, progressBar);
            }
            return progressBar;
        }

        /// <summary>
        /// The cast relies on the custom item being a ToolStripItem, as every object returned by
        /// the Insert methods is.
        /// </summary>
        public void RemoveCustomControl(ICustomStripItem customStripItem)
        {
            Items.Remove((ToolStripItem) customStripItem); 
        }

        #endregion

        #region Implementation

        private IActionBarItem CreateItem(IActionBase action)
        {
            var result = myManager.CreateItem(this, action);
            // A null result means no factory could make an item; the caller skips it.
            if (result == null) return null;
            var resultAsItem = ((ToolStripItem) result);
            // Copies the strip's font onto the new item so it matches the strip.
            resultAsItem.Font = Font;

            var item = result as ToolStripDropDownItem;
            if (item != null)
            {
                // Drop-down items also take the strip's renderer, font and image scaling, so their
                // menus look like the strip.
                item.DropDown.Renderer = Renderer;
                item.DropDown.Font = Font;
                item.DropDown.ImageScalingSize = ImageScalingSize;
            }

            var comboBoxItem = result as CustomStripComboBox;
            if (comboBoxItem != null)
            {
                // The hosted ComboBox control's font is set separately from the item's font.
                comboBoxItem.ComboBox.Font = Font;
            }
            return result;
        }

        #endregion
    }
}
