/*
 * Implements the syntax-tree node for one Visual Basic parameter declaration: attributes, the
 * ByVal/ByRef/Optional/ParamArray modifiers, the name, array modifiers, an As clause with a type,
 * and an "=" default value. GetChildRole tags each child node with a role number, and the
 * read-only properties find children by that role, so the two must stay in step. Each Set method
 * takes the write lock and walks the children in declaration order, moving an anchor past the
 * parts before its target. It then replaces, deletes or inserts the target child and returns the
 * node now in that slot.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

#pragma warning disable 108,114

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Readers reach the children only through roles, so a child whose type GetChildRole does not
  /// list is never returned by any accessor.
  /// </summary>
  internal abstract class ParameterDeclarationStub : VBCachedDeclarationBase, IParameterDeclarationNode, IParameterDeclaration
  {
    /// <summary>
    /// Role numbers that GetChildRole hands out and the accessors ask for; role 0 is what unlisted
    /// children get, so none of these may be 0, and each distinct part needs its own number.
    /// </summary>
    public const short VB_ATTRIBUTE_LIST = 31;
    /// <summary>
    /// Shared by all four modifier keywords, which is why Modifier returns an array while the other
    /// accessors return a single node.
    /// </summary>
    public const short VB_MODIFIER = 35;
    public const short VB_NAME = 37;
    public const short VB_ARRAY_MODIFIERS_LIST = 36;
    /// <summary>
    /// Used both as a role number and, in the setters, compared through TokenType.AS_KEYWORD; the
    /// two identifiers are different things that share a name.
    /// </summary>
    public const short AS_KEYWORD = 108;
    public const short VB_TYPE_USAGE = 30;
    public const short VB_EQ = 2;
    public const short VB_INITIALIZER = 34;
    
    /// <summary>
    /// Fixes the node's element type, which the base declaration class receives and which the
    /// visitors below rely on to treat this node as a parameter declaration.
    /// </summary>
    public ParameterDeclarationStub() : base(ElementType.PARAMETER_DECLARATION)
    {
    }
    
    /// <summary>
    /// Double dispatch: the semantic visitor gets this node through its parameter-declaration
    /// callback rather than a generic one.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitParameterDeclaration(this);
    }
    
    /// <summary>
    /// Same dispatch for visitors that walk raw tree nodes, routed to the node-level callback.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitParameterDeclarationNode(this);
    }
    
    /// <summary>
    /// Maps a child's element or token type to a role; the first matching test wins, and anything
    /// unlisted (whitespace, comments, error elements) gets 0 and is invisible to the accessors.
    /// Example: a ByRef token returns VB_MODIFIER (35); a LITERAL_EXPRESSION child misses all the
    /// single-type tests, is found in CHILD_ROLE_0 and returns VB_INITIALIZER (34).
    /// </summary>
    public override short GetChildRole(TreeElement child) 
    {
      if (child.type == TokenType.OPTIONAL_KEYWORD) return VB_MODIFIER;
      if (child.type == TokenType.EQ) return VB_EQ;
      if (child.type == ElementType.V_B_IDENTIFIER) return VB_NAME;
      if (child.type == TokenType.AS_KEYWORD) return AS_KEYWORD;
      if (child.type == TokenType.BYREF_KEYWORD) return VB_MODIFIER;
      if (child.type == ElementType.ATTRIBUTE_LIST) return VB_ATTRIBUTE_LIST;
      if (child.type == ElementType.ARRAY_MODIFIERS_LIST) return VB_ARRAY_MODIFIERS_LIST;
      // Any of the expression types listed in CHILD_ROLE_0 counts as the default value, so a new
      // expression kind must be added there and in the setter type checks, or it gets no role.
      if (CHILD_ROLE_0[child.type]) return VB_INITIALIZER;
      // Both user-defined and predefined type usages share one role, so Type returns whichever of
      // the two is present.
      if (CHILD_ROLE_1[child.type]) return VB_TYPE_USAGE;
      if (child.type == TokenType.PARAMARRAY_KEYWORD) return VB_MODIFIER;
      if (child.type == TokenType.BYVAL_KEYWORD) return VB_MODIFIER;
      // Zero is the "no role" answer for every child type not matched above.
      return 0;
    }
    #region Role based accessors
    
    /// <summary>
    /// Each accessor asks the base class for the child tagged with the matching role and casts it
    /// to the node interface; the cast holds only while GetChildRole gives that role to children of
    /// the matching kind.
    /// </summary>
    public IArrayModifiersListNode ArrayModifiersList
    {
      get
      {
        return (IArrayModifiersListNode) FindChildByRole(VB_ARRAY_MODIFIERS_LIST);
      }
    }
    
    public ITokenNode AsKeyword
    {
      get
      {
        return (ITokenNode) FindChildByRole(AS_KEYWORD);
      }
    }
    
    /// <summary>
    /// DefaultInitializer and DefaultInitializerNode read the same VB_INITIALIZER child, once as a
    /// semantic expression and once as a tree node.
    /// </summary>
    public IExpression DefaultInitializer
    {
      get
      {
        return (IExpression) FindChildByRole(VB_INITIALIZER);
      }
    }
    
    public IExpressionNode DefaultInitializerNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(VB_INITIALIZER);
      }
    }
    
    public ITokenNode EqSign
    {
      get
      {
        return (ITokenNode) FindChildByRole(VB_EQ);
      }
    }
    
    /// <summary>
    /// Several tokens can share VB_MODIFIER, for instance Optional ByVal, so all of them are
    /// collected; the empty token array is passed to FindChildrenByRole as the value for the
    /// no-modifier case.
    /// </summary>
    public ITokenNode[] Modifier
    {
      get
      {
        return (ITokenNode[]) FindChildrenByRole(VB_MODIFIER, EmptyArrays.EMPTY_ITokenNode);
      }
    }
    
    public IVBIdentifierNode Name
    {
      get
      {
        return (IVBIdentifierNode) FindChildByRole(VB_NAME);
      }
    }
    
    public ITypeUsageNode Type
    {
      get
      {
        return (ITypeUsageNode) FindChildByRole(VB_TYPE_USAGE);
      }
    }
    
    /// <summary>
    /// The lower-case property name stands as declared; SetattributeList below is its setter.
    /// </summary>
    public IAttributeListNode attributeList
    {
      get
      {
        return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST);
      }
    }
    
    
    #endregion
    #region Generated setters
    // MelbeTra disable RedundantCast
    public virtual IArrayModifiersListNode SetArrayModifiersList(IArrayModifiersListNode param) 
    {
      // Every setter below follows this pattern: a write-lock cookie created from IsPhysical()
      // wraps the whole edit and is released by the using block, even when the method returns
      // early.
      using(WriteLockCookie.Create(IsPhysical()))
      {
        // anchor is the last child confirmed so far, and lookups start after it; next holds the
        // node to return and stays null unless a child is added or replaced.
        TreeElement anchor=null;
        TreeElement first=GetNextFilteredChild(anchor);
        TreeElement next=null;
        #region Generate VB_ATTRIBUTE_LIST
        // Optional leading attribute list: if one is present the anchor moves onto it; if absent
        // the anchor stays where it was.
        first = GetNextFilteredChild(anchor);
        if (first != null && first.type == ElementType.ATTRIBUTE_LIST) {
          first = GetNextFilteredChild(anchor);
          if (first == null) return null;
          else if (first.type == ElementType.ATTRIBUTE_LIST) anchor = first; 
          else return (IArrayModifiersListNode) next;
        }
        #endregion
        #region Generate VB_MODIFIER
        // Skips any run of modifier keywords: each pass re-reads the child after the anchor,
        // checks which keyword it is and moves the anchor onto it, so "Optional ByVal" moves the
        // anchor twice. The loop stops at the first child that is not a modifier.
        first = GetNextFilteredChild(anchor);
        while (first != null && (first.type == TokenType.BYREF_KEYWORD || first.type == TokenType.BYVAL_KEYWORD || first.type == TokenType.OPTIONAL_KEYWORD || first.type == TokenType.PARAMARRAY_KEYWORD))
        {
          first = GetNextFilteredChild(anchor);
          if (first.type == TokenType.BYVAL_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IArrayModifiersListNode) next;
            if (first.type == TokenType.BYVAL_KEYWORD) anchor = first;
            else return (IArrayModifiersListNode) next;
          }
          else if (first.type == TokenType.BYREF_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IArrayModifiersListNode) next;
            if (first.type == TokenType.BYREF_KEYWORD) anchor = first;
            else return (IArrayModifiersListNode) next;
          }
          else if (first.type == TokenType.OPTIONAL_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IArrayModifiersListNode) next;
            if (first.type == TokenType.OPTIONAL_KEYWORD) anchor = first;
            else return (IArrayModifiersListNode) next;
          }
          else if (first.type == TokenType.PARAMARRAY_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IArrayModifiersListNode) next;
            if (first.type == TokenType.PARAMARRAY_KEYWORD) anchor = first;
            else return (IArrayModifiersListNode) next;
          }
          else {
            return null;
          }
          first = GetNextFilteredChild(anchor);
        }
        #endregion
        #region Generate VB_NAME
        // The name is required before the array modifiers; with no identifier here the method
        // returns next, which is still null, and changes nothing.
        first = GetNextFilteredChild(anchor);
        if (first == null) return (IArrayModifiersListNode) next;
        if (first.type == ElementType.V_B_IDENTIFIER) anchor = first; 
        else return (IArrayModifiersListNode) next;
        #endregion
        #region Generate VB_ARRAY_MODIFIERS_LIST
        // Nothing after the name: a null param means there is nothing to do, otherwise the new
        // list is added right after the anchor and returned.
        first = GetNextFilteredChild(anchor);
        if (first == null) {
          if (param == null) return null;
          next = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else if (first.type == ElementType.ARRAY_MODIFIERS_LIST) 
        {
          if (param != null) {
            next = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, (ITreeNode) param);
          } else {
            anchor = GetNextFilteredChild(first);
            ModificationUtil.DeleteChild(first);
          }
        } else {
          // Some other child follows the name (for example the As keyword): the new list is
          // inserted before it, keeping the list between the name and the type.
          if (param == null) return null;
          next = (TreeElement) ModificationUtil.AddChildBefore(first, (ITreeNode) param);
          anchor = first;
        }
        #endregion
        return (IArrayModifiersListNode) next;
      }
    }
    
    /// <summary>
    /// Walks past attributes, modifiers, name, array modifiers and an optional As-plus-type clause,
    /// then handles the "=" token and the expression after it. Example: for "ByVal x As Integer =
    /// 5" with a new expression, the anchor ends on "=", the literal 5 matches the expression types
    /// and is replaced, and the new node is returned.
    /// </summary>
    public virtual IExpression SetDefaultInitializer(IExpression param) 
    {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor=null;
        TreeElement first=GetNextFilteredChild(anchor);
        TreeElement next=null;
        #region Generate VB_ATTRIBUTE_LIST
        // Same attribute and modifier skipping as in SetArrayModifiersList; any unexpected child
        // here makes the method return null without editing.
        first = GetNextFilteredChild(anchor);
        if (first != null && first.type == ElementType.ATTRIBUTE_LIST) {
          first = GetNextFilteredChild(anchor);
          if (first == null) return (IExpression) next;
          else if (first.type == ElementType.ATTRIBUTE_LIST) anchor = first; 
          else return (IExpression) next;
        }
        #endregion
        #region Generate VB_MODIFIER
        first = GetNextFilteredChild(anchor);
        while (first != null && (first.type == TokenType.BYREF_KEYWORD || first.type == TokenType.BYVAL_KEYWORD || first.type == TokenType.OPTIONAL_KEYWORD || first.type == TokenType.PARAMARRAY_KEYWORD))
        {
          first = GetNextFilteredChild(anchor);
          if (first.type == TokenType.BYVAL_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IExpression) next;
            if (first.type == TokenType.BYVAL_KEYWORD) anchor = first;
            else return (IExpression) next;
          }
          else if (first.type == TokenType.BYREF_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IExpression) next;
            if (first.type == TokenType.BYREF_KEYWORD) anchor = first;
            else return (IExpression) next;
          }
          else if (first.type == TokenType.OPTIONAL_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IExpression) next;
            if (first.type == TokenType.OPTIONAL_KEYWORD) anchor = first;
            else return (IExpression) next;
          }
          else if (first.type == TokenType.PARAMARRAY_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IExpression) next;
            if (first.type == TokenType.PARAMARRAY_KEYWORD) anchor = first;
            else return (IExpression) next;
          }
          else {
            return null;
          }
          first = GetNextFilteredChild(anchor);
        }
        #endregion
        #region Generate VB_NAME
        // A missing or non-identifier name stops the walk with a null result, so a default value
        // is never attached to a nameless declaration.
        first = GetNextFilteredChild(anchor);
        if (first == null) return (IExpression) next;
        if (first.type == ElementType.V_B_IDENTIFIER) anchor = first; 
        else return (IExpression) next;
        #endregion
        #region Generate VB_ARRAY_MODIFIERS_LIST
        first = GetNextFilteredChild(anchor);
        // Array modifiers are optional here and only passed over; the anchor moves onto them when
        // present.
        if (first != null && first.type == ElementType.ARRAY_MODIFIERS_LIST) {
          first = GetNextFilteredChild(anchor);
          if (first == null) return (IExpression) next;
          if (first.type == ElementType.ARRAY_MODIFIERS_LIST) anchor = first;
          else return (IExpression) next;
        }
        #endregion
        #region Generate AS_KEYWORD
        first = GetNextFilteredChild(anchor);
        // The As keyword and its type usage are skipped as a pair: once As is found, a user or
        // predefined type usage must follow it, or the method returns null.
        if (first != null && first.type == TokenType.AS_KEYWORD) {
          first = GetNextFilteredChild(anchor);
          if (first == null) return (IExpression) next;
          if (first.type == TokenType.AS_KEYWORD) anchor = first;
          else return (IExpression) next;
          #region Generate VB_TYPE_USAGE
          first = GetNextFilteredChild(anchor);
          if (first == null) return (IExpression) next;
          if (first.type == ElementType.USER_TYPE_USAGE || first.type == ElementType.PREDEFINED_TYPE_USAGE) anchor = first; 
          else return (IExpression) next;
          #endregion
        }
        #endregion
        #region Generate VB_EQ
        // When no child follows, an error element from TreeElementFactory is inserted after the
        // anchor in the place of "=", and the new expression is then appended after it.
        first = GetNextFilteredChild(anchor);
        if (first == null) {
          next = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) TreeElementFactory.CreateErrorElement(string.Empty));
        }
        else if (first.type == TokenType.EQ)
        {
          if (param != null) {
            anchor = first;
          } else {
            ModificationUtil.DeleteChild(first);
          }
        } else {
          return (IExpression) next;
        }
        #endregion
        #region Generate VB_INITIALIZER
        // Handles the expression slot in the same three cases as the other setters: append when
        // nothing follows, replace or delete a recognised expression, or insert before an
        // unrecognised child.
        first = GetNextFilteredChild(anchor);
        if (first == null) {
          if (param == null) return null;
          next = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else if (first.type == ElementType.OBJECT_CREATION_EXPRESSION || first.type == ElementType.LOGICAL_XOR_EXPRESSION || first.type == ElementType.UNARY_NEGATION_EXPRESSION || first.type == ElementType.INDEX_EXPRESSION || first.type == ElementType.CONCATENATION_EXPRESSION || first.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || first.type == ElementType.IS_EXPRESSION || first.type == ElementType.INTEGER_DIVISION_EXPRESSION || first.type == ElementType.PARENTHESIZED_EXPRESSION || first.type == ElementType.MODULUS_EXPRESSION || first.type == ElementType.LOGICAL_OR_EXPRESSION || first.type == ElementType.IS_NOT_EXPRESSION || first.type == ElementType.ADDRESS_OF_EXPRESSION || first.type == ElementType.RELATIONAL_EXPRESSION || first.type == ElementType.MULTIPLICATIVE_EXPRESSION || first.type == ElementType.EXPONENTIATION_EXPRESSION || first.type == ElementType.LOGICAL_NOT_EXPRESSION || first.type == ElementType.REFERENCE_EXPRESSION || first.type == ElementType.TYPE_OF_IS_EXPRESSION || first.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || first.type == ElementType.CAST_EXPRESSION || first.type == ElementType.LOGICAL_AND_EXPRESSION || first.type == ElementType.GET_TYPE_EXPRESSION || first.type == ElementType.SHIFT_EXPRESSION || first.type == ElementType.INSTANCE_EXPRESSION || first.type == ElementType.ARRAY_CREATION_EXPRESSION || first.type == ElementType.LITERAL_EXPRESSION || first.type == ElementType.ADDITIVE_EXPRESSION || first.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || first.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null) {
            next = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, (ITreeNode) param);
          } else {
            anchor = GetNextFilteredChild(first);
            ModificationUtil.DeleteChild(first);
          }
        } else {
          // With a null param and an unrecognised child in the slot there is nothing to remove, so
          // null is returned.
          if (param == null) return null;
          next = (TreeElement) ModificationUtil.AddChildBefore(first, (ITreeNode) param);
          anchor = first;
        }
        #endregion
        // Returns the replaced or inserted expression, or null when the value was removed.
        return (IExpression) next;
      }
    }
    
    /// <summary>
    /// Same walk and edit as SetDefaultInitializer, typed for tree nodes; both setters write the
    /// same VB_INITIALIZER slot, so a call to one overwrites a value set through the other.
    /// </summary>
    public virtual IExpressionNode SetDefaultInitializerNode(IExpressionNode param) 
    {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor=null;
        TreeElement first=GetNextFilteredChild(anchor);
        TreeElement next=null;
        #region Generate VB_ATTRIBUTE_LIST
        // Leading attribute list and modifier run are skipped exactly as in SetDefaultInitializer.
        first = GetNextFilteredChild(anchor);
        if (first != null && first.type == ElementType.ATTRIBUTE_LIST) {
          first = GetNextFilteredChild(anchor);
          if (first == null) return (IExpressionNode) next;
          else if (first.type == ElementType.ATTRIBUTE_LIST) anchor = first; 
          else return (IExpressionNode) next;
        }
        #endregion
        #region Generate VB_MODIFIER
        first = GetNextFilteredChild(anchor);
        while (first != null && (first.type == TokenType.BYREF_KEYWORD || first.type == TokenType.BYVAL_KEYWORD || first.type == TokenType.OPTIONAL_KEYWORD || first.type == TokenType.PARAMARRAY_KEYWORD))
        {
          first = GetNextFilteredChild(anchor);
          if (first.type == TokenType.BYVAL_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IExpressionNode) next;
            if (first.type == TokenType.BYVAL_KEYWORD) anchor = first;
            else return (IExpressionNode) next;
          }
          else if (first.type == TokenType.BYREF_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IExpressionNode) next;
            if (first.type == TokenType.BYREF_KEYWORD) anchor = first;
            else return (IExpressionNode) next;
          }
          else if (first.type == TokenType.OPTIONAL_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IExpressionNode) next;
            if (first.type == TokenType.OPTIONAL_KEYWORD) anchor = first;
            else return (IExpressionNode) next;
          }
          else if (first.type == TokenType.PARAMARRAY_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IExpressionNode) next;
            if (first.type == TokenType.PARAMARRAY_KEYWORD) anchor = first;
            else return (IExpressionNode) next;
          }
          else {
            return null;
          }
          first = GetNextFilteredChild(anchor);
        }
        #endregion
        #region Generate VB_NAME
        // Name and optional array modifiers must come before the default value; a mismatch returns
        // null.
        first = GetNextFilteredChild(anchor);
        if (first == null) return (IExpressionNode) next;
        if (first.type == ElementType.V_B_IDENTIFIER) anchor = first; 
        else return (IExpressionNode) next;
        #endregion
        #region Generate VB_ARRAY_MODIFIERS_LIST
        first = GetNextFilteredChild(anchor);
        if (first != null && first.type == ElementType.ARRAY_MODIFIERS_LIST) {
          first = GetNextFilteredChild(anchor);
          if (first == null) return (IExpressionNode) next;
          if (first.type == ElementType.ARRAY_MODIFIERS_LIST) anchor = first;
          else return (IExpressionNode) next;
        }
        #endregion
        #region Generate AS_KEYWORD
        // The As-plus-type pair is passed over only when As is present; a missing type after As
        // stops the method.
        first = GetNextFilteredChild(anchor);
        if (first != null && first.type == TokenType.AS_KEYWORD) {
          first = GetNextFilteredChild(anchor);
          if (first == null) return (IExpressionNode) next;
          if (first.type == TokenType.AS_KEYWORD) anchor = first;
          else return (IExpressionNode) next;
          #region Generate VB_TYPE_USAGE
          first = GetNextFilteredChild(anchor);
          if (first == null) return (IExpressionNode) next;
          if (first.type == ElementType.USER_TYPE_USAGE || first.type == ElementType.PREDEFINED_TYPE_USAGE) anchor = first; 
          else return (IExpressionNode) next;
          #endregion
        }
        #endregion
        #region Generate VB_EQ
        // Same handling of the "=" slot: an error element is inserted when nothing follows, an
        // existing "=" is kept or deleted according to param, and any other child ends the method.
        first = GetNextFilteredChild(anchor);
        if (first == null) {
          next = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) TreeElementFactory.CreateErrorElement(string.Empty));
        }
        else if (first.type == TokenType.EQ)
        {
          if (param != null) {
            anchor = first;
          } else {
            ModificationUtil.DeleteChild(first);
          }
        } else {
          return (IExpressionNode) next;
        }
        #endregion
        #region Generate VB_INITIALIZER
        // The expression slot is replaced, deleted, appended or inserted before the child found
        // there, as in SetDefaultInitializer.
        first = GetNextFilteredChild(anchor);
        if (first == null) {
          if (param == null) return null;
          next = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else if (first.type == ElementType.OBJECT_CREATION_EXPRESSION || first.type == ElementType.LOGICAL_XOR_EXPRESSION || first.type == ElementType.UNARY_NEGATION_EXPRESSION || first.type == ElementType.INDEX_EXPRESSION || first.type == ElementType.CONCATENATION_EXPRESSION || first.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || first.type == ElementType.IS_EXPRESSION || first.type == ElementType.INTEGER_DIVISION_EXPRESSION || first.type == ElementType.PARENTHESIZED_EXPRESSION || first.type == ElementType.MODULUS_EXPRESSION || first.type == ElementType.LOGICAL_OR_EXPRESSION || first.type == ElementType.IS_NOT_EXPRESSION || first.type == ElementType.ADDRESS_OF_EXPRESSION || first.type == ElementType.RELATIONAL_EXPRESSION || first.type == ElementType.MULTIPLICATIVE_EXPRESSION || first.type == ElementType.EXPONENTIATION_EXPRESSION || first.type == ElementType.LOGICAL_NOT_EXPRESSION || first.type == ElementType.REFERENCE_EXPRESSION || first.type == ElementType.TYPE_OF_IS_EXPRESSION || first.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || first.type == ElementType.CAST_EXPRESSION || first.type == ElementType.LOGICAL_AND_EXPRESSION || first.type == ElementType.GET_TYPE_EXPRESSION || first.type == ElementType.SHIFT_EXPRESSION || first.type == ElementType.INSTANCE_EXPRESSION || first.type == ElementType.ARRAY_CREATION_EXPRESSION || first.type == ElementType.LITERAL_EXPRESSION || first.type == ElementType.ADDITIVE_EXPRESSION || first.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || first.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null) {
            next = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, (ITreeNode) param);
          } else {
            anchor = GetNextFilteredChild(first);
            ModificationUtil.DeleteChild(first);
          }
        } else {
          if (param == null) return null;
          next = (TreeElement) ModificationUtil.AddChildBefore(first, (ITreeNode) param);
          anchor = first;
        }
        #endregion
        // The cast to IExpressionNode holds because next is either null or the node that was
        // passed in as param.
        return (IExpressionNode) next;
      }
    }
    
    /// <summary>
    /// Handles the name slot, which comes right after the attributes and modifiers. With a param,
    /// an existing identifier is replaced; with no children left it is appended; before any other
    /// child it is inserted. With a null param an existing identifier is deleted.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param) 
    {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor=null;
        TreeElement first=GetNextFilteredChild(anchor);
        TreeElement next=null;
        #region Generate VB_ATTRIBUTE_LIST
        // The attribute list and modifier run are passed over so the anchor sits just before where
        // the identifier belongs.
        first = GetNextFilteredChild(anchor);
        if (first != null && first.type == ElementType.ATTRIBUTE_LIST) {
          first = GetNextFilteredChild(anchor);
          if (first == null) return (IVBIdentifierNode) next;
          else if (first.type == ElementType.ATTRIBUTE_LIST) anchor = first; 
          else return (IVBIdentifierNode) next;
        }
        #endregion
        #region Generate VB_MODIFIER
        first = GetNextFilteredChild(anchor);
        while (first != null && (first.type == TokenType.BYREF_KEYWORD || first.type == TokenType.BYVAL_KEYWORD || first.type == TokenType.OPTIONAL_KEYWORD || first.type == TokenType.PARAMARRAY_KEYWORD))
        {
          first = GetNextFilteredChild(anchor);
          if (first.type == TokenType.BYVAL_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IVBIdentifierNode) next;
            if (first.type == TokenType.BYVAL_KEYWORD) anchor = first;
            else return (IVBIdentifierNode) next;
          }
          else if (first.type == TokenType.BYREF_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IVBIdentifierNode) next;
            if (first.type == TokenType.BYREF_KEYWORD) anchor = first;
            else return (IVBIdentifierNode) next;
          }
          else if (first.type == TokenType.OPTIONAL_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IVBIdentifierNode) next;
            if (first.type == TokenType.OPTIONAL_KEYWORD) anchor = first;
            else return (IVBIdentifierNode) next;
          }
          else if (first.type == TokenType.PARAMARRAY_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (IVBIdentifierNode) next;
            if (first.type == TokenType.PARAMARRAY_KEYWORD) anchor = first;
            else return (IVBIdentifierNode) next;
          }
          else {
            return null;
          }
          first = GetNextFilteredChild(anchor);
        }
        #endregion
        #region Generate VB_NAME
        first = GetNextFilteredChild(anchor);
        // No child after the modifiers: the new identifier is appended after the anchor, which is
        // null when the declaration has no attributes or modifiers either.
        if (first == null) {
          if (param == null) return null;
          next = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else if (first.type == ElementType.V_B_IDENTIFIER) 
        {
          if (param != null) {
            next = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, (ITreeNode) param);
          } else {
            // The anchor is moved past the identifier before it is deleted, so the anchor never
            // points at a removed node.
            anchor = GetNextFilteredChild(first);
            ModificationUtil.DeleteChild(first);
          }
        } else {
          // The child here is not an identifier, for example the As keyword, so the name is
          // inserted in front of it.
          if (param == null) return null;
          next = (TreeElement) ModificationUtil.AddChildBefore(first, (ITreeNode) param);
          anchor = first;
        }
        #endregion
        return (IVBIdentifierNode) next;
      }
    }
    
    /// <summary>
    /// Handles the As keyword and the type that follows the name and optional array modifiers.
    /// Example: "ByVal x As Object" with a new type finds As, keeps it as the anchor, and replaces
    /// the predefined type usage with param.
    /// </summary>
    public virtual ITypeUsageNode SetType(ITypeUsageNode param) 
    {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor=null;
        TreeElement first=GetNextFilteredChild(anchor);
        TreeElement next=null;
        #region Generate VB_ATTRIBUTE_LIST
        // Attributes, modifiers, the required name and optional array modifiers are walked exactly
        // as in the other setters.
        first = GetNextFilteredChild(anchor);
        if (first != null && first.type == ElementType.ATTRIBUTE_LIST) {
          first = GetNextFilteredChild(anchor);
          if (first == null) return (ITypeUsageNode) next;
          else if (first.type == ElementType.ATTRIBUTE_LIST) anchor = first; 
          else return (ITypeUsageNode) next;
        }
        #endregion
        #region Generate VB_MODIFIER
        first = GetNextFilteredChild(anchor);
        while (first != null && (first.type == TokenType.BYREF_KEYWORD || first.type == TokenType.BYVAL_KEYWORD || first.type == TokenType.OPTIONAL_KEYWORD || first.type == TokenType.PARAMARRAY_KEYWORD))
        {
          first = GetNextFilteredChild(anchor);
          if (first.type == TokenType.BYVAL_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (ITypeUsageNode) next;
            if (first.type == TokenType.BYVAL_KEYWORD) anchor = first;
            else return (ITypeUsageNode) next;
          }
          else if (first.type == TokenType.BYREF_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (ITypeUsageNode) next;
            if (first.type == TokenType.BYREF_KEYWORD) anchor = first;
            else return (ITypeUsageNode) next;
          }
          else if (first.type == TokenType.OPTIONAL_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (ITypeUsageNode) next;
            if (first.type == TokenType.OPTIONAL_KEYWORD) anchor = first;
            else return (ITypeUsageNode) next;
          }
          else if (first.type == TokenType.PARAMARRAY_KEYWORD) {
            first = GetNextFilteredChild(anchor);
            if (first == null) return (ITypeUsageNode) next;
            if (first.type == TokenType.PARAMARRAY_KEYWORD) anchor = first;
            else return (ITypeUsageNode) next;
          }
          else {
            return null;
          }
          first = GetNextFilteredChild(anchor);
        }
        #endregion
        #region Generate VB_NAME
        first = GetNextFilteredChild(anchor);
        if (first == null) return (ITypeUsageNode) next;
        if (first.type == ElementType.V_B_IDENTIFIER) anchor = first; 
        else return (ITypeUsageNode) next;
        #endregion
        #region Generate VB_ARRAY_MODIFIERS_LIST
        first = GetNextFilteredChild(anchor);
        if (first != null && first.type == ElementType.ARRAY_MODIFIERS_LIST) {
          first = GetNextFilteredChild(anchor);
          if (first == null) return (ITypeUsageNode) next;
          if (first.type == ElementType.ARRAY_MODIFIERS_LIST) anchor = first;
          else return (ITypeUsageNode) next;
        }
        #endregion
        #region Generate AS_KEYWORD
        // With nothing after the anchor, an error element is inserted where As would be and the
        // new type is appended after it, so the As keyword itself is never created here.
        first = GetNextFilteredChild(anchor);
        if (first == null) {
          next = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) TreeElementFactory.CreateErrorElement(string.Empty));
        }
        else if (first.type == TokenType.AS_KEYWORD)
        {
          if (param != null) {
            anchor = first;
          } else {
            ModificationUtil.DeleteChild(first);
          }
        } else {
          return (ITypeUsageNode) next;
        }
        #endregion
        #region Generate VB_TYPE_USAGE
        // The type slot accepts only user or predefined type usages, matching CHILD_ROLE_1, so
        // only those kinds are replaced or deleted.
        first = GetNextFilteredChild(anchor);
        if (first == null) {
          if (param == null) return null;
          next = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else if (first.type == ElementType.USER_TYPE_USAGE || first.type == ElementType.PREDEFINED_TYPE_USAGE) 
        {
          if (param != null) {
            next = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, (ITreeNode) param);
          } else {
            anchor = GetNextFilteredChild(first);
            ModificationUtil.DeleteChild(first);
          }
        } else {
          // Any other child in the type slot gets the new type inserted before it; with a null
          // param there is nothing to remove.
          if (param == null) return null;
          next = (TreeElement) ModificationUtil.AddChildBefore(first, (ITreeNode) param);
          anchor = first;
        }
        #endregion
        return (ITypeUsageNode) next;
      }
    }
    
    /// <summary>
    /// The attribute list is the first part, so no walk is needed: the first filtered child is
    /// replaced, deleted, or gets the new list inserted before it.
    /// </summary>
    public virtual IAttributeListNode SetattributeList(IAttributeListNode param) 
    {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor=null;
        TreeElement first=GetNextFilteredChild(anchor);
        TreeElement next=null;
        #region Generate VB_ATTRIBUTE_LIST
        first = GetNextFilteredChild(anchor);
        // Empty declaration: with a param, the list is appended with a null anchor and becomes the
        // only child.
        if (first == null) {
          if (param == null) return null;
          next = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else if (first.type == ElementType.ATTRIBUTE_LIST) 
        {
          if (param != null) {
            next = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, (ITreeNode) param);
          } else {
            // The anchor is moved past the list before it is deleted, as in the other delete
            // branches.
            anchor = GetNextFilteredChild(first);
            ModificationUtil.DeleteChild(first);
          }
        } else {
          // The first child is something else, such as a modifier or the name, so the new list is
          // inserted in front of it to stay first.
          if (param == null) return null;
          next = (TreeElement) ModificationUtil.AddChildBefore(first, (ITreeNode) param);
          anchor = first;
        }
        #endregion
        return (IAttributeListNode) next;
      }
    }
    // MelbeTra restore RedundantCast
    #endregion
    #region Misc
    
    public override string ToString()
    {
      // Returns the interface name rather than any source text, so debugger and log output show
      // only the node kind.
      return "IParameterDeclaration";
    }
    #endregion

    /// <summary>
    /// Expression element types that GetChildRole maps to VB_INITIALIZER; the setters for the
    /// default value test the same thirty types inline, so changes must be made in both places.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);
    /// <summary>
    /// Type usage kinds that GetChildRole maps to VB_TYPE_USAGE, matching the two types SetType
    /// accepts as an existing type to replace or delete.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_1 = new NodeTypeSet(ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE);
}
}

#pragma warning restore 108,114
