/*
 * Composite node of the ERROR_ELEMENT type carrying an editable text description, which ToString
 * appends after a colon.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  public class ErrorElement : CompositeElement, IErrorElementNode
  {
    public static readonly ExtensionsAPI.Tree.CompositeNodeType NODE_TYPE = (ExtensionsAPI.Tree.CompositeNodeType) ExtensionsAPI.Tree.NodeType.Get(ElementType.ERROR_ELEMENT);

    private string myErrorDescription;
    internal ErrorElement(string description) : base(ElementType.ERROR_ELEMENT)
    {
      myErrorDescription = description;
    }

    public string ErrorDescription
    {
      get
      {
        return myErrorDescription;
      }
      set
      {
        myErrorDescription = value;
      }
    }

    /// <summary>
    /// Visits every child in sibling order with no filtering: null starts at firstChild, and any
    /// other child yields its nextSibling.
    /// </summary>
    public override TreeElement GetNextFilteredChild(TreeElement child)
    {
      if (child != null)
      {
        return child.nextSibling;
      }
      return firstChild;
    }

    public override string ToString()
    {
      return base.ToString() + ":" + myErrorDescription;
    }
  }
}
