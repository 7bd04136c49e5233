/*
 * Has the same shape as DuplicateLabelNameError but carries a different message and a WARNING
 * type. The label gives the name, and the declaration gives the range to mark.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class DuplicateLabelNameWarningError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Conflicting label '{0}' is defined below";

    private readonly IDeclaration myDeclaration;
    private readonly ILabel myElement;
    private readonly string myMessage;

    public DuplicateLabelNameWarningError(IDeclaration declaration, ILabel element)
    {
      myDeclaration = declaration;
      myElement = element;
      // For a label named retry, the tooltip reads "Conflicting label 'retry' is defined below";
      // the name is captured at construction.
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
        // Only the declaration's name is marked. A tree node that does not implement
        // IDeclarationNode makes this cast throw InvalidCastException.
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
        return HighlightInfoType.WARNING;
      }
    }
  }
}
