/*
 * Drives a find-results tool window. It takes result sections from a provider and builds a tree
 * structure over them with the current grouping and filters. A tree builder then fills the panel's
 * tree control through the presenter. SetResults must run before most other members, because it
 * creates the structure and tree builder they use. Each change of grouping, read/write filter or
 * merging captures the tree's expand and focus state, rebuilds the tree and restores that state,
 * and several choices are saved in the global settings table.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Navigation;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Editor;


namespace JetBrains.MelbeTra.FindResultsView.Impl
{
  public class FindResultsView : IDisposable, IFindResultsView
  {
    private FindResultsViewPanel myPanel;
    private IFindResultsItemsProvider myProvider;
    private FindResultsViewTreeStructure myStructure;
    private AbstractTreeBuilder myTreeBuilder;
    private FindResultsPresenter myPresenter;
    /// <summary>
    /// Sections currently shown; DisconnectItems sets this to null after disposing their items.
    /// </summary>
    private FindResultsViewSection[] mySections;
    private Grouping myGrouping;
    private bool myShowCheckboxes;

    public bool ShowCheckboxes
    {
      get
      {
        return myShowCheckboxes;
      }
    }
    
    public ICollection CheckedItems
    {
      get
      {
        return myStructure.CheckedItems;
      }
    }

    public Grouping Grouping
    {
      get
      {
        return myGrouping;
      }
      set
      {
        // Runs under a read lock; the tree is regrouped only once SetResults has created the
        // structure, but the choice is saved and shown on the panel either way.
        using(ReadLockCookie.Create())
        {
          myGrouping = value; 
          if (myStructure != null)
          {
            // The memento is taken before regrouping so expansion and focus can be put back on the
            // rebuilt tree.
            TreeStateMemento memento = new TreeStateMemento(myPanel.TreeList, myTreeBuilder);
            myStructure.Grouping = value;
            myTreeBuilder.UpdateAll();
            memento.Restore(myPanel.TreeList.Root, true);
          }
          
          SaveGroupingSetting();
          myPanel.Grouping = value;
        }
      }
    }

    public bool AllowMergingOccurences
    {
      get
      {
        return myPanel.AllowMergingOccurences;
      }
      set
      {
        myPanel.AllowMergingOccurences = value;
      }
    }

    public FindResultsView(bool showCheckboxes)
    {
      myShowCheckboxes = showCheckboxes;

      myPanel = new FindResultsViewPanel(this);
      myPresenter = new FindResultsPresenter(this);

      // The tree control asks the view for each node's checkbox state and reports toggles here, so
      // check state lives in the structure rather than in the control.
      myPanel.TreeList.OnGetTreeNodeCheckState += new GetTreeNodeCheckStateHandler(TreeList_OnGetTreeNodeCheckState);
      myPanel.TreeList.OnToggleTreeNodeCheckState += new ToggleTreeNodeCheckStateHandler(TreeList_OnToggleTreeNodeCheckState);
    }

    private void TreeList_OnToggleTreeNodeCheckState(ICollection nodes)
    {
      Logger.Assert(ShowCheckboxes, "myShowCheckboxes");
      foreach (DevExpressTreeNode node in nodes)
      {
        object item = myTreeBuilder.ItemByNode(node);
        if (item != null)
        {
          // Each toggled item flips: checked becomes unchecked, and any other state becomes
          // checked.
          myStructure.SetChecked(item, myStructure.GetCheckState(item) != CheckState.Checked );
        }
      }

      myPanel.TreeList.Refresh();
    }

    private void TreeList_OnGetTreeNodeCheckState(DevExpressTreeNode node, out CheckState state, out bool hasCheckBox)
    {
      // Before SetResults there is no tree builder, so nodes report no checkbox.
      if (!ShowCheckboxes || myTreeBuilder == null)
      {
        state = CheckState.Unchecked;
        hasCheckBox = false;
        return;
      }

      object item = myTreeBuilder.ItemByNode(node);
      if (item != null)
      {
        state = myStructure.GetCheckState(item);
        hasCheckBox = myStructure.HasCheckBox(item);
      } else
      {
        state = CheckState.Unchecked;
        hasCheckBox = false;
      }
    }

    /// <summary>
    /// Only nodes whose item is a result node can navigate; grouping rows are ignored.
    /// </summary>
    internal void GoToNode(IAbstractTreeNode node, bool transferFocus)
    {
      object item = myTreeBuilder.ItemByNode(node);
      IFindResultsViewNode resultNode = item as IFindResultsViewNode;
      if (resultNode != null)
      {
        using(ReadLockCookie.Create())
        {
          resultNode.Navigate(transferFocus);
        }
      }
    }

    public void RerunSearch()
    {
      using(ReadLockCookie.Create())
      {
        try
        {
          // Old items are unsubscribed and disposed before the provider reruns; the new sections
          // are subscribed by ConnectItems at the end.
          DisconnectItems();

          myProvider.RerunSearch();
          mySections = myProvider.Sections();
        
          TreeStateMemento memento = new TreeStateMemento(myPanel.TreeList, myTreeBuilder);
          myStructure.SetSections(mySections);
          myTreeBuilder.UpdateAll();
          memento.Restore(myPanel.TreeList.Root, true);
          ConnectItems();
        } catch (Exception ex)
        {
          // Failures are logged rather than passed to the caller.
          Logger.LogException(ex);
        }
      }
    }

    public void SetResults(IFindResultsItemsProvider provider)
    {
      // Unsubscribes from the previous provider so it no longer drives this view's rerun button.
      if (myProvider != null)
      {
        myProvider.CanRerunSearchChanged -= new EventHandler(MyProvider_OnCanRerunSearchChanged);
      }

      myProvider = provider;
      myProvider.CanRerunSearchChanged += new EventHandler(MyProvider_OnCanRerunSearchChanged);

      // Disposes the previous sections' items before the new ones are read.
      DisconnectItems();

      mySections = myProvider.Sections();

      myGrouping = LoadGroupingSetting();

      // The structure and tree builder are recreated for every new provider, which is why
      // SetResults must come before other members.
      myStructure = new FindResultsViewTreeStructure(mySections, myGrouping, LoadMergeOccurencesSetting());

      DevExpressTreeControl treeList = myPanel.TreeList;
      myTreeBuilder = new AbstractTreeBuilder(treeList, myStructure, myPresenter, false);
      myTreeBuilder.UpdateAll();
      
      // Copies the structure's current filter and merge flags onto the panel's controls.
      myPanel.ShowReads = ShowReads;
      myPanel.ShowWrites = ShowWrites;
      myPanel.MergeOccurences = MergeOccurences;
      myPanel.AutoscrollToSource = LoadAutoscrollToSourceSetting();

      ConnectItems();

      myPanel.Grouping = myGrouping;
      // The read/write filter buttons appear only if some item in any section is a read or a
      // write; the inner break only ends the current section's loop.
      myPanel.ShowReadWriteFilters = false;
      foreach(FindResultsViewSection section in mySections)
      {
        foreach(IFindResultsViewItem item in section.Items)
        {
          if (item.IsRead || item.IsWrite)
          {
            myPanel.ShowReadWriteFilters = true;
            break;
          }
        }
      }

      // Accepts nodes that are not grouping nodes or that have more than one child, so
      // single-child groups are passed over when finding the node to open.
      TreeControlNodeIterator itr = new TreeControlNodeIterator(treeList, new NodeAcceptor(MultiChildNodeAcceptor));
    
      int i = 0;
      IAbstractTreeNode sectionNode = null;
      // Picks the root child whose position equals the provider's initial section; if that index
      // is out of range, nothing is focused.
      foreach(IAbstractTreeNode node in treeList.Root.Children)
      {
        if (i == myProvider.InitialSection)
        {
          sectionNode = node;
        }

        i++;
      }

      if (sectionNode != null)
      {
        IEnumerator e = itr.GetEnumerator(sectionNode, false, true);
        if (e.MoveNext())
        {
          DevExpressTreeNode node = (DevExpressTreeNode)e.Current;
          node.Expanded = true;
          // When the found node has several children, focus goes to its first child instead of the
          // node itself.
          if (node.Children.Count > 1)
          {
            IEnumerator childrenEnumerator = node.Children.GetEnumerator();
            Logger.Assert(childrenEnumerator.MoveNext(), "childrenEnumerator.MoveNext()");
            node = (DevExpressTreeNode)childrenEnumerator.Current;
          } 
          treeList.FocusedNode = node;

          treeList.TopVisibleNodeIndex = 0;
        }
      }
    }
    
    private void MyProvider_OnCanRerunSearchChanged(object sender, EventArgs e)
    {
      myPanel.RerunSearchEnabled = myProvider.CanRerunSearch;
    }


    /// <summary>
    /// The stored integer is a position among Grouping's public static fields, in the order
    /// GetFields returns them. The counter advances for every field, including fields without
    /// exactly one GroupingAttribute. For example, a stored 2 returns the third field only if that
    /// field is a marked Grouping; otherwise the result is Grouping.NONE.
    /// </summary>
    private Grouping LoadGroupingSetting()
    {
      int grouping = GlobalSettingsTable.Instance.GetInteger("jetbrains.melbetra.findresults.view.groupby", 0);
      
      int i = 0;
      foreach(FieldInfo field in typeof(Grouping).GetFields(BindingFlags.Public | BindingFlags.Static))
      {
        if (field.FieldType == typeof(Grouping))
        {
          object[] attrs = field.GetCustomAttributes(typeof(GroupingAttribute), false);
          if (attrs.Length == 1)
          {
        
            Grouping g = (Grouping)field.GetValue(null);
            if (i == grouping)
            {
              return g;
            }
          }
        }

        i++;
      }

      return Grouping.NONE;
    }

    /// <summary>
    /// Writes the same position scheme LoadGroupingSetting reads, for the field equal to the
    /// current Grouping; nothing is written if none matches.
    /// </summary>
    private void SaveGroupingSetting()
    {
      int i = 0;
      foreach(FieldInfo field in typeof(Grouping).GetFields(BindingFlags.Public | BindingFlags.Static))
      {
        if (field.FieldType == typeof(Grouping))
        {
          object[] attrs = field.GetCustomAttributes(typeof(GroupingAttribute), false);
          if (attrs.Length == 1)
          {
            Grouping g = (Grouping)field.GetValue(null);
            if (Equals(g, Grouping))
            {
              GlobalSettingsTable.Instance.SetInteger("jetbrains.melbetra.findresults.view.groupby", i);
            }
          }
        }

        i++;
      }
    }

    private bool LoadAutoscrollToSourceSetting()
    {
      return GlobalSettingsTable.Instance.GetBoolean("jetbrains.melbetra.findresults.view.autoscrolltosource", false);
    }

    private bool LoadMergeOccurencesSetting()
    {
      return GlobalSettingsTable.Instance.GetBoolean("jetbrains.melbetra.findresults.view.mergeonthesameline", false);
    }

    private void SaveMergeOccurencesSetting()
    {
      GlobalSettingsTable.Instance.SetBoolean("jetbrains.melbetra.findresults.view.mergeonthesameline", MergeOccurences);
    }

    private void SaveAutoscrollToSourceSetting()
    {
      GlobalSettingsTable.Instance.SetBoolean("jetbrains.melbetra.findresults.view.autoscrolltosource", AutoscrollToSource);
    }

    private bool ItemNodeAcceptor(IAbstractTreeNode node)
    {
      object item = myTreeBuilder.ItemByNode(node);
      return item is ItemNode;
    }

    /// <summary>
    /// Accepts every node whose item is not a grouping node, and grouping nodes with more than one
    /// child.
    /// </summary>
    private bool MultiChildNodeAcceptor(IAbstractTreeNode node)
    {
      IGroupingNode item = myTreeBuilder.ItemByNode(node) as IGroupingNode;
      return (item == null || item.GetChildren().Count > 1);
    }
    
    private void ConnectItems()
    {
      if (mySections != null)
      {
        foreach(FindResultsViewSection section in mySections)
        {
          foreach(IFindResultsViewItem item in section.Items)
          {
            item.PresentationChanged += new PresentationChangedHandler(Item_OnPresentationChanged);
          }
        }
      }
    }

    public ItemPresentationContext GetContext(object item)
    {
      // The context is built from the current grouping alone.
      return new ItemPresentationContext(myGrouping);
    }

    private void DisconnectItems()
    {
      if (mySections != null)
      {
        foreach(FindResultsViewSection section in mySections)
        {
          foreach(IFindResultsViewItem item in section.Items)
          {
            item.PresentationChanged -= new PresentationChangedHandler(Item_OnPresentationChanged);
            item.Dispose();
          }
        }
        mySections = null;
      }
    }

    private void Item_OnPresentationChanged(IFindResultsViewItem item)
    {
      // Finds the tree entry for the changed result, redraws every node showing it, then repaints
      // the tree.
      ItemNode node = myStructure.GetNode(item);
      Logger.Assert( node != null );
      myPresenter.UpdateItem(node);
      myPanel.RefreshTree();
    }

  
    #region IDisposable Members

    public void Dispose()
    {
      // Releases items and the provider subscription, disposes the panel and clears references, so
      // members that use them find null afterwards.
      DisconnectItems();
      if (myProvider != null)
      {
        myProvider.CanRerunSearchChanged -= new EventHandler(MyProvider_OnCanRerunSearchChanged);
      }
      myProvider = null;
      myTreeBuilder = null;
      if (myPanel != null)
      {
        myPanel.Dispose();
        myPanel = null;
      }
      myPresenter = null;
      myStructure = null;
    }

    #endregion


    public override string ToString()
    {
      IAbstractTreeNode rootNode = myPanel.TreeList.Root;
      if (rootNode != null)
      {
        return SerializeNode(rootNode, 0);
      }
      return string.Empty;
    }

    private static string SerializeNode(IAbstractTreeNode abstractTreeNode, int level)
    {
      // Each line holds the depth, then (-) if expanded or (+) if collapsed, * if focused, and the
      // node text in brackets, followed by the children one level deeper; a focused, expanded root
      // gives "0(-)*[text]".
      string s = string.Format("{0}", level);
      DevExpressTreeNode node = abstractTreeNode as DevExpressTreeNode;
      s += abstractTreeNode.Expanded ? "(-)" : "(+)";
      if (node.TreeList.FocusedNode == node)
        s += "*";
      s += "[";
      if (node != null)
        s += node.RichText.ToString();
      s += "]\n";
      foreach(IAbstractTreeNode child in abstractTreeNode.Children)
        s += SerializeNode(child, level+1);
      return s;
    }

    public void CheckAll()
    {
      myStructure.CheckAll();
      myPanel.TreeList.Refresh();
    }

    public void ExpandAll()
    {
      myPanel.TreeList.ExpandAll();
    }

    public void CollapseAll()
    {
      DevExpress.XtraTreeList.Nodes.TreeListNode focusedNode = myPanel.TreeList.FocusedNode;
      // The focused node's item is saved so focus can be restored after collapsing.
      object savedItem = focusedNode == null ? null : myTreeBuilder.ItemByNode((IAbstractTreeNode) focusedNode);

      // collapse all child nodes
      IAbstractTreeNode rootNode = myPanel.TreeList.Root;
      
      foreach(IAbstractTreeNode sectionNode in rootNode.Children)
      {
        foreach(IAbstractTreeNode groupNode in sectionNode.Children)
        {
          groupNode.Expanded = false;
        }

        // Collapsing and then re-expanding each section leaves sections open with their groups
        // closed.
        sectionNode.Expanded = false;
        sectionNode.Expanded = true;
      }

      if (savedItem != null)
      {
        this.SelectVisibleNode(myPanel.TreeList.Root, savedItem);
      }
    }

    private bool SelectVisibleNode(IAbstractTreeNode node, object data)
    {
      // Depth-first search for the node showing data; it returns whether a match was found
      // anywhere below the given node.
      if (myTreeBuilder.ItemByNode(node) == data)
      {
        // Climbs to the topmost collapsed ancestor, so the focused node is one the user can see.
        for(IAbstractTreeNode parent = node.Parent; parent != null; parent = parent.Parent)
          if (!parent.Expanded)
            node = parent;

        myPanel.TreeList.FocusedNode = (DevExpressTreeNode)node;
        return true;
      }

      foreach(IAbstractTreeNode child in node.Children)
      {
        if ( SelectVisibleNode(child, data) )
        {
          return true;
        }
      }

      return false;
    }
    
    public void GoToNextUsage()
    {
      // Moves focus to the next node holding a usage item; if there is none, focus stays where it
      // is.
      TreeControlNodeIterator iter = new TreeControlNodeIterator(myPanel.TreeList, new NodeAcceptor(ItemNodeAcceptor));
      IEnumerator nodesEnumerator = iter.GetEnumerator((IAbstractTreeNode)myPanel.TreeList.FocusedNode);
      if (nodesEnumerator.MoveNext())
      {
        DevExpressTreeNode nextNode = (DevExpressTreeNode)nodesEnumerator.Current;
        myPanel.TreeList.FocusedNode = nextNode;
      }
    }

    public void GoToPreviousUsage()
    {
      TreeControlNodeIterator iter = new TreeControlNodeIterator(myPanel.TreeList, new NodeAcceptor(ItemNodeAcceptor));
      IEnumerator nodesEnumerator = iter.GetEnumerator((IAbstractTreeNode)myPanel.TreeList.FocusedNode, true, false);
      if (nodesEnumerator.MoveNext())
      {
        DevExpressTreeNode nextNode = (DevExpressTreeNode)nodesEnumerator.Current;
        myPanel.TreeList.FocusedNode = nextNode;
      }
    }

    public FindResultsViewPanel Panel
    {
      get
      {
        return myPanel;
      }
    }

    public bool ShowReads
    {
      get
      {
        return myStructure.ShowReads;
      }
      set
      {
        // Skips the rebuild before SetResults or when the flag is unchanged.
        if (myStructure != null && myStructure.ShowReads != value)
        {
          using(ReadLockCookie.Create())
          {
            TreeStateMemento memento = new TreeStateMemento(myPanel.TreeList, myTreeBuilder);
            myStructure.ShowReads = value;
            myTreeBuilder.UpdateAll();
            memento.Restore(myPanel.TreeList.Root, false);
          }
        }
      }
    }

    public bool ShowWrites
    {
      get
      {
        return myStructure.ShowWrites;
      }
      set
      {
        if (myStructure != null && myStructure.ShowWrites != value)
        {
          using(ReadLockCookie.Create())
          {
            TreeStateMemento memento = new TreeStateMemento(myPanel.TreeList, myTreeBuilder);
            myStructure.ShowWrites = value;
            myTreeBuilder.UpdateAll();
            memento.Restore(myPanel.TreeList.Root, false);
          }
        }
      }
    }

    public bool MergeOccurences
    {
      get
      {
        return myStructure.MergeOccurences;
      }
      set
      {
        // Unlike the filters, this rebuilds even when the value is unchanged and always saves the
        // setting; it needs the structure to exist.
        using(ReadLockCookie.Create())
        {
          TreeStateMemento memento = new TreeStateMemento(myPanel.TreeList, myTreeBuilder);
          myStructure.MergeOccurences = value;
          myTreeBuilder.UpdateAll();
          memento.Restore(myPanel.TreeList.Root, false);
          SaveMergeOccurencesSetting();
        }
      }
    }

    public bool AutoscrollToSource
    {
      get
      {
        return myPanel.AutoscrollToSource;
      }
      set
      {
        myPanel.AutoscrollToSource = value;
        SaveAutoscrollToSourceSetting();
      }
    }

    public void Export()
    {
      // The export dialog gets the structure, the provider and a context for the current grouping,
      // and is disposed once closed.
      using(TextExportDialog dlg = new TextExportDialog(myStructure, myProvider, new ItemPresentationContext(this.Grouping)))
      {
        WindowUtil.ShowDialog(dlg, UIApplicationShell.Instance.MainWindow);
      }
    }
  }
}
