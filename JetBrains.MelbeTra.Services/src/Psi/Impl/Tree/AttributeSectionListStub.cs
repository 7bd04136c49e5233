/*
 * Models an attribute section list node of element type 174 whose children of type 173 are
 * attribute sections. Sections returns those children directly. Attributes flattens the tree two
 * levels down: for each section it finds that section's attribute list and gathers the list's
 * attributes in order.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class AttributeSectionListStub : CompositeElement, IAttributeSectionListNode, ITreeNode
  {
    internal AttributeSectionListStub() : base(174)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitAttributeSectionListNode(this);
    }

    /// <summary>
    /// Only children of type 173 get a role, and every other child gets NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      short nodeType;
      if((nodeType = child.type) == 173)
        return ATTRIBUTE_SECTION;
      return ChildRole.NONE;
    }

    public IAttributeSectionNode[] Sections
    {
      get
      {
        return ((IAttributeSectionNode[])FindChildrenByRole(ATTRIBUTE_SECTION, (Array)EmptyArrays.EMPTY_IAttributeSectionNode));
      }
    }

    /// <summary>
    /// Uses the same numeric role, 35, as AttributeListStub.ATTRIBUTE, but it labels children of
    /// this node.
    /// </summary>
    public const ChildRole ATTRIBUTE_SECTION = (ChildRole)35;

    /// <summary>
    /// Builds a new array on each call. Example: two sections whose lists hold two and one
    /// attributes give a three-element array in section order. A section with no attribute list
    /// adds nothing, and a node with no sections gives an empty array.
    /// </summary>
    public IAttributeNode[] Attributes
    {
      get
      {
        CompositeElement _this = this;
        ArrayList attributes = new ArrayList();
        foreach(CompositeElement section in _this.FindChildrenByRole(ATTRIBUTE_SECTION))
        {
          CompositeElement attributeList;
          // The section is cast to CompositeElement so it can be asked for the child that
          // AttributeSectionStub labels ATTRIBUTE_LIST.
          if((attributeList = (CompositeElement)(section.FindChildByRole(AttributeSectionStub.ATTRIBUTE_LIST))) != null)
          {
            foreach(TreeElement attribute in attributeList.FindChildrenByRole(AttributeListStub.ATTRIBUTE))
            {
              attributes.Add(attribute);
            }
          }
        }
        // ToArray with typeof(IAttributeNode) gives the array the element type IAttributeNode, so
        // the cast succeeds; each collected child must implement that interface, or ToArray
        // throws.
        return ((IAttributeNode[])attributes.ToArray(typeof(IAttributeNode)));
      }
    }

    public virtual IAttributeSectionNode AddSectionBefore(IAttributeSectionNode param, IAttributeSectionNode anchor)
    {
      throw new NotImplementedException("AddSectionBefore");
    }

    public virtual IAttributeSectionNode AddSectionAfter(IAttributeSectionNode param, IAttributeSectionNode anchor)
    {
      throw new NotImplementedException("AddSectionAfter");
    }

    public virtual void RemoveSection(IAttributeSectionNode param)
    {
      throw new NotImplementedException("RemoveSection");
    }

    public override string ToString()
    {
      return "IAttributeSectionList";
    }
  }
}
