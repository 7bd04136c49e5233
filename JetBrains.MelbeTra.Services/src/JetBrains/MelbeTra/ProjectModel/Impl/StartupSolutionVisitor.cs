/*
 * Runs the startup pass over a solution. It may first load persisted cache data, then runs the
 * before-assemblies handlers, walks the solution through the base visitor, and may finally store
 * the data back. Each stage gets a weighted child of the current ProgressIndicator, which is
 * restored at the end.
 */
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Test;

namespace JetBrains.MelbeTra.ProjectModel.Impl
{
    internal class StartupSolutionVisitor : SolutionVisitor
    {
        public override void VisitSolution(ISolution solution)
        {
            IShell shell = Shell.Shell.Instance;
            // Caches persist only when the configuration flag is on and, under a TestShell, that
            // shell's own flag is on as well.
            bool persistCaches = Psi.PsiConfiguration.Instance.PersistCaches && (!(shell is TestShell) || ((TestShell)shell).PersistCaches);

            // The weights are 1 for loading, 3 for before-assemblies, 4 for the walk and 1 for
            // storing, so the total is 9 with persistence and 7 without it.
            int totalTime = (persistCaches ? 1 : 0) + 3 + 4 + (persistCaches ? 1 : 0);

            IProgressIndicator mainPi = ProgressIndicator;
            mainPi.Start(totalTime);

            if (persistCaches)
            {
                using (SubProgressIndicator subPi = new SubProgressIndicator(mainPi, 1))
                {
                    PersistenceUtil.LoadPersistentData(solution, subPi);
                }
            }
            using(SubProgressIndicator subPi = new SubProgressIndicator(mainPi, 3))
            {
                ProgressIndicator = subPi;
                BeforeVisitAssemblyReferences();
            }
            using (SubProgressIndicator subPi = new SubProgressIndicator(mainPi, 4))
            {
                ProgressIndicator = subPi;
                base.VisitSolution(solution);
            }

            if (persistCaches)
            {
                using (SubProgressIndicator subPi = new SubProgressIndicator(mainPi, 1))
                {
                    PersistenceUtil.StorePersistentData(solution, subPi);
                }
            }

            ProgressIndicator = mainPi;
        }
    }
}
