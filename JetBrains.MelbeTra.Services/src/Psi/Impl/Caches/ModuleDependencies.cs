/*
 * Tracks which modules each project depends on and which assemblies each assembly depends on, in
 * two hashtables of ArrayLists. Callers register direct project dependencies through
 * AddProjectDep. They pass per-assembly direct dependence lists to CalculateAssemblyDeps, which
 * folds them into a transitive table, and the Get methods read that state back as arrays. Removal
 * keeps both tables in step: dropping an assembly from a project can cascade into clearing
 * assembly entries that no project reaches directly or through one referenced assembly's list.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

using VSProject = EnvDTE.Project;
using VSProjectItems = EnvDTE.ProjectItems;
using VSProjectItem = EnvDTE.ProjectItem;
using VSReference = VSLangProj.Reference;
using VSReferences = VSLangProj.References;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
	internal class ModuleDependencies
	{
		// M1 -> M1, ...
		private Hashtable myAssemblyToAssembliesDeps;
		// P -> M1, ...
		private Hashtable myProjectToModulesDeps;

		public ModuleDependencies()
		{
			myAssemblyToAssembliesDeps = new Hashtable();
			myProjectToModulesDeps = new Hashtable();
		}

		/// <summary>
		/// A self-reference returns false without touching the table, and a null reference for an
		/// unknown assembly only creates its empty list; otherwise the result is whatever
		/// HashtableUtil.Add reports.
		/// </summary>
		public bool AddAssemblyDep(Assembly assembly, Assembly referencedAssembly)
		{
			if (referencedAssembly == null && ! myAssemblyToAssembliesDeps.ContainsKey(assembly))
			{
				myAssemblyToAssembliesDeps[assembly] = new ArrayList();
				return false;
			}
			return ! assembly.Equals(referencedAssembly) && HashtableUtil.Add(myAssemblyToAssembliesDeps, assembly, referencedAssembly, true);
		}

		/// <summary>
		/// Records every assembly listed for currentAssembly as a dependency of dependentAssembly,
		/// and walks on from an assembly only when AddAssemblyDep returns true for it.
		/// </summary>
		private void CalculateAssemblyDeps(Assembly currentAssembly, Assembly dependentAssembly, Hashtable assemblyToAssembliesDeps)
		{
			IList dependentAssemblies = (IList) assemblyToAssembliesDeps[currentAssembly];
			if (dependentAssemblies == null)
			{
				return;
			}
			foreach (Assembly referencedAssembly in dependentAssemblies)
			{
				if (AddAssemblyDep(dependentAssembly, referencedAssembly))
				{
					CalculateAssemblyDeps(referencedAssembly, dependentAssembly, assemblyToAssembliesDeps);
				}
			}
		}

		/// <summary>
		/// Builds the transitive table from direct lists. For example, with A: [B] and B: [C], the
		/// walk rooted at A records B; if that add returns true it walks from B and records C,
		/// giving A: [B, C]. Each key gets at least an empty list, so it counts as present.
		/// </summary>
		public void CalculateAssemblyDeps(Hashtable assemblyDependenceLists)
		{
			foreach (Assembly assembly in assemblyDependenceLists.Keys)
			{
				if (! myAssemblyToAssembliesDeps.ContainsKey(assembly))
				{
					myAssemblyToAssembliesDeps[assembly] = new ArrayList();
				}
				CalculateAssemblyDeps(assembly, assembly, assemblyDependenceLists);
			}
		}

		/// <summary>
		/// Returns null, not an empty array, for a project never registered through AddProjectDep.
		/// </summary>
		public IModule[] GetModulesDeps(IProject project)
		{
			ArrayList moduleDeps = (ArrayList) myProjectToModulesDeps[project];
			if (moduleDeps == null)
			{
				return null;
			}
			return (IModule[]) moduleDeps.ToArray(typeof(IModule));
		}

		/// <summary>
		/// Casts the table entry straight to a list, so the assembly needs an entry first;
		/// AssemblyInformationPresent tells whether it has one.
		/// </summary>
		public IAssembly[] GetAssemblyDeps(IAssembly assembly)
		{
			ArrayList myAssemblyToAssembliesDep = (ArrayList) myAssemblyToAssembliesDeps[assembly];
			return (Assembly[]) myAssemblyToAssembliesDep.ToArray(typeof(Assembly));
		}

		/// <summary>
		/// Same shape as AddAssemblyDep without the self-check: a null module for an unknown
		/// project only creates its empty list and returns false.
		/// </summary>
		public bool AddProjectDep(IProject project, IModule referencedModule)
		{
			if (referencedModule == null && !myProjectToModulesDeps.ContainsKey(project))
			{
				myProjectToModulesDeps[project] = new ArrayList();
				return false;
			}
			return HashtableUtil.Add(myProjectToModulesDeps, project, referencedModule, true);
		}

		public bool AssemblyInformationPresent(IAssembly assembly)
		{
			return myAssemblyToAssembliesDeps.ContainsKey(assembly);
		}

		/// <summary>
		/// Keeps the entry if a project lists the assembly directly, or if an assembly that a
		/// project lists has it among its dependencies. Otherwise it removes the entry and puts
		/// each of its dependencies through the same check recursively.
		/// </summary>
		private void ClearAssemblyInformation(IAssembly assembly)
		{
			ArrayList projectsReferences = new ArrayList();
			foreach (ArrayList modules in myProjectToModulesDeps.Values)
			{
				foreach (IModule module in modules)
				{
					IAssembly referencedAssembly = module as IAssembly;
					if (referencedAssembly != null)
					{
						if (referencedAssembly.Equals(assembly))
						{
							return;
						}
						projectsReferences.Add(referencedAssembly);
					}
				}
			}
			foreach (Assembly referencedAssembly in projectsReferences)
			{
				ArrayList referencedAssemblyDependencies = (ArrayList) myAssemblyToAssembliesDeps[referencedAssembly];
				if (referencedAssemblyDependencies != null)
				{
					foreach (Assembly referencedDependency in referencedAssemblyDependencies)
					{
						if (referencedDependency.Equals(assembly))
						{
							return;
						}
					}
				}
			}

			// Read before removal so the dependencies can still be visited afterwards.
			ArrayList assembleDependencies = (ArrayList) myAssemblyToAssembliesDeps[assembly];
			myAssemblyToAssembliesDeps.Remove(assembly);
			if (assembleDependencies == null)
			{
				return;
			}
			foreach (Assembly assemblyDependency in assembleDependencies)
			{
				ClearAssemblyInformation(assemblyDependency);
			}
		}

		/// <summary>
		/// Only assemblies trigger the cascading cleanup; other modules are just taken off the
		/// project's list.
		/// </summary>
		public void RemoveModuleDep(IProject project, IModule module)
		{
			ArrayList projectModules = (ArrayList) myProjectToModulesDeps[project];
			if (projectModules != null)
			{
				projectModules.Remove(module);
			}
			IAssembly assembly = module as IAssembly;
			if (assembly != null)
			{
				ClearAssemblyInformation(assembly);
			}
		}

		public void RemoveProject(IProject project)
		{
			ArrayList projectModules = (ArrayList) myProjectToModulesDeps[project];
			if (projectModules != null)
			{
				// Iterates over a copy because RemoveModuleDep removes from this same list.
				foreach (IModule projectModule in  (ArrayList) projectModules.Clone())
				{
					RemoveModuleDep(project, projectModule);
				}
			}
			myProjectToModulesDeps.Remove(project);
			// The removed project is also taken off every other project's module list, where
			// AddProjectReferences may have put it.
			foreach (IProject anotherProject in myProjectToModulesDeps.Keys)
			{
				RemoveModuleDep(anotherProject, project);
			}
		}

		/// <summary>
		/// Appends the project to the list of each registered project whose references point to it;
		/// ArrayList.Add does not look for an existing entry, so repeated calls can add it again.
		/// </summary>
		public void AddProjectReferences(IProject project)
		{
			foreach (DictionaryEntry entry in myProjectToModulesDeps)
			{
				IProject anotherProject = (IProject) entry.Key;
				IProjectReference[] projectReferences = anotherProject.GetProjectReferences();
				foreach (IProjectReference projectReference in projectReferences)
				{
					if (projectReference.Project.Equals(project))
					{
						((ArrayList) entry.Value).Add(project);
					}
				}
			}
		}

		/// <summary>
		/// Unlike ClearAssemblyInformation, this drops the entry unconditionally and leaves its
		/// dependencies' entries in place.
		/// </summary>
		public void ClearAssemblyInfo(Assembly assembly)
		{
			myAssemblyToAssembliesDeps.Remove(assembly);
			foreach (DictionaryEntry entry in myProjectToModulesDeps)
			{
				ArrayList moduleDeps = (ArrayList) entry.Value;
				if (moduleDeps.Contains(assembly))
				{
					moduleDeps.Remove(assembly);
				}
			}
		}
	}
}
