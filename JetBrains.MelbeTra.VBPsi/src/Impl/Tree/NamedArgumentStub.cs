/*
 * Represents a Visual Basic named argument of the form name := expression as a composite tree
 * node, whose children are an identifier, a colon token, an equals token and a value expression.
 * GetChildRole tags each child with a role number, and the read-only properties fetch children
 * back by those roles through FindChildByRole. SetName and SetExpression edit the children under a
 * write lock, finding their slot by walking the filtered children in that fixed order.
 * SetExpression changes nothing unless identifier, colon and equals come first, in sequence.
 */
#pragma warning disable 108
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;


namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class NamedArgumentStub : VBCompositeElement, INamedArgumentNode
  {
    /// <summary>
    /// Role numbers that GetChildRole returns as literals and the properties pass to
    /// FindChildByRole as literals, so changing one value means changing it in every one of those
    /// places.
    /// </summary>
    public const short IDENTIFIER = 101;
    public const short VB_COLON = 6;
    public const short VB_EQ = 2;
    public const short EXPRESSION = 104;

    /// <summary>
    /// The thirty expression node types that count as the argument's value; SetExpression tests
    /// exactly these same types inline rather than through this set.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);

    internal NamedArgumentStub()
      : base(ElementType.NAMED_ARGUMENT)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitNamedArgumentNode(this);
    }

    /// <summary>
    /// Classifies a child by node type: EQ gives 2, an identifier gives 101, any type in
    /// CHILD_ROLE_0 gives 104, COLON gives 6, and any other type gives 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      NodeType type = child.type;

      return type == TokenType.EQ
               ? (short) 2
               : (type == ElementType.V_B_IDENTIFIER
                    ? (short) 101
                    : (CHILD_ROLE_0[type]
                         ? (short) 104
                         : (type == TokenType.COLON ? (short) 6 : (short) 0)));
    }

    /// <summary>
    /// Each property returns the child that GetChildRole tagged with the matching role, cast to the
    /// interface expected for that slot.
    /// </summary>
    public ITokenNode ColonSign
    {
      get
      {
        return (ITokenNode) this.FindChildByRole(6);
      }
    }

    public ITokenNode EqSign
    {
      get
      {
        return (ITokenNode) this.FindChildByRole(2);
      }
    }

    public IExpressionNode Expression
    {
      get
      {
        return (IExpressionNode) this.FindChildByRole(104);
      }
    }

    public IVBIdentifierNode Name
    {
      get
      {
        return (IVBIdentifierNode) this.FindChildByRole(101);
      }
    }

    /// <summary>
    /// Inserts, replaces or removes the value expression and returns the node now in the tree, or
    /// null when param is null or the identifier, colon and equals prefix is missing.
    /// </summary>
    public virtual IExpressionNode SetExpression(IExpressionNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement anchor = null;
        // A null anchor yields the first filtered child; each matched step below moves the anchor
        // forward and reads the next child.
        TreeElement firstChild = this.GetNextFilteredChild(anchor);
        TreeElement treeElement = null;
        if (firstChild != null && firstChild.type == ElementType.V_B_IDENTIFIER)
        {
          anchor = firstChild;
          firstChild = this.GetNextFilteredChild(anchor);
          if (firstChild != null && firstChild.type == TokenType.COLON)
          {
            anchor = firstChild;
            firstChild = this.GetNextFilteredChild(anchor);
            if (firstChild != null && firstChild.type == TokenType.EQ)
            {
              anchor = firstChild;
              firstChild = this.GetNextFilteredChild(anchor);
              // Nothing follows the equals sign, so the expression is appended after it; a null
              // param leaves the tree unchanged.
              if (firstChild == null)
              {
                if (param == null)
                  return null;
                anchor = treeElement = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
              }
              else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || (firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION) || (firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || (firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION)) || (firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || (firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION)) || (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || (firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION) || (firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || (firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION))) || (firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || (firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION) || (firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || (firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION)) || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION))
              {
                // The child after the equals sign is one of the CHILD_ROLE_0 expression types: a
                // non-null param replaces it, while a null param deletes it and the method returns
                // null.
                if (param != null)
                  anchor = treeElement = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
                else
                {
                  anchor = this.GetNextFilteredChild(firstChild);
                  ModificationUtil.DeleteChild(firstChild);
                }
              }
              else
              {
                // Some other child follows the equals sign, so the new expression is inserted in
                // front of it instead of replacing it.
                if (param == null)
                  return null;
                anchor = treeElement = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
                anchor = firstChild;
              }
              return (IExpressionNode) treeElement;
            }
          }
        }
        // Reached when the leading children are not identifier, colon and equals in that order,
        // for example an argument holding only an expression, which stays untouched.
        return null;
      }
    }

    /// <summary>
    /// Only the first filtered child is examined: an identifier there is replaced, or deleted for a
    /// null param; any other first child gets the new name inserted before it. Returns the inserted
    /// node, or null when param is null.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = this.GetNextFilteredChild(anchor);
        TreeElement treeElement = null;
        if (firstChild != null)
        {
          if (firstChild.type != ElementType.V_B_IDENTIFIER)
          {
            if (param == null)
              return null;
            anchor = treeElement = (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)firstChild, (ITreeNode)param);
            anchor = firstChild;
            return (IVBIdentifierNode)treeElement;
          }
          if (param != null)
            anchor = treeElement = (TreeElement)ModificationUtil.ReplaceChild((ITreeNode)firstChild, (ITreeNode)param);
          else
          {
            anchor = this.GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild((ITreeNode)firstChild);
          }
          return (IVBIdentifierNode)treeElement;
        }
        else
        {
          if (param == null)
            return null;
          // The node has no filtered children here, so the name is added through AddChildAfter
          // with a null anchor.
          anchor = treeElement = (TreeElement)ModificationUtil.AddChildAfter(
            (ITreeNode)this,
            (ITreeNode)anchor,
            (ITreeNode)param);
          return (IVBIdentifierNode)treeElement;
        }
      }
    }

    public override string ToString()
    {
      // Fixed label that does not include the argument's name or expression text.
      return "INamedArgument";
    }
  }
}
