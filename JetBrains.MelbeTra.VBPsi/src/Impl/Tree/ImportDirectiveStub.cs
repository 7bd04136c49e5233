/*
 * Represents a VB Imports directive: the Imports keyword followed by import clauses separated by
 * commas. GetChildRole sorts the children into keyword, clause and comma roles, and the accessors
 * retrieve them by those roles. Only alias clauses and namespace clauses are recognised as
 * clauses.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

// MelbeTra disable RedundantEmptyObjectCreationArgumentList
// MelbeTra disable RedundantNameQualifier
// MelbeTra disable RedundantUsingDirective
// MelbeTra disable InconsistentNaming

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ImportDirectiveStub : VBCompositeElement, IImportDirectiveNode
  {
    public const short KEYWORD = 101;
    public const short IMPORT_CLAUSE = 102;
    public const short VB_COMMA = 5;

    internal ImportDirectiveStub() : base (ElementType.IMPORT_DIRECTIVE)
    {
    }

    /// <summary>
    /// Both clause kinds share the IMPORT_CLAUSE role, so ImportClauses returns alias and namespace
    /// clauses together in one array. A caller must check each element's kind to tell them apart.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
      ElementType.IMPORT_ALIAS_CLAUSE, ElementType.IMPORT_NAMESPACE_CLAUSE);
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitImportDirectiveNode(this);
    }

    /// <summary>
    /// Any child that is not a comma, the Imports keyword or one of the two clause types gets role
    /// 0, and no accessor returns it.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.COMMA)
        return VB_COMMA;
      if (child.type == TokenType.IMPORTS_KEYWORD)
        return KEYWORD;
      if (CHILD_ROLE_0[child.type])
        return IMPORT_CLAUSE;
      return 0;
    }

    public ITokenNode[] Comma { get {return (ITokenNode[])FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode);} }
    /// <summary>
    /// Falls back to the empty clause array, so a directive with no recognised clauses yields an
    /// empty array, not null.
    /// </summary>
    public IImportClauseNode[] ImportClauses { get {return (IImportClauseNode[])FindChildrenByRole(IMPORT_CLAUSE, EmptyArrays.EMPTY_IImportClauseNode);} }
    public ITokenNode ImportsKeyword { get {return (ITokenNode)FindChildByRole(KEYWORD);} }
    public virtual IImportClauseNode AddImportClauseBefore(IImportClauseNode param, IImportClauseNode anchor) {
      throw new NotImplementedException("AddImportClauseBefore");
    }

    public virtual IImportClauseNode AddImportClauseAfter(IImportClauseNode param, IImportClauseNode anchor) {
      throw new NotImplementedException("AddImportClauseAfter");
    }

    public virtual void RemoveImportClause(IImportClauseNode param) {
      throw new NotImplementedException("RemoveImportClause");
    }

    public override String ToString()
    {
      return "IImportDirective";
    }
  }
}
