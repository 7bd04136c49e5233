/*
 * Times RenameWrongRefFix on the references in SymbolCache.cs. A visitor first puts a range marker
 * on every reference expression and groups the markers by referenced name. Then, one name at a
 * time, every reference with that name is broken by appending 1, the documents are committed, and
 * the fix is tried on the first reference still found. Afterwards the original name is written
 * back over each marker. Only the fix's creation, availability check and execution are added to
 * Ticks.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Test
{
    public class RenameReferencePerformanceTest : BasePerformanceTest
    {
        protected override void Run(TestProject testProject)
        {
            PsiManager psiManager = PsiManager.GetInstance(Solution);

            IProjectItem projectItem = testProject.GetSubItem("SymbolCache.cs");
            Logger.Assert(projectItem != null);
            IFile file = PsiManager.GetInstance(testProject.GetSolution()).GetPsiFile(projectItem);
            IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
            IEditor editor = new JetBrains.MelbeTra.Editor.Test.TestEditor(document, 0);

            Logger.Assert(file != null);
            CollectRangesVisitor visitor = new CollectRangesVisitor(editor);
            file.ProcessDescendants(visitor);

            int appliedFixesCount = 0;
            int visited = 0;

            foreach(string name in visitor.GetNames())
            {
                ICollection markers = visitor.GetRangesByName(name);
                foreach(JetBrains.MelbeTra.Editor.RangeMarkers.IRangeMarker marker in markers)
                {
                    ++visited;
                    if (marker.IsValid)
                    {
                        // The marker is made greedy to the right before 1 is inserted at its end.
                        // The later ReplaceText over marker.Range relies on the marker then
                        // covering the longer text, so foo becomes foo1 and is written back as
                        // foo.
                        marker.IsGreedyToRight = true;
                        editor.Document.InsertText(marker.Range.EndOffset, "1");
                    }
                }

                // commit to provoke invalidation of markers
                psiManager.CommitAllDocuments();
                // The file is fetched again after the commit, because references are then looked
                // up in the new tree.
                file = psiManager.GetPsiFile(projectItem);

                foreach(JetBrains.MelbeTra.Editor.RangeMarkers.IRangeMarker marker in markers) 
                {
                    if (marker.IsValid)
                    {
                        IReference reference = file.ToTreeNode().FindReferenceAt(marker.Range.EndOffset);
                        if (reference != null)
                        {
                            // Environment.TickCount counts milliseconds. Timing each fix on its
                            // own keeps the edits and commits out of Ticks.
                            int ticks = System.Environment.TickCount;
                            RenameWrongRefFix fix = new RenameWrongRefFix(reference);
                            if (fix.IsAvailable())
                            {
                                fix.Execute(editor);
                                ++appliedFixesCount;
                            }
                            Ticks += (System.Environment.TickCount - ticks);
                            // At most one fix is tried per name: the loop stops at the first valid
                            // marker that has a reference, whether or not the fix was available.
                            break;
                        }
                    }
                }

                foreach(JetBrains.MelbeTra.Editor.RangeMarkers.IRangeMarker marker in markers)
                {
                    if (marker.IsValid)
                    {
                        // Writing the bare name back over every valid marker undoes this name's
                        // edits before the next name is processed.
                        editor.Document.ReplaceText(marker.Range, name);
                    }
                }
            }

			// The first count is the number of distinct names, not of markers.
			System.Console.WriteLine("Visited: {0} ref groups, applied for {1}", visitor.GetNames().Count, appliedFixesCount);
        }

        /// <summary>
        /// Walks the whole tree, because InteriorShouldBeProcessed always answers true and
        /// ProcessingIsFinished never does, collecting markers in a Hashtable keyed by reference
        /// name.
        /// </summary>
        class CollectRangesVisitor : IRecursiveElementProcessor
        {
            Hashtable myNameToMarkersMap = new Hashtable();
            IEditor myEditor;

            public CollectRangesVisitor(IEditor editor)
            {
                myEditor = editor;
            }

            public ICollection GetNames()
            {
                // Hashtable keys come in no set order, so names are not processed in source order.
                return myNameToMarkersMap.Keys;
            }

            public ICollection GetRangesByName(string name)
            {
                // Returns the ArrayList for the name, or null for a name that was never seen.
                return (ICollection)myNameToMarkersMap[name];
            }

            public void ProcessBeforeInterior(IElement element)
            {
                IReferenceExpression referenceExpr = element as IReferenceExpression;
                if (referenceExpr != null)
                {
                    string name = referenceExpr.Reference.GetName();
                    ArrayList list = (ArrayList)myNameToMarkersMap[name];
                    if (list == null)
                    {
                        list = new ArrayList();
                        myNameToMarkersMap[name] = list;
                    }
                    Util.TextRange range = referenceExpr.Reference.GetRange();
                    JetBrains.MelbeTra.Editor.RangeMarkers.IRangeMarker marker = myEditor.Document.CreateRangeMarker(range);
                    list.Add(marker);
                }
            }

            public bool InteriorShouldBeProcessed(IElement element)
            {
                return true;
            }

            public bool ProcessingIsFinished
            {
                get
                {
                    return false;
                }
            }

            public void ProcessAfterInterior(IElement element)
            {
            }
        }
    }
}
