/*
 * Holds the PSI tree shown by the viewer and the editor that tree is linked to. A tree comes from
 * one of two paths: OnCreatePsi parses an editor control's text with a language service, and
 * OnBindToActiveDocument takes the PSI of the solution's active document. Each path installs a new
 * IPsiTextEditor and sets the root both here and in the tree structure. FindElementInEditor maps
 * an editor selection to a tree node, and NavigateTo maps a tree node to an editor selection. Both
 * return or do nothing while no editor is set.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.PsiViewer
{
    public class PsiViewerModel
    {
        /// <summary>
        /// Root used for selection lookups. It is kept apart from the tree structure's root and is
        /// left unchanged when a parse fails.
        /// </summary>
        private object myPsiTreeRoot;
        private IPsiTextEditor myEditor = null;
        private PsiTreeStructure myPsiTreeStructure = new PsiTreeStructure();
        private PsiTreePresenter myPsiTreePresenter = new PsiTreePresenter();
        private ISolution myActiveSolution;

        public IAbstractTreeStructure TreeStructure
        {
            get { return myPsiTreeStructure; }
        }

        public ITreeStructurePresenter TreePresenter
        {
            get { return myPsiTreePresenter; }
        }

        /// <summary>
        /// Assigning a value disposes the previous editor first, which unhooks its text-change
        /// subscription. Setting null only detaches the current editor.
        /// </summary>
        private IPsiTextEditor Editor
        {
            get
            {
                return myEditor;
            }

            set
            {
                if (myEditor != null)
                    myEditor.Dispose();
                myEditor = value;
            }
        }

        public PsiViewerModel(ISolution activeSolution)
        {
            myActiveSolution = activeSolution;
        }

        /// <summary>
        /// If the parse throws or yields no tree, the new editor is still installed, but the
        /// previous tree stays in place.
        /// </summary>
        public void OnCreatePsi(string capability, LanguageService languageService, IWinFormTextControl textControl)
        {
            Editor = new TextControlPsiTextEditor(textControl);
            string text = Editor.GetText();

            IElement psi = null;
            try
            {
                ITreeNode root = languageService.ParseUsingCapability(text, capability, (IProject)null);
                if (root != null)
                    psi = root.ToElement();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                psi = null;
            }
            if (psi != null)
            {
                myPsiTreeRoot = psi;
                myPsiTreeStructure.Root = myPsiTreeRoot;
            }
        }

        /// <summary>
        /// Зачитать PSI из файла активного сейчас документа.
        /// </summary>
        public void OnBindToActiveDocument()
        {
            // The editor is detached first, so any early return below leaves no editor linked to
            // the old tree.
            Editor = null;
            IProjectFile projectFile = GetCurrentProjectItem(myActiveSolution);
            if (projectFile == null)
                return;
            PsiManager psiManager = PsiManager.GetInstance(myActiveSolution);
            psiManager.CommitAllDocuments();
            IFile psiFile = psiManager.GetPsiFile(projectFile);
            if (psiFile == null)
            {
                MessageBox.Show("No such file: " + projectFile.Location);
                return;
            }
            Editor = new CodeEditorPsiTextEditor(myActiveSolution);
            myPsiTreeStructure.Root = psiFile.ToTreeNode();
            myPsiTreeRoot = psiFile.ToTreeNode();
        }

        /// <summary>
        /// Walks from the solution to the editor manager, then the active text control, then the
        /// document manager, and finally the project file of that control's document. Any missing
        /// link returns null.
        /// </summary>
        public static IProjectFile GetCurrentProjectItem(ISolution solution)
        {
            if (solution == null)
            {
                return null;
            }

            JetBrains.MelbeTra.EditorManager.EditorManager em = JetBrains.MelbeTra.EditorManager.EditorManager.GetInstance(solution);
            if (em == null)
            {
                return null;
            }

            ITextControl textControl = em.GetActiveTextControl();
            if (textControl == null)
            {
                return null;
            }

            JetBrains.MelbeTra.Editor.DocumentManager dm = JetBrains.MelbeTra.Editor.DocumentManager.GetInstance(solution);
            if (dm == null)
            {
                return null;
            }

            return dm.GetProjectFile(textControl.Document);
        }

        /// <summary>
        /// Найти в дереве PSI-ноду, соответствующую текущей выбранной
        /// ноде в редакторе.
        /// </summary>
        /// <returns>Нода или null в случае неудачи.</returns>
        public object FindElementInEditor()
        {
            // Returns null when there is no editor, or when the stored root is not an ITreeNode,
            // for example after ClearAll.
            if (Editor == null)
                return null;
            TextRange r = Editor.GetSelection();
            ITreeNode node = myPsiTreeRoot as ITreeNode;
            if (node == null)
                return null;
            return node.FindNodeAt(r);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Запрос перехода на элемент дерева PSI.
        /// </summary>
        /// <param name="element">Узел дерева PSI.</param>
        public void NavigateTo(object element)
        {
            // Elements that are not tree nodes are ignored. A node starting at offset 10 with
            // length 5 selects the range 10 to 15.
            ITreeNode node = element as ITreeNode;
            if (node != null)
            {
                int treeStartOffset = node.GetTreeStartOffset();
                if (Editor == null)
                    return;
                Editor.Select(new TextRange(treeStartOffset,
                    treeStartOffset + node.GetLength()));
            }
        }

        public void ClearAll()
        {
            // The tree structure's root is not reset here, so the displayed tree remains until a
            // new root is assigned.
            Editor = null;
            myPsiTreeRoot = null;
        }

        public void SetShowWhiteSpaces(bool showWhitespaces)
        {
            myPsiTreeStructure.ShowWhitespaces = showWhitespaces;
        }

        public void OnLoadAssembly(string assemblyPath)
        {
            // Pushes the stored root back into the tree structure, where it is null after
            // ClearAll, and detaches the editor.
            myPsiTreeStructure.Root = myPsiTreeRoot;
            Editor = null;
        }
    }
}
