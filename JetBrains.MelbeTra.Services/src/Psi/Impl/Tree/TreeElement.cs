/*
 * Base class for syntax tree nodes, which are linked to their parent and their previous and next
 * siblings. No positions are stored: a node's start offset is worked out by adding up the lengths
 * of the siblings before it, all the way up to the root. Lookups for a containing file, namespace,
 * statement or type walk up the parent chain. Token and predicate searches move through siblings
 * and then climb to an ancestor's sibling. Range and offset lookups call abstract internal
 * methods, which each subclass implements by passing a running offset along. Persistent data is
 * kept in one Hashtable stored under a single user-data key, and Clone gives the clone its own
 * copy of that table.
 */
using System;
using System.Text;

using JetBrains.MelbeTra.Util;
using System.Collections;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  public abstract class TreeElement : DefaultUserDataHolderImpl, ITreeNode, IElement
  {
    /// <summary>
    /// Resolved once in the constructor and never reassigned; Language and GetNodeType both read
    /// it.
    /// </summary>
    public readonly NodeType type;
    public TreeElement prevSibling = null;
    public TreeElement nextSibling = null;
    /// <summary>
    /// A null parent marks the root. GetStartOffset then returns 0, and GetManager and IsValid
    /// return null and false unless a subclass overrides them.
    /// </summary>
    public CompositeElement parent = null;
    protected TreeElement(short type)
    {
      this.type = NodeType.Get(type);
    }    
    protected TreeElement(NodeType type)
    {
      this.type = type;
    }
    #region Tree walking
    public ITreeNode Parent
    {
      get { return parent; }
    }
    public ITreeNode NextSibling
    {
      get { return nextSibling; }
    }
    public ITreeNode PrevSibling
    {
      get { return prevSibling; }
    }
    public virtual ITreeNode FirstChild
    {
      get { return null; }
    }
    public virtual ITreeNode LastChild
    {
      get { return null; }
    }
    /// <summary>
    /// Recurses to the root, then adds up the lengths of the earlier siblings at each level. For
    /// example, if the parent starts at 10 and two earlier siblings have lengths 3 and 4, the
    /// result is 17. The cost grows with depth times sibling count.
    /// </summary>
    public int GetStartOffset()
    {
      if (Parent == null) return 0;
      else
      {
        int offset = parent.GetStartOffset();
        for (TreeElement child = parent.firstChild; child != this; child = child.nextSibling)
          offset += child.GetLength();
        return offset;
      }
    }
    /// <summary>
    /// Builds the node's full text before searching it.
    /// </summary>
    public virtual bool TextContains(string pattern)
    {
      return GetText().IndexOf(pattern) >= 0;
    }
    /// <summary>
    /// Each child gets a before call, optionally a descent, then an after call.
    /// ProcessingIsFinished is only checked before a child starts, so the after call still runs for
    /// the child being processed. Every child must be an IElement and a TreeElement.
    /// </summary>
    public void ProcessDescendants(IRecursiveElementProcessor processor)
    {
      for (ITreeNode child = FirstChild; child != null; child = child.NextSibling)
      {
        if (processor.ProcessingIsFinished) return;
        processor.ProcessBeforeInterior((IElement) child);
        if (processor.InteriorShouldBeProcessed((IElement) child))
          ((TreeElement)child).ProcessDescendants(processor);
        processor.ProcessAfterInterior((IElement) child);
      }
    }
    abstract public IEnumerable GetChildren();    
    abstract public int GetLength();
    abstract public StringBuilder GetText(StringBuilder to);
    abstract public string GetText();
    /// <summary>
    /// The base version just asks the parent, so a chain ending at a root that does not override
    /// this returns null.
    /// </summary>
    public virtual PsiManager GetManager()
    {
      if (parent == null) return null;
      else return parent.GetManager();
    }
    public virtual void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitNode(this);
    }
    public virtual void Accept(ElementVisitor visitor)
    {
      visitor.VisitElement((IElement) this);
    }
    public ITreeNode ToTreeNode()
    {
      return this;
    }
    /// <summary>
    /// Starts at the parent, so this node is never returned. The nearest namespace declaration node
    /// wins.
    /// </summary>
    public INamespaceDeclaration GetContainingNamespaceDeclaration()
    {
      for (TreeElement current = parent; current != null; current = current.parent)
      {
        INamespaceDeclarationNode namespaceDeclarationNode = current as INamespaceDeclarationNode;
        if (namespaceDeclarationNode != null)
          return (INamespaceDeclaration)namespaceDeclarationNode.ToElement();
      }
      return null;
    }
    public INamespace GetContainingNamespace()
    {
      INamespaceDeclaration namespaceDeclaration = GetContainingNamespaceDeclaration();
      if (namespaceDeclaration != null)
        return (INamespace)namespaceDeclaration.DeclaredElement;
      else
        return null;
    }
    public IElement ToElement()
    {
      return (IElement) this;
    }
    public JetBrains.MelbeTra.ProjectModel.LanguageType Language
    {
      get { return type.LanguageType; }
    }
    public override string ToString()
    {
      return StringUtil.ShortName(GetType().FullName);
    }
    #endregion

    #region copy/clone
    /// <summary>
    /// The clone is cut loose from the tree. The persistent table is shallow-copied, so adding or
    /// removing keys on the clone leaves the original's table unchanged, though the stored values
    /// are shared.
    /// </summary>
    public override object Clone()
    {
      TreeElement result = (TreeElement)base.Clone();
      result.prevSibling = result.nextSibling = null;
      result.parent = null;
      Hashtable storedResults = (Hashtable)GetData(ourPersistentKey);
      if (storedResults != null)
      {
        Hashtable newStoredResults = (Hashtable)storedResults.Clone();
        result.PutData(ourPersistentKey, newStoredResults);
      }
      return result;
    }
    /// <summary>
    /// This one user-data key holds the whole Hashtable behind PutPersistentData and
    /// GetPersistentData.
    /// </summary>
    private static readonly Key ourPersistentKey = new Key("PersistentKey");
    private static readonly Type ourIElementType = typeof(IElement);
    #endregion
    /// <summary>
    /// Finds the root, then gives null if the root is not an IFile.
    /// </summary>
    public IFile GetContainingFile()
    {
      TreeElement current = this;
      for (; current.parent != null; current = current.parent)
        ;
      return current as IFile;
    }
    public virtual IChameleonNode FindChameleonAt(TextRange textRange)
    {
      return null;
    }

    #region The newer generation's names, with offsets counted from this node
    public virtual int GetTextLength()
    {
      return GetLength();
    }
    public JetBrains.MelbeTra.ProjectModel.IProject GetProject()
    {
      return GetContainingProject();
    }
    public NodeType GetNodeType()
    {
      return type;
    }
    public int GetTreeStartOffset()
    {
      return GetStartOffset();
    }
    public TextRange GetTreeTextRange()
    {
      return GetRange();
    }
    /// <summary>
    /// Copies the text into a new array that covers the whole text.
    /// </summary>
    public virtual CharArrayRange GetTextAsCharArrayRange()
    {
      char[] text = GetText().ToCharArray();
      return new CharArrayRange(text, 0, text.Length);
    }
    public virtual IChameleonNode FindChameleonWhichCoversRange(TextRange textRange)
    {
      return FindChameleonAt(textRange);
    }
    /// <summary>
    /// Starts the running offset at 0, so textRange is relative to this node. FindNodeAt starts
    /// from GetStartOffset, so its range is measured from the root instead.
    /// </summary>
    public virtual IElement FindElementAt(TextRange textRange)
    {
      int offset = 0;
      return (IElement) FindElementAtInternal(textRange, ref offset);
    }
    /// <summary>
    /// Adds the nodes at the offset to result and returns this node's length.
    /// </summary>
    public virtual int FindElementsAtInternal(int offset, ArrayList result)
    {
      int currOffset = 0;
      FindElementsAtInternal(offset, ref currOffset, result);
      return currOffset;
    }
    #endregion
    internal abstract ITreeNode FindElementAtInternal(TextRange textRange, ref int currOffset);
    internal abstract void FindElementsAtInternal(int offset, ref int currOffset, ArrayList result);
    /// <summary>
    /// For example, with this node starting at 40, the range (42,43) is treated as two characters
    /// into it.
    /// </summary>
    public ITreeNode FindNodeAt(TextRange textRange)
    {
      int offset = GetStartOffset();
      return FindElementAtInternal(textRange, ref offset);
    }
    public ITreeNode[] FindNodesAt(int offset)
    {
      ArrayList result = new ArrayList();
      int currOffset = GetStartOffset();
      FindElementsAtInternal(offset, ref currOffset, result);
      return (ITreeNode[]) result.ToArray(typeof (ITreeNode));
    }
    /// <summary>
    /// An empty range (offset, offset) is used here, while FindTokenAt uses (offset, offset+1).
    /// With offset 5 these are (5,5) and (5,6). Any node that is found must be a token.
    /// </summary>
    public ITokenNode FindTokenBefore(int offset)
    {
      ITreeNode result = FindNodeAt(new TextRange(offset, offset));
      Logger.Assert(result == null || result is ITokenNode);
      return (ITokenNode) result;
    }
    public ITokenNode FindTokenAt(int offset)
    {
      ITreeNode result = FindNodeAt(new TextRange(offset, offset + 1));
      Logger.Assert(result == null || result is ITokenNode);
      return (ITokenNode) result;
    }
    /// <summary>
    /// Searches from the node at the range up through its ancestors. The first reference that
    /// intersects the range is returned, so references on the innermost node take priority.
    /// </summary>
    public IReference FindReferenceAt(TextRange textRange)
    {
      for (TreeElement element = (TreeElement) FindNodeAt(textRange); element != null; element = element.parent)
      {
        foreach (IReference reference in element.GetReferences())
          if (reference.GetRange().Intersects(textRange))
            return reference;
      }
      return null;
    }
    /// <summary>
    /// Unlike the range overload, a reference only matches if its range contains the offset.
    /// </summary>
    public IReference FindReferenceAt(int offset)
    {
      for (TreeElement element = (TreeElement) FindTokenBefore(offset); element != null; element = element.parent)
      {
        foreach (IReference reference in element.GetReferences())
          if (reference.GetRange().Contains(offset))
            return reference;
      }
      return null;
    }
    /// <summary>
    /// An empty range takes every node at its start, for example tokens on both sides of a caret;
    /// otherwise only the single node covering the range is used. A null node adds nothing.
    /// </summary>
    public IReference[] FindReferencesAt(TextRange textRange)
    {
      ArrayList foundReferencees = new ArrayList();
      ArrayList foundReferences = new ArrayList();
      if (textRange.IsEmpty)
        foundReferencees.AddRange(FindNodesAt(textRange.StartOffset));
      else
        foundReferencees.Add(FindNodeAt(textRange));

      foreach (TreeElement element in foundReferencees)
      {
        bool found = false;
        // The found flag is only checked in the loop condition. Every reference on the first level
        // that has a match and contains the range is added before the climb stops.
        for (TreeElement current = element; current != null && !found; current = current.parent)
        {
          foreach (IReference reference in current.GetReferences())
          {
            if (reference.GetRange().Contains(textRange))
            {
              // A linear check that stops a reference reached from two start nodes from being
              // listed twice.
              if (!foundReferences.Contains(reference))
                foundReferences.Add(reference);
              found = true;
            }
          }
        }
      }
      return (IReference[]) foundReferences.ToArray(typeof (IReference));
    }
    /// <summary>
    /// Declaration nodes use the shared helper; all other nodes navigate to their start offset.
    /// </summary>
    public virtual int GetNavigationOffset()
    {
      if (this is IDeclarationNode)
        return SharedImplUtil.GetNavigationOffsetForDeclaration((IDeclarationNode) this);
      return GetStartOffset();
    }
    /// <summary>
    /// Moves to the nearest previous sibling, either this node's or that of the closest ancestor
    /// that has one. That sibling's override decides the result. Null is returned once the root is
    /// reached.
    /// </summary>
    protected internal virtual ITokenNode FindPrevToken()
    {
      if (prevSibling != null) return prevSibling.FindPrevToken();

      CompositeElement current = parent;
      while (current != null && current.prevSibling == null)
        current = current.parent;
      if (current != null) return current.prevSibling.FindPrevToken();

      return null;
    }
    protected internal virtual ITokenNode FindNextToken()
    {
      if (nextSibling != null) return nextSibling.FindNextToken();

      CompositeElement current = parent;
      while (current != null && current.nextSibling == null)
        current = current.parent;
      if (current != null) return current.nextSibling.FindNextToken();

      return null;
    }
    /// <summary>
    /// lastFound is skipped so a search does not match the node it started from. Only ACCEPT
    /// counts.
    /// </summary>
    internal virtual ITreeNode FindPrevNodeInternal(ITreeNode lastFound, TreeNodePredicate predicate)
    {
      if (lastFound != this && predicate(this) == TreeNodeActionType.ACCEPT) return this;

      if (prevSibling != null) return prevSibling.FindPrevNodeInternal(lastFound, predicate);

      // When there are no earlier siblings, the parent is tested before any earlier sibling of the
      // parent. Each further ancestor is also tested while climbing, so enclosing nodes come up in
      // backward order.
      CompositeElement current = parent;
      if (predicate(current) == TreeNodeActionType.ACCEPT) return current;

      while (current != null && current.prevSibling == null)
      {
        current = current.parent;
        if (current is CompositeElement && predicate((CompositeElement) current) == TreeNodeActionType.ACCEPT)
          return current;
      }

      if (current != null) return current.prevSibling.FindPrevNodeInternal(lastFound, predicate);

      return null;
    }
    /// <summary>
    /// Unlike the backward search, ancestors themselves are never tested, only their later
    /// siblings.
    /// </summary>
    internal virtual ITreeNode FindNextNodeInternal(ITreeNode lastFound, TreeNodePredicate predicate)
    {
      if (lastFound != this && predicate(this) == TreeNodeActionType.ACCEPT) return this;

      if (nextSibling != null) return nextSibling.FindNextNodeInternal(lastFound, predicate);

      CompositeElement current = parent;
      while (current != null && current.nextSibling == null)
        current = current.parent;
      if (current != null) return current.nextSibling.FindNextNodeInternal(lastFound, predicate);

      return null;
    }
    public ITreeNode FindPrevNode(TreeNodePredicate predicate)
    {
      return FindPrevNodeInternal(this, predicate);
    }
    public ITreeNode FindNextNode(TreeNodePredicate predicate)
    {
      return FindNextNodeInternal(this, predicate);
    }

    /// <summary>
    /// The base node carries no references, so the reference searches move on to its ancestors.
    /// </summary>
    public virtual IReference[] GetReferences()
    {
      return EmptyArray.REFERENCE;
    }

    public TextRange GetRange()
    {
      int startOffset = GetStartOffset();
      return new TextRange(startOffset, startOffset + GetLength());
    }

    /// <summary>
    /// Starts at the parent, so a statement never finds itself. Returns null if no ancestor is a
    /// statement node.
    /// </summary>
    public IStatement GetContainingStatement()
    {
      TreeElement current = parent;
      while (current != null && !(current is IStatementNode))
        current = current.parent;
      if (current != null)
        return (IStatement) current.ToElement();
      else
        return null;
    }
    #region Language specific
    /// <summary>
    /// Like the two methods below, this tests strict ancestors by interface and returns null if
    /// there is no match.
    /// </summary>
    protected IBlockNode GetContainingBlock()
    {
      TreeElement current = parent;
      for (; current != null && !(current is IBlockNode); current = current.parent)
        ;
      return (IBlockNode) current;
    }
    public ITypeMemberDeclaration GetContainingTypeMemberDeclaration()
    {
      TreeElement current = parent;
      for (; current != null && !(current is ITypeMemberDeclaration); current = current.parent)
        ;
      return (ITypeMemberDeclaration) current;
    }
    public ITypeDeclaration GetContainingTypeDeclaration()
    {
      TreeElement current = parent;
      for (; current != null && !(current is ITypeDeclaration); current = current.parent)
        ;
      return (ITypeDeclaration) current;
    }
    protected JetBrains.MelbeTra.ProjectModel.IProject GetContainingProject()
    {
      IFile file = (IFile) Resolve.ResolveUtil.GetContainingElement((IElement) this, typeof (IFile));
      if (file != null)
        return file.GetProject();
      return null;
    }
    #endregion
    internal virtual ISearchDomain GetOwnAccessibilityDomain()
    {
      return null;
    }

    /// <summary>
    /// True when otherNode is this node or lies below it. Something that is not a TreeElement gives
    /// false.
    /// </summary>
    public bool Contains(ITreeNode otherNode)
    {
      TreeElement current = otherNode as TreeElement;
      for (; current != null && current != this; current = current.parent)
        ;
      return current == this;
    }
    /// <summary>
    /// True only if the chain reaches an ancestor whose override says it is valid. A detached node,
    /// or one under a root that does not override this, is invalid.
    /// </summary>
    public virtual bool IsValid()
    {
      return parent != null && parent.IsValid();
    }
    /// <summary>
    /// Includes this node, so a dummy holder passes the call to its own override. The nearest
    /// holder gets the context.
    /// </summary>
    public virtual void SetResolveContextForDummyContainer(ITreeNode context)
    {
      for (TreeElement parent = this; parent != null; parent = parent.parent)
      {
        if (parent is IDummyHolder)
        {
          parent.SetResolveContextForDummyContainer(context);
          return;
        }
      }
      Logger.LogError("Context should be set for element in dummy container");
    }
    /// <summary>
    /// A node counts as non-physical if it or any ancestor is a dummy holder.
    /// </summary>
    public bool IsPhysical()
    {
      for (TreeElement current = this; current != null; current = current.parent)
      {
        if (current is IDummyHolder)
          return false;
      }
      return true;
    }

    /// <summary>
    /// The range in the document of the file the element is in.
    /// </summary>
    public DocumentRange GetDocumentRange()
    {
      // Only roots that are C# files can map to a document range; all other nodes get
      // InvalidRange.
      CSharp.ICSharpFile file = GetContainingFile() as CSharp.ICSharpFile;
      return file == null ? DocumentRange.InvalidRange : file.GetDocumentRange(GetTreeTextRange());
    }

    /// <summary>
    /// returnThis decides whether this node may match. The type test uses the runtime type, so
    /// interfaces and base classes match too.
    /// </summary>
    public IElement GetContainingElement(Type t, bool returnThis)
    {
      // The newer code asks for the nodes' interfaces and ICSharpElement too (each node is an element).
      Logger.Assert(ourIElementType.IsAssignableFrom(t) || t.IsAssignableFrom(ourIElementType) || typeof (ITreeNode).IsAssignableFrom(t));
      TreeElement current = returnThis ? this : parent;
      while (current != null && !t.IsAssignableFrom(current.GetType()))
        current = current.parent;

      return (IElement) current;
    }

    /// <summary>
    /// The detached clone is wrapped in a new dummy holder, and this original node is passed as its
    /// resolve context. A node whose GetManager returns null cannot be copied.
    /// </summary>
    public virtual IElement Copy()
    {
      ITreeNode copy = GetManager().ElementFactory.CreateDummyHolder((ITreeNode) Clone());
      copy.SetResolveContextForDummyContainer(this);
      return copy.ToElement();
    }
    /// <summary>
    /// A null value removes the key. When the table becomes empty, it is dropped from user data, so
    /// GetData returns null again.
    /// </summary>
    public void PutPersistentData(Key key, object val)
    {
      Hashtable results = (Hashtable)GetData(ourPersistentKey);
      if (results == null)
      {
        results = new Hashtable();
        PutData(ourPersistentKey, results);
      }
      if (val == null)
      {
        results.Remove(key);
        if (results.Count == 0)
          PutData(ourPersistentKey, null);
      }
      else
      {
        results[key] = val;
      }
    }
    /// <summary>
    /// A missing table and a missing key both give null, the same result as a stored null.
    /// </summary>
    public object GetPersistentData(Key key)
    {
      Hashtable results = (Hashtable)GetData(ourPersistentKey);
      if (results == null) return null;
      if (!results.ContainsKey(key)) return null;
      return results[key];
    }

  }
}
