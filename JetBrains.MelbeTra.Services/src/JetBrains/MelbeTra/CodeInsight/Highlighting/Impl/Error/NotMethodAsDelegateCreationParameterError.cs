/*
 * Reports a delegate-creation argument that is not a method name, with a fixed tooltip. The
 * reference's range is underlined.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.Psi;

  internal class NotMethodAsDelegateCreationParameterError : Error
  {
    private const string MESSAGE = "Method name is expected";

    private readonly IReference myReference;
    private readonly string myMessage;

    public NotMethodAsDelegateCreationParameterError(IReference reference)
    {
      myReference = reference;

      // With no arguments and no placeholders, Format returns MESSAGE unchanged; adding a brace to
      // the constant would make construction throw.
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
        // Computed from the stored reference on every read, not cached at construction.
        return Reference.GetRange();
      }
    }

    public IReference Reference
    {
      get
      {
        return myReference;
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
