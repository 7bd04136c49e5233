/*
 * Models an assignment expression node of element type 170 as a first operand, then a sign token
 * of type 98 or 124 through 133, then a second operand. GetChildRole labels each child by walking
 * the filtered children in that order. Dest, Operator and Source look their children up through
 * those labels, so they only see what GetChildRole assigns. SetDest and SetSource edit the
 * children under a write lock, following the same order to find the slot where they replace,
 * delete or insert. The class is abstract, so concrete assignment nodes derive from it.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal abstract class AssignmentExpressionStub : ExpressionBase
  {
    /// <summary>
    /// The type 170 passed to the base constructor is also one of the operand types accepted below,
    /// so one assignment node can serve as an operand of another.
    /// </summary>
    public AssignmentExpressionStub() : base(170)
    {
    }

    /// <summary>
    /// Tokens of type 98 and 124 through 133 get ASSN_SIGN from their type alone, wherever they
    /// sit, and every other child is placed by walking from the first filtered child. Example: with
    /// children x (type 164), a token of type 98 and y (type 175), asking about y falls to the
    /// default branch. There x passes the operand check and is not y, the token passes the sign
    /// check and is not y, and y passes the second operand check and matches, giving CSHARP_OP2.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch(child.type)
      {
        case 98 : 
          return ASSN_SIGN;
        case 128 : 
        {
          return ASSN_SIGN;
        }

        case 133 : 
        {
          return ASSN_SIGN;
        }

        case 127 : 
        {
          return ASSN_SIGN;
        }

        case 125 : 
        {
          return ASSN_SIGN;
        }

        case 124 : 
        {
          return ASSN_SIGN;
        }

        case 132 : 
        {
          return ASSN_SIGN;
        }

        case 131 : 
        {
          return ASSN_SIGN;
        }

        case 129 : 
        {
          return ASSN_SIGN;
        }

        case 130 : 
        {
          return ASSN_SIGN;
        }

        case 126 : 
        {
          return ASSN_SIGN;
        }

        default : 
        {
          // The walk starts at the first filtered child, and with no children no role can be
          // given.
          TreeElement current = GetNextFilteredChild(null);
          if(current == null)
            return ChildRole.NONE;
          // A child that belongs to another node gets NONE even if its type would fit a slot.
          if(child.parent != this)
            return ChildRole.NONE;
          // The first child must be one of these 33 operand types, and if it is not, every child
          // reaching this branch gets NONE.
          if(current.type == 164 || current.type == 167 || current.type == 169 || current.type == 170 || current.type == 175 || current.type == 176 || current.type == 177 || current.type == 178 || current.type == 181 || current.type == 183 || current.type == 187 || current.type == 188 || current.type == 189 || current.type == 200 || current.type == 206 || current.type == 226 || current.type == 227 || current.type == 231 || current.type == 242 || current.type == 245 || current.type == 248 || current.type == 249 || current.type == 254 || current.type == 256 || current.type == 258 || current.type == 264 || current.type == 268 || current.type == 269 || current.type == 270 || current.type == 272 || current.type == 277 || current.type == 278 || current.type == 279)
          {
            // Matching is by reference, not by type, so only the actual first operand gets
            // CSHARP_OP1.
            if(current == child)
              return ChildRole.CSHARP_OP1;
            // Running out of children after the first operand means there is no sign, so the child
            // cannot be placed.
            if((current = GetNextFilteredChild(current)) == null)
              return ChildRole.NONE;
          }
          else
            return ChildRole.NONE;
          // The second slot must hold one of the eleven sign token types. Each branch only steps
          // past it, because a child of a sign type is answered by the switch above and never
          // reaches this branch.
          if(current.type == 98)
          {
            if(current.type == 98)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else if(current.type == 124)
          {
            if(current.type == 124)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else if(current.type == 125)
          {
            if(current.type == 125)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else if(current.type == 126)
          {
            if(current.type == 126)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else if(current.type == 127)
          {
            if(current.type == 127)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else if(current.type == 131)
          {
            if(current.type == 131)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else if(current.type == 128)
          {
            if(current.type == 128)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else if(current.type == 129)
          {
            if(current.type == 129)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else if(current.type == 130)
          {
            if(current.type == 130)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else if(current.type == 132)
          {
            if(current.type == 132)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else if(current.type == 133)
          {
            if(current.type == 133)
            {
              if(current == child)
                return ASSN_SIGN;
              if((current = GetNextFilteredChild(current)) == null)
                return ChildRole.NONE;
            }
            else
              return ChildRole.NONE;
          }
          else
            return ChildRole.NONE;
          // The second operand accepts the same 33 types plus ANONYMOUS_METHOD_EXPRESSION, which
          // the first operand check does not accept.
          if(current.type == 164 || current.type == 167 || current.type == 169 || current.type == 170 || current.type == 175 || current.type == 176 || current.type == 177 || current.type == 178 || current.type == 181 || current.type == 183 || current.type == 187 || current.type == 188 || current.type == 189 || current.type == 200 || current.type == 206 || current.type == 226 || current.type == 227 || current.type == 231 || current.type == 242 || current.type == 245 || current.type == 248 || current.type == 249 || current.type == 254 || current.type == 256 || current.type == 258 || current.type == 264 || current.type == 268 || current.type == 269 || current.type == 270 || current.type == 272 || current.type == 277 || current.type == 278 || current.type == 279 || current.type == ElementType.ANONYMOUS_METHOD_EXPRESSION)
          {
            if(current == child)
              return ChildRole.CSHARP_OP2;
            if((current = GetNextFilteredChild(current)) == null)
              return ChildRole.NONE;
          }
          else
            return ChildRole.NONE;
          // Reached when more children follow the second operand, and such trailing children get
          // NONE.
          return ChildRole.NONE;
        }
      }
    }

    /// <summary>
    /// Dest, Operator and Source each ask FindChildByRole for the child GetChildRole labels with
    /// the matching role, then cast it to the interface they return.
    /// </summary>
    public IExpression Dest
    {
      get
      {
        return ((IExpression)FindChildByRole(CSHARP_OP1));
      }
    }

    public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;

    public ITokenNode Operator
    {
      get
      {
        return ((ITokenNode)FindChildByRole(ASSN_SIGN));
      }
    }

    /// <summary>
    /// ASSN_SIGN uses the raw role value 36 rather than a named ChildRole member.
    /// </summary>
    public const ChildRole ASSN_SIGN = (ChildRole)36;

    public IExpression Source
    {
      get
      {
        return ((IExpression)FindChildByRole(CSHARP_OP2));
      }
    }

    public const ChildRole CSHARP_OP2 = ChildRole.CSHARP_OP2;

    /// <summary>
    /// Replaces, removes or inserts the first operand and returns the node now in that slot, or
    /// null after a removal. Every edit runs inside a write lock cookie created with IsPhysical(),
    /// and the using block releases it even if an edit throws.
    /// </summary>
    public virtual IExpression SetDest(IExpression param)
    {
      using(JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        // With no children at all, param is added after a null anchor and returned.
        if(firstChild == null)
        {
          last = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
          return ((IExpression)last);
        }
        // These are the same 33 operand types as GetChildRole's first check, so a matching first
        // child is the current Dest.
        if(firstChild.type == 169 || firstChild.type == 175 || firstChild.type == 264 || firstChild.type == 277 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 189 || firstChild.type == 183 || firstChild.type == 170 || firstChild.type == 164 || firstChild.type == 278 || firstChild.type == 226 || firstChild.type == 231 || firstChild.type == 227 || firstChild.type == 256 || firstChild.type == 176 || firstChild.type == 249 || firstChild.type == 187 || firstChild.type == 258 || firstChild.type == 269 || firstChild.type == 206 || firstChild.type == 177 || firstChild.type == 272 || firstChild.type == 254 || firstChild.type == 268 || firstChild.type == 181 || firstChild.type == 248 || firstChild.type == 270 || firstChild.type == 200 || firstChild.type == 279 || firstChild.type == 167 || firstChild.type == 178 || firstChild.type == 188)
        {
          if(param != null)
          {
            last = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
            return ((IExpression)last);
          }
          // With a null param the current Dest is deleted, and null is returned because last was
          // never set.
          anchor = GetNextFilteredChild(firstChild);
          ModifyUtil.DeleteChild(firstChild);
          return ((IExpression)last);
        }
        // The first child is not an operand, for example when a sign token comes first, so param
        // is inserted before it and the inserted node is returned.
        last = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
        anchor = firstChild;
        return ((IExpression)last);
      }
    }

    /// <summary>
    /// Walks past the first operand and the sign to the slot after the sign, then replaces, removes
    /// or inserts there the way SetDest does at the front. It returns null with no edit when the
    /// node lacks a leading operand or the sign in second position.
    /// </summary>
    public virtual IExpression SetSource(IExpression param)
    {
      using(JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        TreeElement firstChild;
        TreeElement first;
        // An empty node has no first operand to step past, so nothing is edited.
        if((firstChild = GetNextFilteredChild(anchor)) == null)
          return ((IExpression)last);
        if(firstChild.type == 169 || firstChild.type == 175 || firstChild.type == 264 || firstChild.type == 277 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 189 || firstChild.type == 183 || firstChild.type == 170 || firstChild.type == 164 || firstChild.type == 278 || firstChild.type == 226 || firstChild.type == 231 || firstChild.type == 227 || firstChild.type == 256 || firstChild.type == 176 || firstChild.type == 249 || firstChild.type == 187 || firstChild.type == 258 || firstChild.type == 269 || firstChild.type == 206 || firstChild.type == 177 || firstChild.type == 272 || firstChild.type == 254 || firstChild.type == 268 || firstChild.type == 181 || firstChild.type == 248 || firstChild.type == 270 || firstChild.type == 200 || firstChild.type == 279 || firstChild.type == 167 || firstChild.type == 178 || firstChild.type == 188)
          anchor = firstChild;
        else
          return ((IExpression)last);
        // first is the child after the first operand. Each case fetches that same child again and
        // moves the anchor onto it, so after the switch the anchor is the sign token.
        first = GetNextFilteredChild(anchor);
        switch(first.type)
        {
          case 98 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 98)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          case 124 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 124)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          case 125 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 125)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          case 126 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 126)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          case 127 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 127)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          case 131 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 131)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          case 128 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 128)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          case 129 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 129)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          case 130 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 130)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          case 132 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 132)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          case 133 : 
            if((firstChild = GetNextFilteredChild(anchor)) == null)
              return ((IExpression)last);
            if(firstChild.type == 133)
              anchor = firstChild;
            else
              return ((IExpression)last);
            break;
          // Any child other than a sign token after the first operand gives null with no edit.
          default : 
            return null;
        }
        firstChild = GetNextFilteredChild(anchor);
        // Nothing follows the sign, so param is appended right after it and returned.
        if(firstChild == null)
        {
          last = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
          return ((IExpression)last);
        }
        // This check uses the 33 types without ANONYMOUS_METHOD_EXPRESSION, so an anonymous-method
        // child after the sign counts as a non-operand, and param is inserted before it.
        if(firstChild.type == 169 || firstChild.type == 175 || firstChild.type == 264 || firstChild.type == 277 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 189 || firstChild.type == 183 || firstChild.type == 170 || firstChild.type == 164 || firstChild.type == 278 || firstChild.type == 226 || firstChild.type == 231 || firstChild.type == 227 || firstChild.type == 256 || firstChild.type == 176 || firstChild.type == 249 || firstChild.type == 187 || firstChild.type == 258 || firstChild.type == 269 || firstChild.type == 206 || firstChild.type == 177 || firstChild.type == 272 || firstChild.type == 254 || firstChild.type == 268 || firstChild.type == 181 || firstChild.type == 248 || firstChild.type == 270 || firstChild.type == 200 || firstChild.type == 279 || firstChild.type == 167 || firstChild.type == 178 || firstChild.type == 188)
        {
          if(param != null)
          {
            last = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
            return ((IExpression)last);
          }
          // With a null param the current Source is deleted and null is returned.
          anchor = GetNextFilteredChild(firstChild);
          ModifyUtil.DeleteChild(firstChild);
          return ((IExpression)last);
        }
        // Otherwise param is placed before the child that follows the sign.
        last = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
        anchor = firstChild;
        return ((IExpression)last);
      }
    }

    /// <summary>
    /// Returns a fixed interface name, so the result is the same for every assignment node whatever
    /// its text.
    /// </summary>
    public override string ToString()
    {
      return "IAssignmentExpression";
    }
  }
}
