/*
 * Maps a child node to one of the formatter's role constants. Leaf tokens are matched by token
 * type, in a fixed order where earlier tests win. For some tokens the parent's kind also decides
 * the role. Composite children are matched by their own node type, and anything unmatched gets
 * ROLE_NONE.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi.Gen;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.CodeStyle
{
  /// <summary>
  /// The roles the formatter tells gaps by, the same in every parent: each child's role comes
  /// from its own kind (and, for =, &lt;, &gt; and :, its parent's), not from the per-node role
  /// numbers of the tree classes.
  /// </summary>
  internal static class VBRoleDescriptor
  {
    /// <summary>
    /// Fallback role for any child that no test in RoleOf matches.
    /// </summary>
    public const short ROLE_NONE = 0;
    public const short ROLE_COMMA = 1;
    public const short ROLE_ASSIGNMENT = 2;
    public const short ROLE_RELOP = 3;
    public const short ROLE_LPAR = 4;
    public const short ROLE_RPAR = 5;
    public const short ROLE_LBRACE = 6;
    public const short ROLE_RBRACE = 7;
    public const short ROLE_LT = 8;
    public const short ROLE_GT = 9;
    public const short ROLE_DOT = 10;
    public const short ROLE_COLON = 11;
    public const short ROLE_TARGET_COLON = 12;
    public const short ROLE_COMMENT = 13;
    public const short ROLE_END_BLOCK = 14;
    public const short ROLE_END_DECLARATION = 15;
    public const short ROLE_NAME = 16;
    public const short ROLE_ATTRIBUTE_LIST = 17;
    public const short ROLE_ATTRIBUTE_ARGUMENT_LIST = 18;
    public const short ROLE_NAME_AS_CALL = 19;
    public const short ROLE_PARAMETER_LIST = 20;
    public const short ROLE_TYPE_PARAMETER_LIST = 21;
    public const short ROLE_TYPE_PARAMETER_LPAR = 22;
    public const short ROLE_ARRAY_RANK_LPAR = 23;
    public const short ROLE_IMPLEMENTS = 24;

    /// <summary>
    /// Parents in which a token from TokenBitset_15 or TokenBitset_29 is treated as ROLE_RELOP.
    /// </summary>
    private static readonly NodeTypeSet ourOperatorParents = new NodeTypeSet(
      ElementType.RELATIONAL_EXPRESSION, ElementType.ASSIGNMENT_STATEMENT, ElementType.CASE_CLAUSE);

    /// <summary>
    /// Parents whose compound end token gets ROLE_END_DECLARATION instead of ROLE_END_BLOCK.
    /// </summary>
    private static readonly NodeTypeSet ourTypeDeclarations = new NodeTypeSet(
      ElementType.CLASS_DECLARATION, ElementType.MODULE_DECLARATION, ElementType.STRUCTURE_DECLARATION,
      ElementType.INTERFACE_DECLARATION, ElementType.ENUM_DECLARATION, ElementType.NAMESPACE_DECLARATION);

    /// <summary>
    /// The child's parent must be a TreeElement: a parentless child or another parent type makes
    /// the first line throw.
    /// </summary>
    public static short RoleOf(ITreeNode child)
    {
      NodeType parent = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) child.Parent).GetNodeType();
      // A VB identifier is a token node too (it answers GetTokenType), but it is a composite.
      ITokenNode token = child is JetBrains.MelbeTra.Psi.Impl.Tree.LeafElement ? (ITokenNode) child : null;
      if (token != null)
      {
        TokenNodeType type = token.GetTokenType();
        if (type == VBTokenType.COMMA) return ROLE_COMMA;
        // This test must come before the next one. Inside a relational expression, assignment
        // statement or case clause, a TokenBitset_29 token becomes ROLE_RELOP; the same token
        // under any other parent falls through to ROLE_ASSIGNMENT.
        if (ourOperatorParents[parent] && (TokenBitsets.TokenBitset_15[type] || TokenBitsets.TokenBitset_29[type])) return ROLE_RELOP;
        if (TokenBitsets.TokenBitset_29[type]) return ROLE_ASSIGNMENT;
        // Under ATTRIBUTE_LIST, LT and GT get their own roles; under any other parent they count
        // as relational operators.
        if (type == VBTokenType.LT) return parent == ElementType.ATTRIBUTE_LIST ? ROLE_LT : ROLE_RELOP;
        if (type == VBTokenType.GT) return parent == ElementType.ATTRIBUTE_LIST ? ROLE_GT : ROLE_RELOP;
        if (TokenBitsets.TokenBitset_15[type]) return ROLE_RELOP;
        if (type == VBTokenType.LPARENTH) return ROLE_LPAR;
        if (type == VBTokenType.RPARENTH) return ROLE_RPAR;
        if (type == VBTokenType.LBRACE) return ROLE_LBRACE;
        if (type == VBTokenType.RBRACE) return ROLE_RBRACE;
        if (type == VBTokenType.DOT) return ROLE_DOT;
        // A colon directly under ATTRIBUTE gets ROLE_TARGET_COLON; every other colon gets
        // ROLE_COLON.
        if (type == VBTokenType.COLON) return parent == ElementType.ATTRIBUTE ? ROLE_TARGET_COLON : ROLE_COLON;
        if (type == VBTokenType.COMMENT || type == VBTokenType.REM_KEYWORD) return ROLE_COMMENT;
        // The same compound end token closes a declaration when its parent is a type or namespace
        // declaration, and a block otherwise.
        if (VBTokenType.COMPOUND_END_TOKEN[type])
          return ourTypeDeclarations[parent] ? ROLE_END_DECLARATION : ROLE_END_BLOCK;
        // Loop and Wend end their blocks without a compound end token, so they are checked
        // separately.
        if (type == VBTokenType.LOOP_KEYWORD || type == VBTokenType.WEND_KEYWORD) return ROLE_END_BLOCK;
        return ROLE_NONE;
      }
      // Only composites reach here, including VB identifiers, so the child's own node type decides
      // the role.
      NodeType kind = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) child).GetNodeType();
      if (kind == ElementType.V_B_IDENTIFIER) return ROLE_NAME;
      if (kind == ElementType.ATTRIBUTE_LIST) return ROLE_ATTRIBUTE_LIST;
      // An argument list directly under ATTRIBUTE is an attribute's arguments; anywhere else it is
      // treated as a call after a name.
      if (kind == ElementType.ARGUMENT_LIST) return parent == ElementType.ATTRIBUTE ? ROLE_ATTRIBUTE_ARGUMENT_LIST : ROLE_NAME_AS_CALL;
      if (kind == ElementType.PARAMETER_LIST) return ROLE_PARAMETER_LIST;
      // A type parameter list takes ROLE_TYPE_PARAMETER_LPAR, while a type argument list takes
      // ROLE_TYPE_PARAMETER_LIST.
      if (kind == ElementType.TYPE_PARAMETER_LIST) return ROLE_TYPE_PARAMETER_LPAR;
      if (kind == ElementType.TYPE_ARGUMENT_LIST) return ROLE_TYPE_PARAMETER_LIST;
      if (kind == ElementType.ARRAY_MODIFIERS_LIST || kind == ElementType.ARRAY_RANK_MODIFIER || kind == ElementType.ARRAY_SIZE_MODIFIER) return ROLE_ARRAY_RANK_LPAR;
      if (kind == ElementType.IMPLEMENTS_CLAUSE || kind == ElementType.HANDLES_CLAUSE) return ROLE_IMPLEMENTS;
      // A Next clause closes a block the same way Loop and Wend do.
      if (kind == ElementType.NEXT_CLAUSE) return ROLE_END_BLOCK;
      return ROLE_NONE;
    }
  }
}
