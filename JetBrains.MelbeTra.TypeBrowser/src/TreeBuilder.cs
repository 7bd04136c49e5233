/*
 * Builds the member tree of the type browser: root, then the chosen type, then optional kind
 * groups, then members. TreeNodeData items describe each node's text, icon, children and
 * expansion. TreeBuilder adapts them to the AbstractTreeBuilder structure and presenter
 * interfaces. MemberTreeBuilder owns the root and rebuilds the whole tree when the type element is
 * set. ViewOptions decide whether assembly-internal members appear and whether members are grouped
 * by kind. Node-data Equals/GetHashCode overrides define when an item from a rebuild counts as the
 * same as an earlier one, because AreChildrenEquivalent and GetChildEquivalenceHashCode delegate
 * to them.
 */
using System;
using System.Collections;
using System.Drawing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.TypeBrowser
{

  #region TreeNodeData

  /// <summary>
  /// Base for all tree items; subclasses supply the text and children, and the base gives leaf
  /// defaults.
  /// </summary>
  internal abstract class TreeNodeData
  {
    public abstract RichText Name { get; }

    public virtual System.Drawing.Image Image { get { return null; } }

    /// <summary>
    /// Defaults to the shared empty collection, so leaf nodes need not override it.
    /// </summary>
    public virtual ICollection Children { get { return EmptyChildren; } }

    public abstract bool CanHaveChildren { get; }

    public abstract bool InitiallyExpanded { get; }

    /// <summary>
    /// By default, siblings are ordered by plain name text, so kind groups sort alphabetically, for
    /// example "Constructors" before "Fields".
    /// </summary>
    public virtual IComparer ChildrenComparer { get { return BaseNodeDataComparer.Instance; } }

    #region Comparer

    internal class BaseNodeDataComparer : IComparer
    {
      public static BaseNodeDataComparer Instance = new BaseNodeDataComparer();

      public virtual int Compare(object x, object y)
      {
        // String.Compare here is culture-sensitive and case-sensitive; rich-text formatting is
        // ignored.
        return String.Compare(((TreeNodeData)x).Name.Text, ((TreeNodeData)y).Name.Text);
      }
    }

    #endregion
    #region Protected members

    /// <summary>
    /// A zero-length array shared by every node that has no children.
    /// </summary>
    protected static ICollection EmptyChildren = new ICollection[0];

    protected static RichTextParameters DefaultRichTextParameters =
      new RichTextParameters(
      System.Windows.Forms.SystemInformation.MenuFont,
      new TextStyle(
          System.Drawing.FontStyle.Regular,
          System.Drawing.SystemColors.WindowText,
          Color.Transparent));

    /// <summary>
    /// Group headings are drawn in gray italic to set them apart from real members.
    /// </summary>
    protected static RichTextParameters GroupRichTextParameters =
      new RichTextParameters(
      System.Windows.Forms.SystemInformation.MenuFont,
      new TextStyle(
          System.Drawing.FontStyle.Italic,
          System.Drawing.SystemColors.GrayText,
          Color.Transparent));

    /// <summary>
    /// Assembly-internal members use gray regular text; see MemberNodeData.Name.
    /// </summary>
    protected static RichTextParameters InternalRichTextParameters =
      new RichTextParameters(
        System.Windows.Forms.SystemInformation.MenuFont,
        new TextStyle(
            System.Drawing.FontStyle.Regular,
            System.Drawing.SystemColors.GrayText,
            Color.Transparent));

    #endregion
  }

  #endregion

  #region TreeBuilder

  /// <summary>
  /// Connects TreeNodeData items to AbstractTreeBuilder. Every item passed in must be a
  /// TreeNodeData, because the methods cast without checking.
  /// </summary>
  abstract class TreeBuilder : IAbstractTreeStructure, ITreeStructurePresenter
  {
    /// <summary>
    /// Subclasses must assign this in their constructor; UpdateAll and ItemByNode use it directly.
    /// </summary>
    protected AbstractTreeBuilder myTreeBuilder = null;
    protected TreeNodeData myRoot;

    public void UpdateAll()
    {
      myTreeBuilder.UpdateAll();
    }

    public TreeNodeData ItemByNode(IAbstractTreeNode node)
    {
      return (TreeNodeData) myTreeBuilder.ItemByNode(node);
    }

    #region IAbstractTreeStructure members

    public object Root
    {
      get { return myRoot; }
    }

    public ICollection GetChildren(object item)
    {
      return ((TreeNodeData) item).Children;
    }

    public bool CanHaveChildren(object item)
    {
      return ((TreeNodeData) item).CanHaveChildren;
    }

    /// <summary>
    /// Equivalence relies on the Equals overrides of the node-data classes, so a freshly built item
    /// that equals an older one is treated as the same child.
    /// </summary>
    public bool AreChildrenEquivalent(object child1, object child2)
    {
      return child1.Equals(child2);
    }

    public int GetChildEquivalenceHashCode(object child)
    {
      return child.GetHashCode();
    }

    /// <summary>
    /// Items are kept and restored as the same objects, with no conversion.
    /// </summary>
    public object SaveItem(object item)
    {
      return item;
    }

    public object RestoreItem(object o)
    {
      return o;
    }

    #endregion
    #region ITreeStructurePresenter members

    public bool IsInitiallyExpanded(object item)
    {
      return ((TreeNodeData) item).InitiallyExpanded;
    }

    public bool AutoExpandSingleChild
    {
      get { return true; }
    }

    /// <summary>
    /// Existing text and images are cleared first, so a reused node does not keep images from an
    /// earlier item.
    /// </summary>
    public void UpdateNode(IAbstractTreeNode node, object item)
    {
      IPresentableTreeNode nodeToUpdate = (IPresentableTreeNode) node;
      TreeNodeData treeNodeData = (TreeNodeData) item;

      nodeToUpdate.ClearAll();

      nodeToUpdate.RichText = treeNodeData.Name;
      if (treeNodeData.Image != null)
        nodeToUpdate.AddImage(treeNodeData.Image);
    }

    public void DisposeNode(IAbstractTreeNode node)
    {
      ((IPresentableTreeNode)node).ClearAll();
    }

    #endregion
    #region Utils

    /// <summary>
    /// True only when the member comes from an IAssembly module and its access is INTERNAL or
    /// INTERNAL_PROTECTED; members of any other module give false whatever their access.
    /// </summary>
    public bool IsAssemblyInternal(ITypeMember member)
    {
      if (SharedImplUtil.GetModule(member) is IAssembly)
      {
        AccessRights access = member.GetAccessRights(); 
        if (access == AccessRights.INTERNAL || access == AccessRights.INTERNAL_PROTECTED)
        {
          return true;
        }
      }

      return false;
    }

    public bool IsAssemblyInternal(ITypeElement element)
    {
      // A type element that is not also an ITypeMember cannot be checked for access and gives
      // false.
      ITypeMember member = element as ITypeMember;

      if (member == null)
      {
        return false;
      }
      
      if (SharedImplUtil.GetModule(element) is IAssembly)
      {
        AccessRights access = member.GetAccessRights(); 
        if (access == AccessRights.INTERNAL || access == AccessRights.INTERNAL_PROTECTED)
        {
          return true;
        }
      }

      return false;
    }

    #endregion
  }

  class MemberTreeBuilder : TreeBuilder
  {
    public MemberTreeBuilder(IAbstractTreeControl control)
    {
      // The root is set before the tree builder is created, so the first UpdateAll sees a root
      // with no type element and an empty tree.
      myRoot = new MemberTreeRootNodeData(null, this);

      myTreeBuilder = new AbstractTreeBuilder(control, this, this, false);

      // Sibling order is delegated to the parent item's ChildrenComparer.
      myTreeBuilder.NodeComparer = new TreeNodeDataComparer(myTreeBuilder);

      myTreeBuilder.UpdateAll();
    }

    #region TypeElement

    public ITypeElement TypeElement
    {
      get { return ((MemberTreeRootNodeData)Root).TypeElement; }
      set
      {
        // Setting the type replaces the root and rebuilds the tree; the new root equals the old
        // one only if the type element is equal.
        myRoot = new MemberTreeRootNodeData(value, this);
        myTreeBuilder.UpdateAll();
      }
    }

    #endregion
    #region Navigate
    
    /// <summary>
    /// Starts at the tree root, whose first child is the type node, and expands it. With grouping
    /// on, it then moves into the group for the member's kind. If no group matches, the search
    /// stays at the type node and so finds no member. Returns the member's node, or null when the
    /// tree is empty or nothing matches.
    /// </summary>
    public IAbstractTreeNode NavigateToMember(IAbstractTreeNode root, ITypeMember typeMember)
    {
      IEnumerator rootChildren = root.Children.GetEnumerator();
      if (rootChildren.MoveNext())
      {
        root = (IAbstractTreeNode) rootChildren.Current;
      }
      else
      {
        root = null;
      }
      // No first child means no type element is shown.
      if (root == null)
      {
        return null;
      }
      root.Expanded = true;

      if (ViewOptions.Instance.GroupMembersByKind)
      {
        foreach (IAbstractTreeNode node in root.Children)
        {
          // Interface members are filed under the METHOD group, so their kind is matched against it.
          MemberKindGroupNodeData data = myTreeBuilder.ItemByNode(node) as MemberKindGroupNodeData;
          DeclaredElementType kind = typeMember.GetElementType();
          if (kind == DeclaredElementType.INTERFACE_MEMBER)
          {
            kind = DeclaredElementType.METHOD;
          }
          if (data != null && data.ElementType == kind)
          {
            root = node;
            break;
          }
        }

        if (root != null)
        {
          root.Expanded = true;
        }
      }
      if (root == null)
      {
        return null;
      }

      // Matches with == on ITypeMember, so the member must be the same object, not just an equal
      // one.
      foreach (IAbstractTreeNode node in root.Children)
      {
        MemberNodeData data = myTreeBuilder.ItemByNode(node) as MemberNodeData;
        if (data != null && data.TypeMember == typeMember)
        {
          return node;
        }
      }

      return null;
    }

    #endregion
  }

  #endregion

  #region MemberTreeNodeData

  /// <summary>
  /// Gives every member-tree item access to its builder for IsAssemblyInternal.
  /// </summary>
  abstract class MemberTreeNodeData : TreeNodeData
  {
    readonly MemberTreeBuilder myBuilder;

    protected MemberTreeBuilder Builder { get { return myBuilder; } }

    public MemberTreeNodeData(MemberTreeBuilder builder)
    {
      myBuilder = builder;
    }
  }

  #region MemberTreeRootNodeData

  /// <summary>
  /// Invisible root; it has no children when no type element is set.
  /// </summary>
  class MemberTreeRootNodeData : MemberTreeNodeData
  {
    readonly ITypeElement myTypeElement;

    public ITypeElement TypeElement
    {
      get { return myTypeElement; }
    }

    public MemberTreeRootNodeData(ITypeElement typeElement, MemberTreeBuilder builder) : base(builder)
    {
      myTypeElement = typeElement;
    }

    public override RichText Name
    {
      get { return new RichText(string.Empty, DefaultRichTextParameters); }
    }

    public override ICollection Children
    {
      get
      {
        if (myTypeElement == null)
        {
          return EmptyChildren;
        }

        // A new node object is made on each call; equality by type element lets it match the
        // earlier one.
        return new object[] {new MemberTypeNodeData(TypeElement, Builder)};
      }
    }

    public override bool CanHaveChildren
    {
      get { return true; }
    }

    public override bool InitiallyExpanded
    {
      get { return true; }
    }

    public override bool Equals(object obj)
    {
      MemberTreeRootNodeData rootData = obj as MemberTreeRootNodeData;
      if (rootData == null)
      {
        return false;
      }
      // Equal when both share the same builder and both type elements are null or equal.
      return Builder == rootData.Builder && ((myTypeElement == null && rootData.myTypeElement == null)
        || (myTypeElement != null && myTypeElement.Equals(rootData.myTypeElement)));
    }

    public override int GetHashCode()
    {
      // Hash is the sum of the builder hash and the type hash, with 0 used for a null type.
      return Builder.GetHashCode() + (myTypeElement == null ? 0 : myTypeElement.GetHashCode());
    }
  }

  #endregion
  #region MemberTypeNodeData

  class MemberTypeNodeData : MemberTreeNodeData
  {
    readonly ITypeElement myTypeElement;

    public ITypeElement TypeElement
    {
      get { return myTypeElement; }
    }

    public MemberTypeNodeData(ITypeElement typeElement, MemberTreeBuilder builder) : base(builder)
    {
      myTypeElement = typeElement;
    }

    public override Image Image
    {
      get { return ModelIconsManager.Instance.GetImage(TypeElement, true); }
    }

    public override RichText Name
    {
      get { return new RichText(TypeElement.CLRName, DefaultRichTextParameters); }
    }

    /// <summary>
    /// Lists members, skipping nested type elements. Assembly-internal members are dropped unless
    /// ShowAssemblyInternals is set. An INTERFACE_MEMBER is cast to IAccessor and kept only when
    /// its ContainingMember is the member itself. With grouping on, the list is replaced by one
    /// group per kind.
    /// </summary>
    public override ICollection Children
    {
      get
      {
        ArrayList children = new ArrayList();

        foreach (ITypeMember typeMember in myTypeElement.GetMembers())
        {
          if (typeMember is ITypeElement)
          {
            continue;
          }

          bool	isAssemblyInternal = Builder.IsAssemblyInternal(typeMember);

          if (!ViewOptions.Instance.ShowAssemblyInternals)
          {
            if (isAssemblyInternal)
            {
              continue;
            }
          }
          if (typeMember.GetElementType() == DeclaredElementType.INTERFACE_MEMBER)
          {
            IAccessor accessor = (IAccessor) typeMember;

            if (accessor.ContainingMember != typeMember)
            {
              continue;
            }
          }

          children.Add(new MemberNodeData(typeMember, Builder));
        }

        if (!ViewOptions.Instance.GroupMembersByKind)
        {
          return children;
        }

        {
          // Group On Kind

          OneToManyMap map = new OneToManyMap();

          // INTERFACE_MEMBER is filed under METHOD; NavigateToMember applies the same mapping when
          // it looks for the group.
          foreach (MemberNodeData nodeData in children)
          {
            DeclaredElementType type = nodeData.TypeMember.GetElementType();
            if (type == DeclaredElementType.INTERFACE_MEMBER)
            {
              type = DeclaredElementType.METHOD;
            }
            map.AddValue(type, nodeData);
          }
          
          children.Clear();

          // One group is made per kind that has at least one member, so empty kinds get no
          // heading.
          foreach (DeclaredElementType kind in map.Keys)
          {
            children.Add(new MemberKindGroupNodeData(kind, map.GetValues(kind), myTypeElement, Builder));
          }

          return children;
        }
      }
    }

    public override bool CanHaveChildren
    {
      get { return true; }
    }

    public override bool InitiallyExpanded
    {
      get { return true; }
    }

    public override bool Equals(object obj)
    {
      MemberTypeNodeData typeData = obj as MemberTypeNodeData;
      if (typeData == null)
      {
        return false;
      }
      return Builder == typeData.Builder && ((myTypeElement == null && typeData.myTypeElement == null)
                                                || (myTypeElement != null && myTypeElement.Equals(typeData.myTypeElement)));
    }

    public override int GetHashCode()
    {
      return Builder.GetHashCode() + (myTypeElement == null ? 0 : myTypeElement.GetHashCode());
    }
  }

  #endregion
  #region MemberKindGroupNodeData

  /// <summary>
  /// Heading node holding the members of one kind within a type.
  /// </summary>
  class MemberKindGroupNodeData : MemberTreeNodeData
  {
    readonly DeclaredElementType myElementType;
    readonly ICollection myChildren;
    readonly ITypeElement myParent;

    public DeclaredElementType ElementType
    {
      get { return myElementType; }
    }

    public MemberKindGroupNodeData(DeclaredElementType elementType, ICollection children,
      ITypeElement parent, MemberTreeBuilder builder) : base(builder)
    {
      myElementType = elementType;
      myChildren = children;
      myParent = parent;
    }

    public override RichText Name
    {
      get
      {
        string localName = string.Empty;
        switch (myElementType)
        {
          case DeclaredElementType.CONST :
            localName = "Constants";
            break;
          case DeclaredElementType.CONSTRUCTOR :
            localName = "Constructors";
            break;
          case DeclaredElementType.CONVERSION_OPERATOR :
            localName = "Conversion Operators";
            break;
          case DeclaredElementType.ENUM_MEMBER :
            localName = "Enum Members";
            break;
          case DeclaredElementType.EVENT :
            localName = "Events";
            break;
          case DeclaredElementType.FIELD :
            localName = "Fields";
            break;
          case DeclaredElementType.INTERFACE_MEMBER:
          case DeclaredElementType.METHOD :
            localName = "Methods";
            break;
          case DeclaredElementType.PROPERTY :
            localName = "Properties";
            break;
          case DeclaredElementType.INDEXER :
            localName = "Indexers";
            break;
          case DeclaredElementType.DESTRUCTOR :
            localName = "Destructors";
            break;
          case DeclaredElementType.OPERATOR :
            localName = "Operators";
            break;
          default:
            // Kinds not listed above throw, so a new element type reaching a group must be added
            // here.
            throw new InvalidOperationException("myElementType == " + myElementType);
        }
        return new RichText(localName, GroupRichTextParameters);
      }
    }

    /// <summary>
    /// A placeholder image is used for group headings.
    /// </summary>
    public override Image Image
    {
      get { return ModelIconsManager.Instance.GetDummyImage(); }
    }

    public override ICollection Children
    {
      get { return myChildren; }
    }

    public override bool CanHaveChildren
    {
      get { return true; }
    }

    public override bool InitiallyExpanded
    {
      get { return true; }
    }

    public override bool Equals(object obj)
    {
      MemberKindGroupNodeData groupData = obj as MemberKindGroupNodeData;
      if (groupData == null)
      {
        return false;
      }
      // Equality uses the parent type and kind only, not the builder; myParent must not be null.
      return myParent.Equals(groupData.myParent) && myElementType == groupData.myElementType;
    }

    public override int GetHashCode()
    {
      return myParent.GetHashCode() + myElementType.GetHashCode();
    }
  }

  #endregion
  #region MemberNodeData

  class MemberNodeData : MemberTreeNodeData
  {

    readonly ITypeMember myTypeMember;

    public ITypeMember TypeMember
    {
      get { return myTypeMember; }
    }

    public MemberNodeData(ITypeMember typeMember, MemberTreeBuilder builder) : base(builder)
    {
      myTypeMember = typeMember;
    }

    /// <summary>
    /// One presenter is shared by all member nodes and configured once, in the static constructor.
    /// </summary>
    private static DeclaredElementPresenter ourPresenter;

    static MemberNodeData()
    {
      ourPresenter = new DeclaredElementPresenter();
      ourPresenter.ShowEntityKind = EntityKindForm.NONE;
      ourPresenter.ShowName = NameStyle.WITHOUT_QUALIFICATION;
      ourPresenter.ShowExplicitInterfaceQualification = true;
      ourPresenter.ShowType = TypeStyle.WITH_NAMESPACE;
      ourPresenter.ShowParameterTypes =  true;
      ourPresenter.ShowParameterNames = false;
      ourPresenter.ShowTypesQualified = false;
      ourPresenter.ShowMemberContainer = MemberContainerStyle.NONE;
      ourPresenter.ShowConstantValue = false;
    }

    public override RichText Name
    {
      get
      {
        RichTextParameters parameters = DefaultRichTextParameters;

        // Assembly-internal members are shown in gray when they are shown at all.
        if (Builder.IsAssemblyInternal(TypeMember))
        {
          parameters = InternalRichTextParameters;
        }

        return new RichText(ourPresenter.Format(TypeMember), parameters);
      }
    }

    public override Image Image
    {
      get { return ModelIconsManager.Instance.GetImage(TypeMember, true); }
    }

    public override bool CanHaveChildren
    {
      get { return false; }
    }

    public override bool InitiallyExpanded
    {
      get { return false; }
    }

    /// <summary>
    /// Equality and hash depend only on the member, so a rebuilt node for the same member is
    /// equivalent.
    /// </summary>
    public override bool Equals(object obj)
    {
      MemberNodeData memberData = obj as MemberNodeData;
      if (memberData == null)
      {
        return false;
      }
      return myTypeMember.Equals(memberData.myTypeMember);
    }

    public override int GetHashCode()
    {
      return myTypeMember.GetHashCode();
    }
  }

  #endregion

  #endregion
}
