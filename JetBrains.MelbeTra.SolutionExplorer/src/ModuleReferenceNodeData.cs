/*
 * Leaf tree node for a single module reference. Its label is the reference's Name, and it never
 * has children or starts expanded.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  public class ModuleReferenceNodeData : ProjectElementNodeData
  {
    public ModuleReferenceNodeData(TreeNodeData parent, IModuleReference reference)
      : base(parent, reference)
    {}

    public override string Name
    {
      get { return ((IModuleReference) ModelElement).Name; }
    }

    public override bool CanHaveChildren
    {
      get { return false; }
    }

    public override bool InitiallyExpanded
    {
      get { return false; }
    }
  }
}
