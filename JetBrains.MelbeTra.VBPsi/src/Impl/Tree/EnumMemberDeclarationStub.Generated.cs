/*
 * Tree node for one VB enum member, whose children come in the order attribute list, name, '=',
 * initializer expression. GetChildRole labels each child with a role number, and the typed
 * properties read children back through FindChildByRole with those numbers. Each Set method walks
 * the children in that same order with GetNextFilteredChild, keeping an anchor on the last slot it
 * passed. It then replaces, deletes or inserts the target child through ModificationUtil, all
 * inside a WriteLockCookie. The Accept overloads route visitors to the enum member callbacks.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.VB.Psi.Impl;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Abstract base carrying the child layout and setters. The concrete EnumMemberDeclaration adds
  /// the name handling on top of it.
  /// </summary>
  internal abstract class EnumMemberDeclarationStub : VBCachedDeclarationBase, IEnumMemberDeclarationNode, IEnumMemberDeclaration
  {
    /// <summary>
    /// Passes the ENUM_MEMBER_DECLARATION element type to the base, so every instance reports that
    /// node type.
    /// </summary>
    public EnumMemberDeclarationStub() : base(ElementType.ENUM_MEMBER_DECLARATION) {}

        /// <summary>
        /// Role numbers returned by GetChildRole and passed to FindChildByRole. Each child kind has
        /// its own value, and 0 is left for children with no role.
        /// </summary>
        public const short VB_ATTRIBUTE_LIST = 31;
        public const short VB_NAME = 37;
        public const short VB_EQ = 2;
        public const short VB_INITIALIZER = 34;

        /// <summary>
        /// Every expression element type that counts as an initializer: thirty types. GetChildRole
        /// uses this set to give such a child the VB_INITIALIZER role.
        /// </summary>
        private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);

    /// <summary>
    /// Dispatches to the element-level visitor callback for enum members.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitEnumMemberDeclaration(this);
    }

    /// <summary>
    /// Dispatches to the tree-node-level visitor callback, the counterpart of the ElementVisitor
    /// overload above.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitEnumMemberDeclarationNode(this);
    }

        /// <summary>
        /// Maps a child to its role by checking its type against fixed types, in order. For "Red =
        /// 1" the identifier gets 37, the '=' token gets 2 and the literal expression gets 34. Any
        /// other child gets 0, so FindChildByRole never returns it.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (ReferenceEquals(child.type, TokenType.EQ))
                return VB_EQ;
            if (ReferenceEquals(child.type, ElementType.V_B_IDENTIFIER))
                return VB_NAME;
            if (ReferenceEquals(child.type, ElementType.ATTRIBUTE_LIST))
                return VB_ATTRIBUTE_LIST;
            // Only reached for types that are not '=', identifier or attribute list; membership in
            // CHILD_ROLE_0 makes the child the initializer.
            if (CHILD_ROLE_0[child.type])
              return VB_INITIALIZER;
            return 0;
        }
    /// <summary>
    /// Casting a null lookup result gives null, so an absent child reads as null on this property
    /// and the ones below.
    /// </summary>
    public IAttributeListNode AttributeList
    { get { return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST); } }

    public ITokenNode EqSign
    { get { return (ITokenNode) FindChildByRole(VB_EQ); } }

    /// <summary>
    /// Initializer and InitializerNode read the same role-34 child and differ only in the interface
    /// it is cast to.
    /// </summary>
    public IExpression Initializer
    { get { return (IExpression) FindChildByRole(VB_INITIALIZER); } }

    public IExpressionNode InitializerNode
    { get { return (IExpressionNode) FindChildByRole(VB_INITIALIZER); } }

    public IVBIdentifierNode Name
    { get { return (IVBIdentifierNode) FindChildByRole(VB_NAME); } }

        /// <summary>
        /// Sets, replaces or removes the leading attribute list and returns the inserted node, or
        /// null when nothing was inserted. The attribute list is always the first child, so the
        /// anchor stays null and only the first child is checked.
        /// </summary>
        public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
        {
            using(WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = GetNextFilteredChild(anchor);
                IAttributeListNode newChild = null;
                try
                {
                    firstChild = GetNextFilteredChild(anchor);
                    // An empty node gets the list added after the null anchor; passing null to an
                    // empty node changes nothing.
                    if (firstChild == null)
                    {
                        if (param == null)
                            return null;
                        newChild = (IAttributeListNode) ModificationUtil.AddChildAfter(this, anchor, param);
                    }
                    else if (ReferenceEquals(firstChild.type, ElementType.ATTRIBUTE_LIST))
                    {
                        // An existing list is swapped for the new one. Passing null deletes it,
                        // and the method then returns null because newChild was never set.
                        if (param != null)
                            newChild = (IAttributeListNode) ModificationUtil.ReplaceChild(firstChild, param);
                        else
                        {
                            anchor = GetNextFilteredChild(firstChild);
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else
                    {
                        // The first child is something else, such as the name, so the new list
                        // goes before it to stay first. Passing null changes nothing.
                        if (param == null)
                            return null;
                        newChild = (IAttributeListNode) ModificationUtil.AddChildBefore(firstChild, param);
                        anchor = firstChild;
                    }
                    return newChild;
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Sets, replaces or removes the expression after '=' and returns the expression that was
        /// put into the tree, or null. The method first steps over the optional attribute list and
        /// the name, moving the anchor onto each. If the expected name is not found, it returns
        /// null and leaves the tree alone.
        /// </summary>
        public virtual IExpression SetInitializer(IExpression param)
        {
            using(WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = GetNextFilteredChild(anchor);
                IExpression newChild = null;
                try
                {
                    firstChild = GetNextFilteredChild(anchor);
                    // With an attribute list first, that list becomes the anchor, so the name
                    // search starts after it. Without one, the anchor stays null and the search
                    // starts at the first child.
                    if (firstChild != null && ReferenceEquals(firstChild.type, ElementType.ATTRIBUTE_LIST))
                    {
                        firstChild = GetNextFilteredChild(anchor);
                        if (firstChild == null)
                            return newChild;
                        if (ReferenceEquals(firstChild.type, ElementType.ATTRIBUTE_LIST))
                            anchor = firstChild;
                        else
                            return newChild;
                    }

                    firstChild = GetNextFilteredChild(anchor);
                    if (firstChild == null)
                        return newChild;
                    // An initializer is only placed after a name: if the next child is not an
                    // identifier, or there is none, nothing changes.
                    if (ReferenceEquals(firstChild.type, ElementType.V_B_IDENTIFIER))
                        anchor = firstChild;
                    else
                        return newChild;

                    // If nothing follows the name and a value is being set, an empty error element
                    // is added at the '=' position. It acts as the anchor, so the expression is
                    // placed after the '=' slot rather than straight after the name.
                    firstChild = GetNextFilteredChild(anchor);
                    if (firstChild == null)
                    {
                        if (param == null)
                            return null;
                        anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
                    }
                    else if (ReferenceEquals(firstChild.type, TokenType.EQ))
                    {
                        if (param != null)
                            anchor = firstChild;
                        else
                        {
                            // Clearing the initializer also removes the '='. The anchor stays on
                            // the name, so the expression is found next.
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else
                        return newChild;

                    // The anchor is now the '=', the error element, or the name once '=' has been
                    // deleted. The next child is therefore the existing initializer, if there is
                    // one. For "A =" with a new value, the anchor is '=' and no child follows, so
                    // the expression is added after '='.
                    firstChild = GetNextFilteredChild(anchor);
                    if (firstChild == null)
                    {
                        if (param == null)
                            return null;
                        // For a bare "A", this adds the expression after the error element that
                        // was just inserted.
                        newChild = (IExpression) ModificationUtil.AddChildAfter(this, anchor, param);
                    }
                    else if (
                        ReferenceEquals(firstChild.type, ElementType.OBJECT_CREATION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LOGICAL_XOR_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.UNARY_NEGATION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.INDEX_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.CONCATENATION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.DICTIONARY_ACCESS_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.IS_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.INTEGER_DIVISION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.PARENTHESIZED_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.MODULUS_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LOGICAL_OR_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.IS_NOT_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.ADDRESS_OF_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.RELATIONAL_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.MULTIPLICATIVE_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.EXPONENTIATION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LOGICAL_NOT_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.REFERENCE_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.TYPE_OF_IS_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.CAST_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LOGICAL_AND_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.GET_TYPE_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.SHIFT_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.INSTANCE_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.ARRAY_CREATION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LITERAL_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.ADDITIVE_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.NAMESPACE_PREFIX_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LIKE_EXPRESSION))
                    {
                        // Reached when the child has one of the same thirty types as CHILD_ROLE_0,
                        // so it is the current initializer. A new value replaces it in place. Null
                        // deletes it, and together with the '=' removal above this leaves only the
                        // name, and the method returns null.
                        if (param != null)
                            newChild = (IExpression) ModificationUtil.ReplaceChild(firstChild, param);
                        else
                        {
                            anchor = GetNextFilteredChild(firstChild);
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else
                    {
                        // Any other child type is not an initializer, so the new expression is
                        // inserted before it. Passing null changes nothing.
                        if (param == null)
                            return null;
                        newChild = (IExpression) ModificationUtil.AddChildBefore(firstChild, param);
                        anchor = firstChild;
                    }
                    return newChild;
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Same walk and edits as SetInitializer. The only difference is that the argument and the
        /// result are typed as IExpressionNode, so callers holding tree-node types can use it
        /// without a cast.
        /// </summary>
        public virtual IExpressionNode SetInitializerNode(IExpressionNode param)
        {
            using(WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = GetNextFilteredChild(anchor);
                IExpressionNode newChild = null;
                try
                {
                    firstChild = GetNextFilteredChild(anchor);
                    // Steps over an attribute list, as in SetInitializer.
                    if (firstChild != null && ReferenceEquals(firstChild.type, ElementType.ATTRIBUTE_LIST))
                    {
                        firstChild = GetNextFilteredChild(anchor);
                        if (firstChild == null)
                            return newChild;
                        if (ReferenceEquals(firstChild.type, ElementType.ATTRIBUTE_LIST))
                            anchor = firstChild;
                        else
                            return newChild;
                    }

                    firstChild = GetNextFilteredChild(anchor);
                    if (firstChild == null)
                        return newChild;
                    // Without a name right after the attribute list, the method returns null and
                    // makes no change.
                    if (ReferenceEquals(firstChild.type, ElementType.V_B_IDENTIFIER))
                        anchor = firstChild;
                    else
                        return newChild;

                    // Same handling of the '=' slot as in SetInitializer. An empty error element
                    // stands in for a missing '=' when a value is set, and the '=' is deleted when
                    // the value is cleared.
                    firstChild = GetNextFilteredChild(anchor);
                    if (firstChild == null)
                    {
                        if (param == null)
                            return null;
                        anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
                    }
                    else if (ReferenceEquals(firstChild.type, TokenType.EQ))
                    {
                        if (param != null)
                            anchor = firstChild;
                        else
                        {
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else
                        return newChild;

                    // From here on the initializer is replaced, deleted or inserted, with the same
                    // thirty-type test as in SetInitializer.
                    firstChild = GetNextFilteredChild(anchor);
                    if (firstChild == null)
                    {
                        if (param == null)
                            return null;
                        newChild = (IExpressionNode) ModificationUtil.AddChildAfter(this, anchor, param);
                    }
                    else if (
                        ReferenceEquals(firstChild.type, ElementType.OBJECT_CREATION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LOGICAL_XOR_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.UNARY_NEGATION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.INDEX_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.CONCATENATION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.DICTIONARY_ACCESS_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.IS_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.INTEGER_DIVISION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.PARENTHESIZED_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.MODULUS_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LOGICAL_OR_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.IS_NOT_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.ADDRESS_OF_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.RELATIONAL_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.MULTIPLICATIVE_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.EXPONENTIATION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LOGICAL_NOT_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.REFERENCE_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.TYPE_OF_IS_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.CAST_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LOGICAL_AND_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.GET_TYPE_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.SHIFT_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.INSTANCE_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.ARRAY_CREATION_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LITERAL_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.ADDITIVE_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.NAMESPACE_PREFIX_EXPRESSION) ||
                        ReferenceEquals(firstChild.type, ElementType.LIKE_EXPRESSION))
                    {
                        if (param != null)
                            newChild = (IExpressionNode) ModificationUtil.ReplaceChild(firstChild, param);
                        else
                        {
                            anchor = GetNextFilteredChild(firstChild);
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else
                    {
                        if (param == null)
                            return null;
                        newChild = (IExpressionNode) ModificationUtil.AddChildBefore(firstChild, param);
                        anchor = firstChild;
                    }
                    return newChild;
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Sets, replaces or removes the identifier that follows the optional attribute list, and
        /// returns the inserted identifier or null. It leaves any '=' and initializer in place,
        /// because it stops at the name slot.
        /// </summary>
        public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
        {
            using(WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = GetNextFilteredChild(anchor);
                IVBIdentifierNode newChild = null;
                try
                {
                    firstChild = GetNextFilteredChild(anchor);
                    // An attribute list at the front becomes the anchor, so the name is placed
                    // after it and never before it.
                    if (firstChild != null && ReferenceEquals(firstChild.type, ElementType.ATTRIBUTE_LIST))
                    {
                        firstChild = GetNextFilteredChild(anchor);
                        if (firstChild == null)
                            return newChild;
                        if (ReferenceEquals(firstChild.type, ElementType.ATTRIBUTE_LIST))
                            anchor = firstChild;
                        else
                            return newChild;
                    }

                    firstChild = GetNextFilteredChild(anchor);
                    // With nothing after the anchor, the new name is added after it. Null changes
                    // nothing.
                    if (firstChild == null)
                    {
                        if (param == null)
                            return null;
                        newChild = (IVBIdentifierNode) ModificationUtil.AddChildAfter(this, anchor, param);
                    }
                    else if (ReferenceEquals(firstChild.type, ElementType.V_B_IDENTIFIER))
                    {
                        // An existing identifier is swapped for the new one. Passing null deletes
                        // the name, and the method then returns null.
                        if (param != null)
                            newChild = (IVBIdentifierNode) ModificationUtil.ReplaceChild(firstChild, param);
                        else
                        {
                            anchor = GetNextFilteredChild(firstChild);
                            ModificationUtil.DeleteChild(firstChild);
                        }
                    }
                    else
                    {
                        // Something other than a name sits in the name slot, for example the '='.
                        // The new identifier is inserted before it, which restores the order
                        // attribute list, name, '='.
                        if (param == null)
                            return null;
                        newChild = (IVBIdentifierNode) ModificationUtil.AddChildBefore(firstChild, param);
                        anchor = firstChild;
                    }
                    return newChild;
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Returns a fixed interface name rather than the member's text, so debugger and log output
        /// show only the node kind.
        /// </summary>
        public override string ToString() => "IEnumMemberDeclaration";
    }
}
