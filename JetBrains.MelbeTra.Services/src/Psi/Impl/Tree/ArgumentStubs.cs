/*
 * Tree nodes for an argument list and for a single argument, both built on CompositeElement.
 * ArgumentListStub gives each child a role from its type alone, either argument or comma
 * separator, and reads arguments and commas back by role. It finds the construct that holds it by
 * checking its direct parent's type and the role that parent gives it. Its edits go through
 * ChildRoleUtil, with COMMA as the separator token. ArgumentStub splits its children into an
 * optional ref or out token and a value. It finds its list the same way, and it rewrites the value
 * in place under a write lock.
 */
using JetBrains.MelbeTra.Lexing;
using System;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// The list's role lookups work only while GetChildRole here agrees with the children the parser
  /// puts under an ARGUMENT_LIST element.
  /// </summary>
  internal abstract class ArgumentListStub : CompositeElement
  {
    public const ChildRole CSHARP_ARGUMENT = ChildRole.CSHARP_ARGUMENT;
    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

    public ArgumentListStub() : base(ElementType.ARGUMENT_LIST)
    {
    }

    /// <summary>
    /// The role comes from the child's type, not its position. Every COMMA token is a separator and
    /// every ARGUMENT element is an argument, while whitespace and any other child get NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      short t = child.type;
      if(t == CSharpTokenType.COMMA) return ChildRole.CSHARP_COMMA;
      else if(t == ElementType.ARGUMENT) return ChildRole.CSHARP_ARGUMENT;
      else return ChildRole.NONE;
    }

    /// <summary>
    /// Returns every child with the argument role. Commas are left out because GetChildRole gives
    /// them their own role.
    /// </summary>
    public IArgumentNode[] Arguments
    {
      get
      {
        return (IArgumentNode[]) FindChildrenByRole((ChildRole)ChildRole.CSHARP_ARGUMENT, EmptyArrays.EMPTY_IArgumentNode);
      }
    }

    public ITokenNode[] Comma
    {
      get
      {
        return (ITokenNode[]) FindChildrenByRole((ChildRole)ChildRole.CSHARP_COMMA, EmptyArrays.EMPTY_ITokenNode);
      }
    }

    /// <summary>
    /// Returns the parent only when it is a ConstructorInitializerStub that holds this list in its
    /// constructor-argument-list slot. It returns null for any other parent or slot. Only the
    /// direct parent is checked.
    /// </summary>
    public IConstructorInitializerNode ConstructorInitializerInternal
    {
      get
      {
        CompositeElement curr = this;
        if (curr.parent is ConstructorInitializerStub)
        {
          // The type check is not enough on its own, because the parent may hold this element
          // under some other role.
          if(curr.parent.GetChildRole(curr) != ChildRole.CSHARP_CONSTRUCTOR_ARGUMENT_LIST) return null;
          curr = curr.parent;
        }
        else return null;
        return (IConstructorInitializerNode) curr;
      }
    }

    /// <summary>
    /// Same pattern for an indexer-style parent: it must be an ElementAccessExpressionStub and must
    /// give this list the CSHARP_ARGUMENT_LIST role, or the result is null.
    /// </summary>
    public IElementAccessExpressionNode ElementAccessExpressionInternal
    {
      get
      {
        CompositeElement curr = this;
        if (curr.parent is ElementAccessExpressionStub)
        {
          if(curr.parent.GetChildRole(curr) != ChildRole.CSHARP_ARGUMENT_LIST) return null;
          curr = curr.parent;
        }
        else return null;
        return (IElementAccessExpressionNode) curr;
      }
    }

    /// <summary>
    /// Same pattern for an InvocationExpressionStub parent that gives this list the
    /// CSHARP_ARGUMENT_LIST role.
    /// </summary>
    public IInvocationExpressionNode InvocationExpressionInternal
    {
      get
      {
        CompositeElement curr = this;
        if (curr.parent is InvocationExpressionStub)
        {
          if(curr.parent.GetChildRole(curr) != ChildRole.CSHARP_ARGUMENT_LIST) return null;
          curr = curr.parent;
        }
        else return null;
        return (IInvocationExpressionNode) curr;
      }
    }

    /// <summary>
    /// Unlike the three getters above, an ObjectCreationExpressionStub parent must give this list
    /// the CSHARP_COMPLEX_ARGUMENT_LIST role.
    /// </summary>
    public IObjectCreationExpressionNode ObjectCreationExpressionInternal
    {
      get
      {
        CompositeElement curr = this;
        if (curr.parent is ObjectCreationExpressionStub)
        {
          if(curr.parent.GetChildRole(curr) != ChildRole.CSHARP_COMPLEX_ARGUMENT_LIST) return null;
          curr = curr.parent;
        }
        else return null;
        return (IObjectCreationExpressionNode) curr;
      }
    }

    public virtual IArgumentNode AddArgumentBefore(IArgumentNode param, IArgumentNode anchor)
    {
      // "param, anchor"; with no anchor the argument goes last.
      return (IArgumentNode) ChildRoleUtil.AddItemBefore(this, param, anchor, ChildRole.CSHARP_ARGUMENT, CSharpTokenType.COMMA, ChildRole.NONE);
    }

    public virtual IArgumentNode AddArgumentAfter(IArgumentNode param, IArgumentNode anchor)
    {
      // "anchor, param"; with no anchor the argument goes first.
      return (IArgumentNode) ChildRoleUtil.AddItemAfter(this, param, anchor, ChildRole.CSHARP_ARGUMENT, CSharpTokenType.COMMA, ChildRole.NONE);
    }

    public virtual void RemoveArgument(IArgumentNode param)
    {
      ChildRoleUtil.RemoveItem(this, param, CSharpTokenType.COMMA);
    }

    public override string ToString()
    {
      return "IArgumentList";
    }
  }

  /// <summary>
  /// An argument node made of an optional ref or out token followed by a value child.
  /// </summary>
  internal abstract class ArgumentStub : CompositeElement
  {
    public const ChildRole VALUE = ChildRole.CSHARP_ARGUMENT_1;
    public const ChildRole MODE = ChildRole.CSHARP_REF_DEFORMATOR;

    public ArgumentStub() : base(ElementType.ARGUMENT)
    {
    }

    /// <summary>
    /// Both ref and out map to the one modifier role. The fixed list of numeric element types and
    /// ANONYMOUS_METHOD_EXPRESSION map to the value role, and everything else gets NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      short t = child.type;
      if(t == CSharpTokenType.REF_KEYWORD || t == CSharpTokenType.OUT_KEYWORD) return ChildRole.CSHARP_REF_DEFORMATOR;
      else if(t == 164 || t == 167 || t == 169 || t == 170 || t == 175 || t == 176 || t == 177 || t == 178 || t == 181 || t == 183 || t == 187 || t == 188 || t == 189 || t == 200 || t == 206 || t == 226 || t == 227 || t == 231 || t == 242 || t == 245 || t == 248 || t == 249 || t == 254 || t == 256 || t == 258 || t == 264 || t == 268 || t == 269 || t == 270 || t == 272 || t == 277 || t == 278 || t == 279 || t == ElementType.ANONYMOUS_METHOD_EXPRESSION) return ChildRole.CSHARP_ARGUMENT_1;
      else return ChildRole.NONE;
    }

    /// <summary>
    /// Null when the argument has no ref or out token.
    /// </summary>
    public ITokenNode Mode
    {
      get
      {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_REF_DEFORMATOR);
      }
    }

    public IExpression Value
    {
      get
      {
        return (IExpression) FindChildByRole(ChildRole.CSHARP_ARGUMENT_1);
      }
    }

    /// <summary>
    /// Returns the parent only when it is an ArgumentListStub that gives this node the argument
    /// role. Any other parent gives null.
    /// </summary>
    public IArgumentListNode ContainingArgumentList
    {
      get
      {
        CompositeElement curr = this;
        if (curr.parent is ArgumentListStub)
        {
          if(curr.parent.GetChildRole(curr) != ChildRole.CSHARP_ARGUMENT) return null;
          curr = curr.parent;
        }
        else return null;
        return (IArgumentListNode) curr;
      }
    }

    /// <summary>
    /// Only the value expression is edited; a leading ref or out token is kept in place. An empty
    /// argument gets the value added.
    /// </summary>
    public virtual IExpression SetValue(IExpression param)
    {
      // The write lock is created with IsPhysical(), and the using block releases it on every
      // return path, including the early null return.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null, firstchild = null;
        
        // Walks the filtered children from the start. A leading ref or out token becomes the
        // anchor, so a new value lands after it. For example, with "ref" and nothing else, the
        // value is added right after "ref".
        TreeElement element = GetNextFilteredChild(anchor);
        if (element != null && (element.type == CSharpTokenType.OUT_KEYWORD || element.type == CSharpTokenType.REF_KEYWORD)) { anchor = element; element = GetNextFilteredChild(anchor); }
        // The edit goes ahead only when there is no value yet or the child has one of the value
        // types. A second ref or out token returns null, and any other child falls through and
        // returns null without changing the tree.
        if (element == null || element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279)
        {
          // The anchor is null or the ref/out token here, so this fetches the same child again; the
          // branches under it replace it, or delete it when param is null.
          element = GetNextFilteredChild(anchor);
          // With no value child, param is added after the anchor. The anchor is the ref or out
          // token when one exists, or null otherwise.
          if (element == null) firstchild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
          else if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279)
          {
            // The replacement is the node returned to the caller. When param is null, the old
            // value is deleted instead and the method returns null.
            if (param != null) firstchild = anchor = (TreeElement) ModifyUtil.ReplaceChild(element, param);
            else
            {
              anchor = GetNextFilteredChild(element);
              ModifyUtil.DeleteChild(element);
            }
          }
          else
          {
            firstchild = (TreeElement) ModifyUtil.AddChildBefore(element, param);
            anchor = element;
          }
        }
        else if (element.type == CSharpTokenType.OUT_KEYWORD || element.type == CSharpTokenType.REF_KEYWORD) return null;
        // The result is the node now in the tree, or null when the value was removed or nothing
        // was edited.
        return (IExpression) firstchild;
      }
    }

    public override string ToString()
    {
      return "IArgument";
    }
  }
}
