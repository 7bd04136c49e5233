/*
 * Reports an out parameter that is not assigned inside the body, underlining the parameter's name.
 * The message is fixed at construction from the declared name.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System;

  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Psi;

  internal class NotAssignedOutParameterError : Error
  {
    private const string MESSAGE = "Out parameter '{0}' must be assigned inside body";

    private readonly IParameterDeclaration myDeclaration;
    private readonly string myMessage;

    public NotAssignedOutParameterError(IParameterDeclaration declaration)
    {
      myDeclaration = declaration;

      // The quoted name is the declaration's DeclaredName; e.g. a parameter declared as "result"
      // gives "Out parameter 'result' must be assigned inside body".
      myMessage = string.Format(MESSAGE, Declaration.DeclaredName);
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
        // The cast to IDeclarationNode throws if the parameter's tree node is not one;
        // GetNameRange limits the underline to the name.
        return ((IDeclarationNode)Declaration.ToTreeNode()).GetNameRange();
      }
    }

    public IParameterDeclaration Declaration
    {
      get
      {
        return myDeclaration;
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
