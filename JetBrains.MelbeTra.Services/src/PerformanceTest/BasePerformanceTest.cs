/*
 * Base for timed tests. DoTest forces a full garbage collection and then calls Run, which by
 * default forwards a TestProject to the IProject overload. Subclasses override either overload and
 * add their measured time to Ticks.
 */
using System;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.TestFramework
{
	public abstract class BasePerformanceTest : BaseTestFromZip
	{
		/// <summary>
		/// Starts at 0 and changes only through Ticks, so time adds up across runs unless a caller
		/// resets it.
		/// </summary>
		private int myTicks = 0;

		/// <summary>
		/// The older fixtures take the TestProject, the newer ones the IProject.
		/// </summary>
		protected virtual void Run(TestProject testProject)
		{
			Run((IProject) testProject);
		}

		protected virtual void Run(IProject testProject)
		{
		}

		public int Ticks
		{
			get
			{
				return myTicks;
			}
			set
			{
				myTicks = value;
			}
		}

		protected override void DoTest(TestProject testProject)
		{
			// Collecting, waiting for finalizers and collecting again also reclaims objects freed
			// by finalizers.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();

			try
			{
				Run(testProject);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				// Rethrowing with a bare throw keeps the original stack trace, so the test still
				// fails after the exception is printed.
				throw;
			}
		}

		protected ITypeElement FindTypeElement(String qualifiedName, IProject testProject)
		{
			DeclarationsCacheScope scope = DeclarationsCacheScope.ProjectScope(testProject, true);
			IDeclarationsCache cache = PsiManager.GetInstance(testProject.GetSolution()).GetDeclarationsCache(scope);
			IDeclaredElementInfo info = cache[qualifiedName];
			// A name missing from the cache, or one naming something other than a type element,
			// gives null.
			if (info != null)
			{
				return info.GetDeclaredElement() as ITypeElement;
			}
			return null;
		}

		/// <summary>
		/// The first item of the project, at any depth, with the name.
		/// </summary>
		protected IProjectItem FindItemByName(IProjectItem folder, String name)
		{
			foreach (IProjectItem item in folder.GetSubItems())
			{
				if (item.Name == name)
				{
					return item;
				}
				// An item's whole subtree is searched before its next sibling, so a deeper match
				// under an earlier item wins over a later sibling.
				IProjectItem found = FindItemByName(item, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
