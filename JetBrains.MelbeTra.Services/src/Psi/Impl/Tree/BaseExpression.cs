/*
 * Types a base expression: it is the superclass of the enclosing class, object when the enclosing
 * type is not a class, and unknown outside any type.
 */
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class BaseExpression : BaseExpressionStub {
    // ---------- ITreeNode implementation
    public override string ToString() {
      return "BaseExpression";
    }

    //---------- IExpression implementation
    public override IType Type() {
      ITypeElement element = GetAccessContainingTypeElement();
      if (element == null)
        return GetManager().Predefined.Type.Unknown;
      IClass classElement = element as IClass;
      if (classElement == null)
        return GetManager().Predefined.Type.Object;
      IClass baseClass = classElement.GetSuperClass();
      if (baseClass != null)
        return TypeFactory.CreateType(baseClass);
      // A class whose superclass cannot be found yields unknown, not object.
      return GetManager().Predefined.Type.Unknown;
    }

    //---------- IQualifier implementation
    public override QualifierKind GetKind() {
      return QualifierKind.BASE;
    }
  }
}
