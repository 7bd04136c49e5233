/*
 * Returns the Parent of an IHierarchicalNodeKey through one shared instance. Other key types throw
 * InvalidCastException.
 */
namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
  public class HierarchicalKeyParentCalculator : INodeKeyParentCalculator
  {
    static private INodeKeyParentCalculator ourInstance = new HierarchicalKeyParentCalculator(); 
    public static INodeKeyParentCalculator Instance
    {
      get { return ourInstance; }
    }

    public object GetParentKey(object key)
    {
      return ((IHierarchicalNodeKey) key).Parent;
    }
  }
}
