/*
 * Flags a method reference, used to create a delegate, whose signature does not match the
 * delegate's signature. The tooltip is built once in the constructor from three parts: the
 * delegate's return type, the referenced name and the delegate's parameters as formatted by
 * ErrorUtil. The delegate and the reference must therefore be set before the tooltip is built. The
 * highlight covers the reference itself, and quick fixes are computed lazily on first request and
 * then cached.
 */
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectSignatureInDelegateCreationError : Error
  {
    private const string MESSAGE = "Expected a method with '{0} {1} {2}' signature";

    private IQuickFix[] myQuickFixes;
    private readonly IReference myReference;
    private readonly IDelegate myCreatedDelegate;
    private readonly string myMessage;

    public IncorrectSignatureInDelegateCreationError(IReference reference, IDelegate createdDelegate)
    {
      myReference = reference;
      myCreatedDelegate = createdDelegate;
        // The slots fill in this order: return type, referenced name, parameter list. The tooltip
        // therefore shows the signature the referenced method would need, under the reference's
        // own name.
        myMessage = string.Format(MESSAGE, CreatedDelegate.ReturnType.PresentableName, Reference.GetName(),
                                ErrorUtil.PARAMETERS_PRESENTER.Format(CreatedDelegate));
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

    public IDelegate CreatedDelegate
    {
      get { return myCreatedDelegate; }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        if (myQuickFixes == null)
        {
          var result = new System.Collections.ArrayList();

          // ChangeMethodSignatureFix is tried before ChangeDelegateSignatureFix, and both receive
          // the same delegate and reference. Each is kept only when IsAvailable is true, and the
          // cached array keeps that order.
          IQuickFix quickFix = new ChangeMethodSignatureFix(CreatedDelegate, Reference);
          if (quickFix.IsAvailable())
            result.Add(quickFix);

          quickFix = new ChangeDelegateSignatureFix(CreatedDelegate, Reference);
          if (quickFix.IsAvailable())
            result.Add(quickFix);
          
          myQuickFixes = (IQuickFix[]) result.ToArray(typeof (IQuickFix));
        }
        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
