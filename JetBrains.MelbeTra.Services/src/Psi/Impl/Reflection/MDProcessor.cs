/*
 * Resolves a set of assembly references against metadata, walking each one's referenced assemblies
 * recursively. It records three results: which reference maps to which assembly, which assemblies
 * got a PSI File, and which assemblies each one depends on. All the work happens in the
 * constructor, which seeds the assembly table with already-resolved assemblies, hands the importer
 * the directories of all known locations and then processes every reference. GetOrCreateAssembly
 * reuses any assembly already in the table, and ProcessAssembly stops its walk at any assembly
 * already seen, so the shared tables both deduplicate assemblies and end the recursion.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

using Assembly = JetBrains.MelbeTra.Psi.Impl.Caches.Assembly;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
    /// <summary>
    /// This class is a simple wrapper around MDImporter that manages the lifetime of the imported
    /// raw data and provides object oriented type-based API on top of the raw-data MD structures from the importer.
    /// It takes a list of new Ipsi.Library.AssemblyReferences and a list of already resolved Ipsi.Library.Assemblies,
    /// to produce (so far only at the conceptual level) a one-to-one mapping from references to resolved assemblies and also
    /// a mapping from Ipsi.Library.Assembly to File(PsiModel). This mapping construction (i.e. building the PSI for assebmlys) is done in parallel
    /// to resolving-correct assemblies for all references.
    /// </summary>
    internal class MDProcessor
    {
        private Hashtable myReferenceToAssemblyMap;
        private Hashtable myAssembliesPsi;
        private Hashtable myAssemblyDependencies;

        private MetaDataImporter            myMetaDataImporter;
        private HashSet myReferencesToResolve;

        private ISolution mySolution;
        #region Constructors

        public MDProcessor(HashSet referencesToResolve, HashSet resolvedAssemblies, MetaDataImporter metaDataImporter, IProgressIndicator pi, ISolution solution)
        {
            myReferenceToAssemblyMap = new Hashtable(referencesToResolve.Count);
            myAssembliesPsi          = new Hashtable();
            myAssemblyDependencies   = new Hashtable();
            
            myReferencesToResolve      = referencesToResolve;
            myMetaDataImporter   = metaDataImporter;

            mySolution = solution;

            // Seeding with null values makes these assemblies known, so GetOrCreateAssembly
            // returns them and ProcessAssembly neither builds PSI for them nor walks their
            // references.
            foreach (Assembly key in resolvedAssemblies)
            {
                myAssembliesPsi[key] = null;
            }

            // Must come after the seeding, since the directory list is read from the seeded keys,
            // and before ProcessAssemblies, so the importer has it before any GetAssembly or Load
            // call.
            myMetaDataImporter.SetDirectoriesForReferencedAssemblies(GetReferencedDirectories());
            ProcessAssemblies(pi);
        }
        #endregion

        #region Public properties

        public Hashtable AssemblyDependencies
        {
            get
            {
                return myAssemblyDependencies;
            }
        }

        public Hashtable ReferenceToAssemblyMap
        {
            get
            {
                return myReferenceToAssemblyMap;
            }
        }

        public Hashtable AssembliesPsi
        {
            get
            {
                return myAssembliesPsi;
            }
        }
        #endregion

        #region private methods

        
        private DirectoryInfo[] GetReferencedDirectories()
        {
            PathUtil.PathCollectionsHelper helper = new PathUtil.PathCollectionsHelper();

            // The helper serves as both hash provider and comparer, so paths it considers equal
            // collapse into one entry; two references in one folder yield a single DirectoryInfo.
            Hashtable directories = new Hashtable(helper, helper);
            foreach (IAssemblyReference reference in myReferencesToResolve)
            {
                string name = Path.GetDirectoryName(reference.Location);
                directories[name] = new DirectoryInfo(name);
            }

            foreach (Assembly assembly in myAssembliesPsi.Keys)
            {
                string name = Path.GetDirectoryName(assembly.Location);
                directories[name] = new DirectoryInfo(name);
            }

            return (DirectoryInfo[])new ArrayList(directories.Values).ToArray(typeof(DirectoryInfo));
        }


        private void ProcessAssemblies(IProgressIndicator pi)
        {
            ArrayList referencesToResolve = new ArrayList(myReferencesToResolve);

            int assemblyCount = myReferencesToResolve.Count;
            // Progress counts only the requested references; assemblies reached through their
            // references do not advance it.
            pi.Start(assemblyCount);
            
            foreach (IAssemblyReference reference in referencesToResolve)
            {
                // A failure on one reference is logged and the loop goes on, and Advance runs in
                // finally so the count still reaches the total. A null result leaves the reference
                // unmapped, which MDBuilder then treats as unresolved.
                try
                {
                    pi.CurrentItemText = Resources.ResourcesMessages.GetParsingAssembly(reference.Name);
                    MDAssembly rawAssembly = myMetaDataImporter.GetAssembly(reference.Location);
                    if (rawAssembly != null)
                    {
                        ProcessAssembly(rawAssembly, reference);
                    }
                }
                catch (Exception x)
                {
                    Logger.LogException(x);
                }
                finally
                {
                    pi.Advance(1);
                }
            }
        }

        private Assembly ProcessAssembly(MDAssembly rawData, IAssemblyReference assemblyReference)
        {
            Assembly assembly = GetOrCreateAssembly(rawData);			
            // A null reference means the assembly was reached as a dependency, so its only key is
            // the location-based reference; a requested reference also gets that key, so the
            // assembly can be found both ways.
            if (assemblyReference == null)
            {
                assemblyReference = MDBuilder.ReferenceAssembly(assembly);
            }
            else
            {
                myReferenceToAssemblyMap[MDBuilder.ReferenceAssembly(assembly)] = assembly;
            }

            myReferenceToAssemblyMap[assemblyReference] = assembly;
            // Gives every processed assembly a dependency list, even an empty one.
            AddAssemblyDependence(assembly, null);

            // The assembly enters the table before its references are walked, so a cycle such as A
            // referencing B referencing A ends when B's walk reaches A again.
            if (!myAssembliesPsi.ContainsKey(assembly))
            {
                // File is a root PSI element that corresponds to an assembly

                if (myReferencesToResolve.Contains(assemblyReference))
                {
                    // Only requested references get a File; assemblies reached as dependencies are
                    // recorded with null. A File that fails to build is replaced by an empty one,
                    // so the assembly still keeps an entry.
                    File file;
                    try
                    {
                        file = new File(rawData);
                    }
                    catch (Exception x)
                    {
                        Logger.LogException(new InternalErrorException("An exception has occurred during assembly processing", x));
                        file = new File();
                    }
                    myAssembliesPsi[assembly] = file;
                }
                else
                {
                    myAssembliesPsi[assembly] = null;
                }

                AssemblyName[] referencedNames = rawData.GetReferencedAssemblyNames();

                foreach (AssemblyName assemblyName in referencedNames)
                {
                    try
                    {
                        MDAssembly referencedAssembly = myMetaDataImporter.Load(assemblyName);
                        if (referencedAssembly != null)
                        {
                            // Recurses with a null reference; a failed load is logged and a
                            // missing one skipped, without stopping the remaining references.
                            Assembly referencedResolvedAssemblyName = ProcessAssembly(referencedAssembly, null);
                            AddAssemblyDependence(assembly, referencedResolvedAssemblyName);
                        }
                    }
                    catch (Exception x)
                    {
                        Logger.LogException(new InternalErrorException("An exception has occurred during assembly processing", x));
                    }
                }
            }
            return assembly;
        }

        private Assembly GetOrCreateAssembly(MDAssembly rawData)
        {
            string location = rawData.Location.ToString();
            string fullname = rawData.AssemblyName.FullName;
            // The assembly counts as strong-named when its name carries the public key flag.
            bool hasStrongName = (rawData.AssemblyName.Flags & AssemblyNameFlags.PublicKey) == AssemblyNameFlags.PublicKey;

            // Linear scan: strong-named assemblies match by full name and only against
            // strong-named data, all others by location. Example: one strong-named assembly found
            // in two folders becomes a single Assembly keeping the first location, while an
            // unsigned one in two folders becomes two. A new Assembly is not stored here;
            // ProcessAssembly adds it.
            foreach (Assembly assembly in myAssembliesPsi.Keys)
            {
                if (assembly.HasStrongName)
                {
                    if (hasStrongName && assembly.StrongName == fullname)
                    {
                        return assembly;
                    }
                }
                else
                {
                    if (!hasStrongName && assembly.Location == location)
                    {
                        return assembly;
                    }
                }
            }

            return new Assembly(mySolution, location, hasStrongName, fullname, rawData.AssemblyName.Name);
        }

        private void AddAssemblyDependence(Assembly assembly, Assembly referenced)
        {
            // With no referenced assembly only an empty list is created when missing, leaving a
            // node with no edges.
            if (referenced == null)
            {
                if (myAssemblyDependencies[assembly] == null)
                {
                    myAssemblyDependencies[assembly] = new ArrayList();
                }
            }
            else
            {
                HashtableUtil.Add(myAssemblyDependencies, assembly, referenced, false);
            }
        }
        #endregion
    }
}
