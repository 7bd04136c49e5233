/*
 * Reports an interface method that declares a body. The highlight covers the tree node of the
 * body. The tooltip is fixed at construction. The single candidate quick fix is checked for
 * availability once, on the first request, and the result is cached.
 */
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class InterfaceMethodWithBodyError : Error
  {
    private const string MESSAGE = "Interface method cannot declare a body";

    private IQuickFix[] myQuickFixes;
    private readonly IMethodDeclaration myMethodDeclaration;
    private readonly string myMessage;

    public InterfaceMethodWithBodyError(IMethodDeclaration methodDeclaration)
    {
      myMethodDeclaration = methodDeclaration;
      myMessage = string.Format(MESSAGE);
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
      // Body is read each time the range is requested, so this relies on the method still having a
      // body at that moment.
      get { return MethodDeclaration.Body.ToTreeNode().GetRange(); }
    }

    public IMethodDeclaration MethodDeclaration
    {
      get { return myMethodDeclaration; }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        if (myQuickFixes == null)
        {
          var result = new System.Collections.ArrayList();

          // The cached array holds RemoveBodyFix when it is available and is empty otherwise.
          IQuickFix quickFix = new RemoveBodyFix(MethodDeclaration);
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
