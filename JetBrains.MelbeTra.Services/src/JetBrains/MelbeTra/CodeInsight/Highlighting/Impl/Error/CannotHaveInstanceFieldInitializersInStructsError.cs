/*
 * Flags an instance field in a struct that has an initializer, using the plain ERROR kind rather
 * than an underline, with a fixed message and no QuickFixes override. The marked range is derived
 * from the declaration's tree node on each read, so it follows the node's current offsets.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  /// <summary>
  /// Highlights an initializer on an instance field declared in a struct.
  /// </summary>
  internal class CannotHaveInstanceFieldInitializersInStructsError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Cannot have instance field initializers in structs";
    #endregion

    private readonly IFieldDeclaration myDeclaration;
    private readonly string myMessage;

    /// <summary>
    /// The declaration's node must be an IFieldDeclarationNode with both an '=' sign and an
    /// initializer, since OriginalRange casts it and reads both without null checks.
    /// </summary>
    public CannotHaveInstanceFieldInitializersInStructsError(IFieldDeclaration declaration)
    {
      myDeclaration = declaration;
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		/// <summary>
		/// Only '=' and the initializer are marked; the field name stays unmarked.
		/// </summary>
		public override TextRange OriginalRange { get { return new TextRange(((IFieldDeclarationNode)Declaration.ToTreeNode()).EquivalenceSign.GetRange().StartOffset, Declaration.Initial.ToTreeNode().GetRange().EndOffset); } }
    public IFieldDeclaration Declaration { get { return myDeclaration; } }
    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR; }
    }
  }
}
