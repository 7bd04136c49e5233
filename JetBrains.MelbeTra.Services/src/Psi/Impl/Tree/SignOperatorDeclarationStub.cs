/*
 * Implements the syntax tree node for an operator declaration whose operator is a sign token.
 * GetChildRole turns each child's numeric element type into a named role, and every property finds
 * its child through FindChildByRole with one of those roles, so the role table and the properties
 * must agree. The setters share one pattern. Under a write lock they walk the filtered children in
 * a fixed order: attributes, modifiers, type, keyword, sign, left parenthesis, parameters, right
 * parenthesis, body. An anchor advances past each expected part, and then the target child is
 * replaced, deleted or inserted at its slot.
 */
using System.Collections;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal abstract class SignOperatorDeclarationStub : OperatorDeclarationBase, ISignOperatorDeclarationNode
  {
    /// <summary>
    /// Roles used by this node: some reuse the shared ChildRole values, and the rest are numeric
    /// values cast to ChildRole with unchecked.
    /// </summary>
    public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
    public const ChildRole MODIFIERS = unchecked((ChildRole)(36));
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    public const ChildRole KEYWORD = unchecked((ChildRole)(38));
    public const ChildRole OPERATOR_SIGN = unchecked((ChildRole)(39));
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    public const ChildRole PARAMETERS = unchecked((ChildRole)(62));
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
    public const ChildRole CSHARP_BLOCK = ChildRole.CSHARP_BLOCK;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

  // Constructors
  public SignOperatorDeclarationStub()
    : base((short)(259))
  {
  }

  // Methods
  public override void Accept(ElementVisitor visitor)
  {
    // The cast to ISignOperatorDeclaration is unchecked at compile time, so a subclass that does
    // not implement that interface gets an InvalidCastException here.
    visitor.VisitSignOperatorDeclaration((ISignOperatorDeclaration) this);
  }
  public override void Accept(TreeNodeVisitor visitor)
  {
    visitor.VisitSignOperatorDeclarationNode(this);
  }
  public override ChildRole GetChildRole(TreeElement child)
  {
    // Twenty-two token types all map to OPERATOR_SIGN, so the sign role finds whichever of them
    // the declaration holds; for example both type 120 and type 109 yield OPERATOR_SIGN.
    switch(child.type)
    {
      case (short)(120): return OPERATOR_SIGN;
      case (short)(109): return OPERATOR_SIGN;
      case (short)(90): return ChildRole.CSHARP_RPAR;
      case (short)(121): return OPERATOR_SIGN;
      case (short)(174): return ChildRole.CSHARP_ATTRIBUTES;
      case (short)(101): return OPERATOR_SIGN;
      case (short)(76): return OPERATOR_SIGN;
      case (short)(267): return ChildRole.CSHARP_TYPE;
      case (short)(113): return OPERATOR_SIGN;
      case (short)(116): return OPERATOR_SIGN;
      case (short)(111): return OPERATOR_SIGN;
      case (short)(236): return MODIFIERS;
      case (short)(108): return OPERATOR_SIGN;
      case (short)(100): return OPERATOR_SIGN;
      case (short)(95): return ChildRole.CSHARP_SEMICOLON;
      case (short)(179): return ChildRole.CSHARP_BLOCK;
      case (short)(114): return OPERATOR_SIGN;
      case (short)(102): return OPERATOR_SIGN;
      case (short)(105): return OPERATOR_SIGN;
      case (short)(119): return OPERATOR_SIGN;
      case (short)(110): return OPERATOR_SIGN;
      case (short)(35): return OPERATOR_SIGN;
      case (short)(122): return OPERATOR_SIGN;
      case (short)(115): return OPERATOR_SIGN;
      case (short)(55): return KEYWORD;
      case (short)(99): return OPERATOR_SIGN;
      case (short)(219): return PARAMETERS;
      case (short)(89): return ChildRole.CSHARP_LPAR;
      case (short)(107): return OPERATOR_SIGN;
      case (short)(112): return OPERATOR_SIGN;
      case (short)(106): return OPERATOR_SIGN;
    }
    // Any type not listed gets NONE, so no role-based property returns it.
    return ChildRole.NONE;
  }
  /// <summary>
  /// Returns the new or replacing block, or null after a deletion or when the header before the
  /// body does not match the expected sequence.
  /// </summary>
  public virtual IBlock SetBody(IBlock param)
  {
    // The lock is held for the whole walk and edit, and the using block disposes the cookie on
    // every return path.
    using(JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
    {
      // With a null anchor the walk starts before the first child.
      TreeElement anchor = null;
      TreeElement firstChild = GetNextFilteredChild(anchor);
      // Attributes are optional, so the anchor advances only when the first child has the
      // attribute-list type.
      if ((firstChild != null) && (firstChild.type == (short)(174)))
      {
        anchor = firstChild;
      }
      firstChild = GetNextFilteredChild(anchor);
      if ((firstChild != null) && (firstChild.type == (short)(236)))
      {
        anchor = firstChild;
      }
      firstChild = GetNextFilteredChild(anchor);
      // The type is required; if it is missing, the method returns null and the tree is left
      // unchanged.
      if ((firstChild == null) || (firstChild.type != (short)(267)))
      {
        return null;
      }
      anchor = firstChild;
      firstChild = GetNextFilteredChild(anchor);
      if ((firstChild == null) || (firstChild.type != (short)(55)))
      {
        return null;
      }
      anchor = firstChild;
      firstChild = GetNextFilteredChild(anchor);
      if (firstChild == null)
      {
        return null;
      }
      // The sign must be one of the same 22 types that GetChildRole maps to OPERATOR_SIGN; any
      // other child aborts the method without changes.
      switch(firstChild.type)
      {
        case (short)(101):
        case (short)(102):
        case (short)(119):
        case (short)(120):
        case (short)(76):
        case (short)(35):
        case (short)(107):
        case (short)(108):
        case (short)(112):
        case (short)(109):
        case (short)(110):
        case (short)(111):
        case (short)(122):
        case (short)(121):
        case (short)(113):
        case (short)(116):
        case (short)(99):
        case (short)(100):
        case (short)(115):
        case (short)(114):
        case (short)(105):
        case (short)(106):
          anchor = firstChild;
          break;
        default:
          return null;
      }
      firstChild = GetNextFilteredChild(anchor);
      if ((firstChild == null) || (firstChild.type != (short)(89)))
      {
        return null;
      }
      anchor = firstChild;
      firstChild = GetNextFilteredChild(anchor);
      if ((firstChild == null) || (firstChild.type != (short)(219)))
      {
        return null;
      }
      anchor = firstChild;
      firstChild = GetNextFilteredChild(anchor);
      if ((firstChild == null) || (firstChild.type != (short)(90)))
      {
        return null;
      }
      anchor = firstChild;
      firstChild = GetNextFilteredChild(anchor);
      // The body slot may hold a semicolon or a block. For a declaration ending in ");",
      // firstChild has the semicolon type, so bodyType becomes that type and a non-null param
      // replaces the semicolon. When a block already follows, bodyType is the block type and the
      // block is replaced.
      short bodyType = ((firstChild != null) && (firstChild.type == (short)(95))) ? (short)(95) : (short)(179);
      if (firstChild == null)
      {
        // Nothing follows the right parenthesis, so param is added after it.
        return ((IBlock)(ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)(param))));
      }
      if (firstChild.type == bodyType)
      {
        if (param != null)
        {
          return ((IBlock)(ModifyUtil.ReplaceChild(firstChild, (ITreeNode)(param))));
        }
        // A null param removes the existing body, whether that is a block or a semicolon, and the
        // method returns null.
        ModifyUtil.DeleteChild(firstChild);
        return null;
      }
      // The child after the right parenthesis is neither a block nor a semicolon, so param is
      // inserted before that child, which is kept.
      return ((IBlock)(ModifyUtil.AddChildBefore(firstChild, (ITreeNode)(param))));
    }
  }
  /// <summary>
  /// Modifiers can only be preceded by attributes, so this walk checks nothing further and never
  /// rejects the header.
  /// </summary>
  public virtual IModifiersListNode SetModifiersList(IModifiersListNode param)
  {
    using(JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
    {
      TreeElement anchor = null;
      TreeElement firstChild = GetNextFilteredChild(anchor);
      if ((firstChild != null) && (firstChild.type == (short)(174)))
      {
        anchor = firstChild;
      }
      firstChild = GetNextFilteredChild(anchor);
      if (firstChild == null)
      {
        return ((IModifiersListNode)(ModifyUtil.AddChildAfter(this, anchor, param)));
      }
      // An existing modifiers list is replaced by param, or deleted when param is null; otherwise
      // param is inserted before whatever child sits in that slot.
      if (firstChild.type == (short)(236))
      {
        if (param != null)
        {
          return ((IModifiersListNode)(ModifyUtil.ReplaceChild(firstChild, param)));
        }
        ModifyUtil.DeleteChild(firstChild);
        return null;
      }
      return ((IModifiersListNode)(ModifyUtil.AddChildBefore(firstChild, param)));
    }
  }
  /// <summary>
  /// Walks the required header through the left parenthesis, then places the parameter list in the
  /// slot after it.
  /// </summary>
  public virtual IFormalParameterListNode SetParameterDeclarationsList(IFormalParameterListNode param)
  {
    using(JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
    {
      TreeElement anchor = null;
      TreeElement firstChild = GetNextFilteredChild(anchor);
      if ((firstChild != null) && (firstChild.type == (short)(174)))
      {
        anchor = firstChild;
      }
      firstChild = GetNextFilteredChild(anchor);
      if ((firstChild != null) && (firstChild.type == (short)(236)))
      {
        anchor = firstChild;
      }
      firstChild = GetNextFilteredChild(anchor);
      if ((firstChild == null) || (firstChild.type != (short)(267)))
      {
        return null;
      }
      anchor = firstChild;
      firstChild = GetNextFilteredChild(anchor);
      if ((firstChild == null) || (firstChild.type != (short)(55)))
      {
        return null;
      }
      anchor = firstChild;
      firstChild = GetNextFilteredChild(anchor);
      if (firstChild == null)
      {
        return null;
      }
      switch(firstChild.type)
      {
        case (short)(101):
        case (short)(102):
        case (short)(119):
        case (short)(120):
        case (short)(76):
        case (short)(35):
        case (short)(107):
        case (short)(108):
        case (short)(112):
        case (short)(109):
        case (short)(110):
        case (short)(111):
        case (short)(122):
        case (short)(121):
        case (short)(113):
        case (short)(116):
        case (short)(99):
        case (short)(100):
        case (short)(115):
        case (short)(114):
        case (short)(105):
        case (short)(106):
          anchor = firstChild;
          break;
        default:
          return null;
      }
      firstChild = GetNextFilteredChild(anchor);
      if ((firstChild == null) || (firstChild.type != (short)(89)))
      {
        return null;
      }
      anchor = firstChild;
      firstChild = GetNextFilteredChild(anchor);
      // If no child follows the left parenthesis, param is appended after it.
      if (firstChild == null)
      {
        return ((IFormalParameterListNode)(ModifyUtil.AddChildAfter(this, anchor, param)));
      }
      // Only a child of the parameter-list type is replaced or deleted. For "( )" the right
      // parenthesis is kept, and param goes before it.
      if (firstChild.type == (short)(219))
      {
        if (param != null)
        {
          return ((IFormalParameterListNode)(ModifyUtil.ReplaceChild(firstChild, param)));
        }
        ModifyUtil.DeleteChild(firstChild);
        return null;
      }
      return ((IFormalParameterListNode)(ModifyUtil.AddChildBefore(firstChild, param)));
    }
  }
  /// <summary>
  /// Only the optional attributes and modifiers are skipped, so the type slot is whatever child
  /// comes next.
  /// </summary>
  public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param)
  {
    using(JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
    {
      TreeElement anchor = null;
      TreeElement firstChild = GetNextFilteredChild(anchor);
      if ((firstChild != null) && (firstChild.type == (short)(174)))
      {
        anchor = firstChild;
      }
      firstChild = GetNextFilteredChild(anchor);
      if ((firstChild != null) && (firstChild.type == (short)(236)))
      {
        anchor = firstChild;
      }
      firstChild = GetNextFilteredChild(anchor);
      if (firstChild == null)
      {
        return ((ITypeUsageNode)(ModifyUtil.AddChildAfter(this, anchor, param)));
      }
      // Only a child of the type-usage type is replaced or deleted; any other child, such as the
      // keyword, keeps its place and param is inserted before it.
      if (firstChild.type == (short)(267))
      {
        if (param != null)
        {
          return ((ITypeUsageNode)(ModifyUtil.ReplaceChild(firstChild, param)));
        }
        ModifyUtil.DeleteChild(firstChild);
        return null;
      }
      return ((ITypeUsageNode)(ModifyUtil.AddChildBefore(firstChild, param)));
    }
  }
  public override string ToString()
  {
    // Returns the interface name whatever the node contains.
    return "ISignOperatorDeclaration";
  }

  // Properties
  public IAttributeSectionListNode AttributesInternal
  { get {
    // Null when the declaration has no attribute list.
    return ((IAttributeSectionListNode)(this.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES)));
  } }
  public IBlock Body
  { get {
    return ((IBlock)(this.FindChildByRole(ChildRole.CSHARP_BLOCK)));
  } }
  public ITokenNode LPar
  { get {
    return ((ITokenNode)(this.FindChildByRole(ChildRole.CSHARP_LPAR)));
  } }
  public ITokenNode OperatorKeyword
  { get {
    return ((ITokenNode)(this.FindChildByRole(KEYWORD)));
  } }
  public ITokenNode OperatorSign
  { get {
    // Whichever of the sign token types the declaration holds.
    return ((ITokenNode)(this.FindChildByRole(OPERATOR_SIGN)));
  } }
  public IFormalParameterListNode ParameterDeclarationsList
  { get {
    return ((IFormalParameterListNode)(this.FindChildByRole(PARAMETERS)));
  } }
  public ITokenNode RPar
  { get {
    return ((ITokenNode)(this.FindChildByRole(ChildRole.CSHARP_RPAR)));
  } }
  public ITokenNode Semicolon
  { get {
    return ((ITokenNode)(this.FindChildByRole(ChildRole.CSHARP_SEMICOLON)));
  } }
  public ITypeUsageNode TypeUsage
  { get {
    return ((ITypeUsageNode)(this.FindChildByRole(ChildRole.CSHARP_TYPE)));
  } }
  /// <summary>
  /// Flattens nested nodes. For each child of the attribute list with role value 35, it takes that
  /// child's role-38 child and collects the role-35 children found there. With no attribute list,
  /// the result is an empty array.
  /// </summary>
  public IAttribute[] Attributes
  { get {
    CompositeElement parent = this;
    ArrayList res = new ArrayList();
    CompositeElement attr = ((CompositeElement)(parent.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES)));
    if(attr != null)
    {
      foreach(CompositeElement attrSect in attr.FindChildrenByRole(unchecked((ChildRole)(35))))
      {
        CompositeElement attrs = ((CompositeElement)(attrSect.FindChildByRole(unchecked((ChildRole)(38)))));
        if(attrs != null)
        {
          foreach(TreeElement attr1 in attrs.FindChildrenByRole(unchecked((ChildRole)(35))))
          {
            res.Add(attr1);
          }
        }
      }
    }
    // ArrayList.ToArray with a type throws InvalidCastException if any collected element is not an
    // IAttribute.
    return ((IAttribute[])(res.ToArray(typeof(IAttribute))));
  } }
  public ITokenNode[] ModifiersInternal
  { get {
    CompositeElement parent = this;
    // When there is no modifiers node, this shared empty array is returned rather than null.
    ITokenNode[] res = Psi.EmptyArrays.EMPTY_ITokenNode;
    CompositeElement modifiersNode = ((CompositeElement)(parent.FindChildByRole(MODIFIERS)));
    if(modifiersNode != null)
    {
      res = ((ITokenNode[])(modifiersNode.FindChildrenByRole(unchecked((ChildRole)(35)), res)));
    }
    return res;
  } }
  public IModifiersListNode ModifiersList
  { get {
    CompositeElement parent = this;
    IModifiersListNode res = null;
    TreeElement modifiersNode = parent.FindChildByRole(MODIFIERS);
    if(modifiersNode != null)
    {
      res = ((IModifiersListNode)(modifiersNode));
    }
    return res;
  } }
  /// <summary>
  /// Looks up the same OPERATOR_SIGN role as OperatorSign, so both return the same child or null.
  /// </summary>
  public ITokenNode OperationSign
  { get {
    CompositeElement parent = this;
    ITokenNode res = null;
    TreeElement sign = parent.FindChildByRole(OPERATOR_SIGN);
    if(sign != null)
    {
      res = ((ITokenNode)(sign));
    }
    return res;
  } }
  public IParameterDeclaration[] ParameterDeclarations
  { get {
    CompositeElement parent = this;
    // When there is no parameter list, this shared empty array is returned. Otherwise the
    // parameter declarations are the list's children with role value 25.
    IParameterDeclaration[] res = Psi.EmptyArrays.EMPTY_IParameterDeclaration;
    CompositeElement parameterDeclarationsNode = ((CompositeElement)(parent.FindChildByRole(PARAMETERS)));
    if(parameterDeclarationsNode != null)
    {
      res = ((IParameterDeclaration[])(parameterDeclarationsNode.FindChildrenByRole(unchecked((ChildRole)(25)), res)));
    }
    return res;
  } }}
}
