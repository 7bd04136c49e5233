using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Root of a parsed file. Holds what the nodes below ask the root for: the manager, the token
  /// buffer the file was lexed into, the project item it was read from and a cache of the qualified
  /// names of its declarations.
  /// </summary>
  public abstract class FileElement : CompositeElement, IFile
  {
    private PsiManager myManager;
    private TokenBuffer myTokenBuffer;
    protected internal IProjectItem myProjectItem;
    private Hashtable myQualifiedNames;

    protected FileElement(short type) : base(type)
    {
    }

    public override PsiManager GetManager()
    {
      if (myManager == null && parent != null)
        return parent.GetManager();
      return myManager;
    }

    public void SetManager(PsiManager manager)
    {
      myManager = manager;
    }

    /// <summary>
    /// A file of a project item is valid while its manager still holds it for that item; a file
    /// put inside another tree follows that tree.
    /// </summary>
    public override bool IsValid()
    {
      if (parent != null)
        return parent.IsValid();
      PsiManager manager = GetManager();
      if (manager == null)
        return false;
      return ProjectItem == null || manager.IsValid(this);
    }

    /// <summary>
    /// Null once the file's text is no longer kept; the chameleons then lex their text afresh.
    /// </summary>
    public TokenBuffer TokenBuffer
    {
      get { return myTokenBuffer; }
      set { myTokenBuffer = value; }
    }

    public CachingLexer CachingLexer
    {
      get { return myTokenBuffer == null ? null : myTokenBuffer.CreateLexer(); }
    }

    public string GetCachedQualifiedName(IDeclaration declaration)
    {
      if (myQualifiedNames == null)
        return null;
      return (string) myQualifiedNames[declaration];
    }

    public void SetCachedQualifiedName(IDeclaration declaration, string name)
    {
      if (myQualifiedNames == null)
        myQualifiedNames = new Hashtable();
      myQualifiedNames[declaration] = name;
    }

    /// <summary>
    /// A change anywhere below makes the cached qualified names stale.
    /// </summary>
    public override void SubTreeChanged()
    {
      myQualifiedNames = null;
      base.SubTreeChanged();
    }

    // The file members the parsed file gives.
    /// <summary>
    /// The tree holds the document's whole text, so its offsets are the document's.
    /// </summary>
    public TextRange GetDocumentRange(TextRange treeRange)
    {
      return treeRange;
    }

    public abstract IProjectItem ProjectItem { get; }
    public abstract IProject GetProject();
    public abstract IFile ReParse(TextRange modifiedRange, string text);
    public abstract ITypeAndNamespaceHolder ContainingTypeAndNamespaceHolder { get; }
    public abstract IUsingDirective[] Imports { get; }
    public abstract ITypeDeclaration[] TypeDeclarations { get; }
    public abstract INamespaceDeclaration[] NamespaceDeclarations { get; }
    public abstract IUsingDirective AddImportBefore(IUsingDirective param, IUsingDirective anchor);
    public abstract IUsingDirective AddImportAfter(IUsingDirective param, IUsingDirective anchor);
    public abstract void RemoveImport(IUsingDirective param);
    public abstract ITypeDeclaration AddTypeDeclarationBefore(ITypeDeclaration param, ITypeDeclaration anchor);
    public abstract ITypeDeclaration AddTypeDeclarationAfter(ITypeDeclaration param, ITypeDeclaration anchor);
    public abstract void RemoveTypeDeclaration(ITypeDeclaration param);
    public abstract INamespaceDeclaration AddNamespaceDeclarationBefore(INamespaceDeclaration param, INamespaceDeclaration anchor);
    public abstract INamespaceDeclaration AddNamespaceDeclarationAfter(INamespaceDeclaration param, INamespaceDeclaration anchor);
    public abstract void RemoveNamespaceDeclaration(INamespaceDeclaration param);
    public abstract ITopLevelDeclarationsRange GetAllDeclarationsRange();
    public abstract ITopLevelDeclarationsRange GetDeclarationsRange(TextRange textRange);
    public abstract ITopLevelDeclarationsRange GetDeclarationsRange(IDeclaration first, IDeclaration last);
    public abstract void RemoveDeclarationsRange(ITopLevelDeclarationsRange range);
    public abstract ITopLevelDeclarationsRange AddDeclarationsRangeAfter(ITopLevelDeclarationsRange range, IElement anchor);
    public abstract ITopLevelDeclarationsRange AddDeclarationsRangeBefore(ITopLevelDeclarationsRange range, IElement anchor);
  }
}
