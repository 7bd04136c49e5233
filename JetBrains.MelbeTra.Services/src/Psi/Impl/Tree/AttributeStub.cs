/*
 * Represents an attribute node of type 171 in the syntax tree. GetChildRole assigns roles by child
 * node type alone. The getters use those roles to read the name, the parentheses, the commas, the
 * positional arguments and the named property assignments. ConstructorArgumentExpressions reaches
 * one level deeper, into each argument node. SetName edits only the first child under a write
 * lock, and every argument or assignment edit throws.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Attribute node: a reference name, then parentheses holding arguments, comma tokens and
  /// property assignments.
  /// </summary>
  internal abstract class AttributeStub : CompositeElement
  {
    public const ChildRole CSHARP_REFERENCE = ChildRole.CSHARP_REFERENCE;

    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;

    public const ChildRole CSHARP_ARGUMENT = ChildRole.CSHARP_ARGUMENT;

    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;

    /// <summary>
    /// Role 40 marks named property assignments, which are kept apart from positional arguments
    /// with role CSHARP_ARGUMENT.
    /// </summary>
    public const ChildRole SPECIAL_ARGUMENT = (ChildRole)40;

    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;

    /// <summary>
    /// Every node built through this constructor, including each subclass, gets node type 171.
    /// </summary>
    public AttributeStub() : base(171)
    {
    }

    /// <summary>
    /// Position is not checked. For example, a type-255 child after ')' still gets
    /// CSHARP_REFERENCE, and every comma shares CSHARP_COMMA whichever kind of entries it
    /// separates.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch(child.type)
      {
        case 89 : 
          return ChildRole.CSHARP_LPAR;
        case 90 : 
          return ChildRole.CSHARP_RPAR;
        case 96 : 
          return ChildRole.CSHARP_COMMA;
        case 165 : 
          return ChildRole.CSHARP_ARGUMENT;
        case 251 : 
          return SPECIAL_ARGUMENT;
        case 255 : 
          return ChildRole.CSHARP_REFERENCE;
      }
      return ChildRole.NONE;
    }

    /// <summary>
    /// Holds only type-165 children, so named assignments of type 251 never appear here.
    /// </summary>
    public IArgument[] Arguments
    {
      get
      {
        return ((IArgument[])FindChildrenByRole(CSHARP_ARGUMENT, (Array)EmptyArrays.EMPTY_IArgument));
      }
    }

    /// <summary>
    /// Holds commas from the whole argument list, between positional arguments and property
    /// assignments alike.
    /// </summary>
    public ITokenNode[] Comma
    {
      get
      {
        return ((ITokenNode[])FindChildrenByRole(CSHARP_COMMA, (Array)EmptyArrays.EMPTY_ITokenNode));
      }
    }

    public ITokenNode LPar
    {
      get
      {
        return ((ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR));
      }
    }

    public IReferenceName Name
    {
      get
      {
        return ((IReferenceName)FindChildByRole(ChildRole.CSHARP_REFERENCE));
      }
    }

    public IPropertyAssignmentNode[] PropertyAssignments
    {
      get
      {
        return ((IPropertyAssignmentNode[])FindChildrenByRole(SPECIAL_ARGUMENT, (Array)EmptyArrays.EMPTY_IPropertyAssignmentNode));
      }
    }

    public ITokenNode RPar
    {
      get
      {
        return ((ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR));
      }
    }

    /// <summary>
    /// Collects the role-35 child of each positional argument; arguments without one are skipped.
    /// Named property assignments are not included.
    /// </summary>
    public IExpression[] ConstructorArgumentExpressions
    {
      get
      {
        CompositeElement _this = this;
        ArrayList exprs = new ArrayList();
        foreach(CompositeElement arg in _this.FindChildrenByRole(CSHARP_ARGUMENT))
        {
          TreeElement expr;
          // Role 35 is looked up inside each argument node. An argument without such a child adds
          // nothing, so the result can be shorter than Arguments.
          if((expr = arg.FindChildByRole((ChildRole)35)) != null)
          {
            exprs.Add(expr);
          }
        }
        // ToArray with typeof(IExpression) builds an IExpression[], so the cast holds, and with no
        // arguments the result is an empty array.
        return ((IExpression[])exprs.ToArray(typeof(IExpression)));
      }
    }

    /// <summary>
    /// The name is expected as the first child. A non-null param replaces it, a null param deletes
    /// it and returns null, and with any other first child param is inserted before it. With no
    /// children, param is appended.
    /// </summary>
    public virtual IReferenceName SetName(IReferenceName param)
    {
      // The lock is created from IsPhysical() and released at the end of the using block on every
      // return path.
      using(JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        TreeElement firstChild;
        if((firstChild = GetNextFilteredChild(anchor)) == null)
        {
          last = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
          return ((IReferenceName)last);
        }
        // Only a type-255 first child counts as the name. Example: for children '(' argument ')'
        // with no name, param is inserted before '(' and the new node is returned.
        if(firstChild.type == 255)
        {
          if(param != null)
          {
            last = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
            return ((IReferenceName)last);
          }
          anchor = GetNextFilteredChild(firstChild);
          ModifyUtil.DeleteChild(firstChild);
          return ((IReferenceName)last);
        }
        // The new name goes before whatever child comes first, so the name always ends up in first
        // place.
        last = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
        anchor = firstChild;
        return ((IReferenceName)last);
      }
    }

    /// <summary>
    /// Argument and property-assignment edits are not supported and always throw.
    /// </summary>
    public virtual IArgument AddArgumentBefore(IArgument param, IArgument anchor)
    {
      throw new NotImplementedException("AddArgumentBefore");
    }

    public virtual IExpression AddConstructorArgumentExpressionBefore(IExpression param, IExpression anchor)
    {
      throw new NotImplementedException("AddConstructorArgumentExpressionBefore");
    }

    public virtual IPropertyAssignmentNode AddPropertyAssignmentBefore(IPropertyAssignmentNode param, IPropertyAssignmentNode anchor)
    {
      throw new NotImplementedException("AddPropertyAssignmentBefore");
    }

    public virtual IArgument AddArgumentAfter(IArgument param, IArgument anchor)
    {
      throw new NotImplementedException("AddArgumentAfter");
    }

    public virtual IExpression AddConstructorArgumentExpressionAfter(IExpression param, IExpression anchor)
    {
      throw new NotImplementedException("AddConstructorArgumentExpressionAfter");
    }

    public virtual IPropertyAssignmentNode AddPropertyAssignmentAfter(IPropertyAssignmentNode param, IPropertyAssignmentNode anchor)
    {
      throw new NotImplementedException("AddPropertyAssignmentAfter");
    }

    public virtual void RemoveArgument(IArgument param)
    {
      throw new NotImplementedException("RemoveArgument");
    }

    public virtual void RemoveConstructorArgumentExpression(IExpression param)
    {
      throw new NotImplementedException("RemoveConstructorArgumentExpression");
    }

    public virtual void RemovePropertyAssignment(IPropertyAssignmentNode param)
    {
      throw new NotImplementedException("RemovePropertyAssignment");
    }

    public override string ToString()
    {
      return "IAttribute";
    }
  }
}
