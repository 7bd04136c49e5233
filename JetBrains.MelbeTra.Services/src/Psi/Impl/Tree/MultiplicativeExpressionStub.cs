/*
 * Implements the multiplicative binary expression node, whose children are expected in the order
 * operand, one of the '*', '/' or '%' tokens, operand. GetChildRole recovers a child's role by
 * walking the filtered children in that order. The three properties read children back by those
 * roles. The two setters walk the same sequence to find the slot to replace, delete or fill, and
 * do all their work under a write lock created from IsPhysical().
 */
using JetBrains.MelbeTra.Lexing;
using System;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  // The "*", "/" and "%" expression, built on the same pattern as AdditiveExpressionStub; the
  // operator is resolved and typed by BinaryExpressionBase.
  internal class MultiplicativeExpressionStub : BinaryExpressionBase, IMultiplicativeExpressionNode, IMultiplicativeExpression
  {
    public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
    public const ChildRole OP_SIGN = ChildRole.OP_SIGN;
    public const ChildRole CSHARP_OP2 = ChildRole.CSHARP_OP2;

    internal MultiplicativeExpressionStub() : base(ElementType.MULTIPLICATIVE_EXPRESSION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitMultiplicativeExpression(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitMultiplicativeExpressionNode(this);
    }

    /// <summary>
    /// "*", "/" and "%" tokens map to OP_SIGN wherever they sit. For any other child, the filtered
    /// children are walked in the expected order, and the role is the slot the child occupies.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch(child.type)
      {
        // Sign tokens get OP_SIGN straight from their type, before any position check, even when
        // they sit outside the middle slot.
        case CSharpTokenType.ASTERISK: return ChildRole.OP_SIGN;
        case CSharpTokenType.DIV: return ChildRole.OP_SIGN;
        case CSharpTokenType.PERC: return ChildRole.OP_SIGN;

        default:
          // The walk starts from the first filtered child. With no filtered children nothing has a
          // role, and a child whose parent is not this node gets NONE.
          TreeElement element = GetNextFilteredChild(null);
          if (element == null) return ChildRole.NONE;
          if (child.parent != this) return ChildRole.NONE;
          // First slot: the element must have one of the listed type codes, the same list used for
          // the last slot and in both setters. If that element is the child, the child is the left
          // operand. Trace for "a * b", asking about b: a matches here but is not b, so the walk
          // moves on to '*'.
          if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279)
          {
            if (element == child) return ChildRole.CSHARP_OP1;
            element = GetNextFilteredChild(element);
            if (element == null) return ChildRole.NONE;
          }
          else return ChildRole.NONE;
          
          // Middle slot: either '*' or one of '/' and '%'; any other element ends the walk with
          // NONE. Continuing the trace, '*' is not b, so the walk moves on to b.
          if (element.type == CSharpTokenType.ASTERISK)
          {
            if (element.type == CSharpTokenType.ASTERISK)
            {
              if (element == child) return ChildRole.OP_SIGN;
              element = GetNextFilteredChild(element);
              if (element == null) return ChildRole.NONE;
            }
            else return ChildRole.NONE;
          }
          else if ((element.type == CSharpTokenType.DIV || element.type == CSharpTokenType.PERC))
          {
            if ((element.type == CSharpTokenType.DIV || element.type == CSharpTokenType.PERC))
            {
              if (element == child) return ChildRole.OP_SIGN;
              element = GetNextFilteredChild(element);
              if (element == null) return ChildRole.NONE;
            }
            else return ChildRole.NONE;
          }
          else return ChildRole.NONE;
          
          // Last slot: b has a listed type and is the child, so the trace returns CSHARP_OP2. A
          // child that lies beyond these three positions gets NONE.
          if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279)
          {
            if (element == child) return ChildRole.CSHARP_OP2;
            element = GetNextFilteredChild(element);
            if (element == null) return ChildRole.NONE;
          }
          else return ChildRole.NONE;
          return ChildRole.NONE;
      }
    }

    /// <summary>
    /// LeftOperand, OperationSign and RightOperand all go through FindChildByRole, so each is null
    /// when GetChildRole gives no child that role, as in an incomplete tree.
    /// </summary>
    public IExpression LeftOperand
    {
      get
      {
        return (IExpression) FindChildByRole(ChildRole.CSHARP_OP1);
      }
    }

    public ITokenNode OperationSign
    {
      get
      {
        return (ITokenNode) FindChildByRole(ChildRole.OP_SIGN);
      }
    }

    public IExpression RightOperand
    {
      get
      {
        return (IExpression) FindChildByRole(ChildRole.CSHARP_OP2);
      }
    }

    /// <summary>
    /// Works on the first filtered child only. If there is none, param is added as the first child.
    /// If it has a listed operand type, param replaces it, or a null param deletes it. Otherwise
    /// param is inserted before it and becomes the new first slot. The result is the node now in
    /// the slot, or null after a deletion.
    /// </summary>
    public virtual IExpression SetLeftOperand(IExpression param)
    {
      // Every edit happens inside the using block, so the lock cookie is disposed even if a
      // ModifyUtil call throws.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null, firstchild = null;
        
        TreeElement element = GetNextFilteredChild(anchor);
        if (element == null) firstchild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279)
        {
          // Example: for "a * b" with param c, a is replaced and c returned; with a null param a
          // is deleted and null returned, because firstchild stays unset.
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
        return (IExpression) firstchild;
      }
    }

    /// <summary>
    /// Walks the first slot and the sign before changing anything. If the first filtered child is
    /// missing or not a listed operand type, or the sign is missing or not '*', '/' or '%', nothing
    /// changes and null is returned. Only after both checks is the last slot edited, by the same
    /// replace, delete, append or insert-before rules as SetLeftOperand.
    /// </summary>
    public virtual IExpression SetRightOperand(IExpression param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null, firstchild = null;
        
        TreeElement element = GetNextFilteredChild(anchor);
        if (element == null) return (IExpression) firstchild;
        if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279) anchor = element;
        else return (IExpression) firstchild;
        
        element = GetNextFilteredChild(anchor);
        if (element == null) return (IExpression) firstchild;
        if (element.type == CSharpTokenType.ASTERISK)
        {
          element = GetNextFilteredChild(anchor);
          if (element == null) return (IExpression) firstchild;
          if (element.type == CSharpTokenType.ASTERISK) anchor = element;
          else return (IExpression) firstchild;
        }
        else if ((element.type == CSharpTokenType.DIV || element.type == CSharpTokenType.PERC))
        {
          element = GetNextFilteredChild(anchor);
          if (element == null) return (IExpression) firstchild;
          if ((element.type == CSharpTokenType.DIV || element.type == CSharpTokenType.PERC)) anchor = element;
          else return (IExpression) firstchild;
        }
        else return null;
        
        element = GetNextFilteredChild(anchor);
        // For "a *" with no right operand, the sign is the anchor and param is appended after it;
        // for "a * b", b is replaced, or deleted when param is null.
        if (element == null) firstchild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (element.type == 164 || element.type == 167 || element.type == 169 || element.type == 170 || element.type == 175 || element.type == 176 || element.type == 177 || element.type == 178 || element.type == 181 || element.type == 183 || element.type == 187 || element.type == 188 || element.type == 189 || element.type == 200 || element.type == 206 || element.type == 226 || element.type == 227 || element.type == 231 || element.type == 242 || element.type == 245 || element.type == 248 || element.type == 249 || element.type == 254 || element.type == 256 || element.type == 258 || element.type == 264 || element.type == 268 || element.type == 269 || element.type == 270 || element.type == 272 || element.type == 277 || element.type == 278 || element.type == 279)
        {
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
        return (IExpression) firstchild;
      }
    }

    public override string ToString()
    {
      return "IMultiplicativeExpression";
    }
  }
}
