/*
 * An after-change that cuts a partial declaration's body out of its file and hands the text to a
 * PasteBodyAfterChange, which gathers the bodies of a type's parts in one place.
 */
using System.Text;
using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.PartialManager
{
  public class CopyRemoveBodyAfterAction : OffsetAfterChange
  {
    /// <summary>
    /// Returned by Apply so the replaced range becomes empty text.
    /// </summary>
    private static readonly StringBuilder EMPTY_STRING_BUILDER = new StringBuilder(0);
    private readonly PasteBodyAfterChange myPasteChange;

    public CopyRemoveBodyAfterAction(IClassLikeDeclaration decl, PasteBodyAfterChange pasteChange):
      base(CreateTextRange(decl))
    {
      myPasteChange = pasteChange;
    }

    public override StringBuilder Apply(StringBuilder text)
    {
      myPasteChange.AddBodyText(text);
      return EMPTY_STRING_BUILDER;
    }

    public override bool NeedWait
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// The range runs from just after '{' to the start of '}', so for "class A { int x; }" it
    /// covers " int x; " and the braces stay.
    /// </summary>
    private static Util.TextRange CreateTextRange(IClassLikeDeclaration decl)
    {
      IClassLikeDeclarationNode node = (IClassLikeDeclarationNode) decl.ToTreeNode();
      int first = node.LBrace.GetTreeTextRange().EndOffset;
      int last = node.RBrace.GetTreeStartOffset();
      return new Util.TextRange(first, last);
    }
  }
}
