using System;
using System.Reflection;
using System.Collections;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MacrosEditor.Highlighting
{
	/// <summary>
	/// This singleton class stores all of the highlighting file.
	/// </summary>
	public class HighlightingManager
	{
		/* New temp solution specific constants */
		public const string FILE_NAME = "temp.mcr";
		public const string TEMP_DIRECTORY = "temp_solution";
		public const string HIGHLIGHTING_FILE_NAME = "hl.cs";
		
		private Hashtable myClassFiles = new Hashtable();
		private ISolution mySolution;
		private IProjectFile myProjectFile;
		private IProjectFile myHighlightingFile;
		private IProject myProject;
		
		public ISolution Solution
		{
			get
			{
				return mySolution;
			}
		}
		
		public IProjectFile File
		{
			get
			{
				return myProjectFile;
			}
		}
		
		public IProject Project
		{
			get
			{
				return myProject;
			}
		}

		public IProjectFile HighlightingFile
		{
			get
			{
				return myHighlightingFile;
			}
		}
		
		public void Init()
		{
		}

		/// <summary>
		/// Creates the temporary solution and adds it to the references
		/// </summary>
		public void InitManager()
		{
			mySolution = CreateTempSolution();

			// The translator must be attached after CreateTempSolution has set myProjectFile,
			// because this line reads that field.
			myProjectFile.PutData(MacrosGeneratedDocumentService.RANGE_TRANSLATOR_KEY, MacrosGeneratedDocumentService.GetInstance(mySolution).RangeTranslator);
		}

		/// <summary>
		/// Deletes the temporary solution from the references
		/// </summary>
		public void UnInit()
		{
			MacrosGeneratedDocumentService.GetInstance(mySolution).UnRegister();
		}

		/// <summary>
		/// Creates a temporary solution in a certain application context
		/// </summary>
		public ISolution CreateTempSolution()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			
			//get the assembly's path
			string location = assembly.Location.Substring(0, assembly.Location.ToLower().IndexOf((assembly.GetName().Name + ".dll").ToLower()));
				
			ISolution solution = null;
			// Only the standalone host gets a new solution and project on disk. Otherwise the
			// already open solution and its solution project are reused.
			if(Shell.Instance.ProgramConfiguration == ProgramConfigurations.STANDALONE)
				solution = SolutionManager.Instance.CreateSolution(new FileSystemPath(location + TEMP_DIRECTORY + "\\" + TEMP_DIRECTORY + ".sln"));
			else
				solution = SolutionManager.Instance.CurrentSolution;
			
			MacrosGeneratedDocumentService service = MacrosGeneratedDocumentService.GetInstance(solution);
			service.Register();

			IProject project = null;
			if(Shell.Instance.ProgramConfiguration == ProgramConfigurations.STANDALONE)
				project = solution.CreateProject("temp_project");
			else
				project = solution.SolutionProject;

			myProject = project;
			
			// Adds an assembly reference only for default namespaces that the namespaces manager
			// knows, so the temporary project can resolve types for highlighting.
			foreach(string ns in MacrosManager.Instance.NamespacesManager.DefaultNamespaces)
			{
				if(MacrosManager.Instance.NamespacesManager.HasNamespace(ns))
					project.AddAssemblyReference(MacrosManager.Instance.NamespacesManager.GetAssemblyLocationFromNamespace(ns));
			}
			
			IProjectFile file = (IProjectFile) project.CreateProjectFile(new FileSystemPath(location + TEMP_DIRECTORY + "\\" + FILE_NAME).FullPath);
			myProjectFile = file;
			
			// The PSI file is built under a read lock, which the PSI manager requires when it is
			// accessed.
			using(ReadLockCookie.Create())
			{
				PsiManager psiManager = PsiManager.GetInstance(solution);
				psiManager.GetPsiFile(file);
			}
			
			IProjectFile hlFile = (IProjectFile) project.CreateProjectFile(new FileSystemPath(location + TEMP_DIRECTORY + "\\" + HIGHLIGHTING_FILE_NAME).FullPath);
			myHighlightingFile = hlFile;
			
			return solution;
		}

		/// <summary>
		/// Adds a new class with a certain name
		/// </summary>
		/// <param name="name">
		/// The name of the new class
		/// </param>
		public void AddClass(string name)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();

			//get the assembly's path
			string location = assembly.Location.Substring(0, assembly.Location.ToLower().IndexOf((assembly.GetName().Name + ".dll").ToLower()));
			
			// One file per class name. A second add for the same name throws, so RemoveClass must
			// run first.
			if(myClassFiles[name] == null)
			{
				IProjectFile file = (IProjectFile) myProject.CreateProjectFile(new FileSystemPath(location + TEMP_DIRECTORY + "\\" + name + ".cs").FullPath);
				myClassFiles[name] = file;
				
				MacrosGeneratedDocumentService service = MacrosGeneratedDocumentService.GetInstance(mySolution);				
				// Each class file carries the same range translator as the main file.
				file.PutData(MacrosGeneratedDocumentService.RANGE_TRANSLATOR_KEY, service.RangeTranslator);
			}
			else
				throw new InternalErrorException("The file for class " + name + " already exists");
		}

		/// <summary>
		/// Removes a class with a certain name
		/// </summary>
		/// <param name="name">
		/// The name of the class
		/// </param>
		public void RemoveClass(string name)
		{  
			if(myClassFiles[name] != null)
			{
				((IProjectFile)myClassFiles[name]).Remove();
				myClassFiles.Remove(name);
			}
		}

		/// <summary>
		/// Returns the IFile object corresponding to the hl file of the class with the given name
		/// </summary>
		public IProjectFile GetClassFile(string name)
		{
			if(myClassFiles[name] != null)
				return (IProjectFile)myClassFiles[name];
			else
				return null;
		}
		
		/// <summary>
		/// Removes all the classes from the highlighting manager
		/// </summary>
		public void Clear()
		{
			// Only forgets the stored files. Unlike RemoveClass, it does not remove them from the
			// project.
			myClassFiles.Clear();
		}
		
		public void Dispose()
		{}
	}
}
