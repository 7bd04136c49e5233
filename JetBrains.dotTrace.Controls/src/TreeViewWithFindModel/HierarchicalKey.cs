/*
 * Keys form parent chains. Each key holds a data object and an optional parent. Equals compares
 * the data, then the parents recursively up to the root. The hash uses only the key's own data.
 * Example: "97" under "9" equals another "97" under "9", but not a root key "97".
 */
namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  public interface IHierarchicalNodeKey
  {
    IHierarchicalNodeKey Parent { get; }
  }

  public class HierarchicalKey : IHierarchicalNodeKey
  {
    private object myData;
    private HierarchicalKey myParent;

    private HierarchicalKey()
    {
    }

    public static HierarchicalKey CreateRootKey(object data)
    {
      HierarchicalKey result = new HierarchicalKey();
      result.myParent = null;
      result.myData = data;
      return result;
    }
    
    public static HierarchicalKey CreateNestedKey(object data, HierarchicalKey parent)
    {
      HierarchicalKey result = new HierarchicalKey();
      result.myParent = parent;
      result.myData = data;
      return result;
    }
    
    /// <summary>
    /// Non-keys and null return false. A null myData would throw here, so keys need non-null data.
    /// </summary>
    public override bool Equals(object o)
    {
      HierarchicalKey key = o as HierarchicalKey;

      if (key == null)
        return false;

      if (!(key.myData.Equals(myData)))
        return false;

      if (myParent != null)
        return myParent.Equals(key.myParent);
      else
        return key.myParent == null;
    }

    /// <summary>
    /// Equal keys always have equal data, so hashing the data alone is consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
      return myData.GetHashCode();
    }

    public IHierarchicalNodeKey Parent
    {
      get
      {
        return myParent;
      }
    }
  }
}
