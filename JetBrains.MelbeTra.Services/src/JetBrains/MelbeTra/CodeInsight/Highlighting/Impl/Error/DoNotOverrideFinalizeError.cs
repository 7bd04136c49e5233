/*
 * Flags a method declaration that overrides object.Finalize as an error. It keeps both the
 * declaration and a caller-supplied range, and only the range decides what gets marked.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class DoNotOverrideFinalizeError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Do not override object.Finalize. Instead, provide a destructor.";

    /// <summary>
    /// Kept for callers that need the declaration; neither the tooltip nor the range reads it.
    /// </summary>
    private readonly IMethodDeclaration myDeclaration;
    private readonly TextRange myDeclarationRange;
    private readonly string myMessage;

    public DoNotOverrideFinalizeError(IMethodDeclaration declaration, TextRange declarationRange)
    {
      myDeclaration = declaration;
      myDeclarationRange = declarationRange;
      myMessage = string.Format(MESSAGE);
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
        // The stored range is used exactly as given, so the caller chooses which part of the
        // declaration is marked.
        return DeclarationRange;
      }
    }

    public IMethodDeclaration Declaration
    {
      get
      {
        return myDeclaration;
      }
    }

    public TextRange DeclarationRange
    {
      get
      {
        return myDeclarationRange;
      }
    }

    public override HighlightInfoType Type
    {
      get
      {
        return HighlightInfoType.ERROR;
      }
    }
  }
}
