/*
 * Reports an indexer access whose argument count differs from the indexer's parameter count. The
 * caller supplies both counts; this class only formats them into the tooltip and does not check
 * them. The underlined range is delegated to ErrorUtil.RangeByInvocation for the stored reference.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IndexerIncorrectArgumentNumberError : Error
  {
    private const string MESSAGE = "Indexer has {0} parameter(s) but is invoked with {1} argument(s)";

    private readonly IReference myReference;
    private readonly int myParameterNumber;
    private readonly int myArgumentNumber;

    private readonly string myMessage;

    public IndexerIncorrectArgumentNumberError(IReference reference, int parameterNumber, int argumentNumber)
    {
      myReference = reference;
      myParameterNumber = parameterNumber;
      myArgumentNumber = argumentNumber;
      // Example: parameterNumber 2 and argumentNumber 1 give "Indexer has 2 parameter(s) but is
      // invoked with 1 argument(s)". The parameter count fills the first slot and the argument
      // count the second.
      myMessage = string.Format(MESSAGE, ParameterNumber, ArgumentNumber);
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
        return ErrorUtil.RangeByInvocation(Reference);
      }
    }

    public IReference Reference
    {
      get { return myReference; }
    }

    public int ParameterNumber
    {
      get { return myParameterNumber; }
    }

    public int ArgumentNumber
    {
      get { return myArgumentNumber; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
