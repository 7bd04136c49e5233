/*
 * Flags a delegate construction invoked with the wrong number of arguments as an underlined error.
 * The argument count goes into the tooltip at construction, and the highlight range is derived
 * from the reference through a shared helper.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class DelegateConstructorIncorrectArgumentNumberError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Delegate constructor is invoked with {0} argument(s)";

    private readonly IReference myReference;
    private readonly int myArgumentNumber;
    private readonly string myMessage;

    public DelegateConstructorIncorrectArgumentNumberError(IReference reference, int argumentNumber)
    {
      myReference = reference;
      myArgumentNumber = argumentNumber;
      // The count is formatted once here; for an argumentNumber of 2, the tooltip reads "Delegate
      // constructor is invoked with 2 argument(s)".
      myMessage = string.Format(MESSAGE, ArgumentNumber);
    }

    protected override string ToolTip
    {
      get
      {
        return myMessage;
      }
    }

    public override WarningHighlightingKind WarningKind
    {
      get
      {
        return WarningHighlightingKind.NONE;
      }
    }

    public override TextRange OriginalRange
    {
      get
      {
        // The span comes from ErrorUtil.RangeByInvocation applied to the reference, rather than
        // from the reference's own tree node.
        return ErrorUtil.RangeByInvocation(Reference);
      }
    }

    public IReference Reference
    {
      get
      {
        return myReference;
      }
    }

    public int ArgumentNumber
    {
      get
      {
        return myArgumentNumber;
      }
    }

    public override HighlightInfoType Type
    {
      get
      {
        return HighlightInfoType.ERROR_UNDERLINED;
      }
    }
  }
}
