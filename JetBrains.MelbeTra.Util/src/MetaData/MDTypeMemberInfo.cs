/*
 * Serves Name from myName, which subclasses such as MDEventInfo set in their constructors.
 */
using System.Reflection;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public abstract class MDTypeMemberInfo : MDMemberInfo
  {
    public override string Name
    {
      get { return myName; }
    }

    public MDTypeMemberInfo(ref MDInfo info, MDTypeInfo declaringType, MemberTypes memberType) : base(ref info, declaringType, memberType)
    {}

    protected string myName;
  }
}
