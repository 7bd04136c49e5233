/*
 * A project node that owns no references, outputs or variables and borrows its location and
 * validity from the VSProject it wraps; it reports itself as a special project of unknown
 * language. Its main job is creating VSProjectFile children on demand for Visual Studio project
 * items. GetProjectItemByVsProjectItem looks the DTE item up in a bidirectional map and, on a
 * miss, wraps it, appends it as a child and records the mapping. GetExcludedItem only looks up,
 * and IncludeItem drops the mapping.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel.VS
{
	internal class VSDummyProject : VSProjectItem, IProject
	{
		private VSProjectManager myProjectManager;

		public VSDummyProject( VSProjectManager projectManager, VSProject actualProject ) : base(null, "VSDummy project")
		{			
			myActualProject = actualProject;			
			myProjectManager = projectManager;
		}

		public IOutputItem[] GetOutputItems(OutputItemFilter filter)
		{
			return EmptyArrays.OutputItems;
		}

		public IAssemblyReference[] GetAssemblyReferences()
		{
			return EmptyArrays.AssemblyReferences;
		}

		public IProjectReference[] GetProjectReferences()
		{
			return EmptyArrays.ProjectReferences;
		}

		public System.Collections.ICollection GetModuleReferences()
		{
			return ProjectUtil.GetModuleReferences(this);
		}

		public IProjectItem FindProjectItemByLocation(FileSystemPath location)
		{
			return ProjectUtil.FindProjectItemByLocation(this, location);
		}

		public override string Location
		{
			get
			{
				// Plain string concatenation, not Path.Combine, so whether a separator appears
				// before "VSDummy project" depends on how the wrapped project's Location ends.
				return myActualProject.Location + Name;
			}
		}


		public int GetFileCount()
		{
			return 0;
		}

		public IAssemblyReference AddAssemblyReference(string fullPath)
		{
			return null;
		}

		public IProjectReference AddProjectReference(IProject project)
		{
			// The reference is built but not stored, so GetProjectReferences still returns an
			// empty array afterwards.
			return new Impl.ProjectReference(project);
		}

		public void RemoveAssemblyReference(IAssemblyReference library)
		{
		}

		public void RemoveProjectReference(IProject project)
		{
		}
		/// <summary>
		/// Maps each EnvDTE.ProjectItem to the VSProjectItem created for it; the initial capacity
		/// is 4.
		/// </summary>
		BidirectionalMap myVsItemToOurItemMap = new BidirectionalMap(4);

		public override bool IsValid
		{
			get
			{
				return myActualProject.IsValid;
			}
		}

		public override IProject GetProject()
		{
			return this;
		}

		public override void Accept(ProjectVisitor projectVisitor)
		{
			projectVisitor.VisitProject(this);
		}

		public override ISolution GetSolution()
		{
			// Resolved from the project manager on every call, so it follows whichever solution is
			// current.
			return myProjectManager.GetCurrentSolution();
		}

		public string GetVariableValue(string varName)
		{
			return null;
		}

		public void SetVariableValue(string varName, string varValue)
		{
		}

		public VSProjectItem GetProjectItemByVsProjectItem(EnvDTE.ProjectItem projectItem)
		{
			VSProjectItem ret = null;
			ret = (VSProjectItem) myVsItemToOurItemMap.GetRightByLeft(projectItem);

			// Only items whose FileCount is above 0 get wrapped; others return null and are not
			// cached, so each call looks them up again.
			if (ret == null && projectItem.FileCount > 0)
			{
				ret = new VSProjectFile(this, VSProjectManager.GetFileName(projectItem));
				AppendChild( ret );
				myVsItemToOurItemMap.SetMapping(projectItem, ret);
			}

			return ret;
		}

		public VSProjectItem GetExcludedItem(EnvDTE.ProjectItem projectItem)
		{
			VSProjectItem ret = (VSProjectItem) myVsItemToOurItemMap.GetRightByLeft(projectItem);
			return ret;
		}

		public void IncludeItem(EnvDTE.ProjectItem projectItem)
		{
			// Only the lookup is dropped; the child created earlier stays among the sub-items, and
			// the next GetProjectItemByVsProjectItem call for this item creates a new one.
			myVsItemToOurItemMap.RemoveLeft(projectItem);
		}

		public bool IsSpecialProject
		{
			get { return true; }
		}

		public IAssemblyReference CurrentOutputAssembly
		{
			get
			{
				return null;
			}
		}
		
		public LanguageType LanguageType
		{
			get
			{
				return LanguageType.UNKNOWN;
			}
		}

        VSProject myActualProject;

		public object GetProperty(string propertyName)
		{
			return null;
		}

		public Component.IComponent GetComponent(System.Type componentType)
		{
			return Impl.ProjectComponentContainer.GetComponent(this, componentType);
		}
	}	
}
