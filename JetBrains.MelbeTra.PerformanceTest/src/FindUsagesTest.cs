/*
 * Times four consecutive find-usages searches over the test project and prints the time of each.
 * The targets are looked up before the clock starts: the GetManager member of Psi.IElement, the
 * type Psi.IDeclaredElement, Dispose of System.IDisposable, and the type Editor.IEditor. Every
 * search goes through the solution's finder and shares one result consumer.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.PerformanceTests
{
    public class FindUsagesTest : BasePerformanceTest
    {
        private IFinder myFinder;
        private FindResultConsumer myFindResultConsumer = new FindResultConsumer();

        public FindUsagesTest()
        {
        }
        
        protected override void Run(IProject testProject)
        {
            myFinder = PsiManager.GetInstance(testProject.GetSolution()).Finder;
            
            ITypeElement psiIElement  = FindTypeElement("Psi.IElement", testProject);
            // Takes the first member with that name, so only that one is searched.
            IDeclaredElement getManager = psiIElement.GetMembers("GetManager")[0];
            
            ITypeElement psiIDeclaredElement = FindTypeElement("Psi.IDeclaredElement", testProject);
            ITypeElement systemIDisposable = FindTypeElement("System.IDisposable", testProject);
            IDeclaredElement dispose = systemIDisposable.GetMembers("Dispose")[0];

            ITypeElement editorIEditor = FindTypeElement("Editor.IEditor", testProject);

            Ticks = Environment.TickCount;
            // Ticks holds the start time here. Each print shows the gap since the previous mark,
            // and the last line of the method turns Ticks into the total elapsed milliseconds.
            Run(getManager);
    
            int t1 = Environment.TickCount;
            Console.Out.WriteLine("e1 in {0}", t1 - Ticks);

            Run(psiIDeclaredElement);
            int t2 = Environment.TickCount;
            Console.Out.WriteLine("t2 in {0}", t2 - t1);            
    
            Run(dispose);
            int t3 = Environment.TickCount;
            Console.Out.WriteLine("e3 in {0}", t3 - t2);
            
            Run(editorIEditor);
            int t4 = Environment.TickCount;
            Console.Out.WriteLine("t4 in {0}", t4 - t3);
                        
            Ticks = Environment.TickCount - Ticks;
        }
        
        /// <summary>
        /// Searches are limited to the element's accessibility domain; overridable members also get
        /// their implementing members added to the search pattern.
        /// </summary>
        private void Run(IDeclaredElement element)
        {
            SearchPattern searchPattern = SearchPattern.FIND_USAGES;
            if (element is IOverridableMember)
            {
                searchPattern |= SearchPattern.FIND_IMPLEMENTING_MEMBERS;
            }

            // myFindResultConsumer is a field reused by every call, so results of all four
            // searches go to the same consumer.
            myFinder.Find(new IDeclaredElement[] { element }, element.GetAccessibilityDomain(), myFindResultConsumer, searchPattern, NullProgressIndicator.INSTANCE);
        }
    }
}
