/*
 * Creates, tracks and refreshes the action bars and context menus built from action groups, and
 * maps each action to the factory that builds its strip item. Creation by id resolves the group
 * through the action manager and returns null when the id is missing or names something other than
 * a group. Every created bar or menu goes into one list; Update walks that list to push a data
 * context into each entry, and DestroyActionBar removes entries again. Bars and their drop-down
 * buttons call back into CreateItem and HideExcessSeparators while building and refreshing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using JetBrains.MelbeTra.CommonControls.Src.Controls.StripEx;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.DataStructures;

namespace JetBrains.MelbeTra.ActionManagement
{
    internal class ActionBarManagerImpl : ActionBarManager
    {
        #region Member variables

        private readonly ActionManagerBase myActionManager;
        /// <summary>
        /// Holds both tool strips and context menus. Entries are removed by DestroyActionBar, which
        /// the bars' Dispose methods call.
        /// </summary>
        private readonly List<IActionBar> myActionBars = new List<IActionBar>();

        /// <summary>
        /// Keyed by the action type each factory handles; FindFactory looks types up here starting
        /// from the most derived class.
        /// </summary>
        private readonly Dictionary2<Type, IActionBarItemFactory> myFactories = new Dictionary2<Type, IActionBarItemFactory>();

        #endregion
       
        public ActionBarManagerImpl(ActionManagerBase actionManager)
        {
            myActionManager = actionManager;
            InitializeFactories();
        }

        #region Initialisation

        private void InitializeFactories()
        {
            myFactories.Add(typeof(ActionWithGroup), new ActionBarItemFactorySplit());
            myFactories.Add(typeof(UpdatableAction), new ActionBarItemFactoryButton());
            myFactories.Add(typeof(ActionGroup), new ActionBarItemFactoryMenu());
            myFactories.Add(typeof(Separator), new ActionBarItemFactorySeparator());
        }

        #endregion

        #region Update

        internal void Update(IDataContext context)
        {
            foreach (var bar in myActionBars)
            {
                var owner = bar.Owner;
                if (owner != null)
                {
                    // A bar with an owner gets the local context that the action manager derives
                    // from that owner control, instead of the shared context.
                    bar.Update(myActionManager.GetLocalContext(owner));
                }
                else
                {
                    bar.Update(context);
                }
            }
        }

        #endregion

        #region ActionManagerBase overrides members

        public override IActionContextMenu CreateActionContextMenu(string actionGroupId)
        {
            // The as-cast turns an action that exists but is not a group into null, so a missing
            // id and a non-group id both return null.
            var actionGroup = myActionManager.GetAction(actionGroupId) as IActionGroup;
            if (actionGroup == null) return null;
            return CreateActionContextMenu(actionGroup);
        }

        public override IActionContextMenu CreateActionContextMenu(IActionGroup actionGroup)
        {
            return CreateActionContextMenu(actionGroup, null);
        }

        public override IActionContextMenu CreateActionContextMenu(string actionGroupId, Control owner)
        {
            var actionGroup = myActionManager.GetAction(actionGroupId) as IActionGroup;
            if (actionGroup == null) return null;
            return CreateActionContextMenu(actionGroup, owner);
        }

        public override IActionContextMenu CreateActionContextMenu(IActionGroup actionGroup, Control owner)
        {
            var bar = new ActionContextMenuImpl(this, actionGroup, owner);
            // Context menus go into the same list as tool strips, so Update and DestroyActionBars
            // reach them as well.
            myActionBars.Add(bar);
            return bar;
        }

        public override IActionBar CreateActionBar(string actionGroupId)
        {
            var actionGroup = myActionManager.GetAction(actionGroupId) as IActionGroup;
            if (actionGroup == null) return null;
            return CreateActionBar(actionGroup);
        }

        public override IActionBar CreateActionBar(string actionGroupId, Control owner)
        {
            var actionGroup = myActionManager.GetAction(actionGroupId) as IActionGroup;
            if (actionGroup == null) return null;
            return CreateActionBar(actionGroup, owner);
        }

        public override IActionBar CreateActionBar(IActionGroup actionGroup)
        {
            return CreateActionBar(actionGroup, null);
        }

        public override IActionBar CreateActionBar(IActionGroup actionGroup, Control owner)
        {
            var bar = new ActionBarImpl(this, actionGroup, owner);
            myActionBars.Add(bar);
            return bar;
        }

        public override void DestroyActionBars(string actionGroupId)
        {
            // FindAll copies the matches first, so DestroyActionBar can remove entries from
            // myActionBars without disturbing this loop.
            var actionBars = myActionBars.FindAll(obj => obj.ActionGroup.Id == actionGroupId);
            foreach (var bar in actionBars)
            {
                DestroyActionBar(bar);
            }
        }

        public override void DestroyActionBar(IActionBar actionBar)
        {
            // Only unregisters the bar; it does not dispose the control.
            myActionBars.Remove(actionBar);
        }

        #endregion

        #region Impl.

        #region Factories

        /// <summary>
        /// Searches in three passes. The first covers the action's own class and its base classes
        /// up to the first one from the core library assembly, the second covers every interface
        /// the type implements, and the third covers the remaining base classes from where the
        /// first pass stopped. A type registered lower in the hierarchy therefore wins over its
        /// base classes, and interfaces rank below non-framework classes. A null lookup counts as
        /// no registration. Example: for a class derived from ActionGroup, the class itself misses,
        /// ActionGroup hits, and the menu factory is returned.
        /// </summary>
        internal IActionBarItemFactory FindFactory(IActionBase action)
        {
            var type = action.GetType();
            var temp = type;
            while (temp != null && !temp.Assembly.Equals(typeof(object).Assembly))
            {
                var factory = myFactories[temp];
                if (factory != null) return factory;
                temp = temp.BaseType;
            }

            foreach (var iface in type.GetInterfaces())
            {
                var factory = myFactories[iface];
                if (factory != null) return factory;
            }

            // temp now holds the first class from the core library assembly, or null, so this pass
            // covers only framework base classes such as Object.
            while (temp != null)
            {
                var factory = myFactories[temp];
                if (factory != null) return factory;
                temp = temp.BaseType;
            }

            return null;
        }

        #endregion

        internal IActionBarItem CreateItem(IActionItemParent parent, IActionBase action)
        {
            var itemFactory = FindFactory(action);
            if (itemFactory == null)
            {
                // Both failure paths log and return null, which callers treat as no item and skip.
                Logger.LogError("ActionBar: Factory not registered for action: {0}", action);
                return null;
            }
            var item = itemFactory.CreateItem(parent, action);
            if (item == null)
            {
                Logger.LogError("ActionBar: Factory was not able to create item for action: {0}", action);
                return null;
            }
            return item;
        }

        #region Separator Helper functions

        /// <summary>
        /// A separator is put on the hide list when seen. It is taken off only when a non-separator
        /// follows it and some non-separator came earlier. Leading separators, trailing separators
        /// and all but the last of a run therefore stay hidden. Example: [S0, A, S1, S2, B, S3]
        /// hides S0, S1 and S3 and shows S2.
        /// </summary>
        internal void HideExcessSeparators(ToolStripItemCollection tsItems)
        {
            bool haveVisible = false;
            ToolStripItem firstSepar = null;
            // Holds the separators that are to be hidden.
            var visibleItems = new List<ToolStripItem>();

            foreach (ToolStripItem item in tsItems)
            {
                // Items that are not Available are skipped entirely, so they neither split groups
                // nor count as visible content.
                if (!item.Available) continue;

                if (item is ToolStripSeparator)
                {
                    visibleItems.Add(item);
                    if (haveVisible)
                    {
                        firstSepar = item;
                    }
                }
                else if (firstSepar != null)
                {
                    visibleItems.Remove(firstSepar);
                }
                else
                {
                    haveVisible = true;
                }
            }

            foreach (ToolStripItem item in tsItems)
            {
                // Only Available separators are touched; other items keep whatever visibility they
                // had.
                if (!item.Available || !(item is ToolStripSeparator)) continue;
                item.Visible = !visibleItems.Contains(item);
            }
        }


        #endregion

        #region Update stuff


        /// <summary>
        /// Refreshes all actions through the action manager; ActionStripButton calls it after
        /// executing an action.
        /// </summary>
        public void UpdateAll()
        {
            myActionManager.UpdateVisible();
        }

        #endregion

        #endregion
    }
}
