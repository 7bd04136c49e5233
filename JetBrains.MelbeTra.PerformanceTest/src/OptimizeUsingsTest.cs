/*
 * Runs using-directive optimization over C# files chosen by path and sums the time of each
 * optimization call into Ticks. The visitor receives each project file, filters it by location,
 * and gets its C# tree. It then times the optimization inside a change cookie. When a file fails,
 * the error is logged and the walk goes on.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.PerformanceTests
{
    public class OptimizeUsingsTest : BasePerformanceTest
    {
        protected override void Run(IProject testProject)
        {
            // Ticks is summed only over Optimize calls, not over file lookup.
            Ticks = 0;
            ((IProjectModelElement)testProject).Accept(new OptimizeUsingsTest.ProjectParser(this));
        }
    
        internal class ProjectParser : RecursiveProjectVisitor 
        {
            private OptimizeUsingsTest myOwner;
    
            public ProjectParser(OptimizeUsingsTest owner)
            {
                myOwner = owner;
            }
            
            public override void VisitProjectFile(IProjectFile projectItem)
            {
                PsiManager psiManager = PsiManager.GetInstance(projectItem.GetSolution());
                // Only files whose path contains both "services" and "psi", case-insensitive, are
                // processed.
                if (projectItem.Location.ToLower().IndexOf("services") >= 0 &&
                    projectItem.Location.ToLower().IndexOf("psi") >= 0)
                {
                    // The as-cast turns a tree that is not C# into null, and the next check skips
                    // it.
                    ICSharpFile psiFile = psiManager.GetPsiFile(projectItem) as ICSharpFile;
                    
                    if (psiFile != null)
                    {
                        // A file that throws is logged with its name, and its time is never added,
                        // because the addition follows the using block.
                        try
                        {
                            int t = 0;
                            // Optimize edits the tree, so it runs inside a physical change cookie.
                            using (new PhysicalChangeCookie(psiManager))
                            {
                                // The clock starts inside the cookie, so opening and closing it is
                                // not timed.
                                t = Environment.TickCount;
                                OptimizeUsings.Optimize(psiFile, true, true);
                                t = Environment.TickCount - t;
                            }
                            
                            myOwner.Ticks += t;
                        }
                        catch(Exception e)
                        {
                            // The original exception is kept as the inner exception, so its stack
                            // trace survives in the log.
                            Util.Logger.LogException(new Exception("Exception occured while processing file " + projectItem.Name, e));
                        }
                    }
                }
            }
        }
    }
}
