/*
 * Provides the shared state and helpers for Visual Basic formatting stages that look at one pair
 * of sibling nodes at a time. Prepare selects the pair and its parent and clears the cached roles
 * and root, so it must run before Child1, Child2, Role1, Role2, Token1, Token2, RootNode or the
 * counting helpers are read. Roles and the root are computed on first use and kept until the next
 * Prepare. The counting helpers walk the siblings between the pair and count line continuation or
 * line terminator tokens.
 */
#region Using Directives

using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi.CodeStyle;
using JetBrains.MelbeTra.Util;

#endregion

namespace JetBrains.MelbeTra.VB.Psi.Impl.CodeStyle
{
  internal abstract class VBStageBase : TreeNodeVisitor
  {
    private readonly CodeFormattingContext myContext;

    private ITreeNode myParent;
    private ITreeNode myChild1;
    private ITreeNode myChild2;
    private short myRole1;
    private short myRole2;
    /// <summary>
    /// These flags are needed because a short has no null value that could mark a role as not yet
    /// computed.
    /// </summary>
    private bool myRole1Computed;
    private bool myRole2Computed;
    private ITreeNode myRootNode;

    private VBFormatProfile myFormatProfile;
    protected CodeFormattingContext Context { get { return myContext; } }

    protected VBFormatProfile FormatProfile { get { return myFormatProfile; } }
    protected VBFormatSettings FormatSettings { get { return myFormatProfile.Settings; } }

    protected CompositeElement Parent
    {
      // The explicit cast throws if the stored parent is not null and is not a CompositeElement.
      get { return (CompositeElement) myParent; }
      set { myParent = value; }
    }

    protected ITreeNode Child1 { get { return myChild1; } }
    protected ITreeNode Child2 { get { return myChild2; } }

    protected ITreeNode RootNode
    {
      get
      {
        // The root is found by climbing the parent chain from Child1, and the result is cached
        // until Prepare clears it.
        if (myRootNode == null)
        {
          myRootNode = Child1;
          while (myRootNode.Parent != null)
            myRootNode = myRootNode.Parent;
        }
        return myRootNode;
      }
    }

    protected short Role1
    {
      get
      {
        if (!myRole1Computed)
        {
          myRole1 = VBRoleDescriptor.RoleOf(Child1);
          myRole1Computed = true;
        }
        return myRole1;
      }
    }

    protected short Role2
    {
      get
      {
        if (!myRole2Computed)
        {
          myRole2 = VBRoleDescriptor.RoleOf(Child2);
          myRole2Computed = true;
        }
        return myRole2;
      }
    }

    protected TokenNodeType Token1
    {
      get
      {
        var node = Child1 as ITokenNode;
        // Token1 is null when Child1 is a composite node rather than a token.
        return node == null ? null : node.GetTokenType();
      }
    }

    protected TokenNodeType Token2
    {
      get
      {
        var node = Child2 as ITokenNode;
        return node == null ? null : node.GetTokenType();
      }
    }

    public VBStageBase(CodeFormattingContext context, VBFormatProfile profile)
    {
      myContext = context;
      myFormatProfile = profile;
    }

    protected void Prepare(ITreeNode child1, ITreeNode child2)
    {
      // The two nodes must be distinct siblings. The counting loops also need child2 to come after
      // child1, or the walk runs past the last sibling.
      Logger.Assert(child1 != child2 && child1.Parent == child2.Parent);

      myChild1 = child1;
      myChild2 = child2;
      myParent = child1.Parent;
      myRole1Computed = myRole2Computed = false;
      myRootNode = null;
    }

    /// <summary>
    /// A token counts as multiline only if it is a line continuation or a line terminator. A
    /// composite node is searched depth-first and returns true at the first match, so an empty
    /// composite gives false.
    /// </summary>
    public static bool IsMultiline(ITreeNode node)
    {
      var token = node as ITokenNode;
      if (token != null)
      {
        var tokenType = token.GetTokenType();
        return tokenType == VBTokenType.LINE_CONTINUATION || tokenType == VBTokenType.LINE_TERMINATOR;
      }
      for (var child = node.FirstChild; child != null; child = child.NextSibling)
      {
        if (IsMultiline(child))
          return true;
      }
      return false;
    }

    protected int CalcLineContinuationsBetween()
    {
      var result = 0;
      // Only direct siblings strictly between the pair are counted. For example, Child1,
      // continuation, whitespace, Child2 gives 1, and adjacent children give 0.
      for (var node = Child1.NextSibling; node != Child2; node = node.NextSibling)
      {
        var token = node as ITokenNode;
        if (token != null)
        {
          var tokenType = token.GetTokenType();
          if (tokenType == VBTokenType.LINE_CONTINUATION)
            result++;
        }
      }
      return result;
    }

    protected int CalcLineTerminatorsBetween()
    {
      var result = 0;
      for (var node = Child1.NextSibling; node != Child2; node = node.NextSibling)
      {
        var token = node as ITokenNode;
        if (token != null)
        {
          var tokenType = token.GetTokenType();
          if (tokenType == VBTokenType.LINE_TERMINATOR)
            result++;
        }
      }
      return result;
    }

    public void Decorate(ITreeNode node)
    {
    }
  }
}
