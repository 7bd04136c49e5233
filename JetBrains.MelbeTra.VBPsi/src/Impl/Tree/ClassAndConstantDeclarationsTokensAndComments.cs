/*
 * Defines syntax tree nodes for VB source: a class declaration, leaf and token nodes that dispatch
 * to visitors, a comment token that can rebuild itself from a lexer after an edit, and a constant
 * declaration whose children are found by role. GetChildRole maps each child's node type to a role
 * number, and the typed properties fetch children through those roles. The Set methods of the
 * constant declaration walk the children in the fixed order name, optional As plus type, equals
 * sign, initializer. Each then inserts, replaces or deletes the targeted child while holding a
 * write lock. ConstantDeclaration layers string-based naming on top of the stub.
 */
using System;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// DeclaredName, SetName and GetNameRange all act on the Name child through VBImplUtil, and
  /// MemberDeclarations is recomputed from this node on every get.
  /// </summary>
  internal class ClassDeclaration : ClassDeclarationStub, IResolveDeclaration
  {
    internal ClassDeclaration()
    {
    }

    public override string DeclaredName
    {
      get
      {
        return VBImplUtil.DeclaredName(this.Name);
      }
    }

    public override void SetName(string name)
    {
      VBImplUtil.ReplaceIdentifier(this.Name, name);
    }

    public override JetBrains.MelbeTra.Util.TextRange GetNameRange()
    {
      return VBImplUtil.GetNameRange(this.Name);
    }

    public override ITypeMemberDeclaration[] MemberDeclarations
    {
      get
      {
        return VBImplUtil.GetTypeMemberDeclarations(this);
      }
    }
  }

  public class VBLeafElement : LeafElement, IVBElement
  {
    public VBLeafElement(NodeType type, char[] buffer, int startOffset, int endOffset) : base(type, buffer, startOffset, endOffset)
    {
    }

    /// <summary>
    /// Both Accept overloads call the generic visitor entry points; they are virtual so derived
    /// nodes can route to more specific visit methods.
    /// </summary>
    public virtual void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitNode(this);
    }

    public virtual void Accept(ElementVisitor visitor)
    {
      visitor.VisitElement(this);
    }
  }

  public class VBToken : VBLeafElement, ITokenNode
  {
    public VBToken(NodeType type, char[] buffer, int startOffset, int endOffset) : base(type, buffer, startOffset, endOffset)
    {
    }

    public JetBrains.MelbeTra.Lexing.TokenNodeType GetTokenType()
    {
      // The cast succeeds only when the node was built with a TokenNodeType; any other NodeType
      // throws InvalidCastException.
      return (TokenNodeType) type;
    }

    public override string ToString()
    {
      // The text is sliced straight from the shared buffer as Length characters starting at
      // Offset, so it shows exactly the span this token covers.
      return base.ToString() + "(type:" + type.ToString() + ", text:" + new string(Buffer, Offset, Length) + ")";
    }
  }

  internal class Comment : VBToken, IVBCommentNode, IChameleonNode
  {
    public Comment(NodeType type, char[] buffer, int startOffset, int endOffset) : base(type, buffer, startOffset, endOffset)
    {
      // A comment must cover at least one character; a zero-length span fails the assertion.
      Logger.Assert(startOffset < endOffset);
    }

    public JetBrains.MelbeTra.Lexing.TokenNodeType GetTokenType()
    {
      return (TokenNodeType) type;
    }

    public string CommentText
    {
      get
      {
        return this.GetText();
      }
    }

    /// <summary>
    /// The range is taken relative to this node's start. With a text length of 10, range (2,5)
    /// returns this node, while (8,12) extends past the end and returns null.
    /// </summary>
    public override IChameleonNode FindChameleonWhichCoversRange(TextRange textRange)
    {
      if (!textRange.ContainedIn(new TextRange(0, this.GetTextLength())))
      {
        return null;
      }

      return this;
    }

    /// <summary>
    /// The node is kept only if the lexer, re-run over the edited text, still yields one token of
    /// the same type that starts where this node starts and spans exactly the new length. In every
    /// other case it returns null.
    /// </summary>
    public virtual IChameleonNode ReSync(JetBrains.MelbeTra.Lexing.CachingLexer cachingLexer, TextRange changedRange, int insertedTextLen)
    {
      var textRange = GetTreeTextRange();
      // The edit must lie wholly inside this comment; the length arithmetic below assumes it.
      Logger.Assert(changedRange.ContainedIn(textRange));
      // The new length is the old length minus the removed text plus the inserted text. For
      // example, 20 - 3 + 5 gives 22, so the lexer token must end at start + 22.
      int newNodeLen = textRange.Length - changedRange.Length + insertedTextLen;
      if (!cachingLexer.FindTokenAt(textRange.StartOffset) || cachingLexer.TokenType != GetTokenType() || cachingLexer.TokenStart != textRange.StartOffset || (cachingLexer.TokenEnd != textRange.StartOffset + newNodeLen))
      {
        return null;
      }

      var nodeText = new char[newNodeLen];
      // The token's characters are copied into a fresh array starting at offset 0, so the new leaf
      // does not share the lexer's buffer.
      Array.Copy(cachingLexer.Buffer, cachingLexer.TokenStart, nodeText, 0, newNodeLen);
      var tempComment = TreeElementFactory.CreateLeafElement(cachingLexer.TokenType, nodeText, 0, newNodeLen);
      // The `as` cast yields null if the factory produced a node that is not a Comment.
      return tempComment as Comment;
    }

    public bool IsOpened
    {
      get
      {
        return true;
      }
    }
  }

  internal abstract class ConstantDeclarationStub : VBCachedDeclarationBase, IConstantDeclarationNode, IConstantDeclaration
  {
    /// <summary>
    /// Role numbers are returned by GetChildRole and looked up by FindChildByRole; GetChildRole
    /// uses 0 for a child with no role.
    /// </summary>
    public const short VB_NAME = 37;
    public const short AS_KEYWORD = 102;
    public const short VB_TYPE_USAGE = 30;
    public const short VB_EQ = 2;
    public const short VB_INITIALIZER = 34;
    /// <summary>
    /// CHILD_ROLE_0 holds the expression node types accepted as an initializer, and CHILD_ROLE_1
    /// holds the two type usage kinds; both are filled by the static constructor.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0;
    private static readonly NodeTypeSet CHILD_ROLE_1;

    public ConstantDeclarationStub() : base(ElementType.CONSTANT_DECLARATION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitConstantDeclaration(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitConstantDeclarationNode(this);
    }

    /// <summary>
    /// Exact token types are tested first, then the two sets. For example, a LITERAL_EXPRESSION
    /// child gets role 34 and a PREDEFINED_TYPE_USAGE child gets role 30.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.EQ)
      {
        return VB_EQ;
      }

      if (child.type == ElementType.V_B_IDENTIFIER)
      {
        return VB_NAME;
      }

      if (child.type == TokenType.AS_KEYWORD)
      {
        return AS_KEYWORD;
      }

      if (CHILD_ROLE_0[child.type])
      {
        return VB_INITIALIZER;
      }

      if (CHILD_ROLE_1[child.type])
      {
        return VB_TYPE_USAGE;
      }

      return 0;
    }

    public JetBrains.MelbeTra.Psi.ITokenNode AsKeyword
    {
      get
      {
        // Each property finds the child carrying its role and casts it to the interface that role
        // implies.
        return (JetBrains.MelbeTra.Psi.ITokenNode) FindChildByRole(AS_KEYWORD);
      }
    }

    public JetBrains.MelbeTra.Psi.ITokenNode EqSign
    {
      get
      {
        return (JetBrains.MelbeTra.Psi.ITokenNode) FindChildByRole(VB_EQ);
      }
    }

    public IExpressionNode Initializer
    {
      get
      {
        return (IExpressionNode) FindChildByRole(VB_INITIALIZER);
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
    /// Walks the children as in `Const X As Integer = 1`. If the identifier, the optional As and
    /// type, or the equals sign are not where expected, it returns null and changes nothing.
    /// </summary>
    public virtual IExpressionNode SetInitializer(IExpressionNode param)
    {
      TreeElement anchor;
      TreeElement child;
      TreeElement newChild;
      using (WriteLockCookie.Create(IsPhysical()))
      {
        anchor = null;
        child = GetNextFilteredChild(anchor);
        newChild = null;
        child = GetNextFilteredChild(anchor);
        if (child == null)
        {
          return (IExpressionNode) newChild;
        }

        // The first child must be the identifier, or no initializer can be placed.
        if (child.type == ElementType.V_B_IDENTIFIER)
        {
          anchor = child;
        }
        else
        {
          return (IExpressionNode) newChild;
        }

        child = GetNextFilteredChild(anchor);
        // The As clause is optional. When present, it must be followed by a user or predefined
        // type usage, which becomes the anchor.
        if (child != null && child.type == TokenType.AS_KEYWORD)
        {
          child = GetNextFilteredChild(anchor);
          if (child == null)
          {
            return (IExpressionNode) newChild;
          }

          if (child.type == TokenType.AS_KEYWORD)
          {
            anchor = child;
          }
          else
          {
            return (IExpressionNode) newChild;
          }

          child = GetNextFilteredChild(anchor);
          if (child == null)
          {
            return (IExpressionNode) newChild;
          }

          if (child.type == ElementType.USER_TYPE_USAGE || child.type == ElementType.PREDEFINED_TYPE_USAGE)
          {
            anchor = child;
          }
          else
          {
            return (IExpressionNode) newChild;
          }
        }

        child = GetNextFilteredChild(anchor);
        if (child == null)
        {
          return (IExpressionNode) newChild;
        }

        // Without an equals sign the method stops, so it never creates `=` itself.
        if (child.type == TokenType.EQ)
        {
          anchor = child;
        }
        else
        {
          return (IExpressionNode) newChild;
        }

        child = GetNextFilteredChild(anchor);
        if (child == null)
        {
          // With nothing after `=` there is nothing to delete, so a null param is a no-op.
          // Otherwise the expression is appended after `=`.
          if (param == null)
          {
            return null;
          }

          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (child.type == ElementType.OBJECT_CREATION_EXPRESSION || child.type == ElementType.LOGICAL_XOR_EXPRESSION || child.type == ElementType.UNARY_NEGATION_EXPRESSION || child.type == ElementType.INDEX_EXPRESSION || child.type == ElementType.CONCATENATION_EXPRESSION || child.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child.type == ElementType.IS_EXPRESSION || child.type == ElementType.INTEGER_DIVISION_EXPRESSION || child.type == ElementType.PARENTHESIZED_EXPRESSION || child.type == ElementType.MODULUS_EXPRESSION || child.type == ElementType.LOGICAL_OR_EXPRESSION || child.type == ElementType.IS_NOT_EXPRESSION || child.type == ElementType.ADDRESS_OF_EXPRESSION || child.type == ElementType.RELATIONAL_EXPRESSION || child.type == ElementType.MULTIPLICATIVE_EXPRESSION || child.type == ElementType.EXPONENTIATION_EXPRESSION || child.type == ElementType.LOGICAL_NOT_EXPRESSION || child.type == ElementType.REFERENCE_EXPRESSION || child.type == ElementType.TYPE_OF_IS_EXPRESSION || child.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child.type == ElementType.CAST_EXPRESSION || child.type == ElementType.LOGICAL_AND_EXPRESSION || child.type == ElementType.GET_TYPE_EXPRESSION || child.type == ElementType.SHIFT_EXPRESSION || child.type == ElementType.INSTANCE_EXPRESSION || child.type == ElementType.ARRAY_CREATION_EXPRESSION || child.type == ElementType.LITERAL_EXPRESSION || child.type == ElementType.ADDITIVE_EXPRESSION || child.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child.type == ElementType.LIKE_EXPRESSION)
        {
          // An existing initializer, drawn from the same 30 expression types as CHILD_ROLE_0, is
          // replaced by param. A null param deletes it, and the result is then null.
          if (param != null)
          {
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(child, param);
          }
          else
          {
            anchor = GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else
        {
          // Some other node follows `=`, so the new expression is inserted before it rather than
          // replacing it.
          if (param == null)
          {
            return null;
          }

          newChild = (TreeElement) ModificationUtil.AddChildBefore(child, param);
          anchor = child;
        }
      }

      return (IExpressionNode) newChild;
    }

    /// <summary>
    /// Only the first child is checked. An identifier there is replaced, or deleted when param is
    /// null; any other first child gets param inserted before it; an empty node gets param
    /// appended.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
    {
      TreeElement anchor;
      TreeElement child;
      TreeElement newChild;
      using (WriteLockCookie.Create(IsPhysical()))
      {
        anchor = null;
        child = GetNextFilteredChild(anchor);
        newChild = null;
        child = GetNextFilteredChild(anchor);
        if (child == null)
        {
          if (param == null)
          {
            return null;
          }

          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (child.type == ElementType.V_B_IDENTIFIER)
        {
          if (param != null)
          {
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(child, param);
          }
          else
          {
            anchor = GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else
        {
          if (param == null)
          {
            return null;
          }

          newChild = (TreeElement) ModificationUtil.AddChildBefore(child, param);
          anchor = child;
        }
      }

      return (IVBIdentifierNode) newChild;
    }

    /// <summary>
    /// Requires the identifier as the first child, then puts the type after an As keyword. It
    /// returns the new type node, or null when removing or when the layout does not match.
    /// </summary>
    public virtual ITypeUsageNode SetType(ITypeUsageNode param)
    {
      TreeElement anchor;
      TreeElement child;
      TreeElement newChild;
      using (WriteLockCookie.Create(IsPhysical()))
      {
        anchor = null;
        child = GetNextFilteredChild(anchor);
        newChild = null;
        child = GetNextFilteredChild(anchor);
        if (child == null)
        {
          return (ITypeUsageNode) newChild;
        }

        if (child.type == ElementType.V_B_IDENTIFIER)
        {
          anchor = child;
        }
        else
        {
          return (ITypeUsageNode) newChild;
        }

        child = GetNextFilteredChild(anchor);
        if (child == null)
        {
          // When nothing follows the name, an empty error element is appended after it and used as
          // the anchor, and the type is then added after that element. No As keyword is created
          // here.
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
        }
        else if (child.type == TokenType.AS_KEYWORD)
        {
          // A kept As keyword anchors the type. A null param deletes the As keyword, and the
          // following node is then dealt with as the type slot.
          if (param != null)
          {
            anchor = child;
          }
          else
          {
            anchor = GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else
        {
          // Any node after the name other than As stops the method without changes.
          return (ITypeUsageNode) newChild;
        }

        child = GetNextFilteredChild(anchor);
        if (child == null)
        {
          if (param == null)
          {
            return null;
          }

          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (child.type == ElementType.USER_TYPE_USAGE || child.type == ElementType.PREDEFINED_TYPE_USAGE)
        {
          // An existing user or predefined type usage is replaced, or deleted when param is null.
          if (param != null)
          {
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(child, param);
          }
          else
          {
            anchor = GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else
        {
          if (param == null)
          {
            return null;
          }

          newChild = (TreeElement) ModificationUtil.AddChildBefore(child, param);
          anchor = child;
        }
      }

      return (ITypeUsageNode) newChild;
    }

    public override string ToString()
    {
      return "IConstantDeclaration";
    }

    /// <summary>
    /// Runs before any GetChildRole call. CHILD_ROLE_0 must list the same expression types that
    /// SetInitializer tests inline, or roles and setters will disagree.
    /// </summary>
    static ConstantDeclarationStub()
    {
      CHILD_ROLE_0 = new NodeTypeSet(ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION);
      CHILD_ROLE_1 = new NodeTypeSet(ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE);
    }
  }

  internal class ConstantDeclaration : ConstantDeclarationStub, IResolveDeclaration
  {
    internal ConstantDeclaration()
    {
    }

    public override string DeclaredName
    {
      get
      {
        return VBImplUtil.DeclaredName(this.Name);
      }
    }

    /// <summary>
    /// Unlike SetName(IVBIdentifierNode), this overload does not replace the identifier node; it
    /// hands the identifier's text to VBImplUtil.ReplaceIdentifier.
    /// </summary>
    public override void SetName(string name)
    {
      VBImplUtil.ReplaceIdentifier(this.Name, name);
    }

    public override JetBrains.MelbeTra.Util.TextRange GetNameRange()
    {
      return VBImplUtil.GetNameRange(this.Name);
    }
  }
}
