/*
 * Static helpers shared by the symbol caches. They add and remove entries in hashtables that map a
 * key to a list, offer module predicates, look up referenced modules, and turn project model
 * elements into persistence handles.
 */
using System;
using System.Collections;
using HashtableUtil = JetBrains.MelbeTra.Util.HashtableUtil;
using IAssembly = JetBrains.MelbeTra.ProjectModel.IAssembly;
using IAssemblyReference = JetBrains.MelbeTra.ProjectModel.IAssemblyReference;
using IDeclaredElementInfo = JetBrains.MelbeTra.Psi.IDeclaredElementInfo;
using IModule = JetBrains.MelbeTra.ProjectModel.IModule;
using IModuleManager = JetBrains.MelbeTra.Psi.Impl.Caches.IModuleManager;
using IProject = JetBrains.MelbeTra.ProjectModel.IProject;
using IProjectItem = JetBrains.MelbeTra.ProjectModel.IProjectItem;
using ISolution = JetBrains.MelbeTra.ProjectModel.ISolution;
using ModuleManager = JetBrains.MelbeTra.Psi.Impl.Caches.ModuleManager;
using Object = System.Object;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
    internal class SymbolCacheUtil
    {
        /// <summary>
        /// One shared empty array for lookups that find nothing.
        /// </summary>
        internal static readonly IDeclaredElementInfo[] EMPTY_INFO_ARRAY = new IDeclaredElementInfo[0];

        internal static void AddIndexEntry(Hashtable table, Object key, Object data) {
            // Entries live in a list per key, which RemoveIndexEntry reads back as an IList.
            HashtableUtil.Add(table, key, data, true);
        }

        internal static void RemoveIndexEntry(Hashtable table, Object key, Object data) {
            RemoveIndexEntry(table, key, data, true);
        }

        /// <summary>
        /// With checkForNull false the caller promises the key has a list. If it has none, list is
        /// null and Remove throws.
        /// </summary>
        internal static void RemoveIndexEntry(
          Hashtable table, Object key, Object data, bool checkForNull) {
            IList list = (IList) table[key];
            if (!checkForNull || list != null)
                list.Remove(data);
        }

        /// <summary>
        /// Module filters: True accepts every module, and IsNoLibrary rejects assemblies while
        /// keeping projects and any other module kind.
        /// </summary>
        internal delegate bool Predicate(IModule module);

        public static readonly Predicate True = new Predicate(PTrue);
        public static readonly Predicate IsNoLibrary = new Predicate(PIsNoLibrary);

        private static bool PTrue(IModule module) { return true; }
        private static bool PIsNoLibrary(IModule module) { return !(module is IAssembly); }

        /// <summary>
        /// Returns null for a module that is neither a project nor an assembly.
        /// </summary>
        internal static IList ReferencedModules(IModule element) {
            IModuleManager moduleManager = ModuleManager.GetInstance(element.GetSolution());
            if (element is IProject)
                return moduleManager.GetReferencedModules((IProject) element);
            if (element is IAssembly)
                return moduleManager.GetReferencedModules((IAssembly) element);

            return null;
        }

        /// <summary>
        /// Project items must be valid. An assembly reference is first resolved to its Assembly
        /// through the module manager, and the handle is the resolved assembly's. Any other element
        /// kind, or an invalid item, throws ApplicationException.
        /// </summary>
        internal static int GetFileHandle(JetBrains.MelbeTra.ProjectModel.IProjectModelElement item,
           IPersistenceManager persistenceManager, ISolution solution) {
            if (item is IProjectItem) {
                if (((IProjectItem) item).IsValid)
                    return persistenceManager.GetFileHandle((IProjectItem) item);
                else
                    throw new ApplicationException("Unexpected call");
            } else if (item is IAssemblyReference) {
                Assembly assembly = (Assembly) ModuleManager.GetInstance(solution).ResolvedAssembly(
                  (IAssemblyReference) item);
                return persistenceManager.GetFileHandle((IAssembly) assembly);
            } else
                throw new ApplicationException("Unexpected call");
        }
    }
}
