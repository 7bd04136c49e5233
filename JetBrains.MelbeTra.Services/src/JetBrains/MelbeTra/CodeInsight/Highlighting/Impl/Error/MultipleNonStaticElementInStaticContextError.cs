/*
 * Builds an underlined error for a reference whose chosen candidate is a non-static element used
 * from a static context. The constructor formats the tooltip once from the candidate and the
 * element-type flag, and ToolTip then returns that stored string. The underline range is read from
 * the reference each time OriginalRange is asked, so only the message is fixed at construction.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System;

  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Editor;


  using JetBrains.MelbeTra.Psi;

  internal class MultipleNonStaticElementInStaticContextError : Error
  {
    private const string MESSAGE = "Cannot access non-static {0} '{1}' in static context";

    private readonly IReference myReference;
    private readonly IDeclaredElementInfo myCandidate;
    private readonly bool myUseElementType;
    private readonly string myMessage;

    public MultipleNonStaticElementInStaticContextError(IReference reference, IDeclaredElementInfo candidate, bool useElementType)
    {
      myReference = reference;
      myCandidate = candidate;
      myUseElementType = useElementType;

      // The Candidate and UseElementType properties read the fields assigned just above, so this
      // line must stay after them; {0} gets whatever ErrorUtil.ElementType returns for the
      // candidate and flag, and {1} gets the candidate's short name.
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
        // The range is not cached; it reflects what the reference reports at the moment of the
        // call.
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
