/*
 * Measures how long the find-results view takes to display and fully expand the results of a
 * usages search for the namespace "Util" in the test project. The search itself runs before the
 * clock starts. Only building the result provider, fetching the view manager, and showing and
 * expanding the results are counted in Ticks.
 */
using System;
using JetBrains.MelbeTra.CodeInsight.FindUsages;
using JetBrains.MelbeTra.FindResultsView;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.PerformanceTests
{
    public class FindResultsViewTest : BasePerformanceTest
    {
        protected override void Run(IProject testProject)
        {
            PsiManager psiManager = PsiManager.GetInstance(testProject.GetSolution());
            DeclarationsCacheScope scope = DeclarationsCacheScope.ProjectScope(testProject, true);
            IDeclarationsCache declarationsCache = psiManager.GetDeclarationsCache(scope);
            INamespace ns = declarationsCache.GetNamespace("Util");
            IFinder finder = psiManager.Finder;
            SearchPattern pattern = SearchPattern.FIND_USAGES;
            UsagesSearchInfo info = new UsagesSearchInfo(
                new IDeclaredElement[] { ns }, pattern, FindUsagesScope.EVERYTHING, testProject, false, "");

            UsagesSearch search = new UsagesSearch(finder, ns, info, pattern);
            // Runs synchronously with a no-op progress indicator; the cast assumes the task
            // returns an object array of found items.
            object[] result = (object[])search.Task(NullProgressIndicator.INSTANCE);

            // Ticks first holds the start time and is turned into the elapsed milliseconds at the
            // end of the method.
            Ticks = Environment.TickCount;

            FindUsagesAction.FindResultItemsProvider provider =
                new FindUsagesAction.FindResultItemsProvider(search, result);

            FindResultsViewManager findResultsViewManager =
                (FindResultsViewManager)Solution.GetComponent(typeof(FindResultsViewManager));
            // A missing view manager component fails this assertion before anything is shown.
            Logger.Assert(findResultsViewManager != null, "findResultsViewManager != null");

            IFindResultsView findResultsView = findResultsViewManager.ShowResults(provider);
            // Expanding every node is inside the timed span, so it counts toward the measurement
            // along with showing the view.
            findResultsView.ExpandAll();

            Ticks = Environment.TickCount - Ticks;
        }
    }
}
