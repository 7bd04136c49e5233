using System;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel.Impl;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// A component made once per project of a solution (found by the project component attributes);
	/// its constructor may take the IProject.
	/// </summary>
	public interface IProjectComponent : IComponent
	{
		/// <summary>
		/// Called once the solution is opened, or when the project joins an open solution.
		/// </summary>
		void AfterProjectOpened();
		/// <summary>
		/// Called before the solution closes or the project leaves it.
		/// </summary>
		void BeforeProjectClosed();
	}

	public interface IXmlExternalizableProjectComponent : IXmlExternalizableComponent, IProjectComponent
	{
		ProjectComponentExternalizationScope ExternalizationScope { get; }
		event ComponentEventHandler ContentsChanged;
	}

	public enum ProjectComponentExternalizationScope
	{
		PERSONAL
	}

	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
	public class ProjectComponentInterfaceAttribute : ComponentAttributeBase
	{
		public ProjectComponentInterfaceAttribute(ProgramConfigurations programConfigurations)
			: base(programConfigurations)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ProjectComponentImplementationAttribute : ComponentAttributeBase
	{
		/// <summary>
		/// With no argument, the component applies in all program configurations.
		/// </summary>
		public ProjectComponentImplementationAttribute()
			: base(ProgramConfigurations.ALL)
		{
		}

		public ProjectComponentImplementationAttribute(ProgramConfigurations programConfigurations)
			: base(programConfigurations)
		{
		}
	}
}

namespace JetBrains.MelbeTra.ProjectModel.Impl
{
	/// <summary>
	/// The project components of one project, kept by its solution (SolutionBase.GetProjectComponents).
	/// Their settings are not saved: the solution's settings file holds solution components only.
	/// </summary>
	internal class ProjectComponentContainer : ComponentContainer
	{
		private readonly IProject myProject;
		private bool myIsOpened;

		public ProjectComponentContainer(IProject project)
			: base(typeof(ProjectComponentContainer).Assembly)
		{
			myProject = project;
		}

		/// <summary>
		/// IProject.GetComponent of every project: the component of its solution's container for it.
		/// </summary>
		public static IComponent GetComponent(IProject project, Type componentType)
		{
			SolutionBase solution = project.GetSolution() as SolutionBase;
			return solution == null ? null : solution.GetProjectComponents(project).GetComponent(componentType);
		}

		protected override Type InterfaceAttributeType
		{
			get { return typeof(ProjectComponentInterfaceAttribute); }
		}

		protected override Type ImplementationAttributeType
		{
			get { return typeof(ProjectComponentImplementationAttribute); }
		}

		protected override Type ExactContainerInterfaceType
		{
			get { return typeof(IProject); }
		}

		protected override object ComponentConstructorArgument
		{
			get { return myProject; }
		}

		public override void WriteToXml()
		{
		}

		public void AfterProjectOpened()
		{
			if (myIsOpened)
				return;
			GetComponents();
			myIsOpened = true;
			foreach (IComponent component in GetComponents())
				Notify(component, true);
		}

		public void BeforeProjectClosed()
		{
			if (!myIsOpened)
				return;
			myIsOpened = false;
			foreach (IComponent component in GetComponents())
				Notify(component, false);
		}

		/// <summary>
		/// A component loaded while the project is open is told so once initialized, and one
		/// unloaded is told the project closes before it is disposed.
		/// </summary>
		protected override void InitializeComponent(IComponent component, System.Xml.XmlElement configurationElement)
		{
			base.InitializeComponent(component, configurationElement);
			if (myIsOpened)
				Notify(component, true);
		}

		protected override void DisposeComponent(IComponent component)
		{
			if (myIsOpened)
				Notify(component, false);
			base.DisposeComponent(component);
		}

		private static void Notify(IComponent component, bool opened)
		{
			IProjectComponent projectComponent = component as IProjectComponent;
			if (projectComponent == null)
				return;
			try
			{
				if (opened)
					projectComponent.AfterProjectOpened();
				else
					projectComponent.BeforeProjectClosed();
			}
			catch (Exception e)
			{
				Util.Logger.LogException(e);
			}
		}
	}
}
