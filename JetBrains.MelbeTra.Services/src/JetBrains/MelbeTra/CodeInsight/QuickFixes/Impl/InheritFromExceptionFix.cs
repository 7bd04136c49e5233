/*
 * Makes a class derive from the predefined exception class by setting that superclass on every
 * declaration of the class, including each part of a partial class. It is offered only when the
 * class's current superclass is the predefined object class and an exception class exists.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class InheritFromExceptionFix : FixBase
  {
    private IType myType;

    public InheritFromExceptionFix(IType type)
    {
      myType = type;
    }

    public override string Text
    {
      get
      {
        IClass targetClass = TargetClass();
        if (targetClass == null)
        {
          return ERROR;
        }
        return Resources.ResourcesMessages.GetQFixInheritFromException(DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(targetClass));
      }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(TargetClass(), true);
      }
    }

    protected override bool IsAvailableEx()
    {
      return TargetClass().GetSuperClass().Equals(ObjectClass()) && ExceptionClass() != null;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      IClass superClass = ExceptionClass();
      foreach (IClassDeclaration declaration in TargetClass().GetDeclarations())
      {
        declaration.SetSuperClass(superClass);
      }
    }

    protected override ICollection AffectedElements()
    {
      return TargetClass().GetDeclarations();
    }

    /// <summary>
    /// Null when the solution has no predefined exception type or its element is not a class, which
    /// makes IsAvailableEx return false.
    /// </summary>
    private IClass ExceptionClass()
    {
      IDeclaredType exception = Predefined.GetInstance(myType.GetManager().Solution).Type.Exception;
      if (exception != null)
      {
        return exception.GetTypeElement() as IClass;
      }
      return null;
    }

    private IClass ObjectClass()
    {
      IDeclaredType type = Predefined.GetInstance(myType.GetManager().Solution).Type.Object;
      if (type != null)
      {
        return type.GetTypeElement() as IClass;
      }
      return null;
    }

    /// <summary>
    /// Null when the held type is not a declared type or its element is not a class; in that case
    /// Text returns ERROR.
    /// </summary>
    private IClass TargetClass()
    {
      IDeclaredType type = myType as IDeclaredType;
      if (type != null)
      {
        return type.GetTypeElement() as IClass;
      }
      return null;
    }
  }
}
