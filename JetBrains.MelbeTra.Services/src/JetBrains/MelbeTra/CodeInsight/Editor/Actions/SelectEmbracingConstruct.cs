/*
 * Computes the next larger "embracing" text range around a caret or selection in a C# syntax tree.
 * Execute starts from a DotSelection at the start of the input range and walks a chain of
 * ISelection objects through Parent until one strictly contains the input. Each selection kind
 * computes its own Range and builds its Parent on demand from the tree; nothing is cached between
 * calls. The tree-based kinds first try ExtendRangeSelection's special constructs (case groups,
 * else, catch/finally, comment runs, regions, attribute arguments, block bodies). If none applies,
 * they climb ancestors filtered by BuildNodeSelection. Tree selections are widened to whole lines
 * when the nodes are alone on their lines.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  public sealed partial class SelectEmbracingConstruct
  {
    /// <summary>
    /// One link in the chain of ever-larger selections: Range is the text covered, and Parent
    /// computes the next larger selection or null when the chain ends.
    /// </summary>
    private interface ISelection
    {
      TextRange Range { get; }
      ISelection Parent { get; }
    }

    /// <summary>
    /// Raw token type numbers compared against GetTokenType(); IsLiteralToken treats every value
    /// from FirstLiteralToken to StringLiteralToken inclusive as a literal, so it depends on that
    /// numeric ordering.
    /// </summary>
    private const short NewLineToken = 2;
    private const short EndOfLineCommentToken = 3;
    private const short CStyleCommentToken = 4;
    private const short IdentifierToken = 5;
    private const short FirstLiteralToken = 6;
    private const short StringLiteralToken = 11;
    private const short ElseKeywordToken = 30;
    private const short FinallyKeywordToken = 36;
    private const short RegionDirectiveToken = 145;

    /// <summary>
    /// Only static members are used, so instances are never created.
    /// </summary>
    private SelectEmbracingConstruct()
    {}

    /// <summary>
    /// Candidates come in growing order, and the first one for which the input range is
    /// StrictContainedIn wins. If the chain runs out first, InvalidRange is returned.
    /// </summary>
    public static TextRange Execute(IFileNode fileNode, TextRange range)
    {
      // The flag is true only for an empty range, so only a bare caret lets DotSelection.Parent
      // prefer the token just before the caret.
      ISelection selection = new DotSelection(fileNode, range.StartOffset, range.Length == 0);
      while (selection != null)
      {
        if (range.StrictContainedIn(selection.Range))
          break;
        selection = selection.Parent;
      }
      if (selection == null)
        return TextRange.InvalidRange;
      return selection.Range;
    }

    /// <summary>
    /// Tries a fixed sequence of special constructs for the sibling run first..last and returns the
    /// first match, or null so callers keep climbing the tree. The order matters: case groups are
    /// tested before single-statement rules, and regions before whole block bodies.
    /// TreeNodeSelection passes one node twice; TreeRangeSelection passes its own bounds.
    /// </summary>
    private static ISelection ExtendRangeSelection(IFileNode fileNode, ITreeNode first, ITreeNode last)
    {
      Logger.Assert(first.Parent == last.Parent);

      ISelection selection = null;

      // case labels have a better embracing statements: 
      // use a range from the label to the next statement, or the last statement,
      // but not the switch-statement
      if (first.Parent is IBlockNode && SwitchStatementNavigator.GetByBlock((IBlock)first.Parent.ToElement()) != null)
      {
        // Inside a switch body the case group is the main candidate. A statement's own extension
        // (else, finally, neighbouring statements) wins only when it fits inside that group,
        // because it is the smaller step.
        selection = TryExtendToCaseBlock(fileNode, first, last);
        if (selection != null)
        {
          if (first == last && first is IStatementNode)
          {
            ISelection suc = TryExtendFromSingleStatement(fileNode, (IStatementNode)first);
            if (suc != null)
            {
              if (suc.Range.ContainedIn(selection.Range))
              {
                return suc;
              }
            }
          }
          return selection;
        }
      }

      // build a selection from a single statement - else, else if...
      if (first == last && first is IStatementNode)
      {
        selection = TryExtendFromSingleStatement(fileNode, (IStatementNode)first);
        if (selection != null)
          return selection;
      }

      // if more than one catch clause, whole list is selected 
      // finally block is also added
      if (first == last && first is ICatchClauseNode)
      {
        // A lone catch clause grows to every catch plus finally only when there is something
        // beyond it; a single catch without finally falls through to the later rules.
        ITryStatement tryStatement = TryStatementNavigator.GetByCatche(first.ToElement());
        if (tryStatement != null)
          if ((tryStatement.Catches.Length > 1) || (tryStatement.FinallyBlock != null))
            return BuildAllCatchesAndFinallyRange(fileNode, tryStatement);
      }

      // if select "finally", finally block is added
      if (first is ITokenNode && ((ITokenNode)first).GetTokenType() == FinallyKeywordToken)
      {
        // With the keyword alone, the first step pairs "finally" with its block. Once that pair is
        // selected (last is the block), the next step adds the catches in front of it, if there
        // are any.
        if (first == last)
        {
          ITryStatement _try = (ITryStatement)first.Parent.ToElement();
          if (_try != null && _try.FinallyBlock != null)
            return new TreeRangeSelection(fileNode, first, _try.FinallyBlock.ToTreeNode());
        }
        else if (last is IBlockNode)
        {
          ITryStatement _try = TryStatementNavigator.GetByFinallyBlock((IBlock)last.ToElement());
          if (_try != null && _try.Catches.Length > 0)
            return BuildAllCatchesAndFinallyRange(fileNode, _try);
        }
      }

      // if whole "else" is selected, it's embracing construct is "if" statement only
      if (first == last && first is ITokenNode && ((ITokenNode)first).GetTokenType() == ElseKeywordToken)
      {
        // Pairs the else keyword with its branch, so the branch and keyword become one unit before
        // the whole if statement.
        IIfStatement ifStatement = (IIfStatement)first.Parent.ToElement();
        if (ifStatement != null && ifStatement.Else != null)
          return new TreeRangeSelection(fileNode, first, ifStatement.Else.ToTreeNode());
      }

      // sequence of single-line comments is handled as one block
      if (first == last && first is ICommentNode && ((ICommentNode)first).CommentType != CommentType.MULTILINE_COMMENT)
      {
        // Only single-line comment kinds are merged; a multiline comment is already one token and
        // goes straight to the generic climb.
        selection = TryFindCommentRange(fileNode, (ICommentNode)first);
        if (selection != null)
        {
          return selection;
        }
      }

      // if the root namespace qualification was selected, the root namespace keyword must be added
      if (first == last && first.Parent is INamespaceDeclarationNode)
      {
        // The owner qualification and the identifier after it are paired from either side: forward
        // through GetNextFilteredChild, or backward past whitespace siblings.
        CompositeElement parent = (CompositeElement)first.Parent;
        if (first is IOwnerQualificationNode)
        {
          TreeElement next = parent.GetNextFilteredChild((TreeElement)first);
          if (next != null && next is Identifier)
            return new TreeRangeSelection(fileNode, first, next);
        }
        else if (first is Identifier)
        {
          ITreeNode prev = first.PrevSibling;
          while (prev != null && prev is IWhitespaceNode)
            prev = prev.PrevSibling;
          if (prev != null && prev is IOwnerQualificationNode)
            return new TreeRangeSelection(fileNode, prev, first);
        }
      }

      // always select a rankspecifier if the typeusage is selected
      if (first is IReferenceName && first.Parent is ITypeUsageNode)
      {
        // The rank specifier is looked up after last, so a reference name followed by array
        // brackets such as int[] becomes one selection before the enclosing type usage.
        CompositeElement parent = (CompositeElement)first.Parent;
        TreeElement next = parent.GetNextFilteredChild((TreeElement)last);
        if (next != null && next is IRankSpecifierNode)
          return new TreeRangeSelection(fileNode, first, next);
      }

      // select parenthesis + argument etc
      if (first.Parent is IAttributeNode)
      {
        // Widens to every sibling between the parentheses. For example, selecting the middle one
        // of three arguments walks firstExt back to the node after LPar and lastExt forward to the
        // node before RPar. The walks also stop at the first or last child, so everything is
        // covered when a parenthesis is absent.
        IAttributeNode attribute = (IAttributeNode)first.Parent;
        ITokenNode leftPar = attribute.LPar;
        ITokenNode rightPar = attribute.RPar;
        // find first elem after leftPar
        ITreeNode firstExt = first;
        while (firstExt.PrevSibling != null && firstExt.PrevSibling != leftPar)
          firstExt = firstExt.PrevSibling;
        // find last elem before rightPar
        ITreeNode lastExt = last;
        while (lastExt.NextSibling != null && lastExt.NextSibling != rightPar)
          lastExt = lastExt.NextSibling;
        // if there is something extra, select it
        if (firstExt != first || lastExt != last)
          return new TreeRangeSelection(fileNode, firstExt, lastExt);
      }

      // has to be in front of region select, else region will not be selected
      selection = TryFindRegionRange(fileNode, first, last);
      if (selection != null)
      {
        return selection;
      }

      // select parent's block statements if block is selected
      if (first.Parent is IBlockNode)
      {
        // Covers every child between the braces, skipping leading and trailing whitespace. If the
        // range already equals that span, null is returned so the caller climbs to the block's
        // parent instead of returning the same range again.
        IBlockNode block = (IBlockNode)first.Parent;
        ITreeNode firstSt = block.LBrace.NextSibling;
        while (firstSt is IWhitespaceNode)
          firstSt = firstSt.NextSibling;
        ITreeNode lastSt = block.RBrace.PrevSibling;
        while (lastSt is IWhitespaceNode)
          lastSt = lastSt.PrevSibling;
        if (firstSt != first || lastSt != last)
          return new TreeRangeSelection(fileNode, firstSt, lastSt);
      }

      // didn't find any construct
      return null;
    }

    /// <summary>
    /// A try body returns null at once, skipping even the neighbouring-statement step, so it only
    /// grows by the ancestor climb. A finally block pairs with its keyword, and an else branch
    /// pairs with its else keyword. Any other statement tries to join adjacent statements and
    /// comments.
    /// </summary>
    private static ISelection TryExtendFromSingleStatement(IFileNode fileNode, IStatementNode node)
    {
      // select the whole try and finally block
      if (node is IBlockNode)
      {
        IBlock block = (IBlock)node.ToElement();
        ITryStatementNode _try = (ITryStatementNode)TryStatementNavigator.GetByTry(block);
        if (_try != null)
          return null;
        _try = (ITryStatementNode)TryStatementNavigator.GetByFinallyBlock(block);
        if (_try != null)
          return new TreeRangeSelection(fileNode, _try.FinallyKeyword, node);
      }
      // select the whole if and else block
      IIfStatement _if = IfStatementNavigator.GetByElse((IStatement)node.ToElement());
      if (_if != null)
        return new TreeRangeSelection(fileNode, ((IIfStatementNode)_if.ToTreeNode()).ElseKeyword, node);

      ISelection selection = TryFindStatementRange(fileNode, node);
      if (selection != null)
      {
        return selection;
      }

      return null;
    }

    /// <summary>
    /// Walks the switch body's flat statement list, where labels and ordinary statements are
    /// siblings. precSpecIn is the first label of the current group, precSpecAfter its first
    /// non-label statement, and lastSpec the statement just visited. For "case 1: case 2: a(); b();
    /// case 3: c();", reaching "case 3" closes the group: a..b is tried first, then "case 1"..b,
    /// and the tail c, then "case 3"..c, is checked after the loop.
    /// </summary>
    private static ISelection TryExtendToCaseBlock(
      IFileNode fileNode,
      ITreeNode first, ITreeNode last)
    {
      int firstOffset = first.GetStartOffset();
      TextRange lastRange = last.GetRange();
      // The selected span runs from the start of first to the end of last, without trailing
      // whitespace, to match the group ranges built below.
      TextRange selectedRange = new TextRange(firstOffset, lastRange.EndOffset);
      
      IStatement[] statements = ((IBlock)first.Parent.ToElement()).Statements;

      // search switch statements
      IStatement precSpecIn = null;
      IStatement precSpecAfter = null;
      IStatement lastSpec = null;
      foreach (IStatement statement in statements)
      {
        if (statement is ISwitchLabelStatement)
        {
          if (precSpecIn == null)
          {
            precSpecIn = statement;
          }
          // A label that follows at least one statement ends the previous group. A label that
          // directly follows another label only joins the current group.
          if (precSpecAfter != null)
          {
            Logger.Assert(lastSpec != null);
            
            lastRange = lastSpec.ToTreeNode().GetRange();
            int offsetLast = lastRange.EndOffset; // end of statement, not includes whitespaces
            
            TextRange stIn = new TextRange(precSpecAfter.ToTreeNode().GetStartOffset(), offsetLast);
            if (selectedRange.StrictContainedIn(stIn)) // PrecSpecAfter..LastSpec
            {
              return new TreeRangeSelection(fileNode, precSpecAfter.ToTreeNode(), lastSpec.ToTreeNode());
            }

            TextRange st = new TextRange(precSpecIn.ToTreeNode().GetStartOffset(), offsetLast);
            if (selectedRange.StrictContainedIn(st)) // PrecSpecIn..LastSpec
            {
              return new TreeRangeSelection(fileNode, precSpecIn.ToTreeNode(), lastSpec.ToTreeNode());
            }
            
            // The new group starts at this label, and its statements are collected again from
            // scratch.
            precSpecIn = statement;
            precSpecAfter = null;
          }
        }
        else
        {
          if (precSpecAfter == null)
          {
            precSpecAfter = statement;
          }
        }
        lastSpec = statement;
      }

      //check last selection 
      if (lastSpec != null)
      {
        // The last group has no following label to close it, so it is tested here, in the same
        // order as above.
        lastRange = lastSpec.ToTreeNode().GetRange();
        int offsetLast = lastRange.EndOffset;
        if (precSpecAfter != null)
        {
          TextRange end = new TextRange(precSpecAfter.ToTreeNode().GetStartOffset(), offsetLast);
          if (selectedRange.StrictContainedIn(end))
          {
            return new TreeRangeSelection(fileNode, precSpecAfter.ToTreeNode(), lastSpec.ToTreeNode());
          }
        }
        if (precSpecIn != null)
        {
          TextRange start = new TextRange(precSpecIn.ToTreeNode().GetStartOffset(), offsetLast);
          if (selectedRange.StrictContainedIn(start))
          {
            return new TreeRangeSelection(fileNode, precSpecIn.ToTreeNode(), lastSpec.ToTreeNode());
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Decides whether an ancestor counts as a selection step. Null, excluded nodes and any kind
    /// outside the list return null, and the callers then try higher ancestors.
    /// </summary>
    private static ISelection BuildNodeSelection(IFileNode fileNode, ITreeNode node)
    {
      if (node == null)
        return null;
      // Exclude only statement block from statement selection
      if (node is IStatementNode)
      {
        if (node is IBlock) // avoid block selection that is not selectable itself (body + block)
        {
          // A block whose role in its parent is body or block is skipped, so the climb continues
          // to the owning construct.
          CompositeElement parent = (CompositeElement)node.Parent;
          ChildRole role = parent.GetChildRole((TreeElement)node);
          if (role == ChildRole.CSHARP_BODY || role == ChildRole.CSHARP_BLOCK)
            return null;
        }
      }
      // Exclude last item in multiple declaration
      else if (node is IMultipleDeclarationMemberNode)
      {
        IMultipleDeclarationNode declaration = ((IMultipleDeclarationMemberNode)node).MultipleDeclaration;
        // A declarator that is alone in its declaration is skipped; only a declarator among
        // several gets its own step.
        if (declaration.Declarators.Length == 1)
          return null;
      }
      else if (node is IMultipleDeclarationNode)
      {
        ITreeNode parent = node.Parent;
        // A declaration held directly by a statement is skipped, so the climb goes on to that
        // statement.
        if (parent is IStatementNode)
          return null;
      }
      // Select only supported nodes
      else if (!(node is IExpressionNode)
        && !(node is IReferenceNameNode)
        && !(node is ITypeUsageNode)
        && !(node is IDeclaredTypeUsageNode)
        && !(node is ITypeMemberDeclarationNode)
        && !(node is IArgumentListNode)
        && !(node is IFormalParameterListNode)
        && !(node is ITypeMemberDeclarationNode)
        && !(node is ITypeDeclarationNode)
        && !(node is IArgumentNode)
        && !(node is IParameterDeclarationNode)
        && !(node is IAccessorDeclarationNode)
        && !(node is ITypeAndNamespaceHolderNode)
        && !(node is IDocCommentBlockNode)
        && !(node is IUsingDirectiveNode)
        && !(node is IUsingListNode)
        && !(node is ICatchClauseNode) // catch clause must be selectable
        && !(node is ICatchVariableDeclarationNode)
        && !(node is IPropertyAssignmentNode)
        && !(node is IAttributeNode)
        && !(node is IAttributeListNode)
        && !(node is IAttributeSectionNode)
        && !(node is IAttributeSectionListNode)
        )
        return null;

      return new TreeNodeSelection(fileNode, node);
    }

    /// <summary>
    /// Grows a statement into the paragraph of adjacent statements and comments around it. Each
    /// direction stops at a sibling of another kind or at a blank line. Returns null when no
    /// neighbour joins, so a lone statement falls through to the other rules.
    /// </summary>
    private static ISelection TryFindStatementRange(IFileNode fileNode, IStatementNode stmt)
    {
      ITreeNode first = stmt;
      ITreeNode last = stmt;
      bool wasNL;

      // Find previous statement
      wasNL = false;
      for (ITreeNode node = stmt; (node = node.PrevSibling) != null;)
      {
        if (node is IWhitespaceNode)
        {
          // wasNL is reset only by a non-whitespace sibling, not by spaces. So two newline nodes
          // separated only by indentation still count as a blank line and end the scan.
          if (((IWhitespaceNode)node).IsNewLine)
          {
            if (wasNL)
              break;
            wasNL = true;
          }
        }
        else
        {
          wasNL = false;
          if (!(node is IStatementNode || node is ICommentNode))
            break;
          first = node;
        }
      }

      // Find next statement
      wasNL = false;
      for (ITreeNode node = stmt; (node = node.NextSibling) != null;)
      {
        if (node is IWhitespaceNode)
        {
          if (((IWhitespaceNode)node).IsNewLine)
          {
            if (wasNL)
              break;
            wasNL = true;
          }
        }
        else
        {
          wasNL = false;
          if (!(node is IStatementNode || node is ICommentNode))
            break;
          last = node;
        }
      }
      if (first == stmt && last == stmt)
        return null;
      return new TreeRangeSelection(fileNode, first, last);
    }

    /// <summary>
    /// Scans back from first for a #region start among the siblings. It needs a matching end with
    /// the same parent and a region range that strictly contains the selection. On failure it
    /// recurses with first moved back one sibling: the same region is retested with a wider span
    /// until the start passes it, then an earlier region is reached. The result is null once no
    /// sibling remains.
    /// </summary>
    private static ISelection TryFindRegionRange(IFileNode fileNode, ITreeNode first, ITreeNode last)
    {
      if (first == null || last == null)
        return null;
      Logger.Assert(first.Parent == last.Parent);
      ITreeNode prevNode = first;
      while (prevNode != null && !(prevNode is IStartRegionPreprocessorNode))
        prevNode = prevNode.PrevSibling;
      if (prevNode == null)
        return null;
      IStartRegionPreprocessorNode region = (IStartRegionPreprocessorNode)prevNode;
      IEndRegionPreprocessorNode endRegion = region.EndRegion;
      if (endRegion == null)
        return null;
      if (region.Parent != endRegion.Parent)
        return TryFindRegionRange(fileNode, first.PrevSibling, last);
      TextRange range = new TextRange(first.GetStartOffset(), last.GetStartOffset() + last.GetLength());
      TextRange regionRange = new TextRange(region.GetStartOffset(), endRegion.GetStartOffset() + endRegion.GetLength());
      if (!range.StrictContainedIn(regionRange))
        return TryFindRegionRange(fileNode, first.PrevSibling, last);
      return new TreeRangeSelection(fileNode, region, endRegion);
    }

    /// <summary>
    /// Returns the exact node span unless only whitespace lies between the previous newline token
    /// and first, and between last and the next newline token. In that case the lines are taken
    /// whole, including the trailing newline. For "    foo();\n" at offsets 0..11 with the
    /// statement at 4..10, the result is 0..11. Without a newline before, the line starts at 0;
    /// without one after, it ends at the file length.
    /// </summary>
    private static TextRange ExtendSelectionToWholeLines(IFileNode fileNode, ITreeNode first, ITreeNode last)
    {
      Logger.Assert(first.Parent == last.Parent);
      int firstOffset = first.GetStartOffset();
      int lastOffset = last.GetStartOffset() + last.GetLength();
      ITokenNode prevToken = fileNode.FindTokenAt(firstOffset).GetPrevToken();
      for (; prevToken != null; prevToken = prevToken.GetPrevToken())
      {
        short tt = prevToken.GetTokenType();
        if (tt == NewLineToken)
          break;
        if (!(prevToken is IWhitespaceNode))
          return new TextRange(firstOffset, lastOffset);
      }
      // The line starts just after the newline token, or at offset 0 when the scan ran off the
      // start of the file.
      int lineStart = prevToken == null ? 0 : prevToken.GetStartOffset() + prevToken.GetLength();
      // Starts at the token found at the end offset, so a newline directly after the node counts
      // as the line end.
      ITokenNode nextToken = fileNode.FindTokenAt(lastOffset);
      for (; nextToken != null; nextToken = nextToken.GetNextToken())
      {
        short tt = nextToken.GetTokenType();
        if (tt == NewLineToken)
          break;
        if (!(nextToken is IWhitespaceNode))
          return new TextRange(firstOffset, lastOffset);
      }
      int lineEnd = nextToken == null ? fileNode.GetLength() : nextToken.GetStartOffset() + nextToken.GetLength();
      return new TextRange(lineStart, lineEnd);
    }

    /// <summary>
    /// Spans from the first catch, or the finally block when there are no catches, to the finally
    /// block, or the last catch when there is none. Returns null for a try with neither.
    /// </summary>
    private static ISelection BuildAllCatchesAndFinallyRange(IFileNode fileNode, ITryStatement tryStatement)
    {
      ICatchClause[] catches = tryStatement.Catches;
      IBlock block = tryStatement.FinallyBlock;

      if (catches.Length == 0 && block == null)
        return null;

      // Typed as IElement because first and last may be a catch clause or a block.
      IElement first = catches.Length > 0 ? catches[0] : block;
      IElement last = block != null ? block : catches[catches.Length - 1];

      return new TreeRangeSelection(fileNode, first.ToTreeNode(), last.ToTreeNode());
    }

    /// <summary>
    /// Merges neighbouring comments of the same CommentType that are separated only by whitespace.
    /// Unlike the statement scan, blank lines do not stop it. Returns null when the comment stands
    /// alone, so the caller moves on.
    /// </summary>
    private static ISelection TryFindCommentRange(
      IFileNode fileNode,
      ICommentNode node)
    {
      ICommentNode commentFirst = node;
      ICommentNode commentLast = node;
      for (ITreeNode tree = node; tree != null; tree = tree.PrevSibling)
      {
        if (tree is ICommentNode)
        {
          if (((ICommentNode)tree).CommentType != node.CommentType)
            break;
          commentFirst = (ICommentNode)tree;
        }
        else if (!(tree is IWhitespaceNode))
        {
          break;
        }
      }
      // Both loops begin at node itself, which always matches its own type, so the scan really
      // starts at the first neighbour.
      for (ITreeNode tree = node; tree != null; tree = tree.NextSibling)
      {
        if (tree is ICommentNode)
        {
          if (((ICommentNode)tree).CommentType != node.CommentType)
            break;
          commentLast = (ICommentNode)tree;
        }
        else if (!(tree is IWhitespaceNode))
        {
          break;
        }
      }
      if (commentFirst == node && commentLast == node)
        return null;
      return new TreeRangeSelection(fileNode, commentFirst, commentLast);
    }

    private partial class DotSelection : ISelection
    {
      private IFileNode myFileNode;
      private TextRange myRange;
      /// <summary>
      /// Set only for a caret (empty range); it lets Parent move to the token just before the
      /// caret.
      /// </summary>
      private bool mySelectBetterToken;

      public TextRange Range
      {
        get { return myRange; }
      }

      /// <summary>
      /// Resolves the caret to a starting token and returns the first real step. At a token
      /// boundary with the flag set, it prefers the previous token if that is a word before a
      /// non-word, a literal before a non-literal, or non-space before space. For example, in
      /// "foo|(" the previous token "foo" is chosen over "(". Whitespace is then replaced by a
      /// nearby token on the same line.
      /// </summary>
      public ISelection Parent
      {
        get
        {
          ITokenNode token = myFileNode.FindTokenAt(myRange.StartOffset);
          if (token == null)
          {
            // A caret at the very end of the file finds no token at its offset, so the token
            // before it is used.
            token = myFileNode.FindTokenBefore(myRange.StartOffset);
            if (token == null)
              return null;
          }
          int tokenStart = token.GetStartOffset();
          if (myRange.StartOffset == tokenStart && mySelectBetterToken)
          {
            ITokenNode prevToken = token.GetPrevToken();
            if (prevToken != null
              && (IsWordToken(prevToken) && !IsWordToken(token)
              || IsLiteralToken(prevToken) && !IsLiteralToken(token)
              || !IsSpaceToken(prevToken) && IsSpaceToken(token)))
            {
              token = prevToken;
            }
          }

          if (IsSpaceToken(token))
          {
            ITokenNode newToken;
            // Looks forward for the first non-whitespace token on the same line; reaching a
            // newline or the end of the file leaves newToken null.
            for (newToken = token; newToken != null && IsSpaceToken(newToken); newToken = newToken.GetNextToken())
            {
              if (((IWhitespaceNode)newToken).IsNewLine)
              {
                newToken = null;
                break;
              }
            }
            if (newToken == null)
            {
              // Falls back to the closest non-whitespace token earlier on the same line; a newline
              // or the start of the file again gives null.
              newToken = token.GetPrevToken();
              for (; newToken != null; newToken = newToken.GetPrevToken())
              {
                if (newToken is IWhitespaceNode && ((IWhitespaceNode)newToken).IsNewLine)
                {
                  newToken = null;
                  break;
                }
                if (!(newToken is IWhitespaceNode))
                  break;
              }
            }
            if (newToken == null)
            {
              // The caret sits on a line with only whitespace, so the whitespace token's own
              // selection is skipped and its first larger step is returned.
              return new TreeNodeSelection(myFileNode, token).Parent;
            }
            token = newToken;
          }

          tokenStart = token.GetStartOffset();
          // The test is strict at the start but inclusive at the end, so a caret right after a
          // comment, string or region token still selects a word inside it.
          if (myRange.StartOffset > tokenStart
            && myRange.StartOffset <= tokenStart + token.GetLength())
          {
            short tt = token.GetTokenType();
            if (tt == EndOfLineCommentToken 
              || tt == CStyleCommentToken
              || tt == StringLiteralToken
              || tt == RegionDirectiveToken)
            {
              // Parent is used because the TokenPartSelection itself only repeats the caret range;
              // its Parent is the word around the caret.
              return new TokenPartSelection(myFileNode, myRange, token).Parent;
            }
          }
          return new TreeNodeSelection(myFileNode, token);
        }
      }

      private bool IsWordToken(ITokenNode token)
      {
        short tt = token.GetTokenType();
        return tt == IdentifierToken || CSharpTokenType.IsKeyword(tt);
      }

      private bool IsLiteralToken(ITokenNode token)
      {
        short tt = token.GetTokenType();
        return tt >= FirstLiteralToken && tt <= StringLiteralToken;
      }

      private bool IsSpaceToken(ITokenNode token)
      {
        return token is IWhitespaceNode;
      }
    }

    /// <summary>
    /// A sub-range inside one comment, string or region token. Parent grows it to the word at the
    /// caret, then to the whole inner text, and finally to the token itself.
    /// </summary>
    private class TokenPartSelection : ISelection
    {
      private IFileNode myFileNode;
      private TextRange myRange;
      private ITokenNode myToken;

      public TokenPartSelection(IFileNode fileNode, TextRange range, ITokenNode token)
      {
        myFileNode = fileNode;
        myRange = range;
        myToken = token;
      }

      public TextRange Range
      {
        get { return myRange; }
      }

      /// <summary>
      /// Cuts off the token's delimiters and any trailing line break, translates the range into
      /// offsets within the remaining text, and maps GetLocalParent's answer back to file offsets.
      /// For @"ab cd" at offset 100, prefix is 2 and the inner text is "ab cd". A caret at 104
      /// becomes inner offset 2, the word 0..2 is found, and it is moved back to 102..104. An
      /// invalid local answer falls back to the whole token.
      /// </summary>
      public ISelection Parent
      {
        get
        {
          string text = myToken.GetText();
          TextRange localRange = myRange.Move(-myToken.GetStartOffset());
          TextRange localParent;
          short tt = myToken.GetTokenType();
          switch (tt)
          {
            case EndOfLineCommentToken:
              if (text.StartsWith("///"))
              {
                // Documentation comments drop three leading characters and others two. Adding the
                // cut length back here lets both cases share the final shift below.
                localParent = GetLocalParent(text.Substring(3).TrimEnd('\r', '\n'), localRange.Move(-3));
                if (localParent.IsValid)
                  localParent = localParent.Move(3);
              }
              else
              {
                localParent = GetLocalParent(text.Substring(2).TrimEnd('\r', '\n'), localRange.Move(-2));
                if (localParent.IsValid)
                  localParent = localParent.Move(2);
              }
              if (localParent.IsValid)
                return new TokenPartSelection(myFileNode, localParent.Move(myToken.GetStartOffset()), myToken);
              break;
            case CStyleCommentToken:
              localParent = GetLocalParent(text.Substring(2, text.Length - 4), localRange.Move(-2));
              if (localParent.IsValid)
                return new TokenPartSelection(myFileNode, localParent.Move(myToken.GetStartOffset() + 2), myToken);
              break;
            case StringLiteralToken:
              // Two leading characters (@ and quote) for a verbatim string, otherwise one; the
              // closing quote is excluded by length minus prefix plus one.
              int prefix = (text.StartsWith("@")) ? 2 : 1;
              localParent = GetLocalParent(text.Substring(prefix, text.Length - (prefix + 1)), localRange.Move(-prefix));
              if (localParent.IsValid)
                return new TokenPartSelection(myFileNode, localParent.Move(myToken.GetStartOffset() + prefix), myToken);
              break;
            case RegionDirectiveToken:
              // Skips the first seven characters of the directive text; the shift back adds the
              // same seven.
              localParent = GetLocalParent(text.Substring(7).TrimEnd('\r', '\n'), localRange.Move(-7));
              if (localParent.IsValid)
                return new TokenPartSelection(myFileNode, localParent.Move(myToken.GetStartOffset() + 7), myToken);
              break;
          }
          return new TreeNodeSelection(myFileNode, myToken);
        }
      }

      /// <summary>
      /// An empty range in non-empty text yields the run of non-whitespace around the offset, or
      /// InvalidRange if the offset is out of bounds or has whitespace on both sides. Any other
      /// range yields the whole text, or InvalidRange when it already covers all of it, which sends
      /// Parent to the whole token.
      /// </summary>
      private TextRange GetLocalParent(string text, TextRange range)
      {
        if (range.Length == 0 && text.Length > 0)
        {
          char[] chars = text.ToCharArray();
          int offset = range.StartOffset;
          if (offset < 0 || offset > chars.Length)
            return TextRange.InvalidRange;
          int search;
          for (search = offset - 1; search >= 0 && !Char.IsWhiteSpace(chars[search]); search--)
            ; // last char is whitespace or '-1'
          search++; // first char or '0'
          int first = search;
          for (search = offset; search < chars.Length && !Char.IsWhiteSpace(chars[search]); search++)
            ; // first char is whitespace or length + 1
          int last = search;
          if (first == last)
            return TextRange.InvalidRange;
          return new TextRange(first, last);
        }
        else
        {
          if (range.StartOffset == 0 && range.Length == text.Length)
            return TextRange.InvalidRange;
          return new TextRange(0, text.Length);
        }
      }
    }

    /// <summary>
    /// Selection of a single tree node, widened to whole lines when the node is alone on its lines.
    /// </summary>
    private class TreeNodeSelection : ISelection
    {
      private IFileNode myFileNode;
      private ITreeNode myTreeNode;
      private TextRange myRange;

      public TreeNodeSelection(IFileNode fileNode, ITreeNode node)
      {
        myFileNode = fileNode;
        myTreeNode = node;
        myRange = ExtendSelectionToWholeLines(fileNode, node, node);
      }

      public TextRange Range
      {
        get { return myRange; }
      }

      public ISelection Parent
      {
        // Climbs from the node itself. At each level it first tries the special constructs for
        // that node alone, then whether its parent is a selectable node, and otherwise moves up
        // one level. At the root BuildNodeSelection gets null, and the loop ends with null.
        get
        {
          ITreeNode first = myTreeNode;
          ISelection selection;
          do
          {
            selection = null;
            if ((selection = ExtendRangeSelection(myFileNode, first, first)) != null)
            {
              return selection;
            }
            if ((selection = BuildNodeSelection(myFileNode, first.Parent)) != null)
            {
              return selection;
            }
            ITreeNode parent = first.Parent;
            first = parent;
          } while (first != null);
          return null;
        }
      }
    }

    /// <summary>
    /// Selection of a run of siblings from first to last, widened to whole lines like a single
    /// node; both ends must share a parent.
    /// </summary>
    private class TreeRangeSelection : ISelection
    {
      private IFileNode myFileNode;
      private ITreeNode myFirstNode;
      private ITreeNode myLastNode;
      private TextRange myRange;

      public TreeRangeSelection(IFileNode fileNode, ITreeNode first, ITreeNode last)
      {
        Logger.Assert(first.Parent == last.Parent);
        myFileNode = fileNode;
        myFirstNode = first;
        myLastNode = last;
        myRange = ExtendSelectionToWholeLines(fileNode, first, last);
      }

      public TextRange Range
      {
        get { return myRange; }
      }

      public ISelection Parent
      {
        // The range itself is tried first, for example a case group growing to its labels. The
        // climb then starts at the first node's parent and checks selectability before the special
        // constructs, which is the reverse of TreeNodeSelection's order within a level.
        get
        {
          ISelection selection = ExtendRangeSelection(myFileNode, myFirstNode, myLastNode);
          if (selection != null)
            return selection;

          ITreeNode first = myFirstNode;
          while ((first = first.Parent) != null)
          {
            if ((selection = BuildNodeSelection(myFileNode, first)) != null)
            {
              return selection;
            }
            if ((selection = ExtendRangeSelection(myFileNode, first, first)) != null)
            {
              return selection;
            }
          }

          return null;
        }
      }
    }
  }
}
