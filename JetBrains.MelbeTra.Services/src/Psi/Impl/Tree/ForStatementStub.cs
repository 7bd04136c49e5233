/*
 * Provides the syntax-tree node for a C# `for` statement by classifying each child into a role and
 * reading or replacing the parts found in those roles. The children are expected in a fixed order:
 * `for`, `(`, an optional initializer, `;`, an optional condition, a second `;`, an optional
 * iterator, `)`, and then the body. GetChildRole gives a role from the child's type where the type
 * alone settles it, and walks that order when it does not. The getters look children up by role,
 * and the InitializerDeclarations, InitializerExpressions and IteratorExpressions getters go one
 * level deeper. Each Set method walks the same order under a write lock to find where its part
 * belongs, then appends, inserts, replaces or deletes there.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;

using CSharpNodeType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Base for the `for` statement node; the abstract modifier means only derived classes are
  /// created.
  /// </summary>
  internal abstract class ForStatementStub : StatementBase
  {
    /// <summary>
    /// Roles this node hands out to its children. The two parentheses, both semicolons and the body
    /// reuse shared ChildRole members, while the keyword, initializer, condition and iterator roles
    /// are numeric values cast to ChildRole.
    /// </summary>
    public const ChildRole KEYWORD = (ChildRole)35;
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    public const ChildRole INITIALIZER = (ChildRole)37;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
    public const ChildRole CONDITION = (ChildRole)39;
    public const ChildRole CSHARP_SEMICOLON2 = ChildRole.CSHARP_SEMICOLON2;
    public const ChildRole ITERATOR = (ChildRole)41;
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
    public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;

    /// <summary>
    /// Tags the node with the FOR_STATEMENT element type so that other code can tell it apart from
    /// other statements by type.
    /// </summary>
    public ForStatementStub()
      : base(CSharpNodeType.FOR_STATEMENT)
    {
    }

    /// <summary>
    /// Returns the role of a child of this statement, or ChildRole.NONE when it has none. Most
    /// types are settled by the switch alone, without looking at position. Types the switch does
    /// not list, semicolons among them, fall through to a walk over the actual children in the
    /// expected order. This makes position, not type, tell the first `;` from the second.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      // Types listed here are mapped directly, even if the child is not under this node or is out
      // of place.
      switch (child.type)
      {
        case CSharpTokenType.FOR_KEYWORD: return KEYWORD;
        case CSharpTokenType.LPARENTH: return ChildRole.CSHARP_LPAR;
        case CSharpNodeType.FOR_INITIALIZER: return INITIALIZER;
        // The fixed set of element types accepted in the condition slot; the Condition getter
        // hard-casts what is found here to IExpression. The same set is repeated in the walk below
        // and in SetBody, SetCondition and SetIterators, so a type added to one list has to be
        // added to all of them.
        case 164: case 167: case 169:
        case 170: case 175: case 176:
        case 177: case 178: case 181:
        case 183: case 187: case 188:
        case 189: case 200: case 206:
        case 226: case 227: case 231:
        case 242: case 245: case 248:
        case 249: case 254: case 256:
        case 258: case 264: case 268:
        case 269: case 270: case 272:
        case 277: case 278: case 279:
          return CONDITION;
        case ElementType.FOR_ITERATOR: return ITERATOR;
        case CSharpTokenType.RPARENTH: return ChildRole.CSHARP_RPAR;
        // The set of element types accepted as the body, FOR_STATEMENT among them so that nested
        // `for` loops work. The same set appears in the walk below and in SetBody.
        case 179: case 180: case 184:
        case 193: case 195: case 199:
        case 201: case 209: case CSharpNodeType.FOR_STATEMENT:
        case 217: case 221: case 222:
        case 223: case 230: case 234:
        case 257: case 262: case 263:
        case 265: case 266: case 271:
        case 275: case 281: case 285:
        case 286:
          return ChildRole.CSHARP_BODY;
      }

      // The walk starts at the first child that GetNextFilteredChild returns; an empty node has no
      // roles.
      TreeElement current = GetNextFilteredChild((TreeElement)null);
      if (current == null) return ChildRole.NONE;
      // A child that belongs to another parent never gets a role from the walk, even if its type
      // matches.
      if (child.parent != this) return ChildRole.NONE;
      // Each mandatory token must appear in its place; otherwise the walk gives up with NONE. On a
      // match with the child the walk returns that role, and if not it moves on to the next child.
      if (current.type == CSharpTokenType.FOR_KEYWORD)
      {
        if (child.Equals(current)) return KEYWORD;
        current = GetNextFilteredChild(current);
        if (current == null) return ChildRole.NONE;
      }
      else return ChildRole.NONE;
      if (current.type == CSharpTokenType.LPARENTH)
      {
        if (child.Equals(current)) return ChildRole.CSHARP_LPAR;
        current = GetNextFilteredChild(current);
        if (current == null) return ChildRole.NONE;
      }
      else return ChildRole.NONE;
      // Unlike the mandatory tokens, the initializer is optional: when it is missing, the walk
      // checks the same current child against the next slot.
      if (current.type == CSharpNodeType.FOR_INITIALIZER)
      {
        if (current.type == CSharpNodeType.FOR_INITIALIZER)
        {
          if (child.Equals(current)) return INITIALIZER;
          current = GetNextFilteredChild(current);
          if (current == null) return ChildRole.NONE;
        }
        else return ChildRole.NONE;
      }
      // For `for (; a; b)` the walk passes `for` and `(`, skips the missing initializer and stops
      // here, so the first `;` gets CSHARP_SEMICOLON.
      if (current.type == CSharpTokenType.SEMICOLON)
      {
        if (child.Equals(current)) return ChildRole.CSHARP_SEMICOLON;
        current = GetNextFilteredChild(current);
        if (current == null) return ChildRole.NONE;
      }
      else return ChildRole.NONE;
      // The condition is optional as well; when the current child's type is not in the condition
      // set, it is tested as the second semicolon instead.
      if (current.type == 164 || current.type == 167 || current.type == 169 || 
          current.type == 170 || current.type == 175 || current.type == 176 || 
          current.type == 177 || current.type == 178 || current.type == 181 || 
          current.type == 183 || current.type == 187 || current.type == 188 || 
          current.type == 189 || current.type == 200 || current.type == 206 || 
          current.type == 226 || current.type == 227 || current.type == 231 || 
          current.type == 242 || current.type == 245 || current.type == 248 || 
          current.type == 249 || current.type == 254 || current.type == 256 || 
          current.type == 258 || current.type == 264 || current.type == 268 || 
          current.type == 269 || current.type == 270 || current.type == 272 || 
          current.type == 277 || current.type == 278 || current.type == 279)
      {
        if (current.type == 164 || current.type == 167 || current.type == 169 || 
            current.type == 170 || current.type == 175 || current.type == 176 || 
            current.type == 177 || current.type == 178 || current.type == 181 || 
            current.type == 183 || current.type == 187 || current.type == 188 || 
            current.type == 189 || current.type == 200 || current.type == 206 || 
            current.type == 226 || current.type == 227 || current.type == 231 || 
            current.type == 242 || current.type == 245 || current.type == 248 || 
            current.type == 249 || current.type == 254 || current.type == 256 || 
            current.type == 258 || current.type == 264 || current.type == 268 || 
            current.type == 269 || current.type == 270 || current.type == 272 || 
            current.type == 277 || current.type == 278 || current.type == 279)
        {
          if (child.Equals(current)) return CONDITION;
          current = GetNextFilteredChild(current);
          if (current == null) return ChildRole.NONE;
        }
        else return ChildRole.NONE;
      }
      // Only a `;` reached after the first one, and after any condition, gets CSHARP_SEMICOLON2.
      // In `for (;;)` the second `;` follows the first directly and lands here.
      if (current.type == CSharpTokenType.SEMICOLON)
      {
        if (child.Equals(current)) return ChildRole.CSHARP_SEMICOLON2;
        current = GetNextFilteredChild(current);
        if (current == null) return ChildRole.NONE;
      }
      else return ChildRole.NONE;
      // The iterator is optional; without one, `)` must come directly after the second semicolon.
      if (current.type == ElementType.FOR_ITERATOR)
      {
        if (current.type == ElementType.FOR_ITERATOR)
        {
          if (child.Equals(current)) return ITERATOR;
          current = GetNextFilteredChild(current);
          if (current == null) return ChildRole.NONE;
        }
        else return ChildRole.NONE;
      }
      if (current.type == CSharpTokenType.RPARENTH)
      {
        if (child.Equals(current)) return ChildRole.CSHARP_RPAR;
        current = GetNextFilteredChild(current);
        if (current == null) return ChildRole.NONE;
      }
      else return ChildRole.NONE;
      // The body is only matched when it comes right after `)`. Anything after the body, or a body
      // of an unlisted type, falls to NONE.
      if (current.type == 179 || current.type == 180 || current.type == 184 || 
          current.type == 193 || current.type == 199 || current.type == 201 || 
          current.type == CSharpNodeType.FOR_STATEMENT || current.type == 217 || current.type == 221 || 
          current.type == 222 || current.type == 223 || current.type == 234 || 
          current.type == 257 || current.type == 263 || current.type == 265 || 
          current.type == 266 || current.type == 271 || current.type == 275 || 
          current.type == 281 || current.type == 285 || current.type == 286 || 
          current.type == 195 || current.type == 209 || current.type == 230 || 
          current.type == 262)
      {
        if (child.Equals(current)) return ChildRole.CSHARP_BODY;
      }
      return ChildRole.NONE;
    }

    /// <summary>
    /// Part of the 'body' of the statement.
    /// </summary><value>
    /// <c>IStatement</c> or <c>null</c>.
    /// </value>
    public IStatement Body
    {
      get
      {
        // Hard cast: a null lookup gives null, but a body child that does not implement IStatement
        // would throw InvalidCastException.
        return (IStatement)FindChildByRole(ChildRole.CSHARP_BODY);
      }
    }

    /// <summary>
    /// Condition.
    /// </summary><value>
    /// <c>IExpression</c> or <c>null</c>.
    /// </value>
    public IExpression Condition
    {
      get
      {
        // Gives null for `for (;;)`, since nothing sits between the semicolons to get the
        // CONDITION role.
        return (IExpression)FindChildByRole(CONDITION);
      }
    }

    /// <summary>
    /// 'for' keyword.
    /// </summary><value>
    /// <c>ITokenNode</c> or <c>null</c>.
    /// </value>
    public ITokenNode ForKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole(KEYWORD);
      }
    }

    /// <summary>
    /// 'initialization' part of the statement.
    /// </summary><value>
    /// <c>IForInitializerNode</c> or <c>null</c>.
    /// </value>
    public IForInitializerNode Initializer
    {
      get
      {
        // Gives the initializer node itself; the InitializerDeclarations and
        // InitializerExpressions getters read inside it.
        return (IForInitializerNode)FindChildByRole(INITIALIZER);
      }
    }

    /// <summary>
    /// 'iterators' part of the statement.
    /// </summary><value>
    /// <c>IForIteratorNode</c> or <c>null</c>.
    /// </value>
    public IForIteratorNode Iterators
    {
      get
      {
        // Gives null when nothing of type FOR_ITERATOR follows the second semicolon.
        return (IForIteratorNode)FindChildByRole(ITERATOR);
      }
    }

    /// <summary>
    /// Left '('.
    /// </summary><value>
    /// <c>ITokenNode</c> or <c>null</c>.
    /// </value>
    public ITokenNode LPar
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR);
      }
    }

    /// <summary>
    /// Right ')'.
    /// </summary><value>
    /// <c>ITokenNode</c> or <c>null</c>.
    /// </value>
    public ITokenNode RPar
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR);
      }
    }

    /// <summary>
    /// Semicolon after 'initializerExpressionList'.
    /// </summary><value>
    /// <c>ITokenNode</c> or <c>null</c>.
    /// </value>
    public ITokenNode Semicolon1
    {
      get
      {
        // The semicolons are told apart only by the position walk in GetChildRole, so this one is
        // found only if the parts before it are in order.
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_SEMICOLON);
      }
    }

    /// <summary>
    /// Semicolon after 'expressionList'.
    /// </summary><value>
    /// <c>ITokenNode</c> or <c>null</c>.
    /// </value>
    public ITokenNode Semicolon2
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_SEMICOLON2);
      }
    }

    /// <summary>
    /// Contains local variable declarations
    /// </summary><value>
    /// <c>ILocalVariableDeclaration[]</c>, empty if there are none.
    /// </value>
    public ILocalVariableDeclaration[] InitializerDeclarations
    {
      get
      {
        CompositeElement parent = this;
        ILocalVariableDeclaration[] retval = EmptyArrays.EMPTY_ILocalVariableDeclaration;
        // Step one: find this statement's initializer child. If it is missing, the empty array is
        // returned.
        CompositeElement initList = (CompositeElement) parent.FindChildByRole(INITIALIZER);
        if (initList != null)
        {
          // Step two: inside the initializer, look for the child that the initializer node gives
          // the INITIALIZER role, which holds the declarations. The roles asked of an inner node
          // are mapped by that node, not by this class.
          CompositeElement multipleVarDecl = (CompositeElement) initList.FindChildByRole(INITIALIZER);
          if (multipleVarDecl != null)
          {
            // Collects the children with role 36 from the inner node; the typed empty array is
            // passed along with the role.
            retval = (ILocalVariableDeclaration[]) multipleVarDecl.FindChildrenByRole((ChildRole)36, retval);
          }
        }
        return retval;
      }
    }

    /// <summary>
    /// Contains initializing expressions
    /// </summary><value>
    /// <c>IExpression[]</c>, empty if there are none.
    /// </value>
    public IExpression[] InitializerExpressions
    {
      get
      {
        CompositeElement parent = this;
        IExpression[] retval = EmptyArrays.EMPTY_IExpression;
        CompositeElement initList = (CompositeElement) parent.FindChildByRole(INITIALIZER);
        if (initList != null)
        {
          // Reads the initializer's children directly by role, with no intermediate node as used
          // for declarations; an absent initializer yields the empty array.
          retval = (IExpression[])initList.FindChildrenByRole((ChildRole)35, retval);
        }
        return retval;
      }
    }

    /// <summary>
    /// Contains expressions of iterators
    /// </summary><value>
    /// <c>IExpression[]</c>, empty if there are none.
    /// </value>
    public IExpression[] IteratorExpressions
    {
      get
      {
        CompositeElement parent = this;
        IExpression[] retval = EmptyArrays.EMPTY_IExpression;
        CompositeElement iterators = (CompositeElement) parent.FindChildByRole(ITERATOR);
        if (iterators != null)
        {
          // Role ForIteratorStub.EXPR is looked up on the iterator node, so the iterator node's
          // own role mapping decides which children are counted.
          retval = (IExpression[])iterators.FindChildrenByRole(ForIteratorStub.EXPR, retval);
        }
        return retval;
      }
    }

    #region Modification

    /// <summary>
    /// Sets the body of the statement.
    /// </summary>
    /// <param name="param">Part of the 'body' of the statement.</param>
    public virtual IStatement SetBody(IStatement param)
    {
      // The write lock is created with whether this node IsPhysical and is released when the using
      // block ends, including on every early return below.
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement anchor = null;

        // The walk finds the anchor, the last child before the body slot. Any mandatory token that
        // is missing or out of order ends the method with null and no change.
        TreeElement current = GetNextFilteredChild((TreeElement)null);
        if (current == null) return null;
        if (current.type == CSharpTokenType.FOR_KEYWORD)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == CSharpTokenType.LPARENTH)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        // Peeks at the next child, and only when it is an initializer does the anchor move past
        // it; otherwise the anchor stays on `(` so that the next step looks for `;` there.
        if (current != null && current.type == CSharpNodeType.FOR_INITIALIZER)
        {
          current = GetNextFilteredChild(anchor);
          if (current == null) return null;
          if (current.type == CSharpNodeType.FOR_INITIALIZER)
          {
            anchor = current;
          }
          else return null;
        }
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == CSharpTokenType.SEMICOLON)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        // An optional condition is skipped in the same way, by moving the anchor onto it only when
        // its type is in the condition set.
        if (current != null && 
            (current.type == 164 || current.type == 167 || current.type == 169 || 
             current.type == 170 || current.type == 175 || current.type == 176 || 
             current.type == 177 || current.type == 178 || current.type == 181 || 
             current.type == 183 || current.type == 187 || current.type == 188 || 
             current.type == 189 || current.type == 200 || current.type == 206 || 
             current.type == 226 || current.type == 227 || current.type == 231 || 
             current.type == 242 || current.type == 245 || current.type == 248 || 
             current.type == 249 || current.type == 254 || current.type == 256 || 
             current.type == 258 || current.type == 264 || current.type == 268 || 
             current.type == 269 || current.type == 270 || current.type == 272 || 
             current.type == 277 || current.type == 278 || current.type == 279))
        {
          current = GetNextFilteredChild(anchor);
          if (current == null) return null;
          if (current.type == 164 || current.type == 167 || current.type == 169 || 
              current.type == 170 || current.type == 175 || current.type == 176 || 
              current.type == 177 || current.type == 178 || current.type == 181 || 
              current.type == 183 || current.type == 187 || current.type == 188 || 
              current.type == 189 || current.type == 200 || current.type == 206 || 
              current.type == 226 || current.type == 227 || current.type == 231 || 
              current.type == 242 || current.type == 245 || current.type == 248 || 
              current.type == 249 || current.type == 254 || current.type == 256 || 
              current.type == 258 || current.type == 264 || current.type == 268 || 
              current.type == 269 || current.type == 270 || current.type == 272 || 
              current.type == 277 || current.type == 278 || current.type == 279)
          {
            anchor = current;
          }
          else return null;
        }
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == CSharpTokenType.SEMICOLON)
        {
          anchor = current;
        }
        else return null;
        // An optional iterator is skipped the same way before `)` is expected.
        current = GetNextFilteredChild(anchor);
        if (current != null && current.type == ElementType.FOR_ITERATOR)
        {
          current = GetNextFilteredChild(anchor);
          if (current == null) return null;
          if (current.type == ElementType.FOR_ITERATOR)
          {
            anchor = current;
          }
          else return null;
        }
        // The body slot is only reached once `)` is found, so a statement cut off before `)`
        // cannot be given a body.
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == CSharpTokenType.RPARENTH)
        {
          anchor = current;
        }
        else return null;
        // From here a body of any recognised type is replaced, inserted or deleted. Unrecognised
        // types return null.
        current = GetNextFilteredChild(anchor);
        // When `)` is the last child, the new body is appended after it and the added node is
        // returned.
        if (current == null) return (IStatement)(anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param));
        if (current.type == 179 || current.type == 180 || current.type == 184 || 
            current.type == 193 || current.type == 199 || current.type == 201 || 
            current.type == CSharpNodeType.FOR_STATEMENT || current.type == 217 || current.type == 221 || 
            current.type == 222 || current.type == 223 || current.type == 234 || 
            current.type == 257 || current.type == 263 || current.type == 265 || 
            current.type == 266 || current.type == 271 || current.type == 275 || 
            current.type == 281 || current.type == 285 || current.type == 286 ||
            current.type == 195 || current.type == 209 || current.type == 230 || current.type == 262)
        {
          current = GetNextFilteredChild(anchor);
          // A listed body type also gets CSHARP_BODY from the switch in GetChildRole, so this
          // check passes for every type that gets past the list above.
          if (GetChildRole(current) == ChildRole.CSHARP_BODY)
          {
            current = GetNextFilteredChild(anchor);
            if (current == null) return (IStatement)(anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param));
            else if (GetChildRole(current) == ChildRole.CSHARP_BODY)
            {
              // Replaces the old body with param and returns the node that now sits in the tree.
              if (param != null) return (IStatement)(anchor = (TreeElement)ModifyUtil.ReplaceChild(current, (ITreeNode)param));
              else
              {
                // A null param removes the body instead; this path ends at the final return, so
                // clearing gives null.
                anchor = GetNextFilteredChild(current);
                ModifyUtil.DeleteChild(current);
              }
            }
            else return (IStatement)(anchor = (TreeElement)ModifyUtil.AddChildBefore(current, (ITreeNode)param));
          }
          else
            //Don't change anything:
            if (current.type == 180 || current.type == 184 || current.type == 193 || 
                current.type == 199 || current.type == 201 || current.type == CSharpNodeType.FOR_STATEMENT || 
                current.type == 217 || current.type == 221 || current.type == 222 || 
                current.type == 223 || current.type == 234 || current.type == 257 || 
                current.type == 263 || current.type == 265 || current.type == 266 || 
                current.type == 271 || current.type == 275 || current.type == 281 || 
                current.type == 285 || current.type == 286) {}
            else return null;
        }
        else
          //Don't change anything:
          if (current.type == 195 || current.type == 209 || 
              current.type == 230 || current.type == 262) {}
          else return null;
        // Reached after a deletion or a no-change case; callers get null both when the body was
        // cleared and when nothing was done.
        return null;
      }
    }

    /// <summary>
    /// Sets the condition of the statement.
    /// </summary>
    /// <param name="param">Condition.</param>
    public virtual IExpression SetCondition(IExpression param)
    {
      // Same walk as SetBody, under the same lock, but it stops at the first semicolon, after
      // which the condition belongs.
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement anchor = null;

        TreeElement current = GetNextFilteredChild((TreeElement)null);
        if (current == null) return null;
        if (current.type == CSharpTokenType.FOR_KEYWORD)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == CSharpTokenType.LPARENTH)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        if (current != null && current.type == CSharpNodeType.FOR_INITIALIZER)
        {
          current = GetNextFilteredChild(anchor);
          if (current == null) return null;
          if (current.type == CSharpNodeType.FOR_INITIALIZER)
          {
            anchor = current;
          }
          else return null;
        }
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == CSharpTokenType.SEMICOLON)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        // With nothing after the first `;`, the condition is appended there and the second `;` is
        // not added.
        if (current == null) return (IExpression)(anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param));
        else if (current.type == 164 || current.type == 167 || current.type == 169 || 
            current.type == 170 || current.type == 175 || current.type == 176 || 
            current.type == 177 || current.type == 178 || current.type == 181 || 
            current.type == 183 || current.type == 187 || current.type == 188 || 
            current.type == 189 || current.type == 200 || current.type == 206 || 
            current.type == 226 || current.type == 227 || current.type == 231 || 
            current.type == 242 || current.type == 245 || current.type == 248 || 
            current.type == 249 || current.type == 254 || current.type == 256 || 
            current.type == 258 || current.type == 264 || current.type == 268 || 
            current.type == 269 || current.type == 270 || current.type == 272 || 
            current.type == 277 || current.type == 278 || current.type == 279)
        {
          // An existing condition is replaced by a non-null param. With `for (;;)`, the child
          // after the first `;` is the second `;`, so the else branch below inserts param before
          // it, giving `for (; param;)`.
          if (param != null) return (IExpression)(anchor = (TreeElement)ModifyUtil.ReplaceChild(current, (ITreeNode)param));
          else
          {
            // A null param deletes the existing condition and falls through to return null.
            anchor = GetNextFilteredChild(current);
            ModifyUtil.DeleteChild(current);
          }
        }
        else return (IExpression)(anchor = (TreeElement)ModifyUtil.AddChildBefore(current, (ITreeNode)param));
        // Reached only after a deletion.
        return null;
      }
    }

    /// <summary>
    /// Sets the initializer of the statement.
    /// </summary>
    /// <param name="param">&apos;Initializer&apos; part of the statement.</param>
    public virtual IForInitializerNode SetInitializer(IForInitializerNode param)
    {
      // The initializer belongs right after `(`, so only `for` and `(` need to be checked before
      // acting.
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement anchor = null;

        TreeElement current = GetNextFilteredChild((TreeElement)null);
        if (current == null) return null;
        if (current.type == CSharpTokenType.FOR_KEYWORD)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == CSharpTokenType.LPARENTH)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        // When `(` is the last child, param is appended after it; otherwise param is inserted
        // before whatever follows, for example before the first `;` in `for (; i < n; i++)`.
        if (current == null) return (IForInitializerNode)(anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param));
        else if (current.type == CSharpNodeType.FOR_INITIALIZER)
        {
          // An existing initializer is replaced in place, which keeps its surrounding semicolon
          // and parentheses.
          if (param != null) return (IForInitializerNode)(anchor = (TreeElement)ModifyUtil.ReplaceChild(current, param));
          else
          {
            // Clearing deletes the initializer node and ends with null, leaving `for (;` in its
            // place.
            anchor = GetNextFilteredChild(current);
            ModifyUtil.DeleteChild(current);
          }
        }
        else return (IForInitializerNode)(anchor = (TreeElement)ModifyUtil.AddChildBefore(current, (ITreeNode)param));
        return null;
      }
    }

    /// <summary>
    /// Sets the iterators of the statement.
    /// </summary>
    /// <param name="param">&apos;Iterators&apos; part of the statement.</param>
    public virtual IForIteratorNode SetIterators(IForIteratorNode param)
    {
      // The walk goes through `for`, `(`, an optional initializer, `;`, an optional condition and
      // the second `;`; the iterator belongs after that.
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement anchor = null;

        TreeElement current = GetNextFilteredChild((TreeElement)null);
        if (current == null) return null;
        if (current.type == CSharpTokenType.FOR_KEYWORD)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == CSharpTokenType.LPARENTH)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        if (current != null && current.type == CSharpNodeType.FOR_INITIALIZER)
        {
          current = GetNextFilteredChild(anchor);
          if (current == null) return null;
          if (current.type == CSharpNodeType.FOR_INITIALIZER)
          {
            anchor = current;
          }
          else return null;
        }
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == CSharpTokenType.SEMICOLON)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        // The condition is optional here too: the anchor moves onto it only if its type is in the
        // condition set, so `for (;;)` still reaches the second `;`.
        if (current != null && 
            (current.type == 164 || current.type == 167 || current.type == 169 || 
             current.type == 170 || current.type == 175 || current.type == 176 || 
             current.type == 177 || current.type == 178 || current.type == 181 || 
             current.type == 183 || current.type == 187 || current.type == 188 || 
             current.type == 189 || current.type == 200 || current.type == 206 || 
             current.type == 226 || current.type == 227 || current.type == 231 || 
             current.type == 242 || current.type == 245 || current.type == 248 || 
             current.type == 249 || current.type == 254 || current.type == 256 || 
             current.type == 258 || current.type == 264 || current.type == 268 || 
             current.type == 269 || current.type == 270 || current.type == 272 || 
             current.type == 277 || current.type == 278 || current.type == 279))
        {
          current = GetNextFilteredChild(anchor);
          if (current == null) return null;
          if (current.type == 164 || current.type == 167 || current.type == 169 || 
              current.type == 170 || current.type == 175 || current.type == 176 || 
              current.type == 177 || current.type == 178 || current.type == 181 || 
              current.type == 183 || current.type == 187 || current.type == 188 || 
              current.type == 189 || current.type == 200 || current.type == 206 || 
              current.type == 226 || current.type == 227 || current.type == 231 || 
              current.type == 242 || current.type == 245 || current.type == 248 || 
              current.type == 249 || current.type == 254 || current.type == 256 || 
              current.type == 258 || current.type == 264 || current.type == 268 || 
              current.type == 269 || current.type == 270 || current.type == 272 || 
              current.type == 277 || current.type == 278 || current.type == 279)
          {
            anchor = current;
          }
          else return null;
        }
        current = GetNextFilteredChild(anchor);
        if (current == null) return null;
        if (current.type == CSharpTokenType.SEMICOLON)
        {
          anchor = current;
        }
        else return null;
        current = GetNextFilteredChild(anchor);
        // When nothing follows the second `;`, the iterator is appended after it. When `)`
        // follows, the else branch inserts the iterator before `)`.
        if (current == null) return (IForIteratorNode)(anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param));
        else if (current.type == ElementType.FOR_ITERATOR)
        {
          // An existing iterator is replaced by a non-null param.
          if (param != null) return (IForIteratorNode)(anchor = (TreeElement)ModifyUtil.ReplaceChild(current, param));
          else
          {
            // A null param deletes the existing iterator and the method returns null.
            anchor = GetNextFilteredChild(current);
            ModifyUtil.DeleteChild(current);
          }
        }
        else return (IForIteratorNode)(anchor = (TreeElement)ModifyUtil.AddChildBefore(current, (ITreeNode)param));
        return null;
      }
    }
    #endregion

    public override string ToString()
    {
      // Returns the same fixed name whatever the statement contains, so it does not show any of
      // the node's children.
      return "IForStatement";
    }
  }
}
