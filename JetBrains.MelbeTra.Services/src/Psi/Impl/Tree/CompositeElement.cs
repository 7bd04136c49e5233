/*
 * Base for tree nodes whose children form a doubly linked list through firstChild, lastChild,
 * prevSibling, nextSibling and parent, and whose text and length come from those children. The
 * length is cached. The link-editing helpers leave that cache alone, so GetLength reflects an edit
 * only once SubTreeChanged has cleared the cache up the parent chain. Subclasses give children
 * roles by overriding GetChildRole, and the role searches and GetIndexByChildAndRole build on it.
 * GetNextFilteredChild skips skippable tokens plus preprocessor, error and doc-comment nodes. The
 * location searches walk children depth first while passing a running text offset along.
 */
using System;
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {

public abstract class CompositeElement : TreeElement {
  /// <summary>
  /// The C# language service is fetched once per process; GetNextFilteredChild asks it which token
  /// types to skip.
  /// </summary>
  private static LanguageService service = LanguageService.GetLanguageService(JetBrains.MelbeTra.ProjectModel.LanguageType.CSHARP);

  public override ITreeNode FirstChild { get { return firstChild; } }
  public override ITreeNode LastChild { get { return lastChild; } }

  public override IEnumerable GetChildren() {
    return new ChildEnumerator(this);
  }
	
	/// <summary>
	/// Ends of the child list, both null for a node with no children; every add and delete helper
	/// keeps them in step with the sibling links.
	/// </summary>
	public TreeElement firstChild = null;
	public TreeElement lastChild = null;

	/// <summary>
	/// -1 means the length has not been computed since the last SubTreeChanged.
	/// </summary>
	private int myLength = -1;
		
	protected CompositeElement(short type) : base(type) {}
	protected CompositeElement(NodeType type) : base(type) {}
		
	/// <summary>
	/// Sums the children's lengths on the first call and caches the total; children of lengths 3
	/// and 5 give 8, and a node with no children caches 0.
	/// </summary>
	public override int GetLength() {
    if (myLength == -1) {
      myLength = 0;
      for (TreeElement child = firstChild; child != null; child = child.nextSibling) {
        myLength += child.GetLength();
      }
    }
    return myLength;
	}
		
	/// <summary>
	/// Every ancestor's length includes this node's, so each cache up to the root is cleared as
	/// well.
	/// </summary>
	public virtual void SubTreeChanged() {
    myLength = -1;
    if (parent != null) {
      parent.SubTreeChanged();
    }
	}
	
	public override StringBuilder GetText(StringBuilder to) {
		for (TreeElement child = firstChild; child != null; child = child.nextSibling) {
			child.GetText(to);
		}
		return to;
	}
	
	public override string GetText() {
		// A cached length serves as the builder's capacity so the text is built without regrowing.
		StringBuilder to = myLength >= 0 ? new StringBuilder(myLength) : new StringBuilder();		
		return GetText(to).ToString();
	}

  public override bool TextContains(string pattern) {
    if (firstChild == null) return false;
    if (firstChild == lastChild) return firstChild.TextContains(pattern);
    return base.TextContains(pattern);
  }

  /// <summary>
  /// Gives the clone its own children: each child is cloned in order, pointed at the clone as
  /// parent and linked after the previous copy, and the last copy becomes lastChild.
  /// </summary>
  public override object Clone() {
    CompositeElement clone = (CompositeElement)base.Clone();
    TreeElement cloneLast = null;
    for (TreeElement element = firstChild; element != null; element = element.nextSibling) {
      TreeElement child = (TreeElement) ((ICloneable) element).Clone();
      child.parent = clone;
      if (cloneLast == null) {
        clone.firstChild = child;
      }
      else {
        cloneLast.nextSibling = child;
      }
      child.prevSibling = cloneLast;
      cloneLast = child;
    }
    clone.lastChild = cloneLast;
    return clone;
  }

  #region Tree modification
  /// <summary>
  /// A null anchor appends at the end. Otherwise element is spliced in before the anchor and
  /// becomes firstChild when the anchor was first; the element is not unlinked from any earlier
  /// place.
  /// </summary>
  private TreeElement AddChildBefore(TreeElement element, TreeElement anchor) {
    if (anchor == null) return AddChild(element);
    Logger.Assert(anchor.parent == this);

    TreeElement nextSibling = anchor;
    TreeElement prevSibling = nextSibling.prevSibling;
    if (prevSibling == null) firstChild = element; else prevSibling.nextSibling = element;
    element.prevSibling = prevSibling;
    element.nextSibling = nextSibling;
    nextSibling.prevSibling = element;
    element.parent = this;

    return element;
  }
	
  private TreeElement AddChildAfter(TreeElement element, TreeElement anchor) {
    // A null anchor means insert at the front; on an empty list that reaches AddChild with a null
    // anchor and so appends.
    if (anchor == null) return AddChildBefore(element, firstChild);
    Logger.Assert(anchor.parent == this);

    TreeElement prevSibling = anchor;
    element.nextSibling = prevSibling.nextSibling;
    if (prevSibling.nextSibling == null) lastChild = element;
    else prevSibling.nextSibling.prevSibling = element;
    prevSibling.nextSibling = element;
    element.prevSibling = prevSibling;
    element.parent = this;

    return element;
  }

  /// <summary>
  /// Appends nodes from first up to but not including last, following the original sibling links;
  /// each nextSibling is cleared before AddChild links the node here. Returns the first node added,
  /// or null when first equals last.
  /// </summary>
  private TreeElement AddChildRange(TreeElement first, TreeElement last) {
    TreeElement firstAdded = null;
    while (first != last) {
      TreeElement next = first.nextSibling;
      first.nextSibling = null;
      TreeElement added = AddChild(first);
      if (firstAdded == null) firstAdded = added;
      first = next;
    }
    return firstAdded;
  }

  /// <summary>
  /// Removes first through last inclusive and joins their neighbours, moving firstChild or
  /// lastChild when the range touched an end. The detached run keeps its inner links, but its outer
  /// ends are cleared and every node in it loses its parent.
  /// </summary>
  private void DeleteChildRange(TreeElement first, TreeElement last) {
    Logger.Assert(first.parent == this);
    Logger.Assert(last.parent == this);

    TreeElement prevSibling = first.prevSibling;
    if (prevSibling == null) firstChild = last.nextSibling;
    else prevSibling.nextSibling = last.nextSibling;
    
    if (last.nextSibling != null) {
      last.nextSibling.prevSibling = prevSibling;
    }
    else {
      lastChild = prevSibling;
    }

    first.prevSibling = null;
    last.nextSibling = null;
    for (TreeElement element = first; element != null; element = element.nextSibling) {
      element.parent = null;
    }
  }

	public void AppendNewChild(TreeElement child) {
		if (child != null) {
			AddChild(child);
		}
	}
	
	/// <summary>
	/// Appends at the end without clearing element.nextSibling; AddChildRange clears it before
	/// calling.
	/// </summary>
	private TreeElement AddChild(TreeElement element) {
		element.parent = this;
		
		if (lastChild == null) {
			firstChild = lastChild = element;
		}
		else {
			lastChild.nextSibling = element;
			element.prevSibling = lastChild;
			lastChild = element;
		}
		return element;
	}
  #endregion

  #region ITreeNode implementation
  public ITreeNode AddChild(ITreeNode element) {
    return AddChild((TreeElement)element);
  }
  
  public ITreeNode AddChildBefore(ITreeNode element, ITreeNode anchor) {
    return AddChildBefore((TreeElement)element, (TreeElement)anchor);
  }

  public ITreeNode AddChildAfter(ITreeNode element, ITreeNode anchor) {
    return AddChildAfter((TreeElement)element, (TreeElement)anchor);
  }

  public ITreeNode AddChildRange(ITreeNode first, ITreeNode last) {
    return AddChildRange((TreeElement)first, (TreeElement)last);
  }

  public void DeleteChildRange(ITreeNode first, ITreeNode last) {
    DeleteChildRange((TreeElement)first, (TreeElement)last);
  }
  #endregion

  #region Searching
  /// <summary>
  /// The base gives every child NONE, so the role searches find nothing until a subclass overrides
  /// this.
  /// </summary>
  public virtual ChildRole GetChildRole(TreeElement child) {
    Logger.Assert(child.parent == this);
    return ChildRole.NONE;
  }

  /// <summary>
  /// Scans raw children, filtered ones included, and returns the first whose role matches, or null.
  /// </summary>
  public virtual TreeElement FindChildByRole(ChildRole childRole) {
    for(TreeElement child = (TreeElement) FirstChild; child != null; child = child.nextSibling) {
      if (GetChildRole(child) == childRole) {
        return child;
      }
    }
    return null;
  }

  /// <summary>
  /// Counts in a first pass, then fills an array whose element type is taken from emptyArray. When
  /// nothing matches, emptyArray itself is returned, not a new array.
  /// </summary>
  public Array FindChildrenByRole(ChildRole childRole, Array emptyArray) {
    int count = 0;
    for (TreeElement child = (TreeElement) FirstChild; child != null; child = child.nextSibling) {
      if (GetChildRole(child) == childRole) count++;
    }
    if (count == 0) return emptyArray;

    Array result = Array.CreateInstance(emptyArray.GetType().GetElementType(), count);
    int i = 0;
    for (TreeElement child = (TreeElement) FirstChild; child != null; child = child.nextSibling) {
      if (GetChildRole(child) == childRole) result.SetValue(child, i++);
    }
    return result;
  }

  /// <summary>
  /// The forms that take the role as the number the newer generation's nodes use.
  /// </summary>
  public TreeElement FindChildByRole(short childRole) {
    return FindChildByRole((ChildRole) childRole);
  }

  public Array FindChildrenByRole(short childRole, Array emptyArray) {
    return FindChildrenByRole((ChildRole) childRole, emptyArray);
  }

  /// <summary>
  /// Always returns a new list, which is empty when nothing matches.
  /// </summary>
  public ArrayList FindChildrenByRole(ChildRole childRole) {
    ArrayList result = new ArrayList();
    for(TreeElement child = (TreeElement) FirstChild; child != null; child = child.nextSibling) {
      if (GetChildRole(child) == childRole) {
        result.Add(child);
      }
    }
    return result;
  }

  /// <summary>
  /// Starts at the first child when child is null, otherwise after child. Returns the next child
  /// that is not a skippable token or a preprocessor, error or doc-comment node, and null when none
  /// remains.
  /// </summary>
  public virtual TreeElement GetNextFilteredChild(TreeElement child) {
    for(ITreeNode curChild = child == null ? FirstChild : child.NextSibling; curChild != null; curChild = curChild.NextSibling) {
      ITokenNode token = curChild as ITokenNode;
      if (token != null && service.SkipToken(token.GetTokenType())) continue;
      if (curChild is PreprocessorElement || curChild is ErrorElement || curChild is DocCommentBlock)
        continue;

      return (TreeElement) curChild;
    }
    return null;
  }

  protected internal override ITokenNode FindPrevToken() {
    // The previous token is searched for from the last child; a node with no children defers to
    // the base search.
    if (LastChild != null) return ((TreeElement)LastChild).FindPrevToken();
    else return base.FindPrevToken();
  }
  protected internal override ITokenNode FindNextToken() {
    if (FirstChild != null) return ((TreeElement)FirstChild).FindNextToken();
    else return base.FindNextToken();
  }

  /// <summary>
  /// Backward search: unless this node was the last found or its subtree is ignored, descend into
  /// the last child first. Otherwise this node is returned when the predicate accepts it, and the
  /// search continues through the base.
  /// </summary>
  internal override ITreeNode FindPrevNodeInternal(ITreeNode lastFound, TreeNodePredicate predicate) {
    TreeNodeActionType action = predicate(this);
    if (!ReferenceEquals(lastFound, this) && LastChild != null && action != TreeNodeActionType.IGNORE_SUBTREE)
      return ((TreeElement)LastChild).FindPrevNodeInternal(lastFound, predicate);
    else if (!ReferenceEquals(lastFound, this) && action == TreeNodeActionType.ACCEPT)
      return this;
    else
      return base.FindPrevNodeInternal(lastFound, predicate);
  }

  /// <summary>
  /// Forward search visits this node before its children (pre-order) and skips the children when
  /// the predicate ignores the subtree.
  /// </summary>
  internal override ITreeNode FindNextNodeInternal(ITreeNode lastFound, TreeNodePredicate predicate) {
    TreeNodeActionType action = predicate(this);
    if (!ReferenceEquals(lastFound, this) && action == TreeNodeActionType.ACCEPT)
      return this;
    else if (FirstChild != null && action != TreeNodeActionType.IGNORE_SUBTREE)
      return ((TreeElement)FirstChild).FindNextNodeInternal(lastFound, predicate);
    else
      return base.FindNextNodeInternal(lastFound, predicate);
  }

  /// <summary>
  /// Children get the first chance, so the deepest match wins. This node answers only when it
  /// covers a nonempty span from start to the advanced offset and textRange lies within that span.
  /// </summary>
  internal override ITreeNode FindElementAtInternal(TextRange textRange, ref int currOffset) {
    int start = currOffset;
    for (TreeElement element = (TreeElement) FirstChild; element != null; element = element.nextSibling) {
      ITreeNode result = element.FindElementAtInternal(textRange, ref currOffset);
      if (result != null) return result;
    }
    if (textRange.ContainedIn(start, currOffset - start) && start != currOffset) return this;
    else return null;
  }

  /// <summary>
  /// A node that starts after offset is skipped. This node is added only when its children left
  /// currOffset unchanged and it starts exactly at offset, i.e. an empty node at that position.
  /// </summary>
  internal override void FindElementsAtInternal(int offset, ref int currOffset, ArrayList result) {
    int start = currOffset;
    if (currOffset > offset) return;
    for (TreeElement element = (TreeElement) FirstChild; element != null; element = element.nextSibling) {
      element.FindElementsAtInternal(offset, ref currOffset, result);
    }
    if (currOffset == start && currOffset == offset) result.Add(this);
  }

  public override IChameleonNode FindChameleonAt(TextRange textRange) {
    for (TreeElement element = firstChild; element != null; element = element.nextSibling) {
      IChameleonNode chameleon = element.FindChameleonAt(textRange);
      if (chameleon != null) return chameleon;
    }
    return null;
  }
  #endregion

  #region Numbers
  /// <summary>
  /// Gives the child's zero-based place among filtered siblings in the same role, or -1 for NONE.
  /// With two such siblings before it, result goes -1, 0, 1 and 2 is returned; a child missing from
  /// the filtered walk counts every same-role sibling.
  /// </summary>
  internal int GetIndexByChildAndRole(TreeElement child) {
    ChildRole childRole = GetChildRole(child);
    if (childRole == ChildRole.NONE) return -1;
    int result = -1;
    for(TreeElement sibling = GetNextFilteredChild(null); sibling != child && sibling != null; sibling = GetNextFilteredChild(sibling)) {
      if (GetChildRole(sibling) == childRole) result++;
    }
    return result + 1;
  }
  #endregion

  /// <summary>
  /// Each GetEnumerator call returns a fresh enumerator over the owner's direct children.
  /// </summary>
  protected class ChildEnumerator : IEnumerable {
    private CompositeElement owner;

    public ChildEnumerator(CompositeElement owner) {
      this.owner = owner;
    }
    
    #region IEnumerable implementation
    public IEnumerator GetEnumerator() {
      return new Enumerator(owner);
    }

    private class Enumerator : IEnumerator {
      private ITreeNode pointer;
      private ITreeNode start;

      public Enumerator(ITreeNode owner) {
        pointer = owner;
        start = owner;
      }

      #region IEnumerator implementation
      public void Reset() {
        pointer = start;
      }

      public object Current {
        get {
          return pointer;
        }
      }

      /// <summary>
      /// The enumerator starts on the owner itself; the first move goes to FirstChild and later
      /// moves go to NextSibling, returning false when there are no more children.
      /// </summary>
      public bool MoveNext() {
        if (pointer == start) {
          pointer = pointer.FirstChild;
        }
        else {
          pointer = pointer.NextSibling;
        }
        return pointer == null ? false : true;
      }
      #endregion
    }
    #endregion
  }
}

}
