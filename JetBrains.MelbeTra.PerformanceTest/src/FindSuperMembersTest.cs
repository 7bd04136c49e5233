/*
 * Times the lookup of root super members for every overridable member declared in the test
 * project's files. A recursive project visitor first walks each file's syntax tree and adds each
 * overridable member it finds to the owner's myMembers set. Only the later loop is counted in
 * Ticks; it calls GetRootSuperMembers on each collected member and discards the results.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
    public class FindSuperMembersTest : BasePerformanceTest
    {
        /// <summary>
        /// Filled by DeclarationsCollector before timing starts and only read by the timed loop
        /// afterwards.
        /// </summary>
        private HashSet myMembers = new HashSet();

        protected override void Run(IProject testProject)
        {
            ((IProjectModelElement)testProject).Accept(new FindSuperMembersTest.DeclarationsCollector(this));

            Ticks = Environment.TickCount;
            foreach (IOverridableMember member in myMembers)
            {
                member.GetRootSuperMembers(true);
            }
            Ticks = Environment.TickCount - Ticks;
        }
        
        /// <summary>
        /// Writes straight into its owner's myMembers, so the visit must finish before Run's timed
        /// loop begins.
        /// </summary>
        internal class DeclarationsCollector : RecursiveProjectVisitor
        {
            private FindSuperMembersTest myOwner;
            
            public DeclarationsCollector(FindSuperMembersTest owner)
            {
                myOwner = owner;
            }
            
            public override void VisitProjectFile(IProjectFile projectItem)
            {
                IFile file = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
                // Project items that yield no PSI file are skipped.
                if (file != null)
                {
                    ProcessTreeNode(file.ToTreeNode());
                }
            }

            private void ProcessTreeNode(ITreeNode node)
            {
                for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
                {
                    if (child is ITypeMemberDeclaration)
                    {
                        // Declarations whose declared element is not an overridable member give
                        // null here and are not added.
                        IOverridableMember member = ((ITypeMemberDeclaration) child).DeclaredElement as IOverridableMember;
                        if (member != null)
                        {
                            myOwner.myMembers.Add((member));
                        }           
                    }
                    
                    // Recursion also continues into member declarations, so members nested inside
                    // types or other members are collected as well.
                    ProcessTreeNode(child);
                }
            }
        }
        
    }
}
