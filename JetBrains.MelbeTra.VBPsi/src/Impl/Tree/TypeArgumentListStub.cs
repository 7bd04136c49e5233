/*
 * Represents a Visual Basic type argument list node, the parenthesised Of list of type arguments.
 * GetChildRole maps each child's node type to a role code and puts predefined and user-declared
 * type usages under one code. The LPar, OfKeyword, TypeUsages, Comma and RPar accessors fetch
 * children by those codes. Visitors reach the node through Accept.
 */
using System ;
using JetBrains.MelbeTra.Psi ;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree ;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
internal class TypeArgumentListStub : VBCompositeElement, ITypeArgumentListNode {
  public const short VB_LPARENTH      = 7 ;
  public const short OF_KEYWORD       = 102 ;
  public const short VB_TYPE_USAGE    = 30 ;
  public const short VB_COMMA         = 5 ;
  public const short VB_RPARENTH      = 8 ;
  /// <summary>
  /// Holds the two type-usage element types. GetChildRole tests a child's type against this set, so
  /// both kinds share the VB_TYPE_USAGE role and TypeUsages returns them together in one array.
  /// </summary>
  private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(new JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeType[] { ElementType.PREDEFINED_DECLARED_TYPE_USAGE, ElementType.USER_DECLARED_TYPE_USAGE }) ;

  internal TypeArgumentListStub()
      : base(ElementType.TYPE_ARGUMENT_LIST){
  }

  public override void Accept(TreeNodeVisitor visitor){
    visitor.VisitTypeArgumentListNode(this);
  }

  public override short GetChildRole(TreeElement child){
    // Each check tests a different node type, so their order does not change the result. For a
    // list made of a left parenthesis, Of, a predefined type usage, a comma, a user-declared type
    // usage and a right parenthesis, the roles come out as 7, 102, 30, 5, 30 and 8. TypeUsages
    // then yields two nodes and Comma yields one.
    if (child.type == TokenType.RPARENTH) return VB_RPARENTH ;
    else if (child.type == TokenType.OF_KEYWORD) return OF_KEYWORD ;
    else if (CHILD_ROLE_0[child.type]) return VB_TYPE_USAGE ;
    else if (child.type == TokenType.COMMA) return VB_COMMA ;
    else if (child.type == TokenType.LPARENTH) return VB_LPARENTH ;
    else return 0 ;
  }

  public ITokenNode[]               Comma {
    get { return (ITokenNode[]) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode) ; }
  }

  public ITokenNode                 LPar {
    get { return (ITokenNode) FindChildByRole(VB_LPARENTH) ; }
  }

  public ITokenNode                 OfKeyword {
    get { return (ITokenNode) FindChildByRole(OF_KEYWORD) ; }
  }

  public ITokenNode                 RPar {
    get { return (ITokenNode) FindChildByRole(VB_RPARENTH) ; }
  }

  public IDeclaredTypeUsageNode[]   TypeUsages {
    get { return (IDeclaredTypeUsageNode[]) FindChildrenByRole(VB_TYPE_USAGE, EmptyArrays.EMPTY_IDeclaredTypeUsageNode) ; }
  }

  public virtual IDeclaredTypeUsageNode AddTypeUsageBefore(IDeclaredTypeUsageNode param,
                                                                        IDeclaredTypeUsageNode anchor){
        throw new NotImplementedException("AddTypeUsageBefore");
	}

  public virtual IDeclaredTypeUsageNode AddTypeUsageAfter(IDeclaredTypeUsageNode param,
                                                                       IDeclaredTypeUsageNode anchor){
        throw new NotImplementedException("AddTypeUsageAfter");
	}

  public virtual void RemoveTypeUsage(IDeclaredTypeUsageNode param) {
        throw new NotImplementedException("RemoveTypeUsage");
  }

  public override string ToString(){
    return "ITypeArgumentList" ;
  }
}
}
