/*
 * Measures highlighting of a whole project by running a daemon process over each file with daemon
 * stages chosen by the concrete subclass. Run times one recursive project visit. For each project
 * file that has a PSI file, FileVisitor builds a MyDaemon for that file's document and runs its
 * highlighting process. RealErrorHighlightingTest uses every stage from DaemonStageManager, while
 * ErrorHighlightingTest and IdentifierHighlightingTest list fixed C# stages.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
    public abstract class HighlightingTest : BasePerformanceTest
    {
        /// <summary>
        /// Read once per file by FileVisitor, so subclasses that build a new array here hand fresh
        /// stage objects to every file's daemon.
        /// </summary>
        protected abstract IDaemonStage[] Stages { get; }

        protected override void Run(IProject testProject)
        {
            // The whole visit is inside the measured span, including PSI lookup and daemon
            // construction for each file.
            Ticks = Environment.TickCount;

            ((IProjectModelElement)testProject).Accept(new HighlightingTest.FileVisitor(this));
            
            Ticks = Environment.TickCount - Ticks;
        }
        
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
        /// CommitHighlighters, so the computed highlightings go no further than that.
        /// </summary>
        private class MyDaemon : DaemonProcess
        {
            public MyDaemon(ISolution solution, IDocument document, IDaemonStage[] factories) : base(solution, document, factories) {}

            public override void CommitHighlighters(DaemonProcess.Committer.Context context)
            {
                base.ResolveOverlappedHighlightings(context.Highlightings);
            }
        }
        
        private class FileVisitor : RecursiveProjectVisitor
        {
            private HighlightingTest myTest;
            
            public FileVisitor(HighlightingTest test)
            {
                myTest = test;
            }
            
            public override void VisitProjectFile(IProjectFile projectItem)
            {
                IFile file = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
                // Files without PSI are skipped and get no daemon run.
                if (file != null)
                {
                    ISolution solution = projectItem.GetSolution();

                    // Each file gets its own daemon process, built on the document that
                    // DocumentManager returns for it.
                    MyDaemon daemonProcess = new MyDaemon(solution, DocumentManager.GetInstance(solution).GetDocument(projectItem), myTest.Stages);
                    daemonProcess.HighlightingProcess();
                }
            }
        }
    }

    public class RealErrorHighlightingTest : HighlightingTest
    {
        protected override IDaemonStage[] Stages
        {
            get { return DaemonStageManager.Instance.Stages; }
        }
    }

    public class ErrorHighlightingTest : HighlightingTest
    {
        protected override IDaemonStage[] Stages
        {
            get
            {
                // Stages are passed to the daemon in this order; the first three match those in
                // IdentifierHighlightingTest.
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

    public class IdentifierHighlightingTest : HighlightingTest
    {
        protected override IDaemonStage[] Stages
        {
            get
            {
                // Same first three stages as ErrorHighlightingTest, followed by two identifier
                // highlighter stages in place of the error stages.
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
