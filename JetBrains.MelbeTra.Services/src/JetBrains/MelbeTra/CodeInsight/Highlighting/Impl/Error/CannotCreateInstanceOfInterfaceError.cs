/*
 * Reports an attempt to create an instance of an interface, underlining the type name in the
 * creation expression.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class CannotCreateInstanceOfInterfaceError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Cannot create instance of the interface '{0}'";
    #endregion

    private readonly IReferenceName myReferenceName;
    private readonly string myMessage;

    public CannotCreateInstanceOfInterfaceError(IReferenceName referenceName)
    {
      myReferenceName = referenceName;
      // The tooltip uses the name's source text exactly as written, read from the constructor
      // argument, so a qualified name appears with its qualifier.
      myMessage = string.Format(MESSAGE, referenceName.ToTreeNode().GetText());
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

    public override TextRange OriginalRange { get { return ReferenceName.ToTreeNode().GetRange(); } }
    public IReferenceName ReferenceName { get { return myReferenceName; } }
    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
