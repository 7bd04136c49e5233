/*
 * Defines two Visual Basic syntax tree nodes. RedimStatementStub sorts its children by node type
 * into ReDim keyword, Preserve keyword, clause and comma roles in GetChildRole, and its typed
 * accessors fetch children by those role codes. It accepts both an ElementVisitor and a
 * TreeNodeVisitor. CharsetModifierStub only fixes its element type, its visitor dispatch and its
 * label.
 */
using System ;
using JetBrains.MelbeTra.Psi ;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree ;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
internal class RedimStatementStub : VBCompositeElement, IRedimStatementNode, IRedimStatement {
  public const short REDIM_KEYWORD    = 101 ;
  public const short PRESERVE_KEYWORD = 102 ;
  public const short REDIM_CLAUSE     = 103 ;
  public const short VB_COMMA = 5 ;

  internal RedimStatementStub()
      : base(ElementType.REDIM_STATEMENT){
  }

  /// <summary>
  /// This overload serves the IRedimStatement side and the next one serves the IRedimStatementNode
  /// side, so either kind of visitor reaches this node through its own visit method.
  /// </summary>
  public override void Accept(ElementVisitor visitor){
    visitor.VisitRedimStatement(this);
  }
  public override void Accept(TreeNodeVisitor visitor){
    visitor.VisitRedimStatementNode(this);
  }

  /// <summary>
  /// For example, in ReDim Preserve a(5), b(3) the children get roles 101, 102, 103, 5 and 103.
  /// RedimClauses then yields two nodes and Comma yields one, while any unrecognised child gets
  /// role 0.
  /// </summary>
  public override short GetChildRole(TreeElement child) {
    if (child.type == TokenType.COMMA) return VB_COMMA;
    else if (child.type == ElementType.REDIM_CLAUSE) return REDIM_CLAUSE;
    else if (child.type == TokenType.REDIM_KEYWORD) return REDIM_KEYWORD;
    else if (child.type == TokenType.PRESERVE_KEYWORD) return PRESERVE_KEYWORD;
    else return 0;
  }

  public ITokenNode[]       Comma {
    get { return (ITokenNode[]) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode) ; }
  }

  public ITokenNode         PreserveKeyword {
    get { return (ITokenNode) FindChildByRole(PRESERVE_KEYWORD) ; }
  }

  public IRedimClauseNode[] RedimClauses {
    get { return (IRedimClauseNode[]) FindChildrenByRole(REDIM_CLAUSE, EmptyArrays.EMPTY_IRedimClauseNode) ; }
  }

  public ITokenNode         RedimKeyword {
    get { return (ITokenNode) FindChildByRole(REDIM_KEYWORD) ; }
  }

  public virtual IRedimClauseNode AddRedimClauseBefore(IRedimClauseNode param,
                                                                   IRedimClauseNode anchor){
        throw new NotImplementedException("AddRedimClauseBefore");
	}

  public virtual IRedimClauseNode AddRedimClauseAfter(IRedimClauseNode param,
                                                                   IRedimClauseNode anchor){
        throw new NotImplementedException("AddRedimClauseAfter");
	}

  public virtual void RemoveRedimClause(IRedimClauseNode param) {
        throw new NotImplementedException("RemoveRedimClause");
  }

  public override string ToString(){
    return "IRedimStatement" ;
  }
}

/// <summary>
/// Declares no role constants and no child accessors, so nothing in this class looks its children
/// up by role.
/// </summary>
internal class CharsetModifierStub : VBCompositeElement, ICharsetModifierNode {

  internal CharsetModifierStub()
      : base(ElementType.CHARSET_MODIFIER){
  }

  public override void Accept(TreeNodeVisitor visitor){
    visitor.VisitCharsetModifierNode(this);
  }
  public override string ToString(){
    return "ICharsetModifier" ;
  }
}
}
