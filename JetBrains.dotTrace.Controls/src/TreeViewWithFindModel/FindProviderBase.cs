/*
 * Base for find-by-signature navigation in tree views. GetFindBySignatureTask stores the signature
 * and returns a task. Running the task marks every matching key, opens the paths to them, lists
 * the marked rows in display order and focuses the first one. GotoNextFindedNode and
 * GotoPreviousFindedNode then cycle through that list with wraparound until ClearFoundNodes resets
 * it. Subclasses say how keys for a signature are found and how a key's path is opened.
 */
using System;
using System.Collections;
using JetBrains.dotTrace.Components;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;


namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  public abstract class FindProviderBase: IFindProvider, IStatusProvider
  {
    public FindProviderBase(ITreeViewControl parent)
    {
      ParentTreeViewControl = parent;
    }

    protected ITreeViewControl ParentTreeViewControl;

    /// <summary>
    /// The signature is kept in a field that the task reads when it runs, so calling this again
    /// before an earlier task runs changes what that task looks for.
    /// </summary>
    public TaskWithProgress GetFindBySignatureTask(FunctionSignature signature)
    {
      this.mySignature =  signature;
      return new TaskWithProgress(this.FindBySignature);
    }
    
    /// <summary>
    /// The task: the keys of the signature replace the marks, the paths to them are opened, and the first hit in
    /// display order is focused.
    /// </summary>
    private object FindBySignature(IProgressIndicator progress)
    {
      IProfilerTreePresenter presenter = ParentTreeViewControl.DevExpressTreePresenter;
      presenter.RemoveAllMarksKey();
      foreach (object key in FindKeysBySignatureInternal(mySignature))
      {
        presenter.MarkKey(key);
        FindAndExpandNodeWhatContain(key);
      }
      // Starting at -1 makes the first GotoNextFindedNode land on index 0.
      myCurrentFindedNodes = new ArrayList();
      myCurrentFindedNodesPositionOnEnumeration = -1;
      // The list is built from the marked-node container's root, after all paths have been opened,
      // so newly expanded rows are included.
      CreateSortedListOfFindedNode(ParentTreeViewControl.GetMarkedNodeContainer().Root);
      ParentTreeViewControl.GetMarkedNodeContainer().RaiseMarkedNodesChanged();
      if (myCurrentFindedNodes.Count > 0)
        GotoNextFindedNode();
      return null;
    }

    protected abstract bool FindAndExpandNodeWhatContain(object key);
    protected bool FindAndExpandNodeWhatContainKeyWithParent(IHierarchicalNodeKey keynode)
    {
      return FindAndExpandNodeWhatContainKeyWithParent(keynode, HierarchicalKeyParentCalculator.Instance);
    }
    /// <summary>
    /// Climbs from the key, stacking keys that have no row yet, until it reaches one that does.
    /// Reaching a null parent means nothing is shown and gives false, and a key that already has a
    /// row needs no work. Example: A shown, B and C not: the stack is C, B, then A; A and B are
    /// expanded, and C is left because a target need not be opened.
    /// </summary>
    protected bool FindAndExpandNodeWhatContainKeyWithParent(object keynode, INodeKeyParentCalculator parenter)
    {
      object key = keynode;
      Stack keyStack = new Stack();
      while (key != null && ParentTreeViewControl.DevExpressTreePresenter.GetExistedNodeFromKey(key) == null)
      {
        keyStack.Push(key);
        key = parenter.GetParentKey(key);
      }
      if (key == null)
      {
        return false;
      }
      if (key == keynode)
      {
        return true;
      }
      keyStack.Push(key);
      // Asynchronous building and marked-node updates are switched off while expanding and
      // restored on both exit paths. The switch lets each Pop find the rows the previous expansion
      // created.
      bool disabled = this.ParentTreeViewControl.GetMarkedNodeContainer().DevExpressMarkedNodeContainerDisabled;
      bool asynchronouslyTree = false;
      if (this.ParentTreeViewControl is IAsyncTreeViewControl)
      {
        asynchronouslyTree = ((IAsyncTreeViewControl)this.ParentTreeViewControl).AsynchronouslyTree;
        ((IAsyncTreeViewControl) this.ParentTreeViewControl).AsynchronouslyTree = false;
      }
      this.ParentTreeViewControl.GetMarkedNodeContainer().DevExpressMarkedNodeContainerDisabled = true;
      while (keyStack.Count > 1)
      {
        DevExpressTreeNode node = ParentTreeViewControl.DevExpressTreePresenter.GetExistedNodeFromKey(keyStack.Pop());
        // The path broke, so settings are restored before failing.
        if (node == null)
        {
          if (this.ParentTreeViewControl is IAsyncTreeViewControl)
          {
            ((IAsyncTreeViewControl)this.ParentTreeViewControl).AsynchronouslyTree = asynchronouslyTree;
          }
          this.ParentTreeViewControl.GetMarkedNodeContainer().DevExpressMarkedNodeContainerDisabled = disabled;
          return false;
        }
        if (!node.Expanded)
        {
          node.Expanded = true;
        }
      }
      if (this.ParentTreeViewControl is IAsyncTreeViewControl)
      {
        ((IAsyncTreeViewControl)this.ParentTreeViewControl).AsynchronouslyTree = asynchronouslyTree;
      }
      this.ParentTreeViewControl.GetMarkedNodeContainer().DevExpressMarkedNodeContainerDisabled = disabled;
      return true;
    }
    
    protected abstract ICollection FindKeysBySignatureInternal(FunctionSignature signature);
    
    protected bool NavigateNodeWhatContain(object key) 
    {
      ParentTreeViewControl.DevExpressTreeControl.FocusNode(ParentTreeViewControl.DevExpressTreePresenter.GetExistedNodeFromKey(key));
      return true;
    }
    
    /// <summary>
    /// True once a search has run, until ClearFoundNodes resets the list.
    /// </summary>
    public bool CanGotoNextFindedNode()
    {
      return myCurrentFindedNodes != null;
    }

    public bool CanGotoPreviousFindedNode()
    {
      return myCurrentFindedNodes != null;
    }

    public void GotoNextFindedNode()
    {
      
      // Wraps forward: with 3 hits, moving on from position 2 reaches 3, which equals Count and
      // resets to 0.
      myCurrentFindedNodesPositionOnEnumeration++;
      if (myCurrentFindedNodesPositionOnEnumeration == myCurrentFindedNodes.Count)
      {
          myCurrentFindedNodesPositionOnEnumeration = 0;
      }
      object key = myCurrentFindedNodes[myCurrentFindedNodesPositionOnEnumeration];
      FindAndExpandNodeWhatContain(key);
      // Expansion runs on the caller's thread, and only focusing is marshalled to the UI thread.
      ParentTreeViewControl.Invoke(new InternalDelegate(NavigateNodeWhatContain), new object[] { key });
    }

    public void GotoPreviousFindedNode()
    {
      // Wraps backward: from 0 the index becomes -1 and jumps to Count - 1.
      myCurrentFindedNodesPositionOnEnumeration--;
      if (myCurrentFindedNodesPositionOnEnumeration == -1)
      {
          myCurrentFindedNodesPositionOnEnumeration = myCurrentFindedNodes.Count - 1;
      }
      object key = myCurrentFindedNodes[myCurrentFindedNodesPositionOnEnumeration];
      FindAndExpandNodeWhatContain(key);
      ParentTreeViewControl.Invoke(new InternalDelegate(NavigateNodeWhatContain), new object[] { key });
    }

    /// <summary>
    /// Drops the list and the signature, so Status falls back to "Ready", and removes every mark
    /// before redrawing.
    /// </summary>
    public void ClearFoundNodes()
    {
      myCurrentFindedNodes = null;
      myCurrentFindedNodesPositionOnEnumeration = -1;
      this.mySignature = null;

      ParentTreeViewControl.DevExpressTreePresenter.RemoveAllMarksKey();
      ParentTreeViewControl.GetMarkedNodeContainer().RaiseMarkedNodesChanged();
      ParentTreeViewControl.DevExpressTreeControl.Refresh();
    }

    private ArrayList myCurrentFindedNodes;
    private int myCurrentFindedNodesPositionOnEnumeration;
    private FunctionSignature mySignature;
    
    /// <summary>
    /// Pre-order walk that enters only expanded nodes, so hits are listed top to bottom as shown.
    /// Each marked row contributes only its first key.
    /// </summary>
    private void CreateSortedListOfFindedNode(DevExpressTreeNode node)
    {
      if (this.ParentTreeViewControl.DevExpressTreePresenter.GetExistedMarkedNodes().Contains(node))
      {
        IEnumerator enumerator = this.ParentTreeViewControl.DevExpressTreePresenter.GetKeysFromNode(node).GetEnumerator();
        enumerator.MoveNext();
        this.myCurrentFindedNodes.Add(enumerator.Current);
      }
      if (node.Expanded)
      {
        foreach (DevExpressTreeNode child in node.Children)
        {
          this.CreateSortedListOfFindedNode(child);
        }
      }
    }

    #region Implementation of IStatusProvider
    public string Status
    {
      get
      {
        // Example: 3 hits for Foo.Bar give "3 call paths for function "Foo.Bar" found." followed
        // by the F3 hint. A single hit or none shows "Ready".
        if (myCurrentFindedNodes != null && mySignature != null && myCurrentFindedNodes.Count > 1)
        {
          string status = String.Format("{0} call paths for function \"{1}\" found. ", myCurrentFindedNodes.Count, mySignature.ClassName + "." + mySignature.FunctionName);
          status += "Press F3/Shift+F3 to walk between them";
          return status;
        }
        return "Ready";
      }
    }
    #endregion

    /// <summary>
    /// Matches NavigateNodeWhatContain so it can be passed to Invoke with the key as its argument.
    /// </summary>
    private delegate bool InternalDelegate(object key);
  }
}
