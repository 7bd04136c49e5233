/*
 * Shared helpers for a formatting run: a per-gap stage interface, a context that records nodes
 * whose leading whitespace was replaced, searches for the first or last token under a node, and
 * edits that relink children of a composite parent. Each edit calls SubTreeChanged on the parent
 * once, after all of its relinking is done.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.CodeStyle
{
  /// <summary>
  /// Lays out the gap between two neighbouring nodes of one parent.
  /// </summary>
  internal interface IFormattingStage
  {
    void Format(ITreeNode child1, ITreeNode child2);
    void Decorate(ITreeNode node);
  }

  /// <summary>
  /// What a formatting run remembers across gaps: the nodes whose leading whitespace was
  /// replaced.
  /// </summary>
  internal class CodeFormattingContext
  {
    /// <summary>
    /// ArrayList.Contains scans the list linearly with Equals, so lookups slow down as more nodes
    /// are marked; marking a node twice stores it twice but changes no answer.
    /// </summary>
    private readonly ArrayList myStickless = new ArrayList();

    public void MarkAsStickless(ITreeNode node)
    {
      myStickless.Add(node);
    }

    public bool IsStickless(ITreeNode node)
    {
      return myStickless.Contains(node);
    }
  }

  internal static class CodeFormatterUtil
  {
    /// <summary>
    /// Depth-first from the left: returns the node itself if it is a token, else the first token
    /// found in its children in order, or null when the subtree has no token at all, so callers
    /// must handle null.
    /// </summary>
    public static ITokenNode FindFirstTokenIn(ITreeNode node)
    {
      if (node is ITokenNode)
        return (ITokenNode) node;
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
      {
        ITokenNode token = FindFirstTokenIn(child);
        if (token != null)
          return token;
      }
      return null;
    }

    /// <summary>
    /// Mirrors FindFirstTokenIn but walks the children from the last one backwards, so it returns
    /// the rightmost token or null.
    /// </summary>
    public static ITokenNode FindLastTokenIn(ITreeNode node)
    {
      if (node is ITokenNode)
        return (ITokenNode) node;
      for (ITreeNode child = node.LastChild; child != null; child = child.PrevSibling)
      {
        ITokenNode token = FindLastTokenIn(child);
        if (token != null)
          return token;
      }
      return null;
    }
  }

  /// <summary>
  /// Tree edits that only relink nodes: the formatter works on a tree whose text it then
  /// gives back whole.
  /// </summary>
  internal static class LowLevelModificationUtil
  {
    /// <summary>
    /// Each node is inserted after the one placed before it, so the given order is kept: with
    /// anchor A and nodes B, C the result is A B C. The parent must be a CompositeElement or the
    /// cast throws.
    /// </summary>
    public static void AddChildAfter(ITreeNode anchor, params ITreeNode[] nodes)
    {
      CompositeElement parent = (CompositeElement) anchor.Parent;
      foreach (ITreeNode node in nodes)
        anchor = parent.AddChildAfter(node, anchor);
      parent.SubTreeChanged();
    }

    public static void DeleteChild(ITreeNode node)
    {
      DeleteChildRange(node, node);
    }

    /// <summary>
    /// The parent is read from first, so last must share that parent.
    /// </summary>
    public static void DeleteChildRange(ITreeNode first, ITreeNode last)
    {
      CompositeElement parent = (CompositeElement) first.Parent;
      parent.DeleteChildRange(first, last);
      parent.SubTreeChanged();
    }

    public static void ReplaceChildRange(ITreeNode first, ITreeNode last, params ITreeNode[] nodes)
    {
      CompositeElement parent = (CompositeElement) first.Parent;
      // The anchor is read before deleting. When it is null the range began at the first child, so
      // the first new node goes before the current first child and each later node follows it:
      // children A B C, replace A..B with X, Y gives X Y C.
      ITreeNode anchor = first.PrevSibling;
      parent.DeleteChildRange(first, last);
      foreach (ITreeNode node in nodes)
        anchor = anchor == null ? parent.AddChildBefore(node, parent.FirstChild) : parent.AddChildAfter(node, anchor);
      parent.SubTreeChanged();
    }
  }
}
