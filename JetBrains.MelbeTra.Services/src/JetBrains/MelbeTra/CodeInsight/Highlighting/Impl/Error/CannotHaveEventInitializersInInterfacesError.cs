/*
 * Reports an initializer on an event declared in an interface, as a plain error rather than an
 * underlined one.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class CannotHaveEventInitializersInInterfacesError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Event in interface cannot have initializer";
    #endregion

    private readonly IEventDeclaration myDeclaration;
    private readonly string myMessage;

    public CannotHaveEventInitializersInInterfacesError(IEventDeclaration declaration)
    {
      myDeclaration = declaration;
      // MESSAGE has no placeholders, so Format returns it unchanged.
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		/// <summary>
		/// The range spans from the start of the equals sign to the end of the initializer
		/// expression, covering "= value" but not the event's name. Both EquivalenceSign and
		/// Initial must be present.
		/// </summary>
		public override TextRange OriginalRange { get { return new TextRange(((IEventDeclarationNode)Declaration.ToTreeNode()).EquivalenceSign.GetRange().StartOffset, Declaration.Initial.ToTreeNode().GetRange().EndOffset); } }
    public IEventDeclaration Declaration { get { return myDeclaration; } }
    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR; }
    }
  }
}
