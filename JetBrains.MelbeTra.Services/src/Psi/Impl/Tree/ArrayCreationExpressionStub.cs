/*
 * Gives the syntax-tree node for a C# array creation expression its child roles, typed accessors
 * and editing methods. GetChildRole maps each child's node or token type to a role, and every
 * property reads children back through FindChildByRole or FindChildrenByRole with those same
 * roles, so the mapping and the properties must stay in step. The two Set methods walk the
 * children in a fixed order: new keyword, created type, pointer markers, bracketed sizes, rank
 * specifiers, initializer. They return null with no change as soon as the shape differs, and
 * otherwise insert, replace or delete at the matching spot while holding a write-lock cookie. The
 * Add and Remove helpers hand list edits to ChildRoleUtil, passing the comma type and the role
 * that bounds the list.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using NodeTypes = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  #region Definitions
  /// <summary>
  /// Four roles are made by casting plain numbers, while the rest reuse named ChildRole members;
  /// GetChildRole below is where children are given any of them.
  /// </summary>
  internal abstract class ArrayCreationExpressionStub: ExpressionBase, IArrayCreationExpressionNode, IArrayCreationExpression {
    public const ChildRole KEYWORD = (ChildRole)35;
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    public const ChildRole POINTER_CONSTRUCTOR = (ChildRole)37;
    public const ChildRole CSHARP_LBRACKET = ChildRole.CSHARP_LBRACKET;
    public const ChildRole EXPR = (ChildRole)39;
    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;
    public const ChildRole CSHARP_RBRACKET = ChildRole.CSHARP_RBRACKET;
    public const ChildRole DIMENSION = (ChildRole)42;
    public const ChildRole CSHARP_INITIALIZER = ChildRole.CSHARP_INITIALIZER;
  	public ArrayCreationExpressionStub()
      : base(167) {}
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitArrayCreationExpression(this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitArrayCreationExpressionNode(this);
    }
    /// <summary>
    /// A child whose type is not listed gets ChildRole.NONE and so matches none of the roles the
    /// properties below ask for.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch(child.type) {
        case CSharpTokenType.NEW_KEYWORD:
          return KEYWORD;
        case NodeTypes.DECLARED_TYPE_USAGE:
          return ChildRole.CSHARP_TYPE;
        case 276:
          return POINTER_CONSTRUCTOR;
        case CSharpTokenType.LBRACKET:
          return ChildRole.CSHARP_LBRACKET;
        case CSharpTokenType.COMMA:
          return ChildRole.CSHARP_COMMA;
        case CSharpTokenType.RBRACKET:
          return ChildRole.CSHARP_RBRACKET;
        // This same set of 33 expression types is checked by hand in SetInitializer and in
        // AsExpressionStub. A type added here must be added there as well, or SetInitializer will
        // return null for a tree this method accepts.
        case 164:
        case 167:
        case 169:
        case 170:
        case 175:
        case 176:
        case 177:
        case 178:
        case 181:
        case 183:
        case 187:
        case 188:
        case 189:
        case 200:
        case 206:
        case 226:
        case 227:
        case 231:
        case 242:
        case 245:
        case 248:
        case 249:
        case 254:
        case 256:
        case 258:
        case 264:
        case 268:
        case 269:
        case 270:
        case 272:
        case 277:
        case 278:
        case 279:
          return EXPR;
        case 253:
          return DIMENSION;
        case NodeTypes.ARRAY_INITIALIZER:
          return ChildRole.CSHARP_INITIALIZER;
      }
      return ChildRole.NONE;
    }
    /// <summary>
    /// For sizes written as [a, b, c], this returns the two commas between them.
    /// </summary>
    public ITokenNode[] Comma {
      get { return (ITokenNode[])FindChildrenByRole((ChildRole)CSHARP_COMMA, EmptyArrays.EMPTY_ITokenNode); }
    }
    public IDeclaredTypeUsageNode CreatedType {
      get { return (IDeclaredTypeUsageNode)FindChildByRole(CSHARP_TYPE); }
    }
    /// <summary>
    /// Every child whose type falls in the EXPR list; for sizes [a, b] this is the two size
    /// expressions, not the commas.
    /// </summary>
    public IExpression[] DimInits {
      get { return (IExpression[])FindChildrenByRole((ChildRole)EXPR, EmptyArrays.EMPTY_IExpression); }
    }
    /// <summary>
    /// Children of type 253, the type GetChildRole maps to DIMENSION.
    /// </summary>
    public IRankSpecifierNode[] Dims {
      get { return (IRankSpecifierNode[])FindChildrenByRole((ChildRole)DIMENSION, EmptyArrays.EMPTY_IRankSpecifierNode); }
    }
    public IArrayInitializer Initializer {
      get { return (IArrayInitializer)FindChildByRole(CSHARP_INITIALIZER); }
    }
    public ITokenNode LBracket {
      get { return (ITokenNode)FindChildByRole(CSHARP_LBRACKET); }
    }
    public ITokenNode NewKeyword {
      get { return (ITokenNode)FindChildByRole(KEYWORD); }
    }
    public IUnsafeCodePointerNode[] PointerTypeConstructors {
      get { return (IUnsafeCodePointerNode[])FindChildrenByRole((ChildRole)POINTER_CONSTRUCTOR, EmptyArrays.EMPTY_IUnsafeCodePointerNode); }
    }
    public ITokenNode RBracket {
      get { return (ITokenNode)FindChildByRole(CSHARP_RBRACKET); }
    }
    /// <summary>
    /// Looks two levels down: first the CSHARP_TYPE child of this node, then that child's own
    /// CSHARP_TYPE child. Returns null if either level is missing.
    /// </summary>
    public IReferenceName TypeName {
      get {
        CompositeElement node = this;
        IReferenceName result = null;
        CompositeElement node1 = (CompositeElement)node.FindChildByRole(CSHARP_TYPE);
        if (node1 != null) {
          TreeElement node2 = node1.FindChildByRole(CSHARP_TYPE);
          if (node2 != null) {
            result = (IReferenceName)node2;
          }
        }
        return result;
      }
    }
    /// <summary>
    /// Walks the filtered children from the start, and the first one must be the new keyword,
    /// otherwise it returns null and nothing changes. If nothing follows, param is appended. If a
    /// declared type usage follows, it is replaced by param, or deleted when param is null. Any
    /// other next child gets param inserted before it. Returns the inserted or replacing node, or
    /// null after a deletion.
    /// </summary>
    public virtual IDeclaredTypeUsageNode SetCreatedType(IDeclaredTypeUsageNode param) {
      // The cookie is created from IsPhysical() and held for the whole edit; the using block
      // releases it even if a ModifyUtil call throws.
      using(WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement result = null;
        // With a null anchor this reads the first child, so the walk starts at the front.
        TreeElement oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null) {
          return null;
        }
        if (oldChild.type == CSharpTokenType.NEW_KEYWORD) {
          anchor = oldChild;
        }
        else {
          return null;
        }
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null) {
          result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
        }
        else if (oldChild.type == NodeTypes.DECLARED_TYPE_USAGE) {
          if (param != null) {
            result = anchor = (TreeElement)ModifyUtil.ReplaceChild(oldChild, param);
          }
          else {
            anchor = GetNextFilteredChild(oldChild);
            ModifyUtil.DeleteChild(oldChild);
          }
        }
        else {
          // For example, when the next child is the '[' token, param lands between new and '[',
          // keeping the type directly after the keyword.
          result = (TreeElement)ModifyUtil.AddChildBefore(oldChild, param);
          anchor = oldChild;
        }
        return (IDeclaredTypeUsageNode)result;
      }
    }
    /// <summary>
    /// Checks the whole prefix before touching anything: new, then a declared type usage, then any
    /// pointer markers (type 276). After those comes either a bracketed list of one or more sizes
    /// separated by commas, or a first child of type 253, and then any further type-253 children.
    /// Any mismatch returns null and leaves the tree unchanged. Example: for children new, type,
    /// '[', size, ',', size, ']' the anchor stops on ']' and the initializer is placed relative to
    /// whatever follows it.
    /// </summary>
    public virtual IArrayInitializer SetInitializer(IArrayInitializer param) {
      using(WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement result = null;
        TreeElement oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null) {
          return null;
        }
        if (oldChild.type == CSharpTokenType.NEW_KEYWORD) {
          anchor = oldChild;
        }
        else {
          return null;
        }
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null) {
          return null;
        }
        if (oldChild.type == NodeTypes.DECLARED_TYPE_USAGE) {
          anchor = oldChild;
        }
        else {
          return null;
        }
        // The loop condition looks at the child after the last accepted one, so it runs once for
        // each pointer marker.
        while ((oldChild = GetNextFilteredChild(anchor)) != null && oldChild.type == 276) {
          oldChild = GetNextFilteredChild(anchor);
          if (oldChild == null) {
            return null;
          }
          if (oldChild.type == 276) {
            anchor = oldChild;
          }
          else {
            return null;
          }
        }
        // The child after the type, or after the last pointer marker, chooses between the
        // bracketed-size form and the form that starts with a type-253 child.
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild.type == CSharpTokenType.LBRACKET) {
          oldChild = GetNextFilteredChild(anchor);
          if (oldChild == null) {
            return null;
          }
          if (oldChild.type == CSharpTokenType.LBRACKET) {
            anchor = oldChild;
          }
          else {
            return null;
          }
          oldChild = GetNextFilteredChild(anchor);
          if (oldChild == null) {
            return null;
          }
          // Each size must be one of the expression types GetChildRole maps to EXPR.
          if (oldChild.type == 164 || oldChild.type == 167 || oldChild.type == 169 || oldChild.type == 170 || oldChild.type == 175 || oldChild.type == 176 || oldChild.type == 177 || oldChild.type == 178 || oldChild.type == 181 || oldChild.type == 183 || oldChild.type == 187 || oldChild.type == 188 || oldChild.type == 189 || oldChild.type == 200 || oldChild.type == 206 || oldChild.type == 226 || oldChild.type == 227 || oldChild.type == 231 || oldChild.type == 242 || oldChild.type == 245 || oldChild.type == 248 || oldChild.type == 249 || oldChild.type == 254 || oldChild.type == 256 || oldChild.type == 258 || oldChild.type == 264 || oldChild.type == 268 || oldChild.type == 269 || oldChild.type == 270 || oldChild.type == 272 || oldChild.type == 277 || oldChild.type == 278 || oldChild.type == 279) {
            anchor = oldChild;
          }
          else {
            return null;
          }
          // The loop looks at the child after the last accepted size, so each comma and the size
          // after it are walked.
          while ((oldChild = GetNextFilteredChild(anchor)) != null && oldChild.type == CSharpTokenType.COMMA) {
            oldChild = GetNextFilteredChild(anchor);
            if (oldChild == null) {
              return null;
            }
            if (oldChild.type == CSharpTokenType.COMMA) {
              anchor = oldChild;
            }
            else {
              return null;
            }
            oldChild = GetNextFilteredChild(anchor);
            if (oldChild == null) {
              return null;
            }
            if (oldChild.type == 164 || oldChild.type == 167 || oldChild.type == 169 || oldChild.type == 170 || oldChild.type == 175 || oldChild.type == 176 || oldChild.type == 177 || oldChild.type == 178 || oldChild.type == 181 || oldChild.type == 183 || oldChild.type == 187 || oldChild.type == 188 || oldChild.type == 189 || oldChild.type == 200 || oldChild.type == 206 || oldChild.type == 226 || oldChild.type == 227 || oldChild.type == 231 || oldChild.type == 242 || oldChild.type == 245 || oldChild.type == 248 || oldChild.type == 249 || oldChild.type == 254 || oldChild.type == 256 || oldChild.type == 258 || oldChild.type == 264 || oldChild.type == 268 || oldChild.type == 269 || oldChild.type == 270 || oldChild.type == 272 || oldChild.type == 277 || oldChild.type == 278 || oldChild.type == 279) {
              anchor = oldChild;
            }
            else {
              return null;
            }
          }
          // Only ']' is accepted after the last size; anything else ends the call with null before
          // any edit.
          oldChild = GetNextFilteredChild(anchor);
          if (oldChild == null) {
            return null;
          }
          if (oldChild.type == CSharpTokenType.RBRACKET) {
            anchor = oldChild;
          }
          else {
            return null;
          }
        }
        else if (oldChild.type != 253) {
          // Without '[' the next child must be of type 253, so at least one of the two forms has
          // to be present before an initializer can be set.
          return null;
        }
        // Also looks at the child after the last accepted one, so rank specifiers after the
        // closing bracket, or after the type when there are no sizes, are walked.
        while ((oldChild = GetNextFilteredChild(anchor)) != null && oldChild.type == 253) {
          oldChild = GetNextFilteredChild(anchor);
          if (oldChild == null) {
            return null;
          }
          if (oldChild.type == 253) {
            anchor = oldChild;
          }
          else {
            return null;
          }
        }
        // After the sizes and any rank specifiers: append if this is the end, replace
        // or delete an existing initializer, otherwise insert before the next child.
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null) {
          result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
        }
        else if (oldChild.type == NodeTypes.ARRAY_INITIALIZER) {
          // A null param removes the existing initializer, and the method then returns null.
          if (param != null) {
            result = anchor = (TreeElement)ModifyUtil.ReplaceChild(oldChild, param);
          }
          else {
            anchor = GetNextFilteredChild(oldChild);
            ModifyUtil.DeleteChild(oldChild);
          }
        }
        else {
          result = (TreeElement)ModifyUtil.AddChildBefore(oldChild, param);
          anchor = oldChild;
        }
        return (IArrayInitializer)result;
      }
    }
    /// <summary>
    /// Delegates to the created-type child. When that child is a DeclaredTypeUsageStub, param goes
    /// to its SetQualification and the result is returned. With no type child, or one of another
    /// class, nothing changes and null is returned.
    /// </summary>
    public virtual IReferenceName SetTypeName(IReferenceName param) {
      CompositeElement node = this;
      node = (CompositeElement)node.FindChildByRole(CSHARP_TYPE);
      if (node == null) {
        return null;
      }
      DeclaredTypeUsageStub typeUsageNameNode = node as DeclaredTypeUsageStub;
      if (typeUsageNameNode != null) {
        return (IReferenceName)typeUsageNameNode.SetQualification((IReferenceNameNode)param);
      }
      return null;
    }
    /// <summary>
    /// Returns the interface name rather than any source text.
    /// </summary>
    public override string ToString() {
      return "IArrayCreationExpression";
    }

    /// <summary>
    /// The anchor is converted to a tree node only when it is non-null, so a null anchor reaches
    /// ChildRoleUtil as null. COMMA is the separator and CSHARP_RBRACKET the role that bounds the
    /// size list.
    /// </summary>
    public IExpression AddDimInitBefore(IExpression param, IExpression anchor)
    {
      return (IExpression) ChildRoleUtil.AddItemBefore(this, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), EXPR, CSharpTokenType.COMMA, CSHARP_RBRACKET).ToElement();
    }

    public IExpression AddDimInitAfter(IExpression param, IExpression anchor)
    {
      return (IExpression) ChildRoleUtil.AddItemAfter(this, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), EXPR, CSharpTokenType.COMMA, CSHARP_RBRACKET).ToElement();
    }

    /// <summary>
    /// Sizes form a comma-separated list, so this uses RemoveItem with the comma type, while
    /// RemoveDim uses plain Remove.
    /// </summary>
    public void RemoveDimInit(IExpression param)
    {
      ChildRoleUtil.RemoveItem(this, param.ToTreeNode(), CSharpTokenType.COMMA);
    }

    /// <summary>
    /// With no anchor a rank specifier goes last, before the initializer.
    /// </summary>
    public IRankSpecifierNode AddDimBefore(IRankSpecifierNode param, IRankSpecifierNode anchor)
    {
      return (IRankSpecifierNode) ChildRoleUtil.AddBefore(this, param, anchor, CSHARP_INITIALIZER);
    }

    /// <summary>
    /// With no anchor a rank specifier goes first, after the bracketed sizes.
    /// </summary>
    public IRankSpecifierNode AddDimAfter(IRankSpecifierNode param, IRankSpecifierNode anchor)
    {
      return (IRankSpecifierNode) ChildRoleUtil.AddAfter(this, param, anchor, CSHARP_RBRACKET);
    }

    /// <summary>
    /// Rank specifiers have no separator between them, so no comma type is passed.
    /// </summary>
    public void RemoveDim(IRankSpecifierNode param)
    {
      ChildRoleUtil.Remove(param);
    }

    /// <summary>
    /// With no anchor a pointer constructor goes last, before the bracketed sizes.
    /// </summary>
    public IUnsafeCodePointerNode AddPointerTypeConstructorBefore(IUnsafeCodePointerNode param, IUnsafeCodePointerNode anchor)
    {
      return (IUnsafeCodePointerNode) ChildRoleUtil.AddBefore(this, param, anchor, CSHARP_LBRACKET);
    }

    /// <summary>
    /// With no anchor a pointer constructor goes first, after the type.
    /// </summary>
    public IUnsafeCodePointerNode AddPointerTypeConstructorAfter(IUnsafeCodePointerNode param, IUnsafeCodePointerNode anchor)
    {
      return (IUnsafeCodePointerNode) ChildRoleUtil.AddAfter(this, param, anchor, CSHARP_TYPE);
    }

    /// <summary>
    /// Pointer constructors have no separator between them, so plain Remove is used, as with rank
    /// specifiers.
    /// </summary>
    public void RemovePointerTypeConstructor(IUnsafeCodePointerNode param)
    {
      ChildRoleUtil.Remove(param);
    }
  }
  #endregion
}
