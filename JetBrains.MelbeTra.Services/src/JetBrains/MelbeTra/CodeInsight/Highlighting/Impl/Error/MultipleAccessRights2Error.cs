/*
 * Reports a reference to a candidate element that cannot be accessed from its location because of
 * its protection level. The tooltip is built once in the constructor from the element kind and the
 * candidate's short name. The underline covers the reference's range.
 */
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class MultipleAccessRights2Error : Error
  {
    private const string MESSAGE = "Cannot access {0} '{1}' here due its protection level";

    private readonly IReference myReference;
    private readonly IDeclaredElementInfo myCandidate;
    private readonly bool myUseElementType;

    private readonly string myMessage;

    public MultipleAccessRights2Error(IReference reference, IDeclaredElementInfo candidate, bool useElementType)
    {
      myReference = reference;
      myCandidate = candidate;
      myUseElementType = useElementType;
      // UseElementType is only passed on to ErrorUtil.ElementType together with the candidate, and
      // that result fills the first slot. The candidate's ShortName fills the second slot, so both
      // fields must be assigned before this line.
      myMessage = string.Format(MESSAGE, ErrorUtil.ElementType(Candidate, UseElementType), Candidate.ShortName);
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
