/*
 * Loads images from this assembly's resources and declares the callback a presenter uses to report
 * the tree node found for an element.
 */
using System.Drawing;
using System.Reflection;
using JetBrains.MelbeTra.TypeHierarchy.TreeStructure;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.MelbeTra.TypeHierarchy
{
  internal class Util
  {
    public static Image LoadImage(string imageName)
    {
      return Resources.ResourceLoader.GetImage(imageName, Assembly.GetExecutingAssembly());
    }
  }

  internal delegate void ElementFoundDelegate(IAbstractTreeNode node, CachedTreeItem item);
}
