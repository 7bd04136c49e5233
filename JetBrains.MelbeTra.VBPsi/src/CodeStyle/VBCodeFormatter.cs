using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi.Impl.CodeStyle;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.CodeStyle
{
  /// <summary>
  /// Formats a file of one language by a profile.
  /// </summary>
  public interface ICodeFormatter
  {
    /// <summary>
    /// Formats the whole file; returns the caret's offset afterwards.
    /// </summary>
    int FormatFile(IFile file, int caret, CodeFormatProfile profile);

    void Format(ITreeNode node, CodeFormatProfile profile);
  }

  /// <summary>
  /// The formatter of a language.
  /// </summary>
  public class CodeFormatterProvider
  {
    private static readonly CodeFormatterProvider ourInstance = new CodeFormatterProvider();

    public static CodeFormatterProvider GetInstance(ISolution solution)
    {
      return ourInstance;
    }

    public ICodeFormatter GetFormatter(LanguageType language)
    {
      return language == LanguageType.VBASIC ? VBCodeFormatter.GetInstance(null) : null;
    }
  }

  /// <summary>
  /// The VB formatter: VBFormattingStage lays out the gap between each two neighbouring nodes
  /// (spaces, line terminators, continuations), inner gaps before outer ones; then every line
  /// gets the indent of its nesting. Spaces are whitespace, line terminators and continuations;
  /// error elements, directives and inactive branches are kept as they are.
  /// </summary>
  public class VBCodeFormatter : ICodeFormatter
  {
    private static readonly VBCodeFormatter ourInstance = new VBCodeFormatter();

    private static readonly NodeTypeSet ourSpaces = new NodeTypeSet(VBTokenType.WHITE_SPACE, VBTokenType.LINE_TERMINATOR, VBTokenType.LINE_CONTINUATION);

    /// <summary>
    /// Nodes whose lines are indented one step more than their first and End lines.
    /// </summary>
    private static readonly NodeTypeSet ourIndentingDeclarations = new NodeTypeSet(
      ElementType.NAMESPACE_DECLARATION, ElementType.CLASS_DECLARATION, ElementType.MODULE_DECLARATION,
      ElementType.STRUCTURE_DECLARATION, ElementType.INTERFACE_DECLARATION, ElementType.ENUM_DECLARATION,
      ElementType.PROPERTY_DECLARATION, ElementType.EVENT_DECLARATION, ElementType.SELECT_STATEMENT);

    public static VBCodeFormatter GetInstance(ISolution solution)
    {
      return ourInstance;
    }

    public int FormatFile(IFile file, int caret, CodeFormatProfile profile)
    {
      Format(file.ToTreeNode(), profile);
      return caret;
    }

    public void Format(ITreeNode node, CodeFormatProfile profile)
    {
      VBFormatProfile vbProfile = (VBFormatProfile) profile;
      if (vbProfile.Format)
      {
        HoistEdgeSpaces(node);
        ITreeNode first = FirstLeaf(node), last = LastLeaf(node);
        if (first != last)
          HierarchicalIterateNodes(first, last, new VBFormattingStage(new CodeFormattingContext(), vbProfile));
      }
      Indent(node, vbProfile.Settings);
    }

    internal static bool IsSpace(ITreeNode node)
    {
      ITokenNode token = node as ITokenNode;
      return token != null && ourSpaces[token.GetTokenType()];
    }

    /// <summary>
    /// Kept whole: their insides are not formatted.
    /// </summary>
    private static bool IsAtomic(ITreeNode node)
    {
      return node is IErrorElementNode || node is IInactivePreprocessorBranchNode || node is VBPreprocessorElementBase;
    }

    private static ITreeNode FirstLeaf(ITreeNode node)
    {
      while (node.FirstChild != null && !IsAtomic(node))
        node = node.FirstChild;
      return node;
    }

    private static ITreeNode LastLeaf(ITreeNode node)
    {
      while (node.LastChild != null && !IsAtomic(node))
        node = node.LastChild;
      return node;
    }

    /// <summary>
    /// The gaps between node and its following siblings, each subtree to the right formatted
    /// before the gap in front of it, then up to the parent (as the core's C# formatter walks).
    /// </summary>
    private static void HierarchicalIterateNodes(ITreeNode firstNode, ITreeNode lastNode, IFormattingStage stage)
    {
      ITreeNode node = firstNode;
      while (node != null)
      {
        ITreeNode next = node.NextSibling;
        while (next != null && IsSpace(next))
        {
          if (next == lastNode)
            return;
          next = next.NextSibling;
        }

        if (next != null)
        {
          ITreeNode first = next;
          while (first.FirstChild != null && first != lastNode && !IsAtomic(first))
            first = first.FirstChild;
          ITreeNode last = next.Contains(lastNode) ? lastNode : LastLeaf(next);
          if (first != last)
            HierarchicalIterateNodes(first, last, stage);
          stage.Format(node, next);
          if (last == lastNode)
            return;
        }
        else if (node.Parent != null)
          HierarchicalIterateNodes(node.Parent, lastNode, stage);
        node = next;
      }
    }

    /// <summary>
    /// The line terminators (and spaces) a node starts or ends with move out to stand between it
    /// and its neighbours, where the stage lays out the lines: a block's, a section's, a
    /// statement's. Inner nodes first, so they move up as far as they start or end a node.
    /// </summary>
    private static void HoistEdgeSpaces(ITreeNode node)
    {
      if (IsAtomic(node))
        return;
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
        HoistEdgeSpaces(child);
      if (node.Parent == null || node.FirstChild == null)
        return;
      JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement block = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) node;
      JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement parent = (JetBrains.MelbeTra.Psi.Impl.Tree.CompositeElement) node.Parent;
      while (block.FirstChild != null && IsSpace(block.FirstChild))
      {
        ITreeNode space = block.FirstChild;
        block.DeleteChildRange(space, space);
        parent.AddChildBefore(space, block);
      }
      while (block.LastChild != null && IsSpace(block.LastChild))
      {
        ITreeNode space = block.LastChild;
        block.DeleteChildRange(space, space);
        parent.AddChildAfter(space, block);
      }
    }

    #region Indent

    private static void CollectLeaves(ITreeNode node, ArrayList leaves)
    {
      if (node.FirstChild == null || IsAtomic(node))
      {
        leaves.Add(node);
        return;
      }
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
        CollectLeaves(child, leaves);
    }

    /// <summary>
    /// After each line terminator or continuation, the line's first token gets the indent of its
    /// nesting; empty lines lose their whitespace.
    /// </summary>
    private static void Indent(ITreeNode root, VBFormatSettings settings)
    {
      ArrayList leaves = new ArrayList();
      CollectLeaves(root, leaves);
      for (int i = 0; i < leaves.Count; i++)
      {
        ITokenNode lineEnd = leaves[i] as ITokenNode;
        if (lineEnd == null || (lineEnd.GetTokenType() != VBTokenType.LINE_TERMINATOR && lineEnd.GetTokenType() != VBTokenType.LINE_CONTINUATION))
          continue;
        ITokenNode whitespace = null;
        int j = i + 1;
        if (j < leaves.Count && leaves[j] is ITokenNode && ((ITokenNode) leaves[j]).GetTokenType() == VBTokenType.WHITE_SPACE)
          whitespace = (ITokenNode) leaves[j++];
        ITreeNode lineStart = j < leaves.Count ? (ITreeNode) leaves[j] : null;
        string indent = "";
        if (lineStart != null && !(lineStart is ITokenNode && ((ITokenNode) lineStart).GetTokenType() == VBTokenType.LINE_TERMINATOR))
        {
          int depth = Depth(lineStart, root);
          if (lineEnd.GetTokenType() == VBTokenType.LINE_CONTINUATION)
            depth++;
          indent = new string(' ', depth * settings.INDENT_SIZE);
        }
        if (whitespace != null && whitespace.GetText() == indent)
          continue;
        ITreeNode newSpace = indent.Length == 0 ? null : TreeElementFactory.CreateLeafElement(VBTokenType.WHITE_SPACE, indent.ToCharArray(), 0, indent.Length);
        if (whitespace != null)
        {
          if (newSpace != null)
            LowLevelModificationUtil.ReplaceChildRange(whitespace, whitespace, newSpace);
          else
            LowLevelModificationUtil.DeleteChild(whitespace);
        }
        else if (newSpace != null)
          LowLevelModificationUtil.AddChildAfter(lineEnd, newSpace);
      }
    }

    /// <summary>
    /// The steps of indent of a line starting with token: one for each block holding it, and
    /// one for each type, namespace, property, event or Select it stands inside of (not on their
    /// first or End line).
    /// </summary>
    private static int Depth(ITreeNode token, ITreeNode root)
    {
      int depth = 0;
      for (ITreeNode node = token.Parent; node != null && node != root && node.Parent != null; node = node.Parent)
      {
        NodeType type = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) node).GetNodeType();
        if (type == ElementType.BLOCK)
          depth++;
        else if (ourIndentingDeclarations[type] && FirstLeaf(node) != token && !(token.Parent == node && IsEnd(token)))
          depth++;
      }
      return depth;
    }

    private static bool IsEnd(ITreeNode token)
    {
      ITokenNode node = token as ITokenNode;
      return node != null && VBTokenType.COMPOUND_END_TOKEN[node.GetTokenType()];
    }

    #endregion
  }
}
