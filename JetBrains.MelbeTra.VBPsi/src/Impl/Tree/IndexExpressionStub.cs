/*
 * Index expression node: a primary-expression child followed by an optional argument-list child.
 * GetChildRole tags each child with a role number, and the ArgumentList, Expression and
 * ExpressionNode getters look children up by that role. The setters instead walk the children in
 * order under a write lock, then insert, replace or delete one child so that the expression comes
 * first and the list after it. Visitors dispatch to the index-expression visit methods.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.VB.Psi;

  internal abstract class IndexExpressionStub : VBExpressionBase, IIndexExpressionNode, IIndexExpression
  {
    /// <summary>
    /// Role numbers returned by GetChildRole and matched by FindChildByRole; a child with neither
    /// role gets 0.
    /// </summary>
    public const short EXPRESSION = 101;
    public const short VB_ARGUMENT_LIST = 29;
    /// <summary>
    /// The thirteen node types that may fill the expression role; the setters below test the same
    /// types inline, so any change here must be made there too.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
      ElementType.ADDRESS_OF_EXPRESSION, 
      ElementType.ARRAY_CREATION_EXPRESSION, 
      ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, 
      ElementType.CAST_EXPRESSION, 
      ElementType.DICTIONARY_ACCESS_EXPRESSION, 
      ElementType.GET_TYPE_EXPRESSION, 
      ElementType.INDEX_EXPRESSION, 
      ElementType.INSTANCE_EXPRESSION, 
      ElementType.LITERAL_EXPRESSION, 
      ElementType.NAMESPACE_PREFIX_EXPRESSION, 
      ElementType.OBJECT_CREATION_EXPRESSION, 
      ElementType.PARENTHESIZED_EXPRESSION, 
      ElementType.REFERENCE_EXPRESSION); 

    public IndexExpressionStub()
      : base(ElementType.INDEX_EXPRESSION) 
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitIndexExpression(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitIndexExpressionNode(this);
    }

    /// <summary>
    /// ARGUMENT_LIST gives role 29, any type in CHILD_ROLE_0 gives 101, and anything else gives 0,
    /// so no getter will return it.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == ElementType.ARGUMENT_LIST)
      {
        return VB_ARGUMENT_LIST;
      }
      if (CHILD_ROLE_0[child.type])
      {
        return EXPRESSION;
      }
      return 0;
    }

    public IArgumentListNode ArgumentList
    {
      get
      {
        return (IArgumentListNode)FindChildByRole(VB_ARGUMENT_LIST);
      }
    }

    public IPrimaryExpression Expression
    {
      get
      {
        return (IPrimaryExpression)FindChildByRole(EXPRESSION);
      }
    }
    /// <summary>
    /// Same child as Expression, returned through the node interface instead.
    /// </summary>
    public IPrimaryExpressionNode ExpressionNode
    {
      get
      {
        return (IPrimaryExpressionNode)FindChildByRole(EXPRESSION);
      }
    }


    /// <summary>
    /// Sets, replaces or removes the argument list and returns the inserted node, or null. The
    /// first filtered child must be a primary expression; if there is none, or it has another type,
    /// the method returns null without changing the tree. For the next child, none means param is
    /// added after the expression. An ARGUMENT_LIST is replaced by param, or deleted when param is
    /// null. Any other child gets param inserted before it.
    /// </summary>
    public virtual IArgumentListNode SetArgumentList(IArgumentListNode param)
    { 
      // The edit runs while a write-lock cookie created from IsPhysical() is held; disposal at the
      // end of the using block releases it.
      using (WriteLockCookie.Create(IsPhysical()))
	  {
 
      TreeElement last = null;
      TreeElement arg = GetNextFilteredChild(last);
      IArgumentListNode changed = null;
      arg = GetNextFilteredChild(last);
      if (arg == null)
      {
        return (IArgumentListNode) changed; 
      }
      if (arg.type == ElementType.OBJECT_CREATION_EXPRESSION || 
        arg.type == ElementType.REFERENCE_EXPRESSION || 
        arg.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || 
        arg.type == ElementType.CAST_EXPRESSION || 
        arg.type == ElementType.INDEX_EXPRESSION || 
        arg.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || 
        arg.type == ElementType.GET_TYPE_EXPRESSION || 
        arg.type == ElementType.PARENTHESIZED_EXPRESSION || 
        arg.type == ElementType.INSTANCE_EXPRESSION || 
        arg.type == ElementType.ARRAY_CREATION_EXPRESSION || 
        arg.type == ElementType.LITERAL_EXPRESSION || 
        arg.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || 
        arg.type == ElementType.ADDRESS_OF_EXPRESSION)

      {
        last = arg;
        // Common child found. No node to replace.
      }
      else
      {
        return (IArgumentListNode) changed; 
      }
      arg = GetNextFilteredChild(last);
      if (arg == null)
      {
        if (param == null)
        {
          return null;
        }
        changed = (IArgumentListNode) (last = (TreeElement) ModificationUtil.AddChildAfter(this, last, param));
      }
      else if (arg.type == ElementType.ARGUMENT_LIST)
      {
        if (param != null)
        {
          changed = (IArgumentListNode) (last = (TreeElement) ModificationUtil.ReplaceChild(arg, param));
        }
        else
        {
          // Deleting with a null param leaves changed null, so the caller gets null even though
          // the tree changed.
          last = GetNextFilteredChild(arg);
          ModificationUtil.DeleteChild(arg);
        }
      }
      else
      {
        if (param == null)
        {
          return null;
        }
        // Inserting before an unexpected child keeps the expression first and the list directly
        // after it.
        changed = (IArgumentListNode) (TreeElement) ModificationUtil.AddChildBefore(arg, param);
        last = arg;
      }

      return (IArgumentListNode) changed; 
	  }
	}
    
    /// <summary>
    /// Works like SetArgumentList but one position earlier, on the first filtered child itself. If
    /// there is none, param is added as a child. A primary expression is replaced by param, or
    /// deleted when param is null. Any other first child gets param inserted in front of it. A null
    /// param with nothing to remove returns null without edits.
    /// </summary>
    public virtual IPrimaryExpression SetExpression(IPrimaryExpression param)
    { 
      using (WriteLockCookie.Create(IsPhysical()))
	  {
 
      TreeElement last = null;
      TreeElement arg = GetNextFilteredChild(last);
      IPrimaryExpression changed = null;
      arg = GetNextFilteredChild(last);
      if (arg == null)
      {
        if (param == null)
        {
          return null;
        }
        // last is still null here because the node has no children to anchor after.
        changed = (IPrimaryExpression) (last = (TreeElement) ModificationUtil.AddChildAfter(this, last, (ITreeNode) param));
      }
      else if (arg.type == ElementType.OBJECT_CREATION_EXPRESSION || 
        arg.type == ElementType.REFERENCE_EXPRESSION || 
        arg.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || 
        arg.type == ElementType.CAST_EXPRESSION || 
        arg.type == ElementType.INDEX_EXPRESSION || 
        arg.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || 
        arg.type == ElementType.GET_TYPE_EXPRESSION || 
        arg.type == ElementType.PARENTHESIZED_EXPRESSION || 
        arg.type == ElementType.INSTANCE_EXPRESSION || 
        arg.type == ElementType.ARRAY_CREATION_EXPRESSION || 
        arg.type == ElementType.LITERAL_EXPRESSION || 
        arg.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || 
        arg.type == ElementType.ADDRESS_OF_EXPRESSION)
      {
        if (param != null)
        {
          changed = (IPrimaryExpression) (last = (TreeElement) ModificationUtil.ReplaceChild(arg, (ITreeNode) param));
        }
        else
        {
          last = GetNextFilteredChild(arg);
          ModificationUtil.DeleteChild(arg);
        }
      }
      else
      {
        if (param == null)
        {
          return null;
        }
        changed = (IPrimaryExpression) (TreeElement) ModificationUtil.AddChildBefore(arg, (ITreeNode) param);
        last = arg;
      }

      return (IPrimaryExpression) changed; 
	  }
	}
    
    /// <summary>
    /// Same steps as SetExpression, typed through IPrimaryExpressionNode, so the ITreeNode casts
    /// are not needed.
    /// </summary>
    public virtual IPrimaryExpressionNode SetExpressionNode(IPrimaryExpressionNode param)
    { 
      using (WriteLockCookie.Create(IsPhysical()))
	  {
 
      TreeElement last = null;
      TreeElement arg = GetNextFilteredChild(last);
      IPrimaryExpressionNode changed = null;
      arg = GetNextFilteredChild(last);
      if (arg == null)
      {
        if (param == null)
        {
          return null;
        }
        changed = (IPrimaryExpressionNode) (last = (TreeElement) ModificationUtil.AddChildAfter(this, last, param));
      }
      else if (arg.type == ElementType.OBJECT_CREATION_EXPRESSION || 
        arg.type == ElementType.REFERENCE_EXPRESSION || 
        arg.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || 
        arg.type == ElementType.CAST_EXPRESSION || 
        arg.type == ElementType.INDEX_EXPRESSION || 
        arg.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || 
        arg.type == ElementType.GET_TYPE_EXPRESSION || 
        arg.type == ElementType.PARENTHESIZED_EXPRESSION || 
        arg.type == ElementType.INSTANCE_EXPRESSION || 
        arg.type == ElementType.ARRAY_CREATION_EXPRESSION || 
        arg.type == ElementType.LITERAL_EXPRESSION || 
        arg.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || 
        arg.type == ElementType.ADDRESS_OF_EXPRESSION)
      {
        if (param != null)
        {
          changed = (IPrimaryExpressionNode) (last = (TreeElement) ModificationUtil.ReplaceChild(arg, param));
        }
        else
        {
          last = GetNextFilteredChild(arg);
          ModificationUtil.DeleteChild(arg);
        }
      }
      else
      {
        if (param == null)
        {
          return null;
        }
        changed = (IPrimaryExpressionNode) (TreeElement) ModificationUtil.AddChildBefore(arg, param);
        last = arg;
      }

      return (IPrimaryExpressionNode) changed; 
	  }
	}
    
    /// <summary>
    /// Fixed debug text, not the source text of the node.
    /// </summary>
    public override string ToString()
    {
      return "IIndexExpression";
    }
  }
}
