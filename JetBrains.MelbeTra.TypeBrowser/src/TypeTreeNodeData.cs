/*
 * Node data for the type tree. TypeTreeNodeData keeps the TypeTreeBuilder that owns the node so
 * subclasses can reach it. ProjectModelElementNodeData wraps a project model element, supplies its
 * icon, and bases equality and hashing on that element.
 */
using System.Drawing;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;

namespace JetBrains.MelbeTra.TypeBrowser
{
  #region class TypeTreeNodeData

  internal abstract class TypeTreeNodeData : TreeNodeData
  {
    private readonly TypeTreeBuilder myBuilder;

    protected TypeTreeBuilder Builder
    {
      get
      {
        return myBuilder;
      }
    }

    public TypeTreeNodeData(TypeTreeBuilder builder)
    {
      myBuilder = builder;
    }
  }

  #endregion

  #region class ProjectModelElementNodeData

  internal abstract class ProjectModelElementNodeData : TypeTreeNodeData
  {
    private readonly IProjectModelElement myProjectModelElement;

    public IProjectModelElement ProjectModelElement
    {
      get { return myProjectModelElement; }
    }

    public ProjectModelElementNodeData(TypeTreeBuilder builder, IProjectModelElement projectModelElement) : base(builder)
    {
      myProjectModelElement = projectModelElement;
    }

    public override Image Image
    {
      get
      {
        return ModelIconsManager.Instance.GetProjectModelElementImage(myProjectModelElement);
      }
    }

    /// <summary>
    /// Any two ProjectModelElementNodeData instances compare equal when their elements are equal,
    /// even if their concrete subclasses differ.
    /// </summary>
    public override bool Equals(object obj)
    {
      if ( !(obj is ProjectModelElementNodeData) )
        return false;

      return myProjectModelElement.Equals( ((ProjectModelElementNodeData)obj).myProjectModelElement );
    }

    /// <summary>
    /// Hashes the same element that Equals compares, so equal node data always produce equal hash
    /// codes.
    /// </summary>
    public override int GetHashCode()
    {
      return myProjectModelElement.GetHashCode();
    }
  }
  #endregion
}
