/*
 * Models an anonymous method expression as a tree node that also acts as its own declared element
 * and as a scope. GetChildRole gives roles only to the parameter list and the block, and the role
 * lookups in SignatureNode, BodyNode, Body and ParameterDeclarations depend on those roles.
 * ParameterDeclarations turns the parameter nodes into elements; AddGlobalDeclarations and
 * IsAssignableTo both read that array.
 */
using System.Xml;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// "delegate (int x) { ... }" (C# 2.0): the delegate keyword, the parameter list with its
  /// parentheses when it is written, and the body block. Its parameters are visible in the body,
  /// so it is a scope; it stands for the unnamed method it declares.
  /// </summary>
  internal class AnonymousMethodExpression : ExpressionBase, IAnonymousMethodExpression, IAnonymousMethodExpressionNode,
    IPrimaryExpressionNode, IUnaryExpressionNode, IScope, IDeclaredElement
  {
    public AnonymousMethodExpression() : base(ElementType.ANONYMOUS_METHOD_EXPRESSION)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitAnonymousMethodExpression(this);
    }

    /// <summary>
    /// The delegate keyword and the parentheses fall to NONE, so role lookups never return them.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case ElementType.FORMAL_PARAMETER_LIST:
          return ChildRole.CSHARP_PARAMETER_LIST;
        case ElementType.BLOCK:
          return ChildRole.CSHARP_BODY;
      }
      return ChildRole.NONE;
    }

    public IFormalParameterListNode SignatureNode
    {
      get { return (IFormalParameterListNode) FindChildByRole(ChildRole.CSHARP_PARAMETER_LIST); }
    }

    public IBlockNode BodyNode
    {
      get { return (IBlockNode) FindChildByRole(ChildRole.CSHARP_BODY); }
    }

    /// <summary>
    /// Reads the same child as BodyNode, cast to the element interface instead of the node
    /// interface.
    /// </summary>
    public IBlock Body
    {
      get { return (IBlock) FindChildByRole(ChildRole.CSHARP_BODY); }
    }

    public IParameterDeclaration[] ParameterDeclarations
    {
      get
      {
        // A left-out parameter list yields an empty array rather than null, so callers can count
        // and iterate without a check.
        IFormalParameterListNode signature = SignatureNode;
        if (signature == null)
          return new IParameterDeclaration[0];
        IParameterDeclarationNode[] nodes = signature.ParameterDeclarations;
        IParameterDeclaration[] result = new IParameterDeclaration[nodes.Length];
        // Each node is converted with ToElement, keeping the written order and count.
        for (int i = 0; i < nodes.Length; i++)
          result[i] = (IParameterDeclaration) nodes[i].ToElement();
        return result;
      }
    }

    /// <summary>
    /// An anonymous method has no type of its own; it converts to a delegate type.
    /// </summary>
    public override IType Type()
    {
      return GetManager().Predefined.Type.Unknown;
    }

    /// <summary>
    /// Any delegate type whose parameter count matches, or any delegate type when the parameter
    /// list is left out.
    /// </summary>
    public override bool IsAssignableTo(IType type)
    {
      IDeclaredType declaredType = type as IDeclaredType;
      IDelegate aDelegate = declaredType == null ? null : declaredType.GetTypeElement() as IDelegate;
      if (aDelegate == null)
        return false;
      // For example, "delegate (int x) {...}" matches a one-parameter delegate but not a
      // two-parameter one, while "delegate {...}" has no SignatureNode and matches both.
      return SignatureNode == null || aDelegate.Parameters.Length == ParameterDeclarations.Length;
    }

    #region IScope

    public void AddGlobalDeclarations(IWritableSymbolTable table, int level)
    {
      // Every parameter is declared scope-wide, so it resolves anywhere in the body; the before
      // and after hooks add nothing.
      foreach (IParameterDeclaration parameter in ParameterDeclarations)
        table.AddSymbol(parameter.DeclaredElement, this, level);
    }

    public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level)
    {
    }

    public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level)
    {
    }

    #endregion

    #region IDeclaredElement

    public IDeclaredElement DeclaredElement
    {
      // The expression stands as its own declared element.
      get { return this; }
    }

    public IDeclaration[] GetDeclarations()
    {
      return new IDeclaration[0];
    }

    public string ShortName
    {
      get { return "delegate"; }
    }

    public ISearchDomain GetAccessibilityDomain()
    {
      // Visibility is limited to a local domain built on this node.
      return new LocalAccessibilityDomain(this);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.METHOD;
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      // Visits as a plain declared element, not through VisitMethod, even though GetElementType
      // reports METHOD.
      visitor.VisitDeclaredElement(this);
    }

    public ITypeElement GetContainingType()
    {
      ITypeDeclaration declaration = GetContainingTypeDeclaration();
      // Null when the expression is not inside a type declaration.
      return declaration == null ? null : declaration.DeclaredElement;
    }

    public bool IsSynthetic() { return false; }

    public XmlNode GetXMLDoc(bool inherit)
    {
      return null;
    }

    public XmlNode GetXMLDescriptionSummary(bool inherit)
    {
      return null;
    }

    #endregion

    public override string ToString()
    {
      return "IAnonymousMethodExpression";
    }
  }
}
