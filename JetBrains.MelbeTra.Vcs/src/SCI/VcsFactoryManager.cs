/*
 * Shell-wide registry that maps a VcsId to the factory that builds providers for it. Each id
 * registers one factory. CreateProvider looks up the id and asks that factory for a provider for
 * the given solution. It returns null when no factory is registered for the id. Lookups work
 * because VcsId compares and hashes by its string.
 */
using System.Collections;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  /// <summary>
  /// Responsive mapping VcsId to IVcsFactory and creating IVcsProvider.
  /// </summary>
  [ShellComponentImplementation]
  [ShellComponentInterface(ProgramConfigurations.VSADDIN_UT)]
  public class VcsFactoryManager : 
    IShellComponent
  {
    public static VcsFactoryManager Instance
    {
      get
      {
        return (VcsFactoryManager) Shell.Shell.Instance.
          GetComponent(typeof(VcsFactoryManager));
      }
    }

    private Hashtable myIdToFactory = new Hashtable();
    
    public void RegisterFactory(VcsId id, IVcsFactory factory)
    {
      // Registering the same id twice trips this assertion.
      Logger.Assert(!myIdToFactory.ContainsKey(id));
      myIdToFactory[id] = factory;
    }
    
    public IVcsProvider CreateProvider(VcsId id, ISolution solution)
    {
      if (!myIdToFactory.ContainsKey(id))
        return null;

      return ((IVcsFactory) myIdToFactory[id]).CreateProvider(solution);
    }

    /// <summary> Initialization. </summary>
    public void Init()
    {
    }

    public void Dispose()
    {
    }
  }
}
