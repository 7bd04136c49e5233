/*
 * Reports a name used where an attribute is expected that does not denote an attribute,
 * underlining the reference's range and naming it in the tooltip.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
	internal class AttributeNameExpectedError : Error
	{
    #region MESSAGE
    private const string MESSAGE = "'{0}' is not an attribute";
    #endregion

    private readonly IReference myReference;
    private readonly string myMessage;

    public AttributeNameExpectedError(IReference reference)
    {
      myReference = reference;
      // Only the name text from GetName is captured for the tooltip; the reference is not resolved
      // here.
      myMessage = string.Format(MESSAGE, Reference.GetName());
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

    public override TextRange OriginalRange { get { return Reference.GetRange(); } }
    public IReference Reference { get { return myReference; } }
    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
