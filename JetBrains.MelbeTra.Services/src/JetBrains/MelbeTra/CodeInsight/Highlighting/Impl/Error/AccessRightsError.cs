/*
 * Reports a reference to a member that is not accessible at the use site, underlining the
 * reference's own range. The constructor resolves the reference once to build the tooltip, and
 * QuickFixes lazily gathers the available visibility-changing fixes.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class AccessRightsError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Cannot access {0} {1} '{2}' here";
    #endregion

    private IQuickFix[] myQuickFixes;
    private readonly IReference myReference;
    private readonly string myMessage;

    public AccessRightsError(IReference reference)
    {
      myReference = reference;
      // Resolve runs only here, and its result must be non-null because ShortName is read from it;
      // the three placeholders receive the access-rights text, the element kind and the short
      // name, in that order.
      IDeclaredElement element = Reference.Resolve();
      myMessage = string.Format(MESSAGE, ErrorUtil.ACCESS_RIGHTS_PRESENTER.Format(element), DeclaredElementPresenter.KIND_PRESENTER.Format(element), element.ShortName);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

    public override TextRange OriginalRange { get { return Reference.GetRange(); } }
    public IReference Reference { get { return myReference; } }
    public override IQuickFix[] QuickFixes
    {
      get
      {
        // Four candidates are tried in a fixed order: protected, public, internal, then protected
        // internal. Only those whose IsAvailable is true at first access are kept, and the cached
        // array may be empty.
        if (myQuickFixes == null)
        {
          ArrayList arrayList = new ArrayList();
          IQuickFix quickFix = new MakeProtectedFix(Reference);
          if (quickFix.IsAvailable())
            arrayList.Add(quickFix);

          quickFix = new MakePublicFix(Reference);
          if (quickFix.IsAvailable())
            arrayList.Add(quickFix);

          quickFix = new MakeInternalFix(Reference);
          if (quickFix.IsAvailable())
            arrayList.Add(quickFix);

          quickFix = new MakeProtectedInternalFix(Reference);
          if (quickFix.IsAvailable())
            arrayList.Add(quickFix);

          myQuickFixes = (IQuickFix[]) arrayList.ToArray(typeof(IQuickFix));
        }

        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
