/*
 * Builds the tree shown by the commit dialog. Build runs pending file-system tracker changes, asks
 * each distinct provider of the solution's projects for its commit targets, and places the shown
 * targets under nodes for their project items or parent folders, rooted at one solution node. The
 * model serves the tree control through IAbstractTreeStructure, maps chosen nodes back to targets
 * with GetLeafs, and finds a target's provider through per-provider target sets filled while
 * collecting. Build must run before Root, Providers, GetLeafs or GetProviderFor give results.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.UI.RichText;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.SCI;

namespace JetBrains.MelbeTra.Vcs.Commit
{
  internal class CommitModel : IAbstractTreeStructure
  {
    private readonly ISolution mySolution;
    /// <summary>
    /// Holds every target from the last Build, including unknown ones left out of the tree.
    /// GetLeafs searches it, so it is null until Build runs.
    /// </summary>
    private CommitTarget[] myAllCommitTargets = null;
    private SolutionNode mySolutionNode = null;
    /// <summary>
    /// Maps each path to the node created for it, so repeated or nested paths reuse one node
    /// instead of adding duplicate children.
    /// </summary>
    private Hashtable myPathToNode = new Hashtable();
    /// <summary>
    /// Keys are providers and values are HashSets of that provider's targets. CollectTargets fills
    /// it, and Providers and GetProviderFor read it.
    /// </summary>
    private Hashtable myProviders = new Hashtable();

    public CommitModel(ISolution solution)
    {
      mySolution = solution;
    }

    public ISolution Solution
    {
      get { return mySolution; }
    }

    /// <summary>
    /// Each provider is queried once: projects sharing a provider add it to the set only once, so
    /// its targets are not listed twice.
    /// </summary>
    private CommitTarget[] CollectTargets()
    {
      ArrayList targets = new ArrayList();
      HashSet providers = new HashSet();
      foreach (IProject project in mySolution.GetAllProjects())
      {
        providers.Add(VcsManager.GetInstance(mySolution).GetProvider(project));
      }

      // Cleared so that providers no longer in use drop out after a rebuild.
      myProviders.Clear();
      foreach (IVcsProvider provider in providers)
      {
        CommitTarget[] targetsOfProvider = provider.FileProvider.CommitTargets;
        myProviders[provider] = new HashSet(targetsOfProvider);
        targets.AddRange(targetsOfProvider);
      }

      return (CommitTarget[]) targets.ToArray(typeof(CommitTarget));
    }

    /// <summary>
    /// Rebuilds from scratch, replacing the solution node and the path map, so nodes from an
    /// earlier Build are no longer reachable from Root.
    /// </summary>
    public void Build(bool includeUnknown)
    {
      FileSystemTracker.Instance.CommitChanges(new JetBrains.MelbeTra.Shell.Progress.SimpleTaskExecutor());
      myAllCommitTargets = CollectTargets();
      myPathToNode.Clear();

      mySolutionNode = new SolutionNode(this, mySolution);
      foreach (CommitTarget target in myAllCommitTargets)
      {
        // When includeUnknown is false, UNKNOWN targets stay in myAllCommitTargets but get no node
        // of their own.
        if (!includeUnknown) 
        {
          if (target.Status == VcsItemStatus.UNKNOWN)
          {
            continue;
          }
        }
        // Only the target's own node receives status and actions. Nodes created only as its
        // ancestors keep a null status.
        CommitNode targetNode = Add(target.Path);
        targetNode.InlineActions = target.InlineActions;
        targetNode.Status = target.Status;
      }
    }

    /// <summary>
    /// Resolves a path to a node recursively. An existing node is reused; a project item's path
    /// goes to the project-item overload; the solution's folder maps to the solution node; anything
    /// else becomes a file node under its parent directory's node. For example, with
    /// C:\Sln\Lib\x.txt where neither Lib nor x.txt is a project item: C:\Sln resolves to the
    /// solution node, Lib is added under it, and then x.txt is added under Lib.
    /// </summary>
    private CommitNode Add(FileSystemPath path)
    {
      if (myPathToNode.ContainsKey(path))
      {
        return (CommitNode) myPathToNode[path];
      }

      IProjectItem projectItem = mySolution.FindProjectItem(path.FullPath);
      if (projectItem != null)
      {
        return Add(projectItem);
      }

      // The solution's folder is the solution node (where the solution has no project of its own files).
      if (path.Equals(new FileSystemPath(mySolution.SolutionFilePath).Directory))
      {
        return mySolutionNode;
      }

      CommitNode parent = Add(path.Directory);
      FileCommitNode fileCommitNode = new FileCommitNode(this, parent, path);
      // The node is registered only after its parent chain exists, so the map never holds a node
      // whose parent is missing.
      myPathToNode[path] = fileCommitNode;
      return fileCommitNode;
    }

    /// <summary>
    /// Mirrors the project hierarchy. Parents are added first through GetParent, items without a
    /// parent hang off the solution node, and the solution project itself is the solution node
    /// rather than a child of it.
    /// </summary>
    private CommitNode Add(IProjectItem projectItem)
    {
      FileSystemPath path = new FileSystemPath(projectItem.Location);
      if (myPathToNode.ContainsKey(path))
      {
        return (CommitNode)myPathToNode[path];
      }

      if (projectItem is IProject && (IProject) projectItem == mySolution.SolutionProject)
      {
        return mySolutionNode;
      }

      CommitNode parent = null;
      if (projectItem.GetParent() == null)
      {
        parent = mySolutionNode;
      }
      else 
      {
        parent = Add(projectItem.GetParent());
      }

      ProjectItemCommitNode itemNode = new ProjectItemCommitNode(this, parent, projectItem);
      myPathToNode[path] = itemNode;
      return itemNode;
    }

    /// <summary>
    /// Returns a fresh array of the providers from the last collection. Its order follows the
    /// Hashtable and is not fixed.
    /// </summary>
    public IVcsProvider[] Providers
    {
      get
      {
        IVcsProvider[] providers = new IVcsProvider[myProviders.Count];
        myProviders.Keys.CopyTo(providers, 0);
        return providers;
      }
    }

    /// <summary>
    /// Collects each given node's matching target plus those of all its descendants. The HashSets
    /// drop repeats when the roots overlap: choosing a folder and a file inside it yields that
    /// file's target once.
    /// </summary>
    public CommitTarget[] GetLeafs(CommitNode[] roots)
    {
      HashSet targets = new HashSet();
      HashSet visited = new HashSet();
      GetLeafsInternal(roots, targets, visited);

      return (CommitTarget[])targets.ToArray(typeof(CommitTarget));
    }

    private void GetLeafsInternal(CommitNode[] roots, HashSet targets, HashSet visited)
    {
      foreach (CommitNode root in roots)
      {
        if (visited.Contains(root))
        {
          continue;
        }

        visited.Add(root);

        FileSystemPath fullPath = root.FullPath;
        // A node maps to at most one target, the first whose path equals its FullPath. Ancestor
        // nodes with no target of their own add nothing.
        for (int k = 0; k < myAllCommitTargets.Length; k++)
        {
          CommitTarget candidate = myAllCommitTargets[k];
          if (candidate.Path == fullPath)
          {
            targets.Add(candidate);
            break;
          }
        }

        GetLeafsInternal((CommitNode[]) root.Children.ToArray(typeof(CommitNode)), targets, visited);
      }
    }

    /// <summary>
    /// Searches the provider sets linearly and returns null when no provider of the last build
    /// reported the target.
    /// </summary>
    public IVcsProvider GetProviderFor(CommitTarget target)
    {
      foreach (DictionaryEntry entry in myProviders)
      {
        IVcsProvider candidate = (IVcsProvider) entry.Key;
        HashSet providerTargets = (HashSet) entry.Value;
        if (providerTargets.Contains(target))
        {
          return candidate;
        }
      }

      return null;
    }

    #region IAbstractTreeStructure
    public object Root
    {
      get { return mySolutionNode; }
    }

    public ICollection GetChildren(object item)
    {
      // Returns the node's live Children list, not a copy.
      return ((CommitNode) item).Children;
    }

    public bool AreChildrenEquivalent(object child1, object child2)
    {
      // Uses CommitNode.Equals, which compares name, path and status, so a node whose status
      // changed counts as a different item to the tree.
      return object.Equals(child1, child2);
    }

    public int GetChildEquivalenceHashCode(object child)
    {
      // Hashes by FullPath only, which agrees with Equals because equal nodes share a path.
      return child.GetHashCode();
    }

    public object SaveItem(object item)
    {
      return item;
    }

    public object RestoreItem(object o)
    {
      return o;
    }

    public bool CanHaveChildren(object item)
    {
      // Build creates all children up front, so a node with none is treated as a leaf.
      return ((CommitNode) item).Children.Count > 0;
    }

    public bool IsInitiallyExpanded(object item)
    {
      return true;
    }
    
    public bool AutoExpandSingleChild
    {
      get { return true; }
    }
    #endregion
  }

  /// <summary>
  /// Base tree node. Its constructor links it into the parent's Children, so creating nodes is what
  /// builds the tree; subclasses supply the name, path and icon.
  /// </summary>
  abstract class CommitNode
  {
    private readonly CommitModel myModel;
    private readonly CommitNode myParent;
    /// <summary>
    /// Stored as object so that null can mean "no status", which HasStatus tests. Read Status only
    /// when HasStatus is true, because unboxing null into the enum throws.
    /// </summary>
    private object myStatus = null;
    private ArrayList myChildren = new ArrayList();
    private CommitTargetActionDescription[] myInlineActions = null;
    
    public CommitNode(CommitModel model, CommitNode parent)
    {
      myModel = model;
      myParent = parent;
      if (myParent != null)
      {
        myParent.myChildren.Add(this);
      }
    }

    public CommitTargetActionDescription[] InlineActions
    {
      get { return myInlineActions; }
      set { myInlineActions = value; }
    }
    
    public VcsItemStatus Status
    {
      get { return (VcsItemStatus) myStatus; }
      set { myStatus = value; }
    }
    
    public bool HasStatus
    {
      get { return myStatus != null; }
    }

    /// <summary>
    /// isLocal selects between two renderings of the same node. On the non-local side, ADDED and
    /// UNKNOWN items get empty text; on the local side, DELETED and EXTERNALLY_DELETED items are
    /// struck out. Text colour always comes from the status.
    /// </summary>
    public RichText GetPresentation(bool isLocal)
    {
      RichText text = new RichText(string.Empty, new RichTextParameters(SystemInformation.MenuFont));
      
      // A status-less node, such as an ancestor created for a target, shows its name in grey bold
      // italic with no status colour.
      if (myStatus == null)
      {
        text.Append(NodeName, new TextStyle(FontStyle.Bold | FontStyle.Italic, SystemColors.GrayText, Color.Transparent));
        return text;
      }

      VcsItemStatus status = (VcsItemStatus) myStatus;
      string nodeName = NodeName;
      FontStyle fontStyle = FontStyle.Regular;
      switch (status) 
      {
        case VcsItemStatus.ADDED:
          if (!isLocal)
          {
            nodeName = string.Empty;
          }
          break;

        case VcsItemStatus.EXTERNALLY_DELETED:
        case VcsItemStatus.DELETED:
          if (isLocal)
          {
            fontStyle = FontStyle.Strikeout;
          }
          break;

        case VcsItemStatus.UNKNOWN:
          if (!isLocal)
          {
            nodeName = string.Empty;
          }
          break;
      }

      // Exclusion from commit overrides the style chosen above and strikes the name out in every
      // status.
      if (ExcludedFromCommit.GetInstance(myModel.Solution).IsExcluded(FullPath))
      {
        fontStyle = FontStyle.Strikeout;
      }

      text.Append(nodeName, new TextStyle(fontStyle, VcsStatusPresentationManager.Instance.StatusColor(status), Color.Transparent));
      
      return text;
    }
    
    public Color BackColor
    {
      get 
      {
        // Gives an empty colour for status-less nodes and light grey for excluded nodes; otherwise
        // the colour comes from the status.
        if (!HasStatus)
        {
          return Color.Empty;
        }

        if (ExcludedFromCommit.GetInstance(myModel.Solution).IsExcluded(FullPath))
        {
          return Color.LightGray;
        }
        
        return VcsStatusPresentationManager.Instance.BackColor(Status);
      }
    }

    public ArrayList Children
    {
      get { return myChildren; }
    }

    /// <summary>
    /// Two nodes are equal when name, path and status all match; a non-CommitNode is never equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      CommitNode another = obj as CommitNode;
      if (another == null)
      {
        return false;
      }

      if ((NodeName != another.NodeName) || !FullPath.Equals(another.FullPath))
      {
        return false;
      }

      return Equals(myStatus, another.myStatus);
    }

    public override int GetHashCode()
    {
      return FullPath.GetHashCode();
    }


    public abstract Image Image { get; }
    public abstract string NodeName { get; }
    public abstract FileSystemPath FullPath { get; }

    internal class Presenter : ITreeStructurePresenter
    {
      private readonly bool myIsLocal;

      public Presenter(bool isLocal) 
      {
        myIsLocal = isLocal;
      }

      public void UpdateNode(IAbstractTreeNode node, object item)
      {
        DevExpressTreeNode treeNode = (DevExpressTreeNode) node;
        CommitNode commitNode = (CommitNode)item;
        // Clears earlier content first, because the same tree node is refilled on each update.
        treeNode.ClearAll();
        treeNode.RichText = commitNode.GetPresentation(myIsLocal);
        treeNode.RowBackColor = commitNode.BackColor;
        // Empty text, from the non-local rule above, gets a bitmap 1 pixel wide and of typical
        // icon height in place of the icon.
        if (treeNode.RichText.Length > 0)
        {
          treeNode.AddImage(commitNode.Image);
        }
        else
        {
          treeNode.AddImage(new Bitmap(1, Shell.Shell.Instance.ModelIconsManager.TypicalImageSize.Height));
        }
      }

      public void DisposeNode(IAbstractTreeNode node)
      {
        ((IPresentableTreeNode) node).ClearAll();
      }
    }
  }

  class SolutionNode : CommitNode
  {
    private readonly ISolution mySolution;
    public SolutionNode(CommitModel model, ISolution solution) : base(model, null)
    {
      mySolution = solution;
    }
    
    public override string NodeName
    {
      get { return mySolution.Name; }
    }

    public override FileSystemPath FullPath
    {
      get { return FileSystemPath.Empty; }
    }

    public override Image Image
    {
      get { return Shell.Shell.Instance.ModelIconsManager.GetFileImage(mySolution.SolutionFilePath); }
    }
  }

  class FileCommitNode : CommitNode
  {
    private readonly FileSystemPath myPath;

    public FileCommitNode(CommitModel model, CommitNode parent, FileSystemPath path)
      : base(model, parent)
    {
      myPath = path;
    }

    public override string NodeName
    {
      get { return myPath.Name; }
    }

    public override FileSystemPath FullPath
    {
      get { return myPath; }
    }

    public override Image Image
    {
      get { return Shell.Shell.Instance.ModelIconsManager.GetFileImage(myPath.FullPath); }
    }
  }

  class ProjectItemCommitNode : CommitNode
  {
    private readonly IProjectItem myProjectItem;

    public ProjectItemCommitNode(CommitModel model, CommitNode parent, IProjectItem projectItem)
      : base(model, parent)
    {
      myProjectItem = projectItem;
    }

    public override string NodeName
    {
      get { return myProjectItem.Name; }
    }

    public override FileSystemPath FullPath
    {
      // Builds a new FileSystemPath from Location on each read.
      get { return new FileSystemPath(myProjectItem.Location); }
    }

    public override Image Image
    {
      get { return Shell.Shell.Instance.ModelIconsManager.GetFileImage(myProjectItem.Location); }
    }
  }

}
