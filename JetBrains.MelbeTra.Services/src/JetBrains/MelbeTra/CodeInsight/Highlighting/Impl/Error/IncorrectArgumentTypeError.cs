/*
 * Reports an argument whose type cannot be assigned to the parameter type, highlighting the whole
 * argument. The tooltip names the argument value's type and the parameter type by their long
 * presentable names, fixed at construction. Four argument-based fixes are tried in a set order on
 * the first QuickFixes read, and the available ones are cached as an array.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectArgumentTypeError : Error
  {
    private const string MESSAGE = "Argument type '{0}' is not assignable to parameter type '{1}'";

    private readonly JetBrains.MelbeTra.Psi.IArgument myArgument;
    private readonly JetBrains.MelbeTra.Psi.IType myParameterType;
    private readonly string myMessage;

    public IncorrectArgumentTypeError(JetBrains.MelbeTra.Psi.IArgument argument, JetBrains.MelbeTra.Psi.IType parameterType)
    {
      myArgument = argument;
      myParameterType = parameterType;

      // The argument's type is taken from Argument.Value.Type(), so Argument must already be set.
      // The parameter type is the one supplied by the caller, not one looked up from the call.
      myMessage = string.Format(MESSAGE, Argument.Value.Type().GetLongPresentableName(), ParameterType.GetLongPresentableName());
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
      get { return Argument.ToTreeNode().GetRange(); }
    }

    public JetBrains.MelbeTra.Psi.IArgument Argument
    {
      get { return myArgument; }
    }

    public JetBrains.MelbeTra.Psi.IType ParameterType
    {
      get { return myParameterType; }
    }


    private JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] myQuickFixes;

    public override JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] QuickFixes
    {
      get
      {
        // The order is CastInArgumentFix, SafeCastInArgumentFix, ChangeTypeInArgumentFix, then
        // ChangeArgTypeInArgumentFix, and the array keeps that order. Each entry is present only
        // if its fix reported itself available at this moment. The array can be empty and is still
        // cached, so later reads skip the checks.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.CastInArgumentFix(Argument);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.SafeCastInArgumentFix(Argument);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.ChangeTypeInArgumentFix(Argument);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.ChangeArgTypeInArgumentFix(Argument);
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
