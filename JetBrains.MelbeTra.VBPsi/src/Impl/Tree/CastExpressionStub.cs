/*
 * Models a Visual Basic cast expression node in a syntax tree, covering DirectCast, TryCast, CType
 * and the C-prefixed conversion keywords. GetChildRole maps each child's token or element type to
 * a small role code, and the read-only properties fetch children by those codes. The setters walk
 * the filtered children in a fixed order: DirectCast keyword, left parenthesis, operand
 * expression, comma, then type usage. At the target position they replace, delete or insert the
 * child while holding a write lock. The two Accept overloads dispatch to element and tree-node
 * visitors.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  
  /// <summary>
  /// Every conversion keyword shares one role, so a single node class serves all cast forms, and
  /// callers tell them apart through Keyword.
  /// </summary>
  internal class CastExpressionStub : VBExpressionBase, ICastExpressionNode, ICastExpression {
    #region Node types section
    /// <summary>
    /// Role codes returned by GetChildRole and passed to FindChildByRole. Each of the 19 cast
    /// keywords maps to VB_KEYWORD, so Keyword returns whichever one is present.
    /// </summary>
    public const short VB_KEYWORD = 20;
    public const short VB_LPARENTH = 7;
    public const short EXPRESSION = 103;
    public const short VB_COMMA = 5;
    public const short VB_TYPE_USAGE = 30;
    public const short VB_RPARENTH = 8;
    #endregion
    
    /// <summary>
    /// Fixes the node's element type to CAST_EXPRESSION; the constructor is internal, so only code
    /// in this assembly creates instances.
    /// </summary>
    internal CastExpressionStub() : base(ElementType.CAST_EXPRESSION) {
    }

    /// <summary>
    /// Lets element visitors handle this node through their cast-expression callback.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
        visitor.VisitCastExpression(this);
    }

    /// <summary>
    /// Tree-node visitors get the node-level callback instead, which takes the same instance.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
        visitor.VisitCastExpressionNode(this);
    }
    
    /// <summary>
    /// The 30 expression element types accepted as the cast operand. The long type conditions in
    /// SetExpression and SetExpressionNode list the same 30 types, so adding an expression kind
    /// means updating all three places.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);
    /// <summary>
    /// The two type-usage kinds a cast's target type can take; SetType tests for the same pair.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_1 = new NodeTypeSet(ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE);
    
    /// <summary>
    /// Each test compares against a distinct token type or a set of element types that none of the
    /// keyword tests share, so the order of the checks does not change the result. For example, a
    /// DIRECTCAST_KEYWORD token yields 20, a REFERENCE_EXPRESSION yields 103, and a USER_TYPE_USAGE
    /// yields 30.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      
      if (child.type == TokenType.CTYPE_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.COBJ_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.DIRECTCAST_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CUSHORT_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CBOOL_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CCHAR_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CUINT_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CULNG_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CLNG_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CINT_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CSBYTE_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CSNG_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      // The operand check goes through the set instead of 30 separate comparisons; any listed
      // expression kind gets the EXPRESSION role.
      if (CHILD_ROLE_0[child.type]) return CastExpressionStub.EXPRESSION;
      if (child.type == TokenType.CSTR_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.RPARENTH) return CastExpressionStub.VB_RPARENTH;
      if (child.type == TokenType.CBYTE_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.COMMA) return CastExpressionStub.VB_COMMA;
      if (child.type == TokenType.LPARENTH) return CastExpressionStub.VB_LPARENTH;
      if (child.type == TokenType.TRYCAST_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CDEC_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CSHORT_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (child.type == TokenType.CDBL_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      if (CHILD_ROLE_1[child.type]) return CastExpressionStub.VB_TYPE_USAGE;
      if (child.type == TokenType.CDATE_KEYWORD) return CastExpressionStub.VB_KEYWORD;
      // Zero marks a child with none of the listed types.
      return 0;
    }

    /// <summary>
    /// Reads the separator child, which the setters expect between the operand and the target type.
    /// </summary>
    public ITokenNode Comma
    {
      get
      {
       return (ITokenNode) FindChildByRole(CastExpressionStub.VB_COMMA);
      }
    }
    
    
    /// <summary>
    /// Expression and ExpressionNode read the same child by the EXPRESSION role and differ only in
    /// the interface they cast it to.
    /// </summary>
    public IExpression Expression
    {
      get
      {
       return (IExpression) FindChildByRole(CastExpressionStub.EXPRESSION);
      }
    }
    
    public IExpressionNode ExpressionNode
    {
      get
      {
       return (IExpressionNode) FindChildByRole(CastExpressionStub.EXPRESSION);
      }
    }
    
    
    /// <summary>
    /// Returns the one conversion keyword child, whatever its kind, because all keyword tokens
    /// share VB_KEYWORD.
    /// </summary>
    public ITokenNode Keyword
    {
      get
      {
       return (ITokenNode) FindChildByRole(CastExpressionStub.VB_KEYWORD);
      }
    }
    
    
    public ITokenNode LPar
    {
      get
      {
       return (ITokenNode) FindChildByRole(CastExpressionStub.VB_LPARENTH);
      }
    }
    
    
    public ITokenNode RPar
    {
      get
      {
       return (ITokenNode) FindChildByRole(CastExpressionStub.VB_RPARENTH);
      }
    }
    
    
    /// <summary>
    /// Reads the target type child, tagged VB_TYPE_USAGE for either a predefined or a user type
    /// usage.
    /// </summary>
    public ITypeUsageNode Type
    {
      get
      {
       return (ITypeUsageNode) FindChildByRole(CastExpressionStub.VB_TYPE_USAGE);
      }
    }

    /// <summary>
    /// Sets the cast operand. The method changes the tree only when the first filtered child is the
    /// DirectCast keyword followed by a left parenthesis. It then replaces an existing operand,
    /// deletes it when param is null, or inserts param at the operand position. It returns the node
    /// now in the tree, or null when nothing was inserted or the operand was removed.
    /// </summary>
    public virtual IExpression SetExpression(IExpression param) {
      // The cookie is created from IsPhysical() and disposed in finally, so it is released even
      // when an edit throws.
      var cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement first = null;
        
        TreeElement next = GetNextFilteredChild(first);
        // Holds the node that ModificationUtil reports as placed in the tree. It stays null on
        // delete and on every early return, which is what the caller receives.
        TreeElement replaceChildRange = null;
        
        next = GetNextFilteredChild(first);
        // A leading TryCast, CType or C-prefixed keyword skips this whole block, so those forms
        // fall through and return null with the tree unchanged.
        if (next.type == TokenType.DIRECTCAST_KEYWORD) {
          // first is still null here, so this reads the leading child again; the check below then
          // advances first past the keyword.
          next = GetNextFilteredChild(first);
          if (next == null) return (IExpression) replaceChildRange;          
          if (next.type == TokenType.DIRECTCAST_KEYWORD)
            first = next;
          else return (IExpression) replaceChildRange;
          
          next = GetNextFilteredChild(first);
          if (next == null) return (IExpression) replaceChildRange;          
          // Without a left parenthesis right after the keyword, the method stops and edits
          // nothing.
          if (next.type == TokenType.LPARENTH)
            first = next;
          else return (IExpression) replaceChildRange;
          
          next = GetNextFilteredChild(first);
          // Nothing follows the parenthesis, so param is appended after it. A null param then has
          // nothing to remove, and the method returns null.
          if (next == null) {
            if (param == null) return null;
            replaceChildRange = first = ModificationUtil.AddChildAfter(this, first, (ITreeNode) param) as TreeElement;
          }
          else if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION) {
            
            // An existing operand is swapped for param, and the returned node becomes the result.
            if (param != null) replaceChildRange = first = ModificationUtil.ReplaceChild(next, (ITreeNode) param) as TreeElement;
            else {
              // The following sibling is captured before the delete, so the walk position does not
              // point at a removed node; the result stays null.
              first = GetNextFilteredChild(next);
              ModificationUtil.DeleteChild(next);
            }
          } else {
            // The child after the parenthesis is not an expression, for example the comma in
            // "DirectCast(, Integer)". The method inserts param before that child, and a null
            // param leaves the tree as it is.
            if (param == null) return null;
            replaceChildRange = ModificationUtil.AddChildBefore(next, (ITreeNode) param) as TreeElement;
            first = next;
          }
        }
        else if (next.type == TokenType.TRYCAST_KEYWORD || next.type == TokenType.CTYPE_KEYWORD || next.type == TokenType.CBOOL_KEYWORD || next.type == TokenType.CBYTE_KEYWORD || next.type == TokenType.CCHAR_KEYWORD || next.type == TokenType.CDATE_KEYWORD || next.type == TokenType.CDBL_KEYWORD || next.type == TokenType.CDEC_KEYWORD || next.type == TokenType.CINT_KEYWORD || next.type == TokenType.CLNG_KEYWORD || next.type == TokenType.COBJ_KEYWORD || next.type == TokenType.CSBYTE_KEYWORD || next.type == TokenType.CSHORT_KEYWORD || next.type == TokenType.CSNG_KEYWORD || next.type == TokenType.CSTR_KEYWORD || next.type == TokenType.CUINT_KEYWORD || next.type == TokenType.CULNG_KEYWORD || next.type == TokenType.CUSHORT_KEYWORD) return (IExpression) replaceChildRange;
        
        // Every path that made no insertion or replacement reaches here with replaceChildRange
        // still null.
        return (IExpression) replaceChildRange;
      }
      finally {
        // Releasing the cookie last keeps the lock held across every modification above.
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Follows the same walk and outcomes as SetExpression, typed for IExpressionNode; param goes
    /// to ModificationUtil without the ITreeNode cast. A change to one walk needs the same change
    /// in the other.
    /// </summary>
    public virtual IExpressionNode SetExpressionNode(IExpressionNode param) {
      var cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement first = null;
        
        TreeElement next = GetNextFilteredChild(first);
        TreeElement replaceChildRange = null;
        
        next = GetNextFilteredChild(first);
        // As in SetExpression, only the DirectCast layout is edited, and any other first child
        // returns null.
        if (next.type == TokenType.DIRECTCAST_KEYWORD) {
          next = GetNextFilteredChild(first);
          if (next == null) return (IExpressionNode) replaceChildRange;          
          if (next.type == TokenType.DIRECTCAST_KEYWORD)
            first = next;
          else return (IExpressionNode) replaceChildRange;
          
          next = GetNextFilteredChild(first);
          if (next == null) return (IExpressionNode) replaceChildRange;          
          if (next.type == TokenType.LPARENTH)
            first = next;
          else return (IExpressionNode) replaceChildRange;
          
          next = GetNextFilteredChild(first);
          // An empty slot after the parenthesis gets param appended, while a null param returns
          // null.
          if (next == null) {
            if (param == null) return null;
            replaceChildRange = first = ModificationUtil.AddChildAfter(this, first, param) as TreeElement;
          }
          else if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION) {
            
            if (param != null) replaceChildRange = first = ModificationUtil.ReplaceChild(next, param) as TreeElement;
            else {
              // The sibling is read before deletion, as in SetExpression.
              first = GetNextFilteredChild(next);
              ModificationUtil.DeleteChild(next);
            }
          } else {
            // Here param goes in front of the non-expression child that occupies the operand slot.
            if (param == null) return null;
            replaceChildRange = ModificationUtil.AddChildBefore(next, param) as TreeElement;
            first = next;
          }
        }
        else if (next.type == TokenType.TRYCAST_KEYWORD || next.type == TokenType.CTYPE_KEYWORD || next.type == TokenType.CBOOL_KEYWORD || next.type == TokenType.CBYTE_KEYWORD || next.type == TokenType.CCHAR_KEYWORD || next.type == TokenType.CDATE_KEYWORD || next.type == TokenType.CDBL_KEYWORD || next.type == TokenType.CDEC_KEYWORD || next.type == TokenType.CINT_KEYWORD || next.type == TokenType.CLNG_KEYWORD || next.type == TokenType.COBJ_KEYWORD || next.type == TokenType.CSBYTE_KEYWORD || next.type == TokenType.CSHORT_KEYWORD || next.type == TokenType.CSNG_KEYWORD || next.type == TokenType.CSTR_KEYWORD || next.type == TokenType.CUINT_KEYWORD || next.type == TokenType.CULNG_KEYWORD || next.type == TokenType.CUSHORT_KEYWORD) return (IExpressionNode) replaceChildRange;
        
        return (IExpressionNode) replaceChildRange;
      }
      finally {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Sets the target type of a DirectCast. The walk continues past the keyword, the left
    /// parenthesis, an existing operand and the comma before acting. For "DirectCast(x, Integer)"
    /// it stops on the PREDEFINED_TYPE_USAGE and replaces it with param. For "DirectCast(x)" it
    /// finds the right parenthesis where a comma should be and returns null without editing.
    /// </summary>
    public virtual ITypeUsageNode SetType(ITypeUsageNode param) {
      // The lock is taken before the first child is read and held until finally.
      var cookie = WriteLockCookie.Create(IsPhysical());
      try {
        TreeElement first = null;
        
        TreeElement next = GetNextFilteredChild(first);
        TreeElement replaceChildRange = null;
        
        next = GetNextFilteredChild(first);
        if (next.type == TokenType.DIRECTCAST_KEYWORD) {
          next = GetNextFilteredChild(first);
          if (next == null) return (ITypeUsageNode) replaceChildRange;          
          if (next.type == TokenType.DIRECTCAST_KEYWORD)
            first = next;
          else return (ITypeUsageNode) replaceChildRange;
          
          next = GetNextFilteredChild(first);
          if (next == null) return (ITypeUsageNode) replaceChildRange;          
          if (next.type == TokenType.LPARENTH)
            first = next;
          else return (ITypeUsageNode) replaceChildRange;
          
          next = GetNextFilteredChild(first);
          // A type can be set only when an operand expression is already present; an empty or
          // non-expression slot ends the walk with null.
          if (next == null) return (ITypeUsageNode) replaceChildRange;          
          if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION) 
            first = next;
          else return (ITypeUsageNode) replaceChildRange;
          
          next = GetNextFilteredChild(first);
          if (next == null) return (ITypeUsageNode) replaceChildRange;          
          // The comma must already exist; this method never inserts one.
          if (next.type == TokenType.COMMA)
            first = next;
          else return (ITypeUsageNode) replaceChildRange;
          
          next = GetNextFilteredChild(first);
          // Nothing after the comma, so param is appended there, or null is returned for a null
          // param.
          if (next == null) {
            if (param == null) return null;
            replaceChildRange = first = ModificationUtil.AddChildAfter(this, first, param) as TreeElement;
          }
          else if (next.type == ElementType.USER_TYPE_USAGE || next.type == ElementType.PREDEFINED_TYPE_USAGE) {
            
            // Replaces an existing predefined or user type usage, or deletes it after recording
            // the following sibling when param is null.
            if (param != null) replaceChildRange = first = ModificationUtil.ReplaceChild(next, param) as TreeElement;
            else {
              first = GetNextFilteredChild(next);
              ModificationUtil.DeleteChild(next);
            }
          } else {
            if (param == null) return null;
            // Another child sits where the type belongs, for example the right parenthesis in
            // "DirectCast(x, )", so param is inserted before it.
            replaceChildRange = ModificationUtil.AddChildBefore(next, param) as TreeElement;
            first = next;
          }
        }
        else if (next.type == TokenType.TRYCAST_KEYWORD || next.type == TokenType.CTYPE_KEYWORD || next.type == TokenType.CBOOL_KEYWORD || next.type == TokenType.CBYTE_KEYWORD || next.type == TokenType.CCHAR_KEYWORD || next.type == TokenType.CDATE_KEYWORD || next.type == TokenType.CDBL_KEYWORD || next.type == TokenType.CDEC_KEYWORD || next.type == TokenType.CINT_KEYWORD || next.type == TokenType.CLNG_KEYWORD || next.type == TokenType.COBJ_KEYWORD || next.type == TokenType.CSBYTE_KEYWORD || next.type == TokenType.CSHORT_KEYWORD || next.type == TokenType.CSNG_KEYWORD || next.type == TokenType.CSTR_KEYWORD || next.type == TokenType.CUINT_KEYWORD || next.type == TokenType.CULNG_KEYWORD || next.type == TokenType.CUSHORT_KEYWORD) return (ITypeUsageNode) replaceChildRange;
        
        // Every path that made no insertion or replacement reaches here with null.
        return (ITypeUsageNode) replaceChildRange;
      }
      finally {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Returns the fixed interface name instead of source text, so debug output shows only the node
    /// kind.
    /// </summary>
    public override string ToString() {
      return "ICastExpression";
    }
  }
    
}
