/*
 * Represents a Visual Basic Handles clause node in the syntax tree. GetChildRole tags each child
 * with a short role code chosen by its node type, and the Comma, EventSpecifiers and
 * HandlesKeyword accessors fetch children by those same codes. Visitors reach the node through
 * Accept, and ToString gives a fixed label whatever the children are.
 */
using System ;
using JetBrains.MelbeTra.Psi ;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree ;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
internal class HandlesClauseStub : VBCompositeElement, IHandlesClauseNode {
  /// <summary>
  /// Role codes must stay distinct within this class because GetChildRole and the accessors share
  /// them; if two kinds of child got the same code, one accessor would return both kinds.
  /// </summary>
  public const short HANDLES_KEYWORD  = 101 ;
  public const short EVENT_SPECIFIER  = 102 ;
  public const short VB_COMMA = 5 ;

  internal HandlesClauseStub()
      : base(ElementType.HANDLES_CLAUSE){
  }

  public override void Accept(TreeNodeVisitor visitor){
    visitor.VisitHandlesClauseNode(this);
  }

  public override short GetChildRole(TreeElement child) {
    // Any child that is not a comma, Handles keyword or event specifier gets role 0, which none of
    // this class's accessors asks for.
    if (child.type == TokenType.COMMA) return VB_COMMA;
    else if (child.type == TokenType.HANDLES_KEYWORD) return HANDLES_KEYWORD;
    else if (child.type == ElementType.EVENT_SPECIFIER) return EVENT_SPECIFIER;
    else return 0;
  }

  public ITokenNode[]          Comma {
    get { return (ITokenNode[]) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode) ; }
  }

  public IEventSpecifierNode[] EventSpecifiers {
    get { return (IEventSpecifierNode[]) FindChildrenByRole(EVENT_SPECIFIER, EmptyArrays.EMPTY_IEventSpecifierNode) ; }
  }

  public ITokenNode            HandlesKeyword {
    get { return (ITokenNode) FindChildByRole(HANDLES_KEYWORD) ; }
  }

  public virtual IEventSpecifierNode AddEventSpecifierBefore(IEventSpecifierNode param,
                                                                         IEventSpecifierNode anchor){
        throw new NotImplementedException("AddEventSpecifierBefore");
	}

  public virtual IEventSpecifierNode AddEventSpecifierAfter(IEventSpecifierNode param,
                                                                         IEventSpecifierNode anchor){
        throw new NotImplementedException("AddEventSpecifierAfter");
	}

  public virtual void RemoveEventSpecifier(IEventSpecifierNode param) {
        throw new NotImplementedException("RemoveEventSpecifier");
  }

  public override string ToString(){
    return "IHandlesClause" ;
  }
}
}
