/*
 * Represents a Visual Basic #Const Name = Expression directive in the syntax tree. GetChildRole
 * tags each child with a role number, and the read-only properties look children up by those
 * roles, so the two must agree. SetName and SetExpression edit the tree under a write lock. Each
 * walks the filtered children from the start and requires the tokens before its slot in the order
 * #, Const, identifier, =. It then replaces, inserts or deletes the node in that slot. If that
 * prefix does not match, they change nothing and return null.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree;

using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

/// <summary>
/// Tree node for the directive. Its kind comes from the CONST_PREPROCESSOR_DIRECTIVE element type
/// passed to the base constructor, and visitors reach it through
/// VisitConstPreprocessorDirectiveNode.
/// </summary>
internal class ConstPreprocessorDirectiveStub : VBPreprocessorElementBase, IConstPreprocessorDirectiveNode
{
    /// <summary>
    /// Role numbers returned by GetChildRole and looked up by the properties below. Each child kind
    /// gets a distinct value, and 0 means no role.
    /// </summary>
    public const short SHARP = 101;
    public const short CONST_KEYWORD = 102;
    public const short VB_NAME = 37;
    public const short VB_EQ = 2;
    public const short EXPRESSION = 105;

    /// <summary>
    /// Every expression node type accepted as the directive's value. GetChildRole maps a child in
    /// this set to EXPRESSION, and SetExpression checks the same types one by one, so both lists
    /// must be kept in step.
    /// </summary>
    static readonly NodeTypeSet CHILD_ROLE_0 = new(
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
        ElementType.UNARY_NEGATION_EXPRESSION);

    internal ConstPreprocessorDirectiveStub() : base(ElementType.CONST_PREPROCESSOR_DIRECTIVE)
    {
    }

    public override void Accept(TreeNodeVisitor visitor) => 
        visitor.VisitConstPreprocessorDirectiveNode(this);
        
    /// <summary>
    /// Classifies a child by its node type, checking the four fixed tokens first and then the
    /// expression set. For #Const X = 1 the children get SHARP, CONST_KEYWORD, VB_NAME and VB_EQ,
    /// and the LITERAL_EXPRESSION gets EXPRESSION. A child of any other type gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
        if (child.type == TokenType.CONST_KEYWORD)
        {
            return CONST_KEYWORD;
        }
        
        if (child.type == TokenType.EQ)
        {
            return VB_EQ;
        }
        
        if (child.type == ElementType.V_B_IDENTIFIER)
        {
            return VB_NAME;
        }
        
        if (child.type == TokenType.SHARP)
        {
            return SHARP;
        }
        
        if (CHILD_ROLE_0[child.type])
        {
            return EXPRESSION;
        }
        
        return 0;
    }

    /// <summary>
    /// Each property finds the child carrying the matching role and casts it. A missing part yields
    /// null.
    /// </summary>
    public ITokenNode ConstKeyword => (ITokenNode)FindChildByRole(CONST_KEYWORD);
    public ITokenNode EqSign => (ITokenNode)FindChildByRole(VB_EQ);
    public IExpressionNode Expression => (IExpressionNode)FindChildByRole(EXPRESSION);
    public IVBIdentifierNode Name => (IVBIdentifierNode)FindChildByRole(VB_NAME);
    public ITokenNode Sharp => (ITokenNode)FindChildByRole(SHARP);

    /// <summary>
    /// Replaces, inserts or removes the value expression and returns the expression node now in the
    /// tree, or null.
    /// </summary>
    public virtual IExpressionNode SetExpression(IExpressionNode param)
    {
        // All edits happen inside the cookie created from IsPhysical(), and the using block
        // releases it on every return path, including the early null returns.
        using(WriteLockCookie.Create(IsPhysical()))
        {
            TreeElement anchor = null;
            
            var child0 = GetNextFilteredChild(anchor);
            TreeElement child = null;
            
            // The walk starts with a null anchor, so the first filtered child is checked. Each
            // token that matches becomes the anchor for the next step.
            child0 = GetNextFilteredChild(anchor);
            if (child0 == null)
                return null;
            
            // A prefix out of order, for example a missing '=', returns null before any change is
            // made.
            if (child0.type == TokenType.SHARP)
                anchor = child0;
            else
                return null;
            
            child0 = GetNextFilteredChild(anchor);
            if (child0 == null)
                return null;
            
            if (child0.type == TokenType.CONST_KEYWORD)
                anchor = child0;
            else
                return null;
            
            child0 = GetNextFilteredChild(anchor);
            if (child0 == null)
                return null;
            
            if (child0.type == ElementType.V_B_IDENTIFIER)
                anchor = child0;
            else
                return null;
            
            child0 = GetNextFilteredChild(anchor);
            if (child0 == null)
                return null;
            
            if (child0.type == TokenType.EQ)
                anchor = child0;
            else
                return null;
            
            child0 = GetNextFilteredChild(anchor);
            // Nothing follows '=', so the expression is appended after the '=' token. A null param
            // leaves the directive as it is.
            if (child0 == null)
            {
                if (param == null)
                    return null;
                
                child = anchor = (TreeElement) ModificationUtil.AddChildAfter(
                    this,
                    anchor,
                    param);
            }
            else
            {
                // These are the same types as CHILD_ROLE_0, so an existing value is recognised
                // exactly when GetChildRole would give it the EXPRESSION role.
                if (child0.type == ElementType.ADDITIVE_EXPRESSION ||
                    child0.type == ElementType.ADDRESS_OF_EXPRESSION ||
                    child0.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                    child0.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                    child0.type == ElementType.CAST_EXPRESSION ||
                    child0.type == ElementType.CONCATENATION_EXPRESSION ||
                    child0.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                    child0.type == ElementType.EXPONENTIATION_EXPRESSION ||
                    child0.type == ElementType.GET_TYPE_EXPRESSION ||
                    child0.type == ElementType.INDEX_EXPRESSION ||
                    child0.type == ElementType.INSTANCE_EXPRESSION ||
                    child0.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
                    child0.type == ElementType.IS_EXPRESSION ||
                    child0.type == ElementType.IS_NOT_EXPRESSION ||
                    child0.type == ElementType.LIKE_EXPRESSION ||
                    child0.type == ElementType.LITERAL_EXPRESSION ||
                    child0.type == ElementType.LOGICAL_AND_EXPRESSION ||
                    child0.type == ElementType.LOGICAL_NOT_EXPRESSION ||
                    child0.type == ElementType.LOGICAL_OR_EXPRESSION ||
                    child0.type == ElementType.LOGICAL_XOR_EXPRESSION ||
                    child0.type == ElementType.MODULUS_EXPRESSION ||
                    child0.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
                    child0.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                    child0.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                    child0.type == ElementType.PARENTHESIZED_EXPRESSION ||
                    child0.type == ElementType.REFERENCE_EXPRESSION ||
                    child0.type == ElementType.RELATIONAL_EXPRESSION ||
                    child0.type == ElementType.SHIFT_EXPRESSION ||
                    child0.type == ElementType.TYPE_OF_IS_EXPRESSION ||
                    child0.type == ElementType.UNARY_NEGATION_EXPRESSION)
                {
                    // A non-null param replaces the old value in place. A null param deletes it,
                    // and because child stays null, the method returns null after a removal.
                    if (param != null)
                        child = anchor = (TreeElement) ModificationUtil.ReplaceChild(
                            child0,
                            param);
                    else
                    {
                        anchor = GetNextFilteredChild(child0);
                        ModificationUtil.DeleteChild(child0);
                    }
                }
                else
                {
                    // Some other node follows '=', so the new expression is placed before it
                    // rather than over it, and that node is kept. A removal request has nothing to
                    // delete and returns null.
                    if (param == null)
                        return null;
                    
                    child = (TreeElement) ModificationUtil.AddChildBefore(
                        child0,
                        param);
                    
                    anchor = child0;
                }
            }
            
            // The result is the node returned by ModificationUtil, not param, so callers should
            // use this return value to reach the expression now in the tree.
            return (IExpressionNode) child;
        }
    }

    /// <summary>
    /// Follows the same pattern as SetExpression for the identifier slot, but only # and Const must
    /// precede it. The '=' and the value after the name are not checked.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
    {
        using(WriteLockCookie.Create(IsPhysical()))
        {
            TreeElement anchor = null;
            
            var child0 = GetNextFilteredChild(anchor);
            TreeElement child = null;
            
            child0 = GetNextFilteredChild(anchor);
            if (child0 == null)
                return null;
            
            if (child0.type == TokenType.SHARP)
                anchor = child0;
            else
                return null;
            
            child0 = GetNextFilteredChild(anchor);
            if (child0 == null)
                return null;
            
            if (child0.type == TokenType.CONST_KEYWORD)
                anchor = child0;
            else
                return null;
            
            child0 = GetNextFilteredChild(anchor);
            // Nothing follows Const, so the name is appended after the keyword.
            if (child0 == null)
            {
                if (param == null)
                    return null;
                
                child = anchor = (TreeElement) ModificationUtil.AddChildAfter(
                    this,
                    anchor,
                    param);
            }
            else
            {
                // An existing identifier is replaced, or deleted when param is null, in which case
                // the method returns null.
                if (child0.type == ElementType.V_B_IDENTIFIER)
                {
                    if (param != null)
                        child = anchor = (TreeElement) ModificationUtil.ReplaceChild(
                            child0,
                            param);
                    else
                    {
                        anchor = GetNextFilteredChild(child0);
                        ModificationUtil.DeleteChild(child0);
                    }
                }
                else
                {
                    // Another node sits where the name belongs, for example the '=' in #Const = 1,
                    // so the name is inserted before it.
                    if (param == null)
                        return null;
                    
                    child = (TreeElement) ModificationUtil.AddChildBefore(
                        child0,
                        param);
                    
                    anchor = child0;
                }
            }
            
            return (IVBIdentifierNode) child;
        }
    }

    /// <summary>
    /// Returns fixed text naming the node interface, not the directive's source text.
    /// </summary>
    public override string ToString() => "IConstPreprocessorDirective";
}
