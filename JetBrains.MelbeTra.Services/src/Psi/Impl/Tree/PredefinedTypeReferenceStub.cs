/*
 * Tree node for a predefined type keyword such as int or void used as a type. GetChildRole marks
 * the sixteen keyword tokens with the KEYWORD role, and TypeKeyword reads that child.
 * ContainingCreationExpression climbs two fixed parent levels to find an enclosing object creation
 * expression.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// A keyword used as type reference, like 'int' or 'void'
  /// </summary>
  internal abstract class PredefinedTypeReferenceStub : CompositeElement, IPredefinedTypeReferenceNode
  {
    public const ChildRole KEYWORD = (ChildRole)35;
    public PredefinedTypeReferenceStub ()
      : base (ElementType.PREDEFINED_TYPE_REFERENCE)
    {
    }


    public override void Accept (TreeNodeVisitor visitor)
    {
      visitor.VisitPredefinedTypeReferenceNode (this);
    }


    public override ChildRole GetChildRole (TreeElement child)
    {
      switch (child.type) {
      case (short)CSharpTokenType.BOOL_KEYWORD:
      case (short)CSharpTokenType.BYTE_KEYWORD:
      case (short)CSharpTokenType.CHAR_KEYWORD:
      case (short)CSharpTokenType.DECIMAL_KEYWORD:
      case (short)CSharpTokenType.DOUBLE_KEYWORD:
      case (short)CSharpTokenType.FLOAT_KEYWORD:
      case (short)CSharpTokenType.INT_KEYWORD:
      case (short)CSharpTokenType.LONG_KEYWORD:
      case (short)CSharpTokenType.OBJECT_KEYWORD:
      case (short)CSharpTokenType.SBYTE_KEYWORD:
      case (short)CSharpTokenType.SHORT_KEYWORD:
      case (short)CSharpTokenType.STRING_KEYWORD:
      case (short)CSharpTokenType.UINT_KEYWORD:
      case (short)CSharpTokenType.ULONG_KEYWORD:
      case (short)CSharpTokenType.USHORT_KEYWORD:
      case (short)CSharpTokenType.VOID_KEYWORD:
        return KEYWORD;
      default:
        return ChildRole.NONE;
      }
    }


    public ITokenNode TypeKeyword {
      get { return (ITokenNode)FindChildByRole (KEYWORD); }
    }


    /// <summary>
    /// Returns a result only for one exact shape. The parent must be a DeclaredTypeUsageStub that
    /// holds this node in its role 36. The grandparent must be an ObjectCreationExpressionStub that
    /// holds that parent in its CSHARP_TYPE role. Any other parent type or role gives null, so the
    /// result is either the grandparent or nothing.
    /// </summary>
    public IObjectCreationExpressionNode ContainingCreationExpression {
      get {
        CompositeElement rootUsage = this;
        if (rootUsage.parent is DeclaredTypeUsageStub) {
          // Role 36 is numbered by DeclaredTypeUsageStub's own GetChildRole, not by this class.
          if (rootUsage.parent.GetChildRole ((TreeElement) rootUsage) != (ChildRole)36)
            return null;
          else
            rootUsage = rootUsage.parent;
        } else
          return null;
        if (rootUsage.parent is ObjectCreationExpressionStub) {
          if (rootUsage.parent.GetChildRole ((TreeElement) rootUsage) != ChildRole.CSHARP_TYPE)
            return null;
          else
            rootUsage = rootUsage.parent;
        } else
          return null;
        return (IObjectCreationExpressionNode) rootUsage;
      }
    }


    public override string ToString ()
    {
      return "IPredefinedTypeReference";
    }
  }
}
