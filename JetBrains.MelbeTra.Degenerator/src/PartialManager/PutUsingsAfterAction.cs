/*
 * Inserts the usings gathered from the other partial parts at the very start of the first part's
 * file, between two marker comments, followed by the existing text passed to Apply.
 */
using System.Text;

using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.PartialManager {
public class PutUsingsAfterAction : OffsetAfterChange {
  readonly PasteBodyAfterChange myChange;
  readonly PartialDeclarationCreator myCollector;

  public PutUsingsAfterAction(IClassLikeDeclaration decl, PartialDeclarationCreator collector,
    PasteBodyAfterChange change)  : base(CreateTextRange(decl)) {
    myCollector = collector;
    myChange = change;
    // Readiness is tied to the body paste, which finishes only when every other part has delivered
    // its body.
    myChange.WaitUpdated += new NeedWaitUpdated(HandleWaitUpdated);
  }

  void HandleWaitUpdated(OffsetAfterChange change) {
    FireWaitUpdated();
  }

  public override StringBuilder Apply(StringBuilder text) {
    StringBuilder result = new StringBuilder();
    {
      result.AppendLine();
      result.AppendLine("//Copied form other partial declarations");
      result.Append(myCollector.CreateAllUsingsList());
      result.AppendLine("//end of other partial declarations");
      result.AppendLine();
      result.Append(text);
    }
    
    return result;
  }

  public override bool NeedWait {
    get { return myChange.NeedWait; }
  }

  static private TextRange CreateTextRange(IClassLikeDeclaration decl) {
    // An empty range at offset 0 means an insertion before the file's first character; the
    // declaration argument is not used.
    return new TextRange(0, 0);
  }
}
}
