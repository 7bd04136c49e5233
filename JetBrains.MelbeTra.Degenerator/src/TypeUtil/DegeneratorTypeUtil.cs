/*
 * Returns a type's presentable name, substituting the mapped type's name when TypeMappingManager
 * maps it.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.src.TypeUtil
{
  public class DegeneratorTypeUtil
  {
    public static string GetTypeName(IType type)
    {
      IType obtained = TypeMappingManager.Instance.MapType(type);
      return obtained == null ? type.PresentableName : obtained.PresentableName;
    }
  }
}
