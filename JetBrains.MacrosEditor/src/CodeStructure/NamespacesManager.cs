/*
 * Tracks which namespaces come from which assemblies, so that macro code can get using lines,
 * assembly locations and loaded Assembly objects for compiling and resolving. Several hashtables
 * map namespace, simple name, full name and location to a shared AssemblyEntry, and a string
 * collection lists the locations added explicitly. InitAvailableNamespaces scans every assembly in
 * the current AppDomain under a progress window and fills the namespace, name and location maps.
 * AddAssemblyReference loads or takes a specific assembly, registers it with the highlighting
 * project and fills all the maps, while removal works by simple name.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml.Serialization;
using System.Reflection;

using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.UI.PopupWindowManager;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MacrosEditor.CodeStructure {
	public class NamespacesManager {

		/// <summary>
		/// Namespaces emitted as using lines; filled in the constructor and returned as the same
		/// collection through DefaultNamespaces.
		/// </summary>
		StringCollection myDefaultNamespaces;
		Hashtable myLocationMap = new Hashtable();
		Hashtable myNamespaceMap = new Hashtable();
		Hashtable myNameMap = new Hashtable();
		/// <summary>
		/// Keyed by Assembly.FullName and filled only by AddAssemblyReference, so it lists explicit
		/// references; AssemblyNames, ReferencedAssemblies and ResolveAssembly read only this map.
		/// </summary>
		Hashtable myFullNameMap = new Hashtable();
		StringCollection myAddedAssemblyLocations = new StringCollection();

		private class AssemblyEntry {
			public String Name;
			public String Location;
			public Assembly Assembly = null;
			public IAssemblyReference Reference = null;
		}

		public NamespacesManager() {
			myDefaultNamespaces = new StringCollection();
			myDefaultNamespaces.Add("System");
			myDefaultNamespaces.Add("System.IO");
			myDefaultNamespaces.Add("System.Text");
			myDefaultNamespaces.Add("JetBrains.MelbeTra");
			myDefaultNamespaces.Add("JetBrains.MelbeTra.ActionManagement");
			myDefaultNamespaces.Add("JetBrains.MelbeTra.EditorManager");
			myDefaultNamespaces.Add("JetBrains.MelbeTra.Editor");
			myDefaultNamespaces.Add("JetBrains.MelbeTra.ProjectModel");
			myDefaultNamespaces.Add("JetBrains.MelbeTra.Psi");
			myDefaultNamespaces.Add("JetBrains.MelbeTra.Psi.Resolve");
			myDefaultNamespaces.Add("JetBrains.MelbeTra.TextControl");
			myDefaultNamespaces.Add("JetBrains.MelbeTra.UI.PopupWindowManager");
		}

		// Methods
		public void InitAvailableNamespaces() {
			bool cancel;
			// Runs the scan in a progress window; the cancel result is not used afterward.
			new ProgressWindow(true).ExecuteTask(new TaskWithProgress(InitAvailableInterfacesInternal), "Analyzing loaded assemblies", out cancel);
		}
		
		object InitAvailableInterfacesInternal(IProgressIndicator indicator) {
			Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
			StringCollection ns = new StringCollection();
			indicator.Start(assemblies.Length);
			// The first assembly seen with a namespace owns it, and an assembly enters the
			// location and name maps only if it adds at least one new namespace; an assembly whose
			// GetTypes throws is logged and skipped, and progress still advances by one.
			foreach (Assembly assembly in assemblies) {
				try {
					AssemblyEntry e = new AssemblyEntry();
					e.Name = assembly.GetName().Name;
					e.Location = assembly.Location;
					e.Assembly = assembly;
					Type[] types = assembly.GetTypes();
					foreach (Type t in types) {
						if (t.Namespace != null && !ns.Contains(t.Namespace)) {
							ns.Add(t.Namespace);
							if (myNamespaceMap[t.Namespace] == null) {
								myNamespaceMap[t.Namespace] = e;
	
								if (!myLocationMap.Contains(assembly.Location)) {
									myLocationMap[assembly.Location] = e;
								}
	
								string key = assembly.GetName().Name;
								if (!myNameMap.Contains(key)) {
									myNameMap.Add(key, e);
								}
							}
						}
					}
				} catch (Exception ex) {
					Logger.LogExceptionSilently(ex);
				}
				indicator.Advance(1);
			}
			return null;
		}

		public bool HasNamespace(String ns) {
			// The Hashtable indexer returns null for a missing key, so an unknown namespace gives
			// false rather than throwing.
			return myNamespaceMap[ns] != null;
		}
		
		/// <summary>
		/// Unlike HasNamespace, this throws InternalErrorException for an unknown namespace.
		/// </summary>
		public String GetAssemblyLocationFromNamespace(string ns) {
			if(myNamespaceMap.ContainsKey(ns)) {
				return ((AssemblyEntry)myNamespaceMap[ns]).Location;
			} else {
				throw new InternalErrorException("Namespace " + ns + " doesn't exist");
			}
		}

		public String ConstructDefaultUsings() {
			String res = "";
			foreach (String ns in myDefaultNamespaces) {
				// With the constructor's defaults this gives twelve lines, the first being using
				// System; followed by a newline.
				res += "using " + ns + ";\n";
			}
			return res; 
		}

		public String AddAssemblyReference(String assemblyLocation) {
			// A location that was already added returns an empty string; otherwise the assembly
			// name is returned, which stays null when loading fails.
			if (!myAddedAssemblyLocations.Contains(assemblyLocation)) {
				AssemblyEntry e = new AssemblyEntry();
				e.Location = assemblyLocation;
				// The project reference is added before loading is tried, so it is made even when
				// loading fails.
				if (MacrosManager.Instance.HighlightingManager.Project != null) {
					e.Reference = MacrosManager.Instance.HighlightingManager.Project.AddAssemblyReference(assemblyLocation);
				}
				try {
					// If loading or one of the map Add calls throws, the exception is logged and
					// the location may not be recorded in myAddedAssemblyLocations, so a later
					// call with that location runs again.
					Assembly assembly = Util.LoadAssembly(assemblyLocation);
					
					e.Assembly = assembly;
					string key = assembly.GetName().Name;
					e.Name = key;
					if (!myNameMap.Contains(key)) {
						myNameMap.Add(key, e);
					}
					myFullNameMap.Add(assembly.FullName, e);
					myAddedAssemblyLocations.Add(assemblyLocation);
					myLocationMap.Add(assemblyLocation, e);
				} catch (Exception ex) {
					Logger.LogExceptionSilently(ex);
				}

				if (e.Assembly != null) {
					try {
						Type[] types = e.Assembly.GetTypes();

						StringCollection ns = new StringCollection();
						foreach (Type t in types) {
							// Only namespaces not yet mapped are taken, so an assembly mapped
							// earlier keeps ownership of a shared namespace.
							if (t.Namespace != null && !ns.Contains(t.Namespace) && !myNamespaceMap.Contains(t.Namespace)) {
								ns.Add(t.Namespace);
							}
						}
	
						foreach (string n in ns) {
							myNamespaceMap.Add(n, e);
						}
					} catch (Exception ex) {
						Logger.LogMessage("Exception occured in NamespacesManager: " + ex.ToString());
					}
				}

				return e.Name;
			}

			return "";
		}

		/// <summary>
		/// Same registration as the location overload, for an assembly that is already loaded,
		/// without loading it and without a return value.
		/// </summary>
		public void AddAssemblyReference(Assembly assembly) {
			if (!myAddedAssemblyLocations.Contains(assembly.Location)) {
				AssemblyEntry e = new AssemblyEntry();
				e.Location = assembly.Location;
				e.Assembly = assembly;
				if (MacrosManager.Instance.HighlightingManager.Project != null) {
					e.Reference = MacrosManager.Instance.HighlightingManager.Project.AddAssemblyReference(assembly.Location);
				}
				try {
					string key = assembly.GetName().Name;
					e.Name = key;
					if (!myNameMap.Contains(key)) {
						myNameMap.Add(key, e);
					}
					myFullNameMap.Add(assembly.FullName, e);
					myAddedAssemblyLocations.Add(assembly.Location);
					myLocationMap.Add(assembly.Location, e);
				} catch (Exception ex) {
					Logger.LogExceptionSilently(ex);
				}

				if (e.Assembly != null) {
					try {
						Type[] types = e.Assembly.GetTypes();

						StringCollection ns = new StringCollection();
						foreach (Type t in types) {
							if (t.Namespace != null && !ns.Contains(t.Namespace) && !myNamespaceMap.Contains(t.Namespace)) {
								ns.Add(t.Namespace);
							}
						}
	
						foreach (string n in ns) {
							myNamespaceMap.Add(n, e);
						}
					} catch (Exception ex) {
						Logger.LogMessage("Exception occured in NamespacesManager: " + ex.ToString());
					}
				}
			}
		}

		public void RemoveAssemblyReferenceByAssemblyName(String assemblyName) {
			if (myNameMap[assemblyName] != null) {
				AssemblyEntry e = (AssemblyEntry)myNameMap[assemblyName];
				
				if (myLocationMap[e.Location] != null) {
					myLocationMap.Remove(e.Location);
				}

				if (e.Assembly != null && myFullNameMap[e.Assembly.FullName] != null) {
					myFullNameMap.Remove(e.Assembly.FullName);
				}
				
				StringCollection nstoremove = new StringCollection();
				// Namespace keys are collected first and removed afterwards, since a Hashtable
				// cannot be changed while it is enumerated; entries match by simple name, so
				// namespaces mapped by the AppDomain scan under that name are removed too.
				foreach (DictionaryEntry m in myNamespaceMap) {
					if (((AssemblyEntry)m.Value).Name == assemblyName) {
						nstoremove.Add((string)m.Key);
					}
				}

				foreach (String s in nstoremove) {
					myNamespaceMap.Remove(s);
				}

				myNameMap.Remove(assemblyName);
				myAddedAssemblyLocations.Remove(e.Location);
			}
		}

		public String GetLocationFromAssemblyName(string assemblyName) {
			if (myNameMap[assemblyName] != null) {
				return ((AssemblyEntry)myNameMap[assemblyName]).Location;
			} else {
				throw new InternalErrorException("Entry for " + assemblyName + "not found");
			}
		}

		public StringCollection DefaultNamespaces { // should be read-only
			get {
				return myDefaultNamespaces;
			}
		}
		
		public StringCollection AssemblyNames { // should be read-only
			get {
				StringCollection assemblyNames = new StringCollection();
				// Read from the full-name map, so only explicitly added assemblies appear, and two
				// full names that share one simple name give a duplicate.
				foreach (DictionaryEntry d in myFullNameMap) {
					assemblyNames.Add(((AssemblyEntry)d.Value).Name);
				}
				return assemblyNames;
			}
		}

		public StringCollection Imports { // should be read-only
			get {
				StringCollection imports = new StringCollection();
				string location;
				// Read from the name map, which also holds assemblies from the AppDomain scan;
				// locations are de-duplicated.
				foreach (DictionaryEntry d in myNameMap) {
					location = ((AssemblyEntry)d.Value).Location;
					if (!imports.Contains(location)) {
						imports.Add(location);
					}
				}
				return imports;
			}
		}

		public StringCollection ReferencedAssemblies { // should be read-only
			get {
				StringCollection refs = new StringCollection();
				string location;
				foreach (DictionaryEntry d in myFullNameMap) {
					location = ((AssemblyEntry)d.Value).Location;
					if (!refs.Contains(location)) {
						refs.Add(location);
					}
				}
				return refs;
			}
		}

		public void Reset() {
			// Clears only the full-name map; the namespace, name and location maps and the added
			// locations stay, so ResolveAssembly then throws for every name.
			myFullNameMap.Clear();
		}

		public Assembly ResolveAssembly(String fullName) {
			// A name missing from the full-name map throws ArgumentException rather than returning
			// null.
			if (myFullNameMap.Contains(fullName)) {
				return ((AssemblyEntry)myFullNameMap[fullName]).Assembly;
			} else {
				throw new ArgumentException("The reference to " + fullName + " has not been added");
			}
		}
	}
}
