/*
 * Keeps, for each module (a source project, a project read from its compiled output, or a
 * referenced assembly), a trie from qualified names to declared-element entries, plus three side
 * indexes. These map a file or module to its entries, a short name to its entries, and a base-type
 * short name to its possible inheritors. Solution-visitor events fill the tries when projects
 * open: restorable items come from the persisted image, and everything else is parsed by the
 * processor classes and then stored. Change events remove one file's entries through the files
 * index and rebuild them with SourceFileProcessor. Queries dispatch on DeclarationsCacheScope,
 * reading either the tries or the short-name index.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Caches {
  /// <summary>
  /// This class implements SymbolCache. It maintains all the information about all the libraries
  /// and all the opened projects up-to-date in a runtime. SymbolCache is a storage for 
  /// DeclaredElement - an interface for any Psi object: class, member, etc.
  /// </summary>
  internal class SymbolCache : PersistableCache,  ISymbolCache {

    /// <summary>
    /// Other code reaches the instance through GetInstance, which looks the component up in the
    /// solution.
    /// </summary>
    internal SymbolCache(ISolution solution) : base(solution) {}

    /// <summary>
    /// Returns a symbol cache service for a given solution.
    /// </summary>
    public static ISymbolCache GetInstance(ISolution solution) {
      // The component is registered under the SymbolCache type, and the result is handed out as
      // the ISymbolCache interface.
      return (ISymbolCache )solution.GetComponent(typeof(SymbolCache));
    }
    // Maps IModule to QualifiedNamesTrie.
    private Hashtable myTries = new Hashtable();

    /// <summary>
    /// With create false this returns null for a module that has no trie; query helpers treat that
    /// as "nothing here", and invalidation methods treat it as a broken state. With create true, a
    /// missing trie is made and registered, so later calls for the same module get the same
    /// instance.
    /// </summary>
    private QualifiedNamesTrie Trie(IModule element, bool create) {
      // The Hashtable indexer yields null for an absent key instead of throwing, which is what
      // makes the null check below work.
      QualifiedNamesTrie result = (QualifiedNamesTrie)myTries[element];
      if (create && result == null) {
        result = new QualifiedNamesTrie();
        myTries[element] = result;
      }
      return result;
    }
    // IProjectItem or IAssembly to an ArrayList of QualifiedNamesTrie.
    // This used to optimize to process only this file while removal.
    private Hashtable myFilesIndex = new Hashtable();

    // String to ArrayList
    private Hashtable myShortNamesIndex = new Hashtable();
    // String to ArrayList
    private Hashtable myInheritorsNamesIndex = new Hashtable();

    /// <summary>
    /// Holds alias pairs taken from import directives, per project item. SourceFileProcessor fills
    /// it and reads it back when recording base names, and GetPossibleAliases queries it.
    /// </summary>
    private AliasCache myAliasCache = new AliasCache();

    // Removes trie data of a compiled module
    private void InvalidateTrieDataForCompiledModule(IModule module) {
      // For a compiled module, the files index holds LibraryTrieData entries keyed by the module
      // itself, as CompiledCodeProcessor and LibFileProcessor register them through FillTrieData.
      IList arratTrieData = (IList)myFilesIndex[module];
      if (arratTrieData != null) {
        QualifiedNamesTrie projectTrie = Trie(module, false);
        // Entries listed for a module whose trie is gone means the tables disagree, so the cache
        // is marked Invalid and nothing is removed.
        if (projectTrie == null) {
          Invalid = true;
          return;
        }
        foreach (LibraryTrieData trieData in arratTrieData) {
          // The entry's base names go into a set first, so that a name listed twice is removed
          // from the inheritors index only once.
          HashSet baseNames = new HashSet(trieData.GetBaseShortNames());
          // Each entry is taken out of all three places it was added: the trie, the short-name
          // index and the inheritors index.
          projectTrie.RemoveKey(trieData.QualifiedName);
          SymbolCacheUtil.RemoveIndexEntry(myShortNamesIndex,
            trieData.ShortName, trieData);
          foreach (string baseName in baseNames)
            SymbolCacheUtil.RemoveIndexEntry(myInheritorsNamesIndex, baseName, trieData);
        }
        // Only the files-index list is dropped here; the callers remove the trie from myTries
        // afterwards.
        myFilesIndex.Remove(module);
      }
    }

    //Removes namespacetrie data
    private void InvalidateNamespaceDataForProject(IProject project) {
      // For a source project, the list keyed by the project holds the namespace entries made by
      // SourceFileProcessor. Namespaces carry no base names, so only the trie and the short-name
      // index are cleaned.
      IList arratTrieData = (IList)myFilesIndex[project];
      if (arratTrieData != null) {
        QualifiedNamesTrie projectTrie = Trie(project, false);
        if (projectTrie == null) {
          Invalid = true;
          return;
        }
        foreach (SourceTrieData trieData in arratTrieData) {
          projectTrie.RemoveKey(trieData.QualifiedName);
          SymbolCacheUtil.RemoveIndexEntry(myShortNamesIndex,
            trieData.ShortName, trieData);
        }
        myFilesIndex.Remove(project);
      }
      // The trie is dropped even when the project had no listed namespace entries.
      myTries.Remove(project);
    }

    // Removes data from QualifiedNamesTrie for project
    private void InvalidateTrieDataForCompiledProject(IProject project) {
      // The index-driven removal looks up Trie(project, false), so it has to run before the trie
      // is removed from myTries.
      InvalidateTrieDataForCompiledModule(project);
      myTries.Remove(project);
    }

    // Removes data from QualifiedNamesTrie for the given assembly
    private void InvalidateTrieDataForAssembly(IAssembly assembly) {
      // Same order as for compiled projects: entries are cleaned through the still-registered
      // trie, and only then is the trie itself dropped.
      InvalidateTrieDataForCompiledModule(assembly);
      myTries.Remove(assembly);
    }

    //Removes aliasstrie data
    private void InvalidateProjectItem(IProjectItem prjItem) {
      // When the item is the project itself it equals its project, so the per-file block is
      // skipped and only the project-keyed namespace entries below are processed.
      IProject project = prjItem.GetProject();
      if (!prjItem.Equals(project)) {
        // These are the entries that have at least one declaration in this file, including types
        // declared partly in other files.
        IList arratTrieData = (IList)myFilesIndex[prjItem];
        if (arratTrieData != null) {
          QualifiedNamesTrie projectTrie = Trie(project, false);
          if (projectTrie != null) {
            foreach (SourceTrieData trieData in arratTrieData) {
              // The base names this file contributed are captured before its declaration is
              // removed from the entry.
              HashSet baseNames = new HashSet(trieData.GetBaseShortNames(prjItem));
              // A true result leads to the whole entry being dropped from the trie and the
              // short-name index below; otherwise the entry stays for the other files that still
              // declare it.
              bool removed = trieData.RemoveDeclarationAt(prjItem);
              // Base names still contributed by other declarations are kept in the inheritors
              // index. For example, if partial class A extends B in two files and one file goes
              // away, the remaining declarations still list B, so B is taken out of the set and
              // its index entry survives.
              foreach (string baseName in trieData.GetAllBaseShortNames())
                baseNames.Remove(baseName);
              if (removed) {
                projectTrie.RemoveKey(trieData.QualifiedName);
                SymbolCacheUtil.RemoveIndexEntry(myShortNamesIndex,
                  trieData.ShortName, trieData);
              }
              // Only the base names that no remaining declaration still has are unlinked from this
              // entry.
              foreach (string baseName in baseNames)
                SymbolCacheUtil.RemoveIndexEntry(myInheritorsNamesIndex, baseName, trieData);
            }
          }
          else {
            // The file has entries but its project has no trie, which is inconsistent, so the
            // whole cache is flagged.
            Invalid = true;
          }
          // The file's list is dropped whether or not the trie was found, so the same entries are
          // not processed twice.
          myFilesIndex.Remove(prjItem);
        }
      }
      {
        
        // Namespace entries are keyed by the project rather than by the file, so a namespace
        // declared only in this file has to be found through the project's list.
        ArrayList arrayList = (ArrayList)myFilesIndex[project];
        if (arrayList != null) {
          // The list is copied because removing an entry from myFilesIndex under the project key
          // below changes the original list while it is being enumerated.
          arrayList = new ArrayList(arrayList);
          foreach (SourceTrieData data in arrayList) {
            // A namespace entry is removed from the trie, the project list and the short-name
            // index only when this was its last declaration.
            if (data.RemoveDeclarationAt(prjItem)) {
              Trie(project, false).RemoveKey(data.QualifiedName);
              SymbolCacheUtil.RemoveIndexEntry(myFilesIndex, project, data, false);
              SymbolCacheUtil.RemoveIndexEntry(myShortNamesIndex, data.ShortName, data, false);
            }
          }
        }

        // The alias pairs recorded for the item are cleared, so a following ValidateProjectItem
        // rebuilds them from the file's imports.
        myAliasCache.InvalidatePairs(prjItem);
      }
    }

    private void ValidateProjectItem(IProjectItem prjItem) {
      // Parsing only adds entries. Callers therefore invalidate the item first; otherwise Add
      // would find the old entries and merge into them.
      new SourceFileProcessor(this, prjItem).Process();
    }

    /// <summary>
    /// Called when the data held for the item is found not to match it: the item's entries are
    /// dropped and built again from its file.
    /// </summary>
    public void SignalFault(IProjectItem prjItem) {
      // The order matters: the old entries must be removed before re-parsing so that the rebuilt
      // data does not mix with the stale data.
      InvalidateProjectItem(prjItem);
      ValidateProjectItem(prjItem);
    }

    //Invokes at the time of assemblies visition
    private void BeforeAssembliesVisited(ProcessingContext ppc) {
      (ModuleManager.GetInstance(mySolution)).Preprocess(ppc.ProgressIndicator);
    }

    //Invokes at the time of project visition
    private void BeforeProjectVisited(IProject project, ProcessingContext ppc) {
      // The trie is created up front and given its root entry below; the branch for a compiled
      // project without output removes it again.
      QualifiedNamesTrie trie = Trie(project, true);
      TrieDataBase globNamespace;
      IAssembly output;
      // A project treated as an assembly is indexed from its compiled output, through
      // CompiledTrieData and CompiledCodeProcessor, rather than from its source files.
      if (ModuleManager.TreatProjectAsAssembly(project)) {
        output = ModuleManager.GetInstance(mySolution).GetOutput(project);
        if (output != null)
          globNamespace = new CompiledTrieData(output, project);
        else {
          // Recording false tells AfterProjectVisited there is nothing to rebuild, since the
          // project has no output to read.
          ppc.Properties.Add(project, false);
          myTries.Remove(project);
          return;
        }
      } else {
        globNamespace = new SourceTrieData(project);
      }
      // The entry at the empty qualified name stands for the global namespace, and the restored or
      // parsed entries are added under it.
      trie.Add(String.Empty, globNamespace);
      // True means the persisted image was current and its entries were loaded into the tries and
      // indexes.
      bool upToDate = RestoreFromPersistentImage(project);
      // A true CheckNulls result after a restore is treated as damaged data: everything for the
      // project is dropped and re-parsed.
      if (upToDate && trie.CheckNulls()) {
        upToDate = false;

        // Project data is cleared the same way its type was indexed: compiled projects by module
        // key, source projects by their namespace entries.
        if (ModuleManager.TreatProjectAsAssembly(project)) {
          InvalidateTrieDataForCompiledProject(project);
        } else {
          InvalidateNamespaceDataForProject(project);
        }
        SignalFault(project);
        // The invalidation removed the project's trie, so a fresh one is created and given the
        // global-namespace root again.
        trie = Trie(project, true);
        trie.Add(String.Empty, globNamespace);
      }
      // The flag stored per project tells AfterProjectVisited whether it has to rebuild and
      // persist the project; true means the restore did not succeed.
      ppc.Properties.Add(project, !upToDate);
    }

    //Invokes when dependence tree walks an assembly
    private void AfterAssemblyReferenceVisited(IAssemblyReference assemblyReference, ProcessingContext pc) {
      // A reference that cannot be resolved to an assembly is ignored.
      Assembly assembly = ModuleManager.GetInstance(mySolution).ResolvedAssembly(assemblyReference);
      if (assembly == null)
        return;                                         // Can't resolve, nothing to do here

      // An assembly referenced by several projects is indexed only the first time any of its
      // references is visited.
      if (!myTries.ContainsKey(assembly)) {
        QualifiedNamesTrie trie = Trie(assembly, true);
        trie.Add(String.Empty, new LibraryTrieData(assembly));
        if (RestoreFromPersistentImage(assemblyReference)) {
          // An intact restore finishes the job, with no parsing and no new store.
          if (!trie.CheckNulls())
            return;
          SignalFault(assemblyReference);
          // A damaged restore is discarded, the trie and its root are recreated, and control falls
          // through to a full parse.
          InvalidateTrieDataForAssembly(assembly);

          trie = Trie(assembly, true);
          trie.Add(String.Empty, new LibraryTrieData(assembly));
        }
        // Every type in the assembly is parsed, and the result is then persisted so the next open
        // can restore it.
        new LibFileProcessor(this, assembly).Process();
        StoreInPersistentImage(assemblyReference);
      }
    }

    //Invokes at the time of project visition
    private void AfterProjectVisited(IProject project, ProcessingContext ppc) {
      // The flag set in BeforeProjectVisited; true means the project was not restored. Source
      // files were already parsed item by item, so only compiled projects are processed here, and
      // both kinds are then stored.
      if ((bool)ppc.Properties[project]) {
        if (ModuleManager.TreatProjectAsAssembly(project)) {
          IAssembly projectOutput = ModuleManager.GetInstance(mySolution).GetOutput(project);
          if (projectOutput != null)
            new CompiledCodeProcessor(this, project, projectOutput).Process();
          else {
            myTries.Remove(project);
            return;
          }
        }
        StoreInPersistentImage(project);
      }

      // The finished trie is checked once more; null entries left after processing mark the cache
      // Invalid and are reported through the assertion.
      if (myTries.ContainsKey(project) &&
          Trie(project, false).CheckNulls()) {
        Invalid = true;
        Logger.Assert(false);
      }
    }

    //Invokes when the project item was visited
    internal static bool ProcessItem(IProjectItem projectItem) {
      // Only physical files of C# projects that are indexed from source are processed. Compiled
      // projects and other languages are skipped, as are folders and other item kinds.
      IProject project = projectItem.GetProject();
      return projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE &&
        !ModuleManager.TreatProjectAsAssembly(project) &&
        project.LanguageType == LanguageType.CSHARP;
    }

    //Invokes when a new project item was added and visited
    private void AfterProjectItemVisitedAdd(IProjectItem projectItem, ProcessingContext ppc) {
      // An item restored from the persisted image is not parsed again; otherwise it is parsed and
      // its new data stored.
      if (ProcessItem(projectItem)) {
        if (RestoreFromPersistentImage(projectItem))
          return;
        ValidateProjectItem(projectItem);
        StoreInPersistentImage(projectItem);
      }
    }

    //Invokes when dependence tree walks an item which was removed
    private void AfterProjectItemVisitedRemove(IProjectItem projectItem, ProcessingContext ppc) {
      // On project removal, each indexable file's entries are removed using the same per-file path
      // as an edit.
      if (ProcessItem(projectItem)) {
        InvalidateProjectItem(projectItem);
      }
    }

    //Invokes when dependence tree walks a project which was removed
    private void AfterProjectVisitedRemove(IProject project, ProcessingContext ppc) {
      // Compiled projects only have module-keyed data. For source projects,
      // InvalidateProjectItem(project) needs the project trie to still exist, so it runs before
      // InvalidateNamespaceDataForProject, which removes the trie.
      if (ModuleManager.TreatProjectAsAssembly(project)) {
        InvalidateTrieDataForCompiledProject(project);
        NamespacePart.RemoveInstances(project);
      } else {
        InvalidateProjectItem(project);
        NamespacePart.RemoveInstances(project);
        InvalidateNamespaceDataForProject(project);
      }
    }

    #region From PsiChangedListenerThread

    protected override void OnPsiChanged(
      IElement elementContainingChanges, PsiChangedElementType elementType) {
      // Edits are not expected during startup; the assertion reports one if it happens.
      Logger.Assert(!Startup);
      if (elementContainingChanges != null) {
        // Incremental changes nested inside an IBlock are ignored. Any other change, and any
        // change whose element is the file itself, reindexes the whole containing file.
        if ((elementType & PsiChangedElementType.INCREMENTALLY_CHANGED) != 0 &&
          !(elementContainingChanges is IFile) &&
            elementContainingChanges.GetContainingElement(typeof(IBlock), true) != null) {
          return;
        }
        // The file's project item is the unit of invalidation, so all entries from this file are
        // dropped and rebuilt.
        IProjectItem projectItem = elementContainingChanges.GetContainingFile().ProjectItem;
        InvalidateProjectItem(projectItem);
        ValidateProjectItem(projectItem);
      }
    }

    #endregion

    #region From ProjectModelListener Thread
    public override void OnItemRemoved(IProjectItem prjItem) {
      InvalidateProjectItem(prjItem);
      // The cast gives null for an item that is not a project file, and that null is passed on as
      // it is.
      PsiManager.GetInstance(mySolution).OnCachesChanged(prjItem as IProjectFile);
    }

    /// <summary>
    /// Non-indexable items are ignored completely, including the PsiManager notification.
    /// </summary>
    public override void OnItemAdded(IProjectItem prjItem) {
      if (ProcessItem(prjItem)) {
        ValidateProjectItem(prjItem);
        PsiManager.GetInstance(mySolution).OnCachesChanged(prjItem as IProjectFile);
      }
    }

    /// <summary>
    /// When prj is null (the call from SolutionBeforeOpened), the module manager is not told; the
    /// handlers are still attached, so the coming visit fills the cache.
    /// </summary>
    public override void OnProjectAdded(IProject prj, ISolutionVisitor projectVisitor) {
      // needed to sort out globals and other paths
      if (prj != null)
        ModuleManager.GetInstance(mySolution).OnProjectAdded(prj);
      // These subscriptions tie the visitor walk to the cache: preprocessing, assembly references,
      // each item, and the start and end of each project.
      projectVisitor.BeforeAssembliesVisited += new BeforeAssembliesVisitedHandler(BeforeAssembliesVisited);
      projectVisitor.AssemblyReferenceVisited += new AssemblyReferenceVisitedHandler(AfterAssemblyReferenceVisited);
      projectVisitor.AfterProjectItemVisited += new ProjectItemVisitedHandler(AfterProjectItemVisitedAdd);
      projectVisitor.AfterProjectVisited += new ProjectVisitedHandler(AfterProjectVisited);
      projectVisitor.BeforeProjectVisited += new ProjectVisitedHandler(BeforeProjectVisited);
    }

    /// <summary>
    /// The module manager forgets the project first; the handlers attached below then remove the
    /// cache data as the visitor walks the project.
    /// </summary>
    public override void OnProjectRemoved(IProject prj, ISolutionVisitor projectVisitor) {
      ModuleManager.GetInstance(mySolution).OnProjectRemoved(prj);
      if (!ModuleManager.TreatProjectAsAssembly(prj)) {
        //invalidate only nonphysical files
        projectVisitor.AfterProjectItemVisited += new ProjectItemVisitedHandler(AfterProjectItemVisitedRemove);
      }
      // Project-level removal runs for both kinds of project; see AfterProjectVisitedRemove.
      projectVisitor.AfterProjectVisited += new ProjectVisitedHandler(AfterProjectVisitedRemove);
    }

    /// <summary>
    /// Invokes when changes in references in project are occured.
    /// </summary>
    public override void OnReferenceAdded(IProject prj, IModuleReference reference, IProgressIndicator pi) {
      IModuleManager moduleManager = ModuleManager.GetInstance(mySolution);

      // The module manager learns about the reference first, so that ResolvedAssembly below can
      // see it.
      moduleManager.OnReferenceAdded(prj, reference, pi);
      if (reference is IAssemblyReference) {
        Assembly assembly = moduleManager.ResolvedAssembly((IAssemblyReference)reference);
        // An assembly already indexed through another reference is not parsed again. This path
        // does not write to the persisted image.
        if (assembly != null && !myTries.ContainsKey(assembly)) {
          QualifiedNamesTrie trie = Trie(assembly, true);
          trie.Add(String.Empty, new LibraryTrieData(assembly));
          new SymbolCache.LibFileProcessor(this, assembly).Process();
        }
      }
    }

    /// <summary>
    /// Invokes when changes in references in project are occured.
    /// </summary>
    public override void OnReferenceRemoved(IProject prj, IModuleReference reference) {
      IModuleManager moduleManager = ModuleManager.GetInstance(mySolution);

      // Removal is skipped for a reference that depends on itself, and the skip is reported.
      if (moduleManager.IsSelfDependent(reference)) {
        Logger.Assert(false,
          "Cannnot correctly process cyclic references, skipping reference removal");
        return;
      }

      // Collects the modules that may have lost their last reference in the solution.
      ArrayList removedReferences = new ArrayList();

      IProjectReference projectReference = reference as IProjectReference;
      if (projectReference != null) {
        IProject oldProject = projectReference.Project;
        // The modules the old project referenced are collected before the module manager drops the
        // reference, because afterwards they could no longer be read through it.
        removedReferences.AddRange(SymbolCacheUtil.ReferencedModules(oldProject));
        moduleManager.OnReferenceRemoved(prj, reference);
      } else {
        IAssemblyReference assemblyRef = reference as IAssemblyReference;
        if (assemblyRef != null) {
          Assembly oldModuleID = moduleManager.ResolvedAssembly(assemblyRef);
          // A reference that fails to resolve adds null; the as-cast below turns that into a skip.
          removedReferences.Add(oldModuleID);
          moduleManager.OnReferenceRemoved(prj, reference);
        } else {
          Logger.Assert(false);
        }
      }

      // Only assemblies that nothing in the solution references any more lose their data; projects
      // are never removed here.
      foreach (IModule module in removedReferences) {

        IAssembly assembly = module as IAssembly;
        if (assembly != null && !moduleManager.IsReferencedInSolution(assembly)) {
          InvalidateTrieDataForAssembly(assembly);
        }
      }
    }

    /// <summary>
    /// Handles an assembly file that changed on disk: old data is dropped, the module manager
    /// reloads, and the new assembly is parsed.
    /// </summary>
    public override void OnExternalChange(IProjectModelElement projectModelElement) {
      Logger.Assert(!Startup);
      if (projectModelElement is IAssemblyReference) {
        IAssemblyReference assRef = (IAssemblyReference)projectModelElement;

        IModuleManager moduleManager = ModuleManager.GetInstance(mySolution);
        Assembly assembly = moduleManager.ResolvedAssembly(assRef);
        // Remembered so that only assemblies that were indexed before the change get rebuilt.
        bool assemblyExists = assembly != null && myTries.ContainsKey(assembly);
        if (assemblyExists)
          InvalidateTrieDataForAssembly(assembly);


        // After this reload the reference may resolve to a different assembly object, so it is
        // resolved again below.
        moduleManager.OnAssemblyChanged(assRef, NullProgressIndicator.INSTANCE);


        assembly = moduleManager.ResolvedAssembly(assRef);
        // The rebuild needs a previously indexed assembly, a successful new resolve, and no
        // existing trie for the new assembly.
        if (assemblyExists && assembly != null && Trie(assembly, false) == null) {
          Trie(assembly, true).Add(String.Empty,
            new LibraryTrieData(assembly));
          new SymbolCache.LibFileProcessor(this, assembly).Process();
        }
      }
    }

    /// <summary>
    /// Only projects indexed from their output care about a new build. Old entries are removed, the
    /// module manager is refreshed, and the new output is parsed if there is one.
    /// </summary>
    public override void OnProjectOutputChanged(IProject project) {
      if (ModuleManager.TreatProjectAsAssembly(project)) {
        InvalidateTrieDataForCompiledProject(project);

        IModuleManager moduleManager = ModuleManager.GetInstance(mySolution);
        moduleManager.OnProjectOutputChanged(project);
        IAssembly output = moduleManager.GetOutput(project);
        if (output != null) {
          new CompiledCodeProcessor(this, project, output).Process();
        }
      }
    }

    #endregion
    /// <summary>
    /// A single shared empty array is returned when the item has no alias pairs.
    /// </summary>
    private static readonly string[] ourEmptyArray = new string[0];
    /// <summary>
    /// Returns the second string of every pair whose first string equals alias. For example, pairs
    /// (X,Y), (X,Z), (W,Y) with alias X give [Y, Z].
    /// </summary>
    public string[] GetPossibleAliases(IProjectItem prjItem, string alias) {
      ArrayList pairs = myAliasCache.GetPairs(prjItem);
      if (pairs == null)
        return ourEmptyArray;
      ArrayList list = new ArrayList(1);
      foreach (StringPair pair in pairs) {
        if (pair.First == alias)
          list.Add(pair.Second);
      }
      return (string[])list.ToArray(typeof(string));
    }
    /// <summary>
    /// Replaces every table with an empty one, so nothing built earlier stays reachable through
    /// this instance.
    /// </summary>
    protected override void TearDown() {
      myTries = new Hashtable();
      myFilesIndex = new Hashtable();
      myShortNamesIndex = new Hashtable();
      myInheritorsNamesIndex = new Hashtable();
      myAliasCache = new AliasCache();
    }

    #region From ISymbolCache
    /// <summary>
    /// Returns declarations for namespace
    /// </summary>
    public IDeclaration[] GetDeclarations(Namespace ns) {
      // Looks up the namespace's qualified name in each non-assembly trie and collects the
      // declarations of every entry typed as a namespace, so one namespace spread over several
      // projects yields declarations from each.
      ArrayList result = new ArrayList();
      string qName = ns.QualifiedName;
      foreach (IModule elem in myTries.Keys) {
        if (elem is IAssembly) continue;
        SourceTrieData trieData = Get(elem, qName) as SourceTrieData;
        if (trieData != null && trieData.GetSymbolType() == DeclaredElementType.NAMESPACE) {
          result.AddRange(trieData.GetDeclarations());
        }
      }
      return (IDeclaration[])result.ToArray(typeof(IDeclaration));
    }
    #endregion

    #region Get QualifiedNamesTrie value's methods

    // Returns value for given qualified name in the module
    private IDeclaredElementInfo Get(IModule element, string qualifiedName) {
      // A module without a trie simply has no entry.
      QualifiedNamesTrie trie = Trie(element, false);
      return ((trie == null) ? null : (IDeclaredElementInfo)trie.Find(qualifiedName));
    }

    //returns value for global exported modules for given qualified name
    private IDeclaredElementInfo Get(SymbolCacheUtil.Predicate cond, string qualifiedName) {
      // The first matching module in Hashtable enumeration order wins, and that order is not
      // defined, so when several modules hold the same name any one of them may be returned.
      foreach (IModule elem in myTries.Keys) {
        if (cond.Invoke(elem)) {
          IDeclaredElementInfo infoItem = Get(elem, qualifiedName);
          if (infoItem != null) {
            return infoItem;
          }
        }
      }
      return null;
    }

    // Returns value for given qualified name in the module or referenced modules
    private IDeclaredElementInfo Get(IModule element, IList referencedItems, string qualifiedName) {
      // The module's own entry takes precedence; referenced modules are tried in list order after
      // it.
      IDeclaredElementInfo infoItem = Get(element, qualifiedName);
      if (infoItem != null) {
        return infoItem;
      }
      foreach (IModule curElement in referencedItems) {
        infoItem = Get(curElement, qualifiedName);
        if (infoItem != null) {
          return infoItem;
        }
      }
      return null;
    }

    // Gathers data at given qualified name in a special consumer.
    private void GetAtQualifiedName(IModule element, string at, QualifiedNamesTrie.IDataConsumer consumer) {
      // Adds to the consumer the data the trie holds beneath the given qualified name; a module
      // without a trie adds nothing.
      QualifiedNamesTrie trie = Trie(element, false);
      if (trie == null)
        return;
      trie.CollectChildrenData(at, consumer);
    }

    // Gathers data at given qualified name in a special consumer for global exported modules.
    private void GetAtQualifiedName(SymbolCacheUtil.Predicate cond, string at,
      QualifiedNamesTrie.IDataConsumer consumer) {

      // All matching modules feed the same consumer, so their results end up merged.
      foreach (IModule elem in myTries.Keys) {
        if (cond.Invoke(elem)) {
          GetAtQualifiedName(elem, at, consumer);
        }
      }
    }

    // Gathers data at given qualified name in a special consumer.
    // Also does it for all referenced modules.
    private void GetAtQualifiedName(IModule element, IList referencedItems,
      string at, QualifiedNamesTrie.IDataConsumer consumer) {
      // The module itself is searched first, then each referenced module, all into one consumer.
      GetAtQualifiedName(element, at, consumer);
      foreach (IModule curElement in referencedItems) {
        GetAtQualifiedName(curElement, at, consumer);
      }
    }

    // Gathers all data in the module in a special consumer.
    private void GetAllByShortName(IModule element, QualifiedNamesTrie.IDataConsumer consumer) {
      QualifiedNamesTrie trie = Trie(element, false);
      if (trie == null)
        return;
      // Starting from the empty root name, this collects the whole trie of the module.
      trie.CollectSubTreeData(String.Empty, consumer);
    }

    // Gathers all data in the module in a special consumer.
    // Also does it for global exported modules.
    private void GetAllByShortName(SymbolCacheUtil.Predicate cond, QualifiedNamesTrie.IDataConsumer consumer) {
      foreach (IModule elem in myTries.Keys) {
        if (cond.Invoke(elem)) {
          GetAllByShortName(elem, consumer);
        }
      }
    }

    // Gathers all data in the module in a special consumer.
    // Also does it for all referenced modules.
    private void GetAllByShortName(IModule element, IList referencedItems,
      QualifiedNamesTrie.IDataConsumer consumer) {
      // Collects every entry of the module and of each referenced module into the same consumer.
      GetAllByShortName(element, consumer);
      foreach (IModule curElement in referencedItems) {
        GetAllByShortName(curElement, consumer);
      }
    }

    // Returns collected data for the module by short name.
    private IDeclaredElementInfo[] GetByShortName(IModule element, IList referencedItems, string shortName) {
      // Uses the short-name index instead of the tries. The caller has to ensure the index has an
      // entry for shortName, since a null list would throw in the foreach below.
      QualifiedNamesTrie.IDataConsumer consumer = new Consumer(this);
      ArrayList pcms = new ArrayList();
      pcms.Add(element);
      foreach (IModule pcm in referencedItems) {
        pcms.Add(pcm);
      }
      // The modules in scope go into a set so each indexed entry can be checked quickly by its
      // module.
      HashSet modules = new HashSet(pcms);
      IList arraylist = (IList)myShortNamesIndex[shortName];
      foreach (IDeclaredElementInfo data in arraylist) {
        IModule pcmInfo = data.Module;
        if (modules.Contains(pcmInfo)) {
          consumer.Add(data);
        }
      }
      return GetInfos(consumer);
    }

    /// <summary>
    /// Assumes the consumer is a Consumer and copies its Data into an array in that collection's
    /// enumeration order.
    /// </summary>
    private IDeclaredElementInfo[] GetInfos(QualifiedNamesTrie.IDataConsumer consumer) {
      ICollection data = ((Consumer) consumer).Data;
      IDeclaredElementInfo[] infos = new IDeclaredElementInfo[data.Count];
      int s = 0;
      foreach (IDeclaredElementInfo da in data) {
        infos[s++] = da;
      }

      return infos;
    }
    #endregion

    #region From ISymbolCache

    /// <summary>
    /// Each scope type maps to one lookup; an unrecognised scope type yields null.
    /// </summary>
    public IDeclaredElementInfo this[DeclarationsCacheScope scope, string qualifiedName] {
      get {
        switch (scope.Type) {
          case DeclarationsCacheScope.MyType.PROJECT_NO_REFERENCED:
            return Get(scope.Project, qualifiedName);
          case DeclarationsCacheScope.MyType.PROJECT_WITH_REFERENCED:
            return Get(scope.Project, SymbolCacheUtil.ReferencedModules(scope.Project), qualifiedName);
          case DeclarationsCacheScope.MyType.SOLUTION_NO_LIBRARIES:
            return Get(new SymbolCacheUtil.Predicate(SymbolCacheUtil.IsNoLibrary), qualifiedName);
          case DeclarationsCacheScope.MyType.SOLUTION_WITH_LIBRARIES:
            return Get(new SymbolCacheUtil.Predicate(SymbolCacheUtil.True), qualifiedName);
          case DeclarationsCacheScope.MyType.LIBRARY_WITH_REFERENCED:
            return Get(scope.Library, SymbolCacheUtil.ReferencedModules(scope.Library), qualifiedName);
          case DeclarationsCacheScope.MyType.LIBRARY_NO_REFERENCED:
            return Get(scope.Library, qualifiedName);
        }
        return null;
      }
    }

    /// <summary>
    /// Returns elements sitting at given qualified name.
    /// </summary>
    public IDeclaredElementInfo[] GetElementsAtQualifiedName(DeclarationsCacheScope scope, string at) {
      // A null name yields an empty result instead of a trie lookup.
      if (at == null)
        return SymbolCacheUtil.EMPTY_INFO_ARRAY;
      QualifiedNamesTrie.IDataConsumer consumer = new Consumer(this);

      // The scope chooses which tries feed the consumer: one module, a module plus its references,
      // or every module matching a predicate.
      switch (scope.Type) {
        case DeclarationsCacheScope.MyType.PROJECT_NO_REFERENCED:
          GetAtQualifiedName(scope.Project, at, consumer);
          break;
        case DeclarationsCacheScope.MyType.PROJECT_WITH_REFERENCED:
          GetAtQualifiedName(scope.Project,
            SymbolCacheUtil.ReferencedModules(scope.Project), at, consumer);
          break;
        case DeclarationsCacheScope.MyType.SOLUTION_NO_LIBRARIES:
          GetAtQualifiedName(new SymbolCacheUtil.Predicate(
            SymbolCacheUtil.IsNoLibrary), at, consumer);
          break;
        case DeclarationsCacheScope.MyType.SOLUTION_WITH_LIBRARIES:
          GetAtQualifiedName(new SymbolCacheUtil.Predicate(SymbolCacheUtil.True), at, consumer);
          break;
        case DeclarationsCacheScope.MyType.LIBRARY_WITH_REFERENCED:
          GetAtQualifiedName(scope.Library,
            SymbolCacheUtil.ReferencedModules(scope.Library), at, consumer);
          break;
        case DeclarationsCacheScope.MyType.LIBRARY_NO_REFERENCED:
          GetAtQualifiedName(scope.Library, at, consumer);
          break;
      }
      return GetInfos(consumer);
    }

    /// <summary>
    /// Walks every entry in the scope's tries; GetAllShortNames uses it for scopes that cannot be
    /// answered from the index keys alone.
    /// </summary>
    private IDeclaredElementInfo[] GetAllElementsSortedByShortName(
      DeclarationsCacheScope scope) {
      QualifiedNamesTrie.IDataConsumer consumer = new Consumer(this);

      switch (scope.Type) {
        case DeclarationsCacheScope.MyType.PROJECT_NO_REFERENCED:
          GetAllByShortName(scope.Project, consumer);
          break;
        case DeclarationsCacheScope.MyType.PROJECT_WITH_REFERENCED:
          GetAllByShortName(scope.Project,
            SymbolCacheUtil.ReferencedModules(scope.Project), consumer);
          break;
        case DeclarationsCacheScope.MyType.SOLUTION_NO_LIBRARIES:
          GetAllByShortName(new SymbolCacheUtil.Predicate(
            SymbolCacheUtil.IsNoLibrary), consumer);
          break;
        case DeclarationsCacheScope.MyType.SOLUTION_WITH_LIBRARIES:
          GetAllByShortName(new SymbolCacheUtil.Predicate(SymbolCacheUtil.True), consumer);
          break;
        case DeclarationsCacheScope.MyType.LIBRARY_WITH_REFERENCED:
          GetAllByShortName(scope.Library,
            SymbolCacheUtil.ReferencedModules(scope.Library), consumer);
          break;
        case DeclarationsCacheScope.MyType.LIBRARY_NO_REFERENCED:
          GetAllByShortName(scope.Library, consumer);
          break;
      }
      return GetInfos(consumer);
    }

    /// <summary>
    /// Returns elements with given short name in the given cache scope.
    /// </summary>
    public IDeclaredElementInfo[] GetElementsByShortName(
      DeclarationsCacheScope scope, string shortName) {
      // No index entry means no match in any scope; this check also guarantees the list that
      // GetByShortName reads exists.
      if (shortName == null || myShortNamesIndex[shortName] == null)
        return SymbolCacheUtil.EMPTY_INFO_ARRAY;
      // Scopes that include references go through GetByShortName and come back unsorted. The other
      // scopes filter the index list below and sort the result.
      if (scope.Type == DeclarationsCacheScope.MyType.PROJECT_WITH_REFERENCED)
        return GetByShortName(scope.Project,
          SymbolCacheUtil.ReferencedModules(scope.Project), shortName);
      if (scope.Type ==
        DeclarationsCacheScope.MyType.LIBRARY_WITH_REFERENCED)
        return GetByShortName(scope.Library,
          SymbolCacheUtil.ReferencedModules(scope.Library), shortName);
      else {
        QualifiedNamesTrie.IDataConsumer consumer = new Consumer(this);
        foreach (IDeclaredElementInfo item in (IList)myShortNamesIndex[shortName]) {
          switch (scope.Type) {
            case DeclarationsCacheScope.MyType.PROJECT_NO_REFERENCED:
              if (item.Module.Equals(scope.Project))
                consumer.Add(item);
              break;
            case DeclarationsCacheScope.MyType.LIBRARY_NO_REFERENCED:
              if (item.Module.Equals(scope.Library))
                consumer.Add(item);
              break;
            case DeclarationsCacheScope.MyType.SOLUTION_NO_LIBRARIES:
              if (!(item.Module is IAssembly))
                consumer.Add(item);
              break;
            case DeclarationsCacheScope.MyType.SOLUTION_WITH_LIBRARIES:
              consumer.Add(item);
              break;
          }
        }
        IDeclaredElementInfo[] result = GetInfos(consumer);
        // Array.Sort relies on the entries being comparable with each other; it throws if they are
        // not.
        Array.Sort(result);
        return result;
      }

    }

    /// <summary>
    /// Returns all short names in a given cache scope.
    /// </summary>
    public String[] GetAllShortNames(DeclarationsCacheScope scope) {
      // The solution-wide scopes read the short-name index directly; the project and library
      // scopes walk the tries.
      switch (scope.Type) {
        case DeclarationsCacheScope.MyType.SOLUTION_WITH_LIBRARIES:
          // With libraries, every key of the index is a name present somewhere in the solution.
          return (String[])new ArrayList(myShortNamesIndex.Keys).ToArray(typeof(string));
        case DeclarationsCacheScope.MyType.SOLUTION_NO_LIBRARIES: {
            ArrayList list = new ArrayList();
            foreach (IList col in myShortNamesIndex.Values)
              foreach (IDeclaredElementInfo item in col) {
                if (!(item.Module is IAssembly)) {
                  list.Add(item.ShortName);
                  // One non-assembly entry is enough to include the name, and the break keeps it
                  // from being added more than once. For example, "Foo" declared in an assembly
                  // and in a project is listed once.
                  break;
                }
              }
            return (String[])list.ToArray(typeof(string));
          }
        default: {
            // A trie walk can meet the same short name in several entries, so a set removes the
            // duplicates.
            HashSet set = new HashSet();
            foreach (IDeclaredElementInfo data in GetAllElementsSortedByShortName(scope)) {
              if (data != null) {
                set.Add(data.ShortName);
              }
            }
            return (string[])set.ToArray(typeof(string));
          }
      }
    }

    /// <summary>
    /// Returns all possible inheritors with given short type name in a given cache scope.
    /// </summary>
    /// <param name="scope">Cache scope.</param>
    /// <param name="shortName">Short name of type.</param>
    /// <returns>Elements with given type short name.</returns>
    public IDeclaredElementInfo[] GetPossibleInheritors(DeclarationsCacheScope scope, string shortName) {
      // Only the two solution-wide scopes are supported; any other scope throws.
      ArrayList result;
      switch (scope.Type) {
        case DeclarationsCacheScope.MyType.SOLUTION_WITH_LIBRARIES:
          // The index list is not copied here; ToArray at the end still returns a new array.
          result = (ArrayList)myInheritorsNamesIndex[shortName];
          break;
        case DeclarationsCacheScope.MyType.SOLUTION_NO_LIBRARIES: {
            result = (ArrayList)myInheritorsNamesIndex[shortName];
            if (result != null) {
              // The list is copied so that filtering does not change the index itself.
              result = new ArrayList(result);
              // Entries from assemblies are removed. The index only advances past kept entries,
              // because removal shifts the next entry into position i.
              for (int i = 0; i < result.Count; ) {
                if (!(((IDeclaredElementInfo)result[i]).Module is IAssembly)) {
                  ++i;
                  continue;
                }
                result.Remove(result[i]);
              }
            }
          }
          break;
        default:
          throw new InvalidOperationException("GetPossibleInheritors for such scope is not implemeneted.");
      }

      if (result == null) {
        return SymbolCacheUtil.EMPTY_INFO_ARRAY;
      }
      return (IDeclaredElementInfo[])result.ToArray(typeof(IDeclaredElementInfo));
    }

    /// <summary>
    /// Subscribing with a null project before the base call means the handlers are attached before
    /// the solution is walked.
    /// </summary>
    public override void SolutionBeforeOpened(ISolutionVisitor solutionVisitor) {
      this.OnProjectAdded(null, solutionVisitor);
      base.SolutionBeforeOpened(solutionVisitor);
    }

    #endregion

    #region Persistence

    public override string PersistenceDirectoryName {
      get { return "SymbolCache"; }
    }

    /// <summary>
    /// Built on the first restore by a MapFiller walk of the solution, then reused by every later
    /// restore.
    /// </summary>
    private Map myTemporaryData = null;

    /// <summary>
    /// Builds the persisted record for one project-model element under its file handle. An Invalid
    /// cache persists nothing and hands back handle 0.
    /// </summary>
    public override void StoreItemInformation(JetBrains.MelbeTra.ProjectModel.IProjectModelElement item, object[] information, out int fileHandle) {
      if (Invalid) {
        fileHandle = 0;
        return;
      }

      IPersistenceManager persistenceManager = PersistenceManager.GetInstance(mySolution);
      IAssemblyReference assemblyReference = item as IAssemblyReference;
      fileHandle = SymbolCacheUtil.GetFileHandle(item, persistenceManager, mySolution);
      
      IList data;
      if (assemblyReference != null) {
        // Assembly data is keyed in the files index by the resolved assembly. A handle that
        // already has a record, for example from another reference to the same assembly, is not
        // stored twice.
        Assembly resAss = ModuleManager.GetInstance(mySolution).ResolvedAssembly((IAssemblyReference)item);
        data = (IList)myFilesIndex[resAss];
        if (Data.ContainsKey(fileHandle))
          return;
      } else {
        data = (IList)myFilesIndex[item];
      }
      // An element with no entries still gets a record, so a later restore finds it up to date and
      // does not re-parse.
      if (data == null) {
        data = new ArrayList();
      }
      string location = persistenceManager.GetFileLocation(fileHandle);
      PerFileData fdata = new PerFileData(fileHandle);
      foreach (TrieDataBase datum in data) {
        IDeclaredElementInfo declInfo = (IDeclaredElementInfo) datum;
        // Entries with no project item, or whose project item is this element, go into its record;
        // any other entry is left out.
        if (declInfo.ProjectItem == null || declInfo.ProjectItem.Equals(item))
          fdata.Store(persistenceManager, datum, location, mySolution);
      }
      // Project items also persist their alias pairs, and Restore puts them back into the alias
      // cache.
      if (item is IProjectItem) {
        fdata.Store(myAliasCache.GetAliasPairs((IProjectItem)item));
      }
      Data.Add(fileHandle, fdata);
    }

    /// <summary>
    /// Returns true only when a current record was loaded and the persistence manager is not
    /// invalid. In every other case the record is removed and false tells the caller to parse
    /// again.
    /// </summary>
    public override bool RestoreItemInformation(JetBrains.MelbeTra.ProjectModel.IProjectModelElement item, out int fileHandle) {
      IPersistenceManager persistenceManager = PersistenceManager.GetInstance(mySolution);
      fileHandle = SymbolCacheUtil.GetFileHandle(item, persistenceManager, mySolution);
      PerFileData data;
      try {
        data = (PerFileData) Data[fileHandle];
      } catch(Exception) {
        Logger.LogExceptionSilently(new ApplicationException("This exception should be only in debug"));
        return false;
      }
      if (data != null) {
        if (myTemporaryData == null) {
          myTemporaryData = new Map();
          mySolution.Accept(new MapFiller(myTemporaryData));
        }
        if (data.IsUptoDate(persistenceManager)) {
          data.Restore(this, item, myTemporaryData);
          return !persistenceManager.Invalid;
        } else {
          // For a source project, even a stale record is loaded, bringing back its namespace
          // entries. The method still returns false, so the caller re-parses and stores again.
          if (item is IProject && !ModuleManager.TreatProjectAsAssembly((IProject)item))
            data.Restore(this, item, myTemporaryData);
        }
      }
      Data.Remove(fileHandle);
      return false;
    }

    /// <summary>
    /// Serialized as a whole; it holds hibernated clones of trie entries and the alias pairs of one
    /// element.
    /// </summary>
    [Serializable]
    private class PerFileData {
      private int myFileHandle;
      private ArrayList myData = new ArrayList();
      private ArrayList myAliases = new ArrayList();

      /// <summary>
      /// Checks every stored entry before adding any of them, so a bad record leaves the cache as
      /// it was and goes through SignalFault instead of being half-loaded.
      /// </summary>
      public void Restore(SymbolCache cache, JetBrains.MelbeTra.ProjectModel.IProjectModelElement element, Map map) {
        IModule module;
        object andSoBelongHere;
        
        if (element is IAssemblyReference) {
          Assembly assembly = ModuleManager.GetInstance(cache.mySolution).ResolvedAssembly((IAssemblyReference)element);
          QualifiedNamesTrie trie = cache.Trie(assembly, false);
          Consumer collector = new Consumer(cache);
          trie.CollectChildrenData(String.Empty, collector);
          // When the assembly's trie already has data, for example restored through another
          // reference, nothing is added again.
          if (trie != null && collector.Data.Count > 0) {
            return;
          }
          module = assembly;
          andSoBelongHere = assembly;
        } else {
          module = ((IProjectItem)element).GetProject();
          andSoBelongHere = element;
        }

        IPersistenceManager persistenceManager = PersistenceManager.GetInstance(cache.mySolution);
        QualifiedNamesTrie nametrie = cache.Trie(module, false);
        if (nametrie == null) {
          cache.SignalFault(element);
          return;
        }
        foreach (TrieDataBase data in myData) {
          // A true result from WakeUp counts as a failed wake-up.
          if (data.WakeUp(persistenceManager, map)) {
            cache.SignalFault(element);
            return;
          }
          if (data.IsEmpty())
            continue;
          IDeclaredElementInfo infoData = (IDeclaredElementInfo)data;
          // An entry belonging to another module means the record does not match this element.
          if (!module.Equals(infoData.Module)) {
            cache.SignalFault(element);
            return;
          }
          if (nametrie == null) {
            cache.SignalFault(element);
            return;
          }
          // An entry already present at the same name would be duplicated, so the record is
          // rejected.
          if (nametrie.Find(data.QualifiedName) != null) {
            cache.SignalFault(element);
            return;
          }
        }
        foreach (TrieDataBase data in myData) {
          if (data.IsEmpty())
            continue;

          // Entries are registered exactly as a parse would register them: trie, files index under
          // the element, short-name index, and inheritors index.
          nametrie.Add(data.QualifiedName, data);
          SymbolCacheUtil.AddIndexEntry(cache.myFilesIndex, andSoBelongHere, data);
          string shortName = data.ShortName;
          SymbolCacheUtil.AddIndexEntry(cache.myShortNamesIndex, shortName, data);
          // Library entries keep one base-name list; source entries give all base names across
          // their declarations.
          string[] arr = (data is LibraryTrieData) ? ((LibraryTrieData)data).GetBaseShortNames() : ((SourceTrieData)data).GetAllBaseShortNames();
          foreach (string name in arr) {
            SymbolCacheUtil.AddIndexEntry(cache.myInheritorsNamesIndex, name, data);
          }
        }
        if (element is IProjectItem) {
          // The restored alias pairs replace whatever pairs the alias cache held for this item.
          cache.myAliasCache.SetPairs(myAliases, (IProjectItem)element);
          //This should be only here since fileitem always present in project.
        }
      }

      public PerFileData(int fileHandle) {
        myFileHandle = fileHandle;
      }

      /// <summary>
      /// The entry is cloned before Hibernate, so the live entry in the trie stays usable after
      /// storing.
      /// </summary>
      public void Store(IPersistenceManager persistenceManager, TrieDataBase data, string location, ISolution solution) {
        object bob = data.Clone();
        ((TrieDataBase)bob).Hibernate(persistenceManager);
        myData.Add(bob);
      }

      public void Store(ArrayList aliases) {
        myAliases = aliases;
      }

      public bool IsUptoDate(IPersistenceManager persistenceManager) {
        return persistenceManager.IsUpToDate(myFileHandle);
      }

    }
    #endregion
    #region main FileProcessor (CompiledFileProcessor, SourceFileProcessor) classes

    /// <summary>
    /// Shared base of the processors. It holds the cache and the target module, and FillTrieData
    /// registers a new entry in the module's trie, the files index and the short-name index;
    /// subclasses add the inheritors index.
    /// </summary>
    private class FileProcessorBase {

      private SymbolCache myCache;
      private IModule myModule;

      protected FileProcessorBase(SymbolCache cache, IModule module) {
        myCache = cache;
        myModule = module;
      }

      protected SymbolCache Cache {
        get { return myCache; }
      }
      protected IModule Module {
        get { return myModule; }
      }

      /// <summary>
      /// filesIndexKey decides which removal path later finds the entry: the file, the project or
      /// the assembly.
      /// </summary>
      protected TrieDataBase FillTrieData(TrieDataBase data, object filesIndexKey) {
        myCache.Trie(myModule, true).Add(data.QualifiedName, data);
        SymbolCacheUtil.AddIndexEntry(myCache.myFilesIndex, filesIndexKey, data);
        SymbolCacheUtil.AddIndexEntry(myCache.myShortNamesIndex, data.ShortName, data);
        return data;
      }

    }

    private abstract class CompiledCodeProcessorBase : FileProcessorBase {
      protected CompiledCodeProcessorBase(SymbolCache cache, IModule module)
        : base(cache, module) {
      }

      /// <summary>
      /// For each type, the loop adds an entry for each of its qualifications produced by
      /// NextQualification, stopping when it reaches the full type name. Then it adds the type and
      /// recurses into its nested types.
      /// </summary>
      public void Process() {
        PsiManager psiManager = PsiManager.GetInstance(Cache.mySolution);
        ILibraryFile globFile = GetLibraryFile(psiManager);

        foreach (ITypeElement type in globFile.Types) {
          string typeName = type.QualifiedName;
          for (string name = StringUtil.NextQualification("", typeName); name != typeName; name = StringUtil.NextQualification(name, typeName)) {

            Add(GetNamespace(name, psiManager), name);
          }

          Add(type, type.QualifiedName);
          ProcessTypeElement(type, type.QualifiedName);
        }
        
      }

      /// <summary>
      /// An existing entry, for example a namespace shared by many types, is reused without
      /// re-registering it. Only new entries go through CreateTrieData, and through it
      /// FillTrieData.
      /// </summary>
      private TrieDataBase Add(IDeclaredElement declaredElement, string fullName) {
        LibraryTrieData trie = (LibraryTrieData) Cache.Trie(Module, true).Find(fullName);
        if (trie == null) {
          trie = (LibraryTrieData) CreateTrieData(declaredElement, fullName);
        }
        if (declaredElement is ITypeElement) {
          // The cast expects compiled types to be reflection TypeElement objects, which provide
          // the supertype names.
          Psi.Impl.Reflection.TypeElement type = (Psi.Impl.Reflection.TypeElement) declaredElement;
          foreach (string baseName in type.GetSuperTypeNames()) {
            Logger.Assert(baseName != "",
              "short name should not be null");
            // Each base name is recorded on the entry and indexed, so GetPossibleInheritors can
            // find this type by its base's short name.
            trie.AddBaseName(baseName);
            SymbolCacheUtil.AddIndexEntry(Cache.myInheritorsNamesIndex,
              baseName, trie);
          }
        }
        return trie;
      }

      protected abstract LibraryTrieData CreateTrieData(IDeclaredElement element, string name);
      protected abstract ILibraryFile GetLibraryFile(PsiManager manager);
      protected abstract INamespace GetNamespace(string name, PsiManager manager);

      /// <summary>
      /// Nested types are named by adding their short name to the outer qualified name,
      /// recursively.
      /// </summary>
      private void ProcessTypeElement(ITypeElement type, string prefix) {
        foreach (ITypeElement nestedtype in type.NestedTypes) {
          string fullName = StringUtil.Combine(prefix, nestedtype.ShortName);
          Add(nestedtype, fullName);
          ProcessTypeElement(nestedtype, fullName);
        }
      }
    }

    /// <summary>
    /// Indexes a project's compiled output into the project's trie. Entries are keyed by the
    /// project in the files index, which is the key InvalidateTrieDataForCompiledModule(project)
    /// removes by.
    /// </summary>
    private class CompiledCodeProcessor : CompiledCodeProcessorBase {
      private IProject myProject;
      private IAssembly myAssembly;
      public CompiledCodeProcessor(SymbolCache cache, IProject project, IAssembly assembly)
        : base(cache, project) {
        myProject = project;
        myAssembly = assembly;
      }

      protected override LibraryTrieData CreateTrieData(IDeclaredElement element, string name) {
        return (LibraryTrieData) FillTrieData(new CompiledTrieData(name, myAssembly, myProject, element), myProject);
      }

      protected override ILibraryFile GetLibraryFile(PsiManager manager) {
        return ModuleManager.GetInstance(manager.Solution).GetLibraryFile(myProject);
      }
      protected override INamespace GetNamespace(string name, PsiManager manager) {
        return NamespacePart.GetNamespace(myProject, name);
      }
    }

    /// <summary>
    /// Indexes a referenced assembly into its own trie, with entries keyed by the assembly,
    /// matching InvalidateTrieDataForAssembly.
    /// </summary>
    private class LibFileProcessor : CompiledCodeProcessorBase {
      private IAssembly myAssembly;
      public LibFileProcessor(SymbolCache cache, IAssembly assembly)
        : base(cache, assembly) {
        myAssembly = assembly;
      }

      protected override LibraryTrieData CreateTrieData(IDeclaredElement element, string name) {
        return (LibraryTrieData) FillTrieData(new LibraryTrieData(name, myAssembly, element), myAssembly);
      }

      protected override ILibraryFile GetLibraryFile(PsiManager manager) {
        return ModuleManager.GetInstance(manager.Solution).GetLibraryFile(myAssembly);
      }
      protected override INamespace GetNamespace(string name, PsiManager manager) {
        return NamespacePart.GetNamespace(myAssembly, manager, name);
      }
    }

    /// <summary>
    /// Parses one source file into the project's trie: namespaces, top-level types and nested
    /// types, plus the alias pairs from imports.
    /// </summary>
    private class SourceFileProcessor : FileProcessorBase {
      IProjectItem myProjectItem;
      IProject myProject;
      public SourceFileProcessor(SymbolCache cache, IProjectItem projectItem)
        : base(cache, projectItem.GetProject()) {
        myProjectItem = projectItem;
        myProject = projectItem.GetProject();
      }

      /// <summary>
      /// Type entries are keyed in the files index by the file, so InvalidateProjectItem finds them
      /// through that file.
      /// </summary>
      private SourceTrieData CreateTrieData(IProjectItem file, ITypeDeclaration declaration, string fullName) {
        return (SourceTrieData) FillTrieData(new SourceTrieData(file, fullName, declaration.DeclaredElement), file);
      }

      /// <summary>
      /// Namespace entries are keyed by the project, because one namespace may be declared in many
      /// files.
      /// </summary>
      private SourceTrieData CreateTrieData(IProject prj,  INamespace namespac, string fullName) {
        return (SourceTrieData) FillTrieData(new SourceTrieData(prj, fullName, namespac), prj);
      }

      /// <summary>
      /// A type name already present, as with a partial type split across files, shares one entry.
      /// The entry gets a declaration for this file only if it has none yet.
      /// </summary>
      private SourceTrieData Add(IProjectItem item,  ITypeDeclaration typeDeclaration, string fullName) {
        SourceTrieData trie = (SourceTrieData)Cache.Trie(myProject, true).Find(fullName);
        if (trie == null) {
          trie = CreateTrieData(item, typeDeclaration, fullName);
        } else if (!trie.HasDeclarationsIn(item)) {
          trie.StoreDeclaration(
            true /* isElementNode */,
            item,
            typeDeclaration.DeclaredElement.GetElementType());
        }
        SymbolCacheUtil.AddIndexEntry(Cache.myFilesIndex, item, trie);
        if (typeDeclaration is IMemberOwnerDeclaration) {
          foreach (string baseName in ((Psi.Impl.Tree.MemberOwnerDeclarationBase)typeDeclaration).GetSuperTypeNames()) {
            Logger.Assert(baseName != "",
              "short name should not be null");
            // Base names are recorded per file, which lets InvalidateProjectItem work out which
            // names to drop when this file goes away.
            trie.AddBaseName(item, baseName);
            SymbolCacheUtil.AddIndexEntry(Cache.myInheritorsNamesIndex,
              baseName, trie);
            if (item != null) {
              // Aliases come from the imports processed earlier in Process, so the alias cache has
              // to be filled before types are added. Each alias is indexed as a base name too.
              ArrayList aliases = Cache.myAliasCache.GetAliasedFor(item, baseName);
              if (aliases != null) {
                foreach (string alias in aliases) {
                  trie.AddBaseName(item, alias);
                  SymbolCacheUtil.AddIndexEntry(Cache.myInheritorsNamesIndex, alias, trie);
                }
              }
            }
          }
        }
        return trie;
      }

      /// <summary>
      /// Only creates the namespace entry; the caller records the declaration for this file.
      /// </summary>
      private SourceTrieData Add(INamespace nspc, string fullName) {
        SourceTrieData trie = (SourceTrieData) Cache.Trie(myProject, true).Find(fullName);
        if (trie == null) {
          trie = CreateTrieData(myProject, nspc, fullName);
        }
        return trie;
      }

      /// <summary>
      /// Null arrives for declarations that are not member owners; they have no nested types to
      /// walk.
      /// </summary>
      private void ProcessTypeDeclaration(IMemberOwnerDeclaration type, string prefix) {
        if (type == null)
          return;
        foreach (ITypeDeclaration nestedtype in type.NestedTypeDeclarations) {
          string fullName = StringUtil.Combine(prefix, nestedtype.DeclaredName);
          Add(myProjectItem, nestedtype, fullName);
          ProcessTypeDeclaration(nestedtype as IMemberOwnerDeclaration, fullName);
        }
      }
      
      private void ProcessNamespaceDeclaration(INamespaceDeclaration nspace, string prefix) {
        // Imports in this namespace are processed first, so that aliases are known before its
        // types record their base names.
        Cache.myAliasCache.ProcessPairs(nspace.Imports);
        foreach (INamespaceDeclaration subnspace in nspace.NamespaceDeclarations) {
          string name = StringUtil.Combine(prefix, subnspace.DeclaredName);
          // Walks from the outer namespace's name through the qualifications produced by
          // NextQualification until it returns null. Each step gets a namespace entry and a
          // declaration, and only the full name counts as the element node.
          for (string qualifier = prefix; qualifier != null;
            qualifier = StringUtil.NextQualification(qualifier, name)) {

            // The full name is resolved through the declaration itself; the shorter qualifiers are
            // resolved through the project.
            INamespace nspc =
              (qualifier == name) ?
              NamespacePart.GetNamespace(subnspace, qualifier) :
              NamespacePart.GetNamespace(myProject, qualifier);

            SourceTrieData data = this.Add(nspc, qualifier);
            data.StoreDeclaration(qualifier == name, myProjectItem, DeclaredElementType.NAMESPACE);
          }
          ProcessNamespaceDeclaration(subnspace, name);
        }
        foreach (ITypeDeclaration nestedtype in nspace.TypeDeclarations) {
          string fullName = StringUtil.Combine(prefix, nestedtype.DeclaredName);
          Add(myProjectItem, nestedtype, fullName);
          ProcessTypeDeclaration(nestedtype as IMemberOwnerDeclaration, fullName);
        }
      }

      public void Process() {
        IFile file = PsiManager.GetInstance(Cache.mySolution).GetPsiFile(myProjectItem);
        // Items without a PSI file add nothing.
        if (file == null)
          return;
        // File-level imports are processed before any type is added, so alias base names resolve
        // for top-level types.
        Cache.myAliasCache.ProcessPairs(file.Imports);
        // Types outside any namespace take their declared name as their full qualified name.
        foreach (ITypeDeclaration type in file.TypeDeclarations) {
          Add(myProjectItem, type, type.DeclaredName);
          ProcessTypeDeclaration(type as IMemberOwnerDeclaration, type.DeclaredName);
        }
        
        foreach (INamespaceDeclaration nspace in file.NamespaceDeclarations) {
          string name = nspace.DeclaredName;
          // Every qualification of a dotted namespace gets its own entry, so each outer namespace
          // can be looked up as well; the walk starts from the first one.
          for (string qualifier = StringUtil.NextQualification("", name); qualifier != null;
            qualifier = StringUtil.NextQualification(qualifier, name)) {

            INamespace nspc =
              (qualifier == name) ?
              NamespacePart.GetNamespace(nspace, name) :
              NamespacePart.GetNamespace(myProject, qualifier);

            SourceTrieData data = this.Add(nspc, qualifier);
            data.StoreDeclaration(qualifier == name, myProjectItem, DeclaredElementType.NAMESPACE);
          }
          // Namespaces and types inside the declaration are processed with its full name as their
          // prefix.
          ProcessNamespaceDeclaration(nspace, name);
        }
      }
    }

    #endregion
  }
}
