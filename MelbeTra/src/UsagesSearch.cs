/*
 * Search task that finds usages of one or more declared elements. It stores them as element
 * pointers, and when the task runs it resolves them under a read lock. It passes the resolved
 * elements with the domain and pattern to the finder and converts the collected results. If no
 * pointer resolves, it returns an empty array without searching.
 */
using System.Collections;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.IDE.Search.FindResults;
using JetBrains.MelbeTra.IDE.Actions;

namespace MelbeTra
{
    public class UsagesSearch : ISearch
    {
        public UsagesSearch(IFinder finder, IDeclaredElement element, ISearchDomain searchDomain, SearchPattern searchPattern)
            : this(finder, new IDeclaredElement[] { element }, searchDomain, searchPattern)
        {
        }

        public UsagesSearch(IFinder finder, IDeclaredElement[] elements, ISearchDomain searchDomain, SearchPattern searchPattern)
        {
            myFinder = finder;
            // Pointers are kept rather than the elements; GetDeclaredElements later drops any that
            // no longer resolve.
            myElements = new IElementPointer[elements.Length];

            for (int i = 0; i < elements.Length; i++)
                myElements[i] = ElementPointerFactory.CreatePointer(elements[i]);

            mySearchDomain = searchDomain;
            mySearchPattern = searchPattern;
            // The title names only the first element, so the array must not be empty.
            myTitle = "Usages of " + elements[0].ShortName;
        }

        #region ISearch Members
        public IElementPointer[] SearchTargets
        {
            get { return myElements; }
        }

        public string Title
        {
            get { return myTitle; }
        }

        public TaskWithProgress Task
        {
            // Each read builds a new task bound to Execute.
            get { return new TaskWithProgress(Execute); }
        }

        private IDeclaredElement[] GetDeclaredElements()
        {
            ArrayList array = new ArrayList();
            foreach (IElementPointer p in myElements)
            {
                IDeclaredElement element = p.DeclaredElement;
                if (element != null)
                    array.Add(element);
            }

            return (IDeclaredElement[])array.ToArray(typeof(IDeclaredElement));
        }

        #endregion

        protected virtual object Execute(IProgressIndicator pi)
        {
            // The read lock is held for the whole find and the result conversion.
            using (ReadLockCookie.Create())
            {
                FindResultConsumer consumer = new FindResultConsumer();
                IDeclaredElement[] elements = GetDeclaredElements();
                if (elements.Length == 0)
                    return new TextualFindResultItem[] { };

                myFinder.Find(elements, mySearchDomain, consumer, mySearchPattern, pi);
                return FindUsagesUtil.GetResults(consumer.GetResults());
            }
        }

        public ISolution Solution
        {
            // The solution is derived from the search domain's root element.
            get { return mySearchDomain.GetRootProjectElement().GetSolution(); }
        }

        IElementPointer[] myElements;

        protected ISearchDomain mySearchDomain;
        private SearchPattern mySearchPattern;
        protected IFinder myFinder;

        private string myTitle;

    }
}
