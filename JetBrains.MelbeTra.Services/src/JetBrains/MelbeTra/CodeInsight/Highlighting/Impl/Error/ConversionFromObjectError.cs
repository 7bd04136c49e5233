/*
 * Reports a user-defined conversion from System.Object as an underlined error, marking the type
 * usage node passed to the constructor.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ConversionFromObjectError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "User-defined conversion from System.Object";

    private readonly ITypeUsageNode myTypeUsage;
    private readonly string myMessage;

    public ConversionFromObjectError(ITypeUsageNode typeUsage)
    {
      myTypeUsage = typeUsage;
      // The constant holds no placeholders, so the tooltip is identical for every instance of this
      // class.
      myMessage = string.Format(MESSAGE);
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
        // The range is read directly from the stored tree node, so no ToTreeNode call or cast can
        // fail here.
        return TypeUsage.GetRange();
      }
    }

    public ITypeUsageNode TypeUsage
    {
      get
      {
        return myTypeUsage;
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
