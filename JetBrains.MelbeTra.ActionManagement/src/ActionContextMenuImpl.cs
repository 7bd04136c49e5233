/*
 * Shows an action group as a context menu that follows the group's contents, working like the tool
 * strip bar but asking the factories for menu items through PreferMenuItems. The constructor
 * subscribes to ContentsChanged and builds one item per action, and later group changes remove and
 * insert items at the group's indices. Update refreshes every tracked item with a data context and
 * then has the manager prune separators. Combo boxes and progress bars are refused with
 * NotSupportedException. Dispose unsubscribes from the group and unregisters the menu from the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using JetBrains.MelbeTra.CommonControls.Src.Controls.StripEx;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.ActionManagement
{
    internal class ActionContextMenuImpl : ContextMenuStrip, IActionContextMenu
    {
        #region Member variables

        private readonly ActionBarManagerImpl myManager;
        private IActionGroup myActionGroup;
        /// <summary>
        /// Items built from the group's actions, kept alongside Items; InsertItem uses one index
        /// for both. Labels and splitters added later are not kept here, so Update does not refresh
        /// them.
        /// </summary>
        private readonly List<IActionBarItem> myItems = new List<IActionBarItem>();
        private Control myOwner;

        #endregion

        #region ctors

        public ActionContextMenuImpl(ActionBarManagerImpl manager, IActionGroup actionGroup)
        {
            myManager = manager;
            myActionGroup = actionGroup;
            // Removed again in Dispose, so the group stops calling into a disposed menu.
            myActionGroup.ContentsChanged += OnActionGroupChanged;

            InitializeCustomComponent();
        }

        /// <summary>
        /// The renderer cast in this constructor holds because InitializeCustomComponent, run by
        /// the chained constructor, installs a ToolStripProfessionalRenderer. The owner is stored
        /// only after the items are built, so Owner is null while the factories run.
        /// </summary>
        public ActionContextMenuImpl(ActionBarManagerImpl manager, IActionGroup actionGroup, Control owner)
            : this(manager, actionGroup)
        {
            ((ToolStripProfessionalRenderer)this.Renderer).RoundedEdges = false;
            myOwner = owner;
        }
        #endregion

        #region UI elements

        private void InitializeCustomComponent()
        {
            SuspendLayout();
            var colors = new System.Windows.Forms.ProfessionalColorTable();
            // System colours are used when visual styles are on, except under the Metallic colour
            // scheme, where the color table's own colours are kept.
            if (ToolStripManager.VisualStylesEnabled && System.Windows.Forms.VisualStyles.VisualStyleInformation.ColorScheme != "Metallic")
            {
                colors.UseSystemColors = true;
            }
            Renderer = new ToolStripProfessionalRenderer(colors);
            Padding = new Padding(1, 1, 1, 1);
            CanOverflow = false;
            GripStyle = ToolStripGripStyle.Hidden;
            LayoutStyle = ToolStripLayoutStyle.Flow;
            // Items are built while layout is suspended, so the menu lays out once at
            // ResumeLayout.
            Build();
            ResumeLayout(true);
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first; the myActionGroup null check makes a repeated Dispose skip
            // the unsubscribing and the manager call.
            base.Dispose(disposing);

            if (disposing && myActionGroup != null)
            {

                myActionGroup.ContentsChanged -= OnActionGroupChanged;
                myActionGroup = null;

                // Drops the menu from the manager's list, so later manager updates skip it.
                myManager.DestroyActionBar(this);
            }
        }

        private void AddItem(IActionBarItem item)
        {
            // A null item means no factory produced one for the action, so that action gets no
            // menu entry.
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
        /// Removals run first so the group's indices for added actions apply to lists without the
        /// removed items. Example: group [A, B, C] becomes [B, C, D]; A's item goes, then D is
        /// inserted at index 2, after B and C.
        /// </summary>
        private void OnActionGroupChanged(IActionGroup group, IActionBase[] oldContents, IActionBase[] addedActions,
                                          IActionBase[] removedActions)
        {
            // Removing
            var removedItems = new List<IActionBarItem>(removedActions.Length);
            foreach (var action in removedActions)
            {
                // Find gives null for an action that never got an item, and RemoveItem ignores it.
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

        #region IActionContextMenu Members

        /// <summary>
        /// Shows the current context menu.
        /// </summary>
        void IActionContextMenu.Show(Control control, System.Drawing.Point point)
        {
            // Forwards to ContextMenuStrip.Show, which places the menu at a point given in the
            // control's client coordinates.
            Show(control, point);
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
            // True makes the factories build ActionStripMenuItem for plain actions, groups and
            // split actions instead of buttons.
            get { return true; }
        }

        public void Update(IDataContext context)
        {
            foreach (var item in myItems)
            {
                item.Update(context);
            }

            // Separator pruning runs after all items have set their own Available state, which it
            // depends on.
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
            // Context menus do not host combo boxes, so this always throws.
            throw new NotSupportedException("ComboBoxes are not supported in context menus");
        }

        public ICustomStripLabel InsertLabel(int index, string title, System.Drawing.Image image)
        {
            var customLabel = new CustomStripLabel(title, image) { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
            Items.Insert(index, customLabel);
            return customLabel;
        }

        public ICustomStripSeparator InsertSplitter(int index)
        {
            var splitter = new CustomStripSeparator();
            // An index at or past the end appends the splitter instead of inserting it.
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
            throw new NotSupportedException("ProgressBars are not supported in context menus");
        }

        public void RemoveCustomControl(ICustomStripItem customStripItem)
        {
            // The cast relies on the item being a ToolStripItem, as the label and splitter
            // returned above are.
            Items.Remove((ToolStripItem) customStripItem);
        }

        #endregion

        #region Implementation

        private IActionBarItem CreateItem(IActionBase action)
        {
            var result = myManager.CreateItem(this, action);
            // A null result means no factory could make an item; the caller skips it.
            if (result == null) return null;
            var resultAsItem = ((ToolStripItem)result);
            // The menu's font is copied onto each created item.
            resultAsItem.Font = Font;

            var item = result as ToolStripDropDownItem;
            if (item != null)
            {
                // Submenus take the menu's renderer, font and image scaling so nested levels match
                // the top level.
                item.DropDown.Renderer = Renderer;
                item.DropDown.Font = Font;
                item.DropDown.ImageScalingSize = this.ImageScalingSize;
            }

            return result;
        }

        #endregion
    }
}
