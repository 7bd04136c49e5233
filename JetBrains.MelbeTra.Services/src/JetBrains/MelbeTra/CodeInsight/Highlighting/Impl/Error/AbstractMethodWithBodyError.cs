/*
 * Marks an abstract method that also declares a body as an underlined error with a fixed tooltip
 * and up to two quick fixes. The method declaration passed to the constructor drives everything:
 * the underline range comes from ErrorUtil.AbstractRange over it, and both fixes are built from it
 * on the first QuickFixes read.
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
  /// <summary>
  /// Highlights an abstract method that also has a body.
  /// </summary>
  internal class AbstractMethodWithBodyError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Abstract method cannot declare a body";
    #endregion

    /// <summary>
    /// Null until QuickFixes is first read; after that it holds the cached array, which may be
    /// empty, so each fix's IsAvailable is checked only once per highlighting object.
    /// </summary>
    private IQuickFix[] myQuickFixes;
    private readonly IMethodDeclaration myMethodDeclaration;
    private readonly string myMessage;

    public AbstractMethodWithBodyError(IMethodDeclaration methodDeclaration)
    {
      myMethodDeclaration = methodDeclaration;
      // The format string has no placeholders, so this only copies MESSAGE.
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

    /// <summary>
    /// The underline is narrowed by ErrorUtil.AbstractRange instead of spanning the whole method,
    /// as with the other abstract-member error.
    /// </summary>
    public override TextRange OriginalRange { get { return ErrorUtil.AbstractRange(MethodDeclaration); } }
    public IMethodDeclaration MethodDeclaration { get { return myMethodDeclaration; } }
    public override IQuickFix[] QuickFixes
    {
      get
      {
        if (myQuickFixes == null)
        {
          ArrayList arrayList = new ArrayList();

          // Removing the body comes first, then dropping the abstract modifier; each is listed
          // only if available.
          IQuickFix quickFix = new RemoveBodyFix(MethodDeclaration);
          if (quickFix.IsAvailable())
            arrayList.Add(quickFix);

          quickFix = new MakeNonAbstractFix(MethodDeclaration);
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
