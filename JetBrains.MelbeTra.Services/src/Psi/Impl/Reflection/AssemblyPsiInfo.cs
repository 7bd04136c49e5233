/*
 * Pairs a located assembly with its reflection PSI file, both fixed at construction. It also
 * collects the assembly references resolved for it; they are appended by AddResolvedReference and
 * read back as a typed array.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  /// <summary>
  /// Holds a located assembly, its PSI file, and the references resolved for it.
  /// </summary>
  internal class AssemblyPsiInfo
  {
    private ArrayList myResolvedReferences;
    private Psi.Impl.Caches.Assembly myAssembly;
    private Impl.Reflection.File myPsiFile;

    public AssemblyPsiInfo(Psi.Impl.Caches.Assembly locatedLibrary, Impl.Reflection.File psiFile)
    {
      myResolvedReferences = new ArrayList();
      myAssembly = locatedLibrary;
      myPsiFile = psiFile;
    }

    public bool AddResolvedReference(IAssemblyReference library)
    {
      // Re-creates the list if it is null. Every call appends, even an already added reference,
      // and always reports true.
      if (myResolvedReferences == null)
        myResolvedReferences = new ArrayList();
      myResolvedReferences.Add(library);
      return true;
    }

    public Impl.Reflection.File PsiFile
    {
      get
      {
        return myPsiFile;
      }
    }

    public Psi.Impl.Caches.Assembly LocatedAssembly
    {
      get
      {
        return myAssembly;
      }
    }

    /// <summary>
    /// Returns an empty array, never null.
    /// </summary>
    public IAssemblyReference[] GetResolvedReferences()
    {
      if (myResolvedReferences == null)
        return new IAssemblyReference[0];
      // ToArray copies into a new typed array on each call, so callers can change the result
      // without touching the stored list.
      return (IAssemblyReference[])myResolvedReferences.ToArray(typeof(IAssemblyReference));
    }
  }
}
