using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  public sealed partial class SelectEmbracingConstruct
  {
    private partial class DotSelection
    {
      /// <summary>
      /// The first step of the chain: the empty range at offset. selectBetterToken lets a bare
      /// caret between two tokens take the better of them.
      /// </summary>
      public DotSelection(IFileNode fileNode, int offset, bool selectBetterToken)
      {
        myFileNode = fileNode;
        myRange = new TextRange(offset);
        mySelectBetterToken = selectBetterToken;
      }
    }
  }
}
