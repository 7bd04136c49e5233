/*
 * Keeps on-disk caches for the solution's persistable components, one directory per component
 * under a per-solution cache directory, with each stored entry written by BinaryFormatter to a
 * file named after its integer key. Empty marker files named __cachecheck show a complete write:
 * one at the solution level for the whole store, and one in each component directory for that
 * component. StorePersistentData gathers every component's data before writing any of it, and
 * LoadPersistentData reads every component before handing data to any of them. So a store or load
 * that fails partway leaves no marker and no half-applied state. Failures are reported through
 * solution diagnostics and usually end in InvalidatePersistentData. Directories are cleared by
 * renaming them aside and deleting them on background threads.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Threading;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel.Impl
{
    /// <summary>
    /// Works for one solution: every path it computes and every component it reads or writes comes
    /// from mySolutionBase.
    /// </summary>
    internal sealed class SolutionPersistenceHandler
    {
        #region Constructor
        internal SolutionPersistenceHandler(SolutionBase solutionBase)
        {
            mySolutionBase = solutionBase;
        }
        #endregion

        #region Invalidation
        /// <summary>
        /// Removes the solution-level marker first, then empties each component's directory. Once
        /// the marker is gone, the next load discards the cache even if some per-component
        /// deletions below fail. Security and IO errors are reported per component and the loop
        /// continues; anything else is logged by the outer catch.
        /// </summary>
        internal void InvalidatePersistentData()
        {
            try
            {
                string persistenceDirectoryName = PersistenceDirectoryName;

                // A null directory means the solution has no cache location, so there is nothing
                // to invalidate.
                if (persistenceDirectoryName == null)
                {
                    return;
                }

                if (!Directory.Exists(persistenceDirectoryName))
                {
                    try
                    {
                        Directory.CreateDirectory(persistenceDirectoryName);
                    }
                    catch (Exception ex)
                    {
                        Signal("IDS_CACHES_CLEANUP_FAILURE", ex.Message);
                        return;
                    }
                }

                // Deleting the solution marker is what actually invalidates: LoadPersistentData
                // trusts no component data without it.
                string checkFileName = GetCheckFileName(null);
                try
                {
                    if (File.Exists(checkFileName))
                    {
                        File.Delete(checkFileName);
                    }
                }
                catch (Exception ex)
                {
                    Signal("IDS_CACHES_CLEANUP_FAILURE", ex.Message);
                    return;
                }

                foreach (IComponent component in mySolutionBase.GetComponents(typeof(IPersistableSolutionComponent)))
                {
                    IPersistableSolutionComponent solutionComponent = (IPersistableSolutionComponent)component;

                    try
                    {
                        // GetComponentPersistenceDirectory creates the directory if it is missing,
                        // and DeleteDirectory recreates it empty after moving the old contents
                        // aside.
                        DeleteDirectory(GetComponentPersistenceDirectory(solutionComponent));
                    }
                    catch (SecurityException ex)
                    {
                        Signal("IDS_CACHES_CLEANUP_FAILURE", ex.Message);
                    }
                    catch (IOException ex)
                    {
                        Signal("IDS_CACHES_CLEANUP_FAILURE", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
        #endregion

        #region Storing
        /// <summary>
        /// Runs in two phases. First every component's data is collected, and any component that
        /// reports invalid caches or throws aborts the whole store before anything is written. Then
        /// each collected image is serialized. The solution marker is deleted at the start and
        /// recreated only at the end, so an interrupted store leaves no marker.
        /// </summary>
        internal void StorePersistentData(JetBrains.MelbeTra.Progress.IProgressIndicator pi)
        {
            string persistenceDirectoryName, checkFileName;

            try
            {
                persistenceDirectoryName = PersistenceDirectoryName;

                if (persistenceDirectoryName == null)
                {
                    return;
                }

                if (!Directory.Exists(persistenceDirectoryName))
                {
                    Directory.CreateDirectory(persistenceDirectoryName);
                }

                checkFileName = GetCheckFileName(null);

                if (File.Exists(checkFileName))
                {
                    File.Delete(checkFileName);
                }

                // Maps each component to its image. Keys missing from an image are not touched on
                // disk, so an image works as a change set over earlier stores.
                Hashtable diff = new Hashtable();

                foreach (IComponent component in mySolutionBase.GetComponents(typeof(IPersistableSolutionComponent)))
                {
                    IPersistableSolutionComponent solutionComponent = (IPersistableSolutionComponent)component;
                    Hashtable componentPersistentData;
                    bool invalidCaches;

                    try
                    {
                        componentPersistentData = solutionComponent.GetPersistentData(out invalidCaches);

                        if (componentPersistentData != null)
                        {
                            // An exception here, including a duplicate-key ArgumentException from
                            // Add, is handled below like an invalid-caches report.
                            diff.Add(solutionComponent, componentPersistentData);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                        invalidCaches = true;
                    }

                    // Nothing has been serialized yet, so aborting here leaves the files from the
                    // previous store in place until invalidation clears them.
                    if (invalidCaches)
                    {
                        throw new StoringInvalidCachesException("Caches are invalid");
                    }
                }

                pi.CurrentItemText = ResourcesMessages.GetStoringPersistentImage();
                // Progress counts only components that returned non-null data, since only those
                // are serialized.
                pi.Start(diff.Count);

                foreach (DictionaryEntry componentEntry in diff)
                {
                    IPersistableSolutionComponent solutionComponent = (IPersistableSolutionComponent)componentEntry.Key;
                    SerializeComponent(solutionComponent, (Hashtable)componentEntry.Value);
                    pi.Advance(1);
                }

                // The marker was deleted before writing, so finding it now means something else
                // created it during the store.
                if (File.Exists(checkFileName))
                {
                    throw new StoringInvalidCachesException("External access to cache directory detected");
                }

                // File.Create returns an open stream; closing it right away leaves an empty marker
                // file and releases the handle.
                File.Create(checkFileName).Close();
            }
            catch (StoringInvalidCachesException ex)
            {
                Signal("IDS_CACHES_STORE_FAILURE", ex.Message);
                InvalidatePersistentData();
            }
            catch (IOException ex)
            {
                Signal("IDS_CACHES_STORE_ERROR", typeof (IOException).Name);
                Logger.LogExceptionSilently(ex);
            }
            catch (SecurityException ex)
            {
                Signal("IDS_CACHES_STORE_ERROR", typeof (SecurityException).Name);
                Logger.LogExceptionSilently(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Signal("IDS_CACHES_STORE_ERROR", typeof (UnauthorizedAccessException).Name);
                Logger.LogExceptionSilently(ex);
            }
            catch (NotSupportedException ex)
            {
                Signal("IDS_CACHES_STORE_ERROR", typeof (NotSupportedException).Name);
                Logger.LogExceptionSilently(ex);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                InvalidatePersistentData();
            }
        }

        /// <summary>
        /// Formats the resource message with args and adds it to the solution's diagnostics, so
        /// cache failures are reported rather than thrown.
        /// </summary>
        void Signal(string messageId, params string[] args)
        {
            string message = Resources.Messages.GetMessage(messageId, args);
            SolutionDiagnostics diagnostics = SolutionDiagnostics.GetInstance(mySolutionBase);
            diagnostics.AddMessage(message);
        }

        internal void LoadPersistentData(JetBrains.MelbeTra.Progress.IProgressIndicator pi)
        {
            // Fetched outside the try, so an exception here reaches the caller instead of the
            // handlers below.
            IPersistableSolutionComponent[] components = (IPersistableSolutionComponent[]) mySolutionBase.GetComponents(typeof (IPersistableSolutionComponent));

            try
            {
                string persistenceDirectoryName = PersistenceDirectoryName;

                if (persistenceDirectoryName == null)
                {
                    return;
                }

                if (!Directory.Exists(persistenceDirectoryName))
                {
                    Directory.CreateDirectory(persistenceDirectoryName);
                }

                string checkFileName = GetCheckFileName(null);

                // Without the solution marker, the last store did not finish or was invalidated.
                // Every subdirectory is discarded and no component gets SetPersistentData.
                if (!File.Exists(checkFileName))
                {
                    DirectoryInfo directory = new DirectoryInfo(persistenceDirectoryName);

                    foreach (DirectoryInfo dir in directory.GetDirectories())
                    {
                        DeleteDirectory(dir);
                    }

                    return;
                }

                // Every component is deserialized before any receives data. If one fails,
                // RestoringInvalidCachesException skips the second loop entirely, so no component
                // is left with a partial restore.
                Hashtable collectedData = new Hashtable();
                pi.CurrentItemText = ResourcesMessages.GetLoadingPersistentImage();
                pi.Start(components.Length);

                foreach (IPersistableSolutionComponent solutionComponent in components)
                {
                    Hashtable componentData = DeserializeComponent(solutionComponent);
                    // The indexer is used instead of Add, so a component listed twice overwrites
                    // its earlier entry.
                    collectedData[solutionComponent] = componentData;
                    pi.Advance(1);
                }

                foreach (IPersistableSolutionComponent solutionComponent in components)
                {
                    Hashtable data = (Hashtable)collectedData[solutionComponent];
                    solutionComponent.SetPersistentData(data);
                }
            }
            catch (PersistenceUtil.RestoringInvalidCachesException)
            {
                Signal("IDS_CACHES_LOAD_FAILURE");
                InvalidatePersistentData();
            }
            catch (IOException ex)
            {
                Signal("IDS_CACHES_STORE_ERROR", typeof (IOException).Name);
                Logger.LogExceptionSilently(ex);
            }
            catch (SecurityException ex)
            {
                Signal("IDS_CACHES_STORE_ERROR", typeof (SecurityException).Name);
                Logger.LogExceptionSilently(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Signal("IDS_CACHES_STORE_ERROR", typeof (UnauthorizedAccessException).Name);
                Logger.LogExceptionSilently(ex);
            }
            catch (NotSupportedException ex)
            {
                Signal("IDS_CACHES_STORE_ERROR", typeof (NotSupportedException).Name);
                Logger.LogExceptionSilently(ex);
            }
            catch (Exception exc)
            {
                // Unexpected failures are only logged here; unlike a restore failure, they do not
                // invalidate the caches.
                Logger.LogException(exc);
            }
        }

        /// <summary>
        /// Drops the component's marker, writes one file per entry, then recreates the marker, so a
        /// component directory without a marker holds an incomplete write. Keys must be boxed ints,
        /// or the cast throws. For example, key 7 with a non-null value is written to file "7", and
        /// key 7 with a null value deletes "7". Files whose keys are absent from the image are
        /// kept.
        /// </summary>
        void SerializeComponent(IPersistableSolutionComponent component, Hashtable componentImage)
        {
            DirectoryInfo dir = GetComponentPersistenceDirectory(component);
            string checkFileName = GetCheckFileName(component);

            if (File.Exists(checkFileName))
            {
                File.Delete(checkFileName);
            }

            foreach (DictionaryEntry entry in componentImage)
            {
                int index = (int)entry.Key;
                object data = entry.Value;
                string file = Path.Combine(dir.FullName, index.ToString());

                if (data == null)
                {
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }

                    continue;
                }

                // FileMode.Create truncates an existing file, so the old contents of a rewritten
                // entry are replaced.
                using (Stream fs = File.Open(file, FileMode.Create, FileAccess.Write))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(fs, data);
                }
            }

            File.Create(checkFileName).Close();
        }

        /// <summary>
        /// Requires the component marker and deletes it while reading, recreating it only after
        /// every file has loaded. Any failure, including a missing marker, a file name that is not
        /// an integer, or a type rejected by CacheBinder, deletes the component's directory. It is
        /// then rethrown as RestoringInvalidCachesException, which LoadPersistentData handles by
        /// invalidating.
        /// </summary>
        Hashtable DeserializeComponent(IPersistableSolutionComponent component)
        {
            DirectoryInfo dir = GetComponentPersistenceDirectory(component);

            try
            {
                Hashtable componentData = new Hashtable();

                string checkFileName = GetCheckFileName(component);

                if (!File.Exists(checkFileName))
                {
                    throw new PersistenceUtil.RestoringInvalidCachesException("Component was not serialized properly" + component.GetType().Name);
                }

                // Deleting the marker also keeps it out of GetFiles below, where Int32.Parse would
                // fail on its name.
                File.Delete(checkFileName);

                foreach (FileInfo file in dir.GetFiles())
                {
                    int index = Int32.Parse(file.Name);

                    using (Stream fs = file.Open(FileMode.Open, FileAccess.Read))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        // Deserialization resolves types only through CacheBinder, so a file
                        // naming any other type throws SerializationException.
                        formatter.Binder = new CacheBinder();
                        object data = formatter.Deserialize(fs);
                        componentData.Add(index, data);
                    }
                }

                File.Create(checkFileName).Close();

                return componentData;
            }
            catch (Exception ex)
            {
                DeleteDirectory(dir);
                throw new PersistenceUtil.RestoringInvalidCachesException("Cannot deserialize component " + component.GetType().Name, ex);
            }
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Runs the deletion on a background thread so the caller does not wait, and so the thread
        /// does not keep the process alive at exit.
        /// </summary>
        void AsyncDelete(string name)
        {
            Thread thread = new Thread(new DirectoryCleaner(name).Clean);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Moves the directory to the first free name of the form "name_i", recreates the original
        /// path empty, and deletes the moved copy in the background. For example, with "Foo_0"
        /// present and "Foo_1" absent: "Foo_0" is queued for deletion, the directory moves to
        /// "Foo_1", and "Foo" is recreated. The rename is quick, so the original path can be reused
        /// at once.
        /// </summary>
        void DeleteDirectory(DirectoryInfo dir)
        {
            string dirName = dir.FullName;
            string toBeDeleted = null;

            for (int i = 0; i < Int32.MaxValue; i++)
            {
                toBeDeleted = dirName + "_" + i;

                // A file occupying a candidate name is removed so it cannot block the move.
                if (File.Exists(toBeDeleted))
                {
                    File.Delete(toBeDeleted);
                }

                if (!Directory.Exists(toBeDeleted))
                {
                    break;
                }
                else
                {
                    AsyncDelete(toBeDeleted);
                }
            }

            try
            {
                // The loop body runs at least once, so the candidate name is set by this point.
                Logger.Assert(toBeDeleted != null);
                dir.MoveTo(toBeDeleted);
                Directory.CreateDirectory(dirName);
                AsyncDelete(toBeDeleted);
            }
            catch (IOException ioE)
            {
                Logger.LogExceptionSilently(ioE);
            }
            catch (SecurityException secE)
            {
                Logger.LogExceptionSilently(secE);
            }
            catch (Exception E)
            {
                Logger.LogException(E);
            }
        }

        /// <summary>
        /// Recomputed on every access. It returns null when PersistenceUtil gives no caches root,
        /// or when a non-solution-folder location has no solution file path. Callers treat null as
        /// having no cache.
        /// </summary>
        string PersistenceDirectoryName
        {
            get
            {
                string dir = PersistenceUtil.GetSolutionCachesDirectory(mySolutionBase);

                if (dir != null)
                {
                    string dirName = null;
                    switch (PersistenceUtil.GetSolutionCachesLocation(mySolutionBase))
                    {
                        case PersistenceUtil.SolutionCachesLocation.SOLUTION_FOLDER:
                            // With the caches beside the solution, "Foo.sln" maps to
                            // "_MelbeTra.Foo".
                            dirName = "_MelbeTra." + Path.GetFileNameWithoutExtension(mySolutionBase.SolutionFilePath);
                            break;

                        case PersistenceUtil.SolutionCachesLocation.SAME_AS_SYSTEM:
                        case PersistenceUtil.SolutionCachesLocation.CUSTOM:
                            string solutionFilePath = mySolutionBase.SolutionFilePath;
                            if (solutionFilePath == null) return null;
                            // In a shared root, the hash of the solution's folder path is prefixed
                            // to the name, so same-named solutions in different folders get
                            // different directories.
                            dirName = Path.GetDirectoryName(solutionFilePath).GetHashCode() + Path.GetFileNameWithoutExtension(solutionFilePath);
                            break;

                        default:
                            Logger.Assert(false);
                            return null;
                    }

                    dir = Path.Combine(dir, dirName);
                }

                return dir;
            }
        }

        /// <summary>
        /// Returns a directory that exists after the call: a file occupying the path is deleted,
        /// and a missing directory is created.
        /// </summary>
        DirectoryInfo GetComponentPersistenceDirectory(IPersistableSolutionComponent component)
        {
            string dir = GetComponentPersistenceDirectoryName(component);

            if (File.Exists(dir))
            {
                File.Delete(dir);
            }

            DirectoryInfo dirinfo;

            if (!Directory.Exists(dir))
            {
                dirinfo = Directory.CreateDirectory(dir);
            }
            else
            {
                dirinfo = new DirectoryInfo(dir);
            }

            return dirinfo;
        }

        string GetComponentPersistenceDirectoryName(IPersistableSolutionComponent component)
        {
            return Path.Combine(PersistenceDirectoryName, component.PersistenceDirectoryName);
        }

        /// <summary>
        /// A null component selects the solution-level marker in the cache root; otherwise the
        /// marker inside that component's directory is used. Both share the same file name.
        /// </summary>
        string GetCheckFileName(IPersistableSolutionComponent component)
        {
            if (component == null)
            {
                return Path.Combine(PersistenceDirectoryName, ".\\__cachecheck");
            }

            return Path.Combine(GetComponentPersistenceDirectoryName(component), ".\\__cachecheck");
        }
        #endregion

        #region private classes and members
        /// <summary>
        /// A private type lets StorePersistentData tell deliberate aborts apart from IO errors and
        /// invalidate only for these.
        /// </summary>
        class StoringInvalidCachesException : Exception
        {
            public StoringInvalidCachesException(string message)
                : base(message)
            {}
        }

        /// <summary>
        /// Binds only the types that the caches write: the classes of the caches and of the compiled
        /// elements they hold, the string pool's pairs, and the framework types among their fields.
        /// </summary>
        class CacheBinder : SerializationBinder
        {
            /// <summary>
            /// Matched by exact type through Array.IndexOf, so subclasses of these types are not
            /// accepted.
            /// </summary>
            static readonly Type[] ourFrameworkTypes =
                {typeof(object), typeof(ArrayList), typeof(System.Reflection.ParameterAttributes)};

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType returns null for a name it cannot resolve, which the check below
                // rejects.
                Type type = Type.GetType(typeName + ", " + assemblyName);

                // Namespace comparison is exact, so types in child namespaces are rejected. Types
                // nested in StringPool are accepted through DeclaringType.
                if (type == null || (type.Namespace != "JetBrains.MelbeTra.Psi.Impl.Caches"
                    && type.Namespace != "JetBrains.MelbeTra.Psi.Impl.Reflection"
                    && type.DeclaringType != typeof(StringPool) && Array.IndexOf(ourFrameworkTypes, type) < 0))
                {
                    throw new SerializationException("Type not written by the caches: " + typeName);
                }

                return type;
            }
        }

        /// <summary>
        /// Holds one path for deletion on a background thread started by AsyncDelete.
        /// </summary>
        class DirectoryCleaner
        {
            string myDirName;

            public DirectoryCleaner(string dirName)
            {
                Logger.Assert(dirName != null && dirName != String.Empty);
                myDirName = dirName;
            }

            public void Clean()
            {
                try
                {
                    // CreateDirectory returns the directory whether or not it already exists, so
                    // the recursive delete also works when it was already gone.
                    Directory.CreateDirectory(myDirName).Delete(true);
                }
                catch (IOException ioE)
                {
                    Logger.LogExceptionSilently(ioE);
                }
                catch (SecurityException secE)
                {
                    Logger.LogExceptionSilently(secE);
                }
                catch (UnauthorizedAccessException uE)
                {
                    Logger.LogExceptionSilently(uE);
                }
                catch (Exception E)
                {
                    Logger.LogException(E);
                }
            }
        }

        /// <summary>
        /// The solution whose components and paths this handler works on; set once in the
        /// constructor.
        /// </summary>
        SolutionBase mySolutionBase;
        #endregion
    }
}
