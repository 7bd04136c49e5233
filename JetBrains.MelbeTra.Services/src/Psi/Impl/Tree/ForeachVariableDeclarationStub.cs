using JetBrains.MelbeTra.Lexing;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// The loop variable of a foreach: a type usage followed by a name.
  /// </summary>
  internal abstract class ForeachVariableDeclarationStub : LocalVariableDeclarationBase, IForeachVariableDeclarationNode, IVariableDeclarationNode, _IVariableDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode, IForeachVariableDeclaration, IVariableDeclaration, _IVariableDeclaration, IDeclaration, _IDeclaration, IElement
  {
    
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;

    public ForeachVariableDeclarationStub()
      : base(ElementType.FOREACH_VARIABLE_DECLARATION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitForeachVariableDeclaration((IForeachVariableDeclaration)this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitForeachVariableDeclarationNode(this);
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case CSharpTokenType.IDENTIFIER:
          return ChildRole.CSHARP_NAME;
        case ElementType.TYPE_USAGE:
          return ChildRole.CSHARP_TYPE;
        default:
          return ChildRole.NONE;
      }
    }

    public IIdentifierNode Name
    {
      get
      {
        return (IIdentifierNode)this.FindChildByRole(ChildRole.CSHARP_NAME);
      }
    }

    public ITypeUsageNode TypeUsage
    {
      get
      {
        return (ITypeUsageNode)this.FindChildByRole(ChildRole.CSHARP_TYPE);
      }
    }

    /// <summary>
    /// Returns the enclosing statement only when this node sits in the declaration role of a
    /// ForeachHeaderStub and that header sits in the header role of a ForeachStatementStub; any
    /// other placement yields null.
    /// </summary>
    public IForeachStatementNode ForeachStatementInternal
    {
      get
      {
        CompositeElement compositeElement1 = (CompositeElement)this;
        CompositeElement treeElement = compositeElement1.parent;
        if (treeElement is ForeachHeaderStub)
        {
          ChildRole foreignRole = treeElement.GetChildRole(compositeElement1);
          if (foreignRole != (ChildRole)35)
            return (IForeachStatementNode)null;
          compositeElement1 = treeElement;
        }
        else
          return (IForeachStatementNode)null;
        CompositeElement compositeElement2 = compositeElement1;
        CompositeElement sourceChild = compositeElement2.parent;
        if (sourceChild is ForeachStatementStub)
        {
          ChildRole childRole = sourceChild.GetChildRole(compositeElement2);
          if (childRole != (ChildRole)37)
            return (IForeachStatementNode)null;
          compositeElement2 = sourceChild;
        }
        else
          return (IForeachStatementNode)null;
        return (IForeachStatementNode)compositeElement2;
      }
    }

    /// <summary>
    /// Takes the type-role child of the type usage node as a reference name; null if either level
    /// is missing.
    /// </summary>
    public IReferenceName ScalarTypeName
    {
      get
      {
        CompositeElement compositeElement1 = (CompositeElement)this;
        IReferenceName child = (IReferenceName)null;
        CompositeElement childAs = (CompositeElement)compositeElement1.FindChildByRole(ChildRole.CSHARP_TYPE);
        if (childAs != null)
        {
          TreeElement child_as = childAs.FindChildByRole(ChildRole.CSHARP_TYPE);
          if (child_as != null)
            child = (IReferenceName)child_as;
        }
        return child;
      }
    }

    /// <summary>
    /// The name may only follow the type usage, so without a leading type usage nothing changes and
    /// null is returned.
    /// </summary>
    public virtual IIdentifierNode SetName(IIdentifierNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement result1 = (TreeElement)null;
        TreeElement result2 = (TreeElement)null;
        TreeElement elementSuspiciously1 = this.GetNextFilteredChild((TreeElement)null);
        if (elementSuspiciously1 == null)
          return (IIdentifierNode)result2;
        if (elementSuspiciously1.type == ElementType.TYPE_USAGE)
          result1 = elementSuspiciously1;
        else
          return (IIdentifierNode)result2;
        TreeElement elementSuspiciously2 = this.GetNextFilteredChild(result1);
        // A type with no name yet: the name is appended after the type.
        if (elementSuspiciously2 == null)
          result2 = result1 = (TreeElement) ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)result1, (ITreeNode)param);
        else if (elementSuspiciously2.type == CSharpTokenType.IDENTIFIER)
        {
          if (param != null)
            result2 = result1 = (TreeElement) ModifyUtil.ReplaceChild((ITreeNode)elementSuspiciously2, (ITreeNode)param);
          else
            ModifyUtil.DeleteChild((ITreeNode)elementSuspiciously2);
        }
        else
          result2 = result1 = (TreeElement) ModifyUtil.AddChildBefore((ITreeNode)elementSuspiciously2, (ITreeNode)param);
        return (IIdentifierNode)result2;
      }
    }

    /// <summary>
    /// Forwards to the type usage node, and only when it is a TypeUsageStub; otherwise returns
    /// null.
    /// </summary>
    public virtual IReferenceName SetScalarTypeName(IReferenceName param)
    {
      CompositeElement compositeElement = (CompositeElement)this;
      CompositeElement nodeSuspiciously = (CompositeElement)compositeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
      if (nodeSuspiciously == null)
        return (IReferenceName)null;
      TypeUsageStub typeUsageStub = nodeSuspiciously as TypeUsageStub;
      if (typeUsageStub != null)
        return (IReferenceName)typeUsageStub.SetQualification((IReferenceNameNode)param);
      else
        return (IReferenceName)null;
    }

    public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement result1 = (TreeElement)null;
        TreeElement result2 = (TreeElement)null;
        TreeElement elementSuspiciously = this.GetNextFilteredChild((TreeElement)null);
        // No children yet: the type usage becomes the first child.
        if (elementSuspiciously == null)
          result2 = result1 = (TreeElement) ModifyUtil.AddChildAfter((ITreeNode)this, (ITreeNode)result1, (ITreeNode)param);
        else if (elementSuspiciously.type == ElementType.TYPE_USAGE)
        {
          if (param != null)
            result2 = result1 = (TreeElement) ModifyUtil.ReplaceChild((ITreeNode)elementSuspiciously, (ITreeNode)param);
          else
            ModifyUtil.DeleteChild((ITreeNode)elementSuspiciously);
        }
        else
          result2 = result1 = (TreeElement) ModifyUtil.AddChildBefore((ITreeNode)elementSuspiciously, (ITreeNode)param);
        return (ITypeUsageNode)result2;
      }
    }

    public override string ToString()
    {
      return "IForeachVariableDeclaration";
    }
  }
}
