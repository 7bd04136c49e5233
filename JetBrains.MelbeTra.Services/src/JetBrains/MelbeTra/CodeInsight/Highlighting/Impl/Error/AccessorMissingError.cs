/*
 * Reports a missing accessor declaration as an underlined error over the body range handed to the
 * constructor; it keeps only that range, not a tree node, and overrides no quick fixes.
 */
using System;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class AccessorMissingError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Accessor declaration is missing";
    #endregion

    private readonly TextRange myBodyRange;
    private readonly string myMessage;

    public AccessorMissingError(TextRange bodyRange)
    {
      myBodyRange = bodyRange;
      // MESSAGE has no placeholders, so Format returns it unchanged.
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

    public override TextRange OriginalRange { get { return BodyRange; } }
    public TextRange BodyRange { get { return myBodyRange; } }
    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
