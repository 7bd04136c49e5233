/*
 * Represents a constructor as an MDMethodInfo whose member type is Constructor.
 * MDMethodInfo.CreateMethodInfo builds one for ".ctor" and ".cctor" names.
 */
using System.Reflection;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public class MDConstructorInfo : MDMethodInfo
  {
    public static readonly MDConstructorInfo[] EMPTY_ARRAY = {};

    public MDConstructorInfo(string name, uint flags, ref MDInfo info, MDTypeInfo declaringType, MDTypeInfo returnType, MDParameterInfo[] parameters) : base(MemberTypes.Constructor, name, flags, ref info, declaringType, returnType, parameters)
    {
    }
  }
}
