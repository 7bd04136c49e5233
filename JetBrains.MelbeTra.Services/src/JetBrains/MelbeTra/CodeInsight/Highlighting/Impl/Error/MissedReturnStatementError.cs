/*
 * Reports a function that can finish without returning a value. Unlike most errors here, the
 * underlined range is not derived from syntax; the caller supplies it and it is returned
 * unchanged. The function declaration is kept for the single candidate quick fix, which is built
 * lazily on first request.
 */
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class MissedReturnStatementError : Error
  {
    private const string MESSAGE = "Return statement is missing";

    private IQuickFix[] myQuickFixes;
    private readonly IFunctionDeclaration myFunctionDeclaration;
    private readonly TextRange myErrorRange;
    private readonly string myMessage;

    public MissedReturnStatementError(IFunctionDeclaration functionDeclaration, TextRange errorRange)
    {
      myFunctionDeclaration = functionDeclaration;
      myErrorRange = errorRange;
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
      // The range is returned as stored, so the caller decides which span marks the missing
      // return.
      get { return ErrorRange; }
    }

    public IFunctionDeclaration FunctionDeclaration
    {
      get { return myFunctionDeclaration; }
    }

    public TextRange ErrorRange
    {
      get { return myErrorRange; }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        if (myQuickFixes == null)
        {
          var result = new System.Collections.ArrayList();

          // AddReturnFix works on the whole function declaration, not on the error range. When it
          // is unavailable, the cached array is empty.
          IQuickFix quickFix = new AddReturnFix(FunctionDeclaration);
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
