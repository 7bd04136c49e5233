/*
 * Walks a solution down through its projects, each project's assembly references and its items,
 * and fires the registered handlers before and after each stage. Progress is split into nested
 * SubProgressIndicators: each Visit method takes the current ProgressIndicator as its parent,
 * swaps in a child indicator before it descends, and restores the parent afterwards. The base
 * RecursiveProjectVisitor calls back into these overrides, so VisitProject, VisitAssemblyReference
 * and VisitProjectItem all run inside that shared indicator state. Project and assembly-reference
 * handlers are kept in lists so that each one gets its own progress unit.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.ProjectModel.Impl
{
    internal class SolutionVisitor : RecursiveProjectVisitor, ISolutionVisitor
    {
        /// <summary>
        /// This is the current progress sink, and it must be set before any visit starts because
        /// every Visit method reads it as the parent for its own child indicators.
        /// </summary>
        protected IProgressIndicator myProgressIndicator = null;
        /// <summary>
        /// Handlers are kept in lists rather than multicast delegates so each one can be called
        /// separately with its own one-unit sub-indicator.
        /// </summary>
        ArrayList myBeforeProjectVisitedHandlers = new ArrayList();
        ArrayList myAfterProjectVisitedHandlers = new ArrayList();
        ArrayList myAssemblyReferenceVisitedHandlers = new ArrayList();

        /// <summary>
        /// Each handler, project or reference receives one unit of its parent indicator's work.
        /// </summary>
        const int SINGLE_TASK_TIME = 1;

        public SolutionVisitor()
        { }

        public IProgressIndicator ProgressIndicator
        {
            get { return myProgressIndicator; }
            set { myProgressIndicator = value; }
        }

        /// <summary>
        /// The indicator is split into handlers.Count equal units, and every handler receives the
        /// same properties table, so an earlier handler in the list can leave data for later ones;
        /// for example, three handlers give Start(3) and one unit each.
        /// </summary>
        void NotifyProjectVisitedHandlers(ArrayList handlers, IProject project, IProgressIndicator pi, Hashtable properties)
        {
            int handlersCount = handlers.Count;

            pi.Start(handlersCount);

            foreach (ProjectVisitedHandler handler in handlers)
            {
                using (SubProgressIndicator subPi = new SubProgressIndicator(pi, SINGLE_TASK_TIME))
                {
                    handler(project, new ProcessingContext(subPi, properties));
                }
            }
        }

        /// <summary>
        /// This flag guards against re-entry, so a VisitProject call made while a project is
        /// already being visited returns immediately.
        /// </summary>
        bool myIsVisitingProject = false;

        public override void VisitProject(IProject project)
        {
            if (myIsVisitingProject) return;
            myIsVisitingProject = true;

            IProgressIndicator visitProjectPi = ProgressIndicator;

            // The nine units are split 1 for before-handlers, 3 for assembly references, 4 for
            // files and 1 for after-handlers, matching the sub-indicator weights below.
            visitProjectPi.Start(9);

            // A single table is shared by the before and after handlers of this project, so
            // after-handlers can read what before-handlers stored.
            Hashtable properties = new Hashtable();

            using (SubProgressIndicator subPi = new SubProgressIndicator(visitProjectPi, 1)) //1
            {
                NotifyProjectVisitedHandlers(myBeforeProjectVisitedHandlers, project, subPi, properties);
            }

            using (SubProgressIndicator subPi = new SubProgressIndicator(visitProjectPi, 3)) //3
            {
                // VisitAssemblyReferences takes ProgressIndicator as its parent, so it has to
                // point at this three-unit child first.
                ProgressIndicator = subPi;
                VisitAssemblyReferences(project.GetAssemblyReferences());
            }

            using (SubProgressIndicator filesPI = new SubProgressIndicator(visitProjectPi, 4)) //4
            {
                int fileCount = ProjectUtil.GetFileCount(project);
                // The files indicator gets one unit per counted file, and VisitProjectItem
                // advances it by one for each physical file that the base walk reaches.
                filesPI.Start(fileCount);
                ProgressIndicator = filesPI;

                if (!project.IsSpecialProject)
                {
                    filesPI.CurrentItemText = ResourcesMessages.GetProcessingSourceFiles(project.Name);
                }

                base.VisitProject(project);
            }

            using (SubProgressIndicator subPi = new SubProgressIndicator(visitProjectPi, 1)) //1
            {
                NotifyProjectVisitedHandlers(myAfterProjectVisitedHandlers, project, subPi, properties);
            }

            // Restoring the indicator hands the caller, such as VisitSolution, its own indicator
            // back.
            ProgressIndicator = visitProjectPi;
            myIsVisitingProject = false;
        }

        /// <summary>
        /// Item handlers run on either side of the base recursion with a null second argument, and
        /// only physical files advance progress.
        /// </summary>
        public override void VisitProjectItem(IProjectItem projectItem)
        {
            if (myBeforeProjectItemVisited != null)
            {
                myBeforeProjectItemVisited(projectItem, null);
            }

            base.VisitProjectItem(projectItem);

            if (myAfterProjectItemVisited != null)
            {
                myAfterProjectItemVisited(projectItem, null);
            }

            if (projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE)
            {
                ProgressIndicator.Advance(1);
            }
        }

        /// <summary>
        /// Before-solution handlers run before progress starts. Each project then gets one unit and
        /// is dispatched through Accept, so VisitProject runs for it; four projects, for example,
        /// give Start(4).
        /// </summary>
        public override void VisitSolution(ISolution solution)
        {
            IProgressIndicator solutionVisitPI = ProgressIndicator;
            IProject[] projects = solution.GetAllProjects();

            if (myBeforeSolutionVisited != null)
            {
                myBeforeSolutionVisited();
            }

            int length = projects.Length;
            solutionVisitPI.Start(length);

            foreach (IProject project in projects)
            {
                using (SubProgressIndicator subPi = new SubProgressIndicator(solutionVisitPI, SINGLE_TASK_TIME))
                {
                    ProgressIndicator = subPi;
                    project.Accept(this);
                }
            }

            ProgressIndicator = solutionVisitPI;

            if (myAfterSolutionVisited != null)
            {
                myAfterSolutionVisited();
            }
        }

        /// <summary>
        /// The base visit runs first, then every reference handler gets one unit of the indicator
        /// that VisitAssemblyReferences installed, and all handlers for this reference share one
        /// new properties table.
        /// </summary>
        public override void VisitAssemblyReference(IAssemblyReference library)
        {
            base.VisitAssemblyReference(library);

            int handlersCount = myAssemblyReferenceVisitedHandlers.Count;

            ProgressIndicator.Start(handlersCount);
            Hashtable properties = new Hashtable();

            foreach (AssemblyReferenceVisitedHandler handler in myAssemblyReferenceVisitedHandlers)
            {
                using (SubProgressIndicator subPi = new SubProgressIndicator(ProgressIndicator, SINGLE_TASK_TIME))
                {
                    handler(library, new ProcessingContext(subPi, properties));
                }
            }
        }

        /// <summary>
        /// The indicator is claimed only when a before-assemblies handler is registered, and that
        /// handler gets a single unit; StartupSolutionVisitor calls this before it walks the
        /// solution.
        /// </summary>
        public void BeforeVisitAssemblyReferences()
        {
            if (myBeforeAssembliesVisited != null)
            {
                Hashtable properties = new Hashtable();
                ProgressIndicator.Start(1);

                using (SubProgressIndicator subPi = new SubProgressIndicator(ProgressIndicator, SINGLE_TASK_TIME))
                {
                    myBeforeAssembliesVisited(new ProcessingContext(subPi, properties));
                }
            }
        }

        /// <summary>
        /// An empty array returns before progress is touched. Otherwise all references share one
        /// unit, split evenly, so five references give innerPi.Start(5) with one unit each.
        /// </summary>
        public void VisitAssemblyReferences(IAssemblyReference[] assemblyReferences)
        {
            if (assemblyReferences.Length == 0) return;

            IProgressIndicator visitPi = ProgressIndicator;
            visitPi.Start(1);

            using (SubProgressIndicator innerPi = new SubProgressIndicator(visitPi, SINGLE_TASK_TIME))
            {
                int length = assemblyReferences.Length;
                innerPi.Start(length);

                foreach (IAssemblyReference reference in assemblyReferences)
                {
                    using (SubProgressIndicator subPi = new SubProgressIndicator(innerPi, SINGLE_TASK_TIME))
                    {
                        ProgressIndicator = subPi;
                        VisitAssemblyReference(reference);
                    }
                }
            }

            // Restores the parent that was replaced per reference inside the loop.
            ProgressIndicator = visitPi;
        }

        #region ISolutionVisitor Members

        /// <summary>
        /// Item, solution and before-assemblies handlers are multicast delegates whose add and
        /// remove accessors are synchronized.
        /// </summary>
        ProjectItemVisitedHandler myBeforeProjectItemVisited;
        ProjectItemVisitedHandler myAfterProjectItemVisited;
        SolutionVisitedHandler myBeforeSolutionVisited;
        SolutionVisitedHandler myAfterSolutionVisited;
        BeforeAssembliesVisitedHandler myBeforeAssembliesVisited;

        public event ProjectItemVisitedHandler BeforeProjectItemVisited
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { myBeforeProjectItemVisited += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { myBeforeProjectItemVisited -= value; }
        }

        public event ProjectItemVisitedHandler AfterProjectItemVisited
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { myAfterProjectItemVisited += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { myAfterProjectItemVisited -= value; }
        }

        /// <summary>
        /// The list-backed events allow duplicates, so a handler that is added twice runs twice,
        /// and Remove drops only one matching entry.
        /// </summary>
        public event ProjectVisitedHandler BeforeProjectVisited
        {
            add { myBeforeProjectVisitedHandlers.Add(value); }
            remove { myBeforeProjectVisitedHandlers.Remove(value); }
        }

        public event ProjectVisitedHandler AfterProjectVisited
        {
            add { myAfterProjectVisitedHandlers.Add(value); }
            remove { myAfterProjectVisitedHandlers.Remove(value); }
        }

        public event SolutionVisitedHandler BeforeSolutionVisited
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { myBeforeSolutionVisited += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { myBeforeSolutionVisited -= value; }
        }

        public event SolutionVisitedHandler AfterSolutionVisited
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { myAfterSolutionVisited += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { myAfterSolutionVisited -= value; }
        }

        public event AssemblyReferenceVisitedHandler AssemblyReferenceVisited
        {
            add { myAssemblyReferenceVisitedHandlers.Add(value); }
            remove { myAssemblyReferenceVisitedHandlers.Remove(value); }
        }

        public event BeforeAssembliesVisitedHandler BeforeAssembliesVisited
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { myBeforeAssembliesVisited += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { myBeforeAssembliesVisited -= value; }
        }

        #endregion
    }
}
