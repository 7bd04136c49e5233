/*
 * Reports a method declaration that is neither abstract nor extern and has no body, using a fixed
 * message. The underline covers the method declaration's whole tree node. Two alternative fixes,
 * adding the abstract modifier or adding a body, are filtered once by availability and cached.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System.Collections;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.CodeInsight.QuickFixes;
  using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;

  using JetBrains.MelbeTra.Psi;

  internal class NonabstractMethodWithoutBodyError : Error
  {
    private const string MESSAGE = "Non-abstract and non-extern method must declare a body";

    private IQuickFix[] myQuickFixes;

    private readonly IMethodDeclaration myMethodDeclaration;
    private readonly string myMessage;

    public NonabstractMethodWithoutBodyError(IMethodDeclaration methodDeclaration)
    {
      myMethodDeclaration = methodDeclaration;

      // The template has no placeholders, so Format returns it as is; any brace later added to
      // MESSAGE would throw here.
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
        // The cast assumes the declaration's tree node is an IMethodDeclarationNode and throws
        // InvalidCastException otherwise; GetRange spans the full declaration, not only the name.
        return ((IMethodDeclarationNode)MethodDeclaration.ToTreeNode()).GetRange();
      }
    }

    public IMethodDeclaration MethodDeclaration
    {
      get
      {
        return myMethodDeclaration;
      }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        // Both fixes are offered in this order when available: first the abstract fix, then the
        // add-body fix. If neither applies, the result is an empty array.
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();
          
          IQuickFix quickFix = new MakeAbstractFix(MethodDeclaration);
          if ( quickFix.IsAvailable() )
            quickFixes.Add(quickFix);

          quickFix = new AddBodyFix(MethodDeclaration);
          if ( quickFix.IsAvailable() )
            quickFixes.Add(quickFix);

          myQuickFixes = (IQuickFix[])quickFixes.ToArray(typeof(IQuickFix));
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
