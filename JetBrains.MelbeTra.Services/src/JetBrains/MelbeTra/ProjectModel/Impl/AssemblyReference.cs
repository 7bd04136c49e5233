/*
 * Represents a reference to an assembly file, identified by its location. Two references of any
 * IAssemblyReference type are equal when their Location strings match, and they hash alike.
 * Resolving asks the solution's ModuleManager each time, so it needs a solution, which
 * deserialization does not restore.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

using VSLangProj;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.ProjectModel.Impl
{
	[Serializable]
	internal class AssemblyReference : DefaultUserDataHolderImpl, IAssemblyReference, ISerializable
	{
		/// <summary>
		/// mscorlib.dll in the directory of the runtime this process runs on.
		/// </summary>
		public static readonly string MSCORLIB = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "mscorlib.dll");

		#region standard implementation
		private const string SERIAL_LOCATION_KEY = "1";
		private const string SERIAL_NAME_KEY = "2";

		private readonly string myLocation;
		private readonly string myName;
		private ISolution mySolution;
		private readonly IProject myProject;

		internal AssemblyReference(IProject project, string location)
		{
			myProject = project;
			mySolution = myProject.GetSolution();

			// Example: "C:\lib\Foo.Bar.dll" gives the name "Foo.Bar". The location is kept as
			// PathUtil.GetCanonicalPath returns it, and Equals and GetHashCode compare that form.
			myLocation = PathUtil.GetCanonicalPath(location);
			myName = Path.GetFileNameWithoutExtension(location);
		}

		internal AssemblyReference(ISolution solution, string location)
		{
			myProject = null;
			mySolution = solution;

			myLocation = PathUtil.GetCanonicalPath(location);
			myName = Path.GetFileNameWithoutExtension(location);
		}

		/// <summary>
		/// Supplies the solution after deserialization, which keeps only location and name;
		/// resolving needs it to be set first.
		/// </summary>
		internal void SetSolution(ISolution solution)
		{
			mySolution = solution;
		}



		public void Accept(ProjectVisitor visitor)
		{
			visitor.VisitAssemblyReference(this);
		}

		public ISolution GetSolution()
		{
			return mySolution;
		}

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

		public override bool Equals(object obj)
		{
			if (!(obj is IAssemblyReference))
				return false;

			return Location == ((IAssemblyReference) obj).Location;
		}

		public override int GetHashCode()
		{
			return Location.GetHashCode();
		}
		#endregion

		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(SERIAL_LOCATION_KEY, myLocation);
			info.AddValue(SERIAL_NAME_KEY, myName);

		}

		protected AssemblyReference(SerializationInfo info, StreamingContext context)
		{
			myLocation = info.GetString(SERIAL_LOCATION_KEY);
			myName = info.GetString(SERIAL_NAME_KEY);
		}

		#endregion

		public bool IsAssemblyReference
		{
			get { return true; }
		}

		/// <summary>
		/// Not cached: each read resolves again.
		/// </summary>
		public bool IsResolved
		{
			get { return ResolveReferencedAssembly() != null; }
		}

		public IAssembly ResolveReferencedAssembly()
		{
			return Psi.Impl.Caches.ModuleManager.GetInstance(mySolution).ResolvedAssembly(this);
		}
	}
}
