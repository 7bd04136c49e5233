/*
 * Reports a reference that cannot be resolved against its candidates, highlighting the range
 * ErrorUtil.RangeByInvocation gives for the reference. The element-kind word comes from
 * ErrorUtil.ElementType for the candidate and the UseElementType flag. Both caller strings go into
 * the message unchanged.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectArgumentsError : Error
  {
    private const string MESSAGE = "Cannot resolve {0} '{1}', candidates are:{2}";

    private readonly IReference myReference;
    private readonly string myString1;
    private readonly string myString2;
    private readonly IDeclaredElementInfo myCandidate;
    private readonly bool myUseElementType;
    private readonly string myMessage;

    public IncorrectArgumentsError(IReference reference, string string1, string string2, IDeclaredElementInfo candidate, bool useElementType)
    {
      myReference = reference;
      myString1 = string1;
      myString2 = string2;
      myCandidate = candidate;
      myUseElementType = useElementType;

      // String1 fills the quoted name. String2 follows the colon with no separator added, so any
      // spacing or line break before the candidate list has to be part of String2 already.
      myMessage = string.Format(MESSAGE, ErrorUtil.ElementType(Candidate, UseElementType), String1, String2);
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

    public override JetBrains.MelbeTra.Util.TextRange OriginalRange
    {
      get { return ErrorUtil.RangeByInvocation(Reference); }
    }


    public JetBrains.MelbeTra.Psi.IReference Reference
    {
      get { return myReference; }
    }

    public string String1
    {
      get { return myString1; }
    }

    public string String2
    {
      get { return myString2; }
    }

    public IDeclaredElementInfo Candidate
    {
      get { return myCandidate; }
    }

    public bool UseElementType
    {
      get { return myUseElementType; }
    }

    public override JetBrains.MelbeTra.Editor.HighlightInfoType Type
    {
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
