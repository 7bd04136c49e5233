/*
 * Flags a constant's initializer that is not a compile-time constant as an underlined error and
 * offers fixes built from that initializer. The quick-fix list is built lazily on first read and
 * then cached, so each fix's availability is checked only once per highlighting object.
 */
using System;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ConstantInitializerIsNotConstantError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Constant initializer must be compile-time constant";
    /// <summary>
    /// Null until QuickFixes is first read; after that it holds the cached, possibly empty, array.
    /// </summary>
    private IQuickFix[] myQuickFixes;

    private readonly IExpression myInitializer;
    private readonly string myMessage;

    public ConstantInitializerIsNotConstantError(IExpression initializer)
    {
      myInitializer = initializer;
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip
    {
      get
      {
        return myMessage;
      }
    }

    public override WarningHighlightingKind WarningKind
    {
      get
      {
        return WarningHighlightingKind.NONE;
      }
    }

    public override TextRange OriginalRange
    {
      get
      {
        return Initializer.ToTreeNode().GetRange();
      }
    }

    public IExpression Initializer
    {
      get
      {
        return myInitializer;
      }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        if (myQuickFixes == null)
        {
          var list = new System.Collections.ArrayList();
          // Candidates are tried in a set order, local variable before static readonly field, and
          // each is kept only if IsAvailable returns true. If neither is available, the cached
          // array is empty, not null.
          IQuickFix quickFix = new ToLocalVariableFix(Initializer);
          if (quickFix.IsAvailable())
            list.Add(quickFix);
          quickFix = new ToStaticReadonlyFieldFix(Initializer);
          if (quickFix.IsAvailable())
            list.Add(quickFix);
          myQuickFixes = (IQuickFix[]) list.ToArray(typeof(IQuickFix));
        }
        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get
      {
        return HighlightInfoType.ERROR_UNDERLINED;
      }
    }
  }
}
