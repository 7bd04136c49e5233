/*
 * Reports a cast expression whose operand type cannot be cast to the target type. Both types are
 * passed in and named in a tooltip that is built once at construction. The underlined range is
 * derived from the parentheses of the cast node.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class InvalidCastError : Error
  {
    private const string MESSAGE = "Cannot cast expression of type '{0}' to type '{1}'";

    private readonly ICastExpressionNode myNode;
    private readonly IType myExpressionType;
    private readonly IType myCastType;

    private readonly string myMessage;

    public InvalidCastError(ICastExpressionNode node, IType expressionType, IType castType)
    {
      myNode = node;
      myExpressionType = expressionType;
      myCastType = castType;
      myMessage = string.Format(MESSAGE, ExpressionType.PresentableName, CastType.PresentableName);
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
      // The range runs from the start of '(' to the end of ')'. In (Foo)bar, only (Foo) is marked
      // and the operand bar is not.
      get { return new TextRange(Node.LPar.GetRange().StartOffset, Node.RPar.GetRange().EndOffset); }
    }

    public ICastExpressionNode Node
    {
      get { return myNode; }
    }

    public IType ExpressionType
    {
      get { return myExpressionType; }
    }

    public IType CastType
    {
      get { return myCastType; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
