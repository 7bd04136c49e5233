/*
 * Reports a true or false operator declaration whose return type is not bool. The tooltip text is
 * fixed. The error range is computed again on each access from the declaration's tree node and
 * covers only its type usage, so the return type is what gets marked.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectTrueOrFalseOperatorTypeError : Error
  {
    private const string MESSAGE = "The return type of operator True or False must be bool";

    private readonly ISignOperatorDeclaration myDeclaration;
    private readonly string myMessage;

    public IncorrectTrueOrFalseOperatorTypeError(ISignOperatorDeclaration declaration)
    {
      myDeclaration = declaration;
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

    public override TextRange OriginalRange
    {
      get
      {
        // The cast throws InvalidCastException if the declaration's node is not a sign operator
        // declaration node.
        return ((ISignOperatorDeclarationNode) Declaration.ToTreeNode()).TypeUsage.GetRange();
      }
    }

    public ISignOperatorDeclaration Declaration
    {
      get { return myDeclaration; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR; }
    }
  }
}
