/*
 * A recursive project visitor walks every file and, for each file with a parsed tree, makes
 * myCount passes over its token chain. It asks for keyword suggestions once per token and adds
 * each call's elapsed ticks to the owner's Ticks.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.PerformanceTests
{
    public class KeywordCompletionTest : BasePerformanceTest
    {
        public KeywordCompletionTest()
        {
        }
        
        protected override void Run(IProject testProject)
        {
            // Ticks accumulates per call, so work outside Suggest is excluded.
            Ticks = 0;
            ((IProjectModelElement)testProject).Accept(new KeywordCompletionTest.MyProjectVisitor(this, 6));
        }

        internal class MyProjectVisitor : RecursiveProjectVisitor
        {
            private KeywordCompletionTest myOwner;
            /// <summary>
            /// Passes per file; Run passes 6, so each token is suggested six times.
            /// </summary>
            private int myCount;

            public MyProjectVisitor(KeywordCompletionTest owner, int count)
            {
                myOwner = owner;
                myCount = count;
            }
           
            public override void VisitProjectFile(IProjectFile projectItem)
            {
                IFile file = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
                // Files without a parsed tree are skipped and add nothing to Ticks.
                if (file == null)
                    return;
                
                for (int i = 0; i < myCount; i++)
                {
                    // Suggests keywords at offset 0 of every token in the file.
                    for (ITokenNode token = file.FindTokenAt(0) as ITokenNode; token != null; token = token.GetNextToken())
                    {
                        // Environment.TickCount is coarse, so a single short call often adds 0.
                        // Only the sum over many calls is meaningful.
                        int t = Environment.TickCount;
                        JetBrains.MelbeTra.CodeInsight.Editor.Actions.KeywordCompletionUtil.Suggest(token, 0);
                        
                        myOwner.Ticks += Environment.TickCount - t;
                    }
                }
            }
        }
    }
}
