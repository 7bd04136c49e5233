/*
 * Times resolving every reference in each project file's PSI tree. The visitor builds a fresh
 * AllReferencesResolver per file, which first runs a non-qualified pass and then walks the tree
 * counting references and unresolved ones. Two garbage collections are included in the timed span.
 */
namespace JetBrains.MelbeTra.PerformanceTests {
	using System;

	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.Psi.Resolve;
	using JetBrains.MelbeTra.Util;
	using JetBrains.MelbeTra.Editor;
	using JetBrains.MelbeTra.ProjectModel;
	using JetBrains.MelbeTra.TestFramework;


	public class ResolveTest : BasePerformanceTest {
		internal class FileVisitor : RecursiveProjectVisitor {
		  AllReferencesResolver myResolver = new AllReferencesResolver();
			public override void VisitProjectFile(IProjectFile projectItem) {
				IFile psiFile = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
				if(psiFile != null) {
					// A new resolver per file replaces the one from the field initializer; the
					// counts still add up because the counters are static.
					myResolver = new AllReferencesResolver();
					myResolver.ProcessFile(psiFile);
				}
			}

      public class AllReferencesResolver 
      {
        /// <summary>
        /// Static, so totals build up across every resolver instance and every test run in the
        /// process, with no reset.
        /// </summary>
        static int myReferenceCounter;
        static int myUnresolvedReferenceCounter;
  
        public void ProcessFile(IFile file)
        {
          Logger.Assert(file != null, "AllReferencesResolver.ProcessFile(IFile) does not expect null");
          // The non-qualified pass runs before the full walk, so the walk below may find some
          // references already resolved.
          new AllNonQualifiedReferencesResolver().ProcessFile(file);
          VisitElement(file);
        }
        
        void VisitElement(IElement element)
        {
          ITreeNode treeNode = element.ToTreeNode();
          // Children are visited first, so a node's own references are counted after all of its
          // descendants' references; tokens are skipped and every other child is cast to IElement.
          for (ITreeNode child = treeNode.FirstChild; child != null; child = child.NextSibling)
          {
            if (!(child is ITokenNode))
              VisitElement((IElement) child);
          }

            IReference[] references = element.GetReferences();
            foreach (IReference reference in references)
            {
              myReferenceCounter++;
              if (reference.Resolve() == null)
                myUnresolvedReferenceCounter++;
            }
        }

      }
		}

		public ResolveTest() {
		}

		protected override void Run(IProject testProject) {
			Ticks = Environment.TickCount;

			testProject.Accept(new FileVisitor());

			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();

			Ticks = Environment.TickCount - Ticks;
		}
	}
}
