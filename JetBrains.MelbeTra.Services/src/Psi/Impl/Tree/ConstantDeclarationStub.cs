using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// One constant of a constant field declaration ("A = 1" of "const int A = 1, B = 2;"): the name,
  /// the '=' and the value. The attributes, modifiers and type belong to the enclosing multiple
  /// declaration and are read from it.
  /// </summary>
  internal abstract class ConstantDeclarationStub : TypeMemberDeclarationBase, IConstantDeclarationNode, IModifiersListOwnerNode
  {
    public const ChildRole ASSN_SIGN = (ChildRole) 36;

    protected ConstantDeclarationStub() : base(ElementType.CONSTANT_DECLARATION)
    {
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      if (child.type == CSharpTokenType.IDENTIFIER)
        return ChildRole.CSHARP_NAME;
      if (child.type == CSharpTokenType.EQ)
        return ASSN_SIGN;
      if (child.type < ElementBitsets.EXPRESSION_BIT_SET.Length && ElementBitsets.EXPRESSION_BIT_SET[child.type])
        return ChildRole.CSHARP_CONSTANT_EXPRESSION;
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

    public IExpression ValueExpression
    {
      get { return (IExpression) FindChildByRole(ChildRole.CSHARP_CONSTANT_EXPRESSION); }
    }

    public IExpression SetValueExpression(IExpression param)
    {
      return (IExpression) ChildRoleUtil.SetChildByRole(this, ChildRole.CSHARP_CONSTANT_EXPRESSION, param == null ? null : param.ToTreeNode(),
        new ChildRole[] { ChildRole.CSHARP_NAME, ASSN_SIGN, ChildRole.CSHARP_CONSTANT_EXPRESSION });
    }

    /// <summary>
    /// The multiple declaration this constant is a declarator of, or null.
    /// </summary>
    public MultipleConstantDeclarationStub DeclarationInternal
    {
      get
      {
        MultipleConstantDeclarationStub multiple = parent as MultipleConstantDeclarationStub;
        if (multiple == null || multiple.GetChildRole(this) != MultipleConstantDeclarationStub.DECLARATOR)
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
    /// The name of the constant's type, when the type is written as a name.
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
    /// The attributes of the multiple declaration, shared by all its constants.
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
      return "IConstantDeclaration";
    }
  }
}
