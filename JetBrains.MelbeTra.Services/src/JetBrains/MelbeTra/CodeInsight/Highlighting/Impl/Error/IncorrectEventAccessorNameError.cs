/*
 * Reports an event accessor whose name is neither add nor remove, marking just the accessor's name
 * with a fixed message.
 */
using System;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectEventAccessorNameError : Error
  {
    private const string MESSAGE = "'add' or 'remove' expected";

    private readonly JetBrains.MelbeTra.Psi.IAccessorDeclaration myDeclaration;
    private readonly string myMessage;

    public IncorrectEventAccessorNameError(JetBrains.MelbeTra.Psi.IAccessorDeclaration declaration)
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

    public override JetBrains.MelbeTra.Util.TextRange OriginalRange
    {
      // The cast to IAccessorDeclarationNode reaches the AccessorName child, and a node of another
      // type makes the cast throw. The mark covers only that name, leaving the accessor body
      // unmarked.
      get { return ((JetBrains.MelbeTra.Psi.IAccessorDeclarationNode) Declaration.ToTreeNode()).AccessorName.GetRange(); }
    }

    public JetBrains.MelbeTra.Psi.IAccessorDeclaration Declaration
    {
      get { return myDeclaration; }
    }


    public override JetBrains.MelbeTra.Editor.HighlightInfoType Type
    {
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR; }
    }
  }
}
