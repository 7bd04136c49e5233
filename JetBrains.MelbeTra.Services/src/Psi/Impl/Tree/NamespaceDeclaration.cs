/*
 * Implements a namespace declaration both as a tree node and as a declaration. Its names come from
 * the optional owner qualification plus the identifier. QualifiedName climbs the parents to prefix
 * the enclosing namespaces' names, and DeclaredElement uses that name to find the namespace
 * through the manager. Usings, types and nested namespaces are read and edited through the body,
 * cast to NamespaceBodyStub. Edits made directly here run under a write lock created from
 * IsPhysical().
 */
using System.Xml;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// A namespace declaration. Its declared element is the namespace of its qualified name; the
  /// using directives, nested namespaces and types it holds are the children of its body.
  /// </summary>
  internal class NamespaceDeclaration : NamespaceDeclarationStub, INamespaceDeclaration, IDeclarationNode
  {
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitNamespaceDeclaration(this);
    }

    /// <summary>
    /// The name as written, qualification included ("A.B.C").
    /// </summary>
    public string DeclaredName
    {
      get { return SharedImplUtil.DeclaredName(OwnerQualification, NameInternal); }
    }

    /// <summary>
    /// The declared name prefixed by the names of the enclosing namespace declarations.
    /// </summary>
    public string QualifiedName
    {
      get
      {
        INamespaceDeclaration containing = ContainingNamespace;
        // The name is built recursively through each enclosing declaration: in "namespace A {
        // namespace B.C { } }" the inner one's container gives "A" and its DeclaredName is "B.C",
        // so the result is "A.B.C".
        return containing == null ? DeclaredName : containing.QualifiedName + "." + DeclaredName;
      }
    }

    public INamespaceDeclaration ContainingNamespace
    {
      get
      {
        // The search starts at the parent, so a declaration is never its own container, and only
        // the nearest enclosing namespace declaration is returned.
        for (CompositeElement node = parent; node != null; node = node.parent)
          if (node is INamespaceDeclaration)
            return (INamespaceDeclaration) node;
        return null;
      }
    }

    public ITypeAndNamespaceHolder ContainingTypeAndNamespaceHolder
    {
      get
      {
        for (CompositeElement node = parent; node != null; node = node.parent)
          if (node is ITypeAndNamespaceHolder)
            return (ITypeAndNamespaceHolder) node;
        return null;
      }
    }

    public IDeclaredElement DeclaredElement
    {
      // Looked up from the manager by qualified name on every call, so declarations with equal
      // qualified names ask for the same namespace.
      get { return GetManager().GetNamespace(QualifiedName); }
    }

    /// <summary>
    /// A new name replaces the whole written name, qualification included.
    /// </summary>
    public void SetName(string name)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        IOwnerQualificationNode qualification = OwnerQualification;
        string lastName = name;
        // Example "X.Y.Z": the last dot splits off "Z" as the identifier. The "X.Y" qualification
        // is taken from a declaration the element factory builds from the whole name, and it
        // replaces the old qualification or goes right after the namespace keyword. A name without
        // a dot removes any old qualification. A null name throws at LastIndexOf.
        int dot = name.LastIndexOf('.');
        if (dot >= 0)
        {
          lastName = name.Substring(dot + 1);
          INamespaceDeclaration declaration = GetManager().ElementFactory.CreateNamespaceDeclaration(name);
          IOwnerQualificationNode newQualification = ((NamespaceDeclaration) declaration).OwnerQualification;
          if (qualification != null)
            ModifyUtil.ReplaceChild(qualification, newQualification);
          else
            ModifyUtil.AddChildAfter(NamespaceKeyword, newQualification);
        }
        else if (qualification != null)
          ModifyUtil.DeleteChild(qualification);
        SharedImplUtil.ReplaceIdentifier(NameInternal, lastName);
      }
    }

    /// <summary>
    /// The qualified name minus the enclosing namespaces' part becomes the declared name.
    /// </summary>
    public void SetQualifiedName(string name)
    {
      // Only the enclosing qualified name followed by a dot is stripped: inside "A", "A.B.C"
      // becomes "B.C", while "X.Y" or "AB.C" is kept whole and set as the declared name.
      INamespaceDeclaration containing = ContainingNamespace;
      if (containing != null && name.StartsWith(containing.QualifiedName + "."))
        name = name.Substring(containing.QualifiedName.Length + 1);
      SetName(name);
    }

    public INamespaceDeclaration ReplaceBy(INamespaceDeclaration declaration)
    {
      using (WriteLockCookie.Create(IsPhysical()))
        return (INamespaceDeclaration) ModifyUtil.ReplaceChild(this, declaration.ToTreeNode()).ToElement();
    }

    public XmlNode GetXMLDoc(bool inherit)
    {
      return null;
    }

    public XmlNode GetXMLDescriptionSummary(bool inherit)
    {
      return null;
    }

    public TextRange GetNameRange()
    {
      IIdentifierNode name = NameInternal;
      if (name == null)
        return TextRange.InvalidRange;
      IOwnerQualificationNode qualification = OwnerQualification;
      // With a qualification, the range runs from the qualification's start to the identifier's
      // end, so for "B.C" it covers both parts. Without an identifier the range is invalid even if
      // a qualification exists.
      return qualification == null ? name.GetRange() : qualification.GetRange().Join(name.GetRange());
    }

    private NamespaceBodyStub BodyStub
    {
      // The as-cast gives null for a missing body or a body of another type. The readers below
      // then return empty arrays, but the edit and range methods use BodyStub directly and need a
      // body of this type.
      get { return Body as NamespaceBodyStub; }
    }

    public IUsingDirective[] Imports
    {
      get
      {
        IUsingListNode usingList = BodyStub == null ? null : BodyStub.ImportsList;
        if (usingList == null)
          return new IUsingDirective[0];
        IUsingDirectiveNode[] nodes = usingList.Imports;
        IUsingDirective[] result = new IUsingDirective[nodes.Length];
        for (int i = 0; i < nodes.Length; i++)
          result[i] = (IUsingDirective) nodes[i].ToElement();
        return result;
      }
    }

    public ITypeDeclaration[] TypeDeclarations
    {
      get
      {
        if (BodyStub == null)
          return new ITypeDeclaration[0];
        return (ITypeDeclaration[]) BodyStub.FindChildrenByRole(NamespaceBodyStub.TYPES, new ITypeDeclaration[0]);
      }
    }

    public INamespaceDeclaration[] NamespaceDeclarations
    {
      get
      {
        if (BodyStub == null)
          return new INamespaceDeclaration[0];
        return (INamespaceDeclaration[]) BodyStub.FindChildrenByRole(NamespaceBodyStub.NAMESPACES, new INamespaceDeclaration[0]);
      }
    }

    private IUsingListNode EnsureImportsList()
    {
      // When the body has no using list, an empty USING_LIST is created through Factory and
      // installed with SetImportsList, so the add methods always have a list; the list used is the
      // one SetImportsList returns.
      IUsingListNode usingList = BodyStub.ImportsList;
      if (usingList == null)
        usingList = BodyStub.SetImportsList((IUsingListNode) Factory.createCompositeElement(ElementType.USING_LIST));
      return usingList;
    }

    public IUsingDirective AddImportBefore(IUsingDirective param, IUsingDirective anchor)
    {
      return (IUsingDirective) EnsureImportsList().AddImportBefore((IUsingDirectiveNode) param.ToTreeNode(), anchor == null ? null : (IUsingDirectiveNode) anchor.ToTreeNode()).ToElement();
    }

    public IUsingDirective AddImportAfter(IUsingDirective param, IUsingDirective anchor)
    {
      return (IUsingDirective) EnsureImportsList().AddImportAfter((IUsingDirectiveNode) param.ToTreeNode(), anchor == null ? null : (IUsingDirectiveNode) anchor.ToTreeNode()).ToElement();
    }

    public void RemoveImport(IUsingDirective param)
    {
      ChildRoleUtil.Remove(param.ToTreeNode());
    }

    public ITypeDeclaration AddTypeDeclarationBefore(ITypeDeclaration param, ITypeDeclaration anchor)
    {
      // ChildRoleUtil receives the body, the node, the anchor or null, and a role. The role is
      // CSHARP_RBRACE here. AddTypeDeclarationAfter passes CSHARP_LBRACE instead and, with no
      // anchor, uses the using list as the anchor, which is itself null when the body has none.
      return (ITypeDeclaration) ChildRoleUtil.AddBefore(BodyStub, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), ChildRole.CSHARP_RBRACE).ToElement();
    }

    public ITypeDeclaration AddTypeDeclarationAfter(ITypeDeclaration param, ITypeDeclaration anchor)
    {
      return (ITypeDeclaration) ChildRoleUtil.AddAfter(BodyStub, param.ToTreeNode(), anchor == null ? (ITreeNode) BodyStub.ImportsList : anchor.ToTreeNode(), ChildRole.CSHARP_LBRACE).ToElement();
    }

    public void RemoveTypeDeclaration(ITypeDeclaration param)
    {
      ChildRoleUtil.Remove(param.ToTreeNode());
    }

    public INamespaceDeclaration AddNamespaceDeclarationBefore(INamespaceDeclaration param, INamespaceDeclaration anchor)
    {
      return (INamespaceDeclaration) BodyStub.AddNamespaceDeclarationNodeBefore((INamespaceDeclarationNode) param.ToTreeNode(), anchor == null ? null : (INamespaceDeclarationNode) anchor.ToTreeNode()).ToElement();
    }

    public INamespaceDeclaration AddNamespaceDeclarationAfter(INamespaceDeclaration param, INamespaceDeclaration anchor)
    {
      return (INamespaceDeclaration) BodyStub.AddNamespaceDeclarationNodeAfter((INamespaceDeclarationNode) param.ToTreeNode(), anchor == null ? null : (INamespaceDeclarationNode) anchor.ToTreeNode()).ToElement();
    }

    public void RemoveNamespaceDeclaration(INamespaceDeclaration param)
    {
      ChildRoleUtil.Remove(param.ToTreeNode());
    }

    /// <summary>
    /// The declarations range forms work on the children of the body.
    /// </summary>
    public ITopLevelDeclarationsRange GetAllDeclarationsRange()
    {
      // The range runs from the sibling after '{' to the sibling before '}', so the braces stay
      // out and everything between them is in.
      return new TopLevelDeclarationsRange(TreeRange.Build(BodyStub.LBrace.NextSibling, BodyStub.RBrace.PrevSibling));
    }

    public ITopLevelDeclarationsRange GetDeclarationsRange(TextRange textRange)
    {
      // Counts only direct children of the body that are declarations and lie wholly inside
      // textRange, with both ends inclusive; the range runs from the first of them to the last.
      // Example: declarations at 10-20 and 30-40 with textRange 5-35 give only the first. With no
      // match, both ends stay null.
      ITreeNode first = null, last = null;
      for (ITreeNode child = BodyStub.FirstChild; child != null; child = child.NextSibling)
      {
        if (!(child is IDeclaration))
          continue;
        TextRange range = child.GetRange();
        if (range.StartOffset >= textRange.StartOffset && range.EndOffset <= textRange.EndOffset)
        {
          if (first == null)
            first = child;
          last = child;
        }
      }
      return new TopLevelDeclarationsRange(TreeRange.Build(first, last));
    }

    public ITopLevelDeclarationsRange GetDeclarationsRange(IDeclaration first, IDeclaration last)
    {
      return new TopLevelDeclarationsRange(TreeRange.Build((ITreeNode) first, (ITreeNode) last));
    }

    public void RemoveDeclarationsRange(ITopLevelDeclarationsRange range)
    {
      // The range must be a TopLevelDeclarationsRange, as these methods return; any other
      // implementation fails the cast.
      using (WriteLockCookie.Create(IsPhysical()))
        ModifyUtil.DeleteChildRange(((TopLevelDeclarationsRange) range).TreeRange);
    }

    public ITopLevelDeclarationsRange AddDeclarationsRangeAfter(ITopLevelDeclarationsRange range, IElement anchor)
    {
      using (WriteLockCookie.Create(IsPhysical()))
        return new TopLevelDeclarationsRange(ModifyUtil.AddChildRangeAfter(anchor.ToTreeNode(), ((TopLevelDeclarationsRange) range).TreeRange));
    }

    public ITopLevelDeclarationsRange AddDeclarationsRangeBefore(ITopLevelDeclarationsRange range, IElement anchor)
    {
      using (WriteLockCookie.Create(IsPhysical()))
        return new TopLevelDeclarationsRange(ModifyUtil.AddChildRangeBefore(anchor.ToTreeNode(), ((TopLevelDeclarationsRange) range).TreeRange));
    }
  }
}
