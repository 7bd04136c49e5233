using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Root of a parsed file. Holds what the nodes below ask the root for: the manager, the token
  /// buffer the file was lexed into, the project item it was read from and a cache of the qualified
  /// names of its declarations.
  /// </summary>
  public abstract class FileElement : CompositeElement
  {
    private PsiManager myManager;
    private TokenBuffer myTokenBuffer;
    internal IProjectItem myProjectItem;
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
  }
}
