/*
 * Produces an underlined error on a conversion operator declaration's name, with a tooltip stating
 * that the parameter or the return type must be the given type element. The message is formatted
 * once in the constructor, and the range is read from the declaration on demand.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System;

  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Psi;

  internal class NoEnclosingTypeInConversionOperatorError : Error
  {
    private const string MESSAGE = "Either parameter or return type must be '{0}'";

    private readonly IConversionOperatorDeclarationNode myDeclaration;
    private readonly ITypeElement myTypeElement;

    private readonly string myMessage;

    public NoEnclosingTypeInConversionOperatorError(IConversionOperatorDeclarationNode declaration, ITypeElement typeElement)
    {
      myDeclaration = declaration;
      myTypeElement = typeElement;

      // Only the short name is used, without a namespace; for a type element whose short name is
      // "Point" the tooltip reads "Either parameter or return type must be 'Point'".
      myMessage = string.Format(MESSAGE, TypeElement.ShortName);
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
        // GetNameRange restricts the underline to the operator's name rather than the whole
        // declaration body.
        return Declaration.GetNameRange();
      }
    }

    public IConversionOperatorDeclarationNode Declaration
    {
      get
      {
        return myDeclaration;
      }
    }

    public ITypeElement TypeElement
    {
      get
      {
        return myTypeElement;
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
