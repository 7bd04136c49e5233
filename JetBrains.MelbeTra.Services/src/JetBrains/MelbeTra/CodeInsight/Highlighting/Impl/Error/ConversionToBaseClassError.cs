/*
 * Reports a conversion to a base class as an underlined error, marking the type usage node
 * supplied at construction under a fixed tooltip.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ConversionToBaseClassError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Conversion to base class";

    private readonly ITypeUsageNode myTypeUsage;
    private readonly string myMessage;

    public ConversionToBaseClassError(ITypeUsageNode typeUsage)
    {
      myTypeUsage = typeUsage;
      // With no placeholders in the constant, formatting leaves the message text unchanged.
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
        // The range is read directly from the stored tree node, with no conversion or cast.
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
