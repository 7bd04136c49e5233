/*
 * Flags a constructor declaration as an underlined error, taking the tooltip from the fixed
 * message constant and placing the highlight on the declaration's name.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ConstructorNameNotMatchingClassNameError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Method must have a return type";

    private readonly IConstructorDeclaration myConstructorDeclaration;
    private readonly string myMessage;

    public ConstructorNameNotMatchingClassNameError(IConstructorDeclaration constructorDeclaration)
    {
      myConstructorDeclaration = constructorDeclaration;
      // The message has no placeholders, so it passes through unchanged.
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
        // Only the name range is underlined, not the whole declaration. The cast assumes the
        // declaration's tree node implements IConstructorDeclarationNode and throws
        // InvalidCastException if it does not.
        return ((IConstructorDeclarationNode)ConstructorDeclaration.ToTreeNode()).GetNameRange();
      }
    }

    public IConstructorDeclaration ConstructorDeclaration
    {
      get
      {
        return myConstructorDeclaration;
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
