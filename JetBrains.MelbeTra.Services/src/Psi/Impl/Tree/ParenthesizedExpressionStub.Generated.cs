/*
 * Defines a parenthesized-expression node of element type 248. It assigns child roles by element
 * type, exposes the parentheses and the inner expression through role lookups, and edits the inner
 * expression in place. GetChildRole and SetExpression rely on the same 33 composite types for the
 * expression slot, so changing one list without the other would make the Expression getter and
 * SetExpression disagree.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Parsing;
#pragma warning disable 1591

  /// <summary>
  /// The class is abstract, so only subclasses can be created. The base call fixes their element
  /// type at 248.
  /// </summary>
  internal abstract class ParenthesizedExpressionStub : ExpressionBase, IParenthesizedExpressionNode, IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode, IParenthesizedExpression, IExpression, _IExpression, IElement
  {
    /// <summary>
    /// These constants are aliases of ChildRole values with the same names, so code can refer to
    /// the roles through this type.
    /// </summary>
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    public const ChildRole OP = ChildRole.OP;
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;

    public ParenthesizedExpressionStub() : base(248)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      // Double dispatch: the visitor's VisitParenthesizedExpression overload is chosen from this
      // node's type.
      visitor.VisitParenthesizedExpression(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitParenthesizedExpressionNode(this);
    }

    /// <summary>
    /// Example: a child of type 254, which ParentFactory builds as a reference expression, gets OP.
    /// A leaf 89 gets CSHARP_LPAR.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case 90: return ChildRole.CSHARP_RPAR;
        case 89: return ChildRole.CSHARP_LPAR;
        case 164: return ChildRole.OP;
        case 167: return ChildRole.OP;
        case 169: return ChildRole.OP;
        case 170: return ChildRole.OP;
        case 175: return ChildRole.OP;
        case 176: return ChildRole.OP;
        case 177: return ChildRole.OP;
        case 178: return ChildRole.OP;
        case 181: return ChildRole.OP;
        case 183: return ChildRole.OP;
        case 187: return ChildRole.OP;
        case 188: return ChildRole.OP;
        case 189: return ChildRole.OP;
        case 200: return ChildRole.OP;
        case 206: return ChildRole.OP;
        case 226: return ChildRole.OP;
        case 227: return ChildRole.OP;
        case 231: return ChildRole.OP;
        case 242: return ChildRole.OP;
        case 245: return ChildRole.OP;
        // Type 248 is this node's own type, so a parenthesized expression can sit inside another
        // one.
        case 248: return ChildRole.OP;
        case 249: return ChildRole.OP;
        case 254: return ChildRole.OP;
        case 256: return ChildRole.OP;
        case 258: return ChildRole.OP;
        case 264: return ChildRole.OP;
        case 268: return ChildRole.OP;
        case 269: return ChildRole.OP;
        case 270: return ChildRole.OP;
        case 272: return ChildRole.OP;
        case 277: return ChildRole.OP;
        case 278: return ChildRole.OP;
        case 279: return ChildRole.OP;
      }

      // Any type not listed, including other tokens, gets NONE, so role lookups skip that child.
      return ChildRole.NONE;
    }

    public IExpression Expression
    {
      get
      {
        // This returns a child only if its type is one of the OP cases above. Otherwise
        // FindChildByRole finds nothing for this role.
        return (IExpression) FindChildByRole(ChildRole.OP);
      }
    }

    public ITokenNode LPar
    {
      get
      {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LPAR);
      }
    }

    public ITokenNode RPar
    {
      get
      {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RPAR);
      }
    }
    public virtual IExpression SetExpression(IExpression param)
    {
      // The cookie is created with this node's IsPhysical() result and disposed when the using
      // block exits, including on the early null returns.
      using(JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        IExpression result = null;
        // A null anchor asks for the first filtered child. If that child is missing or is not leaf
        // 89, the method returns null without changing anything.
        TreeElement child = GetNextFilteredChild(anchor);
        if (child == null) return null;
        if (child.type == 89) anchor = child; else return null;
        child = GetNextFilteredChild(anchor);
        // If nothing follows the left parenthesis, the new expression is appended directly after
        // it.
        if (child == null) return (result = (IExpression) ModifyUtil.AddChildAfter(this, anchor, param));
        // This is the same set of 33 types that GetChildRole maps to OP, meaning the existing
        // inner expression.
        if (child.type == 169 || child.type == 175 || child.type == 264 || child.type == 277 || 
  child.type == 242 || child.type == 245 || child.type == 189 || child.type == 183 || child.type == 170 || child.type == 164 || 
  child.type == 278 || child.type == 226 || child.type == 231 || child.type == 227 || child.type == 256 || child.type == 176 || 
  child.type == 249 || child.type == 187 || child.type == 258 || child.type == 269 || child.type == 206 || child.type == 177 || 
  child.type == 272 || child.type == 254 || child.type == 268 || child.type == 181 || child.type == 248 || child.type == 270 || 
  child.type == 200 || child.type == 279 || child.type == 167 || child.type == 178 || child.type == 188) 
        {
          // Example: with children [89, 254, 90], calling SetExpression(x) replaces the 254 node
          // and returns the node that ReplaceChild gives back.
          if (param != null)
            result = (IExpression) (anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param));
          else
          {
            // With a null argument, the existing expression is deleted and result stays null. For
            // example, [89, 254, 90] becomes [89, 90].
            anchor = GetNextFilteredChild(child);
            ModifyUtil.DeleteChild(child);
          }
        }
        else
          result = (IExpression) (anchor = (TreeElement) ModifyUtil.AddChildBefore(child, param));
        return result;
      }
    }
    public override string ToString()
    {
      // Returns the same fixed text for every instance, whatever its children are.
      return "IParenthesizedExpression";
    }
  }
#pragma warning restore 1591
}
