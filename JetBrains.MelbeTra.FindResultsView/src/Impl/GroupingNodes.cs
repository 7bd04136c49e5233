/*
 * Builds and presents the grouped tree for one section of find results. At construction every item
 * gets one ItemNode, and the first request for children builds the tree: each enabled grouping
 * level, in the fixed order directory, file, namespace, type and member, finds or creates a node
 * under the previous level, and the item goes under the deepest node found. Setting Grouping
 * discards the tree, and the next GetItems rebuilds it from the same ItemNode instances.
 * TypeMemberNode and TypeNode keep element pointers but fix their text and icon when built.
 * TreeStateMemento records expanded nodes and the focused path from a tree control and reapplies
 * them once the tree is rebuilt.
 */
using System;
using System.Collections;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;


namespace JetBrains.MelbeTra.FindResultsView.Impl {

internal class TreeSectionNode : SectionNode {

  private readonly FindResultsViewSection mySection;
  private Grouping myGrouping = Grouping.NONE;
  /// <summary>
  /// Null means the tree is not built yet; GetItems rebuilds it lazily from this state.
  /// </summary>
  private ArrayList myChildren = null;
  /// <summary>
  /// Filled once in the constructor and never rebuilt. Hashtable.Add throws if the section lists
  /// the same item twice. Because Hashtable order is unspecified, root children do not follow the
  /// section's item order.
  /// </summary>
  private Hashtable myItemToNodeMap = new Hashtable();

  /// <summary>
  /// The base constructor runs first; a null grouping throws before any nodes are built.
  /// </summary>
  public TreeSectionNode(FindResultsViewSection section, Grouping grouping, int index)
    : base(section, index) {
    if (grouping == null)
      throw new ArgumentNullException("grouping");
    mySection = section;
    myGrouping = grouping;
    BuildNodes();
  }

  private void BuildNodes() {
    foreach (IFindResultsViewItem item in mySection.Items)
      myItemToNodeMap.Add(item, new ItemNode(item));
  }

  public Grouping Grouping {
    get { return myGrouping; }
    // Clearing myChildren is what forces the next GetItems to regroup the existing item nodes.
    set {
      myGrouping = value;
      myChildren = null;
      DropMergedItems();
      DropCaches();
    }
  }

  protected override ICollection GetItems() {
    if (myChildren == null)
      BuildTree();
    JetBrains.MelbeTra.Util.Logger.Assert(myChildren != null, "myChildren != null");
    return myChildren;
  }

  public override void Add(IFindResultsViewNode node) {
    throw new NotSupportedException();
  }

  /// <summary>
  /// Example: grouping by files and types, with an item in file A inside type T, adds FileNode A at
  /// the root, TypeNode T under it, and the item under T. A level whose value is missing returns
  /// its base node unchanged, so the item lands one level higher; if every enabled level is
  /// skipped, or none is enabled, it goes straight into myChildren.
  /// </summary>
  private void BuildTree() {
    myChildren = new ArrayList();
    foreach (ItemNode itemNode in myItemToNodeMap.Values) {
      IGroupingNode node = null;
      if (myGrouping.IsGroupedByDirectories)
        node = GetDirectoryNode(node, itemNode.Item.Directory);
      if (myGrouping.IsGroupedByFiles)
        node = GetFileNode(node, itemNode.Item.File);
      if (myGrouping.IsGroupedByNamespaces)
        node = GetNamespaceNode(node, GetNamespace(itemNode));
      if (myGrouping.IsGroupedByTypes)
        node = GetTypeNode(node, GetType(itemNode));
      if (myGrouping.IsGroupedByMembers)
        node = GetMemberNode(node, GetMember(itemNode));
      if (node != null)
        node.Add(itemNode);
      else
        myChildren.Add(itemNode);
    }
  }

  /// <summary>
  /// Copies the section's current read, write and merge settings onto each grouping node, only at
  /// the moment it is created.
  /// </summary>
  private void InitializeNode(IGroupingNode groupingNode) {
    groupingNode.ShowReads = ShowReads;
    groupingNode.ShowWrites = ShowWrites;
    groupingNode.MergeOccurences = MergeOccurences;
  }

  /// <summary>
  /// Synthetic members are treated as absent, so they never form a group of their own.
  /// </summary>
  private static ITypeMember GetMember(ItemNode node) {
    ITypeMember member = node.Item.TypeMember;
    if (member == null || member.IsSynthetic())
      return null;
    return member;
  }

  /// <summary>
  /// With no type on the item, falls back to the containing type of its member; a synthetic result
  /// is again treated as absent.
  /// </summary>
  private static ITypeElement GetType(ItemNode node) {
    ITypeElement type = node.Item.TypeElement;
    if (type == null) {
      ITypeMember member = GetMember(node);
      if (member != null)
        type = member.GetContainingType();
    }
    if (type == null || type.IsSynthetic())
      return null;
    return type;
  }

  /// <summary>
  /// Falls back through GetType, so an item with only a member can still be grouped by that
  /// member's namespace.
  /// </summary>
  private static INamespace GetNamespace(ItemNode node) {
    INamespace ns = node.Item.Namespace;
    if (ns == null) {
      ITypeElement type = GetType(node);
      if (type != null)
        ns = type.GetContainingNamespace();
    }
    return ns;
  }

  /// <summary>
  /// Nodes are matched by reference equality on the resolved member, with a linear scan of the base
  /// node's children, or of the root list when there is no base.
  /// </summary>
  private IGroupingNode GetMemberNode(IGroupingNode baseNode, ITypeMember typeMember) {
    if (typeMember == null || !typeMember.IsValid())
      return baseNode;
    ICollection children;
    if (baseNode != null)
      children = baseNode.GetChildren();
    else
      children = myChildren;
    foreach (IFindResultsViewNode childNode in children) {
      TypeMemberNode memberNode = childNode as TypeMemberNode;
      if (memberNode != null && memberNode.TypeMember == typeMember)
        return memberNode;
    }
    // A qualified name is shown only when no type level sits above, and namespace-qualified types
    // only when neither a namespace nor a type level does.
    TypeMemberNode result = new TypeMemberNode(typeMember, !myGrouping.IsGroupedByTypes, 
      !myGrouping.IsGroupedByNamespaces && !myGrouping.IsGroupedByTypes);
    InitializeNode(result);
    if (baseNode != null)
      baseNode.Add(result);
    else
      myChildren.Add(result);
    return result;
  }

  private IGroupingNode GetTypeNode(IGroupingNode baseNode, ITypeElement typeElement) {
    if (typeElement == null || !typeElement.IsValid())
      return baseNode;
    ICollection children;
    if (baseNode != null)
      children = baseNode.GetChildren();
    else
      children = myChildren;
    foreach (IFindResultsViewNode childNode in children) {
      TypeNode n = childNode as TypeNode;
      if (n != null && n.TypeElement == typeElement)
        return n;
    }
    // The full name is shown only when no namespace level sits above.
    TypeNode result = new TypeNode(typeElement, !myGrouping.IsGroupedByNamespaces);
    InitializeNode(result);
    if (baseNode != null)
      baseNode.Add(result);
    else
      myChildren.Add(result);
    return result;
  }

  /// <summary>
  /// Unlike the other levels, a null namespace is not skipped: items without one share a
  /// NamespaceNode whose Namespace is null.
  /// </summary>
  private IGroupingNode GetNamespaceNode(IGroupingNode baseNode, INamespace ns) {
    ICollection children;
    if (baseNode != null)
      children = baseNode.GetChildren();
    else
      children = myChildren;
    foreach (IFindResultsViewNode childNode in children) {
      NamespaceNode nsNode = childNode as NamespaceNode;
      if (nsNode != null && nsNode.Namespace == ns)
        return nsNode;
    }
    NamespaceNode result = new NamespaceNode(ns);
    InitializeNode(result);
    if (baseNode != null)
      baseNode.Add(result);
    else
      myChildren.Add(result);
    return result;
  }

  /// <summary>
  /// File names are compared by string value, so equal paths from different items share one node.
  /// </summary>
  private IGroupingNode GetFileNode(IGroupingNode baseNode, string file) {
    if (file == null)
      return baseNode;
    ICollection children;
    if (baseNode != null)
      children = baseNode.GetChildren();
    else
      children = myChildren;
    foreach (IFindResultsViewNode childNode in children) {
      FileNode f = childNode as FileNode;
      if (f != null && f.File == file)
        return f;
    }
    FileNode result = new FileNode(file, !myGrouping.IsGroupedByDirectories);
    InitializeNode(result);
    if (baseNode != null)
      baseNode.Add(result);
    else
      myChildren.Add(result);
    return result;
  }

  private IGroupingNode GetDirectoryNode(IGroupingNode baseNode, string directory) {
    if (directory == null)
      return baseNode;
    ICollection children;
    if (baseNode != null)
      children = baseNode.GetChildren();
    else
      children = (IFindResultsViewNode[])myChildren.ToArray(typeof(IFindResultsViewNode));
    foreach (IFindResultsViewNode childNode in children) {
      DirectoryNode dir = childNode as DirectoryNode;
      if (dir != null && dir.Directory == directory)
        return dir;
    }
    DirectoryNode result = new DirectoryNode(directory);
    InitializeNode(result);
    if (baseNode != null)
      baseNode.Add(result);
    else
      myChildren.Add(result);
    return result;
  }

  /// <summary>
  /// The Hashtable indexer yields null for an item that is not in this section.
  /// </summary>
  public override ItemNode GetNode(IFindResultsViewItem item) {
    return (ItemNode)myItemToNodeMap[item];
  }

  public void Navigate() {
  }
}

internal class TypeMemberNode : GroupingNodeBase {
  /// <summary>
  /// Keeps a pointer rather than the member; TypeMember resolves it on every access and yields null
  /// when it no longer resolves to an ITypeMember.
  /// </summary>
  private IElementPointer myTypeMember;
  private string myText;
  private readonly System.Drawing.Image myImage;

  public ITypeMember TypeMember {
    get { return myTypeMember.DeclaredElement as ITypeMember; }
  }

  public TypeMemberNode(ITypeMember typeMember, bool showTypeQualifier, bool showNamespaceQualifier) {
    myTypeMember = ElementPointerFactory.CreatePointer(typeMember);
    DeclaredElementPresenter presenter = new DeclaredElementPresenter();
    presenter.ShowEntityKind = EntityKindForm.NONE;
    presenter.ShowName = showTypeQualifier ? NameStyle.QUALIFIED : NameStyle.SHORT;
    presenter.ShowTypesQualified = showNamespaceQualifier;
    // Text and icon are computed once here and are not refreshed if the element later changes.
    myText = presenter.Format(typeMember);
    myImage = JetBrains.MelbeTra.UI.ModelIconsManager.Instance.GetImage(TypeMember, false);
  }

  public override RichText Text
  {
    get { return new RichText(myText, RICH_TEXT_PARAMETERS); }
  }

  public override System.Drawing.Image Icon {
    get { return myImage; }
  }

  public override string ToString() {
    return string.Format("Type member: {0}", myText);
  }

  public override bool Equals(object obj) {
    TypeMemberNode memberNode = obj as TypeMemberNode;
    if (memberNode == null)
      return false;
    // Both pointers are resolved under a read lock, and the resolved members are compared by
    // reference.
    using (ReadLockCookie.Create())
    return TypeMember == memberNode.TypeMember;
  }

  public override int GetHashCode() {
    return myTypeMember.GetHashCode();
  }

  public override void Navigate(bool transferFocus) {
    if (TypeMember != null)
      FindResultsUtil.Navigate(TypeMember, transferFocus);
  }
}

internal class TypeNode : GroupingNodeBase {

  private IElementPointer myTypeElement;
  private string myText;
  private string myClrName;
  private readonly System.Drawing.Image myImage;

  public ITypeElement TypeElement {
    get {
      // Resolution happens under its own read lock, so Equals and Navigate need no outer lock.
      using (ReadLockCookie.Create())
      return myTypeElement.DeclaredElement as ITypeElement;
    }
  }

  public string ClrName {
    get { return myClrName; }
  }

  public TypeNode(ITypeElement typeElement, bool showFullName) {
    myTypeElement = ElementPointerFactory.CreatePointer(typeElement);
    // The CLR name is captured once at construction and stays available even if the pointer later
    // fails to resolve.
    myClrName = typeElement.CLRName;
    if (typeElement.GetContainingType() == null)
      // Not a nested class
      myText = (showFullName ? DeclaredElementPresenter.QUALIFIED_NAME_PRESENTER : DeclaredElementPresenter.NAME_PRESENTER).Format(typeElement);
    else {
      // A nested class, need to prefix with parents
      if (showFullName)
        myText = DeclaredElementPresenter.QUALIFIED_NAME_PRESENTER.Format(typeElement);
      else
        myText = PresentationUtil.GetNestedName(typeElement);
    }
    myImage = JetBrains.MelbeTra.UI.ModelIconsManager.Instance.GetImage(TypeElement, false);
  }

  public override RichText Text
  {
    get { return new RichText(myText, RICH_TEXT_PARAMETERS); }
  }

  public override System.Drawing.Image Icon {
    get { return myImage; }
  }

  public override string ToString() {
    return string.Format("Type: {0}", myText);
  }

  public override bool Equals(object obj) {
    TypeNode typeElement = obj as TypeNode;
    return typeElement != null && TypeElement == typeElement.TypeElement;
  }

  public override int GetHashCode() {
    return myTypeElement.GetHashCode();
  }

  public override void Navigate(bool transferFocus) {
    if (TypeElement != null)
      FindResultsUtil.Navigate(TypeElement, transferFocus);
  }
}

/// <summary>
/// Captures tree state at construction so it can be reapplied later through Restore.
/// </summary>
internal class TreeStateMemento {
  private readonly JetBrains.MelbeTra.UI.AbstractTreeBuilder.AbstractTreeBuilder myBuilder;
  private readonly JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeControl myControl;
  private object[] mySelectedNodePath;
  private ArrayList myExpandedNodes = new ArrayList();

  public TreeStateMemento(JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeControl control, JetBrains.MelbeTra.UI.AbstractTreeBuilder.AbstractTreeBuilder builder) {
    if (control == null)
      throw new ArgumentNullException("control");
    if (builder == null)
      throw new ArgumentNullException("builder");
    myControl = control;
    myBuilder = builder;
    SaveNode(myControl.Root);
  }

  /// <summary>
  /// Nodes without a view node ID, such as the tree root, are not recorded but their children are
  /// still visited. Every node that has an ID must be a DevExpressTreeNode, or the cast throws.
  /// </summary>
  private void SaveNode(JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeNode node) {
    object nodeID = GetNodeID(node);
    if (nodeID != null) {
      // Later lookups use Contains, which calls Equals, so a rebuilt node equal to a saved one
      // counts as expanded.
      if (node.Expanded)
        myExpandedNodes.Add(nodeID);
      JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode ttreeNode = (JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode)node;
      if (ttreeNode.TreeList.FocusedNode == ttreeNode)
        SetSelectedNodePath(node);
    }
    foreach (JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeNode child in node.Children)
      SaveNode(child);
  }

  private object GetNodeID(JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeNode node) {
    return myBuilder.ItemByNode(node) as IFindResultsViewNode;
  }

  public void Restore(JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeNode root, bool structureCouldChange) {
    if (root == null)
      throw new ArgumentNullException("root");
    int currentSelectionDepth = -1;
    RestoreNode(root, ref currentSelectionDepth, structureCouldChange);
  }

  /// <summary>
  /// Walks depth first and returns true when this node or any descendant received focus.
  /// </summary>
  public bool RestoreNode(JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeNode node, ref int currentSelectionDepth, bool structureCouldChange) {
    bool focusRestored = false;
    // the incoming node might not be an IFindResultsViewNode, eg it could be the tree root node.
    IFindResultsViewNode viewNode = null;
    object item = myBuilder.ItemByNode(node);
    if (item != null)
      viewNode = item as IFindResultsViewNode;
    if (viewNode != null) {
      // When the structure may have changed, the node is expanded before its children are visited,
      // then possibly collapsed again afterwards.
      if (structureCouldChange)
        node.Expanded = true;
      focusRestored = CheckSelectionPath(node, ref currentSelectionDepth);
    }
    foreach (JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeNode child in node.Children)
      if (RestoreNode(child, ref currentSelectionDepth, structureCouldChange))
        focusRestored = true;
    // Collapses again unless focus landed in this subtree, the node was saved as expanded, or it
    // is a SectionNode.
    if (structureCouldChange) {
      if (!focusRestored && viewNode != null && !myExpandedNodes.Contains(viewNode) && !(item is SectionNode)) 
        node.Expanded = false;
    } 
    else if (viewNode != null && myExpandedNodes.Contains(viewNode) || item is SectionNode) 
      node.Expanded = true;    
    return focusRestored;
  }

  private bool CheckSelectionPath(JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeNode node, ref int currentSelectionDepth) {
    // mySelectedNodePath is set only when a focused node was saved; if none was, there is nothing
    // to focus.
    if (mySelectedNodePath == null || currentSelectionDepth == mySelectedNodePath.Length)
      return false;
    // Focus moves to this node whenever its ID appears in the saved path at an index above
    // currentSelectionDepth.
    int selDepth = GetSelectionDepth(node);
    if (selDepth > currentSelectionDepth) {
      JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode ttreeNode = (JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode)node;
      ttreeNode.TreeList.FocusedNode = ttreeNode;
      return true;
    }
    return false;
  }

  /// <summary>
  /// Scans the path from its deepest end and returns the highest matching index, or -1 when the
  /// node is not on the path.
  /// </summary>
  private int GetSelectionDepth(JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeNode node) {
    object id = GetNodeID(node);
    for (int i = mySelectedNodePath.Length - 1; i >= 0; i--) {
      object pathNode = mySelectedNodePath[i];
      if (Object.Equals(id, pathNode))
        return i;
    }
    return -1;
  }

  private void SetSelectedNodePath(JetBrains.MelbeTra.UI.AbstractTreeBuilder.IAbstractTreeNode node) {
    ArrayList ids = new ArrayList();
    while (node != null) {
      ids.Insert(0, GetNodeID(node));
      node = node.Parent;
    }
    mySelectedNodePath = (object[])ids.ToArray(typeof(object));
  }
}

}
