/*
 * Reports add or remove accessors written on an event declared in an interface, as a plain error
 * rather than an underlined one.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class CannotHaveEventAccessorsInInterfacesError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Event in interface cannot have add or remove accessors";
    #endregion

    private readonly IEventDeclaration myDeclaration;
    private readonly string myMessage;

    public CannotHaveEventAccessorsInInterfacesError(IEventDeclaration declaration)
    {
      myDeclaration = declaration;
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		/// <summary>
		/// The range starts at the accessor block's opening brace and ends where the whole
		/// declaration ends, leaving out the name and type before the brace. The declaration's tree
		/// node must be an IEventDeclarationNode with an LBrace.
		/// </summary>
		public override TextRange OriginalRange { get { return new TextRange(((IEventDeclarationNode)Declaration.ToTreeNode()).LBrace.GetRange().StartOffset, Declaration.ToTreeNode().GetRange().EndOffset); } }
    public IEventDeclaration Declaration { get { return myDeclaration; } }
    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR; }
    }
  }
}
