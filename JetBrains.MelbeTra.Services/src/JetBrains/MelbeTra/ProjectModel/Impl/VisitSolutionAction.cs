/*
 * Wraps the visit of one project-model element as a progress-reporting task. Task builds a
 * TaskWithProgress around Run, and Run points the visitor at the task's indicator before
 * dispatching the element to it.
 */
using System;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel.Impl
{
    internal class VisitSolutionAction
    {
        IProjectModelElement myElement;
        SolutionVisitor myVisitor;

        public VisitSolutionAction(IProjectModelElement element, SolutionVisitor solutionVisitor)
        {
            myElement = element;
            myVisitor = solutionVisitor;
        }

        public TaskWithProgress Task
        {
            get
            {
                TaskProc runAnalizerProc = new TaskProc(this.Run);
                return new TaskWithProgress(runAnalizerProc);
            }
        }

        /// <summary>
        /// Every exception is logged and swallowed, so a failed visit does not propagate and Run
        /// returns null in every case.
        /// </summary>
        object Run(IProgressIndicator pi)
        {
            try
            {
                myVisitor.ProgressIndicator = pi;
                myElement.Accept(myVisitor);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return null;
        }
    }
}
