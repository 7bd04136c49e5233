using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// The parsed C# file: the root the parser builds (ElementType.FILE) and the IFile the PSI
  /// manager hands out for a project item.
  /// </summary>
  internal class File : FileStub, IFile, IFileNode
  {
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitFile(this);
    }

    public IProjectItem ProjectItem
    {
      get { return myProjectItem; }
    }

    public IProject GetProject()
    {
      return myProjectItem == null ? null : myProjectItem.GetProject();
    }

    public IFile ReParse(TextRange modifiedRange, string text)
    {
      return ((Impl.PsiManagerImpl) GetManager()).ReParse(this, modifiedRange, text);
    }

    /// <summary>
    /// A file is the outermost holder.
    /// </summary>
    public ITypeAndNamespaceHolder ContainingTypeAndNamespaceHolder
    {
      get { return null; }
    }

    public ITopLevelDeclarationsRange GetAllDeclarationsRange()
    {
      return new TopLevelDeclarationsRange(TreeRange.Build(FirstChild, LastChild));
    }

    public ITopLevelDeclarationsRange GetDeclarationsRange(TextRange textRange)
    {
      ITreeNode first = null, last = null;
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

    public ITopLevelDeclarationsRange GetDeclarationsRange(IDeclaration first, IDeclaration last)
    {
      return new TopLevelDeclarationsRange(TreeRange.Build((ITreeNode) first, (ITreeNode) last));
    }

    public void RemoveDeclarationsRange(ITopLevelDeclarationsRange range)
    {
      ModifyUtil.DeleteChildRange(((TopLevelDeclarationsRange) range).TreeRange);
    }

    public ITopLevelDeclarationsRange AddDeclarationsRangeAfter(ITopLevelDeclarationsRange range, IElement anchor)
    {
      return new TopLevelDeclarationsRange(ModifyUtil.AddChildRangeAfter((ITreeNode) anchor, ((TopLevelDeclarationsRange) range).TreeRange));
    }

    public ITopLevelDeclarationsRange AddDeclarationsRangeBefore(ITopLevelDeclarationsRange range, IElement anchor)
    {
      return new TopLevelDeclarationsRange(ModifyUtil.AddChildRangeBefore((ITreeNode) anchor, ((TopLevelDeclarationsRange) range).TreeRange));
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
      for (ITreeNode child = holder.FirstChild; child != null; child = child.NextSibling)
      {
        ITypeDeclaration typeDeclaration = child as ITypeDeclaration;
        if (typeDeclaration != null && SharedImplUtil.GetQualifiedNameWithCache(typeDeclaration) == name)
          return typeDeclaration;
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
      System.Collections.ArrayList result = new System.Collections.ArrayList();
      CollectNamespaces(this, qualifiedName, result);
      return (INamespaceDeclaration[]) result.ToArray(typeof (INamespaceDeclaration));
    }

    private static void CollectNamespaces(ITreeNode holder, string name, System.Collections.ArrayList result)
    {
      for (ITreeNode child = holder.FirstChild; child != null; child = child.NextSibling)
      {
        INamespaceDeclaration declaration = child as INamespaceDeclaration;
        if (declaration != null && declaration.QualifiedName == name)
          result.Add(declaration);
        if (child is INamespaceDeclaration || child is INamespaceBodyNode)
          CollectNamespaces(child, name, result);
      }
    }
  }
}
