/*
 * Tree node for a resolved assembly, shown by its name and starting collapsed. Each read of
 * Children builds a declarations cache scoped to this one library and turns it into namespace
 * nodes.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.TypeBrowser
{
  internal class AssemblyNodeData : ProjectModelElementNodeData
  {
    /// <summary>
    /// Held for the PsiManager lookup in Children, which needs the solution the assembly is browsed
    /// in.
    /// </summary>
    private readonly ISolution mySolution;

    private IAssembly Assembly
    {
      get { return ((IAssembly) ProjectModelElement); }
    }

    public AssemblyNodeData(TypeTreeBuilder builder, ISolution solution, IAssembly assembly)
      : base(builder, assembly)
    {
      mySolution = solution;
    }

    public override RichText Name
    {
      get { return new RichText(Assembly.Name, DefaultRichTextParameters); }
    }

    public override ICollection Children
    {
      get
      {
        DeclarationsCacheScope scope = DeclarationsCacheScope.LibraryScope(Assembly, false);
        IDeclarationsCache cache = PsiManager.GetInstance(mySolution).GetDeclarationsCache(scope);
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
