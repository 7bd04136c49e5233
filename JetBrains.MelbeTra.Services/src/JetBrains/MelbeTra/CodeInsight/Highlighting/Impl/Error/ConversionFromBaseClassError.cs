/*
 * Reports a conversion from a base class as an underlined error, highlighting the type usage node
 * passed to the constructor under a fixed tooltip.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ConversionFromBaseClassError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Conversion from base class";

    private readonly ITypeUsageNode myTypeUsage;
    private readonly string myMessage;

    public ConversionFromBaseClassError(ITypeUsageNode typeUsage)
    {
      myTypeUsage = typeUsage;
      // Formatting a constant with no placeholders returns the same text, so the message never
      // varies between instances.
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
        // The type usage is already a tree node, so its range is read directly, with no ToTreeNode
        // step or cast.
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
