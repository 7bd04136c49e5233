/*
 * Declares an abstract base for local variable declarations, plus a catch-clause variable node.
 * The base passes its element type to DeclaredElementDeclarationBase and requires subclasses to
 * implement SetType. The catch variable is built from a declared type usage and an identifier,
 * which GetChildRole classifies by element type and the getters read back by role. The setters
 * walk the filtered children from the start under a write lock. CatchClauseInternal climbs to the
 * enclosing specific catch clause, and the scalar-type members reach into the type usage child.
 */
using JetBrains.MelbeTra.Lexing;
using TreeNodeTypes = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell;

  internal abstract class LocalVariableDeclarationBase : DeclaredElementDeclarationBase
  {
    /// <summary>
    /// Each concrete subclass must supply this. CatchVariableDeclarationStub stays abstract and
    /// leaves it open.
    /// </summary>
    public abstract void SetType(IType type);

    internal LocalVariableDeclarationBase(short type) : base(type)
    {
    }
  }

  internal abstract class CatchVariableDeclarationStub : LocalVariableDeclarationBase, ICatchVariableDeclarationNode
  {
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;

    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;

    public CatchVariableDeclarationStub() : base(TreeNodeTypes.CATCH_VARIABLE_DECLARATION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitCatchVariableDeclaration((ICatchVariableDeclaration) this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitCatchVariableDeclarationNode(this);
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (((TreeElement) child).type)
      {
        case (short)CSharpTokenType.IDENTIFIER:
          return ChildRole.CSHARP_NAME;

        case (short)ElementType.DECLARED_TYPE_USAGE:
          return ChildRole.CSHARP_TYPE;

        default:
          return ChildRole.NONE;
      }
    }

    public IDeclaredTypeUsageNode DeclaredTypeUsage
    {
      get
      {
        return (IDeclaredTypeUsageNode)FindChildByRole(ChildRole.CSHARP_TYPE);
      }
    }

    public IIdentifierNode Name
    {
      get
      {
        return (IIdentifierNode)FindChildByRole(ChildRole.CSHARP_NAME);
      }
    }

    /// <summary>
    /// Returns the parent only when it is a SpecificCatchClauseStub that gives this node role 37. A
    /// parent of another class, or one assigning a different role, yields null.
    /// </summary>
    public ISpecificCatchClauseNode CatchClauseInternal
    {
      get
      {
        CompositeElement @this = (CompositeElement) this;
        
        if (@this.parent is SpecificCatchClauseStub)
        {
          if (((CompositeElement)@this.parent).GetChildRole(@this) != (ChildRole) 37)
          {
            return (ISpecificCatchClauseNode)null;
          }
          @this = (CompositeElement)@this.parent;
        }
        else
        {
          return (ISpecificCatchClauseNode)null;
        }

        return (ISpecificCatchClauseNode)@this;
      }
    }

    /// <summary>
    /// Both lookups use CSHARP_TYPE: first to find this node's declared type usage child, then to
    /// find the child inside it that holds the same role. The result is null if either is missing.
    /// </summary>
    public IReferenceName ScalarTypeName
    {
      get
      {
        CompositeElement @this = (CompositeElement) this;
        IReferenceName referenceName = (IReferenceName)null;
        CompositeElement compositeElement = (CompositeElement) @this.FindChildByRole(ChildRole.CSHARP_TYPE);
        
        if (compositeElement != null)
        {
          TreeElement treeElement = compositeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
         
          if (treeElement != null)
            referenceName = (IReferenceName)treeElement;
        }

        return referenceName;
      }
    }

    /// <summary>
    /// There is no prefix to check, so the slot is the first filtered child. If there are no
    /// children, param is appended. An existing declared type usage is replaced, or deleted when
    /// param is null, which returns null. Any other first child, such as the identifier, gets param
    /// inserted before it.
    /// </summary>
    public virtual IDeclaredTypeUsageNode SetDeclaredTypeUsage(IDeclaredTypeUsageNode param)
    {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      
      try
      {
        TreeElement anchor = (TreeElement)null;
        TreeElement returnValue = (TreeElement)null;
        TreeElement nextReplacedElement = GetNextFilteredChild(anchor);

        if (nextReplacedElement == null)
        {
          returnValue = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, (ITreeNode) anchor, param);
        }
        else if (nextReplacedElement.type == ElementType.DECLARED_TYPE_USAGE)
        {
          if (param != null)
          {
            returnValue = anchor = (TreeElement) ModifyUtil.ReplaceChild(nextReplacedElement, param);
          }
          else
          {
            anchor = GetNextFilteredChild(nextReplacedElement);
            ModifyUtil.DeleteChild(nextReplacedElement);
          }
        }
        else
        {
          returnValue = (TreeElement) ModifyUtil.AddChildBefore((ITreeNode) nextReplacedElement, param);
          anchor = nextReplacedElement;
        }

        return (IDeclaredTypeUsageNode) returnValue;
      }
      finally
      {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Returns null with no change unless the first filtered child is the declared type usage; the
    /// identifier slot follows it. If only the type is present, param is appended after it. An
    /// existing identifier is replaced, or deleted when param is null.
    /// </summary>
    public virtual IIdentifierNode SetName(IIdentifierNode param)
    {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      
      try
      {
        TreeElement anchor = (TreeElement)null;
        TreeElement returnValue = (TreeElement)null;
        TreeElement nextReplacedElement = GetNextFilteredChild(anchor);

        if (nextReplacedElement == null)
          return (IIdentifierNode) returnValue;
        
        if (nextReplacedElement.type == ElementType.DECLARED_TYPE_USAGE)
          anchor = nextReplacedElement;
        else
          return (IIdentifierNode) returnValue;

        nextReplacedElement = GetNextFilteredChild(anchor);
        
        if (nextReplacedElement == null)
        {
          returnValue = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, (ITreeNode) anchor, param);
        }
        else if (nextReplacedElement.type == CSharpTokenType.IDENTIFIER)
        {
          if (param != null)
          {
            returnValue = anchor = (TreeElement) ModifyUtil.ReplaceChild(nextReplacedElement, param);
          }
          else
          {
            anchor = GetNextFilteredChild(nextReplacedElement);
            ModifyUtil.DeleteChild(nextReplacedElement);
          }
        }
        else
        {
          returnValue = (TreeElement) ModifyUtil.AddChildBefore((ITreeNode) nextReplacedElement, param);
          anchor = nextReplacedElement;
        }

        return (IIdentifierNode) returnValue;
      }
      finally
      {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Passes param to SetQualification on the type child when that child is a
    /// DeclaredTypeUsageStub and returns the result. A missing child, or one of another class,
    /// gives null and no change.
    /// </summary>
    public virtual IReferenceName SetScalarTypeName(IReferenceName param)
    {
      CompositeElement compositeElement = (CompositeElement) this;
      compositeElement = (CompositeElement) compositeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
      
      if (compositeElement == null)
        return (IReferenceName)null;
      
      DeclaredTypeUsageStub declaredTypeUsageStub = compositeElement as DeclaredTypeUsageStub;
      
      if (declaredTypeUsageStub != null)
        return (IReferenceName) declaredTypeUsageStub.SetQualification((IReferenceNameNode) param);
      
      return (IReferenceName)null;
    }

    public override string ToString()
    {
      return "ICatchVariableDeclaration";
    }
  }
}
