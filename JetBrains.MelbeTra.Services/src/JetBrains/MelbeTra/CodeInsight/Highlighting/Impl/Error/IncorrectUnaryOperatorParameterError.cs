/*
 * Reports a unary operator whose parameter type is not the containing type. The error marks the
 * type usage of the first parameter. It offers one candidate quick fix, which is built lazily and
 * cached when the quick-fix list is first requested.
 */
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectUnaryOperatorParameterError : Error
  {
    private const string MESSAGE = "The parameter of a unary operator must be of the containing type";

    private IQuickFix[] myQuickFixes;
    private readonly ISignOperatorDeclaration myDeclaration;
    private readonly string myMessage;

    public IncorrectUnaryOperatorParameterError(ISignOperatorDeclaration declaration)
    {
      myDeclaration = declaration;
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
      get
      {
        // This assumes the declaration has at least one parameter, because indexing element 0 of
        // an empty collection throws. The cast also throws if that parameter's node is not a
        // parameter declaration node.
        return ((IParameterDeclarationNode) Declaration.ParameterDeclarations[0].ToTreeNode()).TypeUsage.GetRange();
      }
    }

    public ISignOperatorDeclaration Declaration
    {
      get { return myDeclaration; }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        if (myQuickFixes == null)
        {
          var result = new System.Collections.ArrayList();

          IQuickFix quickFix = new FixOperatorParamTypeFix(Declaration);
          if (quickFix.IsAvailable())
            result.Add(quickFix);

          // If FixOperatorParamTypeFix is unavailable, the cached array is empty but not null, so
          // the availability check does not run again.
          myQuickFixes = (IQuickFix[]) result.ToArray(typeof (IQuickFix));
        }
        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR; }
    }
  }
}
