/*
 * A modal dialog that lists a solution's pending VCS changes as a tree, built by CommitModel from
 * the current ViewUnknownFiles setting. Its toolbar and context menu share one action group,
 * registered with the global ActionManager, and each action has its own LocalActionHandler. On
 * every selection change, each handler works out from the selected leaves whether its action is
 * enabled. Commit and rollback gather the valid leaves, group them by VCS provider and run one
 * optional transaction per provider. Closing the form disposes it, which removes the actions,
 * shortcuts and toolbar from the ActionManager again.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.DocumentManagers;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.CommonUI;
using JetBrains.MelbeTra.Vcs.SCI;
using JetBrains.MelbeTra.Vcs.Diff;
using JetBrains.MelbeTra.WindowManagement;

#endregion

namespace JetBrains.MelbeTra.Vcs.Commit
{
  internal class VisualCommit : System.Windows.Forms.Form
  {
    /// <summary>
    /// These ids are used both to register the actions and as the keys that LocalActionHandler
    /// compares to choose its behaviour, so each one must stay unique.
    /// </summary>
    private const string localActionGroupId = "VisualCommitLocalGroup";
    private const string excludeActionId = "VisualCommitLocalGroup.exclude";
    private const string includeActionId = "VisualCommitLocalGroup.include";
    private const string refreshActionId = "VisualCommitLocalGroup.refresh";
    private const string diffActionId = "VisualCommitLocalGroup.diff";
    private const string viewUnknownActionId = "VisualCommitLocalGroup.viewunknown";
    private const string rollbackActionId = "VisualCommitLocalGroup.rollback";
    private const string commitActionId = "VisualCommitLocalGroup.commit";

    #region UI Components

    private readonly ISolution mySolution;
    private readonly CommitModel myModel;
    private ToolBar myLocalToolBar;
    private IActionGroup myLocalActionGroup;
    /// <summary>
    /// Holds one handler per action, so that OnSelectionChanged can recompute the enabled state of
    /// all of them.
    /// </summary>
    private readonly ArrayList myLocalHandlers = new ArrayList();
    private JetBrains.MelbeTra.Vcs.Commit.CommitTreePanel panelTrees;
    private System.Windows.Forms.Button buttonCommitAll;
    private System.Windows.Forms.Button buttonClose;
    private System.Windows.Forms.Button buttonRollbackAll;
    private System.Windows.Forms.Label labelCommitDescription;
    private System.Windows.Forms.TextBox textBoxDescription;

    private System.ComponentModel.IContainer components;
    #endregion

    /// <summary>
    /// The order matters here. InitializeComponent must create panelTrees before SetModel is
    /// called, and the action group must exist before the toolbar is made from it. The model is
    /// built before the panel receives it.
    /// </summary>
    public VisualCommit(ISolution solution)
    {
      InitializeComponent();
      mySolution = solution;
      CreateActionGroup();
      myLocalToolBar = ActionManager.Instance.CreateLocalToolBar(myLocalActionGroup, this);
      Controls.Add(myLocalToolBar);
      myModel = new CommitModel(solution);
      myModel.Build(CommitSettings.GetInstance(mySolution).ViewUnknownFiles);
      panelTrees.SetModel(myModel);
      // Calls the panel's resize handling once directly, using the form as the sender.
      panelTrees.OnTreePanelResize(this, EventArgs.Empty);
      
      // The handlers are refreshed once before the event is subscribed, so the initial enabled
      // states match the initial selection.
      OnSelectionChanged();
      panelTrees.SelectionChanged += new SelectionChangedHandler(OnSelectionChanged);
      panelTrees.InlineAction += new InlineActionHandler(OnTreeInlineAction);
      panelTrees.PopupMenu += new PopupMenuHandler(OnPopupMenu);
      WindowManager.Instance.TrackFormBounds(this);
    }

    /// <summary>
    /// Each action gets its own handler, which is also added to myLocalHandlers. Delete, Insert and
    /// F5 are bound to exclude, include and refresh through the ActionManager, and Dispose removes
    /// those bindings again.
    /// </summary>
    private void CreateActionGroup()
    {
      ActionManager mgr = ActionManager.Instance;
      myLocalActionGroup = mgr.CreateActionGroup(localActionGroupId, ActionPresentation.Empty, true);
      #region Exclude
      IExecutableAction excludeAction = mgr.CreateAction(excludeActionId,
        new ActionPresentation("Exclude from commit", GetImage("exclude.gif"), true));
      LocalActionHandler excludeActionHandler = new LocalActionHandler(this, excludeActionId);
      myLocalHandlers.Add(excludeActionHandler);
      excludeAction.AddHandler(excludeActionHandler);
      myLocalActionGroup.AddAction(excludeAction);
      mgr.AddShortcut(new SingleShortcut(new KeyboardShortcut(Keys.Delete)), excludeAction);
      #endregion

      #region Include
      IExecutableAction includeAction = mgr.CreateAction(includeActionId, 
        new ActionPresentation("Include into commit", GetImage("include.gif"), true));
      LocalActionHandler includeActionHandler = new LocalActionHandler(this, includeActionId);
      myLocalHandlers.Add(includeActionHandler);
      includeAction.AddHandler(includeActionHandler);
      myLocalActionGroup.AddAction(includeAction);
      mgr.AddShortcut(new SingleShortcut(new KeyboardShortcut(Keys.Insert)), includeAction);
      #endregion

      #region Refresh
      myLocalActionGroup.AddAction(mgr.CreateSeparator());
      IExecutableAction refreshAction = mgr.CreateAction(refreshActionId,
        new ActionPresentation("Refresh list", GetImage("refresh.gif"), true));
      LocalActionHandler refreshActionHandler = new LocalActionHandler(this, refreshActionId);
      myLocalHandlers.Add(refreshActionHandler);
      refreshAction.AddHandler(refreshActionHandler);
      myLocalActionGroup.AddAction(refreshAction);
      mgr.AddShortcut(new SingleShortcut(new KeyboardShortcut(Keys.F5)), refreshAction);
      #endregion

      #region Diff
      IExecutableAction diffAction = mgr.CreateAction(diffActionId,
        new ActionPresentation("Diff local changes", GetImage("diff.gif"), true));
      LocalActionHandler diffActionHandler = new LocalActionHandler(this, diffActionId);
      myLocalHandlers.Add(diffActionHandler);
      diffAction.AddHandler(diffActionHandler);
      myLocalActionGroup.AddAction(diffAction);
      #endregion

      #region View Unknown
      // Uses a checked presentation; LocalActionHandler.Update sets its Checked flag from
      // CommitSettings each time it runs.
      IExecutableAction viewUnknownAction = mgr.CreateAction(viewUnknownActionId,
        new CheckedActionPresentation("View unknown files", GetImage("view_unknown.gif"), true, false, false));
      LocalActionHandler viewUnknownActionHandler = new LocalActionHandler(this, viewUnknownActionId);
      myLocalHandlers.Add(viewUnknownActionHandler);
      viewUnknownAction.AddHandler(viewUnknownActionHandler);
      myLocalActionGroup.AddAction(viewUnknownAction);
      #endregion

      #region Rollback & Commit
      myLocalActionGroup.AddAction(mgr.CreateSeparator());
      IExecutableAction rollbackAction = mgr.CreateAction(rollbackActionId,
        new ActionPresentation("Rollback local changes", GetImage("rollback.gif"), true));
      LocalActionHandler rollbackActionHandler = new LocalActionHandler(this, rollbackActionId);
      myLocalHandlers.Add(rollbackActionHandler);
      rollbackAction.AddHandler(rollbackActionHandler);
      myLocalActionGroup.AddAction(rollbackAction);

      IExecutableAction commitAction = mgr.CreateAction(commitActionId,
        new ActionPresentation("Commit local changis into repository", GetImage("commit.gif"), true));
      LocalActionHandler commitActionHandler = new LocalActionHandler(this, commitActionId);
      myLocalHandlers.Add(commitActionHandler);
      commitAction.AddHandler(commitActionHandler);
      myLocalActionGroup.AddAction(commitAction);
      #endregion
    }

    /// <summary>
    /// Disposing right after closing removes this form's actions, shortcuts and toolbar from the
    /// ActionManager as soon as the dialog closes.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      Dispose(true);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
      	if (components != null)
      	{
      		components.Dispose();
      	}
      	ActionManager mgr = ActionManager.Instance;
        if (myLocalToolBar != null)
          mgr.RemoveToolBar(myLocalToolBar);

        // Entries in the group that are not IExecutableAction are skipped. Each remaining action
        // has its shortcuts removed first, and then the action itself.
        foreach(IActionBase actionBase in myLocalActionGroup.Actions)
        {
          IExecutableAction action = actionBase as IExecutableAction;
          if (action == null)
            continue;        
          // The shortcuts are copied into an array, so the removal loop does not enumerate the
          // sequence returned by GetShortcuts.
          ActionShortcut[] shortcuts = new System.Collections.Generic.List<ActionShortcut>(mgr.GetShortcuts(action)).ToArray();
          if (shortcuts != null)
            foreach(ActionShortcut shortcut in shortcuts)
              mgr.RemoveShortcut(shortcut, action);

          mgr.RemoveAction(action);
        }

        // The group is removed only after every action it contains.
        mgr.RemoveAction(myLocalActionGroup);
      }
      base.Dispose(disposing);
    }

    #region Windows Forms Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.panelTrees = new JetBrains.MelbeTra.Vcs.Commit.CommitTreePanel();
      this.buttonCommitAll = new System.Windows.Forms.Button();
      this.buttonClose = new System.Windows.Forms.Button();
      this.buttonRollbackAll = new System.Windows.Forms.Button();
      this.labelCommitDescription = new System.Windows.Forms.Label();
      this.textBoxDescription = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // panelTrees
      // 
      this.panelTrees.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
      this.panelTrees.Location = new System.Drawing.Point(8, 28);
      this.panelTrees.Name = "panelTrees";
      this.panelTrees.Size = new System.Drawing.Size(684, 304);
      this.panelTrees.TabIndex = 1;
      // 
      // buttonCommitAll
      // 
      this.buttonCommitAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCommitAll.Location = new System.Drawing.Point(420, 420);
      this.buttonCommitAll.Name = "buttonCommitAll";
      this.buttonCommitAll.TabIndex = 3;
      this.buttonCommitAll.Text = "Commit &All";
      this.buttonCommitAll.Click += new System.EventHandler(this.buttonCommitAll_Click);
      // 
      // buttonClose
      // 
      this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonClose.Location = new System.Drawing.Point(604, 420);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.TabIndex = 4;
      this.buttonClose.Text = "&Close";
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // buttonRollbackAll
      // 
      this.buttonRollbackAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonRollbackAll.Location = new System.Drawing.Point(500, 420);
      this.buttonRollbackAll.Name = "buttonRollbackAll";
      this.buttonRollbackAll.TabIndex = 6;
      this.buttonRollbackAll.Text = "&Rollback All";
      this.buttonRollbackAll.Click += new System.EventHandler(this.buttonRollbackAll_Click);
      // 
      // labelCommitDescription
      // 
      this.labelCommitDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.labelCommitDescription.Location = new System.Drawing.Point(8, 344);
      this.labelCommitDescription.Name = "labelCommitDescription";
      this.labelCommitDescription.Size = new System.Drawing.Size(136, 16);
      this.labelCommitDescription.TabIndex = 7;
      this.labelCommitDescription.Text = "Commit description:";
      // 
      // textBoxDescription
      // 
      this.textBoxDescription.AcceptsReturn = true;
      this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxDescription.Location = new System.Drawing.Point(8, 360);
      this.textBoxDescription.Multiline = true;
      this.textBoxDescription.Name = "textBoxDescription";
      this.textBoxDescription.Size = new System.Drawing.Size(684, 48);
      this.textBoxDescription.TabIndex = 8;
      this.textBoxDescription.Text = "";
      // 
      // VisualCommit
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(700, 455);
      this.Controls.Add(this.textBoxDescription);
      this.Controls.Add(this.labelCommitDescription);
      this.Controls.Add(this.buttonRollbackAll);
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.buttonCommitAll);
      this.Controls.Add(this.panelTrees);
      this.MinimizeBox = false;
      this.CancelButton = this.buttonClose;
      this.Name = "Visual Commit";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "VisualCommit";
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Loads the named image from this assembly's resources and casts it to Bitmap.
    /// </summary>
    private Bitmap GetImage(string name)
    {
      return (Bitmap) ResourceLoader.GetImage(name, Assembly.GetExecutingAssembly());
    }

    /// <summary>
    /// Commits every leaf under the model root, then closes with OK. Errors for each provider are
    /// reported inside DoProcessFiles and do not stop the close.
    /// </summary>
    private void buttonCommitAll_Click(object sender, System.EventArgs e)
    {
      DoCommit(new CommitNode[] { (CommitNode) myModel.Root});
      base.DialogResult = System.Windows.Forms.DialogResult.OK;
      Close();
    }

    private void buttonRollbackAll_Click(object sender, System.EventArgs e)
    {
      DoRollback(new CommitNode[] { (CommitNode) myModel.Root});
      base.DialogResult = System.Windows.Forms.DialogResult.OK;
      Close();
    }

    private void buttonClose_Click(object sender, System.EventArgs e)
    {
      Close();
    }
    
    /// <summary>
    /// Update returns only the cached state, so this must run after any change to the selection,
    /// the exclusion set or the model.
    /// </summary>
    private void OnSelectionChanged()
    {
      foreach (LocalActionHandler handler in myLocalHandlers)
        handler.Refresh();
    }

    private delegate void FileProcessor(IVcsProvider provider, FileSystemPath path);

    /// <summary>
    /// Saves all in-memory documents first. It then collects the leaves under the roots, drops
    /// those that IsValidToCommit rejects and groups the rest by provider. For example, take a.cs
    /// (provider A, MODIFIED), b.cs (provider A, excluded) and c.cs (provider B, ADDED): A
    /// processes only a.cs and B processes c.cs, each inside its own transaction when that provider
    /// has one.
    /// </summary>
    private void DoProcessFiles(CommitNode[] roots, FileProcessor processor)
    {
      InMemoryChangeManager.Instance.SaveAll();
      CommitTarget[] targets = myModel.GetLeafs(roots);
      Hashtable targetsByProvider = new Hashtable();
      foreach (CommitTarget target in targets)
      {
        if (!IsValidToCommit(target))
          continue;
        IVcsProvider provider = myModel.GetProviderFor(target);
        if (!targetsByProvider.ContainsKey(provider))
          targetsByProvider[provider] = new ArrayList();
        ((ArrayList)targetsByProvider[provider]).Add(target);
      }

      foreach (DictionaryEntry entry in targetsByProvider)
      {
        IVcsProvider provider = (IVcsProvider) entry.Key;
        ArrayList targetsForProvider = (ArrayList) entry.Value;
        // If an exception occurs partway through, CommitTransaction is not called for that
        // provider. A VcsCancelException is ignored quietly, a VcsException is shown, and in both
        // cases the loop moves on to the next provider.
        try	
        {
          IVcsTransactionProvider transactionProvider = provider.TransactionProvider;
          if (transactionProvider != null)
          {
            transactionProvider.StartTransaction();
          }
          foreach (CommitTarget target in targetsForProvider)
          {
            processor(provider, target.Path);
          }
          if (transactionProvider != null)
          {
            transactionProvider.CommitTransaction();
          }
        }
        catch(VcsCancelException)
        {
          // do nothing
        }
        catch(VcsException e)
        {
          VcsErrorReporter.Show(e);      
        }
      }      
    }

    /// <summary>
    /// Every file in the batch is committed with the same description text.
    /// </summary>
    private void CommitProcessor(IVcsProvider provider, FileSystemPath path)
    {
      provider.FileProvider.Commit(path, textBoxDescription.Text);
    }
    private void DoCommit(CommitNode[] roots)
    {
      DoProcessFiles(roots, new FileProcessor(CommitProcessor));
    }
    

    private void RollbackProcessor(IVcsProvider provider, FileSystemPath path)
    {
      provider.HistoryProvider.RollbackLocalChanges(path);
    }
    private void DoRollback(CommitNode[] roots)
    {
      DoProcessFiles(roots, new FileProcessor(RollbackProcessor));
    }
    
    /// <summary>
    /// Each instance serves one action id. Refresh computes the enabled flag from the current
    /// selection, and Update only reports the cached value, so the two must be called in that order
    /// to stay current.
    /// </summary>
    private class LocalActionHandler : IActionHandler
    {
      private readonly VisualCommit myVisualCommit;
      private readonly string myActionId;
      
      private bool myEnabled = false;
      public LocalActionHandler(VisualCommit visualCommit, string actionId)
      {
        myVisualCommit = visualCommit;
        myActionId = actionId;
      }

      /// <summary>
      /// Also syncs the View Unknown check mark with the setting on every update.
      /// </summary>
      public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
      {
        if (myActionId == viewUnknownActionId)
          ((CheckedActionPresentation) presentation).Checked = CommitSettings.GetInstance(myVisualCommit.mySolution).ViewUnknownFiles;

        return myEnabled;
      }

      public void Refresh()
      {
        CommitNode[] selectedNodes = myVisualCommit.panelTrees.Selection;
        ExcludedFromCommit component = ExcludedFromCommit.GetInstance(myVisualCommit.mySolution);
        CommitTarget[] leafs = myVisualCommit.myModel.GetLeafs(selectedNodes);
        // Exclude is enabled when any selected leaf is not yet excluded, and include when any is
        // excluded. With two leaves, one excluded and one not, both actions are enabled.
        if (myActionId == excludeActionId)
        {
          myEnabled = false;
          foreach (CommitTarget leaf in leafs)
            if (!component.IsExcluded(leaf.Path))
            {
              myEnabled = true;
              break;
            }
        }
        else if (myActionId == includeActionId)
        {
          myEnabled = false;
          foreach (CommitTarget leaf in leafs)
            if (component.IsExcluded(leaf.Path))
            {
              myEnabled = true;
              break;
            }
        }
        else if (myActionId == refreshActionId)
        {
          myEnabled = true;
        }
        else if (myActionId == diffActionId)
        {
          // Diff needs exactly one selected node that resolves to a single leaf whose status is
          // MODIFIED or CONFLICT.
          myEnabled = selectedNodes.Length == 1 && leafs.Length == 1 &&
                      (leafs[0].Status == VcsItemStatus.MODIFIED || leafs[0].Status == VcsItemStatus.CONFLICT);
        }
        else if (myActionId == viewUnknownActionId)
        {
          // always enabled
          myEnabled = true;
        }
        else if (myActionId == rollbackActionId || myActionId == commitActionId)
        {
          // Enabled only if at least one leaf is valid and none is invalid, so an empty selection
          // disables both actions. Leaves that are MODIFIED and CONFLICT give allValid false,
          // which disables commit even though DoProcessFiles would simply skip the conflicted
          // file.
          bool allValid = true;
          bool hasValid = false;
          foreach (CommitTarget leaf in leafs)
            if (myVisualCommit.IsValidToCommit(leaf))
              hasValid = true;
            else
              allValid = false;
          myEnabled = allValid && hasValid;
        }
      }
      
      /// <summary>
      /// Runs the action chosen by myActionId on the current tree selection. Actions that change
      /// files or settings rebuild the model afterwards.
      /// </summary>
      public void Execute(IDataContext context, DelegateExecute nextExecute)
      {
        CommitNode[] selectedNodes = myVisualCommit.panelTrees.Selection;
        if (myActionId == excludeActionId || myActionId == includeActionId)
        {
          bool exclude = myActionId == excludeActionId;
          ExcludedFromCommit component = ExcludedFromCommit.GetInstance(myVisualCommit.mySolution);
          foreach (CommitTarget target in myVisualCommit.myModel.GetLeafs(selectedNodes))
            component.SetExcluded(target.Path, exclude);
          // Exclusion does not change the model, so only a redraw and a refresh of the handlers
          // are needed, because exclude and include depend on the set.
          myVisualCommit.panelTrees.UpdateAll();
          myVisualCommit.OnSelectionChanged();
        }
        else if (myActionId == refreshActionId)
        {
          myVisualCommit.ReScan();
        }
        else if (myActionId == diffActionId)
        {
          CommitTarget[] leafs = myVisualCommit.myModel.GetLeafs(selectedNodes);
          Logger.Assert(selectedNodes.Length == 1 && leafs.Length == 1);
          LocalChangesDiff.Show(myVisualCommit.mySolution, myVisualCommit.myModel.GetProviderFor(leafs[0]), leafs[0].Path);
        }
        else if (myActionId == viewUnknownActionId)
        {
          CommitSettings commitSettings = CommitSettings.GetInstance(myVisualCommit.mySolution);
          // Toggles the setting first, so that ReScan rebuilds the model with the new value.
          commitSettings.ViewUnknownFiles = !commitSettings.ViewUnknownFiles;
          myVisualCommit.ReScan();
        }
        else if (myActionId == rollbackActionId)
        {
          myVisualCommit.DoRollback(selectedNodes);
          myVisualCommit.ReScan();
        }
        else if (myActionId == commitActionId)
        {
          myVisualCommit.DoCommit(selectedNodes);
          myVisualCommit.ReScan();
        }
      }
    }

    /// <summary>
    /// Excluded paths are never valid. Otherwise only ADDED, DELETED and MODIFIED qualify, so
    /// CONFLICT can be diffed but not committed or rolled back.
    /// </summary>
    private bool IsValidToCommit(CommitTarget target)
    {
      if (ExcludedFromCommit.GetInstance(mySolution).IsExcluded(target.Path))
        return false;
      return (
        target.Status == VcsItemStatus.ADDED ||
        target.Status == VcsItemStatus.DELETED ||
        target.Status == VcsItemStatus.MODIFIED
        );      
    }
    
    /// <summary>
    /// Runs the inline action on the node's path, then rebuilds, since the action may have changed
    /// the files' VCS status.
    /// </summary>
    private void OnTreeInlineAction(CommitNode node, CommitTargetActionDescription actionDescription)
    {
      actionDescription.Action(node.FullPath);
      ReScan();
    }

    /// <summary>
    /// Shows the whole local action group at the current cursor position, so the menu uses the same
    /// enabled states as the toolbar.
    /// </summary>
    private void OnPopupMenu(CommitNode node)
    {
      ActionManager.Instance.ShowContextMenu(myLocalActionGroup, this, Control.MousePosition);
    }

    /// <summary>
    /// Rebuilds the model before UpdateAll so that the tree shows fresh data, and refreshes the
    /// handlers last so they see the new leaves.
    /// </summary>
    private void ReScan()
    {
      myModel.Build(CommitSettings.GetInstance(mySolution).ViewUnknownFiles);
      panelTrees.UpdateAll();
      OnSelectionChanged();
    }
  }
}
