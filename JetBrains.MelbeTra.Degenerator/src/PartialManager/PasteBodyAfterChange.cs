/*
 * Collects the bodies of a partial type's other parts and, ignoring the text it is given, supplies
 * them for the range one character past the first part's opening brace. NeedWait stays true until
 * AddBodyText has been called once for each other part, and that last call fires WaitUpdated.
 */
using System.Text;

using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.PartialManager {
public class PasteBodyAfterChange : OffsetAfterChange {
  int myPartialCount;
  StringBuilder myBodies = new StringBuilder();

  public PasteBodyAfterChange(IClassLikeDeclaration declaration, int partialCount)
    : base(CreateTextRange(declaration)) {
      // One less than the part count because the first part keeps its own body, so three parts
      // mean two bodies to wait for.
      myPartialCount = partialCount - 1;
  }

  static private TextRange CreateTextRange(IClassLikeDeclaration decl) {
    IClassLikeDeclarationNode node = 
      (IClassLikeDeclarationNode) decl.ToTreeNode();
    return node.LBrace.GetTreeTextRange().Shift(1);
  }

  public override StringBuilder Apply(StringBuilder text) {
    return myBodies;
  }

  public override bool NeedWait {
    get { return myPartialCount > 0; }
  }

  public void AddBodyText(StringBuilder sb) {
    myPartialCount--;
    myBodies.Append(sb);
    myBodies.AppendLine();

    if (myPartialCount == 0) {
      FireWaitUpdated();
    }
  }
}
}
