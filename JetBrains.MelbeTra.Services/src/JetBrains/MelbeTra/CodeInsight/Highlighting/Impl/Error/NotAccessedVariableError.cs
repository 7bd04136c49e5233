/*
 * Marks a variable that is assigned but never read. Unlike its siblings, it uses the dead-code
 * highlight type and the UNUSED_VARIABLE warning kind. The name range is taken from the variable's
 * first declaration. Three quick fixes built from the variable are filtered by availability on the
 * first read and cached.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System.Collections;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.CodeInsight.QuickFixes;
  using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;

  using JetBrains.MelbeTra.Psi;

  internal class NotAccessedVariableError : Error
  {
    private const string MESSAGE = "{0} '{1}' is assigned but never accessed";

    private IQuickFix[] myQuickFixes;

    private readonly IVariable myVariable;
    private readonly string myMessage;

    public NotAccessedVariableError(IVariable variable)
    {
      myVariable = variable;
      // The kind text opens the sentence, so it is passed through StringUtil.Capitalize, and {1}
      // is the variable's short name; e.g. a variable named "x" ends with "'x' is assigned but
      // never accessed".
      myMessage = string.Format(MESSAGE, StringUtil.Capitalize(DeclaredElementPresenter.KIND_PRESENTER.Format(Variable)), Variable.ShortName);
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
        return WarningHighlightingKind.UNUSED_VARIABLE;
      }
    }

    public override TextRange OriginalRange
    {
      get
      {
        // Only the first declaration is used. A variable with no declarations makes the indexer
        // throw, and a declaration whose tree node is not an IDeclarationNode makes the cast
        // throw.
        return ((IDeclarationNode)Variable.GetDeclarations()[0].ToTreeNode()).GetNameRange();
      }
    }

    public IVariable Variable
    {
      get
      {
        return myVariable;
      }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        // The candidates are introduce-field, initialize-field and remove-parameter, in that
        // order. Which of them survive depends entirely on each fix's IsAvailable, so the array
        // can hold zero to three items.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          IQuickFix quickFix = new IntroduceFieldFix(Variable);
          if ( quickFix.IsAvailable() )
            quickFixes.Add(quickFix);

          quickFix = new InitializeFieldFix(Variable);
          if ( quickFix.IsAvailable() )
            quickFixes.Add(quickFix);

          quickFix = new RemoveParameterFix(Variable);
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
        // DEADCODE rather than ERROR_UNDERLINED is what sets this highlight apart visually from
        // the error classes beside it.
        return HighlightInfoType.DEADCODE;
      }
    }
  }
}
