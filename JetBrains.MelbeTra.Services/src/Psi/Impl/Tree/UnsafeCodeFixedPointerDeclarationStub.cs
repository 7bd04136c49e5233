/*
 * Models a pointer declarator inside an unsafe fixed statement as a tree node whose children are a
 * name, an equals token and an initializer, each found by the role GetChildRole assigns from the
 * child's element type. Name, EquivalenceOp and Initial look their children up by role. TypeUsage
 * and ScalarTypeName instead reach into the enclosing fixed statement, and only when that
 * statement classifies this node as its DECLARATOR. SetName and SetInitial edit the children in
 * place under a write lock, expecting the order name, equals, initializer, while SetScalarTypeName
 * hands the change to the parent's type usage node.
 */
using CompositeElementType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.Util;

  #region IUnsafeCodeFixedPointerDeclarationStub

  internal abstract class UnsafeCodeFixedPointerDeclarationStub : LocalVariableDeclarationBase, IUnsafeCodeFixedPointerDeclarationNode
  {
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
    /// <summary>
    /// Role for the equals token. The name and initializer reuse the shared ChildRole values, so
    /// callers can query them by those common names.
    /// </summary>
    public const ChildRole EQ = (ChildRole)36;
    public const ChildRole CSHARP_INITIALIZER = ChildRole.CSHARP_INITIALIZER;
    public UnsafeCodeFixedPointerDeclarationStub() : base(CompositeElementType.UNSAFE_CODE_FIXED_POINTER_DECLARATION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      // This abstract class does not list IUnsafeCodeFixedPointerDeclaration, so the cast succeeds
      // only for subclasses that implement it and otherwise throws InvalidCastException.
      visitor.VisitUnsafeCodeFixedPointerDeclaration((IUnsafeCodeFixedPointerDeclaration) this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitUnsafeCodeFixedPointerDeclarationNode(this);
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      // Four element types (168, 208, 280 and the fixed pointer initializer) all count as the
      // initializer, so Initial and SetInitial accept any of them. Type 5 is the name, and every
      // other child gets NONE, which FindChildByRole will not match.
      switch(child.type)
      {
        case CSharpTokenType.EQ:
          return EQ;
        case 168:
          return ChildRole.CSHARP_INITIALIZER;
        case 208:
          return ChildRole.CSHARP_INITIALIZER;
        case CompositeElementType.UNSAFE_CODE_FIXED_POINTER_INITIALIZER:
          return ChildRole.CSHARP_INITIALIZER;
        case 280:
          return ChildRole.CSHARP_INITIALIZER;
        case 5:
          return ChildRole.CSHARP_NAME;
      }
      return ChildRole.NONE;
    }

    public ITokenNode EquivalenceOp
    {
      get
      {
        return (ITokenNode)FindChildByRole(EQ);
      }
    }

    public IVariableInitializer Initial
    {
      get
      {
        return (IVariableInitializer)FindChildByRole(ChildRole.CSHARP_INITIALIZER);
      }
    }

    public IIdentifierNode Name
    {
      get
      {
        return (IIdentifierNode)FindChildByRole(ChildRole.CSHARP_NAME);
      }
    }

    public IUnsafeCodeFixedStatementNode DeclaringFixedStatement
    {
      get
      {
        UnsafeCodeFixedStatementStub parent = this.parent as UnsafeCodeFixedStatementStub;
        if (parent == null)
        {
          return null;
        }
        // A fixed statement may hold this node in some other slot, and the declarator-only
        // properties must return null in that case.
        if (parent.GetChildRole(this) != UnsafeCodeFixedStatementStub.DECLARATOR)
        {
          return null;
        }
        return parent;
      }
    }

    public IReferenceName ScalarTypeName
    {
      get
      {
        if (this.DeclaringFixedStatement == null)
        {
          return null;
        }
        IReferenceName result = null;
        // The scalar type sits two levels down: first the fixed statement's type child, then that
        // child's own type child. If either level is missing, the result is null, and a
        // non-IReferenceName child makes the cast throw.
        CompositeElement typeUsage = (CompositeElement)((UnsafeCodeFixedStatementStub)this.DeclaringFixedStatement).FindChildByRole(ChildRole.CSHARP_TYPE);
        if (typeUsage != null)
        {
          TreeElement bodyNode = typeUsage.FindChildByRole(ChildRole.CSHARP_TYPE);
          if (bodyNode != null)
          {
            result = (IReferenceName)bodyNode;
          }
        }
        return result;
      }
    }

    public ITypeUsageNode TypeUsage
    {
      get
      {
        if (this.DeclaringFixedStatement == null)
        {
          return null;
        }
        ITypeUsageNode result = null;
        UnsafeCodeFixedStatementStub parent = (UnsafeCodeFixedStatementStub)this.DeclaringFixedStatement;
        TreeElement bodyNode = parent.FindChildByRole(ChildRole.CSHARP_TYPE);
        if (bodyNode != null)
        {
          result = (ITypeUsageNode)bodyNode;
        }
        return result;
      }
    }

    /// <summary>
    /// The name must come first and the equals token second, otherwise nothing changes and null is
    /// returned. After the equals token, a missing child gets param appended. An initializer-type
    /// child is replaced, or deleted when param is null. Any other child gets param inserted in
    /// front of it.
    /// </summary>
    public virtual IVariableInitializer SetInitial(IVariableInitializer param)
    {
      TreeElement anchor;
      TreeElement firstFilteredAnchor;
      TreeElement current;
      IVariableInitializer result;
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        anchor = null;
        firstFilteredAnchor = null;
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          // firstFilteredAnchor is still null at this point, so each early return yields null.
          return (IVariableInitializer)firstFilteredAnchor;
        }
        if (current.type == 5)
        {
          anchor = current;
        }
        else
        {
          return (IVariableInitializer)firstFilteredAnchor;
        }
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          return (IVariableInitializer)firstFilteredAnchor;
        }
        if (current.type == CSharpTokenType.EQ)
        {
          anchor = current;
        }
        else
        {
          return (IVariableInitializer)firstFilteredAnchor;
        }
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          // Example: with children [name, =] and nothing after, param is added after the equals
          // token and returned.
          anchor = firstFilteredAnchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param);
        }
        else if (current.type == 280 || current.type == CompositeElementType.UNSAFE_CODE_FIXED_POINTER_INITIALIZER || current.type == 208 || current.type == 168)
        {
          if(param != null)
          {
            anchor = firstFilteredAnchor = (TreeElement)ModifyUtil.ReplaceChild(current, (ITreeNode)param);
          }
          else
          {
            // For a null param the existing initializer is removed, and result stays null.
            anchor = this.GetNextFilteredChild(current);
            ModifyUtil.DeleteChild(current);
          }
        }
        else
        {
          // An unrecognised child follows the equals token. param goes before it and does not
          // replace it.
          firstFilteredAnchor = (TreeElement)ModifyUtil.AddChildBefore(current, (ITreeNode)param);
          anchor = current;
        }

        result = (IVariableInitializer)firstFilteredAnchor;
      }

      return result;
    }

    /// <summary>
    /// The name is expected as the first filtered child. With no children, param is added with a
    /// null anchor. A type-5 child is replaced, or deleted when param is null. Any other first
    /// child gets param inserted before it. The returned node is the one inserted, or null after a
    /// deletion.
    /// </summary>
    public virtual IIdentifierNode SetName(IIdentifierNode param)
    {
      TreeElement anchor;
      TreeElement firstFilteredAnchor;
      TreeElement current;
      IIdentifierNode result;
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        anchor = null;
        firstFilteredAnchor = null;
        current = this.GetNextFilteredChild(anchor);
        if (current == null)
        {
          anchor = firstFilteredAnchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
        }
        else if (current.type == 5)
        {
          if(param != null)
          {
            anchor = firstFilteredAnchor = (TreeElement)ModifyUtil.ReplaceChild(current, param);
          }
          else
          {
            anchor = this.GetNextFilteredChild(current);
            ModifyUtil.DeleteChild(current);
          }
        }
        else
        {
          firstFilteredAnchor = (TreeElement)ModifyUtil.AddChildBefore(current, param);
          anchor = current;
        }

        result = (IIdentifierNode)firstFilteredAnchor;
      }

      return result;
    }

    public virtual IReferenceName SetScalarTypeName(IReferenceName param)
    {
      // Unlike the getters, this step uses the raw parent without checking the DECLARATOR role. It
      // also needs the type child to be a TypeUsageStub, and any failed step returns null with no
      // change.
      CompositeElement parent = this.parent;
      if (parent == null)
      {
        return null;
      }
      CompositeElement typeUsage = (CompositeElement)parent.FindChildByRole(ChildRole.CSHARP_TYPE);
      if (typeUsage == null)
      {
        return null;
      }
      TypeUsageStub typeUsageStub = typeUsage as TypeUsageStub;
      if (typeUsageStub == null)
      {
        return null;
      }
      // The new name becomes the type usage's qualification, and the value returned is whatever
      // SetQualification returns.
      return (IReferenceName)typeUsageStub.SetQualification((IReferenceNameNode)param);
    }

    public override string ToString()
    {
      return "IUnsafeCodeFixedPointerDeclaration";
    }

  }

  #endregion
}
