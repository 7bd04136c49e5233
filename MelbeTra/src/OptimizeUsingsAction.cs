/*
 * Optimizes using directives, with optional reference shortening, over a scope chosen from the
 * current selection. Execute commits the documents, picks the scope and shows a dialog. On OK it
 * opens one command and runs DoOptimize, which gives a BulkOperator to the PSI manager's bulk
 * operation. BulkOperator runs Optimizer.TaskWithProgress in a progress window, and that task
 * visits the collected project items one by one, optimizing each item that has a PSI file.
 */
using System;
using System.IO;
using System.Windows.Forms;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;

using JetBrains.MelbeTra.Resources;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
    class OptimizeUsingsAction : Action
    {
        public override string Description
        {
            get { return ResourcesMessages.GetActionOptimizeUsings(); }
        }

        public override bool IsAvailable(IDataContext context)
        {
            // Requires a solution. A selected project item must also pass ActionFilesCollector's
            // filter, while having no item selected still leaves the action available.
            ISolution solution = context.GetData("solution") as ISolution;
            if (solution == null)
                return false;

            IProjectItem projectItem = (IProjectItem) context.GetData("projectItem");
            if (projectItem != null)
            {
                if (!ActionFilesCollector.IsProjectItemSuits(projectItem))
                    return false;
            }

            return true;
        }

        public override void Execute(IDataContext invocationContext)
        {
            ActionFilesCollector.Context filesContext = new ActionFilesCollector.Context(invocationContext);

            ISolution solution = (ISolution) invocationContext.GetData("solution");
            // Committing first brings the PSI trees up to date with the editor text before
            // anything reads them.
            PsiManager.GetInstance(solution).CommitAllDocuments();

            // Scope example: a single file gives FILE, any other single item gives DIRECTIORY,
            // several selected items give MULTIPLE_FILES, and no selection leaves SOLUTION.
            OptimizeUsingsScope scope = OptimizeUsingsScope.SOLUTION;
            if (filesContext.projectItem != null)
            {
                ProjectItemType kind = filesContext.projectItem.GetKind();

                if (kind == ProjectItemType.PROJECT_FILE)
                {
                    // A file from a special project, or one that is not C#, ends the action
                    // without showing the dialog.
                    if (((IProjectElement) filesContext.projectItem).GetProject().IsSpecialProject)
                        return;
                    if (((IProjectFile) filesContext.projectItem).LanguageType != LanguageType.CSHARP)
                        return;

                    scope = OptimizeUsingsScope.FILE;
                }
                else
                    scope = OptimizeUsingsScope.DIRECTIORY;
            }
            else if (filesContext.projectItems != null && filesContext.projectItems.Length > 0)
                scope = OptimizeUsingsScope.MULTIPLE_FILES;

            using (OptimizeUsingsDialog dialog = new OptimizeUsingsDialog(filesContext, scope))
            {
                // The dialog starts from the stored ShortenReferences setting, and the choice is
                // written back only on OK, so it carries over to later runs.
                dialog.ShortenReferences = OptimizeUsings.ShortenReferences;

                DialogResult result = dialog.ShowDialog(UIManager.Instance.GetMainWindow());
                if (result != DialogResult.OK)
                    return;

                OptimizeUsings.ShortenReferences = dialog.ShortenReferences;

                CommandProcessor commandProcessor = CommandProcessor.Instance;
                // Groups all edits into one command named after Description; finally makes sure
                // EndCommand runs even if optimizing throws.
                commandProcessor.BeginCommand(this.Description);
                try
                {
                    DoOptimize(filesContext, dialog.ShortenReferences);
                }
                finally
                {
                    commandProcessor.EndCommand();
                }
            }
        }

        private static void DoOptimize(ActionFilesCollector.Context filesContext, bool shortenReference)
        {
            PsiManager psiManager = PsiManager.GetInstance(filesContext.solution);
            BulkOperator bulkOperator = new BulkOperator(filesContext, shortenReference);
            psiManager.DoBulkOperation(new BulkOperationHandler(bulkOperator.Operation));
        }

        #region Private

        #region BulkOperator

        private class BulkOperator
        {
            ActionFilesCollector.Context myContext;
            bool myShortenReference;

            public BulkOperator(ActionFilesCollector.Context context, bool shortenReference)
            {
                myContext = context;
                myShortenReference = shortenReference;
            }

            /// <summary>
            /// Runs the optimizer inside a progress window. It returns false when
            /// ProcessCancelledException reaches it or when the window reports an error, and true
            /// otherwise.
            /// </summary>
            public bool Operation()
            {
                using (SyncProgressWindow progressWindow = new SyncProgressWindow())
                {
                    bool showErrorOnExit;
                    Optimizer optimizer = new Optimizer(this.myContext, this.myShortenReference);
                    try
                    {
                        progressWindow.ExecuteTask(new TaskWithProgress(optimizer.TaskWithProgress), 
                           ResourcesMessages.GetActionOptimizeUsingsProgress(), out showErrorOnExit);
                    }
                    catch (ProcessCancelledException)
                    {
                        return false;
                    }
                    return !showErrorOnExit;
                }
            }
        }

        #endregion
        #region Optimizer

        private class Optimizer
        {
            ActionFilesCollector.Context myContext;
            bool myShortenReference;

            public Optimizer(ActionFilesCollector.Context context, bool shortenReference)
            {
                myContext = context;
                myShortenReference = shortenReference;
            }

            /// <summary>
            /// Visits the collected items in order: for each one it checks for cancellation, shows
            /// the file name, optimizes the item if it has a PSI file and advances by one either
            /// way. The bar therefore reaches the count passed to Start. Returns null.
            /// </summary>
            public object TaskWithProgress(IProgressIndicator progressIndicator)
            {
                IProjectItem[] projectItems = ActionFilesCollector.GetProjectItems(this.myContext);
                progressIndicator.Start(projectItems.Length);

                PsiManager psiManager = PsiManager.GetInstance(this.myContext.solution);
                foreach (IProjectItem projectItem in projectItems)
                {
                    // Checked before each file, so a cancel takes effect between files, not in the
                    // middle of one.
                    if (progressIndicator.IsCanceled)
                        throw new ProcessCancelledException();

                    progressIndicator.CurrentItemText = Path.GetFileName(projectItem.Location);
											 
                    IFile psiFile = psiManager.GetPsiFile(projectItem);
                    if (psiFile != null)
                        OptimizeUsings.Optimize((ITypeAndNamespaceHolder) psiFile, true, this.myShortenReference);

                    progressIndicator.Advance(1);
                }

                return null;
            }
        }
        #endregion

        #endregion
    }
}
