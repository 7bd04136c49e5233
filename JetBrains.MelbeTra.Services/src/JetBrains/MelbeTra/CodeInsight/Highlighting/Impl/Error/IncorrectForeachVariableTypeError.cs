/*
 * Reports a foreach loop whose declared iterator variable type cannot take the collection's
 * element type. The constructor takes the iterator type before the element type, but the message
 * names the element type first. The highlight covers the whole iterator variable declaration. One
 * fix, ChangeForeachVarTypeFix, is built on the first QuickFixes read with the element type as its
 * input, and kept if available.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectForeachVariableTypeError : Error
  {
    private const string MESSAGE = "Cannot convert element type '{0}' to iterator type '{1}'";

    private readonly JetBrains.MelbeTra.Psi.IForeachVariableDeclaration myIteratorDeclaration;
    private readonly JetBrains.MelbeTra.Psi.IType myIteratorType;
    private readonly JetBrains.MelbeTra.Psi.IType myElementType;
    private readonly string myMessage;

    public IncorrectForeachVariableTypeError(JetBrains.MelbeTra.Psi.IForeachVariableDeclaration iteratorDeclaration, JetBrains.MelbeTra.Psi.IType iteratorType,
                                             JetBrains.MelbeTra.Psi.IType elementType)
    {
      myIteratorDeclaration = iteratorDeclaration;
      myIteratorType = iteratorType;
      myElementType = elementType;

      // Placeholder order is element type, then iterator type, the reverse of the constructor's
      // parameter order. With element type 'object' and iterator type 'string', the message reads
      // "Cannot convert element type 'object' to iterator type 'string'".
      myMessage = string.Format(MESSAGE, ElementType.GetLongPresentableName(), IteratorType.GetLongPresentableName());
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
      get { return IteratorDeclaration.ToTreeNode().GetRange(); }
    }

    public JetBrains.MelbeTra.Psi.IForeachVariableDeclaration IteratorDeclaration
    {
      get { return myIteratorDeclaration; }
    }

    public JetBrains.MelbeTra.Psi.IType IteratorType
    {
      get { return myIteratorType; }
    }

    public JetBrains.MelbeTra.Psi.IType ElementType
    {
      get { return myElementType; }
    }


    private JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] myQuickFixes;

    public override JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] QuickFixes
    {
      get
      {
        // Computed once; an empty array is cached as well when the fix is unavailable.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          // The fix receives ElementType, not the iterator type the declaration already states.
          JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.ChangeForeachVarTypeFix(IteratorDeclaration, ElementType);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          myQuickFixes = (JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[]) quickFixes.ToArray(typeof (JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix));
        }

        return myQuickFixes;
      }
    }

    public override JetBrains.MelbeTra.Editor.HighlightInfoType Type
    {
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
