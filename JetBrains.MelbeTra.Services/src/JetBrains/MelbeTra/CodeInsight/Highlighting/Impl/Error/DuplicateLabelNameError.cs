/*
 * Flags a label whose name already exists in the same scope as an underlined error. The label
 * supplies the name for the tooltip, and the declaration supplies the range to underline.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class DuplicateLabelNameError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Label '{0}' is already defined in this scope";

    private readonly IDeclaration myDeclaration;
    private readonly ILabel myElement;
    private readonly string myMessage;

    public DuplicateLabelNameError(IDeclaration declaration, ILabel element)
    {
      myDeclaration = declaration;
      myElement = element;
      // ShortName is read once here; for a label named retry, the tooltip reads "Label 'retry' is
      // already defined in this scope".
      myMessage = string.Format(MESSAGE, Element.ShortName);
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
        // Only the declaration's name is marked. The cast assumes its tree node implements
        // IDeclarationNode and throws InvalidCastException if it does not.
        return ((IDeclarationNode)Declaration.ToTreeNode()).GetNameRange();
      }
    }

    public IDeclaration Declaration
    {
      get
      {
        return myDeclaration;
      }
    }

    public ILabel Element
    {
      get
      {
        return myElement;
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
