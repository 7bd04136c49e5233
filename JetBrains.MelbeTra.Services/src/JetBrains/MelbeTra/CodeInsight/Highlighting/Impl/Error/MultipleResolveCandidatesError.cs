/*
 * Reports an ambiguous reference as an underlined error over a range the caller supplies, with two
 * caller-supplied strings inserted into the message. The reference is not used for the range or
 * the text, only to construct the quick fixes. Those fixes are built lazily on the first read of
 * QuickFixes and then reused.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System;
  using System.Collections;

  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.Resolve;

  using JetBrains.MelbeTra.CodeInsight.QuickFixes;
  using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;

  internal class MultipleResolveCandidatesError : Error
  {
    /// <summary>
    /// {0} and {1} are joined by a colon with no space, and the line break puts "match" on its own
    /// tooltip line; e.g. "A" and "B" give "Ambiguous A:B" followed by "match".
    /// </summary>
    private const string MESSAGE = "Ambiguous {0}:{1}\nmatch";

    /// <summary>
    /// Deliberately not readonly: it stays null until QuickFixes is first read, then holds the
    /// filtered array for the life of this object.
    /// </summary>
    private IQuickFix[] myQuickFixes;

    private readonly TextRange myTextRange;
    private readonly string myString1;
    private readonly string myString2;
    private readonly IReference myReference;
    private readonly string myMessage;

    public MultipleResolveCandidatesError(TextRange textRange, string string1, string string2, IReference reference)
    {
      myTextRange = textRange;
      myString1 = string1;
      myString2 = string2;
      myReference = reference;

      myMessage = string.Format(MESSAGE, String1, String2);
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
        return TextRange;
      }
    }

    public TextRange TextRange
    {
      get
      {
        return myTextRange;
      }
    }

    public string String1
    {
      get
      {
        return myString1;
      }
    }

    public string String2
    {
      get
      {
        return myString2;
      }
    }

    public IReference Reference
    {
      get
      {
        return myReference;
      }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        // The list is built once: each candidate fix is kept only if IsAvailable is true at that
        // moment, and later changes to the code do not refresh it. When neither fix is available
        // the result is an empty array rather than null, so callers can iterate without a null
        // check.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();
          
          IQuickFix quickFix = new ChooseTypeFix(Reference);
          if ( quickFix.IsAvailable() )
            quickFixes.Add(quickFix);
          
          quickFix = new CreateConstructorFromUsageFix(Reference);
          if ( quickFix.IsAvailable() )
            quickFixes.Add(quickFix);

          // ToArray with typeof(IQuickFix) creates a typed IQuickFix[], which is what makes this
          // cast valid; casting the untyped object[] would fail.
          myQuickFixes = (IQuickFix[])quickFixes.ToArray(typeof(IQuickFix));
        }

        return myQuickFixes;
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
