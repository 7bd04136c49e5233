/*
 * Reports a reference to a non-static element from a static context, taking both the element kind
 * and the name from the reference itself. The reference is resolved once in the constructor to
 * build the message. Later reads of OriginalRange and QuickFixes use the stored reference, and the
 * quick-fix array is cached after its first read.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System.Collections;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.CodeInsight.QuickFixes;
  using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;

  using JetBrains.MelbeTra.Psi;

  internal class NonStaticElementInStaticContextError : Error
  {
    private const string MESSAGE = "Cannot access non-static {0} '{1}' in static context";

    private IQuickFix[] myQuickFixes;

    private readonly IReference myReference;
    private readonly string myMessage;

    public NonStaticElementInStaticContextError(IReference reference)
    {
      myReference = reference;

      // Resolve runs only here, so the message reflects the resolution at construction time. The
      // kind comes from the resolved element, while the quoted name comes from the reference's own
      // GetName text, not from the element.
      myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(Reference.Resolve()), Reference.GetName());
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

    public override IQuickFix[] QuickFixes
    {
      get
      {
        // There is a single candidate, MakeStaticFix, so the cached array holds either one fix or
        // none, depending on IsAvailable at the first read.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          IQuickFix quickFix = new MakeStaticFix(Reference);
          if ( quickFix.IsAvailable() )
            quickFixes.Add(quickFix);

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
