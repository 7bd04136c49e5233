/*
 * Points a module reference at another project of the solution. The constructor records the
 * project, its solution, the canonical form of its location and its file name without extension.
 * Equality and hashing both go by that canonical location, and a visitor is sent to the referenced
 * project itself.
 */
using System.IO;

using VSLangProj;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.ProjectModel.Impl
{
	internal class ProjectReference : DefaultUserDataHolderImpl, IProjectReference
	{
		#region Standard Implementation

		private readonly string myLocation;

		private readonly string myName;
		private ISolution mySolution;

		private readonly IProject myProject;

		internal ProjectReference(IProject project)
		{
			myProject = project;
			mySolution = myProject.GetSolution();

			// Location and name are fixed here; a later change of the project's location is not
			// reflected.
			myLocation = PathUtil.GetCanonicalPath(myProject.Location);
			myName = Path.GetFileNameWithoutExtension(myProject.Location);
		}

		#region ProjectVisitor members
		public void Accept(ProjectVisitor visitor)
		{
			// The visitor gets the project itself, not a reference-specific visit as for assembly
			// references.
			visitor.VisitProject(Project);
		}

		public ISolution GetSolution()
		{
			return mySolution;
		}
		#endregion

		#region IProjectReference members
		public string Location
		{
			get
			{
				return myLocation;
			}
		}

		public string Name
		{
			get
			{
				return myName;
			}
		}

		public IProject GetProject()
		{
			return myProject;
		}

		/// <summary>
		/// Equality is by canonical location, matching GetHashCode.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == this)
				return true;

			// Any IProjectReference with the same canonical location counts as equal, whatever its
			// class or project.
			if (!(obj is IProjectReference))
				return false;

			return Location == ((IProjectReference) obj).Location;
		}

		public override int GetHashCode()
		{
			return Location.GetHashCode();
		}
		#endregion
		#endregion

		#region IModuleReference Members
		public bool IsAssemblyReference
		{
			// False tells code holding a bare module reference that this one names a project.
			get { return false; }
		}

		#endregion

		#region IProjectReference Members

		public IProject Project
		{
			get { return myProject; }
		}

		#endregion
	}
}
