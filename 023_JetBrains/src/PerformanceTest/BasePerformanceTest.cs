using System;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;

namespace PerformanceTest
{
	public abstract class BasePerformanceTest : BaseTestFromZip
	{
		/// <summary>
		/// Subclasses add elapsed TickCount milliseconds here. The value is never reset between
		/// runs.
		/// </summary>
		private int myTicks = 0;

		protected abstract void Run(TestProject testProject);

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
			// Collect, wait for finalizers, then collect again, so objects freed by finalizers are
			// reclaimed before the timed run.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();

			try
			{
				Run(testProject);
			}
			catch (Exception e)
			{
				// The exception is printed before it is rethrown, so it appears in console output
				// even where the caller hides it.
				Console.WriteLine(e.ToString());
				throw;
			}
		}

		protected ITypeElement FindTypeElement(String qualifiedName, IProject testProject)
		{
			DeclarationsCacheScope scope = DeclarationsCacheScope.ProjectScope(testProject, true);
			IDeclarationsCache cache = PsiManager.GetInstance(testProject.GetSolution()).GetDeclarationsCache(scope);
			// Returns null when no declaration has this qualified name or when the element found
			// is not a type element.
			IDeclaredElementInfo info = cache[qualifiedName];
			if (info != null)
			{
				return info.GetDeclaredElement() as ITypeElement;
			}
			return null;
		}
	}
}
