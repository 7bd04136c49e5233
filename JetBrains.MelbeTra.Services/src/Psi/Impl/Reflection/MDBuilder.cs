/*
 * Turns a set of assembly references into per-assembly PSI records, each listing the references
 * that resolved to it. GetPsiForAssemblies holds one global lock and first tries the single static
 * test-shell cache. It then runs MDProcessor over every reference and copies its assembly-to-File
 * table and reference map into the result, and its dependency graph into the caller's
 * ModuleDependencies. Each reference the processor did not resolve gets a placeholder assembly
 * with an empty File. In the test shell the first built File is also kept statically, so later
 * calls for that reference skip reparsing.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Progress;

using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
	// This class responsibility is building PSI model for all assemblies recursively given initially
    // assemlyReferencesToResolve and the resolved assemblies that have the same underlyning reference as the original reference.
	// It uses the MDProcessor class, which wraps the meta data importer and provides the object oriented PSI model access.
    internal sealed class MDBuilder
    {
        private MDBuilder()
        {
        }

        public static AssemblyPsiInfo[] GetPsiForAssemblies(JetBrains.MelbeTra.Util.HashSet assemblyReferencesToResolve, ICollection resolvedAssemblies, ModuleDependencies dependencies, IProgressIndicator pi, ISolution solution, out bool failure)
        {
            // failure stays true unless the build path reaches its end or everything came from the
            // cache; exceptions thrown inside MDProcessor are caught separately and do not keep it
            // true.
            failure = true;
            
            // All calls share ourSync, so the static test cache and the import work never run
            // concurrently.
            lock (ourSync)
            {
                // AssemblyPsiInfo contains all the information
                // about assembly that is needed for building its
                // psi and managing its logical state.
                Hashtable referenceToPsi = new Hashtable(assemblyReferencesToResolve.Count);

                // Check if the original assemblyReferencesToResolve can be resolved immediately using the existing caches
                LoadCachedAssembly(referenceToPsi, assemblyReferencesToResolve, dependencies);
                // Outside the test shell LoadCachedAssembly adds nothing, so the build always
                // runs; in the test shell it is skipped only when every reference was found in the
                // cache. Example: 3 references with 1 cached gives 1 != 3, so all 3 are still
                // imported.
                if (!Shell.Shell.Instance.IsTestShell || referenceToPsi.Count != assemblyReferencesToResolve.Count)
                {
                    Hashtable referenceToAssemblyHash   = null;
                    Hashtable assembliesPsi             = null;
                    Hashtable depHash                   = null;

                    try
                    {
                        // Now do the conventional psi building for the references that were not resolved with a cache
                        FileInfo[] fileReferencesToImport = new FileInfo[assemblyReferencesToResolve.Count];
                        int i = 0;
                        // Every reference location is imported, including ones already answered
                        // from the cache; the ContainsKey check below keeps the records already
                        // present.
                        foreach (IAssemblyReference reference in assemblyReferencesToResolve)
                        {
                            fileReferencesToImport[i++] = new FileInfo(reference.Location);
                        }

                        using (MetaDataImporter importer = new MetaDataImporter(fileReferencesToImport))
                        {
                            HashSet resolvedAssembliesHash = new HashSet(resolvedAssemblies);

                            // Here every type declared in every assemble is bound with its
                            // psi elements that are as high as ITypeDeclaration, so we don't have to
                            // parse the Psi for these assemblies to get the type declaration
                            // associated with a task we've got from Metadata.
                            try
                            {
                                // The processor does all its work in its constructor; if it
                                // throws, the three tables stay null and every reference falls
                                // through to the unresolved branch below.
                                MDProcessor p = new MDProcessor(assemblyReferencesToResolve, resolvedAssembliesHash, importer, pi, solution);
                                referenceToAssemblyHash = p.ReferenceToAssemblyMap;
                                assembliesPsi           = p.AssembliesPsi;
                                depHash                 = p.AssemblyDependencies;
                            }
                            catch (Exception e)
                            {
                                Logger.LogException(e);
                            }
                        
                            if (referenceToAssemblyHash != null)
                            {
                                // Keys here are Assembly objects, while the cache and unresolved
                                // paths key by reference; only the values are used for the result.
                                // Assemblies MDProcessor recorded without PSI, such as already
                                // resolved ones or ones reached only as dependencies, get an info
                                // with a null File.
                                foreach (DictionaryEntry entry in assembliesPsi)
                                {
                                    if (!referenceToPsi.ContainsKey(entry.Key))
                                    {
                                        AssemblyPsiInfo info = new AssemblyPsiInfo((Psi.Impl.Caches.Assembly)entry.Key, (File)entry.Value);
                                        referenceToPsi[entry.Key] = info;
                                    }

                                    // StoreCachedAssembly keeps only the first File it sees, so at
                                    // most one assembly is held in the static cache per process.
                                    if (Shell.Shell.Instance.IsTestShell && entry.Value is File)
                                    {
                                        StoreCachedAssembly((Psi.Impl.Caches.Assembly)entry.Key, (File)entry.Value);
                                    }
                                }

                                foreach (DictionaryEntry entry in referenceToAssemblyHash)
                                {
                                    // Every assembly in this map was put into AssembliesPsi by
                                    // MDProcessor, so the loop above has already created its info
                                    // and the lookup is not null.
                                    AssemblyPsiInfo info = (AssemblyPsiInfo)referenceToPsi[entry.Value];
                                    info.AddResolvedReference((IAssemblyReference)entry.Key);
                                }

                                dependencies.CalculateAssemblyDeps(depHash);
                            }

                            // Mark not yet resolved references as unresolvable.
                            foreach (IAssemblyReference reference in assemblyReferencesToResolve)
                            {
                                // References that failed to load or had no metadata get a
                                // placeholder assembly without a strong name, an empty File and no
                                // dependencies, so every requested reference still appears in the
                                // result.
                                if (referenceToAssemblyHash == null || !referenceToAssemblyHash.ContainsKey(reference))
                                {
                                    Psi.Impl.Caches.Assembly unresolvedAssembly = new Psi.Impl.Caches.Assembly(solution, reference.Location, false, null, reference.Name);

                                    AssemblyPsiInfo info = new AssemblyPsiInfo(unresolvedAssembly, new File());
                                    referenceToPsi[reference] = info;
                                    info.AddResolvedReference(reference);

                                    dependencies.AddAssemblyDep(unresolvedAssembly, null);
                                }
                            }
                            // Reached even when MDProcessor threw, since that exception is logged
                            // and swallowed above.
                            failure = false;
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                }
                else
                {
                    failure = false;
                }

                // The array follows Hashtable order, not the order of the requested references.
                AssemblyPsiInfo[] result = new AssemblyPsiInfo[referenceToPsi.Count];
                referenceToPsi.Values.CopyTo(result, 0);
                return result;
            }
        }

        /// <summary>
        /// Resolves one assembly by name with no pre-resolved assemblies, a throwaway dependency
        /// graph and no progress reporting. Returns the File of the first record in the result, or
        /// null when there is none, without checking the failure flag; with a solution, the File is
        /// first attached to that solution's PsiManager.
        /// </summary>
        internal static File GetPsiForAssembly(ISolution solution, string name)
        {
            IAssemblyReference[] refs = new IAssemblyReference[] { new AssemblyReference(solution, name) };

            bool failure;
            AssemblyPsiInfo[] result = GetPsiForAssemblies(new HashSet(refs), new object[0], new ModuleDependencies(), NullProgressIndicator.INSTANCE, solution, out failure);
            foreach (AssemblyPsiInfo psiInfo in result)
            {
                if (solution != null)
                {
                    psiInfo.PsiFile.PsiManager = PsiManager.GetInstance(solution);
                }
                return psiInfo.PsiFile;
            }
			
            return null;
        }

        /// <summary>
        /// Builds a reference keyed only by the assembly's location and with no solution;
        /// MDProcessor uses it as a second key for every assembly it resolves.
        /// </summary>
        internal static IAssemblyReference ReferenceAssembly(Psi.Impl.Caches.Assembly resolvedAssembly)
        {
            return new AssemblyReference((ISolution)null, resolvedAssembly.Location);
        }

        /// <summary>
        /// Only clears cached data inside the test-cache File; the cache entry itself stays for
        /// later calls.
        /// </summary>
        public static void TearDown()
        {
            if (ourAssemblyNameToPsiCache != null)
            {
                ourAssemblyNameToPsiCache.PsiFile.ClearCachedInformation();
            }
        }

        #region private methods
        private static void LoadCachedAssembly(Hashtable referenceToPsi, JetBrains.MelbeTra.Util.HashSet referencesToResolve, ModuleDependencies dependencies)
        {
            // The cached entry matches only the identical reference object, because == on
            // interface-typed operands compares references; the break means at most one reference
            // is served from the cache per call.
            if (Shell.Shell.Instance.IsTestShell && ourAssemblyNameToPsiCache != null)
            {
                foreach (IAssemblyReference reference in referencesToResolve)
                {
                    if (ourAssemblyNameToPsiCache.GetResolvedReferences()[0] == reference)
                    {
                        AssemblyPsiInfo info = new AssemblyPsiInfo(ourAssemblyNameToPsiCache.LocatedAssembly, ourAssemblyNameToPsiCache.PsiFile);
                        info.AddResolvedReference(reference);
                        referenceToPsi[reference] = info;
                        dependencies.AddAssemblyDep(ourAssemblyNameToPsiCache.LocatedAssembly, null);
                        break;
                    }
                }
            }
        }

        private static void StoreCachedAssembly(Psi.Impl.Caches.Assembly assembly, File file)
        {
            // The first call wins and later calls leave the entry untouched; its resolved
            // reference is a fresh location-based one from ReferenceAssembly.
            if (ourAssemblyNameToPsiCache == null)
            {
                ourAssemblyNameToPsiCache = new AssemblyPsiInfo(assembly, file);
                ourAssemblyNameToPsiCache.AddResolvedReference(ReferenceAssembly(assembly));
            }
        }

        #endregion

        #region private properties and data

        private static object ourSync = new object();

		// Used for test purpose to avoid reparsing in case a single assembly
		// is parsed multiple times.
        private static AssemblyPsiInfo ourAssemblyNameToPsiCache = null;
        #endregion
    }
}
