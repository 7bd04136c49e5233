/*
 * Erases a non-first partial part by replacing its whole declaration range with an empty builder,
 * and never waits.
 */
using System.Text;

using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.PartialManager {
public class RemoveClassDeclarationAfterChange : OffsetAfterChange {
  /// <summary>
  /// A single builder is shared by all instances, so appending to a returned builder would change
  /// what every later removal inserts.
  /// </summary>
  private static readonly StringBuilder EMPTY_STRING_BUILDER = new StringBuilder(0);

  public RemoveClassDeclarationAfterChange(IClassLikeDeclaration decl) 
    : base(CreateTextRange(decl)) {
  }

  public override StringBuilder Apply(StringBuilder text) {
    return EMPTY_STRING_BUILDER;
  }

  public override bool NeedWait {
    get { return false; }
  }

  static private  TextRange CreateTextRange(IClassLikeDeclaration decl) {
    return decl.GetTreeTextRange();
  }
}
}
