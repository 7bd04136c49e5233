/*
 * Builds an underlined error for a reference whose chosen candidate is a static element used from
 * a non-static context. The constructor formats the message once from the candidate and the
 * element-type flag. The underline range is taken from the reference on every read of
 * OriginalRange.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System;

  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Editor;


  using JetBrains.MelbeTra.Psi;

  internal class MultipleStaticElementInNonStaticContextError : Error
  {
    private const string MESSAGE = "Cannot access static {0} '{1}' in non-static context";

    private readonly IReference myReference;
    private readonly IDeclaredElementInfo myCandidate;
    private readonly bool myUseElementType;
    private readonly string myMessage;

    public MultipleStaticElementInNonStaticContextError(IReference reference, IDeclaredElementInfo candidate, bool useElementType)
    {
      myReference = reference;
      myCandidate = candidate;
      myUseElementType = useElementType;

      // Relies on the fields being set above, since Candidate and UseElementType read them; {0} is
      // ErrorUtil.ElementType's text for the candidate and flag, and {1} is the candidate's short
      // name.
      myMessage = string.Format(MESSAGE, ErrorUtil.ElementType(Candidate, UseElementType), Candidate.ShortName);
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
        // Computed on each call, so the underline follows the reference's current range.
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

    public IDeclaredElementInfo Candidate
    {
      get
      {
        return myCandidate;
      }
    }

    public bool UseElementType
    {
      get
      {
        return myUseElementType;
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
