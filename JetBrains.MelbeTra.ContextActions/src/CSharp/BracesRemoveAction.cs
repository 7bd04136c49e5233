/*
 * Removes the braces around a block that holds exactly one statement and is the body of a for,
 * using, while, foreach or lock statement, or a branch of an if. The action is offered only with
 * the caret on one of the braces. It replaces the text from the left brace, plus any filtered
 * tokens before it, with the block's inner text by reparsing that range. It then finds the
 * rewritten statement in the new tree again, from the unchanged offset of its start, and formats
 * it.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public class BracesRemoveAction : OneItemContextActionBase
  {
    public BracesRemoveAction(ICSharpContextActionDataProvider provider) : base(provider) { }

    IBlock FindContainingBlock()
    {
      return (IBlock) GetSelectedElement(typeof (IBlock));
    }

    bool SafeCheckOffset(ITreeNode node)
    {
      return node != null && node.GetTreeTextRange().Contains(TreeOffset);
    }

    protected override bool IsAvailableInternal()
    {
      IBlock block = FindContainingBlock();
      if (block == null) return false;

      IBlockNode blockNode = (IBlockNode) block.ToTreeNode();

      if (!SafeCheckOffset(blockNode.LBrace) && !SafeCheckOffset(blockNode.RBrace))
        // Only allow if caret is at one of the braces
        return false;

      if (block.Statements.Length != 1) return false;
      return GetBracesContainingElement(block) != null;
    }

    /// <summary>
    /// Tries each statement kind in turn and returns the statement whose body is this block, or the
    /// result of the if case, or null when the braces must stay.
    /// </summary>
    IElement GetBracesContainingElement(IBlock block)
    {
      IElement result = ForStatementNavigator.GetByBody(block);
      if (result != null) return result;
      result = UsingStatementNavigator.GetByBody(block);
      if (result != null) return result;
      result = WhileStatementNavigator.GetByBody(block);
      if (result != null) return result;
      result = ForeachStatementNavigator.GetByBody(block);
      if (result != null) return result;
      result = LockStatementNavigator.GetByBody(block);
      if (result != null) return result;
      return CheckIfCase(block);
    }

    /// <summary>
    /// For a then-branch whose outer if has an else and whose single statement is an if without
    /// one, returns null: without braces, "if (a) { if (b) x(); } else y();" would bind the else to
    /// the inner if.
    /// </summary>
    IElement CheckIfCase(IBlock block)
    {
      IIfStatement statement1 = IfStatementNavigator.GetByThen(block);
      if (statement1 != null)
      {
        IIfStatement innerIf = block.Statements[0] as IIfStatement;
        if (innerIf != null && statement1.Else != null && innerIf.Else == null)
          return null;
        return statement1;
      }
      return IfStatementNavigator.GetByElse(block);
    }

    protected override void ExecuteInternal()
    {
      IBlock block = FindContainingBlock();
      IBlockNode node = (IBlockNode) block.ToTreeNode();

      IElement bracesParent = GetBracesContainingElement(block);
      // One past the parent's start falls inside its first token, which lies before the reparsed
      // range and so keeps its offset after the edit.
      int treeStartOffset = bracesParent.GetTreeStartOffset() + 1;

      IFile psiFile = block.GetContainingFile();
      ITokenNode lBraceNode = node.LBrace;

      // Include filtered tokens before the left brace
      ITokenNode prevToken = lBraceNode.GetPrevToken();
      LanguageService languageService = LanguageService.GetLanguageService(ProjectModel.LanguageType.CSHARP);
      // Steps back over tokens the language service filters out, so lBraceNode becomes the first
      // of them and the whitespace before the brace is replaced too; when every earlier token is
      // filtered, the range still starts at the brace itself.
      for (; prevToken != null && languageService.FilteredNode(prevToken); prevToken = prevToken.GetPrevToken())
      {}

      if (prevToken != null) lBraceNode = prevToken.GetNextToken();

      TextRange textRangeToReparse;

      IIfStatement ifStatement = IfStatementNavigator.GetByThen(block);
      if (ifStatement == bracesParent && ifStatement.Else != null)
      {
        // Lexers gets confused on '}<whitespace>else' so reparse only up to the else keyword
        IIfStatementNode ifNode = (IIfStatementNode) ifStatement.ToTreeNode();
        textRangeToReparse = new TextRange(lBraceNode.GetTreeStartOffset(), ifNode.ElseKeyword.GetTreeStartOffset());
      }
      else
      {
        textRangeToReparse = new TextRange(lBraceNode.GetTreeStartOffset(), block.GetTreeTextRange().EndOffset);
      }

      // For block text "{ x(); }" the first '{' and last '}' give newText " x(); "; adjacent
      // braces give an empty string.
      string text = block.GetText();
      int leftBrace = text.IndexOf('{');
      int rightBrace = text.LastIndexOf('}');
      int length = rightBrace - leftBrace - 1;

      if (leftBrace < 0 || rightBrace < 0) return; // No braces found -> shouldn't happen
      string newText;

      if (length > 0) newText = text.Substring(leftBrace + 1, length);
      else newText = string.Empty;

      // ReParse returns a new file, so the rewritten statement is located afterwards through the
      // saved offset rather than through nodes of the old tree.
      psiFile = psiFile.ReParse(textRangeToReparse, newText);

      IElement node2 = ((ICSharpFile) psiFile).FindTokenAt(treeStartOffset) as IElement;
      // We now get something inside the block -> go up the tree to find the type we wanted
      node2 = node2 != null ? node2.GetContainingElement(bracesParent.GetType(), true) : null;
      if (node2 != null)
        FormatWithDefaultProfile(node2);
    }

    public override string Text { get { return "Remove braces"; } }
  }
}
