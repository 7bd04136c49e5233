/*
 * Shows an action group as a drop-down button whose menu holds one item per action in the group.
 * The button is an item on its parent strip and also the parent of its own menu items. Because
 * PreferMenuItems is true, the factories build menu items for the actions inside. Update refreshes
 * the button from the group's presentation, passes the same context to every child and then prunes
 * separators in the drop-down. ContentsChanged removes and inserts children in place, the same way
 * the bar does.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ActionManagement
{
    internal class ActionStripDropDownButton : ToolStripDropDownButton, IActionBarItem, IActionItemParent
    {
        #region Member variables

        private readonly ActionBarManagerImpl myManager;
        /// <summary>
        /// Child items built from the group's actions, kept alongside DropDownItems; InsertItem
        /// uses one index for both lists.
        /// </summary>
        private readonly List<IActionBarItem> myItems = new List<IActionBarItem>();
        private IActionGroup myActionGroup;
        private IDataContext myCurrentContext;

        #endregion

        #region ctors

        public ActionStripDropDownButton(IActionGroup action)
        {
            myActionGroup = action;
            // Group changes are applied to the drop-down through OnActionGroupChanged.
            myActionGroup.ContentsChanged += OnActionGroupChanged;
            myManager = (ActionBarManagerImpl)ActionManager.Instance.ActionBarManager;
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            Margin = new Padding(0, 0, 1, 0);

            // Children are built before the first Update, so Update(null) also reaches them and
            // disables them.
            Build();
            Update(null);
        }

        #endregion

        #region IActionBarItem Members

        public IActionBase Action
        {
            get { return myActionGroup; }
        }

        public bool PreferMenuItems
        {
            get { return true; }
        }

        public void Update(IDataContext context)
        {
            myCurrentContext = context;
            // Enabled only when a context is given and the group's own Update returns true.
            Enabled = context != null ? myActionGroup.Update(myCurrentContext) : false;

            var presentation = myActionGroup.Presentation;            

            Available = presentation.Visible;
            Image = presentation.Image;
            Text = presentation.Text;
            ToolTipText = presentation.Description;
            DisplayStyle = Image == null ? ToolStripItemDisplayStyle.Text : IsOnDropDown ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
            ImageTransparentColor = Color.Magenta;

            foreach (var item in myItems)
            {
                // Children receive the same context as the button, so a disabled button's children
                // are refreshed against it too.
                item.Update(context);
            }

            // Separators are pruned after the children have set their Available state, which the
            // pruning reads.
            myManager.HideExcessSeparators(DropDownItems);
        }

        #endregion

        #region IActionItemParent Members

        /// <summary>
        /// Removals run before insertions so the group's indices for added actions line up with the
        /// shortened lists; Find gives null for actions without an item, and RemoveItem skips
        /// those.
        /// </summary>
        private void OnActionGroupChanged(IActionGroup group, IActionBase[] oldContents, IActionBase[] addedActions, IActionBase[] removedActions)
        {
            // Removing
            var removedItems = new List<IActionBarItem>(removedActions.Length);
            foreach (var action in removedActions)
            {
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

        private void AddItem(IActionBarItem item)
        {
            // A null item means no factory produced one, so the action is left out of the
            // drop-down.
            if (item == null) return;

            myItems.Add(item);

            var toolStripItem = item as ToolStripItem;
            DropDownItems.Add(toolStripItem);
        }

        private void RemoveItem(IActionBarItem item)
        {
            if (item == null) return;

            myItems.Remove(item);

            var toolStripItem = item as ToolStripItem;
            DropDownItems.Remove(toolStripItem);
        }

        private void InsertItem(int index, IActionBarItem item)
        {
            if (item == null) return;

            myItems.Insert(index, item);

            var toolStripItem = item as ToolStripItem;
            DropDownItems.Insert(index, toolStripItem);
        }

        private void Build()
        {
            foreach (var action in myActionGroup.Actions)
            {
                AddItem(CreateItem(action));
            }
        }

        /// <summary>
        /// Unlike the bar's CreateItem, this does not copy the font onto the item itself. Nested
        /// drop-downs take renderer, font and scaling from this button's own drop-down, so deeper
        /// menus look like this one. A null result passes through, and AddItem or InsertItem drops
        /// it.
        /// </summary>
        private IActionBarItem CreateItem(IActionBase action)
        {
            var result = myManager.CreateItem(this, action);
            
            var item = result as ToolStripDropDownItem;
            if (item != null)
            {
                item.DropDown.Renderer = this.DropDown.Renderer;
                item.DropDown.Font = this.DropDown.Font;
                item.DropDown.ImageScalingSize = DropDown.ImageScalingSize;
            }
            return result;
        }
        #endregion
    }
}
