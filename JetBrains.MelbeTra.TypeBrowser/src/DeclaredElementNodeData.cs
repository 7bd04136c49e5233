/*
 * Base for nodes that stand for a declared element, such as namespaces and types. A node's
 * identity is its wrapped element. Two nodes are equal when their elements are equal, or when both
 * hold null, which is how the global namespace node is represented.
 */
using System.Drawing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.TypeBrowser
{
  internal abstract class DeclaredElementNodeData : TypeTreeNodeData
  {
    private readonly IDeclaredElement myDeclaredElement;

    public IDeclaredElement DeclaredElement
    {
      get { return myDeclaredElement; }
    }

    public DeclaredElementNodeData(TypeTreeBuilder builder, IDeclaredElement declaredElement)
      : base(builder)
    {
      myDeclaredElement = declaredElement;
    }

    public override Image Image
    {
      get { return ModelIconsManager.Instance.GetImage(DeclaredElement, true); }
    }

    public override bool Equals(object obj)
    {
      DeclaredElementNodeData element = obj as DeclaredElementNodeData;
      if (element == null)
        return false;
      if (myDeclaredElement == null)
        return element.myDeclaredElement == null;
      return myDeclaredElement.Equals(element.myDeclaredElement);
    }

    /// <summary>
    /// A null element hashes to 0, which matches Equals treating two null-element nodes as equal.
    /// </summary>
    public override int GetHashCode()
    {
      return myDeclaredElement is IDeclaredElement ? myDeclaredElement.GetHashCode() : 0;
    }
  }
}
