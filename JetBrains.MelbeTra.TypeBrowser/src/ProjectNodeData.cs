/*
 * Tree node for a project, shown by its name and starting collapsed. Like the assembly node, each
 * read of Children builds a declarations cache, here scoped to the project, and turns it into
 * namespace nodes. The solution for the PsiManager lookup comes from the project itself.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.TypeBrowser
{
  internal class ProjectNodeData : ProjectModelElementNodeData
  {
    private IProject Project
    {
      get { return ((IProject) ProjectModelElement); }
    }

    public ProjectNodeData(TypeTreeBuilder builder, IProject project)
      : base(builder, project)
    {
    }

    public override RichText Name
    {
      get { return new RichText(Project.Name, DefaultRichTextParameters); }
    }

    public override ICollection Children
    {
      get
      {
        DeclarationsCacheScope scope = DeclarationsCacheScope.ProjectScope(Project, false);
        IDeclarationsCache cache = PsiManager.GetInstance(Project.GetSolution()).GetDeclarationsCache(scope);
        return TypeTreeNodeDataUtil.BuildNamespaces(cache, Builder);
      }
    }

    public override bool CanHaveChildren
    {
      get { return true; }
    }

    public override bool InitiallyExpanded
    {
      get { return false; }
    }
  }
}
