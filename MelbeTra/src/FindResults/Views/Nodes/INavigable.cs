using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
using TextRange = JetBrains.MelbeTra.Util.TextRange;

namespace MelbeTra.FindResults.Views.Nodes
{
  /// <summary>
  ///  Represents a source object that is navigable. 
  /// </summary>
  public interface INavigable
  {
    /// <summary>
    /// The item and range in it that navigation goes to.
    /// </summary>
    IProjectItem ProjectItem { get; }
    TextRange NavigationRange { get; }
  }

  public interface IGroupingNode
   {
     /// <summary>
     /// The number of occurrences under this node, kept by the tree builder.
     /// </summary>
     int NestedOccurences { get; set; }
     bool IsGrouping { get; }
   }

}
