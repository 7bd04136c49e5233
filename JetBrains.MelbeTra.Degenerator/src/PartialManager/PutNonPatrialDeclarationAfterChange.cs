/*
 * Replaces the first part's header, from the start of the declaration up to its opening brace,
 * with the merged header that PartialDeclarationCreator builds only when Apply runs. It waits
 * exactly as long as the body paste does and passes on that change's WaitUpdated event, so
 * listeners see both become ready at the same moment.
 */
using System.Text;

using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.PartialManager {
public class PutNonPatrialDeclarationAfterChange : OffsetAfterChange {
  PartialDeclarationCreator myPartialDeclarationCreator;
  PasteBodyAfterChange myPasteBodyAfterChange;

  public PutNonPatrialDeclarationAfterChange(IClassLikeDeclaration decl, 
        PartialDeclarationCreator partialDeclarationCreator,
        PasteBodyAfterChange pasteBodyAfterChange)
    : base(CreateTextRange(decl)) {
      myPartialDeclarationCreator = partialDeclarationCreator;
      myPasteBodyAfterChange = pasteBodyAfterChange;

      myPasteBodyAfterChange.WaitUpdated += 
        new NeedWaitUpdated(OnPasteBodyAfterChange);
  }

  public override StringBuilder Apply(StringBuilder text) {
    return myPartialDeclarationCreator.CreateClassDeclaration();
  }

  private void OnPasteBodyAfterChange(OffsetAfterChange change) {
    FireWaitUpdated();
  }
  
  public override bool NeedWait {
    get { return myPasteBodyAfterChange.NeedWait; }
  }

  static private TextRange CreateTextRange(IClassLikeDeclaration decl) {
    IClassLikeDeclarationNode node = 
      (IClassLikeDeclarationNode) decl.ToTreeNode();
    // The range stops before the brace, which leaves the brace and the body to
    // PasteBodyAfterChange.
    int start = decl.GetTreeStartOffset();
    int end = node.LBrace.GetTreeStartOffset();
    return new TextRange(start, end);
  }
}
}
