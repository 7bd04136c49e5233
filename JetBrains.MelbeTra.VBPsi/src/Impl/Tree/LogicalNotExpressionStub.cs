/*
 * Defines the syntax-tree node for a VB Not expression: a Not keyword token followed by one
 * operand expression. GetChildRole tags each child as keyword or operand, and the Expression,
 * ExpressionNode and Keyword getters find children by those role numbers. SetExpression and
 * SetExpressionNode edit the tree under a write lock. They walk the filtered children in grammar
 * order, first the keyword and then the operand slot. LogicalNotExpression derives from this
 * abstract class to add compile-time folding.
 */
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  /// <summary>
  /// Abstract node class that carries the role numbers, the visitor hooks and the getters and
  /// setters for the Not keyword and its operand.
  /// </summary>
  internal abstract class LogicalNotExpressionStub : JetBrains.MelbeTra.VB.Psi.Impl.Tree.VBExpressionBase, JetBrains.MelbeTra.VB.Psi.ILogicalNotExpressionNode, ILogicalNotExpression {
    /// <summary>
    /// Fixes the node type to LOGICAL_NOT_EXPRESSION for every instance.
    /// </summary>
    public LogicalNotExpressionStub(): base(ElementType.LOGICAL_NOT_EXPRESSION) {
    }
    
    /// <summary>
    /// Role number for the Not keyword token. The new modifier hides a base member of the same
    /// name.
    /// </summary>
    public new const short VB_KEYWORD = ((short)20);
    
    /// <summary>
    /// Role number for the operand. GetChildRole returns it and the Expression getters look it up.
    /// </summary>
    public const short EXPRESSION = ((short)102);
    
    /// <summary>
    /// Node types accepted as the operand. LOGICAL_NOT_EXPRESSION is in the set, so in Not Not x
    /// the inner Not node is tagged as the outer node's operand. The setters test the same types
    /// inline, so changing one list without the other makes the getters and setters disagree on
    /// what an operand is.
    /// </summary>
    private readonly static NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(new NodeType[]{ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION});
    
    /// <summary>
    /// Double dispatch to the element visitor's Not-expression method.
    /// </summary>
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitLogicalNotExpression(this);
    }
    
    /// <summary>
    /// Double dispatch to the tree-node visitor's Not-expression method.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitLogicalNotExpressionNode(this);
    }
    
    /// <summary>
    /// The operand set is tested before the keyword. Any child of another type gets role 0, which
    /// matches neither role constant.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (CHILD_ROLE_0[child.type]) 
        return EXPRESSION;
      if (((object)(child.type) == (object)(TokenType.NOT_KEYWORD)))
        return VB_KEYWORD;
      return 0;
    }
    
    /// <summary>
    /// Returns the child tagged EXPRESSION, or null when there is none; LogicalNotExpression checks
    /// for that null. The cast assumes every operand type also implements IExpression.
    /// </summary>
    public new JetBrains.MelbeTra.VB.Psi.IExpression Expression {
      get {
        return (JetBrains.MelbeTra.VB.Psi.IExpression)FindChildByRole(EXPRESSION);
      }
    }
    
    /// <summary>
    /// Reads the same child as Expression, typed as a tree node for tree-editing callers.
    /// </summary>
    public JetBrains.MelbeTra.VB.Psi.IExpressionNode ExpressionNode {
      get {
        return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)FindChildByRole(EXPRESSION);
      }
    }
    
    /// <summary>
    /// Returns the child tagged with the keyword role, that is the Not token.
    /// </summary>
    public JetBrains.MelbeTra.Psi.ITokenNode Keyword {
      get {
        return (JetBrains.MelbeTra.Psi.ITokenNode)FindChildByRole(VB_KEYWORD);
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the operand. It returns the inserted node, or null when it removes
    /// the operand or changes nothing. For Not x, SetExpression(y) replaces x and returns y, and
    /// SetExpression(null) deletes x and returns null. The write lock is created with IsPhysical(),
    /// so nodes not attached to a physical file are edited under the same call.
    /// </summary>
    public virtual JetBrains.MelbeTra.VB.Psi.IExpression SetExpression(JetBrains.MelbeTra.VB.Psi.IExpression param) {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
        {
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = null;
          
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child = GetNextFilteredChild(anchor);
          
          JetBrains.MelbeTra.VB.Psi.IExpression newChild = null;
          
          child = GetNextFilteredChild(anchor);
          // A node with no children at all is left unchanged and null is returned, even for a
          // non-null param.
          if (child == null) 
            return (JetBrains.MelbeTra.VB.Psi.IExpression)newChild;
          // The first filtered child must be the Not keyword; it becomes the anchor after which
          // the operand belongs.
          if (((object)(child.type) == (object)(TokenType.NOT_KEYWORD))) 
            anchor = child;
          // If anything else comes first, the tree is not in the expected shape, so nothing is
          // inserted and null is returned.
          if (((object)(child.type) != (object)(TokenType.NOT_KEYWORD))) 
            return (JetBrains.MelbeTra.VB.Psi.IExpression)newChild;
          
          child = GetNextFilteredChild(anchor);
          // Nothing follows the keyword. A non-null param is appended right after Not, and a null
          // param leaves the node as it is.
          if (child == null) {
            if (param == null) return null;
            newChild = (JetBrains.MelbeTra.VB.Psi.IExpression)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param));
          } else  
            if (((object)(child.type) == (object)(ElementType.ADDITIVE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.ADDRESS_OF_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.ARRAY_CREATION_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.CAST_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.CONCATENATION_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.DICTIONARY_ACCESS_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.EXPONENTIATION_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.GET_TYPE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.INDEX_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.INSTANCE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.INTEGER_DIVISION_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.IS_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.IS_NOT_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LIKE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LITERAL_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LOGICAL_AND_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LOGICAL_NOT_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LOGICAL_OR_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LOGICAL_XOR_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.MODULUS_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.MULTIPLICATIVE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.NAMESPACE_PREFIX_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.OBJECT_CREATION_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.PARENTHESIZED_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.REFERENCE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.RELATIONAL_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.SHIFT_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.TYPE_OF_IS_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.UNARY_NEGATION_EXPRESSION))) {
              // The child after Not is already an operand: a non-null param replaces it in place
              // and becomes the result.
              if (param != null) {
                newChild = (JetBrains.MelbeTra.VB.Psi.IExpression)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(child, (JetBrains.MelbeTra.Psi.ITreeNode)param));
              } else {
                // With a null param the existing operand is deleted. newChild stays null, so the
                // method returns null.
                anchor = GetNextFilteredChild(child);
                JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(child);
              }
            } else {
              // The child after Not is not an operand type. The new operand is inserted before it
              // so that it sits directly after the keyword.
              if (param == null) return null;
              newChild = (JetBrains.MelbeTra.VB.Psi.IExpression)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(child, (JetBrains.MelbeTra.Psi.ITreeNode)param));
              TreeElement temp = (anchor);
              (anchor) = (child);
              (child) = (temp);
            }
          // Holds the replacing or inserted node, or null after a deletion.
          return (JetBrains.MelbeTra.VB.Psi.IExpression)newChild;
        }
    }
    
    /// <summary>
    /// Same walk and cases as SetExpression, with the argument and result typed as IExpressionNode.
    /// </summary>
    public virtual JetBrains.MelbeTra.VB.Psi.IExpressionNode SetExpressionNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param) {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
        {
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = null;
          
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child = GetNextFilteredChild(anchor);
          
          JetBrains.MelbeTra.VB.Psi.IExpressionNode newChild = null;
          
          child = GetNextFilteredChild(anchor);
          if (child == null) 
            return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)newChild;
          if (((object)(child.type) == (object)(TokenType.NOT_KEYWORD))) 
            anchor = child;
          if (((object)(child.type) != (object)(TokenType.NOT_KEYWORD))) 
            return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)newChild;
          
          child = GetNextFilteredChild(anchor);
          if (child == null) {
            if (param == null) return null;
            newChild = (JetBrains.MelbeTra.VB.Psi.IExpressionNode)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param));
          } else  
            if (((object)(child.type) == (object)(ElementType.ADDITIVE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.ADDRESS_OF_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.ARRAY_CREATION_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.CAST_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.CONCATENATION_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.DICTIONARY_ACCESS_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.EXPONENTIATION_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.GET_TYPE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.INDEX_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.INSTANCE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.INTEGER_DIVISION_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.IS_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.IS_NOT_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LIKE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LITERAL_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LOGICAL_AND_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LOGICAL_NOT_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LOGICAL_OR_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.LOGICAL_XOR_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.MODULUS_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.MULTIPLICATIVE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.NAMESPACE_PREFIX_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.OBJECT_CREATION_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.PARENTHESIZED_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.REFERENCE_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.RELATIONAL_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.SHIFT_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.TYPE_OF_IS_EXPRESSION)) || ((object)(child.type) == (object)(ElementType.UNARY_NEGATION_EXPRESSION))) {
              if (param != null) {
                newChild = (JetBrains.MelbeTra.VB.Psi.IExpressionNode)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(child, (JetBrains.MelbeTra.Psi.ITreeNode)param));
              } else {
                anchor = GetNextFilteredChild(child);
                JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(child);
              }
            } else {
              if (param == null) return null;
              newChild = (JetBrains.MelbeTra.VB.Psi.IExpressionNode)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(child, (JetBrains.MelbeTra.Psi.ITreeNode)param));
              TreeElement temp = (anchor);
              (anchor) = (child);
              (child) = (temp);
            }
          return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)newChild;
        }
    }
    
    /// <summary>
    /// Returns the fixed interface name, not the expression's source text.
    /// </summary>
    public override string ToString() {
      return "ILogicalNotExpression";
    }
  }
}
