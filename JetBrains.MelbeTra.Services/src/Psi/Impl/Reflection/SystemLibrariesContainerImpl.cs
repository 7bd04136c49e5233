/*
 * Keeps the PSI of assemblies located under the runtime directory in a disk cache and in memory.
 * SetAssemblyPsi writes three files per assembly into the system caches directory: a string pool,
 * the serialized File and an empty lock file whose write time becomes the entry's timestamp. It
 * then records the entry in two maps. GetAssemblyPsi serves the in-memory File or reads the files
 * back, deleting and forgetting any entry whose timestamp, format or string pool no longer
 * matches. The entry map is written to and read from XML so stored entries outlive a restart, and
 * Clean removes the whole cache directory.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Security;
    using System.Xml;
    using JetBrains.MelbeTra.Component;
    using JetBrains.MelbeTra.ProjectModel;
    using JetBrains.MelbeTra.ProjectModel.Impl;
    using JetBrains.MelbeTra.Shell;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Psi.Impl.Caches;

    internal class SystemLibrariesContainerImpl : SystemLibrariesContainer, IShellComponent, IXmlExternalizableComponent
    {
        /// <summary>
        /// Canonical runtime directory; CheckName accepts an assembly only if every one of its
        /// locations starts with this prefix.
        /// </summary>
        private static readonly string ourTrustedPath = PathUtil.GetCanonicalPath(RuntimeEnvironment.GetRuntimeDirectory());

        private const string TIMESTAMP_TAG = "timestamp";
        private const string LIBRARY_TAG = "library";
        private const string ASSEMBLY_TAG = "assembly";
        private const string FILENAME_TAG = "filename";
        private const string LOCATION_TAG = "location";
        private const string HAS_STRONG_NAME_ATTR = "hasStrongName";
        private const string STRONG_NAME_STRING_TAG = "strongNameString";
        private const string NAME_TAG = "name";

        /// <summary>
        /// One stored entry: a numeric file name, the three files derived from it in the common
        /// directory, and the lock file's write time at save.
        /// </summary>
        private class Info
        {
            private string myFileName;
            private DateTime myTimestamp;

            public Info(string fileName)
            {
                myFileName = fileName;
            }

            public string FileName
            {
                get
                {
                    return myFileName;
                }
            }

            public string PsiPath
            {
                get
                {
                    return Path.Combine(CommonPath, myFileName);
                }
            }

            public string StringPath
            {
                get
                {
                    return Path.Combine(CommonPath, myFileName + ".str");
                }
            }

            public string LockPath
            {
                get
                {
                    return Path.Combine(CommonPath, myFileName + ".lck");
                }
            }

            /// <summary>
            /// Read afresh on each access, so every path follows the current caches directory.
            /// </summary>
            public static string CommonPath
            {
                get
                {
                    return PersistenceUtil.GetSystemCachesDirectory();
                }
            }

            public DateTime Timestamp
            {
                get
                {
                    return myTimestamp;
                }
                set
                {
                    myTimestamp = value;
                }
            }
        }

        /// <summary>
        /// Flags a restore that asked for a code the pool holds no string for; ReadFromInfo then
        /// deletes the entry. It is Serializable so the pool itself can be written with
        /// BinaryFormatter.
        /// </summary>
        [Serializable]
        private class StringPoolEx : StringPool
        {
            bool myInvalid;

            public override string GetSymbol(int code)
            {
                string result = base.GetSymbol(code);
                if (result == null)
                {
                    myInvalid = true;
                }

                return result;
            }

            public bool Invalid
            {
                get
                {
                    return myInvalid;
                }
            }
        }

        private static string TrustedPath
        {
            get
            {
                return ourTrustedPath;
            }
        }

        /// <summary>
        /// In-memory Files by assembly; when it holds no File, GetAssemblyPsi falls back to disk
        /// through the Info map.
        /// </summary>
        private WeakHashtable myAssemblyToPsiMap = new WeakHashtable();
        /// <summary>
        /// The record of stored entries: it decides HasPsiForAssembly and KnownAssemblies and is
        /// what the XML saves.
        /// </summary>
        private Hashtable myAssemblyToInfoMap = new Hashtable();

        public override ICollection KnownAssemblies
        {
            get
            {
                // Returns a copy, so callers cannot change the map through it.
                Assembly[] assemblies = new Assembly[myAssemblyToInfoMap.Count];
                myAssemblyToInfoMap.Keys.CopyTo(assemblies, 0);
                return assemblies;
            }
        }

        private Info CheckName(AssemblyPsiInfo psiInfo)
        {
            Assembly assembly = psiInfo.LocatedAssembly;
            IAssemblyReference[] resolvedReferences = psiInfo.GetResolvedReferences();

            ArrayList assemblyLocations = new ArrayList(resolvedReferences.Length + 1);
            assemblyLocations.Add(assembly.Location);

            foreach (IAssemblyReference reference in resolvedReferences)
            {
                assemblyLocations.Add(reference.Location);
            }

            // The assembly's own location and every resolved reference's location must lie under
            // the runtime directory, otherwise nothing is stored.
            foreach (string location in assemblyLocations)
            {
                if (!location.StartsWith(TrustedPath))
                {
                    return null;
                }
            }

            // find the next free number
            HashSet set = new HashSet(myAssemblyToInfoMap.Count);
            foreach (Info info in myAssemblyToInfoMap.Values)
            {
                set.Add(info.FileName);
            }

            // Example: with names 0, 1 and 3 in use the result is 2; the loop ends because the set
            // is finite.
            for (int i = 0;; i++)
            {
                string name = i.ToString();
                if (!set.Contains(name))
                {
                    return new Info(name);
                }
            }
        }

        public override bool SetAssemblyPsi(Assembly assembly, AssemblyPsiInfo psiInfo)
        {
            Info info = CheckName(psiInfo);
            if (info != null)
            {
                File psiFile = psiInfo.PsiFile;
                // Strings are moved into the pool before writing, so the pool file holds the
                // strings the psi file refers to.
                StringPoolEx stringPool = new StringPoolEx();
                psiFile.StoreStrings(new SerializationContext(stringPool));

                try
                {
                    if (!Directory.Exists(Info.CommonPath))
                    {
                        Directory.CreateDirectory(Info.CommonPath);
                    }

                    // The write order is string pool, psi, then the lock file last; ReadFromInfo
                    // needs all three and a matching lock timestamp, so a save interrupted before
                    // the lock file is written is never read back.
                    using (Stream stream = System.IO.File.Open(info.StringPath, FileMode.Create, FileAccess.Write))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(stream, stringPool);
                    }

                    using (Stream stream = System.IO.File.Open(info.PsiPath, FileMode.Create, FileAccess.Write))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Serialize(stream, psiFile);
                    }

                    using (Stream stream = System.IO.File.Open(info.LockPath, FileMode.Create, FileAccess.Write))
                    {
                    }

                    FileInfo fi = new FileInfo(info.LockPath);
                    // The lock file's write time identifies the entry; if that file is later
                    // rewritten, the entry is rejected on read.
                    info.Timestamp = fi.LastWriteTime;
                }
                catch (IOException x)
                {
                    Logger.LogExceptionSilently(x);
                }
                catch (SecurityException x)
                {
                    Logger.LogExceptionSilently(x);
                }
                catch (UnauthorizedAccessException x)
                {
                    Logger.LogExceptionSilently(x);
                }
                catch (NotSupportedException x)
                {
                    Logger.LogExceptionSilently(x);
                }

                // Runs even when writing failed: the entry is still recorded with its in-memory
                // File and true is returned, and only a later disk read finds the files missing
                // and drops it.
                myAssemblyToInfoMap[assembly] = info;
                myAssemblyToPsiMap[assembly] = psiFile;

                return true;
            }
            else
            {
                return false;
            }
        }

        public override ILibraryFile GetAssemblyPsi(Assembly assembly)
        {
            // Memory first, then disk; a failed disk read removes the Info, so HasPsiForAssembly
            // turns false for that assembly.
            File file = (File)myAssemblyToPsiMap[assembly];
            if (file == null)
            {
                Info info = (Info)myAssemblyToInfoMap[assembly];
                if (info == null)
                {
                    return null;
                }

                Logger.Assert(info != null);

                file = ReadFromInfo(info, assembly);
                if (file == null)
                {
                    myAssemblyToInfoMap.Remove(assembly);
                    return null;
                }
            }

            // Cached and freshly read Files alike have cached information cleared and their
            // library reset before being returned.
            file.ClearCachedInformation();
            file.SetLibrary(null);
            return file;
        }

        public override bool HasPsiForAssembly(Assembly assembly)
        {
            return myAssemblyToInfoMap.ContainsKey(assembly);
        }

        private File ReadFromInfo(Info info, Assembly assembly)
        {
            File file;
            StringPoolEx stringPool;

            string psiPath = info.PsiPath;
            string stringPath = info.StringPath;
            string lockPath = info.LockPath;

            try
            {
                // If any of the three files is missing the entry is incomplete: null is returned
                // and the files that do exist are kept.
                if (!System.IO.File.Exists(lockPath) || !System.IO.File.Exists(psiPath) || !System.IO.File.Exists(stringPath))
                {
                    return null;
                }

                FileInfo fi = new FileInfo(lockPath);
                // DateTime.Equals compares ticks only, so a timestamp rebuilt from XML ticks still
                // matches LastWriteTime. A mismatch means the lock file was rewritten after the
                // save, so all three files are deleted.
                if (!info.Timestamp.Equals(fi.LastWriteTime))
                {
                    try
                    {
                        System.IO.File.Delete(lockPath);
                        System.IO.File.Delete(psiPath);
                        System.IO.File.Delete(stringPath);
                    }
                    catch (Exception x)
                    {
                        Logger.LogExceptionSilently(x);
                    }

                    return null;
                }

                FileInfo psiFileInfo = new FileInfo(psiPath);
                FileInfo stringFileInfo = new FileInfo(stringPath);

                using (Stream stream = psiFileInfo.Open(FileMode.Open, FileAccess.Read))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    // The as casts yield null for any other type; the check further down then
                    // returns null without deleting anything.
                    file = formatter.Deserialize(stream) as File;
                }

                using (Stream stream = stringFileInfo.Open(FileMode.Open, FileAccess.Read))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    stringPool = formatter.Deserialize(stream) as StringPoolEx;
                }
            }
            catch (SerializationException)
            {
                // Unreadable serialized data is deleted so the entry is not retried, while I/O and
                // permission errors below only log and leave the files for a later attempt.
                try
                {
                    System.IO.File.Delete(lockPath);
                    System.IO.File.Delete(psiPath);
                    System.IO.File.Delete(stringPath);
                }
                catch (Exception x)
                {
                    Logger.LogExceptionSilently(x);
                }

                return null;
            }
            catch (IOException x)
            {
                Logger.LogExceptionSilently(x);
                return null;
            }
            catch (SecurityException x)
            {
                Logger.LogExceptionSilently(x);
                return null;
            }
            catch (UnauthorizedAccessException x)
            {
                Logger.LogExceptionSilently(x);
                return null;
            }
            catch (NotSupportedException x)
            {
                Logger.LogExceptionSilently(x);
                return null;
            }
            catch (Exception x)
            {
                Logger.LogException(x);
                return null;
            }

            if (file != null && stringPool != null)
            {
                // Restoring resolves string codes through the pool; any code without a string sets
                // Invalid and the entry is discarded.
                file.Restore(new SerializationContext(stringPool), null);

                if (stringPool.Invalid)
                {
                    try
                    {
                        System.IO.File.Delete(lockPath);
                        System.IO.File.Delete(psiPath);
                        System.IO.File.Delete(stringPath);
                    }
                    catch (Exception x)
                    {
                        Logger.LogExceptionSilently(x);
                    }

                    return null;
                }

                // A successful read is cached in memory so later calls skip the disk.
                myAssemblyToPsiMap[assembly] = file;
                return file;
            }

            return null;
        }

        public string TagName
        {
            get
            {
                return "SystemLibrariesContainer";
            }
        }


        public bool WriteToXml(System.Xml.XmlElement element)
        {
          WriteToXml(element.OwnerDocument, element);
          // Reports whether anything was written; an empty map writes nothing and gives false.
          return element.HasChildNodes || element.Attributes.Count > 0;
        }

        public void WriteToXml(XmlDocument document, XmlElement element)
        {
            foreach (DictionaryEntry e in myAssemblyToInfoMap)
            {
                Assembly assembly = (Assembly)e.Key;
                Info info = (Info)e.Value;

                XmlElement libraryElement = XmlUtil.CreateElement(document, element, LIBRARY_TAG);
                XmlUtil.CreateLeafElementWithValue(document, libraryElement, TIMESTAMP_TAG, info.Timestamp.Ticks.ToString());
                XmlUtil.CreateLeafElementWithValue(document, libraryElement, FILENAME_TAG, info.FileName);

                XmlElement assemblyElement = XmlUtil.CreateElement(document, libraryElement, ASSEMBLY_TAG);

                // The attribute is written only when true, since ReadFromXml treats its mere
                // presence as true.
                if (assembly.HasStrongName)
                {
                    assemblyElement.SetAttribute(HAS_STRONG_NAME_ATTR, "true");
                }
                
                XmlUtil.CreateLeafElementWithValue(document, assemblyElement, LOCATION_TAG, assembly.Location);
                XmlUtil.CreateLeafElementWithValue(document, assemblyElement, STRONG_NAME_STRING_TAG, assembly.StrongName);
                XmlUtil.CreateLeafElementWithValue(document, assemblyElement, NAME_TAG, assembly.Name);
            }
        }

        public void ReadFromXml(XmlElement element)
        {
            if (element == null)
            {
                return;
            }

            // GetElementsByTagName finds library elements at any depth under the element, not only
            // direct children.
            XmlNodeList libraryElements = element.GetElementsByTagName(LIBRARY_TAG);

            foreach (XmlNode libraryNode in libraryElements)
            {
                XmlElement libraryElement = libraryNode as XmlElement;

                string filename = XmlUtil.ReadLeafElementValue(libraryElement, FILENAME_TAG);
                string timestampString = XmlUtil.ReadLeafElementValue(libraryElement, TIMESTAMP_TAG);

                XmlElement assemblyElement = XmlUtil.SelectElement(libraryElement, ASSEMBLY_TAG);

                string location = XmlUtil.ReadLeafElementValue(assemblyElement, LOCATION_TAG);
                string strongNameString = XmlUtil.ReadLeafElementValue(assemblyElement, STRONG_NAME_STRING_TAG);
                string name = XmlUtil.ReadLeafElementValue(assemblyElement, NAME_TAG);
                bool hasStrongName = XmlUtil.ReadAttribute(assemblyElement, HAS_STRONG_NAME_ATTR) != null;

                // Entries missing a file name, location, strong name string or name are skipped;
                // the rebuilt Assembly has no solution.
                if (filename != null && location != null && strongNameString != null && name != null)
                {
                    Assembly assembly = new Assembly(null, location, hasStrongName, strongNameString, name);
                    DateTime timestamp;

                    try
                    {
                        // A missing timestamp raises ArgumentNullException, a malformed one
                        // FormatException and one beyond long range OverflowException; each skips
                        // only that entry.
                        timestamp = new DateTime(long.Parse(timestampString));
                    }
                    catch (FormatException)
                    {
                        continue;
                    }
                    catch (OverflowException)
                    {
                        continue;
                    }
                    catch (ArgumentNullException)
                    {
                        continue;
                    }

                    Info info = new Info(filename);
                    info.Timestamp = timestamp;

                    myAssemblyToInfoMap[assembly] = info;
                }
            }
        }

        public void Dispose()
        {
            // Clears only the maps; the files on disk stay.
            myAssemblyToPsiMap.Clear();
            myAssemblyToInfoMap.Clear();
        }

        public void Clean()
        {
            try
            {
                // Deletes the whole caches directory recursively, ignoring any failure; the maps
                // are not touched.
                Directory.Delete(Info.CommonPath, true);
            }
            catch (Exception)
            {}
        }

        public void Init()
        {
        }

        public void OnShellStartup()
        {
        }
    }
}
