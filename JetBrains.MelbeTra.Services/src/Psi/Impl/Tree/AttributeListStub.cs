/*
 * Models an attribute list node of element type 172 whose children are attributes of type 171
 * separated by commas of type 96. GetChildRole sorts children into those two roles by type alone,
 * and the Attributes and Comma properties collect children by role, so both lists follow
 * GetChildRole.
 */
using System;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class AttributeListStub : CompositeElement, IAttributeListNode, ITreeNode
  {
    internal AttributeListStub() : base(172)
    {
    }

    /// <summary>
    /// Double dispatch: the visitor receives the node through the method typed for attribute lists.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitAttributeListNode(this);
    }

    /// <summary>
    /// Position plays no part here: any child of type 171 is an attribute and any child of type 96
    /// is a comma, wherever it sits, and other children get NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch(child.type)
      {
        case 96 : 
          return ChildRole.CSHARP_COMMA;
        case 171 : 
          return ATTRIBUTE;
      }
      return ChildRole.NONE;
    }

    /// <summary>
    /// Passes a typed empty array along with the role and casts the result to IAttributeNode[].
    /// </summary>
    public IAttributeNode[] Attributes
    {
      get
      {
        return ((IAttributeNode[])FindChildrenByRole(ATTRIBUTE, (Array)EmptyArrays.EMPTY_IAttributeNode));
      }
    }

    /// <summary>
    /// AttributeSectionListStub.Attributes reads this constant to pull the attributes out of each
    /// list.
    /// </summary>
    public const ChildRole ATTRIBUTE = (ChildRole)35;

    public ITokenNode[] Comma
    {
      get
      {
        return ((ITokenNode[])FindChildrenByRole(CSHARP_COMMA, (Array)EmptyArrays.EMPTY_ITokenNode));
      }
    }

    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

    public virtual IAttributeNode AddAttributeBefore(IAttributeNode param, IAttributeNode anchor)
    {
      throw new NotImplementedException("AddAttributeBefore");
    }

    public virtual IAttributeNode AddAttributeAfter(IAttributeNode param, IAttributeNode anchor)
    {
      throw new NotImplementedException("AddAttributeAfter");
    }

    public virtual void RemoveAttribute(IAttributeNode param)
    {
      throw new NotImplementedException("RemoveAttribute");
    }

    public override string ToString()
    {
      return "IAttributeList";
    }
  }
}
