/*
 * Models an address-of initializer, an ampersand token followed by an expression, as a tree node.
 * GetChildRole marks the ampersand as AND and any child from a fixed list of expression element
 * types as VALUE. AddressOp and Value read children by those roles. SetValue edits the expression
 * slot in place under a write lock and relies on the ampersand coming first.
 */
using CompositeElementType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.Util;

  #region IUnsafeCodeFixedPointerInitializerStub

  internal class UnsafeCodeFixedPointerInitializerStub : CompositeElement, IUnsafeCodeFixedPointerInitializerNode, IUnsafeCodeFixedPointerInitializer
  {
    public const ChildRole AND = (ChildRole)35;
    /// <summary>
    /// These role numbers only classify this node's own children, so VALUE sharing a value with the
    /// declaration's EQ role does not mix them up.
    /// </summary>
    public const ChildRole VALUE = (ChildRole)36;
    internal UnsafeCodeFixedPointerInitializerStub() : base(CompositeElementType.UNSAFE_CODE_FIXED_POINTER_INITIALIZER)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitUnsafeCodeFixedPointerInitializer(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitUnsafeCodeFixedPointerInitializerNode(this);
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      // A child whose type is not listed gets NONE, so Value returns null even when some other
      // expression child is present.
      switch(child.type)
      {
        case CSharpTokenType.AND:
          return AND;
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
          return VALUE;
      }
      return ChildRole.NONE;
    }

    public ITokenNode AddressOp
    {
      get
      {
        return (ITokenNode)FindChildByRole(AND);
      }
    }

    public IExpression Value
    {
      get
      {
        return (IExpression)FindChildByRole(VALUE);
      }
    }

    /// <summary>
    /// The first filtered child must be the ampersand, otherwise null is returned and nothing
    /// changes. After it, a missing child gets param appended. A VALUE-type child is replaced, or
    /// deleted when param is null, in which case the method returns null. Any other child gets
    /// param inserted before it.
    /// </summary>
    public virtual IExpression SetValue(IExpression param)
    {
      TreeElement anchor;
      TreeElement firstFilteredAnchor;
      TreeElement current;
      IExpression result;
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        anchor = null;
        firstFilteredAnchor = null;
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          return (IExpression)firstFilteredAnchor;
        }
        if (current.type == CSharpTokenType.AND)
        {
          anchor = current;
        }
        else
        {
          return (IExpression)firstFilteredAnchor;
        }
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          anchor = firstFilteredAnchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param);
        }
        else if (current.type == 169 || current.type == 175 || current.type == 264 || current.type == 277 || current.type == 242 || current.type == 245 || current.type == 189 || current.type == 183 || current.type == 170 || current.type == 164 || current.type == 278 || current.type == 226 || current.type == 231 || current.type == 227 || current.type == 256 || current.type == 176 || current.type == 249 || current.type == 187 || current.type == 258 || current.type == 269 || current.type == 206 || current.type == 177 || current.type == 272 || current.type == 254 || current.type == 268 || current.type == 181 || current.type == 248 || current.type == 270 || current.type == 200 || current.type == 279 || current.type == 167 || current.type == 178 || current.type == 188)
        {
          // The type test above checks the same set of element types as the VALUE list in
          // GetChildRole, so replacement targets exactly what Value would return.
          if(param != null)
          {
            anchor = firstFilteredAnchor = (TreeElement)ModifyUtil.ReplaceChild(current, (ITreeNode)param);
          }
          else
          {
            // The old expression is removed and firstFilteredAnchor stays null, so callers see
            // null for a removal.
            anchor = this.GetNextFilteredChild(current);
            ModifyUtil.DeleteChild(current);
          }
        }
        else
        {
          // Example: for children [&, X] where X is an unlisted type, the result is [&, param, X]
          // and param is returned.
          firstFilteredAnchor = (TreeElement)ModifyUtil.AddChildBefore(current, (ITreeNode)param);
          anchor = current;
        }

        result = (IExpression)firstFilteredAnchor;
      }

      return result;
    }

    public override string ToString()
    {
      return "IUnsafeCodeFixedPointerInitializer";
    }

  }

  #endregion
}
