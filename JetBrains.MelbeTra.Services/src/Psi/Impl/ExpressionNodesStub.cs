/*
 * Defines abstract syntax-tree node bases for short-circuit AND (&&), short-circuit OR (||) and
 * the conditional ternary (?:) expression. Each node reads the roles of its children by walking
 * its filtered children from the first one, in a fixed slot order: operand, sign, operand, and for
 * the ternary also colon and a third operand. Getters look a child up by the role that walk
 * assigns. Setters repeat the walk inside a write-lock scope and then replace, delete, insert or
 * append the child for their slot. A setter for a later slot changes nothing unless every earlier
 * slot is already filled in order.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl { }
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  /// <summary>
  /// Base for a binary node whose filtered children are expected in the order left operand,
  /// &amp;&amp; token, right operand. GetChildRole and both setters use this same order, so it is
  /// the layout they all agree on.
  /// </summary>
  internal abstract class ConditionalAndExpressionStub : BinaryExpressionBase, IConditionalAndExpressionNode
  {
    /// <summary>
    /// Public names for the three roles this node gives out. OP_SIGN is the same value as
    /// ChildRole.CSHARP_OP_SIGN, which is also the role of the &amp;&amp; token.
    /// </summary>
    public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
    public const ChildRole OP_SIGN = ChildRole.CSHARP_OP_SIGN;
    public const ChildRole CSHARP_OP2 = ChildRole.CSHARP_OP2;

    /// <summary>
    /// Passes the CONDITIONAL_AND_EXPRESSION element type to the base. The class is abstract, so
    /// only a concrete subclass runs this.
    /// </summary>
    public ConditionalAndExpressionStub() : base ( ElementType.CONDITIONAL_AND_EXPRESSION )
    {
    }

    /// <summary>
    /// Double dispatch for element visitors. The explicit cast compiles for any class and succeeds
    /// at run time only if the concrete object also implements IConditionalAndExpression.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitConditionalAndExpression((IConditionalAndExpression) this);
    }

    /// <summary>
    /// Double dispatch for tree-node visitors, passing this node as an
    /// IConditionalAndExpressionNode without a cast.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitConditionalAndExpressionNode(this);
    }

    /// <summary>
    /// Finds the role of child by walking the filtered children from the start and comparing each
    /// slot's type with what that slot allows: one of the listed type codes, then ANDAND, then the
    /// listed codes again. It returns the slot's role as soon as the walk reaches child, and NONE
    /// as soon as a slot is missing or holds the wrong type. Trace with children [x(type 164),
    /// &amp;&amp;, y(type 200)] asking about y: x fills slot one and is not y, &amp;&amp; fills
    /// slot two and is not y, y fills slot three, so the result is CSHARP_OP2.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      // Any ANDAND token gets the sign role straight away, before the parent check and the walk. A
      // stray second && therefore still reports CSHARP_OP_SIGN.
      if (child.type == CSharpTokenType.ANDAND)
        return ChildRole.CSHARP_OP_SIGN;
      // Passing null to GetNextFilteredChild gives the first filtered child. The walk always
      // starts at the beginning, so the cost grows with the child's position.
      TreeElement firstChild = this.GetNextFilteredChild((TreeElement)null);
      // A node with no filtered children, or a child owned by another parent, has no role here.
      if (firstChild == null || child.parent != this)
        return ChildRole.NONE;
      // Slot one: the first child must have one of these type codes. The same list appears in
      // every operand check and every setter, so it has to be changed in all of them together.
      if (firstChild.type == 164 || firstChild.type == 167 || firstChild.type == 169 || firstChild.type == 170 || firstChild.type == 175 || firstChild.type == 176 || firstChild.type == 177 || firstChild.type == 178 || firstChild.type == 181 || firstChild.type == 183 || firstChild.type == 187 || firstChild.type == 188 || firstChild.type == 189 || firstChild.type == 200 || firstChild.type == 206 || firstChild.type == 226 || firstChild.type == 227 || firstChild.type == 231 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 248 || firstChild.type == 249 || firstChild.type == 254 || firstChild.type == 256 || firstChild.type == 258 || firstChild.type == 264 || firstChild.type == 268 || firstChild.type == 269 || firstChild.type == 270 || firstChild.type == 272 || firstChild.type == 277 || firstChild.type == 278 || firstChild.type == 279)
      {
        if (firstChild == child)
          return ChildRole.CSHARP_OP1;
        // Move to slot two. If the node ends after one operand, nothing after it can have a role.
        firstChild = this.GetNextFilteredChild(firstChild);
        if (firstChild == null)
          return ChildRole.NONE;
      }
      else
      {
        // A first child outside the list means the layout does not match, so no child gets a role,
        // including child itself.
        return ChildRole.NONE;
      }

      // Slot two must be the && token. This check can only match a token that the early test at
      // the top did not already return.
      if (firstChild.type == CSharpTokenType.ANDAND)
      {
        if (firstChild == child)
          return ChildRole.CSHARP_OP_SIGN;
        firstChild = this.GetNextFilteredChild(firstChild);
        if (firstChild == null)
          return ChildRole.NONE;
      }
      else
      {
        return ChildRole.NONE;
      }

      // Slot three repeats the operand type list. A matching child that is not child ends the
      // meaningful part of the walk.
      if (firstChild.type == 164 || firstChild.type == 167 || firstChild.type == 169 || firstChild.type == 170 || firstChild.type == 175 || firstChild.type == 176 || firstChild.type == 177 || firstChild.type == 178 || firstChild.type == 181 || firstChild.type == 183 || firstChild.type == 187 || firstChild.type == 188 || firstChild.type == 189 || firstChild.type == 200 || firstChild.type == 206 || firstChild.type == 226 || firstChild.type == 227 || firstChild.type == 231 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 248 || firstChild.type == 249 || firstChild.type == 254 || firstChild.type == 256 || firstChild.type == 258 || firstChild.type == 264 || firstChild.type == 268 || firstChild.type == 269 || firstChild.type == 270 || firstChild.type == 272 || firstChild.type == 277 || firstChild.type == 278 || firstChild.type == 279)
      {
        if (firstChild == child)
          return ChildRole.CSHARP_OP2;
        // Moving past slot three does not change the result: anything after the right operand
        // falls through to NONE.
        firstChild = this.GetNextFilteredChild(firstChild);
        if (firstChild == null)
          return ChildRole.NONE;
      }
      else
      {
        return ChildRole.NONE;
      }

      // Reached when child comes after all three slots, for example a fourth filtered child.
      return ChildRole.NONE;
    }

    /// <summary>
    /// The child whose role is CSHARP_OP1, cast to IExpression. A null lookup result stays null
    /// through the explicit cast.
    /// </summary>
    public IExpression LeftOperand {
      get {
        return (IExpression) this.FindChildByRole(ChildRole.CSHARP_OP1);
      }
    }

    /// <summary>
    /// The child whose role is the sign role, cast to ITokenNode. Because of the early token check
    /// in GetChildRole, this role is not tied to the second slot.
    /// </summary>
    public ITokenNode OperationSign {
      get {
        return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_OP_SIGN);
      }
    }

    /// <summary>
    /// The child whose role is CSHARP_OP2, cast to IExpression.
    /// </summary>
    public IExpression RightOperand {
      get {
        return (IExpression) this.FindChildByRole(ChildRole.CSHARP_OP2);
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the left operand and returns the node now in slot one, or null
    /// when it was removed. There are three cases: an empty node gets param appended; an existing
    /// operand is replaced by param, or deleted when param is null; and when the first child is not
    /// an operand (say the node starts with &amp;&amp;), param is inserted before it.
    /// </summary>
    public virtual IExpression SetLeftOperand( IExpression param )
    {
      // The cookie from WriteLockCookie.Create(IsPhysical()) is disposed when the using block
      // ends, so it covers every ModifyUtil call here and also the early exits.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // anchor starts as null, so the first GetNextFilteredChild call returns the first filtered
        // child, just as in GetChildRole.
        TreeElement anchor = null, firstChild = GetNextFilteredChild(anchor), ret=null;
        
        // With no children, AddChildAfter with a null anchor makes param the only child, and the
        // node returned by ModifyUtil becomes the result.
        if (firstChild == null) ret = anchor = (TreeElement) ModifyUtil.AddChildAfter( this, anchor, (ITreeNode) param );
        
        else if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
        {
          // The replacement node returned by ReplaceChild becomes the result, so callers get the
          // node that is actually in the tree.
          if (param != null)
            ret = anchor = (TreeElement) ModifyUtil.ReplaceChild( firstChild, (ITreeNode) param );
          else {
            // The next filtered child is read before DeleteChild, while firstChild is still
            // attached. ret stays null, so removing the operand returns null.
            anchor = GetNextFilteredChild( firstChild );
            ModifyUtil.DeleteChild( firstChild );
          }
        } else {
          // The existing first child is kept and param goes in front of it, for example turning
          // [&&, y] into [param, &&, y].
          ret = (TreeElement) ModifyUtil.AddChildBefore( firstChild, (ITreeNode) param );
          anchor = firstChild;
        }
        
        // ret is a TreeElement. Casting it to IExpression needs the inserted node to implement
        // IExpression, and gives null when ret is null.
        return (IExpression)ret;
      }
    }
    
    /// <summary>
    /// Sets the right operand only when slot one holds an operand and slot two holds &amp;&amp;.
    /// Otherwise it returns null and changes nothing. After those two checks it handles slot three
    /// like SetLeftOperand handles slot one, but appends after the &amp;&amp; when the right
    /// operand is missing.
    /// </summary>
    public virtual IExpression SetRightOperand( IExpression param )
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null, firstChild = GetNextFilteredChild(anchor), ret=null;
        
        // An empty node has no left operand or sign to anchor on, so nothing is added.
        if (firstChild==null) return (IExpression)ret;
        
        if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
          anchor = firstChild;
        else
          return (IExpression)ret;
        
        // anchor is the left operand here, so this reads the child that should be the sign.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild==null) return (IExpression)ret;
        
        // Without && in slot two there is no position to attach a right operand to, so the method
        // returns null.
        if (firstChild.type == CSharpTokenType.ANDAND) anchor = firstChild;
        else return (IExpression)ret;
        
        // anchor now points at the && token. A null here means the node ends after the sign.
        firstChild = GetNextFilteredChild(anchor);
        
        // Case [x, &&] with no right operand: param is appended after the && token, giving [x, &&,
        // param].
        if (firstChild == null) ret = anchor = (TreeElement) ModifyUtil.AddChildAfter( this, anchor, (ITreeNode) param );

        else if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
        {
          // Same replace-or-delete rule as the left operand: a null param removes the existing
          // right operand and returns null.
          if (param != null)
            ret = anchor = (TreeElement) ModifyUtil.ReplaceChild( firstChild, (ITreeNode) param );
          else {
            anchor = GetNextFilteredChild( firstChild );
            ModifyUtil.DeleteChild( firstChild );
          }
        } else {
          // A child that is not an operand sits where the right operand belongs, so param is
          // inserted before it and the child is kept.
          ret = (TreeElement) ModifyUtil.AddChildBefore( firstChild, (ITreeNode) param );
          anchor = firstChild;
        }
        
        // Returns the replaced, appended or inserted node, or null on removal or a failed
        // precondition.
        return (IExpression)ret;
      }
    }
    
    /// <summary>
    /// Returns a fixed type label, not the expression's source text.
    /// </summary>
    public override string ToString() {
      return "IConditionalAndExpression";
    }
  }

  /// <summary>
  /// Has the same shape and logic as the &amp;&amp; node above. The only difference is that the
  /// sign slot expects the OROR token.
  /// </summary>
  internal abstract class ConditionalOrExpressionStub : BinaryExpressionBase, IConditionalOrExpressionNode
  {
    /// <summary>
    /// Role aliases matching the &amp;&amp; node. OP_SIGN is the role of the || token.
    /// </summary>
    public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
    public const ChildRole OP_SIGN = ChildRole.CSHARP_OP_SIGN;
    public const ChildRole CSHARP_OP2 = ChildRole.CSHARP_OP2;

    /// <summary>
    /// Passes the CONDITIONAL_OR_EXPRESSION element type to the base.
    /// </summary>
    public ConditionalOrExpressionStub() : base ( ElementType.CONDITIONAL_OR_EXPRESSION )
    {
    }

    /// <summary>
    /// Dispatches to the OR visit method. The explicit cast succeeds only if the concrete object
    /// implements IConditionalOrExpression.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitConditionalOrExpression((IConditionalOrExpression) this);
    }

    /// <summary>
    /// Tree-node visitor dispatch for the OR node.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitConditionalOrExpressionNode(this);
    }

    /// <summary>
    /// Same three-slot walk as the &amp;&amp; node, with OROR in slot two. For example, [x(type
    /// 177), ||, y(type 206)] gives OP1, sign and OP2 in that order.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      // Any OROR token gets the sign role without the parent check or the walk.
      if (child.type == CSharpTokenType.OROR)
        return ChildRole.CSHARP_OP_SIGN;
      // Starts the walk at the first filtered child.
      TreeElement firstChild = this.GetNextFilteredChild((TreeElement)null);
      if (firstChild == null || child.parent != this)
        return ChildRole.NONE;
      // Slot one must have one of the listed type codes; otherwise no child of this node gets a
      // role.
      if (firstChild.type == 164 || firstChild.type == 167 || firstChild.type == 169 || firstChild.type == 170 || firstChild.type == 175 || firstChild.type == 176 || firstChild.type == 177 || firstChild.type == 178 || firstChild.type == 181 || firstChild.type == 183 || firstChild.type == 187 || firstChild.type == 188 || firstChild.type == 189 || firstChild.type == 200 || firstChild.type == 206 || firstChild.type == 226 || firstChild.type == 227 || firstChild.type == 231 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 248 || firstChild.type == 249 || firstChild.type == 254 || firstChild.type == 256 || firstChild.type == 258 || firstChild.type == 264 || firstChild.type == 268 || firstChild.type == 269 || firstChild.type == 270 || firstChild.type == 272 || firstChild.type == 277 || firstChild.type == 278 || firstChild.type == 279)
      {
        if (firstChild == child)
          return ChildRole.CSHARP_OP1;
        firstChild = this.GetNextFilteredChild(firstChild);
        if (firstChild == null)
          return ChildRole.NONE;
      }
      else
      {
        return ChildRole.NONE;
      }

      // Slot two must be OROR. An && token in that position makes every later slot NONE.
      if (firstChild.type == CSharpTokenType.OROR)
      {
        if (firstChild == child)
          return ChildRole.CSHARP_OP_SIGN;
        firstChild = this.GetNextFilteredChild(firstChild);
        if (firstChild == null)
          return ChildRole.NONE;
      }
      else
      {
        return ChildRole.NONE;
      }

      // Slot three. Children after it get NONE from the final return.
      if (firstChild.type == 164 || firstChild.type == 167 || firstChild.type == 169 || firstChild.type == 170 || firstChild.type == 175 || firstChild.type == 176 || firstChild.type == 177 || firstChild.type == 178 || firstChild.type == 181 || firstChild.type == 183 || firstChild.type == 187 || firstChild.type == 188 || firstChild.type == 189 || firstChild.type == 200 || firstChild.type == 206 || firstChild.type == 226 || firstChild.type == 227 || firstChild.type == 231 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 248 || firstChild.type == 249 || firstChild.type == 254 || firstChild.type == 256 || firstChild.type == 258 || firstChild.type == 264 || firstChild.type == 268 || firstChild.type == 269 || firstChild.type == 270 || firstChild.type == 272 || firstChild.type == 277 || firstChild.type == 278 || firstChild.type == 279)
      {
        if (firstChild == child)
          return ChildRole.CSHARP_OP2;
        firstChild = this.GetNextFilteredChild(firstChild);
        if (firstChild == null)
          return ChildRole.NONE;
      }
      else
      {
        return ChildRole.NONE;
      }

      return ChildRole.NONE;
    }

    /// <summary>
    /// Left operand looked up by CSHARP_OP1.
    /// </summary>
    public IExpression LeftOperand {
      get {
        return (IExpression) this.FindChildByRole(ChildRole.CSHARP_OP1);
      }
    }

    /// <summary>
    /// The || token looked up by the sign role.
    /// </summary>
    public ITokenNode OperationSign {
      get {
        return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_OP_SIGN);
      }
    }

    /// <summary>
    /// Right operand looked up by CSHARP_OP2.
    /// </summary>
    public IExpression RightOperand {
      get {
        return (IExpression) this.FindChildByRole(ChildRole.CSHARP_OP2);
      }
    }
    
    /// <summary>
    /// Same three cases as the &amp;&amp; SetLeftOperand: append to an empty node, replace or
    /// delete an existing operand, or insert before a non-operand first child.
    /// </summary>
    public virtual IExpression SetLeftOperand( IExpression param )
    {
      // The write-lock cookie covers every edit in this method.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null, firstChild = GetNextFilteredChild(anchor), ret=null;
        
        // An empty node gets param as its only child.
        if (firstChild == null) ret = anchor = (TreeElement) ModifyUtil.AddChildAfter( this, anchor, (ITreeNode) param );
        
        else if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
        {
          // Replace when param is given, otherwise delete. Deleting leaves ret null.
          if (param != null)
            ret = anchor = (TreeElement) ModifyUtil.ReplaceChild( firstChild, (ITreeNode) param );
          else {
            anchor = GetNextFilteredChild( firstChild );
            ModifyUtil.DeleteChild( firstChild );
          }
        } else {
          // Inserts param before a first child that is not an operand, such as a leading || token.
          ret = (TreeElement) ModifyUtil.AddChildBefore( firstChild, (ITreeNode) param );
          anchor = firstChild;
        }
        
        return (IExpression)ret;
      }
    }
    
    /// <summary>
    /// Requires an operand in slot one and || in slot two before touching slot three. If either is
    /// missing, it returns null without editing anything.
    /// </summary>
    public virtual IExpression SetRightOperand( IExpression param )
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null, firstChild = GetNextFilteredChild(anchor), ret=null;
        
        // An empty node returns null.
        if (firstChild==null) return (IExpression)ret;
        
        if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
          anchor = firstChild;
        else
          return (IExpression)ret;
        
        // Reads the child that should be the || token.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild==null) return (IExpression)ret;
        
        // A missing or different sign token stops the method with no change.
        if (firstChild.type == CSharpTokenType.OROR) anchor = firstChild;
        else return (IExpression)ret;
        
        // anchor is the || token, so this reads the right-operand slot.
        firstChild = GetNextFilteredChild(anchor);
        
        // [x, ||] becomes [x, ||, param].
        if (firstChild == null) ret = anchor = (TreeElement) ModifyUtil.AddChildAfter( this, anchor, (ITreeNode) param );

        else if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
        {
          // Replace or delete the right operand, with the same null handling as the left setter.
          if (param != null)
            ret = anchor = (TreeElement) ModifyUtil.ReplaceChild( firstChild, (ITreeNode) param );
          else {
            anchor = GetNextFilteredChild( firstChild );
            ModifyUtil.DeleteChild( firstChild );
          }
        } else {
          // A non-operand in slot three is kept, and param is placed before it.
          ret = (TreeElement) ModifyUtil.AddChildBefore( firstChild, (ITreeNode) param );
          anchor = firstChild;
        }
        
        return (IExpression)ret;
      }
    }
    
    /// <summary>
    /// Fixed type label used as the node's string form.
    /// </summary>
    public override string ToString() {
      return "IConditionalOrExpression";
    }
  }

  /// <summary>
  /// Base for a five-slot node laid out as condition, ?, then-result, :, else-result. GetChildRole
  /// and the setters walk these slots in that order.
  /// </summary>
  internal abstract class ConditionalTernaryExpressionStub : ExpressionBase, IConditionalTernaryExpressionNode
  {
    /// <summary>
    /// Role aliases for the five slots. QUEST is the same value as CSHARP_OP_SIGN, so the ? token
    /// shares the sign role used by the binary nodes.
    /// </summary>
    public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
    public const ChildRole QUEST = ChildRole.CSHARP_OP_SIGN;
    public const ChildRole CSHARP_OP2 = ChildRole.CSHARP_OP2;
    public const ChildRole CSHARP_COLON = ChildRole.CSHARP_COLON;
    public const ChildRole CSHARP_OP3 = ChildRole.CSHARP_OP3;

    /// <summary>
    /// Passes the CONDITIONAL_TERNARY_EXPRESSION element type to the base.
    /// </summary>
    public ConditionalTernaryExpressionStub() : base ( ElementType.CONDITIONAL_TERNARY_EXPRESSION )
    {
    }

    /// <summary>
    /// Dispatches to the ternary visit method. The explicit cast succeeds only if the concrete
    /// object implements IConditionalTernaryExpression.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitConditionalTernaryExpression((IConditionalTernaryExpression) this);
    }

    /// <summary>
    /// Tree-node visitor dispatch for the ternary node.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitConditionalTernaryExpressionNode(this);
    }

    /// <summary>
    /// Token children are matched by type first. Every other child goes through a five-slot walk
    /// that returns the role of the slot where child is found, or NONE when the layout breaks
    /// first. Trace with [c(type 164), ?, t(type 181), :, e(type 248)] asking about e: c, ?, t and
    /// : each match their slot and are not e, then e matches slot five and CSHARP_OP3 is returned.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        // Any QUEST token child gets the sign role without a walk or parent check.
        case CSharpTokenType.QUEST:
          return ChildRole.CSHARP_OP_SIGN;
        // Any COLON token child gets the colon role in the same direct way.
        case CSharpTokenType.COLON:
          return ChildRole.CSHARP_COLON;
        default:
          // Only non-token children reach the walk, which starts at the first filtered child.
          TreeElement firstChild = this.GetNextFilteredChild((TreeElement) null);
          if (firstChild == null || child.parent != this)
            return ChildRole.NONE;
          // Slot one, the condition, must have one of the listed type codes. Otherwise no child
          // gets a role.
          if (firstChild.type == 164 || firstChild.type == 167 || firstChild.type == 169 || firstChild.type == 170 || firstChild.type == 175 || firstChild.type == 176 || firstChild.type == 177 || firstChild.type == 178 || firstChild.type == 181 || firstChild.type == 183 || firstChild.type == 187 || firstChild.type == 188 || firstChild.type == 189 || firstChild.type == 200 || firstChild.type == 206 || firstChild.type == 226 || firstChild.type == 227 || firstChild.type == 231 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 248 || firstChild.type == 249 || firstChild.type == 254 || firstChild.type == 256 || firstChild.type == 258 || firstChild.type == 264 || firstChild.type == 268 || firstChild.type == 269 || firstChild.type == 270 || firstChild.type == 272 || firstChild.type == 277 || firstChild.type == 278 || firstChild.type == 279)
          {
            if (firstChild == child)
              return ChildRole.CSHARP_OP1;
            firstChild = this.GetNextFilteredChild(firstChild);
            if (firstChild == null)
              return ChildRole.NONE;
          } else {
            return ChildRole.NONE;
          }

          // Slot two must be the QUEST token. This check is reached only while looking for a
          // non-token child.
          if (firstChild.type == CSharpTokenType.QUEST)
          {
            if (firstChild == child)
              return ChildRole.CSHARP_OP_SIGN;
            firstChild = this.GetNextFilteredChild(firstChild);
            if (firstChild == null)
              return ChildRole.NONE;
          } else {
            return ChildRole.NONE;
          }

          // Slot three is the then-result, checked with the same type list.
          if (firstChild.type == 164 || firstChild.type == 167 || firstChild.type == 169 || firstChild.type == 170 || firstChild.type == 175 || firstChild.type == 176 || firstChild.type == 177 || firstChild.type == 178 || firstChild.type == 181 || firstChild.type == 183 || firstChild.type == 187 || firstChild.type == 188 || firstChild.type == 189 || firstChild.type == 200 || firstChild.type == 206 || firstChild.type == 226 || firstChild.type == 227 || firstChild.type == 231 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 248 || firstChild.type == 249 || firstChild.type == 254 || firstChild.type == 256 || firstChild.type == 258 || firstChild.type == 264 || firstChild.type == 268 || firstChild.type == 269 || firstChild.type == 270 || firstChild.type == 272 || firstChild.type == 277 || firstChild.type == 278 || firstChild.type == 279)
          {
            if (firstChild == child)
              return ChildRole.CSHARP_OP2;
            firstChild = this.GetNextFilteredChild(firstChild);
            if (firstChild == null)
              return ChildRole.NONE;
          } else {
            return ChildRole.NONE;
          }

          // Slot four must be the COLON token. Without it, the else-result cannot be recognised
          // even if it is present.
          if (firstChild.type == CSharpTokenType.COLON)
          {
            if (firstChild == child)
              return ChildRole.CSHARP_COLON;
            firstChild = this.GetNextFilteredChild(firstChild);
            if (firstChild == null)
              return ChildRole.NONE;
          } else {
            return ChildRole.NONE;
          }

          // Slot five is the else-result. Matching here while child is still not found leads to
          // the final NONE.
          if (firstChild.type == 164 || firstChild.type == 167 || firstChild.type == 169 || firstChild.type == 170 || firstChild.type == 175 || firstChild.type == 176 || firstChild.type == 177 || firstChild.type == 178 || firstChild.type == 181 || firstChild.type == 183 || firstChild.type == 187 || firstChild.type == 188 || firstChild.type == 189 || firstChild.type == 200 || firstChild.type == 206 || firstChild.type == 226 || firstChild.type == 227 || firstChild.type == 231 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 248 || firstChild.type == 249 || firstChild.type == 254 || firstChild.type == 256 || firstChild.type == 258 || firstChild.type == 264 || firstChild.type == 268 || firstChild.type == 269 || firstChild.type == 270 || firstChild.type == 272 || firstChild.type == 277 || firstChild.type == 278 || firstChild.type == 279)
          {
            if (firstChild == child)
              return ChildRole.CSHARP_OP3;
            firstChild = this.GetNextFilteredChild(firstChild);
            if (firstChild == null)
              return ChildRole.NONE;
          } else {
            return ChildRole.NONE;
          }

          // Reached for children after the fifth slot.
          return ChildRole.NONE;
      }
    }

    /// <summary>
    /// The colon token, looked up by the colon role.
    /// </summary>
    public ITokenNode Colon {
      get {
        return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_COLON);
      }
    }

    /// <summary>
    /// Tree-node view of the condition. It returns null when there is no condition and otherwise
    /// converts it with ToTreeNode.
    /// </summary>
    public IExpressionNode ConditionOperandNode {
      get { return ConditionOperand != null ? (IExpressionNode) ConditionOperand.ToTreeNode() : null; }
    }

    /// <summary>
    /// Tree-node view of the then-result, null when absent.
    /// </summary>
    public IExpressionNode ThenResultNode {
      get { return ThenResult != null ? (IExpressionNode) ThenResult.ToTreeNode() : null; }
    }

    /// <summary>
    /// Tree-node view of the else-result, null when absent.
    /// </summary>
    public IExpressionNode ElseResultNode {
      get { return ElseResult != null ? (IExpressionNode) ElseResult.ToTreeNode() : null; }
    }

    /// <summary>
    /// Condition operand, looked up by CSHARP_OP1.
    /// </summary>
    public IExpression ConditionOperand {
      get {
        return (IExpression) this.FindChildByRole(ChildRole.CSHARP_OP1);
      }
    }

    /// <summary>
    /// Else-result, looked up by CSHARP_OP3, the fifth slot.
    /// </summary>
    public IExpression ElseResult {
      get {
        return (IExpression) this.FindChildByRole(ChildRole.CSHARP_OP3);
      }
    }

    /// <summary>
    /// The ? token, looked up by the shared sign role.
    /// </summary>
    public ITokenNode Question {
      get {
        return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_OP_SIGN);
      }
    }

    /// <summary>
    /// Then-result, looked up by CSHARP_OP2, the third slot.
    /// </summary>
    public IExpression ThenResult {
      get {
        return (IExpression) this.FindChildByRole(ChildRole.CSHARP_OP2);
      }
    }
    
    /// <summary>
    /// Sets slot one in the same way as SetLeftOperand on the binary nodes: append to an empty
    /// node, replace or delete an existing condition, or insert before a first child that is not an
    /// operand.
    /// </summary>
    public virtual IExpression SetConditionOperand( IExpression param )
    {
      // The write-lock cookie covers every edit in this method.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null, firstChild = GetNextFilteredChild(anchor), ret=null;
        
        // An empty node gets param as its only child.
        if (firstChild == null) ret = anchor = (TreeElement) ModifyUtil.AddChildAfter( this, anchor, (ITreeNode) param );
        
        else if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
        {
          // A null param deletes the condition and returns null.
          if (param != null)
            ret = anchor = (TreeElement) ModifyUtil.ReplaceChild( firstChild, (ITreeNode) param );
          else {
            anchor = GetNextFilteredChild( firstChild );
            ModifyUtil.DeleteChild( firstChild );
          }
        } else {
          // Inserts param before a first child that is not an operand, such as a leading ? token.
          ret = (TreeElement) ModifyUtil.AddChildBefore( firstChild, (ITreeNode) param );
          anchor = firstChild;
        }
        
        return (IExpression)ret;
      }
    }
    
    /// <summary>
    /// Walks the first four slots (condition, ?, then-result, :) and returns null with no edit if
    /// any of them is missing or of the wrong type. Slot five is then appended, replaced, deleted
    /// or preceded by param. So [c, ?, t, :] becomes [c, ?, t, :, param], while [c, ?, t] is left
    /// unchanged.
    /// </summary>
    public virtual IExpression SetElseResult( IExpression param )
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // The walk starts at the first filtered child.
        TreeElement anchor = null, firstChild = GetNextFilteredChild(anchor), ret=null;
        
        // An empty node returns null.
        if (firstChild==null) return (IExpression)ret;
        
        // Slot one must be an operand type before anything else is checked.
        if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
          anchor = firstChild;
        else
          return (IExpression)ret;
        
        // Reads the child that should be the ? token.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild==null) return (IExpression)ret;
        
        // A missing ? stops the method with no change.
        if (firstChild.type == CSharpTokenType.QUEST) anchor = firstChild;
        else return (IExpression)ret;
        
        // Reads the then-result slot. A node ending after ? is left unchanged.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild==null) return (IExpression)ret;
        
        // Slot three must hold an operand. Unlike the last slot, a gap here is never filled.
        if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
          anchor = firstChild;
        else
          return (IExpression)ret;
        
        // Reads the child that should be the colon.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild==null) return (IExpression)ret;
        
        // A missing colon stops the method, because the else-result is positioned after it.
        if (firstChild.type == CSharpTokenType.COLON) anchor = firstChild;
        else return (IExpression)ret;
        
        // anchor is the colon, so this reads slot five.
        firstChild = GetNextFilteredChild(anchor);
        
        // With nothing after the colon, param is appended right after it.
        if (firstChild == null) ret = anchor = (TreeElement) ModifyUtil.AddChildAfter( this, anchor, (ITreeNode) param );

        else if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
        {
          // Replace the else-result, or delete it when param is null, which returns null.
          if (param != null)
            ret = anchor = (TreeElement) ModifyUtil.ReplaceChild( firstChild, (ITreeNode) param );
          else {
            anchor = GetNextFilteredChild( firstChild );
            ModifyUtil.DeleteChild( firstChild );
          }
        } else {
          // A non-operand after the colon is kept, and param goes before it.
          ret = (TreeElement) ModifyUtil.AddChildBefore( firstChild, (ITreeNode) param );
          anchor = firstChild;
        }
        
        return (IExpression)ret;
      }
    }
    
    /// <summary>
    /// Walks the condition and ? slots, then appends, replaces, deletes or inserts at slot three. A
    /// missing condition or ? means no edit and a null result. It does not look at the colon or the
    /// else-result, so [c, ?] becomes [c, ?, param].
    /// </summary>
    public virtual IExpression SetThenResult( IExpression param )
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // The walk starts at the first filtered child.
        TreeElement anchor = null, firstChild = GetNextFilteredChild(anchor), ret=null;
        
        // An empty node returns null.
        if (firstChild==null) return (IExpression)ret;
        
        // Slot one must hold an operand type.
        if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
          anchor = firstChild;
        else
          return (IExpression)ret;
        
        // Reads the child that should be the ? token.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild==null) return (IExpression)ret;
        
        // A missing ? stops the method with no change.
        if (firstChild.type == CSharpTokenType.QUEST) anchor = firstChild;
        else return (IExpression)ret;
        
        // anchor is the ? token, so this reads the then-result slot.
        firstChild = GetNextFilteredChild(anchor);
        
        // With nothing after ?, param is appended after it.
        if (firstChild == null) ret = anchor = (TreeElement) ModifyUtil.AddChildAfter( this, anchor, (ITreeNode) param );

        else if (
            firstChild.type == 164 ||
            firstChild.type == 167 ||
            firstChild.type == 169 ||
            firstChild.type == 170 ||
            firstChild.type == 175 ||
            firstChild.type == 176 ||
            firstChild.type == 177 ||
            firstChild.type == 178 ||
            firstChild.type == 181 ||
            firstChild.type == 183 ||
            firstChild.type == 187 ||
            firstChild.type == 188 ||
            firstChild.type == 189 ||
            firstChild.type == 200 ||
            firstChild.type == 206 ||
            firstChild.type == 226 ||
            firstChild.type == 227 ||
            firstChild.type == 231 ||
            firstChild.type == 242 ||
            firstChild.type == 245 ||
            firstChild.type == 248 ||
            firstChild.type == 249 ||
            firstChild.type == 254 ||
            firstChild.type == 256 ||
            firstChild.type == 258 ||
            firstChild.type == 264 ||
            firstChild.type == 268 ||
            firstChild.type == 269 ||
            firstChild.type == 270 ||
            firstChild.type == 272 ||
            firstChild.type == 277 ||
            firstChild.type == 278 ||
            firstChild.type == 279)
        {
          // Replace the then-result, or delete it when param is null.
          if (param != null)
            ret = anchor = (TreeElement) ModifyUtil.ReplaceChild( firstChild, (ITreeNode) param );
          else {
            anchor = GetNextFilteredChild( firstChild );
            ModifyUtil.DeleteChild( firstChild );
          }
        } else {
          // If slot three holds a non-operand such as the colon, param is inserted before it,
          // giving [c, ?, param, :, e].
          ret = (TreeElement) ModifyUtil.AddChildBefore( firstChild, (ITreeNode) param );
          anchor = firstChild;
        }
        
        return (IExpression)ret;
      }
    }
    
    /// <summary>
    /// Fixed type label used as the node's string form.
    /// </summary>
    public override string ToString() {
      return "IConditionalTernaryExpression";
    }
  }
}
