/*
 * Static helper that suggests variable names for the identifier at an expression offset.
 * SuggestNames first looks for an identifier token in the committed PSI file. If none is found, it
 * inserts text into a copy of the document buffer, parses that as a temporary file and tries
 * again. SuggestNamesForIdentifier turns the naming service's suggestions into plain strings.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public sealed class ExpressionUtil
  {
    /// <summary>
    /// Private constructor; the class is used only through its static members.
    /// </summary>
    ExpressionUtil()
    {
    }

    public static string[] SuggestNames(IExpressionContext expressionContext)
    {
      IDocument document = expressionContext.Editor.Document;
      IProjectItem projectItem = document.ProjectItem;
      ISolution solution = expressionContext.Solution;
      PsiManager psiMgr = PsiManager.GetInstance(solution);
      // Commit first so that the PSI file reflects the current editor text at the offset.
      psiMgr.CommitAllDocuments();
      IFile psiFile = psiMgr.GetPsiFile(projectItem);
      if (psiFile == null)
        return null;

      int offset = expressionContext.ExpressionOffset;
      ITreeNode token = psiFile.ToTreeNode().FindTokenAt(offset);
      IIdentifierNode identifierNode = token as IIdentifierNode;
      if(identifierNode != null)
      {
        return SuggestNamesForIdentifier(token);
      }

      // The offset must be greater than zero and no greater than the document length for the
      // insertion below.
      Logger.Assert(offset > 0 && !(offset > document.GetTextLength()), string.Format("Offset: {0}, Length: {1}", offset, document.GetTextLength()));
      // Inserting "XXX" at the offset gives the parser an identifier at that position even when
      // the user's text has none there.
      char[] buffer = CharArrayUtil.Insert(document.Buffer, offset, "XXX");
      IFileNode dummyFileNode = PsiManager.GetInstance(projectItem.GetSolution()).CreateTemporaryFile(projectItem.GetProject(), buffer).ToTreeNode() as IFileNode;

      // Offset + 1 points inside the inserted text; for example, offset 10 probes position 11, the
      // second inserted character.
      token = dummyFileNode.FindNodeAt(new TextRange(offset + 1));
      identifierNode = token as IIdentifierNode;
      if(identifierNode != null)
      {
        return SuggestNamesForIdentifier(token);
      }
      return null;
    }

    private static string[] SuggestNamesForIdentifier(ITreeNode treeNode)
    {
      // Returns null when the naming service has no suggestions; otherwise it returns one string
      // per suggested name, in the same order.
      Psi.CodeStyle.Name[] names = NamingUtil.SuggestNamesAt(treeNode, treeNode.GetStartOffset(), "");
      if(names == null)
        return null;
      string[] result = new string[names.Length];
      for (int i = 0; i < names.Length; i++)
        result[i] = names[i].ToString();
      return result;
    }
  }
}
