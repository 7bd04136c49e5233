/*
 * Offers to retype a declaration so it matches a target type. Subclasses supply the target type
 * and the declared element. The base checks that a type usage can be built for the type and that
 * the element is a supported kind with at least one declaration, then rewrites every declaration
 * of it. Variable-like elements get a new declared type, while indexers, methods and operators get
 * a new return type. The argument variant takes the type of the parameter an argument is passed to
 * and retypes the local variable the argument refers to.
 */
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal abstract class ChangeTypeFixBase : FixBase
  {
    public override string Text
    {
      get
      {
        return GetText(GetDeclaredElement(), GetTargetType());
      }
    }

    protected string GetText(IDeclaredElement declaredElement, IType type)
    {
      if (declaredElement == null)
      {
        return ERROR;
      }

      if (type == null)
      {
        return ERROR;
      }

      return Messages.GetMessage("IDS_QFIX_CHANGE_TYPE", DeclaredElementPresenter.NAME_PRESENTER.Format(declaredElement), type.PresentableName);
    }

    protected override bool IsAvailableEx()
    {
      return IsAvailableEx(GetTargetType()) && IsAvailableEx(GetDeclaredElement());
    }

    protected bool IsAvailableEx(IType type)
    {
      // A type qualifies only if CSharpParserUtil can build a type usage for it with no context
      // node.
      return type != null && CSharpParserUtil.TypeUsage(type, (ITreeNode) null) != null;
    }

    protected bool IsAvailableEx(IDeclaredElement declaredElement)
    {
      if (declaredElement == null)
      {
        return false;
      }

      switch (declaredElement.GetElementType())
      {
        case DeclaredElementType.EVENT:
        case DeclaredElementType.FIELD:
        case DeclaredElementType.INDEXER:
        case DeclaredElementType.LOCAL_VARIABLE:
        case DeclaredElementType.METHOD:
        case DeclaredElementType.PARAMETER:
        case DeclaredElementType.PROPERTY:
        case DeclaredElementType.SIGN_OPERATOR:
        case DeclaredElementType.CONVERSION_OPERATOR:
          // An element with no declarations has nothing to rewrite, so the fix stays off.
          return declaredElement.GetDeclarations().Length > 0;
      }

      return false;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      Execute(GetTargetType(), GetDeclaredElement());
    }

    protected void Execute(IType targetType, IDeclaredElement declaredElement)
    {
      // Both values must be non-null; ExecuteEx relies on the availability check having ensured
      // this.
      CodeInsightUtil.Assert(targetType != null && declaredElement != null);
      foreach (IDeclaration declaration in declaredElement.GetDeclarations())
      {
        // The nine kinds here match the nine accepted in IsAvailableEx; a kind accepted there but
        // missing here would leave its declarations untouched.
        switch (declaredElement.GetElementType())
        {
          case DeclaredElementType.EVENT:
          case DeclaredElementType.FIELD:
          case DeclaredElementType.PROPERTY:
          case DeclaredElementType.PARAMETER:
          case DeclaredElementType.LOCAL_VARIABLE:
            ((IVariableDeclaration) declaration).SetType(targetType);
            break;

          case DeclaredElementType.INDEXER:
            ((IIndexerDeclaration) declaration).SetReturnType(targetType);
            break;

          case DeclaredElementType.METHOD:
            ((IMethodDeclaration) declaration).SetReturnType(targetType);
            break;

          case DeclaredElementType.SIGN_OPERATOR:
            ((ISignOperatorDeclaration) declaration).SetReturnType(targetType);
            break;

          case DeclaredElementType.CONVERSION_OPERATOR:
            ((IConversionOperatorDeclaration) declaration).SetReturnType(targetType);
            break;
        }
      }
    }

    protected override ICollection AffectedElements()
    {
      // Every declaration of the element is affected, since Execute rewrites each of them.
      return GetDeclaredElement().GetDeclarations();
    }

    protected abstract IType GetTargetType();

    protected abstract IDeclaredElement GetDeclaredElement();
  }

  internal abstract class ChangeTypeInArgumentFixBase : ChangeTypeFixBase
  {
    private IArgument myArgument;

    protected ChangeTypeInArgumentFixBase(IArgument argument)
    {
      myArgument = argument;
    }

    protected IArgument Argument
    {
      get { return myArgument; }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myArgument);
      }
    }
  }

  internal class ChangeArgTypeInArgumentFix : ChangeTypeInArgumentFixBase
  {
    public ChangeArgTypeInArgumentFix(IArgument argument)
      : base(argument)
    {
    }

    protected override IType GetTargetType()
    {
      // The target type is the type of the parameter this argument is bound to; with no matching
      // parameter there is no target, and the fix is unavailable.
      IParameter parameter = NavigationUtil.GetParameterByArgument(Argument);
      if (parameter == null)
      {
        return null;
      }

      return parameter.Type;
    }

    protected override IDeclaredElement GetDeclaredElement()
    {
      IReferenceExpression refExpr = Argument.Value as IReferenceExpression;
      if (refExpr == null)
      {
        return null;
      }

      // Only an argument that is a plain reference resolving to a local variable qualifies. For
      // example, passing a local object o to a string parameter offers to declare o as string.
      return refExpr.Reference.Resolve() as ILocalVariable;
    }
  }
}
