/*
 * Keeps a dependency graph of change providers. When one provider reports a change, it runs every
 * provider that depends on it, directly or through others, and then notifies Changed subscribers.
 * A provider in that reachable set is run only after all its prerequisites in the set have been
 * visited. ChangeManagerImpl records each edge in two maps: one from a provider to what it depends
 * upon, and one from a provider to what depends on it. lock(this) guards those maps, while
 * myChangeLock serializes whole dispatches. The ordered list for each initiating provider is
 * cached until any registration or edge change replaces the cache. During a dispatch,
 * registration, edge edits and ExecuteAfterChange actions are queued and run when the dispatch
 * ends, and ChangeMap carries each provider's change to the providers run after it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.MelbeTra.Shell.Impl {
  [ShellComponentImplementation]
  public class ChangeManagerImpl : ChangeManager, IDependencyGraph {
    /// <summary>
    /// Maps each registered provider to a WeakList of the providers it depends upon, as read by
    /// GetDependsUponNodesList; its keys also act as the set of registered providers.
    /// </summary>
    private WeakToStrongHashtable myNodeToIncomingNodesMap = new WeakToStrongHashtable();
    /// <summary>
    /// Maps each provider to the WeakList of providers that depend on it; AddDependency,
    /// RemoveDependency and UnregisterChangeProvider keep it mirrored with the other map.
    /// </summary>
    private WeakToStrongHashtable myNodeToOutgoingNodesMap = new WeakToStrongHashtable();
    /// <summary>
    /// Actions queued by ExecuteAfterChange and the deferred registration and edge methods while a
    /// dispatch runs; drained by ExecutePendingActions.
    /// </summary>
    private ArrayList myActionsToExecuteAfterChange = new ArrayList();
    private ArrayList myChangedEventHandlers = new ArrayList();
    private long myEventCounter = 0;
    /// <summary>
    /// Maps an initiating provider to its ordered ArrayList of dependents; every registration or
    /// edge change replaces the whole table instead of patching it.
    /// </summary>
    private WeakToStrongHashtable myCachedProviderToAllDependentProviders = new WeakToStrongHashtable();
    /// <summary>
    /// Serializes whole OnProviderChanged dispatches, separately from lock(this), which guards the
    /// maps, the cache reference and the action queue.
    /// </summary>
    private readonly object myChangeLock = new object();

    // IDependencyGraph methods

    public IChangeProvider[] GetDependentNodes(IChangeProvider changeProvider) {
      WeakList incomingNodes = GetDependentNodesList(changeProvider);

      Logger.Assert(incomingNodes != null);
      return (IChangeProvider[]) incomingNodes.ToArray(typeof(IChangeProvider));
    }
    private WeakList GetDependentNodesList(IChangeProvider changeProvider) {
      lock (this) {
        return (WeakList) myNodeToOutgoingNodesMap[changeProvider];
      }
    }

    /// <summary>
    /// Returns the providers changeProvider depends upon, asserting that it is registered.
    /// </summary>
    public IChangeProvider[] GetDependsUponNodes(IChangeProvider changeProvider) {
      WeakList outgoingNodes = GetDependsUponNodesList(changeProvider);

      Logger.Assert(outgoingNodes != null);
      return (IChangeProvider[]) outgoingNodes.ToArray(typeof(IChangeProvider));
    }
    private WeakList GetDependsUponNodesList(IChangeProvider changeProvider) {
      lock (this) {
        return (WeakList) myNodeToIncomingNodesMap[changeProvider];
      }
    }

    /// <summary>
    /// Returns the first provider, in key enumeration order, that is not yet in removedNodes and
    /// whose prerequisites are all in removedNodes, or null if no such provider is left.
    /// </summary>
    private IChangeProvider FindNextNode(HashSet<IChangeProvider> removedNodes) {
      foreach (IChangeProvider provider in myNodeToOutgoingNodesMap.Keys) {
        if (removedNodes.Contains(provider))
          continue;

        IChangeProvider[] dependsUpon = GetDependsUponNodes(provider);

        bool canBeAdded = true;
        foreach (IChangeProvider dependUponProvider in dependsUpon)
          if (!removedNodes.Contains(dependUponProvider)) {
            canBeAdded = false;
            break;
        }

        if (canBeAdded)
          return provider;
      }
      return null;
    }

    /// <summary>
    /// Returns true when the graph has a cycle, by removing one prerequisite-free provider per
    /// registered provider. Example: with A depending on B, B is removed first and then A, giving
    /// false. If A and B depend on each other, FindNextNode finds neither and the result is true.
    /// </summary>
    private bool CheckCycles() {
      HashSet<IChangeProvider> removed = new HashSet<IChangeProvider>();
      for (int i=0; i < myNodeToIncomingNodesMap.Keys.Count; i++) {
        IChangeProvider provider = FindNextNode(removed);
        if (provider == null)
          return true;
        removed.Add(provider);
      }
      return false;
    }

    /// <summary>
    /// Depth-first collection of changeProvider and everything that transitively depends on it; the
    /// early return on seen nodes stops revisits through shared dependents and cycles.
    /// </summary>
    private void FindReachableNodes(IDependencyGraph dependencyGraph, IChangeProvider changeProvider, HashSet<IChangeProvider> reachable) {
      if (reachable.Contains(changeProvider))
        return;

      reachable.Add(changeProvider);

      IChangeProvider[] children = dependencyGraph.GetDependentNodes(changeProvider);
      foreach(IChangeProvider child in children)
        FindReachableNodes(dependencyGraph, child, reachable);
    }

    /// <summary>
    /// Walks dependents from a start node and hands each visited node the dependents that just
    /// became ready, so subclasses receive them in an order consistent with the dependencies inside
    /// myAllNodesToVisit.
    /// </summary>
    private abstract class MyGraphVisitor {
      private IDependencyGraph myDependencyGraph;
      private HashSet<IChangeProvider> myAllVisited = new HashSet<IChangeProvider>();
      private HashSet<IChangeProvider> myAllNodesToVisit;

      public MyGraphVisitor(IDependencyGraph dependencyGraph, HashSet<IChangeProvider> allNodesToVisit) {
        myDependencyGraph = dependencyGraph;
        myAllNodesToVisit = allNodesToVisit;
      }

      protected abstract void VisitProvider(IChangeProvider changeProvider, IChangeProvider[] dependentProviders);

      /// <summary>
      /// A dependent is ready only when each of its prerequisites inside myAllNodesToVisit has been
      /// visited; prerequisites outside that set do not hold it back.
      /// </summary>
      private IChangeProvider[] GetNextDependentNodes(IChangeProvider changeProvider) {
        IChangeProvider[] allDependent = myDependencyGraph.GetDependentNodes(changeProvider);

        ArrayList ready = new ArrayList(allDependent.Length);

        foreach(IChangeProvider provider in allDependent) {
          bool addToReady = true;

          IChangeProvider[] dependedUpon = myDependencyGraph.GetDependsUponNodes(provider);
          foreach(IChangeProvider dependent in dependedUpon) {
            if (myAllNodesToVisit.Contains(dependent)) {
              if (!myAllVisited.Contains(dependent)) {
                addToReady = false;
                break;
              }
            }
          }

          if (addToReady)
            ready.Add(provider);
        }

        return (IChangeProvider[]) ready.ToArray(typeof(IChangeProvider));
      }

      /// <summary>
      /// The node is marked visited before its ready list is computed, so it counts as visited when
      /// its own dependents are checked. Example: B and C depend on A, and D depends on both.
      /// Visiting A yields B and C. Visiting B skips D because C is unvisited. Visiting C yields D,
      /// giving B, C, D.
      /// </summary>
      public void VisitNode(IChangeProvider changeProvider) {
        if (myAllVisited.Contains(changeProvider))
          return;

        myAllVisited.Add(changeProvider);

        IChangeProvider[] next = GetNextDependentNodes(changeProvider);

        VisitProvider(changeProvider, next);

        foreach(IChangeProvider provider in next)
          VisitNode(provider);
      }
    }

    /// <summary>
    /// The constructor runs the whole traversal from initiatingProvider and appends each ready
    /// dependent to the caller's list; the initiating provider itself is never added.
    /// </summary>
    private class MyOrderProvidersHelper : MyGraphVisitor {
      private readonly ArrayList myOrderedChangeProviders;

      public MyOrderProvidersHelper(IDependencyGraph dependencyGraph, IChangeProvider initiatingProvider, HashSet<IChangeProvider> allNodesToVisit, ArrayList orderedChangeProcessors) : base (dependencyGraph, allNodesToVisit) {
        myOrderedChangeProviders = orderedChangeProcessors;
        VisitNode(initiatingProvider);
      }

      protected override void VisitProvider(IChangeProvider changeProvider, IChangeProvider[] dependentProviders) {
        foreach(IChangeProvider provider in dependentProviders)
          myOrderedChangeProviders.Add(provider);
      }
    }

    /// <summary>
    /// Captures a provider pair so that a bound Add or Remove can be queued through
    /// ExecuteAfterChange.
    /// </summary>
    private class AddRemoveDependencyHelper {
      public IChangeProvider Provider = null;
      public readonly ChangeManagerImpl ChangeManager;
      public IChangeProvider DependsUpon = null;

      public AddRemoveDependencyHelper(ChangeManagerImpl changeManager, IChangeProvider provider, IChangeProvider dependsUpon) {
        ChangeManager = changeManager;
        Provider = provider;
        DependsUpon = dependsUpon;
      }

      public void Add() {
        ChangeManager.AddDependency(Provider, DependsUpon);
      }

      public void Remove() {
        ChangeManager.RemoveDependency(Provider, DependsUpon);
      }
    }

    /// <summary>
    /// Captures a provider so that a bound Register or Unregister can be queued through
    /// ExecuteAfterChange.
    /// </summary>
    private class RegisterProviderHelper {
      public IChangeProvider Provider = null;
      public readonly ChangeManagerImpl ChangeManager;

      public RegisterProviderHelper(ChangeManagerImpl changeManager, IChangeProvider provider) {
        ChangeManager = changeManager;
        Provider = provider;
      }

      public void Register() {
        ChangeManager.RegisterChangeProvider(Provider);
      }

      public void Unregister() {
        ChangeManager.UnregisterChangeProvider(Provider);
      }
    }

    private bool myIsDispatchingEvent = false;

    /// <summary>
    /// Setting the flag makes registration, edge changes and ExecuteAfterChange queue their work,
    /// as during a real dispatch.
    /// </summary>
    public void SimulateChangeStart() {
      myIsDispatchingEvent = true;
    }

    /// <summary>
    /// Clearing the flag does not run the queued actions; they run at the next
    /// ExecutePendingActions call.
    /// </summary>
    public void SimulateChangeFinish() {
      myIsDispatchingEvent = false;
    }

    public override void OnProviderChanged(IChangeProvider changeProvider, IChange changeDeltas, ITaskExecutor executor) {
      lock(this) {
        Logger.Assert(myNodeToIncomingNodesMap.ContainsKey(changeProvider));
        Logger.Assert(myNodeToOutgoingNodesMap.ContainsKey(changeProvider));
      }

      lock(myChangeLock) {
        IDependencyGraph dependencyGraph = this;

        // The flag also tells registration and edge methods to defer their work until the finally
        // block below.
        Logger.Assert(!myIsDispatchingEvent, "Event dispatching is in progress and cannot be reentered");
        myIsDispatchingEvent = true;
        try {
          ChangeMap changeMap = new ChangeMap();
          // The map starts with the initiating change, and each provider's result is added as it
          // runs.
          changeMap.ContributeChange(changeProvider, changeDeltas);

          WeakToStrongHashtable cache;
          // The cache reference is read under lock(this) because registration and edge changes
          // swap it.
          lock(this) {
            cache = myCachedProviderToAllDependentProviders;
          }
          ArrayList orderedProviders = (ArrayList) cache[changeProvider];
          if (orderedProviders != null) {
            InvokeOrderedDependentProviders(executor, orderedProviders, changeMap);
          } else {
            // On a cache miss, ordering is limited to providers reachable from changeProvider; the
            // ordered list is cached before it is run.
            HashSet<IChangeProvider> reachableNodes = new HashSet<IChangeProvider>();

            FindReachableNodes(dependencyGraph, changeProvider, reachableNodes);

            orderedProviders = new ArrayList();
            MyOrderProvidersHelper helper = new MyOrderProvidersHelper(dependencyGraph, changeProvider, reachableNodes, orderedProviders);

            cache[changeProvider] = orderedProviders;
            InvokeOrderedDependentProviders(executor, orderedProviders, changeMap);
          }

          ChangeEventArgs args = new ChangeEventArgs(changeMap);
          // Handlers run over a snapshot of the list; an exception in one is logged and the
          // remaining handlers still run.
          foreach (ChangedEventHandler handler in myChangedEventHandlers.ToArray()) {
            try {
              handler(this, args);
            }
            catch (Exception exception) {
              Logger.LogException(new InternalErrorException("An exception occurred in change handler", exception));
            }
          }
        } finally {
          // Placed in finally so the counter, the flag reset and the queued work happen even when
          // a provider or handler throws.
          myEventCounter++;
          myIsDispatchingEvent = false;
          ExecutePendingActions();
        }
      }
    }

    /// <summary>
    /// Runs the providers in list order inside one non-cancelable task; each Execute sees the
    /// initiating change plus everything contributed by earlier providers.
    /// </summary>
    private static void InvokeOrderedDependentProviders(ITaskExecutor executor, ArrayList dependentProviders, ChangeMap changeMap) {
      executor.ExecuteTaskNonCancelable(new TaskWithProgress(
        delegate(IProgressIndicator progress) {
          foreach (IChangeProvider changeProvider in dependentProviders) {
            IChange derivedChanges = changeProvider.Execute(changeMap);
            changeMap.ContributeChange(changeProvider, derivedChanges);
          }
          return null;
        }), string.Empty);
    }

    /// <summary>
    /// Takes and clears the queue under lock(this), then runs the actions outside that block; a
    /// failing action is logged and the rest still run.
    /// </summary>
    internal void ExecutePendingActions() {
      Action[] actions;
      lock(this) {
        actions = (Action[]) myActionsToExecuteAfterChange.ToArray(typeof(Action));
        myActionsToExecuteAfterChange.Clear();
      }

      foreach (Action action in actions) {
        try {
          action();
        }
        catch (Exception e) {
          Logger.LogException("An exception has occurred during pending action execution in the ChangeManager", e);
        }
      }
    }

    /// <summary>
    /// During a dispatch the call is queued. Otherwise it purges dead weak entries, drops the
    /// cache, asserts the provider is new and gives it empty edge lists.
    /// </summary>
    public override void RegisterChangeProvider(IChangeProvider changeProvider) {
      if (myIsDispatchingEvent) {
        ExecuteAfterChange(new RegisterProviderHelper(this, changeProvider).Register);
        return;
      }

      lock(this) {
        myNodeToIncomingNodesMap.ClearDeadElements();
        myNodeToOutgoingNodesMap.ClearDeadElements();
        myCachedProviderToAllDependentProviders = new WeakToStrongHashtable();
        Logger.Assert(!myNodeToIncomingNodesMap.ContainsKey(changeProvider));
        Logger.Assert(!myNodeToOutgoingNodesMap.ContainsKey(changeProvider));
        myNodeToIncomingNodesMap[changeProvider] = new WeakList();
        myNodeToOutgoingNodesMap[changeProvider] = new WeakList();
      }
    }

    /// <summary>
    /// Throws CyclicDependencyException when CheckCycles finds a cycle; the lock keeps the maps
    /// fixed while the check runs.
    /// </summary>
    public void CheckCyclicDependency() {
      lock(this) {
        if (CheckCycles())
          throw new CyclicDependencyException(null);
      }
    }

    public override bool IsInChange {
      get {
        return myIsDispatchingEvent;
      }
    }

    /// <summary>
    /// Queued while dispatching. Otherwise it first runs earlier queued actions so they apply
    /// before this edge, then drops the cache and records the edge in both maps. Both providers
    /// must already be registered.
    /// </summary>
    public override void AddDependency(IChangeProvider provider, IChangeProvider dependsUpon) {
      if (myIsDispatchingEvent) {
        ExecuteAfterChange(new AddRemoveDependencyHelper(this, provider, dependsUpon).Add);
        return;
      }

      lock(this) {
        ExecutePendingActions();

        Logger.Assert(myNodeToOutgoingNodesMap.ContainsKey(provider));
        Logger.Assert(myNodeToOutgoingNodesMap.ContainsKey(dependsUpon));
        Logger.Assert(myNodeToIncomingNodesMap.ContainsKey(provider));
        Logger.Assert(myNodeToIncomingNodesMap.ContainsKey(dependsUpon));
        myCachedProviderToAllDependentProviders = new WeakToStrongHashtable();
        GetDependsUponNodesList(provider).Add(dependsUpon);
        GetDependentNodesList(dependsUpon).Add(provider);
      }
    }

    /// <summary>
    /// Mirrors AddDependency, removing the edge from both lists instead of adding it.
    /// </summary>
    public override void RemoveDependency(IChangeProvider provider, IChangeProvider dependsUpon) {
      if (myIsDispatchingEvent) {
        ExecuteAfterChange(new AddRemoveDependencyHelper(this, provider, dependsUpon).Remove);
        return;
      }

      lock(this) {
        ExecutePendingActions();

        Logger.Assert(myNodeToOutgoingNodesMap.ContainsKey(provider));
        Logger.Assert(myNodeToOutgoingNodesMap.ContainsKey(dependsUpon));
        Logger.Assert(myNodeToIncomingNodesMap.ContainsKey(provider));
        Logger.Assert(myNodeToIncomingNodesMap.ContainsKey(dependsUpon));
        myCachedProviderToAllDependentProviders = new WeakToStrongHashtable();
        GetDependsUponNodesList(provider).Remove(dependsUpon);
        GetDependentNodesList(dependsUpon).Remove(provider);
      }
    }

    /// <summary>
    /// Returns the position of provider in the key enumeration of the dependents map, or -1 if it
    /// is absent; Dump uses it as a node label.
    /// </summary>
    private int GetProviderIndex(IChangeProvider provider) {
      int providerIndex = 0;
      foreach(IChangeProvider p in myNodeToOutgoingNodesMap.Keys) {
        if (p == provider)
          return providerIndex;
        providerIndex++;
      }
      return -1;
    }

    /// <summary>
    /// Joins the index of each listed provider with commas, for example "2,5".
    /// </summary>
    private string GetProviders(WeakList providers) {
      StringBuilder builder = new StringBuilder();
      bool putDelimiter = false;
      foreach(IChangeProvider provider in providers) {
        if (putDelimiter)
          builder.Append(",");
        putDelimiter = true;
        builder.Append(GetProviderIndex(provider));
      }
      return builder.ToString();
    }

    /// <summary>
    /// Writes one line per registered provider: its index, its type name and the indexes of its
    /// dependents, for example "0 (Ns.A) -&gt; 2,3".
    /// </summary>
    public override void Dump(TextWriter to) {
      lock(this) {
        foreach(IChangeProvider provider in myNodeToOutgoingNodesMap.Keys) {
          WeakList outgoingNodes = (WeakList) myNodeToOutgoingNodesMap[provider];
          to.WriteLine("{0} ({1}) -> {2}", GetProviderIndex(provider), provider.GetType().FullName, GetProviders(outgoingNodes));
        }
      }
    }

    /// <summary>
    /// Number of finished dispatches, including ones that threw.
    /// </summary>
    public long EventCounter {
      get {
        return myEventCounter;
      }
    }

    /// <summary>
    /// Queued while dispatching. Otherwise it drops the provider's own entries, then removes it
    /// from every other provider's lists so no edge still points at it.
    /// </summary>
    public override void UnregisterChangeProvider(IChangeProvider changeProvider) {
      if (myIsDispatchingEvent) {
        ExecuteAfterChange(new RegisterProviderHelper(this, changeProvider).Unregister);
        return;
      }

      lock(this) {
        Logger.Assert(myNodeToIncomingNodesMap.ContainsKey(changeProvider));
        Logger.Assert(myNodeToOutgoingNodesMap.ContainsKey(changeProvider));

        myCachedProviderToAllDependentProviders = new WeakToStrongHashtable();
        myNodeToIncomingNodesMap.Remove(changeProvider);
        myNodeToOutgoingNodesMap.Remove(changeProvider);

        foreach (WeakList list in myNodeToIncomingNodesMap.Values)
          list.Remove(changeProvider);

        foreach (WeakList list in myNodeToOutgoingNodesMap.Values)
          list.Remove(changeProvider);
      }
    }

    /// <summary>
    /// Handlers are kept in subscription order and called by OnProviderChanged after all dependent
    /// providers have run.
    /// </summary>
    public override event ChangedEventHandler Changed {
      add {
        myChangedEventHandlers.Add(value);
      }
      remove {
        myChangedEventHandlers.Remove(value);
      }
    }

    /// <summary>
    /// Runs the action at once when no dispatch is running; otherwise queues it for the end of the
    /// dispatch.
    /// </summary>
    public override void ExecuteAfterChange(Action action) {
      if (!myIsDispatchingEvent) {
        action();
        return;
      }

      lock(this) {
        myActionsToExecuteAfterChange.Add(action);
      }
    }

    public void Init() {
    }

    public void Dispose() {
    }
  }

  /// <summary>
  /// Holds the change each provider contributed during one dispatch; a second contribution from the
  /// same provider replaces the first.
  /// </summary>
  public class ChangeMap : IChangeMap {
    private Hashtable myChangeProviderToChangesMap = new Hashtable();

    public void ContributeChange(IChangeProvider changeProvider, IChange change) {
      myChangeProviderToChangesMap[changeProvider] = change;
    }

    public IEnumerator GetProviderEnumerator() {
      return myChangeProviderToChangesMap.Keys.GetEnumerator();
    }

    /// <summary>
    /// Returns null for a null provider and for a provider that has contributed nothing.
    /// </summary>
    public IChange GetChange(IChangeProvider changeProvider) {
      if (changeProvider == null)
        return null;
      return (IChange) myChangeProviderToChangesMap[changeProvider];
    }
  }
}
