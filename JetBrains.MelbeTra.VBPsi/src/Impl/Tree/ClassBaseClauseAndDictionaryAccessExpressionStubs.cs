/*
 * Defines two VB syntax tree nodes: the Inherits clause of a class, and the dictionary-member
 * access expression written with a '!' token between a base expression and an identifier. Each
 * node sorts its children into roles in GetChildRole, and its getters fetch a child by that role,
 * so the getters and setters depend on the same sets of node types. Each setter holds a write lock
 * cookie, created from IsPhysical(), for the whole edit. It walks the filtered children with two
 * cursors: cur1 is the last child that matched and cur0 is the candidate after it. It checks that
 * the expected leading children are present before it adds, replaces or deletes the target child,
 * and returns null without changes when they are not.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Tree node for a class's Inherits clause: an Inherits keyword token followed by one declared
  /// type usage.
  /// </summary>
  internal class ClassBaseClauseStub : VBCompositeElement, IClassBaseClauseNode
  {
    /// <summary>
    /// Role numbers returned by GetChildRole and looked up by FindChildByRole; a child that matches
    /// neither role gets 0.
    /// </summary>
    public const short INHERITS_KEYWORD = 101;
    public const short VB_TYPE_USAGE = 30;

    /// <summary>
    /// Both predefined and user-declared type usages count as the inherited type, so InheritsType
    /// can return either kind.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
      ElementType.PREDEFINED_DECLARED_TYPE_USAGE, ElementType.USER_DECLARED_TYPE_USAGE);

    internal ClassBaseClauseStub() : base(ElementType.CLASS_BASE_CLAUSE) {
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitClassBaseClauseNode(this);
    }
    /// <summary>
    /// The set is tested before the keyword, but the two cannot overlap because one holds element
    /// types and the other is a token type.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (CHILD_ROLE_0[child.type])
        return VB_TYPE_USAGE;

      if (child.type == TokenType.INHERITS_KEYWORD)
        return INHERITS_KEYWORD;

      return 0;
    }
    public ITokenNode InheritsKeyword {
      get {
        return (ITokenNode) FindChildByRole(INHERITS_KEYWORD);
      }
    }
    /// <summary>
    /// Gets the base class type.
    /// </summary>
    public IDeclaredTypeUsageNode InheritsType {
      get {
        return (IDeclaredTypeUsageNode) FindChildByRole(VB_TYPE_USAGE);
      }
    }
    #region modification
    /// <summary>
    /// Places param as the type usage after the Inherits keyword, or removes the existing type
    /// usage when param is null, and returns the node that is now in the tree. The clause must
    /// begin with the Inherits keyword, otherwise nothing changes and null is returned.
    /// </summary>
    public virtual IDeclaredTypeUsageNode SetInheritsType(IDeclaredTypeUsageNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement cur1 = null, cur0 = null, _param;
        // With the cursor still null, this yields the first filtered child.
        cur0=GetNextFilteredChild(cur1);
        cur0=GetNextFilteredChild(cur1);
        if (cur0 == null) return null;
        if (cur0.type==TokenType.INHERITS_KEYWORD) {
          cur1=cur0;
        } else return null;
        // Three cases follow the keyword: no further child, where param is appended after the
        // keyword; an existing type usage, which is replaced or deleted; or some other child,
        // which param is inserted in front of.
        if((cur0 = GetNextFilteredChild(cur1)) == null) {
          if(param==null) return null;
          _param=(TreeElement) param;
          _param = (TreeElement) ModificationUtil.AddChildAfter((ITreeNode) this, (ITreeNode) cur1, (ITreeNode) _param);
          return (IDeclaredTypeUsageNode) _param;
        }
        else if (cur0.type==ElementType.PREDEFINED_DECLARED_TYPE_USAGE||cur0.type==ElementType.USER_DECLARED_TYPE_USAGE) {
          // The returned value is the node that ReplaceChild reports, which callers should use in
          // place of the param they passed in.
          _param =(TreeElement) param;
          if (_param != null) {
           cur1 = (TreeElement) ModificationUtil.ReplaceChild(
              (ITreeNode) cur0, 
              (ITreeNode) _param);
            return (IDeclaredTypeUsageNode) cur1;
          } else {
            cur1 = GetNextFilteredChild(cur0);
            ModificationUtil.DeleteChild((ITreeNode) cur0);
            return (IDeclaredTypeUsageNode) null;
          }
        }else{
          // A null param with no type usage present means there is nothing to remove, so the tree
          // is left as it is.
          if(param==null) return null;
          _param=(TreeElement) param;
          _param = (TreeElement) ModificationUtil.AddChildBefore(
            (ITreeNode) cur0,
             (ITreeNode) _param);
          return (IDeclaredTypeUsageNode) _param;
        }
      }
      #endregion
    }
    public override string ToString() {
      return "IClassBaseClause";
    }
  }
  /// <summary>
  /// Expression node for base!identifier access: an optional primary expression, the EXCL token,
  /// then a VB identifier used as the key.
  /// </summary>
  internal class DictionaryAccessExpressionStub : VBExpressionBase, IDictionaryAccessExpressionNode, IDictionaryAccessExpression
  {
    public const short BASE_EXPR = 101;
    public const short VB_EXCL = 11;
    public const short IDENTIFIER = 103;

    /// <summary>
    /// The set includes DICTIONARY_ACCESS_EXPRESSION, so a chain such as a!b!c nests: the outer
    /// node's base expression is the inner a!b node.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
      ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION);

    internal DictionaryAccessExpressionStub() : base(ElementType.DICTIONARY_ACCESS_EXPRESSION) {
    }
    /// <summary>
    /// Two Accept overloads serve the two visitor hierarchies: the ElementVisitor one for the
    /// semantic interface and the TreeNodeVisitor one for the syntax node interface.
    /// </summary>
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitDictionaryAccessExpression(this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitDictionaryAccessExpressionNode(this);
    }
    /// <summary>
    /// Identifier, EXCL token and primary-expression children get separate roles, so each getter
    /// finds only its own kind of child.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == ElementType.V_B_IDENTIFIER)
        return IDENTIFIER;

      if (child.type == TokenType.EXCL)
        return VB_EXCL;

      if (CHILD_ROLE_0[child.type])
        return BASE_EXPR;

      return 0;
    }
    /// <summary>
    /// The identifier after the '!' token, used as the dictionary key.
    /// </summary>
    public IVBIdentifierNode Argument {
      get {
        return (IVBIdentifierNode) FindChildByRole(IDENTIFIER);
      }
    }
    /// <summary>
    /// Returns the same child as BaseExpressionNode, viewed through the expression interface
    /// instead of the tree-node interface.
    /// </summary>
    public IPrimaryExpression BaseExpression {
      get {
        return (IPrimaryExpression) FindChildByRole(BASE_EXPR);
      }
    }
    public IPrimaryExpressionNode BaseExpressionNode {
      get {
        return (IPrimaryExpressionNode) FindChildByRole(BASE_EXPR);
      }
    }
    public ITokenNode ExclSign {
      get {
        return (ITokenNode) FindChildByRole(VB_EXCL);
      }
    }
    #region modification
    /// <summary>
    /// Sets or removes the identifier after '!'. A leading primary expression is skipped if there
    /// is one, then the '!' token must come next, otherwise null is returned with no change.
    /// </summary>
    public virtual IVBIdentifierNode SetArgument(IVBIdentifierNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement cur1 = null, cur0 = null, _param;
        cur0=GetNextFilteredChild(cur1);
        cur0=GetNextFilteredChild(cur1);
        // A base expression is optional. When the first child is not one, cur1 stays null and the
        // first child itself must be the EXCL token.
        if (cur0 != null && (
            cur0.type == ElementType.ADDRESS_OF_EXPRESSION ||
            cur0.type == ElementType.ARRAY_CREATION_EXPRESSION ||
            cur0.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
            cur0.type == ElementType.CAST_EXPRESSION ||
            cur0.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
            cur0.type == ElementType.GET_TYPE_EXPRESSION ||
            cur0.type == ElementType.INDEX_EXPRESSION ||
            cur0.type == ElementType.INSTANCE_EXPRESSION ||
            cur0.type == ElementType.LITERAL_EXPRESSION ||
            cur0.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
            cur0.type == ElementType.OBJECT_CREATION_EXPRESSION ||
            cur0.type == ElementType.PARENTHESIZED_EXPRESSION ||
            cur0.type == ElementType.REFERENCE_EXPRESSION
          )) {
            // Reads the first child again and checks it against the same set of types, then moves
            // cur1 onto it so the search continues after the base expression.
            cur0=GetNextFilteredChild(cur1);
            if (cur0 == null) return null;
            if (
              cur0.type==ElementType.OBJECT_CREATION_EXPRESSION||
              cur0.type==ElementType.REFERENCE_EXPRESSION||
              cur0.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION||
              cur0.type==ElementType.CAST_EXPRESSION||
              cur0.type==ElementType.INDEX_EXPRESSION||
              cur0.type==ElementType.DICTIONARY_ACCESS_EXPRESSION||
              cur0.type==ElementType.GET_TYPE_EXPRESSION||
              cur0.type==ElementType.PARENTHESIZED_EXPRESSION||
              cur0.type==ElementType.INSTANCE_EXPRESSION||
              cur0.type==ElementType.ARRAY_CREATION_EXPRESSION||
              cur0.type==ElementType.LITERAL_EXPRESSION||
              cur0.type==ElementType.NAMESPACE_PREFIX_EXPRESSION||
              cur0.type==ElementType.ADDRESS_OF_EXPRESSION
            ) {
              cur1=cur0;
            } else return null;
        }
        // For example, in d!key the cursor reaches d, then '!', and the identifier position
        // follows. A node with no '!' at this point is left untouched.
        if ((cur0 = GetNextFilteredChild(cur1)) == null) return null;
        if (cur0.type==TokenType.EXCL) {
          cur1=cur0;
        } else return null;
        // Same three cases as for the Inherits type: append after '!', replace or delete an
        // existing identifier, or insert before an unexpected child.
        if((cur0 = GetNextFilteredChild(cur1)) == null) {
          if(param==null) return null;
          _param=(TreeElement) param;
          _param = (TreeElement) ModificationUtil.AddChildAfter((ITreeNode) this, (ITreeNode) cur1, (ITreeNode) _param);
          return (IVBIdentifierNode) _param;
        }
        else if (cur0.type==ElementType.V_B_IDENTIFIER) {
          _param =(TreeElement) param;
          if (_param != null) {
           cur1 = (TreeElement) ModificationUtil.ReplaceChild(
              (ITreeNode) cur0, 
              (ITreeNode) _param);
            return (IVBIdentifierNode) cur1;
          } else {
            cur1 = GetNextFilteredChild(cur0);
            ModificationUtil.DeleteChild((ITreeNode) cur0);
            return (IVBIdentifierNode) null;
          }
        }else{
          if(param==null) return null;
          _param=(TreeElement) param;
          _param = (TreeElement) ModificationUtil.AddChildBefore(
            (ITreeNode) cur0,
             (ITreeNode) _param);
          return (IVBIdentifierNode) _param;
        }
      }
      #endregion
    }
    #region modification
    /// <summary>
    /// Sets or removes the leading base expression. No separator has to precede it, so the first
    /// filtered child is the only candidate for it.
    /// </summary>
    public virtual IPrimaryExpression SetBaseExpression(IPrimaryExpression param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement cur1 = null, cur0 = null, _param;
        cur0=GetNextFilteredChild(cur1);
        // An empty node: param is added with the still-null cursor as the anchor, and a null param
        // leaves nothing to do.
        if((cur0 = GetNextFilteredChild(cur1)) == null) {
          if(param==null) return null;
          _param=(TreeElement) param;
          _param = (TreeElement) ModificationUtil.AddChildAfter((ITreeNode) this, (ITreeNode) cur1, (ITreeNode) _param);
          return (IPrimaryExpression) _param;
        }
        else if (
          cur0.type==ElementType.OBJECT_CREATION_EXPRESSION||
          cur0.type==ElementType.REFERENCE_EXPRESSION||
          cur0.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION||
          cur0.type==ElementType.CAST_EXPRESSION||
          cur0.type==ElementType.INDEX_EXPRESSION||
          cur0.type==ElementType.DICTIONARY_ACCESS_EXPRESSION||
          cur0.type==ElementType.GET_TYPE_EXPRESSION||
          cur0.type==ElementType.PARENTHESIZED_EXPRESSION||
          cur0.type==ElementType.INSTANCE_EXPRESSION||
          cur0.type==ElementType.ARRAY_CREATION_EXPRESSION||
          cur0.type==ElementType.LITERAL_EXPRESSION||
          cur0.type==ElementType.NAMESPACE_PREFIX_EXPRESSION||
          cur0.type==ElementType.ADDRESS_OF_EXPRESSION
        ) {
          // Replacement keeps the '!' token and identifier that follow, so only the base part of
          // the expression changes.
          _param =(TreeElement) param;
          if (_param != null) {
            cur1 = (TreeElement) ModificationUtil.ReplaceChild(
              (ITreeNode) cur0, 
              (ITreeNode) _param);
            return (IPrimaryExpression) cur1;
          } else {
            cur1 = GetNextFilteredChild(cur0);
            ModificationUtil.DeleteChild((ITreeNode) cur0);
            return (IPrimaryExpression) null;
          }
        }else{
          // The first child is not a primary expression, for example a node that starts with '!',
          // so param is inserted in front of it and becomes the base.
          if(param==null) return null;
          _param=(TreeElement) param;
          _param = (TreeElement) ModificationUtil.AddChildBefore(
            (ITreeNode) cur0,
             (ITreeNode) _param);
          return (IPrimaryExpression) _param;
        }
      }
      #endregion
    }
    #region modification
    /// <summary>
    /// Same algorithm and same type checks as SetBaseExpression, typed for callers that work with
    /// the tree-node interface.
    /// </summary>
    public virtual IPrimaryExpressionNode SetBaseExpressionNode(IPrimaryExpressionNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement cur1 = null, cur0 = null, _param;
        cur0=GetNextFilteredChild(cur1);
        if((cur0 = GetNextFilteredChild(cur1)) == null) {
          if(param==null) return null;
          _param=(TreeElement) param;
          _param = (TreeElement) ModificationUtil.AddChildAfter((ITreeNode) this, (ITreeNode) cur1, (ITreeNode) _param);
          return (IPrimaryExpressionNode) _param;
        }
        else if (
          cur0.type==ElementType.OBJECT_CREATION_EXPRESSION||
          cur0.type==ElementType.REFERENCE_EXPRESSION||
          cur0.type==ElementType.BUILT_IN_TYPE_NAME_EXPRESSION||
          cur0.type==ElementType.CAST_EXPRESSION||
          cur0.type==ElementType.INDEX_EXPRESSION||
          cur0.type==ElementType.DICTIONARY_ACCESS_EXPRESSION||
          cur0.type==ElementType.GET_TYPE_EXPRESSION||
          cur0.type==ElementType.PARENTHESIZED_EXPRESSION||
          cur0.type==ElementType.INSTANCE_EXPRESSION||
          cur0.type==ElementType.ARRAY_CREATION_EXPRESSION||
          cur0.type==ElementType.LITERAL_EXPRESSION||
          cur0.type==ElementType.NAMESPACE_PREFIX_EXPRESSION||
          cur0.type==ElementType.ADDRESS_OF_EXPRESSION
        ) {
          _param =(TreeElement) param;
          if (_param != null) {
            cur1 = (TreeElement) ModificationUtil.ReplaceChild(
              (ITreeNode) cur0, 
              (ITreeNode) _param);
            return (IPrimaryExpressionNode) cur1;
          } else {
            cur1 = GetNextFilteredChild(cur0);
            ModificationUtil.DeleteChild((ITreeNode) cur0);
            return (IPrimaryExpressionNode) null;
          }
        }else{
          if(param==null) return null;
          _param=(TreeElement) param;
          _param = (TreeElement) ModificationUtil.AddChildBefore(
            (ITreeNode) cur0,
             (ITreeNode) _param);
          return (IPrimaryExpressionNode) _param;
        }
      }
      #endregion
    }
    /// <summary>
    /// Returns a fixed interface name rather than the source text, so the result identifies only
    /// the kind of node.
    /// </summary>
    public override string ToString() {
      return "IDictionaryAccessExpression";
    }
  }
}
