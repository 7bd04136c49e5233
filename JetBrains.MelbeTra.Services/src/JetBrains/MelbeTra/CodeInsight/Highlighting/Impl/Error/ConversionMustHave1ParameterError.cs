/*
 * Flags a conversion operator that does not have exactly one parameter as an underlined error.
 * Unlike the type-based conversion errors, it stores a precomputed text range rather than a tree
 * node.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ConversionMustHave1ParameterError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Conversion operator must have exactly 1 parameter";

    /// <summary>
    /// Supplied by the caller and kept as is; nothing here recomputes it from the tree.
    /// </summary>
    private readonly TextRange myParametersRange;
    private readonly string myMessage;

    public ConversionMustHave1ParameterError(TextRange parametersRange)
    {
      myParametersRange = parametersRange;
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
        // The stored range is returned unchanged, so whatever span the caller passed in is exactly
        // what gets underlined.
        return ParametersRange;
      }
    }

    public TextRange ParametersRange
    {
      get
      {
        return myParametersRange;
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
