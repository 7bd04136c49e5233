using System;

using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl
{
	/// <summary>
	/// Counts the project files a search domain covers by walking it; used to estimate the size of
	/// composite domains. The walk never stops early.
	/// </summary>
	internal class DomainMeasuringVisitor : SearchDomainVisitor
	{
		private int myFileCount = 0;

		public DomainMeasuringVisitor(ISearchDomain domain) : base(domain)
		{
		}

		public override bool ProcessingIsFinished
		{
			get { return false; }
		}

		public override void ProcessProjectItem(IProjectItem projectItem)
		{
			if (projectItem is IProjectFile)
				myFileCount++;
		}

		/// <summary>
		/// A searched library is a unit of work too: the finder advances its progress by one for it.
		/// </summary>
		public override void ProcessAssemblyReference(IAssemblyReference reference)
		{
			myFileCount++;
		}

		public int GetFileCount()
		{
			return myFileCount;
		}
	}
}
