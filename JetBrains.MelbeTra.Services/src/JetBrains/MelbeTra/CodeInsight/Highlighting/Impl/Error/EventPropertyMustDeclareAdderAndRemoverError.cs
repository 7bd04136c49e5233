/*
 * Reports an event declaration that lacks its add or its remove accessor as an error with a fixed
 * message and no warning kind. The highlighted range is worked out from the declaration's syntax
 * tree node each time it is requested.
 */
using System;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class EventPropertyMustDeclareAdderAndRemoverError : Error
  {
    private const string MESSAGE = "Event property must have both add and remove accessors";
    private readonly JetBrains.MelbeTra.Psi.IEventDeclaration myDeclaration;
    private readonly string myMessage;

    public EventPropertyMustDeclareAdderAndRemoverError(JetBrains.MelbeTra.Psi.IEventDeclaration declaration)
    {
      myDeclaration = declaration;
      // MESSAGE has no placeholders, so formatting returns it unchanged and every instance shows
      // the same text.
      myMessage = String.Format(MESSAGE);
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

    public override TextRange OriginalRange
    {
      get
      {
        // The tree node must implement IEventDeclarationNode, or the cast throws. If the tree has
        // no closing brace, the whole declaration is highlighted; otherwise only the closing
        // brace's range is.
        if (((JetBrains.MelbeTra.Psi.IEventDeclarationNode) Declaration.ToTreeNode()).RBrace == null)
        {
          return Declaration.ToTreeNode().GetRange();
        }
        else
        {
          return ((JetBrains.MelbeTra.Psi.IEventDeclarationNode) Declaration.ToTreeNode()).RBrace.GetRange();
        }
      }
    }

    public JetBrains.MelbeTra.Psi.IEventDeclaration Declaration
    {
      get { return myDeclaration; }
    }


    public override JetBrains.MelbeTra.Editor.HighlightInfoType Type
    {
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR; }
    }
  }
}
