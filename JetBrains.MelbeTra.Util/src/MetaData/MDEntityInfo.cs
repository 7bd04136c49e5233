/*
 * Base for metadata entities: two entities are equal when their MDInfo names the same assembly and
 * token.
 */
namespace JetBrains.MelbeTra.Util.MetaData
{
  public class MDEntityInfo
  {
    public MDEntityInfo(ref MDInfo info)
    {
      Info = info;
    }

    public override int GetHashCode()
    {
      return Info.GetHashCode();
    }
      
    /// <summary>
    /// A non-null argument is cast, so it must be an MDEntityInfo.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      MDEntityInfo other = (MDEntityInfo) obj;
      return other.Info == Info;
    }
    
    public MDInfo Info;
    internal uint      myFlags;
  }
}
