/*
 * Reports an object creation expression that names a constructor without an argument list,
 * underlining the whole creation expression. It holds the creation tree node directly, so neither
 * the range nor the fix needs a ToTreeNode conversion.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class CannotUseConstructorWithoutBracketsError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Use of constructor '{0}' without ()";
    #endregion

    private IQuickFix[] myQuickFixes;
    private readonly IObjectCreationExpressionNode myNode;
    private readonly IDeclaredElement myConstructor;
    private readonly string myMessage;

    public CannotUseConstructorWithoutBracketsError(IObjectCreationExpressionNode node, IDeclaredElement constructor)
    {
      myNode = node;
      myConstructor = constructor;
      // Only the constructor's short name goes into the tooltip, so overloads are not told apart
      // in the text; constructor must be non-null.
      myMessage = string.Format(MESSAGE, Constructor.ShortName);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		public override TextRange OriginalRange { get { return Node.GetRange(); } }
    public IObjectCreationExpressionNode Node { get { return myNode; } }
    public IDeclaredElement Constructor { get { return myConstructor; } }
    public override IQuickFix[] QuickFixes
    {
      get
      {
        // CallConstructorFix gets the same node; its availability is tested once, and the cached
        // array is empty if the fix is unavailable.
        if (myQuickFixes == null)
        {
          ArrayList arrayList = new ArrayList();

          IQuickFix quickFix = new CallConstructorFix(Node);
          if (quickFix.IsAvailable())
            arrayList.Add(quickFix);

          myQuickFixes = (IQuickFix[]) arrayList.ToArray(typeof(IQuickFix));
        }

        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
