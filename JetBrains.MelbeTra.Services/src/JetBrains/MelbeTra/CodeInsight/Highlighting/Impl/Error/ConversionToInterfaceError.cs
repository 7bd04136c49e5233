/*
 * Reports a user-defined conversion to an interface as an underlined error, marking the type usage
 * node passed to the constructor.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ConversionToInterfaceError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "User-defined conversion to interface";

    private readonly ITypeUsageNode myTypeUsage;
    private readonly string myMessage;

    public ConversionToInterfaceError(ITypeUsageNode typeUsage)
    {
      myTypeUsage = typeUsage;
      // With no placeholders, the formatted message equals the constant.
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
        // The range is taken straight from the stored tree node on every read, so no cast is
        // involved.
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
