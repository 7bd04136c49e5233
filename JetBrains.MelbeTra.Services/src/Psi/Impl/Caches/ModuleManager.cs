/*
 * Tracks, for one solution, which assembly each assembly reference resolves to, which project
 * builds which assembly, the library PSI file held for each assembly, and the dependency graph
 * between projects and assemblies. References wait in a pending set and are resolved lazily by
 * RunResolve, which every resolving lookup triggers through ResolveYetUnresolvedLibraries before
 * it reads the maps. Project-model events empty the two result caches, then edit the pending set,
 * the maps and the graph, and some of them resolve at once. Preprocess is the load step: it drops
 * outdated persisted entries, marks assemblies with stored PSI, queues every reference, resolves,
 * and then builds the graph. StoreItemInformation and RestoreItemInformation save and reload one
 * assembly's PSI and its dependency handles.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Reflection;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  internal class ModuleManager : PersistableCache, IModuleManager
  {
    /// <summary>
    /// Persisted record for one assembly, keyed by its file handle. It holds the library PSI file
    /// and the file handles of the assemblies that assembly depends on. When the file is non-null,
    /// the constructor stores its strings through a context over the solution's string pool.
    /// RestoreItemInformation reads them back through a context over the same pool.
    /// </summary>
    [Serializable]
    private class ItemInfo
    {
      private File myPsi;
      /// <summary>
      /// Boxed int file handles, as built in StoreItemInformation and read back as ints in
      /// RestoreItemInformation.
      /// </summary>
      private ArrayList myReferenced;

      public ItemInfo(File myPsi, ArrayList myReferenced, ISolution solution)
      {
        if (myPsi != null)
        {
          IPersistenceManager pm = PersistenceManager.GetInstance(solution);
          myPsi.StoreStrings(new SerializationContext(pm.StringPool));
        }
        this.myPsi = myPsi;
        this.myReferenced = myReferenced;
      }

      public File Psi
      {
        get { return myPsi; }
      }

      public ArrayList Referenced
      {
        get { return myReferenced; }
      }
    }

    public static IModuleManager GetInstance(ISolution solution)
    {
      // The as-cast yields null when the registered IModuleManager component is not a
      // ModuleManager.
      return solution.GetComponent(typeof(IModuleManager)) as ModuleManager;
    }

    public ModuleManager(ISolution solution) : base(solution) {}

    public override string PersistenceDirectoryName
    {
      get { return "IModuleManager"; }
    }

    /// <summary>
    /// Empties both GetReferencedModules caches and asks every library PSI file to drop its cached
    /// data. Each project-model event calls this first, so no lookup returns results built from the
    /// old graph.
    /// </summary>
    private void ClearCachedInformation()
    {
      myProjectDepsCache.Clear();
      myLibraryDepsCache.Clear();
      foreach (File file in myAssemblyToPsiMap.AllPsi())
      {
        file.ClearCachedInformation();
      }
    }

    /// <summary>
    /// The PSI file's owner module is the project that builds the assembly, when one is mapped in
    /// myAssemblyToProjectMap, and otherwise the assembly itself.
    /// </summary>
    private void SetLibrary(File file, IAssembly assembly)
    {
      IProject project = (IProject) myAssemblyToProjectMap[assembly];
      file.SetLibrary(project != null ? (IModule) project : (IModule) assembly);
    }

    /// <summary>
    /// lock(this) lets the same thread enter again, so this flag is what makes the assertion in
    /// ResolveYetUnresolvedLibraries catch a nested resolution.
    /// </summary>
    private bool myLock = false;

    /// <summary>
    /// Hands MDBuilder the pending references, the candidate assemblies and the graph, and gets
    /// back one AssemblyPsiInfo per located assembly. For each resolved reference it records the
    /// assembly, plus the project mapping when that reference is a project's output. It installs
    /// PSI for assemblies not yet known. The pass repeats while needCollectModuleDependency is set,
    /// each time starting from whatever is still pending.
    /// </summary>
    private void RunResolve(IProgressIndicator pi)
    {
      SystemLibrariesContainer systemLibrariesContainer =
        SystemLibrariesContainer.GetInstance();
      // Assemblies that already have PSI entries are joined with the system container's known
      // assemblies, and the set keeps an assembly that both sources list only once.
      HashSet assemblies = new HashSet(myAssemblyToPsiMap.AllAssemblies());
      assemblies.AddAll(systemLibrariesContainer.KnownAssemblies);
      bool needCollectModuleDependency;
      AssemblyPsiInfo[] infos = MDBuilder.GetPsiForAssemblies(
        myYetUnresolvedReferences, assemblies, myModuleDeps, pi, mySolution, out needCollectModuleDependency);

      ArrayList referencesToReResolve = new ArrayList();
      foreach (AssemblyPsiInfo info in infos)
      {
        Assembly assembly = info.LocatedAssembly;
        // A new Assembly is built from the located one's location, strong-name data and name,
        // bound to mySolution, and this object is what the maps use as a key.
        assembly = new Assembly(mySolution, assembly.Location, assembly.HasStrongName, assembly.StrongName,
                                assembly.Name);
        foreach (IAssemblyReference reference in info.GetResolvedReferences())
        {
          AssemblyReference assemblyReference = (AssemblyReference)reference;
          assemblyReference.SetSolution(mySolution);
          // Leaving the pending set stops later lookups from resolving this reference again.
          myYetUnresolvedReferences.Remove(assemblyReference);
          myResolvedReferenceToAssemblyMap.Set(assemblyReference, assembly);
          IProject project = (IProject)myReferenceToProjectMap[assemblyReference];
          // Only references that are some project's output get the two-way project/assembly
          // entries that GetOutput and GetProject read.
          if (project != null)
          {
            myProjectToAssemblyMap[project] = assembly;
            myAssemblyToProjectMap[assembly] = project;
          }
        }
        bool weAlreadyHaveThisAssembly = myAssemblyToPsiMap.Contains(assembly);
        if (weAlreadyHaveThisAssembly)
        {
          // Marked assemblies come from up-to-date persisted data (see Preprocess), so they are
          // expected only during startup and without a freshly built PSI file.
          if (myAssemblyToPsiMap.IsMarked(assembly))
          {
            // we just were aware of this assembly, let's validate whether it's ok
            Logger.Assert(Startup);
            Logger.Assert(info.PsiFile == null);
          }
        }
        else
        {
          if (info.PsiFile != null)
          {
            SetLibrary(info.PsiFile, assembly);
            myAssemblyToPsiMap.SetFile(assembly, info.PsiFile);

            // When the system container already holds PSI for this assembly, or does not accept
            // this info, the first resolved reference is kept during startup and stored in the
            // persistent image at the end of the startup block.
            if (systemLibrariesContainer.HasPsiForAssembly
                  (assembly) || !systemLibrariesContainer.SetAssemblyPsi(assembly, info))
            {
              if (Startup)
                referencesToReResolve.Add(info.GetResolvedReferences()[0]);
            }
          }
          else
          {
            // No PSI was built here, but the system container has one for this assembly.
            if (systemLibrariesContainer.HasPsiForAssembly(assembly))
            {
              // this library is referenced by some non-C# project -- need to override file name
              ILibraryFile file = systemLibrariesContainer.GetAssemblyPsi(assembly);
              // With no file, the assembly is dropped, its references go back to pending, and
              // another pass is forced.
              if (file == null)
              {
                // Strange this library looses attribute ii it once had. Run resolve again.
                needCollectModuleDependency = true;
                myAssemblyToPsiMap.Remove(assembly);
                foreach (IAssemblyReference ar in info.GetResolvedReferences())
                {
                  AssemblyReference anAssemblyReference = (AssemblyReference) ar;
                  myResolvedReferenceToAssemblyMap.Remove(anAssemblyReference);
                  myYetUnresolvedReferences.Add(anAssemblyReference);
                }
              }
              else
              {
                SetLibrary((File) file, assembly);
                myAssemblyToPsiMap.SetFile(assembly, file);
              }
            }
          }
        }
      }

      // The very first time all references won't be resolved to right assemblies.
      // Let's run resolver second time after we have additional information
      // as a list of assemblies having PSI with attributes.
      if (Startup)
      {
        // check precisely all depedencies
        foreach (DictionaryEntry entry in myResolvedReferenceToAssemblyMap.GetEnumerator())
        {
          AssemblyReference assemblyReference = (AssemblyReference) entry.Key;
          Assembly assembly = (Assembly) entry.Value;
          // During startup, every reference whose assembly is still only marked is restored from
          // the persistent image. If that fails, the assembly and its mapping are dropped, the
          // reference is queued again and another pass is forced.
          if (myAssemblyToPsiMap.IsMarked(assembly)
                &&
                !RestoreFromPersistentImage
                   (assemblyReference))
          { // that library is bad
            myAssemblyToPsiMap.Remove(assembly);
            myResolvedReferenceToAssemblyMap.Remove(assemblyReference);
            myYetUnresolvedReferences.Add(assemblyReference);
            needCollectModuleDependency = true;
          }
        }

        // References gathered at the container check are written to the persistent image with an
        // empty information array.
        foreach (IAssemblyReference reference in referencesToReResolve)
        {
          StoreInPersistentImage(reference, new object[] {});
        }

        // Assemblies with PSI entries that no resolved reference and no project output point to
        // are removed, together with their persisted record under the assembly's file handle.
        ArrayList allAssemblies = new ArrayList(myAssemblyToPsiMap.AllAssemblies());
        foreach (DictionaryEntry entry in myResolvedReferenceToAssemblyMap.GetEnumerator())
          allAssemblies.Remove(entry.Value);
        foreach (Assembly assembly in myProjectToAssemblyMap.Values)
          allAssemblies.Remove(assembly);
        IPersistenceManager pm = PersistenceManager.GetInstance(mySolution);
        foreach (Assembly useless in allAssemblies)
        {
          int fileHandle = pm.GetFileHandle(useless);
          myAssemblyToPsiMap.Remove(useless);
          Data.Remove(fileHandle);
        }
      }

      // Another pass runs with a null progress indicator. Only a pass that needs no further
      // collection gives each library PSI file the solution's PsiManager.
      if (needCollectModuleDependency)
      {
        RunResolve(NullProgressIndicator.INSTANCE);
      }
      else
      {
        foreach (File file in myAssemblyToPsiMap.AllPsi())
          file.PsiManager = PsiManager.GetInstance(mySolution);
      }
    }

    /// <summary>
    /// Guard run before the resolving lookups. It resolves the pending references under a lock on
    /// this and does nothing when the set is empty. The flag is reset in finally, so an exception
    /// in RunResolve does not leave it set.
    /// </summary>
    private void ResolveYetUnresolvedLibraries()
    {
      lock (this)
      {
        Logger.Assert(myLock == false);
        myLock = true;

        try
        {
          int oldYetUnresolvedReferences = myYetUnresolvedReferences.Count;
          if (oldYetUnresolvedReferences > 0)
          {
            RunResolve(NullProgressIndicator.INSTANCE);
          }
        }
        finally
        {
          myLock = false;
        }
      }
    }

    /// <summary>
    /// Removes the PSI entry and every reference mapping of each assembly that the graph no longer
    /// holds information for, for example after a project or reference is removed. A copy is walked
    /// because entries are removed from the map inside the loop.
    /// </summary>
    private void
      ClearUnreferencedAssembliesInfomation()
    {
      ArrayList assembliesWithPsi = new ArrayList(myAssemblyToPsiMap.AssembliesWithPsi());
      foreach (Assembly assembly in assembliesWithPsi)
      {
        if (!myModuleDeps.AssemblyInformationPresent(assembly))
        {
          myAssemblyToPsiMap.Remove(assembly);
          foreach (DictionaryEntry entry in myResolvedReferenceToAssemblyMap.GetEnumerator())
          {
            if (entry.Value.Equals(assembly))
            {
              myResolvedReferenceToAssemblyMap.Remove((AssemblyReference) entry.Key);
            }
          }
        }
      }
    }

    /// <summary>
    /// For a project handled as an assembly, its output reference is queued when unresolved and
    /// mapped to the project. Then the project gets graph edges to the projects it references and
    /// to the resolved assemblies of its assembly references. IsResolved and ResolvedAssembly each
    /// run pending resolution first, so a reference queued in one iteration is resolved before its
    /// assembly is looked up.
    /// </summary>
    private void CollectModuleDependencies(IProject project)
    {
      if (TreatProjectAsAssembly(project))
      {
        // Adding project to mapping: IAssemblyReference to IProject.
        IAssemblyReference assemblyReference = project.CurrentOutputAssembly;
        if (assemblyReference != null)
        {
          if (!IsResolved(assemblyReference))
          {
            myYetUnresolvedReferences.Add(assemblyReference);
          }

          myReferenceToProjectMap[assemblyReference] = project;
        }
      }

      foreach (IProjectReference projectReference in project.GetProjectReferences())
      {
        myModuleDeps.AddProjectDep(project, projectReference.Project);
      }

      foreach (IAssemblyReference assemblyReference in project.GetAssemblyReferences())
      {
        if (!IsResolved(assemblyReference))
        {
          myYetUnresolvedReferences.Add(assemblyReference);
        }

        myModuleDeps.AddProjectDep(project, ResolvedAssembly(assemblyReference));
      }

      myModuleDeps.AddProjectDep(project, null);
    }

    public IAssembly GetOutput(IProject project)
    {
      return (IAssembly) myProjectToAssemblyMap[project];
    }

    public IProject GetProject(IAssembly assembly)
    {
      return (IProject) myAssemblyToProjectMap[assembly];
    }

    /// <summary>
    /// True for non-C# projects that are not special. Such projects are handled through their
    /// output assembly, and GetLibraryFile(IProject) asserts this.
    /// </summary>
    public static bool TreatProjectAsAssembly(IProject project)
    {
      return project.LanguageType != LanguageType.CSHARP && !project.IsSpecialProject;
    }

    void IModuleManager.OnProjectAdded(IProject prj)
    {
      ClearCachedInformation();

      // The order matters. CollectModuleDependencies clear project
      // dependencies cache for the added project. OnProjectAdded for
      // all other projects will add dependency.
      CollectModuleDependencies(prj);

      // Records the added project's own references in the graph.
      myModuleDeps.AddProjectReferences(prj);

      // Adds an edge from every other project that references the added one.
      foreach (IProject project in mySolution.GetAllProjects())
      {
        if (!project.Equals(prj))
        {
          foreach (IProjectReference projectReference in project.GetProjectReferences())
          {
            if (projectReference.Project.Equals(prj))
            {
              myModuleDeps.AddProjectDep(project, projectReference.Project);
            }
          }
        }
      }

      // This should not be necessary. Already done in CollectModuleDependencies.
      if (TreatProjectAsAssembly(prj))
      {
        IAssemblyReference reference = prj.CurrentOutputAssembly;
        if (reference != null)
        {
          myReferenceToProjectMap[reference] = prj;
          myYetUnresolvedReferences.Add(reference);
        }
      }
    }

    /// <summary>
    /// An assembly reference is queued and resolved at once by the ResolvedAssembly call before the
    /// edge is added, so the edge target may be null if resolution fails. Then RunResolve runs with
    /// the caller's progress indicator.
    /// </summary>
    void IModuleManager.OnReferenceAdded(IProject prj, IModuleReference reference, IProgressIndicator pi)
    {
      ClearCachedInformation();
      IAssemblyReference assemblyReference = reference as IAssemblyReference;
      if (assemblyReference != null)
      {
        myYetUnresolvedReferences.Add(assemblyReference);
        myModuleDeps.AddProjectDep(prj, ResolvedAssembly(assemblyReference));
        RunResolve(pi);
      }
      else
      {
        // A reference that is not an assembly reference is cast to IProjectReference, and any
        // other kind throws InvalidCastException.
        myModuleDeps.AddProjectDep(prj, ((IProjectReference) reference).Project);
      }
    }

    void IModuleManager.OnProjectRemoved(IProject prj)
    {
      ClearCachedInformation();
      myModuleDeps.RemoveProject(prj);
      ClearUnreferencedAssembliesInfomation();
    }

    /// <summary>
    /// The removed assembly reference is queued so that ResolvedAssembly resolves it before its
    /// edge is removed. Afterwards, assemblies no longer in the graph lose their PSI and mappings.
    /// </summary>
    void IModuleManager.OnReferenceRemoved(IProject prj, IModuleReference reference)
    {
      ClearCachedInformation();
      IAssemblyReference assemblyReference = reference as IAssemblyReference;
      if (assemblyReference != null)
      {
        myYetUnresolvedReferences.Add(assemblyReference);
        IAssembly value = ResolvedAssembly(assemblyReference);
        myModuleDeps.RemoveModuleDep(prj, value);
      }
      else
      {
        IProject project = ((IProjectReference) reference).Project;
        myModuleDeps.RemoveModuleDep(prj, project); // reference should be resolved to project 
      }
      ClearUnreferencedAssembliesInfomation();
    }

    /// <summary>
    /// Drops the changed assembly's PSI, queues again the changed reference and every other
    /// reference that resolved to the same assembly, and clears its graph data. Then it resolves
    /// with the caller's progress indicator and rebuilds project edges for the requeued references.
    /// </summary>
    void IModuleManager.OnAssemblyChanged(IAssemblyReference assemblyReference, IProgressIndicator pi)
    {
      ClearCachedInformation();
      Assembly value = ResolvedAssembly(assemblyReference);
      // Holds the other references that pointed at the changed assembly, so they can be requeued
      // and given new project edges after resolving.
      ArrayList list = new ArrayList();

      if (value != null)
      {
        myAssemblyToPsiMap.Remove(value);
        foreach (DictionaryEntry entry in myResolvedReferenceToAssemblyMap.GetEnumerator())
        {
          if (entry.Value.Equals(value))
          {
            list.Add(entry.Key);
          }
        }
        myYetUnresolvedReferences.Add(assemblyReference);
        foreach (IAssemblyReference reference in list)
        {
          myResolvedReferenceToAssemblyMap.Remove(reference);
          myYetUnresolvedReferences.Add(reference);
        }
        myModuleDeps.ClearAssemblyInfo(value);
      }
      else
      {
        myYetUnresolvedReferences.Add(assemblyReference);
      }

      RunResolve(pi);
      // Project references unresolved references resolved to the assembly.
      // Reset dependency between project and assembly.
      if (list.Count > 0)
      {
        foreach (IProject prj in mySolution.GetAllProjects())
        {
          foreach (IAssemblyReference assemblyReference1 in prj.GetAssemblyReferences())
          {
            if (list.Contains(assemblyReference1))
            {
              myModuleDeps.AddProjectDep(prj, ResolvedAssembly(assemblyReference1));
            }
          }
        }
      }
    }

    /// <summary>
    /// Forgets the project's old output: the project/assembly entries, the references mapped to the
    /// project, the PSI and the reference mappings of the old assembly. It then maps and queues the
    /// current output reference. The ResolvedAssembly call resolves it at once so the new
    /// project/assembly pair can be recorded.
    /// </summary>
    void IModuleManager.OnProjectOutputChanged(IProject project)
    {
      ClearCachedInformation();
      IAssembly outputAssembly = (IAssembly) myProjectToAssemblyMap[project];
      myProjectToAssemblyMap.Remove(project);
      ArrayList list = new ArrayList();
      // Keys are gathered first and removed in a second loop because a Hashtable enumerator throws
      // once the table is changed.
      foreach (DictionaryEntry entry in myReferenceToProjectMap)
      {
        if (entry.Value.Equals(project))
        {
          list.Add(entry.Key);
        }
      }
      foreach (IAssemblyReference reference in list)
      {
        myReferenceToProjectMap.Remove(reference);
      }

      if (outputAssembly != null)
      {
        myAssemblyToProjectMap.Remove(outputAssembly);
        myProjectToAssemblyMap.Remove(project);
        myAssemblyToPsiMap.Remove(outputAssembly);
        foreach (DictionaryEntry entry in myResolvedReferenceToAssemblyMap.GetEnumerator())
        {
          if (entry.Value.Equals(outputAssembly))
          {
            myResolvedReferenceToAssemblyMap.Remove((AssemblyReference) entry.Key);
          }
        }
      }

      IAssemblyReference projectOutputAssemblyReference = project.CurrentOutputAssembly;
      if (projectOutputAssemblyReference != null)
      {
        myReferenceToProjectMap[projectOutputAssemblyReference] = project;
        myYetUnresolvedReferences.Add(projectOutputAssemblyReference);
        outputAssembly = ResolvedAssembly(projectOutputAssemblyReference);
        if (outputAssembly != null)
        {
          myAssemblyToProjectMap[outputAssembly] = project;
          myProjectToAssemblyMap[project] = outputAssembly;
        }
      }
    }

    protected override void OnPsiChanged(IElement elementContainingChanges,
                                         PsiChangedElementType elementType)
    {
      // Don't catch C# changes. Dependency resolver will notify us about
      // any changes manually. We need much finer control here.
    }

    /// <summary>
    /// Matches by output name only. The first C# project whose current output reference has the
    /// assembly's name wins, and null means none matched.
    /// </summary>
    private IProject GetCSharpProjectByAssembly
      (IProject[] projects, IAssembly asm)
    {
      // project has the same output name as an assembly
      foreach (IProject prj in projects)
      {
        if (prj.LanguageType == LanguageType.CSHARP)
        {
          IAssemblyReference assemblyReference = prj.CurrentOutputAssembly;
          if (assemblyReference != null && assemblyReference.Name.Equals(asm.Name))
          {
            return prj;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Cached per assembly, and an empty result is cached as well. Each assembly dependency becomes
    /// the C# project that builds an assembly of that name. Otherwise it is included only if some
    /// project's referenced modules list it as an assembly. An assembly the graph has no
    /// information for gets an empty array.
    /// </summary>
    public IModule[] GetReferencedModules(IAssembly assembly)
    {
      IModule[] results = (IModule[]) myLibraryDepsCache[assembly];

      if (results != null)
        return results;

      ResolveYetUnresolvedLibraries();

      ArrayList resultsList = new ArrayList();

      if (myModuleDeps.AssemblyInformationPresent(assembly))
      {
        IProject[] projects = mySolution.GetAllProjects();

        foreach (IAssembly assembly1 in myModuleDeps.GetAssemblyDeps(assembly))
        {
          IProject csProject = GetCSharpProjectByAssembly(projects, assembly1);
          if (csProject != null)
          {
            resultsList.Add(csProject);
          }
          else
          {
            bool found = false;
            foreach (IProject project in projects)
            {
              // This calls the project overload, which fills myProjectDepsCache for each project
              // it visits.
              IModule[] referencedModules = GetReferencedModules(project);
              foreach (IModule module in referencedModules)
              {
                if ((module is IAssembly) && module.Equals(assembly1))
                {
                  resultsList.Add(module);
                  found = true;
                  break;
                }
              }
              if (found)
                break;
            }
          }
        }
      }
      
      results = (IModule[]) resultsList.ToArray(typeof (IModule));
      myLibraryDepsCache[assembly] = results;
      return results;
    }

    public IModule[] GetReferencedModules(IProject project)
    {
      IModule[] results = (IModule[]) myProjectDepsCache[project];
      if (results == null)
      {
        ResolveYetUnresolvedLibraries();

        ArrayList resultsList = new ArrayList();

        IModule[] tempResults;

        // project is C# or none-functional
        if (TreatProjectAsAssembly(project))
        {
          ArrayList tempResultsList = null;
          // The result is the union of the output assembly's assembly dependencies and the
          // project's own module dependencies, without duplicates. It stays null when the output
          // is unknown or both lists are null.
          IAssembly output = GetOutput(project);
          if (output != null)
          {
            IAssembly[] assDeps = myModuleDeps.GetAssemblyDeps(output);
            if (assDeps != null)
            {
              tempResultsList = new ArrayList();
              tempResultsList.AddRange(assDeps);
            }

            IModule[] modulesDeps = myModuleDeps.GetModulesDeps(project);
            if (modulesDeps != null)
            {
              foreach (IModule module in modulesDeps)
              {
                if (tempResultsList == null)
                {
                  tempResultsList = new ArrayList();
                }

                if (!tempResultsList.Contains(module))
                {
                  tempResultsList.Add(module);
                }
              }
            }
          }

          tempResults = tempResultsList == null
                          ? null
                          : (IModule[]) tempResultsList.ToArray(typeof (IModule));
        }
        else
        {
          // ordinary project need explicit knowledge about all dependencies
          tempResults = myModuleDeps.GetModulesDeps(project);

          // Each assembly dependency is replaced by the C# project that builds an assembly of the
          // same name, if one exists. For example, a dependency named Foo becomes the C# project
          // whose output is Foo.
          if (tempResults != null)
          {
            IModule[] tempResults1 = new IModule[tempResults.Length];
            IProject[] projects = mySolution.GetAllProjects();
            for (int i = 0; i < tempResults.Length; ++i)
            {
              if (tempResults[i] is IProject)
              {
                tempResults1[i] = tempResults[i];
              }
              else
              {
                IProject proj = GetCSharpProjectByAssembly(projects, (IAssembly) tempResults[i]);
                tempResults1[i] = proj != null ? proj : tempResults[i];
              }
            }
            tempResults = tempResults1;
          }
        }

        // The empty array returned here is not cached, so the next call computes it again.
        if (tempResults == null)
        {
          return new IModule[0];
        }
        else
        {
          foreach (IModule module in tempResults)
          {
            if (module is IProject)
            {
              resultsList.Add(module);
            }
            else
            {
              Assembly asm = (Assembly) module;
              Logger.Assert(asm != null);
              resultsList.Add(asm);
            }
          }

          results = (IModule[]) resultsList.ToArray(typeof (IModule));
        }

        myProjectDepsCache[project] = results;
      }
      return results;
    }

    public ILibraryFile GetLibraryFile(IAssembly assembly)
    {
      ResolveYetUnresolvedLibraries();
      return myAssemblyToPsiMap.File(assembly);
    }

    /// <summary>
    /// The reference is queued when not resolved, then pending resolution runs, so the lookup sees
    /// the fresh mapping.
    /// </summary>
    public ILibraryFile GetLibraryFile(IAssemblyReference assemblyReference)
    {
      if (!IsResolved(assemblyReference))
      {
        myYetUnresolvedReferences.Add(assemblyReference);
      }

      ResolveYetUnresolvedLibraries();
      Assembly assembly = ResolvedAssembly(assemblyReference);
      return myAssemblyToPsiMap.File(assembly);
    }

    /// <summary>
    /// No resolution runs here, so the project's output must already be mapped.
    /// </summary>
    public ILibraryFile GetLibraryFile(IProject project)
    {
      Logger.Assert(TreatProjectAsAssembly(project));

      IAssembly assembly = (IAssembly) myProjectToAssemblyMap[project];

      return myAssemblyToPsiMap.File(assembly);
    }

    /// <summary>
    /// Runs pending resolution first. The result is true only when the reference maps to an
    /// assembly that also has a PSI entry.
    /// </summary>
    private bool IsResolved(IAssemblyReference assemblyReference)
    {
      ResolveYetUnresolvedLibraries();
      IAssembly assembly = myResolvedReferenceToAssemblyMap.Get(assemblyReference);
      return assembly != null && myAssemblyToPsiMap.Contains(assembly);
    }

    public Assembly ResolvedAssembly(IAssemblyReference assemblyReference)
    {
      ResolveYetUnresolvedLibraries();
      return (Assembly) myResolvedReferenceToAssemblyMap.Get(assemblyReference);
    }

    /// <summary>
    /// Reads the graph directly and does not trigger resolution.
    /// </summary>
    public bool IsReferencedInSolution(IAssembly assembly)
    {
      return myModuleDeps.AssemblyInformationPresent(assembly);
    }

    /// <summary>
    /// For an assembly reference, this is true when the resolved assembly lists itself among its
    /// assembly dependencies. For a project reference, it is true when the project lists itself
    /// among its module dependencies. An unresolved assembly, or one the graph has no information
    /// for, gives false.
    /// </summary>
    public bool IsSelfDependent(IModuleReference moduleReference)
    {
      if (moduleReference is IAssemblyReference)
      {
        Assembly assembly = ResolvedAssembly((IAssemblyReference) moduleReference);
        if (assembly == null || !myModuleDeps.AssemblyInformationPresent(assembly))
        {
          return false;
        }
        foreach (IAssembly dependent in myModuleDeps.GetAssemblyDeps(assembly))
        {
          Assembly dependentAsm = (Assembly) dependent;
          if (assembly.Equals(dependentAsm))
          {
            return true;
          }
        }
        return false;
      }

      IProject project = ((IProjectReference) moduleReference).Project;
      IModule[] depModules = myModuleDeps.GetModulesDeps(project);
      if (depModules == null)
      {
        return false;
      }
      foreach (IModule module in depModules)
      {
        if (project.Equals(module))
        {
          return true;
        }
      }
      return false;
    }

    public void Preprocess(IProgressIndicator pi)
    {
      IPersistenceManager pm = PersistenceManager.GetInstance(mySolution);
      // The persisted entries are copied because outdated ones are removed from Data inside the
      // loop.
      ArrayList vals = new ArrayList(Data);
      foreach (DictionaryEntry entry in vals)
      {
        int handle = (int) entry.Key;
        if (pm.IsUpToDate(handle))
        {
          Assembly assembly = pm.GetAssembly(handle);
          // Only up-to-date records whose PSI has at least one type get marked, and RunResolve
          // checks marked assemblies against the persistent image during startup.
          if (((ItemInfo) entry.Value).Psi.Types.Length > 0)
          {
            myAssemblyToPsiMap.Mark(assembly);
          }
        }
        else
        {
          Data.Remove(handle);
        }
      }

      // Register assemblies and load PSI were they are already serialized
      foreach (IProject project in mySolution.GetAllProjects())
      {
        if (TreatProjectAsAssembly(project))
        {
          IAssemblyReference reference = project.CurrentOutputAssembly;
          if (reference != null)
          {
            myYetUnresolvedReferences.Add(reference);
            myReferenceToProjectMap[reference] = project;
          }
        }

        foreach (IAssemblyReference reference in project.GetAssemblyReferences())
        {
          myYetUnresolvedReferences.Add(reference);
        }
      }
      // All project outputs and assembly references are queued before this single resolve, with
      // the caller's progress indicator.
      RunResolve(pi);

      // no need to save anything -- we'll ask dependency resolver again
      // everything is ok if psi is outdated or marked for updated
      // it will be updated the first time we'll ask to resolve an assembly.

      // run ModuleManager::CollectModuleDependencies second time --
      // needed to build dependency graph (assembly <=> project)
      foreach (IProject project in mySolution.GetAllProjects())
      {
        CollectModuleDependencies(project);
      }
    }

    /// <summary>
    /// The item must be an assembly reference. The record is keyed by the file handle of the
    /// assembly it resolved to. It holds that assembly's PSI file and the handles of its assembly
    /// dependencies; for example, A depending on B and C stores handles of B and C.
    /// </summary>
    public override void StoreItemInformation
      (IProjectModelElement item, object[] information, out int fileHandle)
    {
      IPersistenceManager pm = PersistenceManager.GetInstance(mySolution);
      Logger.Assert(item is IAssemblyReference);
      Assembly assemblyInQuestion =
        (Assembly) myResolvedReferenceToAssemblyMap.Get((IAssemblyReference) item);

      fileHandle = pm.GetFileHandle(assemblyInQuestion);
      ArrayList psiData = new ArrayList();

      foreach (IAssembly assembly in myModuleDeps.GetAssemblyDeps(assemblyInQuestion))
      {
        Assembly assemblyForHandle = (Assembly) assembly;
        int valueHandle = pm.GetFileHandle(assemblyForHandle);
        psiData.Add(valueHandle);
      }

      Data[fileHandle] = new ItemInfo((File) myAssemblyToPsiMap.File(assemblyInQuestion), psiData, mySolution);
    }

    /// <summary>
    /// Restores the stored PSI strings from the string pool. If the persistence manager becomes
    /// invalid, it returns false before touching the maps. Otherwise it installs the PSI for the
    /// resolved assembly and rebuilds its assembly dependency edges from the stored handles.
    /// </summary>
    public override bool RestoreItemInformation(IProjectModelElement item, out int fileHandle)
    {
      IPersistenceManager pm = PersistenceManager.GetInstance(mySolution);
      Assembly assemblyInQuestion = (Assembly) myResolvedReferenceToAssemblyMap.Get((IAssemblyReference) item);
      fileHandle = pm.GetFileHandle(assemblyInQuestion);

      ItemInfo info = (ItemInfo) Data[fileHandle];
      info.Psi.Restore(new SerializationContext(pm.StringPool), null);
      if (pm.Invalid)
        return false;
      SetLibrary(info.Psi, assemblyInQuestion);
      myAssemblyToPsiMap.SetFile(assemblyInQuestion, info.Psi);

      foreach (int assemblyHandle in info.Referenced)
      {
        Assembly assembly = pm.GetAssembly(assemblyHandle);
        myModuleDeps.AddAssemblyDep(assemblyInQuestion, assembly);
      }

      return true;
    }

    /// <summary>
    /// Replaces the resolution state, the graph and both caches with new empty ones and clears the
    /// reentrancy flag.
    /// </summary>
    protected override void TearDown()
    {
      myAssemblyToPsiMap = new AssemblyToPsiMap();
      myLibraryDepsCache = new Hashtable();
      myLock = false;
      myModuleDeps = new ModuleDependencies();
      myProjectDepsCache = new Hashtable();
      myResolvedReferenceToAssemblyMap = new ReferenceToAssemblyMap();
      myYetUnresolvedReferences = new HashSet();
    }

    /// <summary>
    /// References still waiting for RunResolve.
    /// </summary>
    private HashSet myYetUnresolvedReferences = new HashSet();
    /// <summary>
    /// Assembly each resolved reference points to.
    /// </summary>
    private ReferenceToAssemblyMap myResolvedReferenceToAssemblyMap = new ReferenceToAssemblyMap();
    /// <summary>
    /// Library PSI per assembly, plus marks for assemblies known only from persisted data.
    /// </summary>
    private AssemblyToPsiMap myAssemblyToPsiMap = new AssemblyToPsiMap();

    private ModuleDependencies myModuleDeps = new ModuleDependencies();

    /// <summary>
    /// Output references of projects handled as assemblies, mapped to their projects.
    /// </summary>
    private Hashtable myReferenceToProjectMap = new Hashtable();
    private Hashtable myProjectToAssemblyMap = new Hashtable();
    private Hashtable myAssemblyToProjectMap = new Hashtable();

    /// <summary>
    /// Results of the two GetReferencedModules overloads, emptied by ClearCachedInformation.
    /// </summary>
    private Hashtable myProjectDepsCache = new Hashtable();
    private Hashtable myLibraryDepsCache = new Hashtable();
  }
}
