/*
 * Keeps one set of occurrence highlighters in one editor at a time. SetHighlighters opens the
 * document's project file, marks each text range and scrolls to it, and RemoveHighlighters takes
 * them all off again. The highlighters are held together with the text control they were added to.
 * Focusing that editor, closing the solution or disposing the component clears them.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.FindResultsView.Impl
{
    [SolutionComponentImplementation(ProgramConfigurations.ALL)]
    [SolutionComponentInterface(ProgramConfigurations.ALL)]
    internal class OccurenceHighlightingManager : ISolutionComponent
    {
        internal const string HIGHLIGHTER_ID = "MelbeTra Usage";

        public readonly static Key HIGHLIGHTERS_KEY = new Key("Occurence Highlighter");

        private readonly ISolution mySolution;
        private IHighlighter[] myHighlighters;
        private ITextControl myTextControl;
        private ITextControl TextControl
        {
            get
            {
                return myTextControl;
            }
            // The handler is detached from the previous control before the new one is stored. This
            // keeps the focus handler attached to at most one editor.
            set
            {
                if (myTextControl != null)
                {
                    myTextControl.WindowModel.GotFocus -= WindowModel_OnGotFocus;
                }
                myTextControl = value;
                if (value != null)
                {
                    myTextControl.WindowModel.GotFocus += WindowModel_OnGotFocus;
                }
            }
        }

        private void WindowModel_OnGotFocus(ITextControl textControl)
        {
            RemoveHighlighters();
        }
        
        public OccurenceHighlightingManager (ISolution solution)
        {
            mySolution = solution;
        }

        public void AfterSolutionOpened()
        {
        }

        public void BeforeSolutionClosed ()
        {
            if (myHighlighters != null)
            {
            	RemoveHighlighters();
            }
		}

        public void Init()
        {
        }

        public void Dispose()
        {
            if (myHighlighters != null)
            {
            	RemoveHighlighters();
            }
        }

        public void SetHighlighters(IDocument document, TextRange[] textRanges)
        {
            // Earlier highlighters are cleared first, so none from a previous call remain even
            // when no editor opens below.
            RemoveHighlighters();
            IProjectFile projectFile = DocumentManager.GetInstance(mySolution).GetProjectFile(document);
            ITextControl textControl = EditorManager.EditorManager.GetInstance(projectFile.GetSolution()).OpenProjectFile(projectFile, false);
            if (textControl == null)
                return;
            // The control is stored before the array is filled. So whenever myHighlighters is set,
            // myTextControl is the editor they were added to, and RemoveHighlighters relies on
            // that to remove them from the right markup model.
            TextControl = textControl;
            myHighlighters = new IHighlighter[textRanges.Length];
            for (int i = 0; i < textRanges.Length; i++)
            {
                TextRange range = textRanges[i];
                myHighlighters[i] = textControl.MarkupModel.AddHighlighter (HIGHLIGHTERS_KEY, range,AreaType.EXACT_RANGE,5001, HIGHLIGHTER_ID,ErrorStripeAttributes.Empty,null);
                // Scrolling runs once per range, in order, so the view ends at the start of the
                // last range.
                textControl.ScrollingModel.ScrollTo(textControl.OffsetToVisual(range.StartOffset), TextControlScrollType.TOP);
            }
        }

        public void RemoveHighlighters()
        {
            if (myHighlighters != null)
            {
                foreach (IHighlighter highlighter in myHighlighters)
                {
                    myTextControl.MarkupModel.RemoveHighlighter(highlighter);
                }
                
                myHighlighters = null;
                // Setting the control to null also detaches the focus handler, so focusing that
                // editor later has no effect until new highlighters are set.
                TextControl = null;
            }
        }
    }
}
