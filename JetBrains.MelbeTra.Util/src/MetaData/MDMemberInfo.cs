/*
 * Adds the declaring type and member kind to an entity. The shorter constructor leaves both at
 * their defaults, null and zero.
 */
using System.Reflection;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public abstract class MDMemberInfo : MDEntityInfo 
  {
    public MDMemberInfo(ref MDInfo info, MDTypeInfo declaringType, MemberTypes memberType) : base(ref info)
    {
      DeclaringType = declaringType;
      MemberType = memberType;
    }

    public MDMemberInfo(ref MDInfo info) : base(ref info)
    {}

    public MDTypeInfo DeclaringType;
    public MemberTypes MemberType;
    public abstract string Name { get; }

    public static readonly MDMemberInfo[] EMPTY_ARRAY= new MDMemberInfo[0];
  }
}
