/*
 * Measures repeated re-highlighting of one file, SymbolCache.cs, after small edits. Run builds a
 * single MyDaemon for the file's document with the subclass's Stages. It then makes 200 passes,
 * each inserting and deleting a space, committing all documents and rerunning highlighting. Setup
 * and all passes fall inside the timed span. The subclasses choose either all registered stages or
 * a fixed list of C# stages.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.CSharp;
using JetBrains.MelbeTra.Daemon.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.PerformanceTests
{
    public abstract class OneFileHighlightingTest : BasePerformanceTest
    {
        internal class LockVisitor : RecursiveProjectVisitor
        {
            private ArrayList lockArray = new ArrayList();
            
            public override void VisitProjectFile(IProjectFile projectItem)
            {
                IFile file = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
                if (file != null)
                {
                    lockArray.Add(file);
                }
            }
        }

        /// <summary>
        /// The commit step only resolves overlapping highlightings and does not call the base
        /// CommitHighlighters; MyHighlightingProcess forwards to the base highlighting run.
        /// </summary>
        private class MyDaemon : DaemonProcess
        {
            public MyDaemon(ISolution solution, IDocument document, IDaemonStage[] factories) : base(solution, document, factories) {}

            public override void CommitHighlighters(DaemonProcess.Committer.Context context)
            {
                base.ResolveOverlappedHighlightings(context.Highlightings);
            }
        
            public void MyHighlightingProcess()
            {
                base.HighlightingProcess();
            }
        }

        protected abstract IDaemonStage[] Stages { get; }

        protected override void Run(IProject testProject)
        {
            Ticks = Environment.TickCount;

            // The cast assumes FindItemByName returns a project file for this name.
            IProjectFile file = (IProjectFile) FindItemByName(testProject, "SymbolCache.cs");
                
            ISolution solution = testProject.GetSolution();

            // Stages is read once here, so the same stage instances serve all 200 passes.
            MyDaemon daemonProcess = new MyDaemon(solution, DocumentManager.GetInstance(solution).GetDocument(file), this.Stages);
            
            IDocument document = DocumentManager.GetInstance(file.GetSolution()).GetDocument(file);
            
            // An empty document gives zero here, which would make the modulo below divide by zero.
            int l =  document.GetTextLength();
            for (int i = 0 ; i < 200 ; ++i)
            {
                // Positions advance 1000 characters per pass and wrap at the text length, so pos
                // always lies inside the text. For a 4500-character text, pass 7 gives 7000 % 4500
                // = 2500.
                int pos = (i * 1000) % l;
                document.InsertText(pos, " ");
                // Deleting the one-character range at pos removes the space just inserted, so the
                // text is the same after each pass even though two edits were made.
                document.DeleteText(new TextRange(pos, pos + 1));
                
                // Committing before each run brings the PSI up to date with the edits just made,
                // before the daemon highlights again.
                PsiManager.GetInstance(file.GetSolution()).CommitAllDocuments();
                
                daemonProcess.MyHighlightingProcess();
            }

            Ticks = Environment.TickCount - Ticks;
        }
    }

    public class RealOneFileErrorHighlightingTest : OneFileHighlightingTest
    {
        protected override IDaemonStage[] Stages
        {
            get { return DaemonStageManager.Instance.Stages; }
        }
    }

    public class OneFileErrorHighlightingTest : OneFileHighlightingTest
    {
        protected override IDaemonStage[] Stages
        {
            get
            {
                return new IDaemonStage[] { 
                    new JetBrains.MelbeTra.Daemon.CSharp.Stages.FileStructureCollectorStage(),
                    new JetBrains.MelbeTra.Daemon.CSharp.Stages.SmartResolverStage(),
                    new JetBrains.MelbeTra.Daemon.CSharp.Stages.TypeMemberUsageCheckingStage(),
                        new JetBrains.MelbeTra.Daemon.CSharp.Stages.UnusedMembersStage(),
                        new JetBrains.MelbeTra.Daemon.CSharp.Stages.TypeMemberErrorStage(),
                        new JetBrains.MelbeTra.Daemon.CSharp.Stages.GlobalErrorStage(),
                        new JetBrains.MelbeTra.Daemon.CSharp.Stages.UnsafeContextCheckingStage(),
                    };
            }
        }
    }

    public class OneFileIdentifierHighlightingTest : OneFileHighlightingTest
    {
        protected override IDaemonStage[] Stages
        {
            get
            {
                return new IDaemonStage[] { 
                                              new JetBrains.MelbeTra.Daemon.CSharp.Stages.FileStructureCollectorStage(),
                                              new JetBrains.MelbeTra.Daemon.CSharp.Stages.SmartResolverStage(),
                                              new JetBrains.MelbeTra.Daemon.CSharp.Stages.TypeMemberUsageCheckingStage(),
                                              new JetBrains.MelbeTra.Daemon.CSharp.Stages.GlobalIdentifierHighlighterStage(),
                                              new JetBrains.MelbeTra.Daemon.CSharp.Stages.TypeMemberIdentifierHighlighterStage(),
                                          };
            }
        }
    }
}
