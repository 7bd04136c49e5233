/*
 * The parsed C# file root resolves the names seen at file level, maps between tree ranges and
 * ranges in its project file's document, and edits its top-level contents. As a scope it gives the
 * symbol table the global-namespace declarations from the project's declarations cache and, after
 * the using list, the names that list imports. Imports, types and namespaces are added and removed
 * through the using list node or ChildRoleUtil. A declaration added after no anchor goes after the
 * header: the global attribute sections or the using list. Lookups by qualified name walk the tree
 * recursively, and the project comes from the project item, or from SetProject for a file without
 * one.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// The parsed C# file: the root the parser builds (ElementType.FILE) and the IFile the PSI
  /// manager hands out for a project item.
  /// </summary>
  internal class File : FileStub, IFile, IFileNode, IScope, CSharp.ICSharpFile
  {
    #region IScope

    /// <summary>
    /// The types and namespaces of the global namespace, from the project and what it references,
    /// are seen all over the file, below the names a namespace body brings.
    /// </summary>
    public void AddGlobalDeclarations(IWritableSymbolTable table, int level)
    {
      IProject project = GetProject();
      // Without a project there is no declarations cache to ask, so the file adds no global names.
      if (project == null)
        return;
      IDeclarationsCache cache = GetManager().GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, true));
      // Each declaration is added two levels below the given one; for example, called with level
      // 5, every global declaration lands at level 3.
      foreach (IDeclaredElementInfo declaration in cache.GetElementsAtQualifiedName(""))
        table.AddSymbol(declaration, this, level - 2);
    }

    /// <summary>
    /// Nothing is added before an element at file level; imported names start only after the using
    /// list.
    /// </summary>
    public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level)
    {
    }

    /// <summary>
    /// As in a namespace body, the names the using list imports are seen after it.
    /// </summary>
    public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level)
    {
      // Only the using list element itself triggers the imports, and Imports rebuilds the
      // directive array on each call.
      if (element.ToTreeNode() is IUsingListNode)
        ResolveUtil.AddImportedSymbols(table, this, Imports, level);
    }

    #endregion

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitCSharpFile(this);
    }

    public override IProjectItem ProjectItem
    {
      get { return myProjectItem; }
    }

    IProjectFile CSharp.ICSharpFile.ProjectItem
    {
      // The interface view narrows the item to a project file; any other kind of project item
      // reads as null here.
      get { return myProjectItem as IProjectFile; }
    }

    DocumentRange CSharp.ICSharpFile.GetDocumentRange(TextRange treeRange)
    {
      IProjectFile projectFile = myProjectItem as IProjectFile;
      // The tree range is used unchanged, since the tree's offsets are the document's, and is
      // paired with the project file; without a project file the range is invalid.
      return projectFile == null ? DocumentRange.InvalidRange : new DocumentRange(projectFile, GetDocumentRange(treeRange));
    }

    TextRange CSharp.ICSharpFile.Translate(DocumentRange documentRange)
    {
      IProjectFile projectFile = myProjectItem as IProjectFile;
      // The range's document is compared with the one a range at offset 0 of this file's project
      // file carries; only a match lets its text range be used as a tree range.
      if (projectFile == null || documentRange.Document != new DocumentRange(projectFile, 0).Document)
        return TextRange.InvalidRange;
      return documentRange.TextRange;
    }

    IElement CSharp.ICSharpFile.FindElementAt(TextRange range)
    {
      ITreeNode node = FindNodeAt(range);
      return node != null ? node.ToElement() : null;
    }

    /// <summary>
    /// The project of the file's project item; a temporary file made for a project has none and
    /// keeps the project itself.
    /// </summary>
    public override IProject GetProject()
    {
      return myProjectItem == null ? myProject : myProjectItem.GetProject();
    }

    /// <summary>
    /// Read only when the file has no project item.
    /// </summary>
    private IProject myProject;

    public void SetProject(IProject project)
    {
      myProject = project;
    }

    public override IFile ReParse(TextRange modifiedRange, string text)
    {
      // The cast throws InvalidCastException unless the manager is a PsiManagerImpl.
      return ((Impl.PsiManagerImpl) GetManager()).ReParse(this, modifiedRange, text);
    }

    /// <summary>
    /// A file is the outermost holder.
    /// </summary>
    public override ITypeAndNamespaceHolder ContainingTypeAndNamespaceHolder
    {
      get { return null; }
    }

    public override ITopLevelDeclarationsRange GetAllDeclarationsRange()
    {
      // Spans every child from first to last, using list and attribute sections included, not only
      // declarations.
      return new TopLevelDeclarationsRange(TreeRange.Build(FirstChild, LastChild));
    }

    public override ITopLevelDeclarationsRange GetDeclarationsRange(TextRange textRange)
    {
      ITreeNode first = null, last = null;
      // Only direct children that are declarations and lie wholly inside textRange count. With
      // declarations at 10–40 and 50–90 and a range of 0–60, first and last are both the first
      // one, since the second ends past 60. If none fits, both stay null.
      for (ITreeNode child = FirstChild; child != null; child = child.NextSibling)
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
      return new TopLevelDeclarationsRange(TreeRange.Build((ITreeNode) first, (ITreeNode) last));
    }

    public override ITopLevelDeclarationsRange GetDeclarationsRange(IDeclaration first, IDeclaration last)
    {
      return new TopLevelDeclarationsRange(TreeRange.Build((ITreeNode) first, (ITreeNode) last));
    }

    public override void RemoveDeclarationsRange(ITopLevelDeclarationsRange range)
    {
      // The range must be a TopLevelDeclarationsRange, as the methods here build, or the cast
      // throws.
      ModifyUtil.DeleteChildRange(((TopLevelDeclarationsRange) range).TreeRange);
    }

    public override ITopLevelDeclarationsRange AddDeclarationsRangeAfter(ITopLevelDeclarationsRange range, IElement anchor)
    {
      return new TopLevelDeclarationsRange(ModifyUtil.AddChildRangeAfter((ITreeNode) anchor, ((TopLevelDeclarationsRange) range).TreeRange));
    }

    public override ITopLevelDeclarationsRange AddDeclarationsRangeBefore(ITopLevelDeclarationsRange range, IElement anchor)
    {
      return new TopLevelDeclarationsRange(ModifyUtil.AddChildRangeBefore((ITreeNode) anchor, ((TopLevelDeclarationsRange) range).TreeRange));
    }

    public override IUsingDirective[] Imports
    {
      get
      {
        IUsingListNode usingList = ImportsList;
        // A file with no using list gives a new empty array, never null.
        if (usingList == null)
          return new IUsingDirective[0];
        IUsingDirectiveNode[] nodes = usingList.Imports;
        IUsingDirective[] result = new IUsingDirective[nodes.Length];
        for (int i = 0; i < nodes.Length; i++)
          result[i] = (IUsingDirective) nodes[i].ToElement();
        return result;
      }
    }

    public override ITypeDeclaration[] TypeDeclarations
    {
      // The empty array gives FindChildrenByRole the element type of the result.
      get { return (ITypeDeclaration[]) FindChildrenByRole(ChildRole.CSHARP_ATTR_TARGET_SPECIFIER, new ITypeDeclaration[0]); }
    }

    public override INamespaceDeclaration[] NamespaceDeclarations
    {
      get { return (INamespaceDeclaration[]) FindChildrenByRole(ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION, new INamespaceDeclaration[0]); }
    }

    /// <summary>
    /// With no anchor the directive goes last in the using list; a file without one gets a new
    /// list first.
    /// </summary>
    public override IUsingDirective AddImportBefore(IUsingDirective param, IUsingDirective anchor)
    {
      // The using list is made first when missing, so adding an import always succeeds in getting
      // a list to add to.
      IUsingListNode usingList = EnsureImportsList();
      return (IUsingDirective) usingList.AddImportBefore((IUsingDirectiveNode) param.ToTreeNode(), anchor == null ? null : (IUsingDirectiveNode) anchor.ToTreeNode()).ToElement();
    }

    /// <summary>
    /// With no anchor the directive goes first in the using list.
    /// </summary>
    public override IUsingDirective AddImportAfter(IUsingDirective param, IUsingDirective anchor)
    {
      IUsingListNode usingList = EnsureImportsList();
      return (IUsingDirective) usingList.AddImportAfter((IUsingDirectiveNode) param.ToTreeNode(), anchor == null ? null : (IUsingDirectiveNode) anchor.ToTreeNode()).ToElement();
    }

    public override void RemoveImport(IUsingDirective param)
    {
      ChildRoleUtil.Remove(param.ToTreeNode());
    }

    private IUsingListNode EnsureImportsList()
    {
      IUsingListNode usingList = ImportsList;
      // The list that SetImportsList returns is the one used afterwards.
      if (usingList == null)
        usingList = SetImportsList((IUsingListNode) Factory.createCompositeElement(ElementType.USING_LIST));
      return usingList;
    }

    public override ITypeDeclaration AddTypeDeclarationBefore(ITypeDeclaration param, ITypeDeclaration anchor)
    {
      return (ITypeDeclaration) ChildRoleUtil.AddBefore(this, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), ChildRole.NONE).ToElement();
    }

    public override ITypeDeclaration AddTypeDeclarationAfter(ITypeDeclaration param, ITypeDeclaration anchor)
    {
      // With no anchor the declaration goes after the header; when the file has neither attribute
      // sections nor a using list, the anchor passed on is null.
      return (ITypeDeclaration) ChildRoleUtil.AddAfter(this, param.ToTreeNode(), anchor == null ? LastHeaderChild : anchor.ToTreeNode(), ChildRole.NONE).ToElement();
    }

    public override void RemoveTypeDeclaration(ITypeDeclaration param)
    {
      ChildRoleUtil.Remove(param.ToTreeNode());
    }

    public override INamespaceDeclaration AddNamespaceDeclarationBefore(INamespaceDeclaration param, INamespaceDeclaration anchor)
    {
      return (INamespaceDeclaration) ChildRoleUtil.AddBefore(this, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), ChildRole.NONE).ToElement();
    }

    public override INamespaceDeclaration AddNamespaceDeclarationAfter(INamespaceDeclaration param, INamespaceDeclaration anchor)
    {
      return (INamespaceDeclaration) ChildRoleUtil.AddAfter(this, param.ToTreeNode(), anchor == null ? LastHeaderChild : anchor.ToTreeNode(), ChildRole.NONE).ToElement();
    }

    public override void RemoveNamespaceDeclaration(INamespaceDeclaration param)
    {
      ChildRoleUtil.Remove(param.ToTreeNode());
    }

    /// <summary>
    /// The using list or the last global attribute section: a declaration added first goes after
    /// them.
    /// </summary>
    private ITreeNode LastHeaderChild
    {
      get
      {
        IAttributeSectionNode[] sections = Sections;
        // In C# global attribute sections follow the using directives, so the last section is the
        // later of the two.
        if (sections.Length > 0)
          return sections[sections.Length - 1];
        return ImportsList;
      }
    }

    /// <summary>
    /// The type declaration with the given qualified name, searched through the namespaces and
    /// the nested types; null if the file declares none.
    /// </summary>
    public IElement FindElementByQualifiedName(string fullyQualifiedName)
    {
      return FindElementByQualifiedName(this, fullyQualifiedName);
    }

    private static IElement FindElementByQualifiedName(ITreeNode holder, string name)
    {
      // Depth-first in child order, and the first match wins; a declaration nested in a type is
      // found after that type's own name fails to match.
      for (ITreeNode child = holder.FirstChild; child != null; child = child.NextSibling)
      {
        ITypeDeclaration typeDeclaration = child as ITypeDeclaration;
        if (typeDeclaration != null && SharedImplUtil.GetQualifiedNameWithCache(typeDeclaration) == name)
          return typeDeclaration;
        // Statements and expressions are not entered, so method bodies and initializers are never
        // searched.
        if (child is CompositeElement && !(child is IStatement) && !(child is IExpression))
        {
          IElement found = FindElementByQualifiedName(child, name);
          if (found != null)
            return found;
        }
      }
      return null;
    }

    /// <summary>
    /// All namespace declarations of the file, nested ones included, that declare the given name.
    /// </summary>
    public INamespaceDeclaration[] FindByQualifiedName(string qualifiedName)
    {
      // Matches are gathered in tree order and then copied into a typed array, empty if none
      // match.
      System.Collections.ArrayList result = new System.Collections.ArrayList();
      CollectNamespaces(this, qualifiedName, result);
      return (INamespaceDeclaration[]) result.ToArray(typeof (INamespaceDeclaration));
    }

    private static void CollectNamespaces(ITreeNode holder, string name, System.Collections.ArrayList result)
    {
      for (ITreeNode child = holder.FirstChild; child != null; child = child.NextSibling)
      {
        INamespaceDeclaration declaration = child as INamespaceDeclaration;
        // A matching namespace is still descended into, so a nested declaration with the same
        // qualified name is collected too.
        if (declaration != null && declaration.QualifiedName == name)
          result.Add(declaration);
        // Only namespace declarations and their bodies are entered, which keeps the walk out of
        // type declarations.
        if (child is INamespaceDeclaration || child is INamespaceBodyNode)
          CollectNamespaces(child, name, result);
      }
    }
  }
}
