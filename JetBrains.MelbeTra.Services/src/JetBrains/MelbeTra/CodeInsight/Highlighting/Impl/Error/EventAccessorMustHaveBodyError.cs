/*
 * Flags an add or remove accessor that lacks a body as an error. It marks a caller-supplied
 * semicolon range rather than the declaration itself.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class EventAccessorMustHaveBodyError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "An add or remove accessor must have a body";

    /// <summary>
    /// Held for callers; neither the tooltip nor the range reads it.
    /// </summary>
    private readonly IAccessorDeclaration myDeclaration;
    /// <summary>
    /// Supplied by the caller and returned unchanged as the highlight range, so it must already
    /// point at the semicolon in the document.
    /// </summary>
    private readonly TextRange mySemicolonRange;
    private readonly string myMessage;

    public EventAccessorMustHaveBodyError(IAccessorDeclaration declaration, TextRange semicolonRange)
    {
      myDeclaration = declaration;
      mySemicolonRange = semicolonRange;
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
        return SemicolonRange;
      }
    }

    public IAccessorDeclaration Declaration
    {
      get
      {
        return myDeclaration;
      }
    }

    public TextRange SemicolonRange
    {
      get
      {
        return mySemicolonRange;
      }
    }

    public override HighlightInfoType Type
    {
      get
      {
        // Plain ERROR type, as in DoNotOverrideFinalizeError, rather than ERROR_UNDERLINED.
        return HighlightInfoType.ERROR;
      }
    }
  }
}
