using System;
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
		public abstract void RemoveProject(IProject project);
		public abstract string SolutionFilePath { get;}
		public abstract string Name { get;}
		public abstract IProjectItem FindProjectItem(string location);
		public abstract IProject[] GetAllProjects();
		#endregion

		#region Other methods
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
				ISolutionComponent solComponent = (ISolutionComponent) component;
				// One failing component is logged and does not stop the others.
				try
				{
					solComponent.SolutionBeforeOpened(solutionVisitor);
				}
				catch (Exception ex)
				{
                    Logger.LogException(new InternalErrorException("An exception has occurred during initialization of a solution component", ex));
				}
			}
		}

		internal virtual void SolutionBeforeClosed()
		{
			// Settings are saved before components are notified of the close.
			WriteToXml();

			foreach (Component.IComponent component in GetComponents())
			{
				ISolutionComponent solComponent = (ISolutionComponent) component;
				try
				{
					solComponent.SolutionBeforeClosed();
				}
				catch (Exception ex)
				{
                    Logger.LogException(new InternalErrorException("An exception has occurred during disposal of a solution component", ex));
				}
			}
		}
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
