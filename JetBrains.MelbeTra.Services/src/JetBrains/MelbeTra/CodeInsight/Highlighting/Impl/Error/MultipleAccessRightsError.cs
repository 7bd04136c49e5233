/*
 * Reports a reference to a candidate element that cannot be accessed from where it is used. The
 * tooltip is built at construction from three parts: the candidate's access rights as ErrorUtil
 * presents them, the element kind and the candidate's short name. The underline covers the
 * reference's range.
 */
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class MultipleAccessRightsError : Error
  {
    private const string MESSAGE = "Cannot access {0} {1} '{2}' here";

    private readonly IReference myReference;
    private readonly IDeclaredElementInfo myCandidate;
    private readonly bool myUseElementType;

    private readonly string myMessage;

    public MultipleAccessRightsError(IReference reference, IDeclaredElementInfo candidate, bool useElementType)
    {
      myReference = reference;
      myCandidate = candidate;
      myUseElementType = useElementType;
      // The slots fill in this order: access rights, element kind, short name. Unlike the
      // protection-level variant, this message includes the access rights, placed before the
      // element kind.
      myMessage = string.Format(MESSAGE, ErrorUtil.ACCESS_RIGHTS_PRESENTER.Format(Candidate),
                                ErrorUtil.ElementType(Candidate, UseElementType), Candidate.ShortName);
     }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

    public override TextRange OriginalRange
    {
      get { return Reference.GetRange(); }
    }

    public IReference Reference
    {
      get { return myReference; }
    }

    public IDeclaredElementInfo Candidate
    {
      get { return myCandidate; }
    }

    public bool UseElementType
    {
      get { return myUseElementType; }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
