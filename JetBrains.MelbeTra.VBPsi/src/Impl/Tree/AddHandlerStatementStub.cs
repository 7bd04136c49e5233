/*
 * Gives the syntax-tree node for a Visual Basic AddHandler statement a role for each child, typed
 * access to those children, and setters that edit the tree. The expected child order is keyword,
 * event expression, comma, handler expression. GetChildRole walks the filtered children in that
 * order and gives each one a role constant. The properties look children up by those roles. Each
 * setter walks the same order inside a write-lock scope and then replaces, deletes or inserts the
 * target expression through ModificationUtil.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Composite tree element for an AddHandler statement. The same instance serves both the node
  /// interface and the PSI interface, so both visitor kinds and both getter families work on one
  /// object.
  /// </summary>
  internal class AddHandlerStatementStub : VBCompositeElement, IAddHandlerStatementNode, IAddHandlerStatement
  {
    /// <summary>
    /// Role codes returned by GetChildRole and passed to FindChildByRole. 0 means the child has no
    /// role here, so none of these codes may be 0, and each must stay distinct from the others.
    /// </summary>
    public const short VB_KEYWORD = 20;
    public const short EVENT_EXPR = 102;
    public const short VB_COMMA = 5;
    public const short HANDLER_EXPR = 104;
    /// <summary>
    /// Tags the element with ElementType.ADD_HANDLER_STATEMENT. The type checks that callers make
    /// against this node rely on that tag.
    /// </summary>
    internal AddHandlerStatementStub() : base(ElementType.ADD_HANDLER_STATEMENT) {}
    /// <summary>
    /// Double dispatch: each visitor gets its AddHandler-specific callback instead of a generic
    /// one.
    /// </summary>
    public override void Accept(ElementVisitor visitor) { visitor.VisitAddHandlerStatement(this); }
    public override void Accept(TreeNodeVisitor visitor) { visitor.VisitAddHandlerStatementNode(this); }
    /// <summary>
    /// Finds a child's role by its position in the sequence keyword, expression, comma, expression.
    /// For example, in "AddHandler b.Click, AddressOf H" the children are ADDHANDLER_KEYWORD,
    /// REFERENCE_EXPRESSION, COMMA and ADDRESS_OF_EXPRESSION, which map to 20, 102, 5 and 104.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      // These two token checks come before the parent check and the positional walk. Any keyword
      // or comma token gets its role from its type alone, wherever it sits.
      if (child.type==TokenType.ADDHANDLER_KEYWORD) return VB_KEYWORD;
      if (child.type==TokenType.COMMA) return VB_COMMA;
      // The walk starts from the first filtered child. Passing null to GetNextFilteredChild means
      // "start at the beginning".
      var i = GetNextFilteredChild(null);
      // A node with no filtered children, or a child that belongs to another parent, gets role 0.
      if (i==null || child.parent!=this) return 0;
      // The first filtered child must be the keyword. If it is not, the rest of the layout is not
      // recognised and every child gets role 0.
      if(i.type==TokenType.ADDHANDLER_KEYWORD) {
        if (i==child) return VB_KEYWORD;
        // Moves on to the next slot. If the children run out before the asked-for child is
        // reached, the answer is 0.
        i = GetNextFilteredChild(i);
        if (i==null) return 0;
      } else return 0;
      // These are the thirty expression kinds that count as an event expression. The handler check
      // below and every setter list the same thirty kinds, and all of these lists must be changed
      // together. Otherwise a node of a new kind would get role 0 here while a setter would treat
      // it as something to insert before.
      if(i.type==ElementType.ADDITIVE_EXPRESSION
      || i.type==ElementType.ADDRESS_OF_EXPRESSION
      || i.type==ElementType.ARRAY_CREATION_EXPRESSION
      || i.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
      || i.type==ElementType.CAST_EXPRESSION
      || i.type==ElementType.CONCATENATION_EXPRESSION
      || i.type==ElementType.DICTIONARY_ACCESS_EXPRESSION
      || i.type==ElementType.EXPONENTIATION_EXPRESSION
      || i.type==ElementType.GET_TYPE_EXPRESSION
      || i.type==ElementType.INDEX_EXPRESSION
      || i.type==ElementType.INSTANCE_EXPRESSION
      || i.type==ElementType.INTEGER_DIVISION_EXPRESSION
      || i.type==ElementType.IS_EXPRESSION
      || i.type==ElementType.IS_NOT_EXPRESSION
      || i.type==ElementType.LIKE_EXPRESSION
      || i.type==ElementType.LITERAL_EXPRESSION
      || i.type==ElementType.LOGICAL_AND_EXPRESSION
      || i.type==ElementType.LOGICAL_NOT_EXPRESSION
      || i.type==ElementType.LOGICAL_OR_EXPRESSION
      || i.type==ElementType.LOGICAL_XOR_EXPRESSION
      || i.type==ElementType.MODULUS_EXPRESSION
      || i.type==ElementType.MULTIPLICATIVE_EXPRESSION
      || i.type==ElementType.NAMESPACE_PREFIX_EXPRESSION
      || i.type==ElementType.OBJECT_CREATION_EXPRESSION
      || i.type==ElementType.PARENTHESIZED_EXPRESSION
      || i.type==ElementType.REFERENCE_EXPRESSION
      || i.type==ElementType.RELATIONAL_EXPRESSION
      || i.type==ElementType.SHIFT_EXPRESSION
      || i.type==ElementType.TYPE_OF_IS_EXPRESSION
      || i.type==ElementType.UNARY_NEGATION_EXPRESSION
      ) {
        // The first expression after the keyword is the event expression.
        if (i==child) return EVENT_EXPR;
        i = GetNextFilteredChild(i);
        if (i==null) return 0;
      } else return 0;
      // A comma must separate the two expressions. If the second filtered child after the keyword
      // is anything else, the handler slot is never reached and later children get role 0.
      if(i.type==TokenType.COMMA) {
        if (i==child) return VB_COMMA;
        i = GetNextFilteredChild(i);
        if (i==null) return 0;
      } else return 0;
      // The same thirty kinds as the event slot. The handler expression is only recognised after
      // keyword, event expression and comma have all matched.
      if(i.type==ElementType.ADDITIVE_EXPRESSION
      || i.type==ElementType.ADDRESS_OF_EXPRESSION
      || i.type==ElementType.ARRAY_CREATION_EXPRESSION
      || i.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
      || i.type==ElementType.CAST_EXPRESSION
      || i.type==ElementType.CONCATENATION_EXPRESSION
      || i.type==ElementType.DICTIONARY_ACCESS_EXPRESSION
      || i.type==ElementType.EXPONENTIATION_EXPRESSION
      || i.type==ElementType.GET_TYPE_EXPRESSION
      || i.type==ElementType.INDEX_EXPRESSION
      || i.type==ElementType.INSTANCE_EXPRESSION
      || i.type==ElementType.INTEGER_DIVISION_EXPRESSION
      || i.type==ElementType.IS_EXPRESSION
      || i.type==ElementType.IS_NOT_EXPRESSION
      || i.type==ElementType.LIKE_EXPRESSION
      || i.type==ElementType.LITERAL_EXPRESSION
      || i.type==ElementType.LOGICAL_AND_EXPRESSION
      || i.type==ElementType.LOGICAL_NOT_EXPRESSION
      || i.type==ElementType.LOGICAL_OR_EXPRESSION
      || i.type==ElementType.LOGICAL_XOR_EXPRESSION
      || i.type==ElementType.MODULUS_EXPRESSION
      || i.type==ElementType.MULTIPLICATIVE_EXPRESSION
      || i.type==ElementType.NAMESPACE_PREFIX_EXPRESSION
      || i.type==ElementType.OBJECT_CREATION_EXPRESSION
      || i.type==ElementType.PARENTHESIZED_EXPRESSION
      || i.type==ElementType.REFERENCE_EXPRESSION
      || i.type==ElementType.RELATIONAL_EXPRESSION
      || i.type==ElementType.SHIFT_EXPRESSION
      || i.type==ElementType.TYPE_OF_IS_EXPRESSION
      || i.type==ElementType.UNARY_NEGATION_EXPRESSION
      ) {
        // The expression after the comma is the handler expression.
        if (i==child) return HANDLER_EXPR;
        i = GetNextFilteredChild(i);
        if (i==null) return 0;
      } else return 0;
      // Any child after the handler expression, or a child not matched above, gets role 0.
      return 0;
    }

    /// <summary>
    /// Casts the child that has the keyword role. The comma property below works the same way for
    /// role 5.
    /// </summary>
    public ITokenNode AddHandlerKeyword { get { return (ITokenNode) FindChildByRole(VB_KEYWORD); } }
    public ITokenNode Comma { get { return (ITokenNode) FindChildByRole(VB_COMMA); } }
    /// <summary>
    /// The PSI-facing and node-facing getters cast the same role-102 child to different interfaces.
    /// Only the node's type list limits what they can hold.
    /// </summary>
    public IExpression EventExpression { get { return (IExpression) FindChildByRole(EVENT_EXPR); } }
    /// <summary>
    /// Same child as EventExpression, seen through the node interface.
    /// </summary>
    public IExpressionNode EventExpressionNode { get { return (IExpressionNode) FindChildByRole(EVENT_EXPR); } }
    /// <summary>
    /// Returns the role-104 child, which GetChildRole only gives after keyword, event expression
    /// and comma have matched.
    /// </summary>
    public IExpression HandlerExpression { get { return (IExpression) FindChildByRole(HANDLER_EXPR); } }
    public IExpressionNode HandlerExpressionNode { get { return (IExpressionNode) FindChildByRole(HANDLER_EXPR); } }

    /// <summary>
    /// Replaces, removes or inserts the event expression. It returns the node now in the tree for
    /// param, or null when param is null, when nothing was changed, or when the node does not start
    /// with the keyword.
    /// </summary>
    public virtual IExpression SetEventExpression(IExpression param) {
      // The whole edit runs inside the cookie created from IsPhysical(), and the cookie is
      // disposed on every return path, including the early ones.
      using(WriteLockCookie.Create(IsPhysical())) {
        TreeElement cur = null;
        // Both calls fetch the first filtered child, so tmp ends up as that child.
        TreeElement tmp = GetNextFilteredChild(cur);
        TreeElement ws = null;
        tmp = GetNextFilteredChild(cur);
        // An empty node, or one whose first child is not the keyword, is left untouched and the
        // method returns null.
        if (tmp==null) return (IExpression)ws;
        if(tmp.type==TokenType.ADDHANDLER_KEYWORD) cur = tmp;
        else return (IExpression)ws;
        // tmp is now the slot that follows the keyword, which is where the event expression
        // belongs.
        tmp = GetNextFilteredChild(cur);
        // The keyword is the last filtered child. A non-null param is appended right after it. A
        // null param has nothing to remove, so the method returns null.
        if (tmp==null) {
          if(param!=null) ws = cur = (TreeElement)ModificationUtil.AddChildAfter(this, cur, param);
          else return null;
        } else if(tmp.type==ElementType.OBJECT_CREATION_EXPRESSION
               || tmp.type==ElementType.LOGICAL_XOR_EXPRESSION
               || tmp.type==ElementType.UNARY_NEGATION_EXPRESSION
               || tmp.type==ElementType.INDEX_EXPRESSION
               || tmp.type==ElementType.CONCATENATION_EXPRESSION
               || tmp.type==ElementType.DICTIONARY_ACCESS_EXPRESSION
               || tmp.type==ElementType.IS_EXPRESSION
               || tmp.type==ElementType.INTEGER_DIVISION_EXPRESSION
               || tmp.type==ElementType.PARENTHESIZED_EXPRESSION
               || tmp.type==ElementType.MODULUS_EXPRESSION
               || tmp.type==ElementType.LOGICAL_OR_EXPRESSION
               || tmp.type==ElementType.IS_NOT_EXPRESSION
               || tmp.type==ElementType.ADDRESS_OF_EXPRESSION
               || tmp.type==ElementType.RELATIONAL_EXPRESSION
               || tmp.type==ElementType.MULTIPLICATIVE_EXPRESSION
               || tmp.type==ElementType.EXPONENTIATION_EXPRESSION
               || tmp.type==ElementType.LOGICAL_NOT_EXPRESSION
               || tmp.type==ElementType.REFERENCE_EXPRESSION
               || tmp.type==ElementType.TYPE_OF_IS_EXPRESSION
               || tmp.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
               || tmp.type==ElementType.CAST_EXPRESSION
               || tmp.type==ElementType.LOGICAL_AND_EXPRESSION
               || tmp.type==ElementType.GET_TYPE_EXPRESSION
               || tmp.type==ElementType.SHIFT_EXPRESSION
               || tmp.type==ElementType.INSTANCE_EXPRESSION
               || tmp.type==ElementType.ARRAY_CREATION_EXPRESSION
               || tmp.type==ElementType.LITERAL_EXPRESSION
               || tmp.type==ElementType.ADDITIVE_EXPRESSION
               || tmp.type==ElementType.NAMESPACE_PREFIX_EXPRESSION
               || tmp.type==ElementType.LIKE_EXPRESSION) {
          // An existing event expression is swapped for param. The returned ws is the element that
          // ReplaceChild puts in the tree.
          if(param!=null) ws = cur = (TreeElement)ModificationUtil.ReplaceChild(tmp, param);
          else {
            // The follower is read while tmp is still linked, before DeleteChild removes it. After
            // a deletion ws stays null, so the method returns null.
            cur = GetNextFilteredChild(tmp);
            ModificationUtil.DeleteChild(tmp);
          }
        } else {
          // The slot holds something that is not an expression, such as the comma in "AddHandler ,
          // H". param is inserted before it, which gives "AddHandler e, H".
          if(param!=null) {
            ws = (TreeElement)ModificationUtil.AddChildBefore(tmp, param);
            cur = tmp;
          } else return null;
        }
        // ws is null after a deletion or a no-op, and otherwise it is the inserted or replacement
        // element.
        return (IExpression)ws;
      }
    }
    /// <summary>
    /// Same steps as SetEventExpression, but the parameter and result are typed through the node
    /// interface.
    /// </summary>
    public virtual IExpressionNode SetEventExpressionNode(IExpressionNode param) {
      // The write scope covers the whole edit, so the lookup and the change happen under one
      // cookie.
      using(WriteLockCookie.Create(IsPhysical())) {
        TreeElement cur = null;
        TreeElement tmp = GetNextFilteredChild(cur);
        TreeElement ws = null;
        tmp = GetNextFilteredChild(cur);
        if (tmp==null) return (IExpressionNode)ws;
        if(tmp.type==TokenType.ADDHANDLER_KEYWORD) cur = tmp;
        else return (IExpressionNode)ws;
        tmp = GetNextFilteredChild(cur);
        if (tmp==null) {
          // When the keyword is the last child, the node is appended after it. With a null param,
          // the method returns null without changing anything.
          if(param!=null) ws = cur = (TreeElement)ModificationUtil.AddChildAfter(this, cur, param);
          else return null;
        } else if(tmp.type==ElementType.OBJECT_CREATION_EXPRESSION
               || tmp.type==ElementType.LOGICAL_XOR_EXPRESSION
               || tmp.type==ElementType.UNARY_NEGATION_EXPRESSION
               || tmp.type==ElementType.INDEX_EXPRESSION
               || tmp.type==ElementType.CONCATENATION_EXPRESSION
               || tmp.type==ElementType.DICTIONARY_ACCESS_EXPRESSION
               || tmp.type==ElementType.IS_EXPRESSION
               || tmp.type==ElementType.INTEGER_DIVISION_EXPRESSION
               || tmp.type==ElementType.PARENTHESIZED_EXPRESSION
               || tmp.type==ElementType.MODULUS_EXPRESSION
               || tmp.type==ElementType.LOGICAL_OR_EXPRESSION
               || tmp.type==ElementType.IS_NOT_EXPRESSION
               || tmp.type==ElementType.ADDRESS_OF_EXPRESSION
               || tmp.type==ElementType.RELATIONAL_EXPRESSION
               || tmp.type==ElementType.MULTIPLICATIVE_EXPRESSION
               || tmp.type==ElementType.EXPONENTIATION_EXPRESSION
               || tmp.type==ElementType.LOGICAL_NOT_EXPRESSION
               || tmp.type==ElementType.REFERENCE_EXPRESSION
               || tmp.type==ElementType.TYPE_OF_IS_EXPRESSION
               || tmp.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
               || tmp.type==ElementType.CAST_EXPRESSION
               || tmp.type==ElementType.LOGICAL_AND_EXPRESSION
               || tmp.type==ElementType.GET_TYPE_EXPRESSION
               || tmp.type==ElementType.SHIFT_EXPRESSION
               || tmp.type==ElementType.INSTANCE_EXPRESSION
               || tmp.type==ElementType.ARRAY_CREATION_EXPRESSION
               || tmp.type==ElementType.LITERAL_EXPRESSION
               || tmp.type==ElementType.ADDITIVE_EXPRESSION
               || tmp.type==ElementType.NAMESPACE_PREFIX_EXPRESSION
               || tmp.type==ElementType.LIKE_EXPRESSION) {
          // Replaces an existing event expression, or deletes it when param is null.
          if(param!=null) ws = cur = (TreeElement)ModificationUtil.ReplaceChild(tmp, param);
          else {
            cur = GetNextFilteredChild(tmp);
            ModificationUtil.DeleteChild(tmp);
          }
        } else {
          if(param!=null) {
            // An unrecognised child after the keyword stays in place, and the new expression goes
            // in front of it.
            ws = (TreeElement)ModificationUtil.AddChildBefore(tmp, param);
            cur = tmp;
          } else return null;
        }
        return (IExpressionNode)ws;
      }
    }
    /// <summary>
    /// Sets the handler expression. The keyword, an event expression and a comma must already be
    /// present in that order. If any of them is missing, the method returns null and the tree is
    /// unchanged, so it never creates the comma or the event slot.
    /// </summary>
    public virtual IExpression SetHandlerExpression(IExpression param) {
      using(WriteLockCookie.Create(IsPhysical())) {
        // Same walk as GetChildRole: cur advances over each required child, and tmp looks one slot
        // ahead.
        TreeElement cur = null;
        TreeElement tmp = GetNextFilteredChild(cur);
        TreeElement ws = null;
        tmp = GetNextFilteredChild(cur);
        if (tmp==null) return (IExpression)ws;
        if(tmp.type==TokenType.ADDHANDLER_KEYWORD) cur = tmp;
        else return (IExpression)ws;
        // The event expression must follow the keyword. If it is absent, there is no place to
        // anchor the handler.
        tmp = GetNextFilteredChild(cur);
        if (tmp==null) return (IExpression)ws;
        // The event slot has to hold one of the thirty expression kinds before the walk may go on.
        if(tmp.type==ElementType.OBJECT_CREATION_EXPRESSION
        || tmp.type==ElementType.LOGICAL_XOR_EXPRESSION
        || tmp.type==ElementType.UNARY_NEGATION_EXPRESSION
        || tmp.type==ElementType.INDEX_EXPRESSION
        || tmp.type==ElementType.CONCATENATION_EXPRESSION
        || tmp.type==ElementType.DICTIONARY_ACCESS_EXPRESSION
        || tmp.type==ElementType.IS_EXPRESSION
        || tmp.type==ElementType.INTEGER_DIVISION_EXPRESSION
        || tmp.type==ElementType.PARENTHESIZED_EXPRESSION
        || tmp.type==ElementType.MODULUS_EXPRESSION
        || tmp.type==ElementType.LOGICAL_OR_EXPRESSION
        || tmp.type==ElementType.IS_NOT_EXPRESSION
        || tmp.type==ElementType.ADDRESS_OF_EXPRESSION
        || tmp.type==ElementType.RELATIONAL_EXPRESSION
        || tmp.type==ElementType.MULTIPLICATIVE_EXPRESSION
        || tmp.type==ElementType.EXPONENTIATION_EXPRESSION
        || tmp.type==ElementType.LOGICAL_NOT_EXPRESSION
        || tmp.type==ElementType.REFERENCE_EXPRESSION
        || tmp.type==ElementType.TYPE_OF_IS_EXPRESSION
        || tmp.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
        || tmp.type==ElementType.CAST_EXPRESSION
        || tmp.type==ElementType.LOGICAL_AND_EXPRESSION
        || tmp.type==ElementType.GET_TYPE_EXPRESSION
        || tmp.type==ElementType.SHIFT_EXPRESSION
        || tmp.type==ElementType.INSTANCE_EXPRESSION
        || tmp.type==ElementType.ARRAY_CREATION_EXPRESSION
        || tmp.type==ElementType.LITERAL_EXPRESSION
        || tmp.type==ElementType.ADDITIVE_EXPRESSION
        || tmp.type==ElementType.NAMESPACE_PREFIX_EXPRESSION
        || tmp.type==ElementType.LIKE_EXPRESSION) cur = tmp;
        else return (IExpression)ws;
        // With no child after the event expression there is no comma, so nothing is added.
        tmp = GetNextFilteredChild(cur);
        if (tmp==null) return (IExpression)ws;
        // Only a COMMA token lets the walk reach the handler slot.
        if(tmp.type==TokenType.COMMA) cur = tmp;
        else return (IExpression)ws;
        // tmp is now the slot after the comma.
        tmp = GetNextFilteredChild(cur);
        if (tmp==null) {
          // The comma is the last child. A non-null param is appended after it, so "AddHandler e,"
          // becomes "AddHandler e, H".
          if(param!=null) ws = cur = (TreeElement)ModificationUtil.AddChildAfter(this, cur, param);
          else return null;
        } else if(tmp.type==ElementType.OBJECT_CREATION_EXPRESSION
               || tmp.type==ElementType.LOGICAL_XOR_EXPRESSION
               || tmp.type==ElementType.UNARY_NEGATION_EXPRESSION
               || tmp.type==ElementType.INDEX_EXPRESSION
               || tmp.type==ElementType.CONCATENATION_EXPRESSION
               || tmp.type==ElementType.DICTIONARY_ACCESS_EXPRESSION
               || tmp.type==ElementType.IS_EXPRESSION
               || tmp.type==ElementType.INTEGER_DIVISION_EXPRESSION
               || tmp.type==ElementType.PARENTHESIZED_EXPRESSION
               || tmp.type==ElementType.MODULUS_EXPRESSION
               || tmp.type==ElementType.LOGICAL_OR_EXPRESSION
               || tmp.type==ElementType.IS_NOT_EXPRESSION
               || tmp.type==ElementType.ADDRESS_OF_EXPRESSION
               || tmp.type==ElementType.RELATIONAL_EXPRESSION
               || tmp.type==ElementType.MULTIPLICATIVE_EXPRESSION
               || tmp.type==ElementType.EXPONENTIATION_EXPRESSION
               || tmp.type==ElementType.LOGICAL_NOT_EXPRESSION
               || tmp.type==ElementType.REFERENCE_EXPRESSION
               || tmp.type==ElementType.TYPE_OF_IS_EXPRESSION
               || tmp.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
               || tmp.type==ElementType.CAST_EXPRESSION
               || tmp.type==ElementType.LOGICAL_AND_EXPRESSION
               || tmp.type==ElementType.GET_TYPE_EXPRESSION
               || tmp.type==ElementType.SHIFT_EXPRESSION
               || tmp.type==ElementType.INSTANCE_EXPRESSION
               || tmp.type==ElementType.ARRAY_CREATION_EXPRESSION
               || tmp.type==ElementType.LITERAL_EXPRESSION
               || tmp.type==ElementType.ADDITIVE_EXPRESSION
               || tmp.type==ElementType.NAMESPACE_PREFIX_EXPRESSION
               || tmp.type==ElementType.LIKE_EXPRESSION) {
          // An existing handler expression is replaced, or removed when param is null. After a
          // removal the comma stays in the tree and the method returns null.
          if(param!=null) ws = cur = (TreeElement)ModificationUtil.ReplaceChild(tmp, param);
          else {
            // The next sibling is read before the deletion, while tmp still has siblings.
            cur = GetNextFilteredChild(tmp);
            ModificationUtil.DeleteChild(tmp);
          }
        } else {
          // A non-expression child after the comma stays, and param goes in before it.
          if(param!=null) {
            ws = (TreeElement)ModificationUtil.AddChildBefore(tmp, param);
            cur = tmp;
          } else return null;
        }
        // The result is the handler element that is now in the tree, or null.
        return (IExpression)ws;
      }
    }
    /// <summary>
    /// Same steps as SetHandlerExpression, typed through the node interface. The keyword, event
    /// expression and comma must already be in place.
    /// </summary>
    public virtual IExpressionNode SetHandlerExpressionNode(IExpressionNode param) {
      // The write cookie covers the entire edit.
      using(WriteLockCookie.Create(IsPhysical())) {
        TreeElement cur = null;
        TreeElement tmp = GetNextFilteredChild(cur);
        TreeElement ws = null;
        tmp = GetNextFilteredChild(cur);
        if (tmp==null) return (IExpressionNode)ws;
        if(tmp.type==TokenType.ADDHANDLER_KEYWORD) cur = tmp;
        else return (IExpressionNode)ws;
        tmp = GetNextFilteredChild(cur);
        // Returns null without changes when nothing follows the keyword.
        if (tmp==null) return (IExpressionNode)ws;
        if(tmp.type==ElementType.OBJECT_CREATION_EXPRESSION
        || tmp.type==ElementType.LOGICAL_XOR_EXPRESSION
        || tmp.type==ElementType.UNARY_NEGATION_EXPRESSION
        || tmp.type==ElementType.INDEX_EXPRESSION
        || tmp.type==ElementType.CONCATENATION_EXPRESSION
        || tmp.type==ElementType.DICTIONARY_ACCESS_EXPRESSION
        || tmp.type==ElementType.IS_EXPRESSION
        || tmp.type==ElementType.INTEGER_DIVISION_EXPRESSION
        || tmp.type==ElementType.PARENTHESIZED_EXPRESSION
        || tmp.type==ElementType.MODULUS_EXPRESSION
        || tmp.type==ElementType.LOGICAL_OR_EXPRESSION
        || tmp.type==ElementType.IS_NOT_EXPRESSION
        || tmp.type==ElementType.ADDRESS_OF_EXPRESSION
        || tmp.type==ElementType.RELATIONAL_EXPRESSION
        || tmp.type==ElementType.MULTIPLICATIVE_EXPRESSION
        || tmp.type==ElementType.EXPONENTIATION_EXPRESSION
        || tmp.type==ElementType.LOGICAL_NOT_EXPRESSION
        || tmp.type==ElementType.REFERENCE_EXPRESSION
        || tmp.type==ElementType.TYPE_OF_IS_EXPRESSION
        || tmp.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
        || tmp.type==ElementType.CAST_EXPRESSION
        || tmp.type==ElementType.LOGICAL_AND_EXPRESSION
        || tmp.type==ElementType.GET_TYPE_EXPRESSION
        || tmp.type==ElementType.SHIFT_EXPRESSION
        || tmp.type==ElementType.INSTANCE_EXPRESSION
        || tmp.type==ElementType.ARRAY_CREATION_EXPRESSION
        || tmp.type==ElementType.LITERAL_EXPRESSION
        || tmp.type==ElementType.ADDITIVE_EXPRESSION
        || tmp.type==ElementType.NAMESPACE_PREFIX_EXPRESSION
        || tmp.type==ElementType.LIKE_EXPRESSION) cur = tmp;
        else return (IExpressionNode)ws;
        // Looks for the comma after the event expression. If there is none, the method returns
        // null.
        tmp = GetNextFilteredChild(cur);
        if (tmp==null) return (IExpressionNode)ws;
        if(tmp.type==TokenType.COMMA) cur = tmp;
        else return (IExpressionNode)ws;
        // Looks at the handler slot after the comma.
        tmp = GetNextFilteredChild(cur);
        if (tmp==null) {
          // Appends the new handler expression after a trailing comma.
          if(param!=null) ws = cur = (TreeElement)ModificationUtil.AddChildAfter(this, cur, param);
          else return null;
        } else if(tmp.type==ElementType.OBJECT_CREATION_EXPRESSION
               || tmp.type==ElementType.LOGICAL_XOR_EXPRESSION
               || tmp.type==ElementType.UNARY_NEGATION_EXPRESSION
               || tmp.type==ElementType.INDEX_EXPRESSION
               || tmp.type==ElementType.CONCATENATION_EXPRESSION
               || tmp.type==ElementType.DICTIONARY_ACCESS_EXPRESSION
               || tmp.type==ElementType.IS_EXPRESSION
               || tmp.type==ElementType.INTEGER_DIVISION_EXPRESSION
               || tmp.type==ElementType.PARENTHESIZED_EXPRESSION
               || tmp.type==ElementType.MODULUS_EXPRESSION
               || tmp.type==ElementType.LOGICAL_OR_EXPRESSION
               || tmp.type==ElementType.IS_NOT_EXPRESSION
               || tmp.type==ElementType.ADDRESS_OF_EXPRESSION
               || tmp.type==ElementType.RELATIONAL_EXPRESSION
               || tmp.type==ElementType.MULTIPLICATIVE_EXPRESSION
               || tmp.type==ElementType.EXPONENTIATION_EXPRESSION
               || tmp.type==ElementType.LOGICAL_NOT_EXPRESSION
               || tmp.type==ElementType.REFERENCE_EXPRESSION
               || tmp.type==ElementType.TYPE_OF_IS_EXPRESSION
               || tmp.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
               || tmp.type==ElementType.CAST_EXPRESSION
               || tmp.type==ElementType.LOGICAL_AND_EXPRESSION
               || tmp.type==ElementType.GET_TYPE_EXPRESSION
               || tmp.type==ElementType.SHIFT_EXPRESSION
               || tmp.type==ElementType.INSTANCE_EXPRESSION
               || tmp.type==ElementType.ARRAY_CREATION_EXPRESSION
               || tmp.type==ElementType.LITERAL_EXPRESSION
               || tmp.type==ElementType.ADDITIVE_EXPRESSION
               || tmp.type==ElementType.NAMESPACE_PREFIX_EXPRESSION
               || tmp.type==ElementType.LIKE_EXPRESSION) {
          // Replaces an existing handler expression, or deletes it when param is null.
          if(param!=null) ws = cur = (TreeElement)ModificationUtil.ReplaceChild(tmp, param);
          else {
            cur = GetNextFilteredChild(tmp);
            ModificationUtil.DeleteChild(tmp);
          }
        } else {
          // An unexpected child after the comma is kept, and the new node is inserted before it.
          if(param!=null) {
            ws = (TreeElement)ModificationUtil.AddChildBefore(tmp, param);
            cur = tmp;
          } else return null;
        }
        return (IExpressionNode)ws;
      }
    }

    /// <summary>
    /// Returns the interface name, not the statement's source text, so every instance prints the
    /// same string.
    /// </summary>
    public override String ToString() { return "IAddHandlerStatement"; }
  }
}
