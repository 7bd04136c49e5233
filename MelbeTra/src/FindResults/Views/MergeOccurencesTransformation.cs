/*
 * Wraps a base ITreeBuilder and exposes its tree with every OccurenceNode that shares a file
 * location and line merged into one CompositeOccurenceNode. The base tree is copied into a private
 * PermanentTreeStructure, then kept in step by handling the base's add, remove and update events
 * and raising matching events for the merged tree. Three collections link occurrences to
 * composites: by node, by location and line, and a creation-order list used to undo the merge.
 * While disabled, the base tree and its events pass through unchanged, and selection is mapped
 * from an occurrence to its composite only while enabled.
 */
namespace MelbeTra.FindResults.Views {
  using System;
  using System.Collections;

  using JetBrains.MelbeTra.IDE.Search.FindResults;
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.UI;
  
  using Nodes;

  #region IMelbeTra.Core imports
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Psi;
  #endregion

  public class MergeOccurencesTransformation : ITreeStructureTransformation, ITreeBuilder {
    #region Nested types
    /// <summary>
    /// Merge key; two keys are equal when file string and line match. Equals and GetHashCode call
    /// methods on the file, so a null location throws.
    /// </summary>
    private class ProjectLine
    {
      private string myFile;
      private int myLine;

      public string File { get { return myFile; } }
      public int Line { get { return myLine; } }

      public ProjectLine(string file, int line)
      {
        myFile = file;
        myLine = line;
      }
      
      public override bool Equals(object obj)
      {
        ProjectLine other = obj as ProjectLine;
        if (other == null) return false;
        return myFile.Equals(other.File) && myLine.Equals(other.Line);
      }

      public override int GetHashCode()
      {
        return 29*myFile.GetHashCode() + myLine.GetHashCode();
      }
    }

    #endregion

    private ITreeBuilder myBuilder;
    private bool myIsEnabled;
    
    private PermanentTreeStructure myTreeStructure;
    /// <summary>
    /// Maps each merged occurrence to its composite, used to route removals, updates and selection.
    /// </summary>
    private Hashtable myComposites;
    /// <summary>
    /// Maps a location-and-line key to the composite collecting that line's occurrences.
    /// </summary>
    private Hashtable myLinesToComposites;
    /// <summary>
    /// Composites in creation order, walked by RollbackToBase to restore the original occurrences.
    /// </summary>
    private ArrayList myCompositesList;

    private object mySelectedNode;
    
    /// <summary>
    /// The base tree is converted before the base events are hooked up. No handler can be attached
    /// to this object yet, so the NODE_ADDED events raised during this first conversion reach no
    /// one.
    /// </summary>
    public MergeOccurencesTransformation(ITreeBuilder builder) {
      myBuilder = builder;
      myTreeStructure = new PermanentTreeStructure();
      myComposites = new Hashtable();
      myLinesToComposites = new Hashtable();
      myCompositesList = new ArrayList();
      myIsEnabled = true;
      ConvertBaseTree(false);
      myBuilder.TreeStructureChanged += OnTreeStructureChanged;
      myBuilder.SelectionChanged += OnSelectionChanged;
    }

    public ITreeBuilder BaseBuilder {
      get { return myBuilder; }
    }

    #region ITransformation Members
    
    /// <summary>
    /// Enabling rebuilds from the base in diff mode; disabling undoes the merge. Assigning the
    /// current value changes nothing.
    /// </summary>
    public bool Enabled {
      get { return myIsEnabled; }
      set {
        if (myIsEnabled != value) {
          if (value) ConvertBaseTree(true);
          else RollbackToBase();
        }
        myIsEnabled = value;
      }
    }

    #endregion

    #region ITreeBuilder Members

    public TreeStructure TreeStructure {
      get { return myIsEnabled? myTreeStructure : myBuilder.TreeStructure; }
    }

    public event TreeStructureChangedEventHandler TreeStructureChanged;

    /// <summary>
    /// Sets the flag first and walks each root depth first, so every parent is added before its
    /// children.
    /// </summary>
    private void ConvertBaseTree(bool diffFromBase) {
      myIsEnabled = true;
      foreach (object node in myBuilder.TreeStructure.GetRoots()) {
        ConvertNodeWithSubtree(node, diffFromBase);
      }
    }
    
    private void ConvertNodeWithSubtree(object node, bool diffFromBase) {
      ConvertNode(node, diffFromBase);
      foreach (object subNode in myBuilder.TreeStructure.GetChildren(node)) {
        ConvertNodeWithSubtree(subNode, diffFromBase);
      }
    }
    
    private void ConvertNode(object node, bool diffFromBase) {
      object parent = myBuilder.TreeStructure.GetParent(node);
      myTreeStructure.Add(parent, node);
      
      OccurenceNode occurence = node as OccurenceNode;
      if (occurence != null) {
        int line = occurence.Coords.Line;
        string location = occurence.Location;
        ProjectLine key = new ProjectLine(location, line);
        
        CompositeOccurenceNode composite = myLinesToComposites[key] as CompositeOccurenceNode;

        if (diffFromBase) {
          InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(node, TreeStructureChange.NODE_REMOVED));
        }
        myTreeStructure.Remove(parent, node);

        if (composite == null) {
          composite = new CompositeOccurenceNode(occurence);
          myCompositesList.Add(composite);
          myLinesToComposites[key] = composite;
          myTreeStructure.Add(parent, composite);
          InvokeTreeStructureChanged(
            new TreeStructureChangedEventArgs(composite, TreeStructureChange.NODE_ADDED));
        } else {
          composite.Add(occurence);
          InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(
            composite, TreeStructureChange.NODE_UPDATED));
        }
        myComposites[node] = composite;
      } else {
        if (!diffFromBase) {
          InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(node, TreeStructureChange.NODE_ADDED));
        }
      }
    }

    /// <summary>
    /// Each composite is swapped for its occurrences under the same parent, with removed and added
    /// events. The maps are then cleared and the tree replaced by an empty one, which the next
    /// enable rebuilds.
    /// </summary>
    private void RollbackToBase() {
      foreach (CompositeOccurenceNode composite in myCompositesList) {
        object parent = myTreeStructure.GetParent(composite);
        InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(
          composite, TreeStructureChange.NODE_REMOVED));
        myTreeStructure.Remove(parent, composite);
        foreach (IOccurenceNode occurence in composite.Occurences) {
          myTreeStructure.Add(parent, occurence);
          InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(
            occurence, TreeStructureChange.NODE_ADDED));
        }
      }

      myComposites.Clear();
      myLinesToComposites.Clear();
      myCompositesList.Clear();
      myTreeStructure = new PermanentTreeStructure();
    }
    
    /// <summary>
    /// A merged occurrence leaves its composite. The composite itself is removed and unregistered
    /// only once empty; its key is rebuilt from the occurrence's location and line, matching the
    /// insertion key. Nodes with no composite are removed under their parent from the base tree.
    /// </summary>
    private void RemoveNode(object node) {
      if (node is OccurenceNode) {
        OccurenceNode occurence = (OccurenceNode)node;
        CompositeOccurenceNode composite = (CompositeOccurenceNode)myComposites[node];
        if (composite != null) {
          composite.Remove(occurence);
          if (composite.Occurences.Count == 0) {
            InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(
              composite, TreeStructureChange.NODE_REMOVED));
            myTreeStructure.Remove(myTreeStructure.GetParent(composite), composite);
            myCompositesList.Remove(composite);
            int line = occurence.Coords.Line;
            string location = occurence.Location;
            ProjectLine key = new ProjectLine(location, line);
            myLinesToComposites.Remove(key);
          } else {
            InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(
              composite, TreeStructureChange.NODE_UPDATED));
          }
          return;
        }
      }
      InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(node, TreeStructureChange.NODE_REMOVED));
      myTreeStructure.Remove(myBuilder.TreeStructure.GetParent(node), node);
    }

    /// <summary>
    /// An update to a merged occurrence is reported as an update of its composite.
    /// </summary>
    private void UpdateNode(object node) {
      CompositeOccurenceNode composite = myComposites[node] as CompositeOccurenceNode;
      if (composite != null) {
        InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(
          composite, TreeStructureChange.NODE_UPDATED));
      } else {
        InvokeTreeStructureChanged(new TreeStructureChangedEventArgs(
          node, TreeStructureChange.NODE_UPDATED));
      }
    }
        
    /// <summary>
    /// While disabled, base events are forwarded unchanged; change kinds other than these three are
    /// ignored.
    /// </summary>
    private void OnTreeStructureChanged(object sender, TreeStructureChangedEventArgs e) {
      if (!myIsEnabled) {
        InvokeTreeStructureChanged(e);
        return;
      }

      switch (e.Change) {
        case TreeStructureChange.NODE_ADDED: ConvertNode(e.Node, false); break;
        case TreeStructureChange.NODE_REMOVED: RemoveNode(e.Node); break;
        case TreeStructureChange.NODE_UPDATED: UpdateNode(e.Node); break;
      }
    }

    private void InvokeTreeStructureChanged(TreeStructureChangedEventArgs e) {
      if (TreeStructureChanged != null) {
        TreeStructureChanged(this, e);
      }
    }

    #endregion
    
    #region ISelectionProvider Members

    /// <summary>
    /// The setter stores the value and raises SelectionChanged; nothing is passed to the base
    /// builder.
    /// </summary>
    public object SelectedNode {
      get { return mySelectedNode; }
      set {
        mySelectedNode = value;
        InvokeSelectionChanged();
      }
    }

    public event EventHandler SelectionChanged;

    private void InvokeSelectionChanged() {
      if (SelectionChanged != null) {
        SelectionChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// An occurrence selected in the base becomes its composite; with no entry the Hashtable lookup
    /// yields null.
    /// </summary>
    private void OnSelectionChanged(object sender, EventArgs e) {
      mySelectedNode = myBuilder.SelectedNode;
      if (mySelectedNode is IOccurenceNode && myIsEnabled) {
        mySelectedNode = myComposites[mySelectedNode];
      }
      InvokeSelectionChanged();
    }
    #endregion
  }
}
