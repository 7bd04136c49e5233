/*
 * Reports a params parameter whose declared type is not a single-dimensional array as an error.
 * The constructor builds the tooltip text once. The range getter reads the parameter's syntax node
 * again on each access and highlights only its type usage, not its name.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectParamsParameterTypeError : Error
  {
    private const string MESSAGE = "The params parameter must be a single dimensional array";

    private readonly IParameterDeclaration myDeclaration;
    private readonly string myMessage;

    public IncorrectParamsParameterTypeError(IParameterDeclaration declaration)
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
        // The cast throws InvalidCastException if the declaration's tree node is not a parameter
        // declaration node.
        return ((IParameterDeclarationNode) Declaration.ToTreeNode()).TypeUsage.GetRange();
      }
    }

    public IParameterDeclaration Declaration
    {
      get { return myDeclaration; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR; }
    }
  }
}
