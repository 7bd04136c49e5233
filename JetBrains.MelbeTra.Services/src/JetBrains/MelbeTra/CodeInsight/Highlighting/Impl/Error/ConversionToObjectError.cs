/*
 * Reports a user-defined conversion to System.Object as an underlined error, marking the type
 * usage node handed in at construction.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ConversionToObjectError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "User-defined conversion to System.Object";

    private readonly ITypeUsageNode myTypeUsage;
    private readonly string myMessage;

    public ConversionToObjectError(ITypeUsageNode typeUsage)
    {
      myTypeUsage = typeUsage;
      // The constant has no placeholders, so formatting returns it unchanged for every instance.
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
        // The stored node is already a tree node, so its range is read directly without a cast.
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
