/*
 * Routes project-model change notifications for one solution to the per-project XAML managers
 * registered with it. Init subscribes to the shared ChangeManager, and each change event takes
 * this solution's part of the change map and walks it with the visitor base class. Each item delta
 * whose item is a XAML file is passed to every registered manager. Managers register after their
 * project opens and unregister before it closes, and Dispose clears the set and unsubscribes.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.XamlSupport
{
    [SolutionComponentImplementation]
    [SolutionComponentInterface(ProgramConfigurations.STANDALONE)]
    internal class ProjectModelChangeProxy : RecursiveProjectModelChangeDeltaVisitor, ISolutionComponent
    {
        /// <summary>
        /// Registered managers, one per open C# or VB project; the asserts in Register and
        /// Unregister keep each manager in the set exactly once.
        /// </summary>
        private readonly HashSet<XamlSupportManager> myManagers = new HashSet<XamlSupportManager>();

        private readonly ISolution mySolution;

        public ProjectModelChangeProxy(ISolution solution)
        {
            mySolution = solution;
        }

        #region ISolutionComponent Members

        public void Init()
        {
            // Dispose removes this handler; otherwise the ChangeManager instance would keep this
            // component reachable and keep delivering changes to it.
            ChangeManager.Instance.Changed += OnChangeManagerChanged;
        }

        public void Dispose()
        {
            myManagers.Clear();

            ChangeManager.Instance.Changed -= OnChangeManagerChanged;
        }

        public void AfterSolutionOpened()
        {}

        public void BeforeSolutionClosed()
        {}

        #endregion

        public static ProjectModelChangeProxy GetInstance(ISolution solution)
        {
            return solution.GetComponent<ProjectModelChangeProxy>();
        }

        public void RegisterXamlManager(XamlSupportManager manager)
        {
            Logger.Assert(!myManagers.Contains(manager),
                "XamlSupportManager is already registered: project={0}", manager.Project.Name);
            myManagers.Add(manager);
        }

        public void UnregisterXamlManager(XamlSupportManager manager)
        {
            Logger.Assert(myManagers.Contains(manager),
                "XamlSupportManager is not registered: project={0}", manager.Project.Name);
            myManagers.Remove(manager);
        }

        private void OnChangeManagerChanged(object sender, ChangeEventArgs changeEventArgs)
        {
            IChangeMap changeMap = changeEventArgs.ChangeMap;
            // Only changes from this solution's change provider matter; a null result or a change
            // made while the solution is closing is ignored.
            ProjectModelChange change = (ProjectModelChange) changeMap.GetChange(mySolution.ChangeProvider);
            if (change == null || change.IsClosingSolution)
            {
                return;
            }

            change.Accept(this);
        }

        public override void VisitItemDelta(ProjectItemChange changeDelta)
        {
            // The base call runs first so the early return for non-XAML items cannot skip the base
            // visitor's handling of this delta.
            base.VisitItemDelta(changeDelta);

            if (!XamlSupportManager.IsXamlFile(changeDelta.ProjectItem))
            {
                return;
            }

            // Each manager gets every XAML delta in the solution and checks the owning project
            // itself.
            foreach (XamlSupportManager manager in myManagers)
            {
                manager.OnProjectItemChange(changeDelta);
            }
        }
    }
}
