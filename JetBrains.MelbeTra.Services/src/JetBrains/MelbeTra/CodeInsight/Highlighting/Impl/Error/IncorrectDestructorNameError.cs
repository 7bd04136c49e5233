/*
 * Reports a destructor whose name does not match its class. It marks only the name rather than the
 * whole declaration, uses a fixed message and offers no quick fixes.
 */
using System;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectDestructorNameError : Error
  {
    private const string MESSAGE = "Name of destructor must match the name of the class";

    private readonly JetBrains.MelbeTra.Psi.IDestructorDeclaration myDeclaration;
    private readonly string myMessage;

    public IncorrectDestructorNameError(JetBrains.MelbeTra.Psi.IDestructorDeclaration declaration)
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
      // The tree node must implement IDeclarationNode for the cast to succeed. GetNameRange
      // narrows the mark to the destructor's name.
      get { return ((JetBrains.MelbeTra.Psi.IDeclarationNode) Declaration.ToTreeNode()).GetNameRange(); }
    }

    public JetBrains.MelbeTra.Psi.IDestructorDeclaration Declaration
    {
      get { return myDeclaration; }
    }


    public override JetBrains.MelbeTra.Editor.HighlightInfoType Type
    {
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR; }
    }
  }
}
