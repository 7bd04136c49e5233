/*
 * Represents a `#ElseIf <expression> Then` preprocessor line as a tree node. GetChildRole maps the
 * #, ElseIf and Then tokens to roles 101, 102 and 104, and any expression element type in
 * CHILD_ROLE_0 to role 103. The getters read children back by those roles. SetExpression edits the
 * tree in place: it walks the children in order to find where the condition sits, then replaces,
 * removes or inserts it.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
#pragma warning disable 109
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ElseIfPreprocessorDirectiveStub : VBPreprocessorElementBase, IElseIfPreprocessorDirectiveNode
  {
    #region Roles
    public const short SHARP = 101;
    public const short ELSEIF_KEYWORD = 102;
    public const short EXPRESSION = 103;
    public const short THEN_KEYWORD = 104;
    #endregion
    #region Constructor
    internal ElseIfPreprocessorDirectiveStub() : base(ElementType.ELSE_IF_PREPROCESSOR_DIRECTIVE) { }
    #endregion
    #region Factory
    #endregion
    #region Misc
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitElseIfPreprocessorDirectiveNode(this); }
    /// <summary>
    /// Lists the element types that count as the directive's condition, and Expression returns no
    /// child of any other type. SetExpression spells out the same types again, so the two lists
    /// must change together or the getter and setter will disagree on which child is the condition.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
    ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION,
    ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
    ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION,
    ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION,
    ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION,
    ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION,
    ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION,
    ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION,
    ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION,
    ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION,
    ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION,
    ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION,
    ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION,
    ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION,
    ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION
    );
    public override short GetChildRole(TreeElement child) {
      if (child.type == TokenType.THEN_KEYWORD) return (short)104;
      if (child.type == TokenType.ELSEIF_KEYWORD) return (short)102;
      if (child.type == TokenType.SHARP) return (short)101;
      // The three keyword checks come first, and only a child that matches none of them is tested
      // against the expression set.
      if (CHILD_ROLE_0[child.type]) return (short)103;
      return 0;
    }
    #endregion
    #region IElseIfPreprocessorDirectiveNode Members
    public ITokenNode ElseIfKeyword {
      get { return (ITokenNode) FindChildByRole((short)102); }
    }
    public IExpressionNode Expression {
      get { return (IExpressionNode) FindChildByRole((short)103); }
    }
    public ITokenNode Sharp {
      get { return (ITokenNode) FindChildByRole((short)101); }
    }
    public ITokenNode ThenKeyword {
      get { return (ITokenNode) FindChildByRole((short)104); }
    }
    /// <summary>
    /// Replaces, removes or inserts the condition and returns the node now in the tree. It returns
    /// null when param is null or when the directive does not start with # followed by ElseIf. For
    /// `#ElseIf X Then`, SetExpression(Y) swaps X for Y and returns Y, while SetExpression(null)
    /// deletes X, leaving `#ElseIf Then`, and returns null.
    /// </summary>
    public virtual IExpressionNode SetExpression(IExpressionNode param) {
      // The edits run inside the using scope of the cookie from WriteLockCookie.Create, so it is
      // disposed on every early return too.
      using (WriteLockCookie.Create(IsPhysical())) {
        var current = (TreeElement) null;
        var next = (TreeElement) null;
        var oldParam = (TreeElement) null;
        // If the first filtered child is not #, or the next one is not ElseIf, the directive is
        // left untouched and null is returned.
        next = GetNextFilteredChild(current);
        if (next == null) return (IExpressionNode) oldParam;
        if (next.type == TokenType.SHARP) current = next;
        else return (IExpressionNode) oldParam;
        next = GetNextFilteredChild(current);
        if (next == null) return (IExpressionNode) oldParam;
        if (next.type == TokenType.ELSEIF_KEYWORD) current = next;
        else return (IExpressionNode) oldParam;
        next = GetNextFilteredChild(current);
        // Nothing follows ElseIf, so the new condition is appended as the last child; with a null
        // param there is nothing to remove.
        if (next == null) {
          if (param == null) return null;
          oldParam = current = (TreeElement) ModificationUtil.AddChildAfter(this, current, param);
        }
        else if ((next.type == ElementType.ADDITIVE_EXPRESSION
          || next.type == ElementType.ADDRESS_OF_EXPRESSION
          || next.type == ElementType.ARRAY_CREATION_EXPRESSION
          || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
          || next.type == ElementType.CAST_EXPRESSION
          || next.type == ElementType.CONCATENATION_EXPRESSION
          || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
          || next.type == ElementType.EXPONENTIATION_EXPRESSION
          || next.type == ElementType.GET_TYPE_EXPRESSION
          || next.type == ElementType.INDEX_EXPRESSION
          || next.type == ElementType.INSTANCE_EXPRESSION
          || next.type == ElementType.INTEGER_DIVISION_EXPRESSION
          || next.type == ElementType.IS_EXPRESSION
          || next.type == ElementType.IS_NOT_EXPRESSION
          || next.type == ElementType.LIKE_EXPRESSION
          || next.type == ElementType.LITERAL_EXPRESSION
          || next.type == ElementType.LOGICAL_AND_EXPRESSION
          || next.type == ElementType.LOGICAL_NOT_EXPRESSION
          || next.type == ElementType.LOGICAL_OR_EXPRESSION
          || next.type == ElementType.LOGICAL_XOR_EXPRESSION
          || next.type == ElementType.MODULUS_EXPRESSION
          || next.type == ElementType.MULTIPLICATIVE_EXPRESSION
          || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
          || next.type == ElementType.OBJECT_CREATION_EXPRESSION
          || next.type == ElementType.PARENTHESIZED_EXPRESSION
          || next.type == ElementType.REFERENCE_EXPRESSION
          || next.type == ElementType.RELATIONAL_EXPRESSION
          || next.type == ElementType.SHIFT_EXPRESSION
          || next.type == ElementType.TYPE_OF_IS_EXPRESSION
          || next.type == ElementType.UNARY_NEGATION_EXPRESSION)) {
          // An existing condition is replaced in its own position; a null param deletes it
          // instead, and oldParam stays null, so null is returned.
          if (param != null) {
            oldParam = current = (TreeElement) ModificationUtil.ReplaceChild(next, param);
          }
          else {
            current = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild(next);
          }
        }
        else {
          // Some other child follows ElseIf, such as the Then keyword in `#ElseIf Then`, so the
          // condition is inserted before it, between ElseIf and that child.
          if (param == null) return null;
          oldParam = (TreeElement) ModificationUtil.AddChildBefore(next, param);
          current = next;
        }
        return (IExpressionNode) oldParam;
      }
    }
    #endregion
    #region User code
    public override string ToString() { return "IElseIfPreprocessorDirective"; }
    #endregion
  }
}
