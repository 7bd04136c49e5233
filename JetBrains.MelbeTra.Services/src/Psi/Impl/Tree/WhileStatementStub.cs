using JetBrains.MelbeTra.Shell;



namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
/// <summary>
/// Represents 'while statement'.
/// <code>
/// while_statement := 'while' LPAR Condition RPAR Body
/// </code>
/// </summary>
internal class WhileStatementStub : StatementBase, IWhileStatementNode, IWhileStatement
{
  public new const ChildRole KEYWORD = (ChildRole) (ChildRole.CSHARP_WHILE);
  public new const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
  public const ChildRole CONDITION = (ChildRole) (ChildRole.CSHARP_CONDITION);
  public new const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
  public  const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;

  private const int WHILE_STATEMENT_TYPE = 286;
  private const int WHILE_KEYWORD_TYPE = 88;
  private const int LPAR_TYPE = 89;
  private const int RPAR_TYPE = 90;

  internal WhileStatementStub() : base(WHILE_STATEMENT_TYPE) {}

  public override void Accept(ElementVisitor visitor)
  {
    visitor.VisitWhileStatement(this);
  }

  public override void Accept(TreeNodeVisitor visitor)
  {
    visitor.VisitWhileStatementNode(this);
  }

  /// <summary>
  /// Roles are assigned from the child's node type alone, not from its position.
  /// </summary>
  public override ChildRole GetChildRole(TreeElement child)
  {
    switch (child.type)
    {
      case WHILE_KEYWORD_TYPE:
        return KEYWORD;
      case LPAR_TYPE:
        return ChildRole.CSHARP_LPAR;
      case RPAR_TYPE:
        return ChildRole.CSHARP_RPAR;
    }

    // The condition and body type sets must not overlap, or a body would be reported as the
    // condition.
    if (IsConditionType(child.type)) {
        return CONDITION;
    }

    // Type 286 is in the body set, so a nested loop of this same node type is given the body role.
    if (IsBodyType(child.type)) {
        return CSHARP_BODY;
    }

    // Whitespace, comments and unknown children get no role, so the role lookups never return
    // them.
    return ChildRole.NONE;
}  // WhileStatementStub.GetChildRole

  /// <summary>
  /// Only children whose type is in this fixed set count as the condition. A child of any other
  /// type is not found by Condition and is not replaced by SetCondition.
  /// </summary>
  private static bool IsConditionType(int type)
  {
    switch (type)
    {
      case 164: case 167: case 169: case 170: case 175: case 176:
      case 177: case 178: case 181: case 183: case 187: case 188:
      case 189: case 200: case 206: case 226: case 227: case 231:
      case 242: case 245: case 248: case 249: case 254: case 256:
      case 258: case 264: case 268: case 269: case 270: case 272:
      case 277: case 278: case 279:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Only children whose type is in this fixed set are returned by Body.
  /// </summary>
  private static bool IsBodyType(int type)
  {
    switch (type)
    {
      case 179: case 180: case 184: case 193: case 195: case 199:
      case 201: case 209: case 215: case 217: case 221: case 222:
      case 223: case 230: case 234: case 257: case 262: case 263:
      case 265: case 266: case 271: case 275: case 281: case 285:
      case 286:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Returns Body node for this node.
  /// <para>This node is a child of this node.</para>
  /// </summary>
  public IStatement Body
  {
    get {
      // The cast returns null when no child has the body role.
      return (IStatement) FindChildByRole(CSHARP_BODY);
    }
  }

  /// <summary>
  /// Returns Condition node for this node.
  /// <para>This node is a child of this node.</para>
  /// </summary>
  public IExpression Condition
  {
    get {
      // Returns null when the condition is missing, for example in source that is still being
      // typed.
      return (IExpression) FindChildByRole(CONDITION);
    }
  }

  /// <summary>
  /// Returns LPar token node for this node.
  /// <para>This node is a child of this node.</para>
  /// </summary>
  public ITokenNode LPar
  {
    get {
      return (ITokenNode) FindChildByRole(CSHARP_LPAR);
    }
  }

  /// <summary>
  /// Returns RPar token node for this node.
  /// <para>This node is a child of this node.</para>
  /// </summary>
  public ITokenNode RPar
  {
    get {
      return (ITokenNode) FindChildByRole(CSHARP_RPAR);
    }
  }

  /// <summary>
  /// Returns WhileKeyword token node for this node.
  /// <para>This node is a child of this node.</para>
  /// </summary>
  public ITokenNode WhileKeyword
  {
    get {
      return (ITokenNode) FindChildByRole(KEYWORD);
    }
  }

  /// <summary>
  /// Changes Body node for this node.
  /// <para>This node is a child of this node.</para>
  /// </summary>
  public virtual IStatement SetBody(IStatement param)
  {
      TreeElement anchor;
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement firstChild, lastChild;
        anchor = null;
        lastChild = null;
        // Children are read in grammar order: keyword, left parenthesis, condition, right
        // parenthesis, body. If any of the first four is missing or of the wrong type, nothing is
        // changed and null is returned.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return (IStatement) lastChild;
        if (firstChild.type != WHILE_KEYWORD_TYPE)
          return (IStatement) lastChild;
        anchor = firstChild;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return (IStatement) lastChild;
        if (firstChild.type != LPAR_TYPE)
          return (IStatement) lastChild;
        anchor = firstChild;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return (IStatement) lastChild;
        if (!IsConditionType(firstChild.type)) {
          return (IStatement) lastChild;
        }
        anchor = firstChild;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return (IStatement) lastChild;
        if (firstChild.type != RPAR_TYPE)
          return (IStatement) lastChild;
        anchor = firstChild;
        firstChild = GetNextFilteredChild(anchor);
        // With no child after the right parenthesis, param is appended as the new body, even when
        // param is null.
        if (firstChild == null)
        {
          lastChild = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, (ITreeNode) param);
          return (IStatement) lastChild;
        }
        // An existing body of any body type is replaced or removed.
        if (IsBodyType(firstChild.type))
        {
          // A null param deletes the body and returns null.
          if (param == null)
          {
            ModifyUtil.DeleteChild(firstChild);
          }
          else
          {
            lastChild = (TreeElement) ModifyUtil.ReplaceChild(firstChild, (ITreeNode) param);
          }
        }
        // The result is the inserted or replacement node, which can differ from param, so callers
        // should use the return value.
        return (IStatement) lastChild;
      }
}  // WhileStatementStub.SetBody


  /// <summary>
  /// Changes Condition node for this node.
  /// <para>This node is a child of this node.</para>
  /// </summary>
  public virtual IExpression SetCondition(IExpression param)
  {
      TreeElement anchor;
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement firstChild, lastChild;
        anchor = null;
        lastChild = null;
        // Unlike SetBody, this walk stops after the left parenthesis, so a condition can be set
        // even when the right parenthesis or body is absent.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return (IExpression) lastChild;
        if (firstChild.type != WHILE_KEYWORD_TYPE)
          return (IExpression) lastChild;
        anchor = firstChild;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return (IExpression) lastChild;
        if (firstChild.type != LPAR_TYPE)
          return (IExpression) lastChild;
        anchor = firstChild;
        firstChild = GetNextFilteredChild(anchor);
        // If nothing follows the left parenthesis, param is appended as the condition.
        if (firstChild == null)
        {
          lastChild = firstChild = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, (ITreeNode) param);
          return (IExpression) lastChild;
        }
        // A null param deletes the existing condition and returns null.
        if (IsConditionType(firstChild.type))
        {
          if (param == null)
          {
            ModifyUtil.DeleteChild(firstChild);
          }
          else
          {
            lastChild = firstChild = (TreeElement) ModifyUtil.ReplaceChild(firstChild, (ITreeNode) param);
          }
        }
        else
        {
          lastChild = (TreeElement) ModifyUtil.AddChildBefore(firstChild, (ITreeNode) param);
        }
        return (IExpression) lastChild;
      }
}  // WhileStatementStub.SetCondition

  /// <summary>
  /// Returns text of this node as 'IWhileStatement'
  /// </summary>
  public override string ToString()
  {
    return @"IWhileStatement";
  }
}  // WhileStatementStub
}
