/*
 * Represents a C# fixed statement as a composite tree node whose children get roles purely from
 * their element type. Getters look children up by role, while SetBody and SetTypeUsage walk the
 * filtered children in header order before editing. All edits in those setters run under a write
 * lock. Pointer declarator nodes find their owning statement by checking that this node gives them
 * the DECLARATOR role. They read their type through this node's CSHARP_TYPE child, so one type
 * node is shared by all of them. Adding and removing declarators is handed to ChildRoleUtil, with
 * commas as separators and the ")" role as the list boundary.
 */
using CompositeElementType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.Util;

  #region IUnsafeCodeFixedStatementStub

  /// <summary>
  /// Tree node for "fixed (type decl, decl, ...) body". Setters find the slot to edit by walking
  /// children in exactly that order.
  /// </summary>
  internal class UnsafeCodeFixedStatementStub : StatementBase, IUnsafeCodeFixedStatementNode, IUnsafeCodeFixedStatement
  {
    /// <summary>
    /// Role 35 has meaning only inside this statement; the pointer initializer node uses the same
    /// number for its "&amp;" token.
    /// </summary>
    public const ChildRole KEYWORD = (ChildRole)35;
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    /// <summary>
    /// Pointer declarators query their parent with this role in ScalarTypeName, TypeUsage and
    /// SetScalarTypeName, so the role must keep matching element type 267 here.
    /// </summary>
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    /// <summary>
    /// Role 38 marks pointer declarators; the declarator node checks its slot against this value to
    /// find its owning statement.
    /// </summary>
    public const ChildRole DECLARATOR = (ChildRole)38;
    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
    public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;
    /// <summary>
    /// UNSAFE_CODE_FIXED_STATEMENT also appears among the body types in GetChildRole, which lets
    /// one fixed statement be the body of another.
    /// </summary>
    internal UnsafeCodeFixedStatementStub() : base(CompositeElementType.UNSAFE_CODE_FIXED_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitUnsafeCodeFixedStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitUnsafeCodeFixedStatementNode(this);
    }

    /// <summary>
    /// The body may be any of the statement element types listed here, including a nested fixed
    /// statement.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      // A role depends only on the child's type, not on its position, so a child of element type
      // 267 is reported as CSHARP_TYPE wherever it sits.
      switch(child.type)
      {
        case CSharpTokenType.FIXED_KEYWORD:
          return KEYWORD;
        case CSharpTokenType.LPARENTH:
          return ChildRole.CSHARP_LPAR;
        case CSharpTokenType.RPARENTH:
          return ChildRole.CSHARP_RPAR;
        case CSharpTokenType.COMMA:
          return ChildRole.CSHARP_COMMA;
        case 267:
          return ChildRole.CSHARP_TYPE;
        case CompositeElementType.UNSAFE_CODE_FIXED_POINTER_DECLARATION:
          return DECLARATOR;
        case 179:
        case 180:
        case 184:
        case 193:
        case 195:
        case 199:
        case 201:
        case 209:
        case 215:
        case 217:
        case 221:
        case 222:
        case 223:
        case 230:
        case 234:
        case 257:
        case 262:
        case 263:
        case 265:
        case 266:
        case 271:
        case CompositeElementType.UNSAFE_CODE_FIXED_STATEMENT:
        case 281:
        case 285:
        case 286:
          return ChildRole.CSHARP_BODY;
      }
      // Children of unlisted types get NONE, so every role-based getter below skips them.
      return ChildRole.NONE;
    }

    public IStatement Body
    {
      get
      {
        // The nested-fixed case means Body can return another UnsafeCodeFixedStatementStub, whose
        // own declarators then resolve to that inner node.
        return (IStatement)FindChildByRole(ChildRole.CSHARP_BODY);
      }
    }

    /// <summary>
    /// Uses the raw role 10 instead of CSHARP_COMMA, so it only finds commas if that constant
    /// equals 10.
    /// </summary>
    public ITokenNode[] Comma
    {
      get
      {
        return (ITokenNode[])FindChildrenByRole((ChildRole)10, EmptyArrays.EMPTY_ITokenNode);
      }
    }

    public ITokenNode FixedKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole(KEYWORD);
      }
    }

    public ITokenNode LPar
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR);
      }
    }

    public IUnsafeCodeFixedPointerDeclaration[] PointerDeclarations
    {
      get
      {
        // Each returned declarator reports this node from DeclaringFixedStatement, because its
        // role here is DECLARATOR.
        return (IUnsafeCodeFixedPointerDeclaration[])FindChildrenByRole(DECLARATOR, EmptyArrays.EMPTY_IUnsafeCodeFixedPointerDeclaration);
      }
    }

    public ITokenNode RPar
    {
      get
      {
        return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR);
      }
    }

    public ITypeUsageNode TypeUsage
    {
      get
      {
        // This is the same node each declarator returns from its own TypeUsage, so edits to it are
        // visible through every declarator.
        return (ITypeUsageNode)FindChildByRole(ChildRole.CSHARP_TYPE);
      }
    }

    /// <summary>
    /// To find where the body goes, this checks the full header: keyword, "(", type, one or more
    /// declarators separated by commas, ")". Any deviation from that order returns null without
    /// changing anything.
    /// </summary>
    public virtual IStatement SetBody(IStatement param)
    {
      TreeElement anchor;
      TreeElement firstFilteredAnchor;
      TreeElement current;
      IStatement result;
      // The cookie is disposed by the using block even on the early returns inside it, so the lock
      // never outlives the call.
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        anchor = null;
        firstFilteredAnchor = null;
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          // firstFilteredAnchor is still null at each early return, so every malformed header
          // makes SetBody return null with the tree untouched.
          return (IStatement)firstFilteredAnchor;
        }
        if (current.type == CSharpTokenType.FIXED_KEYWORD)
        {
          anchor = current;
        }
        else
        {
          return (IStatement)firstFilteredAnchor;
        }
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          return (IStatement)firstFilteredAnchor;
        }
        if (current.type == CSharpTokenType.LPARENTH)
        {
          anchor = current;
        }
        else
        {
          return (IStatement)firstFilteredAnchor;
        }
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          return (IStatement)firstFilteredAnchor;
        }
        if (current.type == 267)
        {
          anchor = current;
        }
        else
        {
          return (IStatement)firstFilteredAnchor;
        }
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          return (IStatement)firstFilteredAnchor;
        }
        // At least one declarator must follow the type; "fixed (T)" with no declarator stops here.
        if (current.type == CompositeElementType.UNSAFE_CODE_FIXED_POINTER_DECLARATION)
        {
          anchor = current;
        }
        else
        {
          return (IStatement)firstFilteredAnchor;
        }
        // For "fixed (T a, b) S" the loop runs once: it consumes ", b", then reads ")" and leaves
        // the loop.
        current = this.GetNextFilteredChild(anchor);
        // Each comma must be followed by a declarator; a trailing comma before ")" aborts with
        // null.
        while (current != null && current.type == CSharpTokenType.COMMA)
        {
          anchor = current;
          current = this.GetNextFilteredChild(anchor);
          if (current == null)
          {
            return (IStatement)firstFilteredAnchor;
          }
          if (current.type == CompositeElementType.UNSAFE_CODE_FIXED_POINTER_DECLARATION)
          {
            anchor = current;
          }
          else
          {
            return (IStatement)firstFilteredAnchor;
          }
          current = this.GetNextFilteredChild(anchor);
        }
        if (current == null)
        {
          return (IStatement)firstFilteredAnchor;
        }
        if (current.type == CSharpTokenType.RPARENTH)
        {
          anchor = current;
        }
        else
        {
          return (IStatement)firstFilteredAnchor;
        }
        current = this.GetNextFilteredChild(anchor);
        // With no body present, the new one is appended after ")".
        if (current == null)
        {
          // The appended node becomes the return value, so callers get the node actually in the
          // tree rather than their argument.
          anchor = firstFilteredAnchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param);
        }
        else if (current.type == 179 || current.type == 180 || current.type == 184 || current.type == 193 || current.type == 195 || current.type == 199 || current.type == 201 || current.type == 209 || current.type == 215 || current.type == 217 || current.type == 221 || current.type == 222 || current.type == 223 || current.type == 230 || current.type == 234 || current.type == 257 || current.type == 262 || current.type == 263 || current.type == 265 || current.type == 266 || current.type == 271 || current.type == CompositeElementType.UNSAFE_CODE_FIXED_STATEMENT || current.type == 281 || current.type == 285 || current.type == 286)
        {
          // Any accepted body type is replaced, or deleted when the new body is null.
          if(param != null)
          {
            anchor = firstFilteredAnchor = (TreeElement)ModifyUtil.ReplaceChild(current, (ITreeNode)param);
          }
          else
          {
            // The delete branch never sets firstFilteredAnchor, so removing the body returns null
            // even though the tree changed.
            anchor = this.GetNextFilteredChild(current);
            ModifyUtil.DeleteChild(current);
          }
        }
        else
        {
          // Unlike the other setters, an unrecognized child after ")" is neither replaced nor
          // preceded by an insert; the body is left as is and null comes back.
          return null;
        }
        result = (IStatement)firstFilteredAnchor;
      }

      return result;
    }

    /// <summary>
    /// The type slot comes right after "(". It is appended when the statement ends there, replaced
    /// or deleted when a type is present, and otherwise inserted before the first declarator.
    /// Changing it affects every declarator, since they all read it from here.
    /// </summary>
    public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param)
    {
      TreeElement anchor;
      TreeElement firstFilteredAnchor;
      TreeElement current;
      ITypeUsageNode result;
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        anchor = null;
        firstFilteredAnchor = null;
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          return (ITypeUsageNode)firstFilteredAnchor;
        }
        if (current.type == CSharpTokenType.FIXED_KEYWORD)
        {
          anchor = current;
        }
        else
        {
          return (ITypeUsageNode)firstFilteredAnchor;
        }
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          return (ITypeUsageNode)firstFilteredAnchor;
        }
        if (current.type == CSharpTokenType.LPARENTH)
        {
          anchor = current;
        }
        else
        {
          return (ITypeUsageNode)firstFilteredAnchor;
        }
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          // Reached when the children end right after "("; the type becomes the last child.
          anchor = firstFilteredAnchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
        }
        else if (current.type == 267)
        {
          if(param != null)
          {
            anchor = firstFilteredAnchor = (TreeElement)ModifyUtil.ReplaceChild(current, param);
          }
          else
          {
            anchor = this.GetNextFilteredChild(current);
            // After the type is deleted, declarators find no CSHARP_TYPE child, so their
            // ScalarTypeName and TypeUsage return null.
            ModifyUtil.DeleteChild(current);
          }
        }
        else
        {
          // For "fixed (a = &x) S" the first child after "(" is a declarator, so the type is
          // inserted before it; anchor is then the declarator, and the inserted type is returned.
          firstFilteredAnchor = (TreeElement)ModifyUtil.AddChildBefore(current, param);
          anchor = current;
        }

        result = (ITypeUsageNode)firstFilteredAnchor;
      }

      return result;
    }

    public override string ToString()
    {
      return "IUnsafeCodeFixedStatement";
    }


    public IUnsafeCodeFixedPointerDeclaration AddPointerDeclarationBefore(IUnsafeCodeFixedPointerDeclaration param, IUnsafeCodeFixedPointerDeclaration anchor)
    {
      // The helper receives the declarator role, the comma token type and the ")" role to place
      // the new item and its separator; a null anchor is passed on as null.
      return (IUnsafeCodeFixedPointerDeclaration) ChildRoleUtil.AddItemBefore(this, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), DECLARATOR, CSharpTokenType.COMMA, CSHARP_RPAR).ToElement();
    }

    public IUnsafeCodeFixedPointerDeclaration AddPointerDeclarationAfter(IUnsafeCodeFixedPointerDeclaration param, IUnsafeCodeFixedPointerDeclaration anchor)
    {
      // Same arguments as AddPointerDeclarationBefore, but the new declarator is placed after the
      // anchor; the result is cast back from the element the helper returns.
      return (IUnsafeCodeFixedPointerDeclaration) ChildRoleUtil.AddItemAfter(this, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), DECLARATOR, CSharpTokenType.COMMA, CSHARP_RPAR).ToElement();
    }

    public void RemovePointerDeclaration(IUnsafeCodeFixedPointerDeclaration param)
    {
      // Only the comma token type is passed, so the helper has no declarator or ")" role to check
      // the removed node against.
      ChildRoleUtil.RemoveItem(this, param.ToTreeNode(), CSharpTokenType.COMMA);
    }
  }

  #endregion
}
