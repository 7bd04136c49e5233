/*
 * Times a walk over every project file that yields a PSI file, passing each one to a single
 * ResolveErrorFinder owned by the visitor.
 */
namespace JetBrains.MelbeTra.PerformanceTests {
	using System;

	using JetBrains.MelbeTra.ProjectModel;
	using JetBrains.MelbeTra.TestFramework;

	public class ResolveErrorTest : BasePerformanceTest {
		internal class FileVisitor : RecursiveProjectVisitor {
			ResolveErrorFinder myResolver = new ResolveErrorFinder();

			public override void VisitProjectFile(IProjectFile projectItem) {
				Psi.IFile psiFile = Psi.PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
				if (psiFile != null) {
					myResolver.ProcessFile(psiFile);
				}
			}
		}

		protected override void Run(IProject testProject) {
			Ticks = Environment.TickCount;

			testProject.Accept(new FileVisitor());

			// The clock stops only after these collections, so Ticks also includes collecting the
			// garbage the walk left behind.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();

			Ticks = Environment.TickCount - Ticks;
		}
	}
}
