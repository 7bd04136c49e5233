/*
 * Builds the syntax-tree node for a Visual Basic AddressOf expression, which is a keyword token
 * followed by one operand expression. GetChildRole gives each child a role number: VB_KEYWORD for
 * the AddressOf token and EXPRESSION for any of thirty expression element types. The child getters
 * then look children up by those roles. SetExpression and SetExpressionNode edit the operand in
 * place under a write-lock cookie. Both expect the keyword to be the first filtered child, then
 * add, replace, delete or insert the operand right after it.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Implements both the element-level and the node-level interfaces, so one object serves
  /// ElementVisitor and TreeNodeVisitor and exposes its operand under both interface types.
  /// </summary>
  internal class AddressOfExpressionStub : VBExpressionBase, IAddressOfExpressionNode, IAddressOfExpression
  {
    /// <summary>
    /// Role numbers returned by GetChildRole and passed to FindChildByRole by the getters below. A
    /// child that matches no case gets role 0.
    /// </summary>
    public const short VB_KEYWORD = 20;
    public const short EXPRESSION = 102;
    internal AddressOfExpressionStub() : base(ElementType.ADDRESS_OF_EXPRESSION) { }

    public override void Accept(ElementVisitor visitor) { visitor.VisitAddressOfExpression(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitAddressOfExpressionNode(this); }
    /// <summary>
    /// The keyword test runs before the set lookup. A child matching neither, such as any token
    /// other than AddressOf, gets role 0 and is reachable through neither getter.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.ADDRESSOF_KEYWORD)
        return VB_KEYWORD;
      if (CHILD_ROLE_0[child.type])
        return EXPRESSION;
      return 0;
    }

    /// <summary>
    /// Holds the same thirty expression types that the long conditions in SetExpression and
    /// SetExpressionNode test one by one. If a type is added here but not there, the getter will
    /// see an operand that the setters treat as some other child and insert in front of instead of
    /// replacing.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
      ElementType.ADDITIVE_EXPRESSION,
    ElementType.ADDRESS_OF_EXPRESSION,
    ElementType.ARRAY_CREATION_EXPRESSION,
    ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
    ElementType.CAST_EXPRESSION,
    ElementType.CONCATENATION_EXPRESSION,
    ElementType.DICTIONARY_ACCESS_EXPRESSION,
    ElementType.EXPONENTIATION_EXPRESSION,
    ElementType.GET_TYPE_EXPRESSION,
    ElementType.INDEX_EXPRESSION,
    ElementType.INSTANCE_EXPRESSION,
    ElementType.INTEGER_DIVISION_EXPRESSION,
    ElementType.IS_EXPRESSION,
    ElementType.IS_NOT_EXPRESSION,
    ElementType.LIKE_EXPRESSION,
    ElementType.LITERAL_EXPRESSION,
    ElementType.LOGICAL_AND_EXPRESSION,
    ElementType.LOGICAL_NOT_EXPRESSION,
    ElementType.LOGICAL_OR_EXPRESSION,
    ElementType.LOGICAL_XOR_EXPRESSION,
    ElementType.MODULUS_EXPRESSION,
    ElementType.MULTIPLICATIVE_EXPRESSION,
    ElementType.NAMESPACE_PREFIX_EXPRESSION,
    ElementType.OBJECT_CREATION_EXPRESSION,
    ElementType.PARENTHESIZED_EXPRESSION,
    ElementType.REFERENCE_EXPRESSION,
    ElementType.RELATIONAL_EXPRESSION,
    ElementType.SHIFT_EXPRESSION,
    ElementType.TYPE_OF_IS_EXPRESSION,
    ElementType.UNARY_NEGATION_EXPRESSION)
    ;

    // children
    public ITokenNode AddressOfKeyword { get { return (ITokenNode) FindChildByRole(VB_KEYWORD); } }

    /// <summary>
    /// Both getters read the same EXPRESSION-role child and differ only in the interface it is cast
    /// to.
    /// </summary>
    public IExpression Expression { get { return (IExpression) FindChildByRole(EXPRESSION); } }
    public IExpressionNode ExpressionNode { get { return (IExpressionNode) FindChildByRole(EXPRESSION); } }

    /// <summary>
    /// Returns what ModificationUtil hands back from the add or replace, or null when nothing
    /// changed or the operand was deleted. Example: for AddressOf Foo with param Bar, first is the
    /// keyword and then the reference expression Foo, which is in the list, so Foo is replaced by
    /// Bar.
    /// </summary>
    public virtual IExpression SetExpression(IExpression param)
    {
      TreeElement anchor, first, oldChild;
      // Every tree edit below runs inside this using block, so the cookie, created with this
      // node's physical flag, is disposed only after the edit ends, including on the early
      // returns.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        anchor = null;
        first = GetNextFilteredChild(anchor);
        oldChild = null;
        first = GetNextFilteredChild(anchor);
        // Without a leading AddressOf keyword the method returns null and leaves the tree
        // untouched. When the keyword is there, it becomes the anchor that the operand must
        // follow.
        if (first == null)
          return (IExpression) oldChild;
        if (first.type == TokenType.ADDRESSOF_KEYWORD)
          anchor = first;
        else
          return (IExpression) oldChild;

        first = GetNextFilteredChild(anchor);
        // Nothing follows the keyword: a null param has nothing to remove, otherwise the new
        // operand is added directly after the keyword.
        if (first == null)
        {
          if (param == null)
            return null;
          else
            oldChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else
        {
          // An existing operand is recognised only by these thirty types, which are the same set
          // as CHILD_ROLE_0.
          if (first.type == ElementType.OBJECT_CREATION_EXPRESSION ||
            first.type == ElementType.LOGICAL_XOR_EXPRESSION ||
            first.type == ElementType.UNARY_NEGATION_EXPRESSION ||
            first.type == ElementType.INDEX_EXPRESSION ||
            first.type == ElementType.CONCATENATION_EXPRESSION ||
            first.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
            first.type == ElementType.IS_EXPRESSION ||
            first.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
            first.type == ElementType.PARENTHESIZED_EXPRESSION ||
            first.type == ElementType.MODULUS_EXPRESSION ||
            first.type == ElementType.LOGICAL_OR_EXPRESSION ||
            first.type == ElementType.IS_NOT_EXPRESSION ||
            first.type == ElementType.ADDRESS_OF_EXPRESSION ||
            first.type == ElementType.RELATIONAL_EXPRESSION ||
            first.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
            first.type == ElementType.EXPONENTIATION_EXPRESSION ||
            first.type == ElementType.LOGICAL_NOT_EXPRESSION ||
            first.type == ElementType.REFERENCE_EXPRESSION ||
            first.type == ElementType.TYPE_OF_IS_EXPRESSION ||
            first.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
            first.type == ElementType.CAST_EXPRESSION ||
            first.type == ElementType.LOGICAL_AND_EXPRESSION ||
            first.type == ElementType.GET_TYPE_EXPRESSION ||
            first.type == ElementType.SHIFT_EXPRESSION ||
            first.type == ElementType.INSTANCE_EXPRESSION ||
            first.type == ElementType.ARRAY_CREATION_EXPRESSION ||
            first.type == ElementType.LITERAL_EXPRESSION ||
            first.type == ElementType.ADDITIVE_EXPRESSION ||
            first.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
            first.type == ElementType.LIKE_EXPRESSION)
          {
            if (param != null)
              oldChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, (ITreeNode) param);
            else
            {
              // A null param deletes the operand. The following child is read into anchor before
              // the delete, while first is still attached.
              anchor = GetNextFilteredChild(first);
              ModificationUtil.DeleteChild(first);
            }
          }
          else
          {
            // Some other child follows the keyword, so there is no operand to replace. The new one
            // is inserted in front of that child, and a null param changes nothing.
            if (param == null)
              return null;
            else
            {
              oldChild = (TreeElement) ModificationUtil.AddChildBefore(first, (ITreeNode) param);
              anchor = first;
            }
          }
        }
      }
      return (IExpression) oldChild;
    }

    /// <summary>
    /// Mirrors SetExpression step for step, but takes and returns the node interface and passes
    /// param to ModificationUtil without the ITreeNode cast.
    /// </summary>
    public virtual IExpressionNode SetExpressionNode(IExpressionNode param)
    {
      TreeElement anchor, first, oldChild;
      using (WriteLockCookie.Create(IsPhysical()))
      {
        anchor = null;
        first = GetNextFilteredChild(anchor);
        oldChild = null;
        first = GetNextFilteredChild(anchor);
        if (first == null)
          return (IExpressionNode) oldChild;
        if (first.type == TokenType.ADDRESSOF_KEYWORD)
          anchor = first;
        else
          return (IExpressionNode) oldChild;

        first = GetNextFilteredChild(anchor);
        if (first == null)
        {
          if (param == null)
            return null;
          else
            oldChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else
        {
          if (first.type == ElementType.OBJECT_CREATION_EXPRESSION ||
            first.type == ElementType.LOGICAL_XOR_EXPRESSION ||
            first.type == ElementType.UNARY_NEGATION_EXPRESSION ||
            first.type == ElementType.INDEX_EXPRESSION ||
            first.type == ElementType.CONCATENATION_EXPRESSION ||
            first.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
            first.type == ElementType.IS_EXPRESSION ||
            first.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
            first.type == ElementType.PARENTHESIZED_EXPRESSION ||
            first.type == ElementType.MODULUS_EXPRESSION ||
            first.type == ElementType.LOGICAL_OR_EXPRESSION ||
            first.type == ElementType.IS_NOT_EXPRESSION ||
            first.type == ElementType.ADDRESS_OF_EXPRESSION ||
            first.type == ElementType.RELATIONAL_EXPRESSION ||
            first.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
            first.type == ElementType.EXPONENTIATION_EXPRESSION ||
            first.type == ElementType.LOGICAL_NOT_EXPRESSION ||
            first.type == ElementType.REFERENCE_EXPRESSION ||
            first.type == ElementType.TYPE_OF_IS_EXPRESSION ||
            first.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
            first.type == ElementType.CAST_EXPRESSION ||
            first.type == ElementType.LOGICAL_AND_EXPRESSION ||
            first.type == ElementType.GET_TYPE_EXPRESSION ||
            first.type == ElementType.SHIFT_EXPRESSION ||
            first.type == ElementType.INSTANCE_EXPRESSION ||
            first.type == ElementType.ARRAY_CREATION_EXPRESSION ||
            first.type == ElementType.LITERAL_EXPRESSION ||
            first.type == ElementType.ADDITIVE_EXPRESSION ||
            first.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
            first.type == ElementType.LIKE_EXPRESSION)
          {
            if (param != null)
              oldChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, param);
            else
            {
              anchor = GetNextFilteredChild(first);
              ModificationUtil.DeleteChild(first);
            }
          }
          else
          {
            if (param == null)
              return null;
            else
            {
              oldChild = (TreeElement) ModificationUtil.AddChildBefore(first, param);
              anchor = first;
            }
          }
        }
      }
      return (IExpressionNode) oldChild;
    }

    /// <summary>
    /// Returns the interface name, not the source text.
    /// </summary>
    public override string ToString() { return "IAddressOfExpression"; }
  }
}
