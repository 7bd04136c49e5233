/*
 * Defines the tree node for a parenthesized expression. GetChildRole sorts each child into a role
 * (opening parenthesis, inner expression, closing parenthesis, or 0 for anything else), and the
 * accessors look children up by that role. SetExpression and SetExpressionNode insert, replace or
 * delete the inner expression under a write lock, always positioned after the opening parenthesis;
 * the two run identical steps and differ only in parameter and return types. The same thirty
 * expression element types appear in CHILD_ROLE_0 and again inline in both setters, so adding an
 * expression kind means updating all three places.
 */
using JetBrains.DataStructures;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal abstract class ParenthesizedExpressionStub : VBExpressionBase, IParenthesizedExpressionNode, IParenthesizedExpression
  {
    /// <summary>
    /// Role codes returned by GetChildRole and passed to FindChildByRole by the accessors; a child
    /// outside these roles gets 0.
    /// </summary>
    public const short VB_LPARENTH = 7;
    public const short EXPRESSION = 102;
    public const short VB_RPARENTH = 8;

    public ParenthesizedExpressionStub() : base(ElementType.PARENTHESIZED_EXPRESSION) {}
    /// <summary>
    /// Double dispatch: the element visitor and the tree-node visitor each receive their
    /// parenthesized-expression callback.
    /// </summary>
    public override void Accept(ElementVisitor visitor) { visitor.VisitParenthesizedExpression(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitParenthesizedExpressionNode(this); }
    
    /// <summary>
    /// Node types that count as the inner expression, indexed by node type in GetChildRole.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(new NodeType[]{ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION});
    /// <summary>
    /// Tests the closing parenthesis, then the opening one, then the expression set; for example a
    /// LITERAL_EXPRESSION child gets EXPRESSION (102), and any other child gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.RPARENTH) return VB_RPARENTH;
      if (child.type == TokenType.LPARENTH) return VB_LPARENTH;
      if (CHILD_ROLE_0[child.type]) return EXPRESSION;
      return 0;
    }
    
  
    /// <summary>
    /// Each accessor returns whatever FindChildByRole finds for its role, cast to the matching
    /// interface.
    /// </summary>
    public IExpression Expression { get { return (IExpression) FindChildByRole(EXPRESSION); } }
    public IExpressionNode ExpressionNode { get { return (IExpressionNode) FindChildByRole(EXPRESSION); } }
    public ITokenNode LPar { get { return (ITokenNode) FindChildByRole(VB_LPARENTH); } }
    public ITokenNode RPar { get { return (ITokenNode) FindChildByRole(VB_RPARENTH); } }

    /// <summary>
    /// Puts param in as the inner expression and returns the node the tree modification produced,
    /// or null when nothing was added.
    /// </summary>
    public virtual IExpression SetExpression(IExpression param)
    {
    	// The whole edit runs under one write lock, created according to whether this node is
    	// physical.
    	using(WriteLockCookie.Create(IsPhysical()))
    	{
    	  TreeElement anchor = null;
          TreeElement firstChild = GetNextFilteredChild(null);
          // anchor may be null
          TreeElement oldChild = null;
          firstChild = GetNextFilteredChild(null);
          // With no filtered children there is no opening parenthesis to anchor on, so nothing
          // changes and null is returned.
          if (firstChild == null) return (IExpression) oldChild;
          // The expression may only go after an opening parenthesis; if the first filtered child
          // is anything else the method returns null without editing.
          if (firstChild.type == TokenType.LPARENTH) anchor = firstChild;
          else return (IExpression) oldChild;
          // The child right after the opening parenthesis decides between appending, replacing or
          // deleting, and inserting before.
          firstChild = GetNextFilteredChild(anchor);
          // Nothing follows the parenthesis: a null param leaves the tree unchanged, otherwise
          // param is added right after it.
          if (firstChild == null)
          {
            if (param == null) return null;
            else
            {
          	  oldChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
            }
          }
          else if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
          {
            // An existing inner expression is replaced by param; with a null param it is deleted
            // instead and oldChild stays null.
            if (param != null) oldChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
            else
            {
              anchor = GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else
          {
            // A non-expression follows the parenthesis, for example the closing token in "()";
            // param is inserted before it, giving "(param)".
            if (param == null) return null;
            oldChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
            anchor = firstChild;
          }
          // Returns the node handed back by the modification call rather than param itself.
          return (IExpression) oldChild;
        }
    }

    /// <summary>
    /// Same steps as SetExpression, taking and returning IExpressionNode; a change to one needs the
    /// same change in the other.
    /// </summary>
    public virtual IExpressionNode SetExpressionNode(IExpressionNode param)
    {
    	using(WriteLockCookie.Create(IsPhysical()))
    	{
    	  TreeElement anchor = null;
          TreeElement firstChild = GetNextFilteredChild(null);
          // anchor may be null
          TreeElement oldChild = null;
          firstChild = GetNextFilteredChild(null);
          // No children: nothing to anchor on, so the result is null.
          if (firstChild == null) return (IExpressionNode) oldChild;
          if (firstChild.type == TokenType.LPARENTH) anchor = firstChild;
          else return (IExpressionNode) oldChild;
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            if (param == null) return null;
            else
            {
          	  oldChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
            }
          }
          else if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
          {
            // Replaces an existing inner expression, or deletes it when param is null, leaving the
            // result null.
            if (param != null) oldChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
            else
            {
              anchor = GetNextFilteredChild(firstChild);
              ModificationUtil.DeleteChild(firstChild);
            }
          }
          else
          {
            // Only a non-expression follows the parenthesis, so param goes before it; a null param
            // changes nothing.
            if (param == null) return null;
            oldChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
            anchor = firstChild;
          }
          return (IExpressionNode) oldChild;
        }
    }
    /// <summary>
    /// Returns a fixed label naming the interface, not the expression's text.
    /// </summary>
    public override string ToString(){ return "IParenthesizedExpression"; }
  }
}
