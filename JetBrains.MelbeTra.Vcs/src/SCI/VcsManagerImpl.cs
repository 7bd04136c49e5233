/*
 * Tracks which provider serves each open project in a solution. ProjectOpened creates at most one
 * provider per VcsId through VcsFactoryManager. It registers that provider as a change dependency
 * and maps the project to it. ProjectClosed unmaps the project and releases the provider once no
 * other project uses it. Items of unmapped projects get NullVcsProvider. Before files are made
 * writable, the read-only ones are grouped by provider, and each provider is asked to make its
 * group writable.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  [SolutionComponentImplementation]
  internal class VcsManagerImpl : VcsManager, ISolutionComponent
  {
    private readonly ISolution mySolution;

    /// <summary>
    /// One provider per VcsId, shared by every project that has that id.
    /// </summary>
    private Hashtable myIdToProviders = new Hashtable();
    /// <summary>
    /// Maps each project to its provider. Values repeat when several projects share an id.
    /// </summary>
    private Hashtable myProjectToProvider = new Hashtable();

    public VcsManagerImpl(ISolution solution)
    {
      mySolution = solution;
    }

    public override IVcsProvider GetProvider(IProjectItem item)
    {
      IProject project = item.GetProject();
      if (! myProjectToProvider.Contains(project))
        return NullVcsProvider.Instance;

      return (IVcsProvider) myProjectToProvider[project];
    }

    public void ProjectOpened(ProjectVcsSettingsController controller)
    {
      VcsId id = controller.Id;
      // A project whose settings give no id stays unmapped, so its items fall back to
      // NullVcsProvider.
      if (id == null)
        return;

      // The first project with this id creates the provider and adds it as a change dependency. If
      // no factory is registered for the id, nothing is stored and the project stays unmapped.
      if (!myIdToProviders.Contains(id))
      {
        IVcsProvider provider = VcsFactoryManager.Instance.CreateProvider(id, controller.Project.GetSolution());
        if (provider != null)
        {
          ChangeManager.Instance.AddDependency(this, provider.ChangeProvider);
          myIdToProviders[id] = provider;
        }
      }

      if (myIdToProviders.Contains(id))
      {
        myProjectToProvider[controller.Project] = myIdToProviders[id];
      }
    }

    public void ProjectClosed(ProjectVcsSettingsController controller)
    {
      if (myProjectToProvider.ContainsKey(controller.Project))
      {
        IVcsProvider provider = (IVcsProvider) myProjectToProvider[controller.Project];
        myProjectToProvider.Remove(controller.Project);
        // The search over values acts as a reference count. The provider is torn down only when
        // the last project using it closes; for example, two projects on one id keep it alive
        // until both have closed.
        if (!myProjectToProvider.ContainsValue(provider))
        {
          ChangeManager.Instance.RemoveDependency(this, provider.ChangeProvider);
          // Removing by provider.Id depends on that id comparing equal to the one it was stored
          // under; VcsId equality compares strings.
          myIdToProviders.Remove(provider.Id);
          provider.OnBeforeClose();
        }
      }
    }

    public void AfterSolutionOpened()
    {
    }

    public void BeforeSolutionClosed()
    {
    }

    public void Init()
    {
      ChangeManager.Instance.RegisterChangeProvider(this);
      mySolution.MakingWritable += OnBeforeMadeWritable;
    }

    public void Dispose()
    {
      // Every project is expected to have closed, emptying both tables, before the component is
      // disposed.
      Logger.Assert(myProjectToProvider.Count == 0);
      Logger.Assert(myIdToProviders.Count == 0);

      mySolution.MakingWritable -= OnBeforeMadeWritable;
      ChangeManager.Instance.UnregisterChangeProvider(this);
    }

    #region IComplexChangeProvider implementation 

    public override IChangeProcessor GetChangeProcessor()
    {
      // Hashtable.Values is a live view, not a copy, so the processor sees the providers present
      // at the moment it runs.
      return new VcsChangeProcessor(this, myIdToProviders.Values);
    }

    #endregion
    
    void OnBeforeMadeWritable(BeforeMadeWritableEventArgs args)
    {
      Hashtable splitByProviders = SplitByProviders(args.GetFilesToMakeWritable());

      foreach (DictionaryEntry pair in splitByProviders)
      {
        IVcsProvider provider = (IVcsProvider) pair.Key;
        ArrayList itemsToCheckOut = (ArrayList) pair.Value;
        ArrayList FilesToCheckOut = new ArrayList();
        foreach (IProjectFile file in itemsToCheckOut)
        {
          // Only files that are still read-only are passed on. A provider with none is not called
          // at all.
          if (!file.IsWritable)
            FilesToCheckOut.Add(file);
        }
        if (FilesToCheckOut.Count > 0)
          provider.ProjectItemProvider.EnsureWritable((IProjectFile[])FilesToCheckOut.ToArray(typeof(IProjectFile)));
      }
    }

    Hashtable SplitByProviders(IProjectItem[] items)
    {
      Hashtable splitByProviders = new Hashtable();
      // Items are grouped by the provider GetProvider returns. Items of unmapped projects all land
      // under the shared NullVcsProvider.Instance.
      foreach ( IProjectItem item in items )
      {
        IVcsProvider provider = GetProvider(item);
        if ( !splitByProviders.ContainsKey(provider) )
          splitByProviders[provider] = new ArrayList();
        ((ArrayList) splitByProviders[provider]).Add(item);
      }
      return splitByProviders;
    }

    /// <summary>
    /// Change processor that does no work in the fast or per-unit steps. FinishProcessingChanges
    /// merges into one VcsStatusChange the VcsStatusChange that each provider's change provider
    /// recorded in the change map.
    /// </summary>
    private class VcsChangeProcessor : IChangeProcessor
    {
      private readonly VcsManagerImpl myManager;
      private readonly ICollection myVcsProviders;
      
      public VcsChangeProcessor(VcsManagerImpl manager, ICollection vcsProviders)
      {
        myManager = manager;
        myVcsProviders = vcsProviders;
      }
      
      public IChangeProvider ChangeProvider { get { return myManager; } }

      public IChange ExecuteFast(IChangeMap changeMap, out int timeEstimate)
      {
        timeEstimate = 0;
        return null;
      }

      public IChangeUnit[] ComputeChangeUnits(IChangeMap changeMap)
      {
        return new IChangeUnit[0];
      }

      public void ProcessChangeUnit(IChangeUnit changeUnit, IDictionary temporaryData) 
      {
      }

      public IChange FinishProcessingChanges(IChangeMap changeMap)
      {
        ArrayList deltas = new ArrayList();
        foreach (IVcsProvider provider in myVcsProviders) 
        {
          VcsStatusChange vcsStatusChange = (VcsStatusChange)changeMap.GetChange(provider.ChangeProvider);

          // Providers with no recorded change are skipped. If none has one, the result holds an
          // empty delta array.
          if (vcsStatusChange != null)
            deltas.AddRange(vcsStatusChange.GetVcsStatusChangeDeltas());
        }
        return new VcsStatusChange((VcsStatusChangeDelta[]) deltas.ToArray(typeof (VcsStatusChangeDelta)));
      }
    }
  }
}
