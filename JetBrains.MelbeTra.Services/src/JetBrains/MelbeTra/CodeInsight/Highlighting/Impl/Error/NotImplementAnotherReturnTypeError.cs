/*
 * Reports a type member that implements an interface member but declares a different return type.
 * The tooltip names the member's kind and name, the interface and the expected return type. The
 * underline is placed on the supplied return-type usage node. A single fix, given the member and
 * the expected type, is filtered by availability and cached.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System.Collections;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.CodeInsight.QuickFixes;
  using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;

  using JetBrains.MelbeTra.Psi;

  internal class NotImplementAnotherReturnTypeError : Error
  {
    /// <summary>
    /// {0} and {2} both show the member's kind, {1} its name, {3} the interface's qualified name
    /// and {4} the expected return type. Only {0} is capitalized, because it starts the sentence.
    /// </summary>
    private const string MESSAGE = "{0} '{1}' cannot implement {2} from interface '{3}'. Return type should be '{4}'.";

    private IQuickFix[] myQuickFixes;
    
    private readonly ITypeMember myDeclaredElement;
    private readonly IInterface myIface;
    private readonly IType myReturnType;
    private readonly ITypeUsageNode myReturnTypeUsage;

    private readonly string myMessage;

    public NotImplementAnotherReturnTypeError(ITypeMember declaredElement, IInterface iface, IType returnType, ITypeUsageNode returnTypeUsage)
    {
      myDeclaredElement = declaredElement;
      myIface = iface;
      myReturnType = returnType;
      myReturnTypeUsage = returnTypeUsage;

      // KIND_PRESENTER runs twice, once through Capitalize for {0} and once unchanged for {2}; the
      // interface uses QualifiedName here, while the sibling not-public and static errors use
      // ShortName.
      myMessage = string.Format(MESSAGE, StringUtil.Capitalize(DeclaredElementPresenter.KIND_PRESENTER.Format(DeclaredElement)),  DeclaredElementPresenter.NAME_PRESENTER.Format(DeclaredElement), DeclaredElementPresenter.KIND_PRESENTER.Format(DeclaredElement), Iface.QualifiedName, ReturnType.GetLongPresentableName());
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
        // The underline sits on the type usage node passed in, not on the member's name, so it
        // marks the written return type.
        return ReturnTypeUsage.GetRange();
      }
    }

    public ITypeMember DeclaredElement
    {
      get
      {
        return myDeclaredElement;
      }
    }

    public IInterface Iface
    {
      get
      {
        return myIface;
      }
    }

    public IType ReturnType
    {
      get
      {
        return myReturnType;
      }
    }

    public ITypeUsageNode ReturnTypeUsage
    {
      get
      {
        return myReturnTypeUsage;
      }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        if (myQuickFixes == null)
        {
          ArrayList quickFixes = new ArrayList();
          
          // ReturnType is the expected type from the message, so the fix targets the same type the
          // tooltip asks for.
          IQuickFix quickFix = new FixReturnTypeFix(DeclaredElement, ReturnType);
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
