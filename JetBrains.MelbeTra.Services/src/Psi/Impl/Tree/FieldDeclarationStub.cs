using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// One field of a field declaration ("a = 1" of "private int a = 1, b;"): the name, the '=' and
  /// the initializer. The attributes, modifiers and type belong to the enclosing multiple
  /// declaration and are read from it.
  /// </summary>
  internal abstract class FieldDeclarationStub : TypeMemberDeclarationBase, IFieldDeclarationNode, IModifiersListOwnerNode
  {
    public const ChildRole ASSN_SIGN = (ChildRole) 36;

    protected FieldDeclarationStub() : base(ElementType.FIELD_DECLARATION)
    {
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      if (child.type == CSharpTokenType.IDENTIFIER)
        return ChildRole.CSHARP_NAME;
      if (child.type == CSharpTokenType.EQ)
        return ASSN_SIGN;
      // The variable initializer kinds, as in a local variable declarator.
      switch (child.type)
      {
        case 168:
        case 208:
        case 274:
        case 280:
          return ChildRole.CSHARP_INITIALIZER;
      }
      return ChildRole.NONE;
    }

    public IIdentifierNode NameInternal
    {
      get { return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME); }
    }

    public ITokenNode AssignmentSign
    {
      get { return (ITokenNode) FindChildByRole(ASSN_SIGN); }
    }

    public ITokenNode EquivalenceSign
    {
      get { return AssignmentSign; }
    }

    public IVariableInitializer Initial
    {
      get { return (IVariableInitializer) FindChildByRole(ChildRole.CSHARP_INITIALIZER); }
    }

    /// <summary>
    /// Replaces the initializer, or removes it (with its '=') for null. A field without an
    /// initializer gets "= param" after its name.
    /// </summary>
    public virtual IVariableInitializer SetInitial(IVariableInitializer param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement old = FindChildByRole(ChildRole.CSHARP_INITIALIZER);
        if (param == null)
        {
          if (old != null)
          {
            TreeElement sign = FindChildByRole(ASSN_SIGN);
            ModifyUtil.DeleteChild(old);
            if (sign != null)
              ModifyUtil.DeleteChild(sign);
          }
          return null;
        }
        if (old != null)
          return (IVariableInitializer) ModifyUtil.ReplaceChild(old, param.ToTreeNode());
        if (FindChildByRole(ASSN_SIGN) == null)
        {
          TreeElement name = FindChildByRole(ChildRole.CSHARP_NAME);
          if (name == null)
            return null;
          ModifyUtil.AddChildAfter(this, name, TreeElementFactory.CreateLeafElement(CSharpTokenType.EQ));
        }
        return (IVariableInitializer) ModifyUtil.AddChildAfter(this, FindChildByRole(ASSN_SIGN), param.ToTreeNode());
      }
    }

    /// <summary>
    /// The multiple declaration this field is a declarator of, or null.
    /// </summary>
    public MultipleFieldDeclarationStub DeclarationInternal
    {
      get
      {
        MultipleFieldDeclarationStub multiple = parent as MultipleFieldDeclarationStub;
        if (multiple == null || multiple.GetChildRole(this) != MultipleFieldDeclarationStub.DECLARATOR)
          return null;
        return multiple;
      }
    }

    public IMultipleDeclarationNode MultipleDeclaration
    {
      get { return DeclarationInternal; }
    }

    public ITypeUsageNode TypeUsage
    {
      get { return DeclarationInternal == null ? null : DeclarationInternal.TypeUsage; }
    }

    /// <summary>
    /// The name of the field's type, when the type is written as a name.
    /// </summary>
    public IReferenceName ScalarTypeName
    {
      get
      {
        CompositeElement typeUsage = TypeUsage as CompositeElement;
        if (typeUsage == null)
          return null;
        return typeUsage.FindChildByRole(ChildRole.CSHARP_TYPE) as IReferenceName;
      }
    }

    public IReferenceName SetScalarTypeName(IReferenceName param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        IReferenceName old = ScalarTypeName;
        if (old == null)
          return null;
        return (IReferenceName) ModifyUtil.ReplaceChild(old.ToTreeNode(), param.ToTreeNode()).ToElement();
      }
    }

    public IModifiersListNode ModifiersList
    {
      get { return DeclarationInternal == null ? null : DeclarationInternal.ModifiersList; }
    }

    public IModifiersListNode SetModifiersList(IModifiersListNode param)
    {
      return DeclarationInternal == null ? null : DeclarationInternal.SetModifiersList(param);
    }

    /// <summary>
    /// The attributes of the multiple declaration, shared by all its fields.
    /// </summary>
    public IAttribute[] Attributes
    {
      get
      {
        ArrayList list = new ArrayList();
        IAttributeSectionListNode sections = DeclarationInternal == null ? null : DeclarationInternal.Attributes;
        if (sections != null)
          foreach (IAttributeNode attribute in sections.Attributes)
            list.Add(attribute);
        return (IAttribute[]) list.ToArray(typeof (IAttribute));
      }
    }

    public override string ToString()
    {
      return "IFieldDeclaration";
    }
  }
}
