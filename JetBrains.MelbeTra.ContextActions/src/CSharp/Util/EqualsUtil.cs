/*
 * Recognises the two Equals methods of object in the PSI model: the static Equals(object, object)
 * and any instance Equals(object) that is object's own or overrides it. Types are compared against
 * the manager's predefined object and bool types. GetStaticEqualsMethod scans object's members
 * named Equals and returns the first one the static check accepts.
 */
using System;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.ContextActions.CSharp.Util
{
  public sealed class EqualsUtil
  {
    public static bool CheckStaticEquals(IMethod obj)
    {
      // Name and static-ness are checked first, before the predefined types are fetched.
      if ((obj == null) || (obj.ShortName != "Equals") || (!obj.IsStatic)) 
        return false;
      PsiManager manager = obj.GetManager();
      IDeclaredType objectType = manager.Predefined.Type.Object;
      IDeclaredType boolType = manager.Predefined.Type.Bool;
      IType type = obj.Type;
      if ((type == null) || (type != boolType))
        return false;
      // The method must be declared on object itself, so a static Equals with the same signature
      // on another class is rejected.
      if (TypeFactory.CreateType(obj.GetContainingType()) != objectType)
        return false;
      if (obj.Parameters.Length != 2)
        return false;
      // Both parameters must be by-value object parameters; ref or out parameters fail the check.
      if ((obj.Parameters[0].Type != objectType) || (obj.Parameters[0].Kind != ParameterKind.VALUE) ||
          (obj.Parameters[1].Type != objectType) || (obj.Parameters[1].Kind != ParameterKind.VALUE))
        return false;
      return true;
    }

    public static IMethod GetStaticEqualsMethod(PsiManager manager)
    {
      foreach(ITypeMember member in manager.Predefined.Type.Object.GetTypeElement().GetMembers("Equals"))
      {
        IMethod method = member as IMethod;
        if (method != null)
          if (CheckStaticEquals(method))
            return method;
      }
      // Throws rather than returning null, so callers get either a method or an exception.
      throw new ArgumentException("Unable to find static bool object.Equals");
    }

    public static bool CheckInstanceEquals(IMethod method)
    {
      if (method == null) return false;
      PsiManager manager = method.GetManager();
      IDeclaredType objectType = manager.Predefined.Type.Object;
      IDeclaredType boolType = manager.Predefined.Type.Bool;
      if ((method.ShortName != "Equals") || (method.IsStatic))
        return false;
      if (method.Parameters.Length != 1)
        return false;
      if (method.ReturnType != boolType)
        return false;
      if (method.Parameters[0].Type != objectType) 
        return false;
      // Declared directly on object, so it is object.Equals itself.
      if (TypeFactory.CreateType(method.GetContainingType()) == manager.Predefined.Type.Object) 
        return true;
      // Otherwise it is accepted only when one of the root super members returned for the method
      // is declared on object; an Equals(object) whose chain never reaches object gives false.
      foreach(OverridableMemberInstance member in OverridableMemberInstance.GetRootSuperMembers(method, false))
      {
        IOverridableMember m = member.Member;
        if (TypeFactory.CreateType(m.GetContainingType()) == manager.Predefined.Type.Object) 
          return true;
      }

      return false;
    }
  }
}
