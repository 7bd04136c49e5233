/*
 * Reports an initializer written on an abstract event declaration as a plain error. The message is
 * fixed at construction, and no warning kind is given. The highlighted range covers only the
 * assignment part of the declaration.
 */
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class AbstractEventWithInitializerError : Error
  {
    private const string MESSAGE = "Abstract event cannot have initializer";

    public AbstractEventWithInitializerError(IEventDeclaration declaration)
    {
      myDeclaration = declaration;
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

//-----------------------
    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }
//-----------------------
    public override TextRange OriginalRange
    {
      // The range runs from the start of the equals sign to the end of the initializer expression,
      // so in 'event E e = x;' only '= x' is marked. The cast requires the declaration's tree node
      // to be an IEventDeclarationNode.
      get { return new TextRange(((IEventDeclarationNode)Declaration.ToTreeNode()).EquivalenceSign.GetRange().StartOffset, Declaration.Initial.ToTreeNode().GetRange().EndOffset); }
    }
//-----------------------
    private readonly IEventDeclaration myDeclaration;
    public IEventDeclaration Declaration
    {
      get { return myDeclaration; }
    }
//----------------------
    private readonly string myMessage;

//-----------------------
    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR; }
    }
  }
}
