using System;
using System.Collections;
using System.Xml;
using System.Windows.Forms;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.ProjectModel.Impl
{
	public abstract class SolutionBase: ComponentContainer, ISolution
	{
		/// <summary>
		/// The attributed solution components are found in the assemblies the shell loads.
		/// </summary>
		protected SolutionBase() : base(typeof(SolutionBase).Assembly)
		{
		}

		#region PutData, GetData
		private DefaultUserDataHolderImpl myDataHolder = new DefaultUserDataHolderImpl();
		public void PutData(Key key, object val)
		{
			myDataHolder.PutData(key, val);
		}

		public object GetData(Key key)
		{
			return myDataHolder.GetData(key);
		}
		#endregion

		#region Abstract methods and properties
		public abstract IProject CreateProject(string name);
		public abstract IProject GetProject(string name);
		public abstract IProject[] GetTopLevelProjects();
		public abstract IProject AddProject(string projectFilePath);

		public IProject AddProject(FileSystemPath projectFilePath, Shell.Progress.ITaskExecutor executor)
		{
			return (IProject) executor.ExecuteTaskNonCancelable(new AddProjectTask(this, projectFilePath.FullPath).Run, "Loading project " + projectFilePath.Name);
		}

		private class AddProjectTask
		{
			private readonly SolutionBase mySolution;
			private readonly string myPath;

			public AddProjectTask(SolutionBase solution, string path)
			{
				mySolution = solution;
				myPath = path;
			}

			public object Run(Shell.Progress.IProgressIndicator progress)
			{
				return mySolution.AddProject(myPath);
			}
		}
		public abstract void RemoveProject(IProject project);
		public abstract string SolutionFilePath { get;}
		public abstract string Name { get;}
		public abstract IProjectItem FindProjectItem(string location);
		public abstract IProject[] GetAllProjects();
		#endregion

		#region Other methods
		private IProject mySolutionProject;

		/// <summary>
		/// Made on first use, a project named after the solution.
		/// </summary>
		public IProject SolutionProject
		{
			get
			{
				if (mySolutionProject == null)
					mySolutionProject = CreateProject(Name);
				return mySolutionProject;
			}
		}

		public event BeforeMadeWritableEventHandler MakingWritable;

		/// <summary>
		/// Tells each solution of the documents' files that those files are to be made writable.
		/// </summary>
		internal static void BeforeMadeWritable(Editor.IDocument[] documents)
		{
			Hashtable filesBySolution = new Hashtable();
			foreach (Editor.IDocument document in documents)
			{
				SolutionBase solution = document.ProjectItem == null ? null : document.ProjectItem.GetSolution() as SolutionBase;
				if (solution == null || solution.MakingWritable == null)
					continue;
				if (!filesBySolution.ContainsKey(solution))
					filesBySolution[solution] = new ArrayList();
				((ArrayList) filesBySolution[solution]).Add(document.ProjectItem);
			}
			foreach (DictionaryEntry entry in filesBySolution)
				((SolutionBase) entry.Key).MakingWritable(new BeforeMadeWritableEventArgs((IProjectItem[]) ((ArrayList) entry.Value).ToArray(typeof (IProjectItem))));
		}

		public ISolution GetSolution()
		{
			return this;
		}

		public void Accept(ProjectVisitor visitor)
		{
			visitor.VisitSolution(this);
		}
		#endregion

		#region Implementation of methods from IPersistable
		private const string SOLUTION_TAG = "SolutionComponents";
		/// <summary>
		/// Loads per-solution settings. A missing or unreadable file makes the document null, and
		/// the components are still read from it.
		/// </summary>
		public override void ReadFromXml()
		{
			XmlDocument document = new XmlDocument();
			try
			{
				string fileName = SolutionSettingsProvider.SolutionSettingsPath(this);
				document.Load(fileName);
			}
			catch (Exception)
			{
				document = null;
			}

			try
			{
				ReadFromXml(document);
			}
			catch (Exception ex)
			{
                Logger.LogException(ex);
			}
		}

		/// <summary>
		/// Errors while writing or saving are ignored, so closing the solution always goes on.
		/// </summary>
		public override void WriteToXml()
		{
			try
			{
				XmlDocument document = new XmlDocument();
					
				WriteToXml(document);

				string solutionSettingsPath = JetBrains.MelbeTra.Settings.SolutionSettingsProvider.SolutionSettingsPath(this);
				
				// may be null
				if (null == solutionSettingsPath)
					return;

				document.Save(solutionSettingsPath);
			}
			catch (Exception)
			{
			}
		}

		protected override string ComponentTag
		{
			get
			{
				return SOLUTION_TAG;
			}
		}
		#endregion

		#region Implementation of methods from ISolutionComponent
		internal virtual void SolutionBeforeOpened(ISolutionVisitor solutionVisitor)
		{
			// Settings are loaded before components are notified, so they see their saved state.
			ReadFromXml();

			foreach (Component.IComponent component in GetComponents())
			{
				ISolutionVisitorComponent solComponent = component as ISolutionVisitorComponent;
				// One failing component is logged and does not stop the others.
				try
				{
					if (solComponent != null)
						solComponent.SolutionBeforeOpened(solutionVisitor);
				}
				catch (Exception ex)
				{
                    Logger.LogException(new InternalErrorException("An exception has occurred during initialization of a solution component", ex));
				}
			}
		}

		/// <summary>
		/// Once the solution is walked: each component, then the components of each project, are
		/// told it is open; components that join it later are told when they are initialized.
		/// </summary>
		internal void AfterSolutionOpened()
		{
			// Every component is initialized before any is told, so none is told twice.
			GetComponents();
			myIsOpened = true;
			foreach (Component.IComponent component in GetComponents())
				Notify(component, true);
			foreach (IProject project in GetAllProjects())
				GetProjectComponents(project).AfterProjectOpened();
		}

		internal virtual void BeforeSolutionClosed()
		{
			// Settings are saved before components are notified of the close.
			WriteToXml();
			NotifyBeforeSolutionClosed();
		}

		/// <summary>
		/// The project components are told first, then the solution's own.
		/// </summary>
		internal void NotifyBeforeSolutionClosed()
		{
			foreach (ProjectComponentContainer projectComponents in myProjectComponents.Values)
				projectComponents.BeforeProjectClosed();
			myIsOpened = false;
			foreach (Component.IComponent component in GetComponents())
				Notify(component, false);
		}

		internal bool IsOpened
		{
			get { return myIsOpened; }
		}

		/// <summary>
		/// One failing component is logged and does not stop the others.
		/// </summary>
		private static void Notify(Component.IComponent component, bool opened)
		{
			ISolutionComponent solComponent = component as ISolutionComponent;
			try
			{
				if (solComponent != null && opened)
					solComponent.AfterSolutionOpened();
				else if (solComponent != null)
					solComponent.BeforeSolutionClosed();
			}
			catch (Exception ex)
			{
				Logger.LogException(new InternalErrorException("An exception has occurred during " + (opened ? "initialization" : "disposal") + " of a solution component", ex));
			}
		}

		/// <summary>
		/// A component loaded into an open solution is told it is open once initialized.
		/// </summary>
		protected override void InitializeComponent(Component.IComponent component, XmlElement configurationElement)
		{
			base.InitializeComponent(component, configurationElement);
			if (myIsOpened)
				Notify(component, true);
		}

		/// <summary>
		/// A component unloaded from an open solution is told it closes before it is disposed.
		/// </summary>
		protected override void DisposeComponent(Component.IComponent component)
		{
			if (myIsOpened)
				Notify(component, false);
			base.DisposeComponent(component);
		}

		/// <summary>
		/// The project components of the project, made on first use.
		/// </summary>
		internal ProjectComponentContainer GetProjectComponents(IProject project)
		{
			ProjectComponentContainer projectComponents = (ProjectComponentContainer) myProjectComponents[project];
			if (projectComponents == null)
			{
				projectComponents = new ProjectComponentContainer(project);
				myProjectComponents[project] = projectComponents;
				projectComponents.InitializeComponents();
				if (myIsOpened)
					projectComponents.AfterProjectOpened();
			}
			return projectComponents;
		}

		/// <summary>
		/// A project added to an open solution has its components made and told it is open.
		/// </summary>
		internal void AddProjectComponents(IProject project)
		{
			if (myIsOpened)
				GetProjectComponents(project);
		}

		/// <summary>
		/// A project leaving the solution has its components told and disposed.
		/// </summary>
		internal void RemoveProjectComponents(IProject project)
		{
			ProjectComponentContainer projectComponents = (ProjectComponentContainer) myProjectComponents[project];
			if (projectComponents == null)
				return;
			myProjectComponents.Remove(project);
			projectComponents.BeforeProjectClosed();
			projectComponents.Dispose();
		}

		public override void Dispose()
		{
			foreach (ProjectComponentContainer projectComponents in myProjectComponents.Values)
				projectComponents.Dispose();
			myProjectComponents.Clear();
			if (myChangeManager != null)
				myChangeManager.UnregisterChangeProvider(myChangeProvider);
			myChangeManager = null;
			base.Dispose();
		}

		private bool myIsOpened;
		private Hashtable myProjectComponents = new Hashtable();
		#endregion

		#region Changes of the project model
		public IChangeProvider ChangeProvider
		{
			get { return myChangeProvider; }
		}

		/// <summary>
		/// The change manager of the shell, where there is one, hands the change on (the provider is
		/// registered with it on the first change).
		/// </summary>
		protected internal void OnProjectModelChanged(ProjectModelChange change)
		{
			if (myChangeManager == null)
			{
				myChangeManager = ChangeManager.Instance;
				if (myChangeManager == null)
					return;
				myChangeManager.RegisterChangeProvider(myChangeProvider);
			}
			myChangeManager.OnProviderChanged(myChangeProvider, change, new Shell.Progress.SimpleTaskExecutor());
		}

		/// <summary>
		/// The change of the item as added, with the items inside it.
		/// </summary>
		protected internal static ProjectItemChange CreateAddedChange(IProjectItem item, int flags)
		{
			ProjectItemChange change = new ProjectItemChange(item, ProjectModelChange.ADDED | flags);
			foreach (IProjectItem subItem in item.GetSubItems())
				change.AddChild(CreateAddedChange(subItem, flags));
			return change;
		}

		/// <summary>
		/// The solution's changes start here; they depend on no other provider's.
		/// </summary>
		private class ProjectModelChangeProvider : IChangeProvider
		{
			public IChange Execute(IChangeMap changeMap)
			{
				return null;
			}
		}

		private readonly ProjectModelChangeProvider myChangeProvider = new ProjectModelChangeProvider();
		private ChangeManager myChangeManager;
		#endregion

		#region Overriden from ComponentContainer
		protected override Type InterfaceAttributeType
		{
			get { return typeof(SolutionComponentInterfaceAttribute); }
		}

		protected override Type ImplementationAttributeType
		{
			get { return typeof(SolutionComponentImplementationAttribute); }
		}

		protected override Type ExactContainerInterfaceType
		{
			get
			{
				return typeof(ISolution);
			}
		}
		#endregion
	}
}
