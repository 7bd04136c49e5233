/*
 * Represents one Case arm of a Select statement as a tree node. The arm holds a Case keyword, then
 * either case clauses separated by commas or an Else keyword, then one or more line terminators,
 * then an optional block. GetChildRole sorts each child into a role by its token or element type,
 * and the accessors look children up by those roles. SetBlock walks the same child sequence and
 * changes the tree only at the end, inside a write-lock cookie.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class CaseStatementStub : VBCompositeElement, ICaseStatementNode, ICaseStatement
  {
    public virtual ICaseClauseNode AddCaseClauseAfter(ICaseClauseNode param, ICaseClauseNode anchor) {
      throw new System.NotImplementedException("AddCaseClauseAfter");
    }

    public virtual ICaseClauseNode AddCaseClauseBefore(ICaseClauseNode param, ICaseClauseNode anchor) {
      throw new System.NotImplementedException("AddCaseClauseBefore");
    }

    public virtual void RemoveCaseClause(ICaseClauseNode param) {
      throw new System.NotImplementedException("RemoveCaseClause");
    }


    #region Node constants

    /// <summary>
    /// GetChildRole returns these role codes, and the accessors below pass them to FindChildByRole
    /// or FindChildrenByRole.
    /// </summary>
    public const short CASE_KEYWORD = 101;
    public const short CASE_CLAUSE = 102;
    public const short VB_COMMA = 5;
    public const short ELSE_KEYWORD = 104;
    public const short LINE_TERMINATOR = 105;
    public const short VB_BLOCK = 39;

    #endregion

    internal CaseStatementStub() : base(ElementType.CASE_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitCaseStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitCaseStatementNode(this);
    }

    /// <summary>
    /// A child of any other type gets role 0, so no accessor returns it.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == ElementType.CASE_CLAUSE) return CASE_CLAUSE;
      if (child.type == TokenType.COMMA) return VB_COMMA;
      if (child.type == TokenType.CASE_KEYWORD) return CASE_KEYWORD;
      if (child.type == TokenType.ELSE_KEYWORD) return ELSE_KEYWORD;
      if (child.type == ElementType.BLOCK) return VB_BLOCK;
      if (child.type == TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;
      return 0;
    }
    public IBlockNode Block
    {
      get
      {
        return (IBlockNode)FindChildByRole(VB_BLOCK);
      }
    }

    public ICaseClauseNode[] CaseClauses
    {
      get
      {
        return (ICaseClauseNode[])FindChildrenByRole(CASE_CLAUSE, EmptyArrays.EMPTY_ICaseClauseNode);
      }
    }

    public ITokenNode CaseKeyword
    {
      get
      {
        return (ITokenNode) FindChildByRole(CASE_KEYWORD);
      }
    }

    public ITokenNode[] Comma
    {
      get
      {
        return (ITokenNode[])FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode);
      }
    }

    public ITokenNode ElseKeyword
    {
      get
      {
        return (ITokenNode) FindChildByRole(ELSE_KEYWORD);
      }
    }

    public ITokenNode[] lineTerminator
    {
      get
      {
        return (ITokenNode[])FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
      }
    }

    /// <summary>
    /// Checks the expected children before touching the tree, so a missing or misplaced child
    /// returns null with nothing changed. Take the children Case, clause, comma, clause,
    /// terminator, Block: the walk stops on the terminator. A non-null param then replaces the
    /// Block and is returned, while a null param deletes the Block and returns null.
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param)
    {
      // Both the walk and the edit run inside the cookie created from IsPhysical(), which is
      // disposed when the method exits.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // temp marks the last child matched so far, and each GetNextFilteredChild call reads the
        // child after it.
        var temp = null as TreeElement;

        // CaseKeyword
        TreeElement child = GetNextFilteredChild(temp);
        TreeElement result = null;
        if (child == null) return null;
        if (child.type == TokenType.CASE_KEYWORD)
          temp = child;
        else return null;

        // (CaseClause (commato CaseClause)*)? | (ELSE?ElseKeyword)
        child = GetNextFilteredChild(temp);
        if (child == null) return null;
        // The clause branch reads the same child again, because temp has not moved. It then
        // consumes comma and clause pairs for as long as a comma follows, leaving temp on the last
        // clause.
        if (child.type == ElementType.CASE_CLAUSE)
        {
          // CaseClause (commato CaseClause)*
          child = GetNextFilteredChild(temp);
          if (child == null) return null;
          if (child.type == ElementType.CASE_CLAUSE)
            temp = child;
          else
            return null;

          while (GetNextFilteredChild(temp) != null && GetNextFilteredChild(temp).type == TokenType.COMMA)
          {
            child = GetNextFilteredChild(temp);
            if (child == null) return null;
            if (child.type == TokenType.COMMA)
              temp = child;
            else return null;

            child = GetNextFilteredChild(temp);
            if (child == null) return null;
            if (child.type == ElementType.CASE_CLAUSE)
              temp = child;
            else return null;
          }

        }
        else
        {
          // On the Else path, the child after Case must be the Else keyword or the statement is
          // rejected, and temp then rests on Else.
          if (child.type == TokenType.ELSE_KEYWORD)
          {
            // ElseKeyword
            child = GetNextFilteredChild(temp);
            if (child == null) return null;
            if (child.type == TokenType.ELSE_KEYWORD)
              temp = child;
            else return null;
          }
          else return null;
        }


        // LineTerminator (LineTerminator)*
        child = GetNextFilteredChild(temp);
        if (child == null) return null;
        if (child.type == TokenType.LINE_TERMINATOR)
          temp = child;
        else return null;

        child = GetNextFilteredChild(temp);
        if (child != null && child.type == TokenType.LINE_TERMINATOR
          && child.type == TokenType.LINE_TERMINATOR)
        {
          do
          {
            child = GetNextFilteredChild(temp);
            if (child == null) return null;
            if (child.type == TokenType.LINE_TERMINATOR)
              temp = child;
            else return null;
          } while (GetNextFilteredChild(temp) != null && GetNextFilteredChild(temp).type == TokenType.LINE_TERMINATOR);
        }

        // The child after the last terminator decides the edit. If there is none, param is
        // appended. If it is a Block, the Block is replaced or removed. Any other child gets param
        // inserted before it. With a null param, only the Block case changes the tree.
        child = GetNextFilteredChild(temp);
        if (child == null)
        {
          if (param != null)
          {
            result = temp = (TreeElement) ModificationUtil.AddChildAfter(this, temp, param);
          }
          else return null;
        }
        else
        {
          if (child.type == ElementType.BLOCK)
          {
            if (param != null)
            {
              result = temp = (TreeElement) ModificationUtil.ReplaceChild(child, param);
            }
            else
            {
              // result stays null here, so deleting the block returns null.
              temp = GetNextFilteredChild(child);
              ModificationUtil.DeleteChild(child);
            }
          }
          else
          {
            if (param != null)
            {
              result = (TreeElement) ModificationUtil.AddChildBefore(child, param);
              temp = child;
            }
            else return null;
          }
        }
        return (IBlockNode) result;
      }
    }

    public override string ToString()
    {
      return "ICaseStatement";
    }
  }
}
