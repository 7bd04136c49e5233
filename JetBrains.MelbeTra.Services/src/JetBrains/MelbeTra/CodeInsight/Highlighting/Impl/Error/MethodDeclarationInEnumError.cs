/*
 * Reports a method declared inside an enum. The tooltip text is fixed. The error range is the
 * method's name range, taken from its tree node on each access, rather than the whole declaration.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class MethodDeclarationInEnumError : Error
  {
    private const string MESSAGE = "Method cannot be declared in enum";

    private readonly IMethodDeclaration myMethodDeclaration;
    private readonly string myMessage;

    public MethodDeclarationInEnumError(IMethodDeclaration methodDeclaration)
    {
      myMethodDeclaration = methodDeclaration;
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
        // The cast throws InvalidCastException when the declaration's node is not a method
        // declaration node.
        return ((IMethodDeclarationNode) MethodDeclaration.ToTreeNode()).GetNameRange();
      }
    }

    public IMethodDeclaration MethodDeclaration
    {
      get { return myMethodDeclaration; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
