/*
 * Node for a colon-led list of declared type usages, such as `: IA, IB`. GetChildRole tags the
 * colon, each comma and each DECLARED_TYPE_USAGE child, and the getters fetch children by those
 * roles. Accept hands the node to the visitor's VisitExtendsListNode.
 */
using CSharpElementType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using System;


  // roles
  internal abstract class ExtendsListStub: 
    CompositeElement, IExtendsListNode
  {
    public const ChildRole CSHARP_COLON = ChildRole.CSHARP_COLON;
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

    public ExtendsListStub()
      : base(CSharpElementType.EXTENDS_LIST)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitExtendsListNode(this);
    }

    /// <summary>
    /// Any other child type gets NONE; for `: IA, IB` this gives one CSHARP_COLON, one CSHARP_COMMA
    /// and two CSHARP_TYPE children.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        default:
          return ChildRole.NONE;
        case CSharpTokenType.COMMA:
          return ChildRole.CSHARP_COMMA;
        case CSharpTokenType.COLON:
          return ChildRole.CSHARP_COLON;
        case ElementType.DECLARED_TYPE_USAGE:
          return ChildRole.CSHARP_TYPE;
      }
    }

    public ITokenNode Colon
    {
      get
      {
        return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_COLON);
      }
    }

    public ITokenNode[] Comma
    {
      get
      {
        return (ITokenNode[]) this.FindChildrenByRole(ChildRole.CSHARP_COMMA, EmptyArrays.EMPTY_ITokenNode);
      }
    }

    /// <summary>
    /// Type usages come back in child order, so `: IA, IB` gives two entries while Comma holds a
    /// single token.
    /// </summary>
    public IDeclaredTypeUsageNode[] ExtendedInterfaces
    {
      get
      {
        return (IDeclaredTypeUsageNode[]) this.FindChildrenByRole(ChildRole.CSHARP_TYPE, EmptyArrays.EMPTY_IDeclaredTypeUsageNode);
      }
    }

    public virtual IDeclaredTypeUsageNode AddExtendedInterfaceBefore(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor)
    {
      throw new NotImplementedException("AddExtendedInterfaceBefore");
    }

    public virtual IDeclaredTypeUsageNode AddExtendedInterfaceAfter(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor)
    {
      throw new NotImplementedException("AddExtendedInterfaceAfter");
    }

    public virtual void RemoveExtendedInterface(IDeclaredTypeUsageNode param)
    {
      throw new NotImplementedException("RemoveExtendedInterface");
    }

    /// <summary>
    /// The fixed text names the interface and is the same for every list.
    /// </summary>
    public override string ToString()
    {
      return "IExtendsList";
    }
  }
}
