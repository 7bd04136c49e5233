/*
 * Reports an argument whose kind does not match the kind of the parameter it is passed to,
 * highlighting the whole argument. Both kinds are turned into text by
 * ErrorUtil.ParameterKindToString when the error is built, so the tooltip is fixed at
 * construction. A ChangeArgumentKindFix is offered when available; the list is built once, on
 * first request.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectArgumentKindError : Error
  {
    private const string MESSAGE = "Argument {0} while parameter {1}";

    private readonly JetBrains.MelbeTra.Psi.IArgument myArgument;
    private readonly JetBrains.MelbeTra.Psi.ParameterKind myParameterKind;
    private readonly string myMessage;

    /// <summary>
    /// Both fields must be set before the message is formatted, because the Argument and
    /// ParameterKind properties read them. The argument's kind comes from Argument.Kind and the
    /// parameter's kind from the value passed in.
    /// </summary>
    public IncorrectArgumentKindError(JetBrains.MelbeTra.Psi.IArgument argument, JetBrains.MelbeTra.Psi.ParameterKind parameterKind)
    {
      myArgument = argument;
      myParameterKind = parameterKind;
      myMessage = String.Format(
          MESSAGE,
          ErrorUtil.ParameterKindToString(Argument.Kind),
          ErrorUtil.ParameterKindToString(ParameterKind)
          );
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

    public JetBrains.MelbeTra.Psi.ParameterKind ParameterKind
    {
      get { return myParameterKind; }
    }


    private JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] myQuickFixes;

    public override JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] QuickFixes
    {
      get
      {
        // Availability of ChangeArgumentKindFix is tested once. The resulting array, either empty
        // or holding that one fix, is cached for later reads.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.ChangeArgumentKindFix(Argument);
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
