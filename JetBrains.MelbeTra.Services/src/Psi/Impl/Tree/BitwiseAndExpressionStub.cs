/*
 * Gives a tree node of type 176 the shape of a binary expression. GetChildRole tags its children
 * by position, expecting left operand, a node of type 109, then right operand, and the
 * LeftOperand, OperationSign and RightOperand properties look children up by those roles.
 * SetLeftOperand and SetRightOperand edit the same slots under a write lock. The operand test is
 * one set of 33 type codes, and it includes 175 to 178, which are the codes the shown stubs pass
 * to their base constructors.
 */
using System.IO;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// This is the implementation of BitwiseAndExpression
  /// </summary>
  internal class BitwiseAndExpressionStub : BinaryExpressionBase, IBitwiseAndExpressionNode, IBinaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode, IBitwiseAndExpression, IBinaryExpression, IExpression, _IExpression, IElement
  {
    /// <summary>
    /// CSHARP_OP1 and CSHARP_OP2 reuse the shared roles, while OP_SIGN is the value 36. That value
    /// has meaning only through this class's GetChildRole.
    /// </summary>
    public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
    public const ChildRole OP_SIGN = (ChildRole)36;
    public const ChildRole CSHARP_OP2 = ChildRole.CSHARP_OP2;
    /// <summary>
    /// 176 is this node's type code. It is also in the operand set below, so one expression of this
    /// kind can be an operand of another.
    /// </summary>
    internal BitwiseAndExpressionStub() : base(176)
    {
    }
    /// <summary>
    /// Calls the visitor.Visit*ElementType method
    /// </summary>
    /// <param name="visitor">
    /// The Visitor
    /// </param>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitBitwiseAndExpression(this);
    }
    /// <summary>
    /// Calls a visitor to visit this tree node
    /// </summary>
    /// <param name="visitor">
    /// Visitor implementation
    /// </param>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitBitwiseAndExpressionNode(this);
    }
    /// <summary>
    /// Gets the child role for a subnode
    /// </summary>
    /// <param name="child">
    /// The child node to get the role for    /// </param>
    /// <returns>
    /// The child's role
    /// </returns>
    public override ChildRole GetChildRole(TreeElement child)
    {
      TreeElement _currentChild;
      short _type = child.type;
      // Any node of type 109 gets OP_SIGN at once, without the parent check or the positional walk
      // that follow.
      if (_type == 109)
      {
        return OP_SIGN;
      }
      // Passing null yields the first filtered child. With none, no child can hold a role.
      _currentChild = GetNextFilteredChild(null);
      if (_currentChild == null)
      {
        return ChildRole.NONE;
      }
      if (child.parent != this)
      {
        return ChildRole.NONE;
      }
      #region Left Operand
      // Each do { } while (false) body runs once and only groups one slot of the walk. A return
      // inside it leaves the whole method.
      do
      {
        // Example: for children [x of type 164, s of type 109, y of type 200] and child == y, x
        // passes here, s passes the sign slot, and y matches in the right slot, so the result is
        // CSHARP_OP2.
        if ((_currentChild.type == 164 || _currentChild.type == 167 || _currentChild.type == 169 || _currentChild.type == 170 || _currentChild.type == 175 || _currentChild.type == 176 || _currentChild.type == 177 || _currentChild.type == 178 || _currentChild.type == 181 || _currentChild.type == 183 || _currentChild.type == 187 || _currentChild.type == 188 || _currentChild.type == 189 || _currentChild.type == 200 || _currentChild.type == 206 || _currentChild.type == 226 || _currentChild.type == 227 || _currentChild.type == 231 || _currentChild.type == 242 || _currentChild.type == 245 || _currentChild.type == 248 || _currentChild.type == 249 || _currentChild.type == 254 || _currentChild.type == 256 || _currentChild.type == 258 || _currentChild.type == 264 || _currentChild.type == 268 || _currentChild.type == 269 || _currentChild.type == 270 || _currentChild.type == 272 || _currentChild.type == 277 || _currentChild.type == 278 || _currentChild.type == 279))
        {
          if (_currentChild == child)
          {
            return ChildRole.CSHARP_OP1;
          }
          _currentChild = GetNextFilteredChild(_currentChild);
          if (_currentChild == null)
          {
            return ChildRole.NONE;
          }
        }
        else
        {
          return ChildRole.NONE;
        }
      }
      while (false);
      #endregion
      #region Operation sign

      do
      {
        // The second filtered child must be of type 109. Otherwise the walk ends with NONE, so an
        // expression right after the left operand with no sign between them gets no role.
        if (_currentChild.type == 109)
        {
          if (_currentChild == child)
          {
            return OP_SIGN;
          }
          _currentChild = GetNextFilteredChild(_currentChild);
          if (_currentChild == null)
          {
            return ChildRole.NONE;
          }
        }
        else
        {
          return ChildRole.NONE;
        }
      }
      while (false);
      #endregion
      #region Right Operand
      do
      {
        if ((_currentChild.type == 164 || _currentChild.type == 167 || _currentChild.type == 169 || _currentChild.type == 170 || _currentChild.type == 175 || _currentChild.type == 176 || _currentChild.type == 177 || _currentChild.type == 178 || _currentChild.type == 181 || _currentChild.type == 183 || _currentChild.type == 187 || _currentChild.type == 188 || _currentChild.type == 189 || _currentChild.type == 200 || _currentChild.type == 206 || _currentChild.type == 226 || _currentChild.type == 227 || _currentChild.type == 231 || _currentChild.type == 242 || _currentChild.type == 245 || _currentChild.type == 248 || _currentChild.type == 249 || _currentChild.type == 254 || _currentChild.type == 256 || _currentChild.type == 258 || _currentChild.type == 264 || _currentChild.type == 268 || _currentChild.type == 269 || _currentChild.type == 270 || _currentChild.type == 272 || _currentChild.type == 277 || _currentChild.type == 278 || _currentChild.type == 279))
        {
          if (_currentChild == child)
          {
            return ChildRole.CSHARP_OP2;
          }
          _currentChild = GetNextFilteredChild(_currentChild);
          if (_currentChild == null)
          {
            return ChildRole.NONE;
          }
        }
        else
        {
          return ChildRole.NONE;
        }
      }
      while (false);
      #endregion
      // A child that is not among the first three filtered children, such as a fourth one, ends
      // here with NONE.
      return ChildRole.NONE;
    }
    public IExpression LeftOperand
    {
      get
      {
        return (IExpression)FindChildByRole(ChildRole.CSHARP_OP1);
      }
    }
    /// <summary>
    /// OP_SIGN is this class's own role value, while the two operand roles come from ChildRole.
    /// </summary>
    public ITokenNode OperationSign
    {
      get
      {
        return (ITokenNode)FindChildByRole(OP_SIGN);
      }
    }
    public IExpression RightOperand
    {
      get
      {
        return (IExpression)FindChildByRole(ChildRole.CSHARP_OP2);
      }
    }
    /// <summary>
    /// Returns the node now in the left slot. It returns null when a null param deleted the old
    /// operand.
    /// </summary>
    public virtual IExpression SetLeftOperand(IExpression param)
    {
      TreeElement anchor;
      TreeElement next;
      TreeElement newNode;
      // The cookie is created from IsPhysical() before any edit. It is disposed in finally, so it
      // is released on every return and when a ModifyUtil call throws.
      JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        newNode = null;
        next = GetNextFilteredChild(anchor);
        if (next == null)
        {
          newNode = anchor =
            (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param);
        }
        else if (next.type == 169 || next.type == 175 || next.type == 264 || next.type == 277 || next.type == 242 || next.type == 245 || next.type == 189 || next.type == 183 || next.type == 170 || next.type == 164 || next.type == 278 || next.type == 226 || next.type == 231 || next.type == 227 || next.type == 256 || next.type == 176 || next.type == 249 || next.type == 187 || next.type == 258 || next.type == 269 || next.type == 206 || next.type == 177 || next.type == 272 || next.type == 254 || next.type == 268 || next.type == 181 || next.type == 248 || next.type == 270 || next.type == 200 || next.type == 279 || next.type == 167 || next.type == 178 || next.type == 188)
        {
          if (param != null)
          {
            newNode = anchor =
              (TreeElement)ModifyUtil.ReplaceChild(next, (ITreeNode)param);
          }
          else
          {
            anchor = GetNextFilteredChild(next);
            ModifyUtil.DeleteChild(next);
          }
        }
        else
        {
          // The first child is not an expression, as in a tree [s, y]. The new operand goes before
          // it, which restores the operand, sign, operand order.
          newNode = (TreeElement)ModifyUtil.AddChildBefore(next, (ITreeNode)param);
          anchor = next;
        }
        return (IExpression)newNode;
      }
      finally
      {
        cookie.Dispose();
      }
    }
    /// <summary>
    /// Edits only the third slot, and only after the first two filtered children pass as an operand
    /// and a type 109 node. If either check fails or a child is missing, the method returns null
    /// with the tree unchanged.
    /// </summary>
    public virtual IExpression SetRightOperand(IExpression param)
    {
      TreeElement anchor;
      TreeElement next;
      TreeElement newNode;
      JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        newNode = null;
        next = GetNextFilteredChild(anchor);
        // Example: an empty node, or one starting with the sign, returns null here without edits.
        // SetLeftOperand would insert in that case instead.
        if (next == null)
        {
          return (IExpression)newNode;
        }
        if (next.type == 169 || next.type == 175 || next.type == 264 || next.type == 277 || next.type == 242 || next.type == 245 || next.type == 189 || next.type == 183 || next.type == 170 || next.type == 164 || next.type == 278 || next.type == 226 || next.type == 231 || next.type == 227 || next.type == 256 || next.type == 176 || next.type == 249 || next.type == 187 || next.type == 258 || next.type == 269 || next.type == 206 || next.type == 177 || next.type == 272 || next.type == 254 || next.type == 268 || next.type == 181 || next.type == 248 || next.type == 270 || next.type == 200 || next.type == 279 || next.type == 167 || next.type == 178 || next.type == 188)
        {
          anchor = next;
        }
        else
        {
          return (IExpression)newNode;
        }
        #region Operation sign

        next = GetNextFilteredChild(anchor);
        if (next == null)
        {
          return (IExpression)newNode;
        }
        if (next.type == 109)
        {
          anchor = next;
        }
        else
        {
          return (IExpression)newNode;
        }
        #endregion

        // Example: for [x, s] the next child is null, so param is added after s. For [x, s, y] a
        // non-null param replaces y, and a null param deletes y and the method returns null.
        next = GetNextFilteredChild(anchor);
        if (next == null)
        {
          newNode = anchor =
            (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param);
        }
        else if (next.type == 169 || next.type == 175 || next.type == 264 || next.type == 277 || next.type == 242 || next.type == 245 || next.type == 189 || next.type == 183 || next.type == 170 || next.type == 164 || next.type == 278 || next.type == 226 || next.type == 231 || next.type == 227 || next.type == 256 || next.type == 176 || next.type == 249 || next.type == 187 || next.type == 258 || next.type == 269 || next.type == 206 || next.type == 177 || next.type == 272 || next.type == 254 || next.type == 268 || next.type == 181 || next.type == 248 || next.type == 270 || next.type == 200 || next.type == 279 || next.type == 167 || next.type == 178 || next.type == 188)
        {
          if (param != null)
          {
            newNode = anchor =
              (TreeElement)ModifyUtil.ReplaceChild(next, (ITreeNode)param);
          }
          else
          {
            anchor = GetNextFilteredChild(next);
            ModifyUtil.DeleteChild(next);
          }
        }
        else
        {
          newNode = (TreeElement)ModifyUtil.AddChildBefore(next, (ITreeNode)param);
          anchor = next;
        }
        return (IExpression)newNode;
      }
      finally
      {
        cookie.Dispose();
      }
    }
    /// <summary>
    /// Returns a fixed interface name, not the expression's text.
    /// </summary>
    public override string ToString()
    {
      return "IBitwiseAndExpression";
    }
  }
}
