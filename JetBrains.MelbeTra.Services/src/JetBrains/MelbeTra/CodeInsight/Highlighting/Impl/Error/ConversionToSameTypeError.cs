/*
 * Flags a conversion operator whose parameter and return types are identical as an underlined
 * error, underlining the operator's name.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ConversionToSameTypeError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Conversion operator with same parameter and return types";

    /// <summary>
    /// Stored directly as a tree node interface, so no ToTreeNode step or cast is needed before
    /// asking for the name range.
    /// </summary>
    private readonly IConversionOperatorDeclarationNode myDeclaration;
    private readonly string myMessage;

    public ConversionToSameTypeError(IConversionOperatorDeclarationNode declaration)
    {
      myDeclaration = declaration;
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
        // Only the name range is marked, not the parameter list or the body.
        return Declaration.GetNameRange();
      }
    }

    public IConversionOperatorDeclarationNode Declaration
    {
      get
      {
        return myDeclaration;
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
