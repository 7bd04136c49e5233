/*
 * Marks a function declared extern that also has a body. The message names the declared element's
 * kind. The highlighted range is passed in by the caller rather than derived from the declaration,
 * so the caller decides which part of the code is marked.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ExternFunctionWithBodyError : Error
  {
    private const string MESSAGE = "{0} cannot be extern and declare a body";

    private readonly IFunctionDeclaration myDeclaration;
    private readonly TextRange myHighlightingRange;
    private readonly string myMessage;

    public ExternFunctionWithBodyError(IFunctionDeclaration declaration, TextRange highlightingRange)
    {
      myDeclaration = declaration;
      myHighlightingRange = highlightingRange;

      // The kind text from KIND_PRESENTER is capitalized because it starts the sentence; if it
      // were "method", the tooltip would read "Method cannot be extern and declare a body".
      myMessage = String.Format(
        MESSAGE,
        StringUtil.Capitalize(DeclaredElementPresenter.KIND_PRESENTER.Format(declaration.DeclaredElement))
        );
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
      get { return HighlightingRange; }
    }

    public IFunctionDeclaration Declaration
    {
      get { return myDeclaration; }
    }

    public TextRange HighlightingRange
    {
      get { return myHighlightingRange; }
    }


    public override JetBrains.MelbeTra.Editor.HighlightInfoType Type
    {
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR; }
    }
  }
}
