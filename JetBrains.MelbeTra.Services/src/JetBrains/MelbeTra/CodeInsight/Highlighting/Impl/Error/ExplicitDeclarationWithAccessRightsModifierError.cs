/*
 * Flags an explicit member declaration that carries an access modifier. It marks the range that
 * ErrorUtil.AccessRightsRange gives for the declaration. One quick fix, RemoveAccessRightsFix, is
 * offered when it reports itself available; the fix list is built on the first request and then
 * reused.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class ExplicitDeclarationWithAccessRightsModifierError : Error
  {
    private const string MESSAGE = "Explicit declaration cannot have access rights modifier";

    private readonly JetBrains.MelbeTra.Psi.ITypeMemberDeclaration myDeclaration;
    private readonly string myMessage;

    public ExplicitDeclarationWithAccessRightsModifierError(ITypeMemberDeclaration declaration)
    {
      myDeclaration = declaration;
      myMessage = String.Format(MESSAGE);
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
      get { return ErrorUtil.AccessRightsRange(Declaration); }
    }

    public JetBrains.MelbeTra.Psi.ITypeMemberDeclaration Declaration
    {
      get { return myDeclaration; }
    }


    /// <summary>
    /// Stays null until QuickFixes is first read; after that it holds the built array, which may be
    /// empty.
    /// </summary>
    private JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] myQuickFixes;

    public override JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[] QuickFixes
    {
      get
      {
        // Availability is checked only on this first read. An empty array is cached too, so a fix
        // that becomes available later is not offered by this instance.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();

          JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix quickFix = new JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl.RemoveAccessRightsFix(Declaration);
          if (quickFix.IsAvailable())
          {
            quickFixes.Add(quickFix);
          }

          myQuickFixes = (JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix[]) quickFixes.ToArray(typeof (JetBrains.MelbeTra.CodeInsight.QuickFixes.IQuickFix));
        }

        return myQuickFixes;
      }
    }

    /// <summary>
    /// Reported as ERROR_UNDERLINED, while the destructor-name and event-accessor-name errors here
    /// use ERROR.
    /// </summary>
    public override JetBrains.MelbeTra.Editor.HighlightInfoType Type
    {
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
