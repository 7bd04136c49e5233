/*
 * Leaf node for an assembly reference that did not resolve to an assembly, shown by the
 * reference's name. It always reports no children and returns the empty child collection.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.TypeBrowser
{
  internal class UnresolvedAssemblyNodeData : ProjectModelElementNodeData
  {
    private IAssemblyReference AssemblyReference
    {
      get { return ((IAssemblyReference) ProjectModelElement); }
    }

    public UnresolvedAssemblyNodeData(TypeTreeBuilder builder, IAssemblyReference assemblyReference)
      : base(builder, assemblyReference)
    {
    }

    public override RichText Name
    {
      get { return new RichText(AssemblyReference.Name, DefaultRichTextParameters); }
    }

    public override ICollection Children
    {
      get { return EmptyChildren; }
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
