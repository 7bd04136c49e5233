/*
 * Stress-tests concurrent PSI access on a sample solution. For each project file, it starts
 * THREADS_PER_FILE background threads, each of which either resolves every reference in the file
 * or finds references to one known type within it. A project visitor walks the solution, picks a
 * processor factory at random for each thread, and collects the threads. DoTest joins them all
 * before closing the solution. Each processor starts its own thread from its constructor and holds
 * a read lock for its whole run.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using JetBrains.MelbeTra.Psi;
using Psi=JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace MelbeTra.IntegrationTests
{
	[IntegrationTestFixture]
	public class PsiStressTest : BaseIntegrationTest
	{
		private const int THREADS_PER_FILE = 10;

		protected override string LocalTestDataPath
		{
			get
			{
				return "PsiStressTest";
			}
		}

		public PsiStressTest(string testDataPath) : base(testDataPath)
		{
		}

		/// <summary>
		/// Creating a processor through this factory already starts its worker thread.
		/// </summary>
		private delegate FileProcessorBase FileProcessorCreator(IProjectItem prjItem);
		
		private static FileProcessorBase CreateResolveProcessor(IProjectItem projectItem)
		{
			return new ResolveProcessor(projectItem);
		}

		private static FileProcessorBase CreateFindUsagesProcessor(IProjectItem projectItem)
		{
			return new FindUsagesProcessor(projectItem); 
		}

        
		private void DoTest(FileProcessorCreator[] fpc)
		{
			// Threads start while the visitor walks the solution, so work is already running
			// before the join loop below.
			ISolution solution = Shell.Instance.ProjectManager.OpenSolution(GetFullTestPath(@"PEReaderWriterCSharp\PEReaderWriter.sln"));
			MyProjectVisitor projectVisitor = new MyProjectVisitor(fpc);
			solution.Accept(projectVisitor);

			// Every worker is joined before the solution is closed, because workers read the PSI
			// of that solution's files.
			foreach (Thread th in projectVisitor.GetAllThreads()) {
				th.Join();
			}

			Shell.Instance.ProjectManager.CloseSolution(solution);
		}

		[IntegrationTestCase]
		public void testRunConcurrentResolve() {
			DoTest(new FileProcessorCreator[] {new FileProcessorCreator(CreateResolveProcessor)});
		}
		
		[IntegrationTestCase]
		public void testRunConcurrentResolveFindUsages() {
			// With two factories, each thread picks one kind at random, so resolve and
			// find-references work run side by side on the same files.
			DoTest(new FileProcessorCreator[] {
															new FileProcessorCreator(CreateResolveProcessor),
															new FileProcessorCreator(CreateFindUsagesProcessor)
														});
		}

		private abstract class FileProcessorBase
		{
			protected IProjectItem myProjectItem;
			protected Thread myWorkingThread;
			
			/// <summary>
			/// The thread starts inside the base constructor, so ProcessFile can run before a
			/// derived constructor body finishes. Derived classes therefore must not depend on
			/// fields set in their own constructors.
			/// </summary>
			public FileProcessorBase(IProjectItem myProjectItem)
			{
				this.myProjectItem = myProjectItem;
				myWorkingThread = new Thread(new ThreadStart(ProcessFile));
				// As background threads, the workers do not keep the process alive on their own;
				// DoTest still waits for each of them.
				myWorkingThread.IsBackground = true;
				myWorkingThread.Start();
			}

			public Thread WorkingThread {
				get {
					return myWorkingThread;
				}
			}

			protected abstract void ProcessFile();
		}

		private class ResolveProcessor : FileProcessorBase
		{
			public ResolveProcessor(IProjectItem projectItem) : base(projectItem)
			{
			}
            
			protected override void ProcessFile()
			{
				using(ReadLockCookie.Create())
				{
                    Psi.IFile file = PsiManager.GetInstance(myProjectItem.GetSolution()).GetPsiFile(myProjectItem);
					if (file != null)
					{
						// Validity is asserted before and after resolving, to catch the file being
						// invalidated while other threads work on it.
						Logger.Assert(file.IsValid());
						new AllReferencesResolver().ProcessFile(file);
						Logger.Assert(file.IsValid());
					}
				}
			}
		}
		
		private class FindUsagesProcessor : FileProcessorBase
		{
			public FindUsagesProcessor(IProjectItem prjItem) : base(prjItem)
			{
			}

			protected override void ProcessFile()
			{
				using(ReadLockCookie.Create())
				{
					PsiManager psiManager = PsiManager.GetInstance(myProjectItem.GetSolution());
					DeclarationsCacheScope cacheDomain = DeclarationsCacheScope.ProjectScope(myProjectItem.GetProject(), false);
					IDeclarationsCache cache = psiManager.GetDeclarationsCache(cacheDomain);
					
					// Looks up one named type in this project's declarations cache; if it is not
					// declared there, the thread does no search.
					IDeclaredElementInfo declaredElementInfo = cache["PEReaderWriter.MetadataTable"];
					if (declaredElementInfo == null)
					{
						return;
					}
					
					Psi.IFile file = psiManager.GetPsiFile(myProjectItem);
					if (file != null)
					{
						// The search covers only this project item. The consumer is discarded, so
						// only exceptions or assertions raised during the search affect the run.
						psiManager.Finder.FindReferences(new IDeclaredElementInfo[]{ declaredElementInfo}, SearchDomainFactory.CreateSearchDomain(myProjectItem), new FindResultConsumer(), JetBrains.MelbeTra.Progress.NullProgressIndicator.INSTANCE);
					}
				}				
			}

		}

		private class MyProjectVisitor : RecursiveProjectVisitor
		{
			private FileProcessorCreator[] myFileProcessorCreators;
			
			private ArrayList myWorkerThreads = new ArrayList();
			/// <summary>
			/// Seeded from the tick count, so the mix of processors changes from run to run.
			/// </summary>
			private Random myRandom = new Random(Environment.TickCount);
			
			public MyProjectVisitor(FileProcessorCreator[] fpc)
			{
				myFileProcessorCreators = fpc;
			}
			
			public override void VisitProjectItem(IProjectItem projectItem)
			{
				// Only project files get threads, and each one gets THREADS_PER_FILE of them.
				if (projectItem.GetKind() == ProjectItemType.PROJECT_FILE)
				{
					for (int i = 0; i < THREADS_PER_FILE; i++) {
						// Next() is never negative, so the modulo keeps the index in range.
						// Example: with two creators, Next() % 2 picks index 0 or 1.
						FileProcessorCreator pc = myFileProcessorCreators[myRandom.Next() % myFileProcessorCreators.Length];
						FileProcessorBase fpb = pc(projectItem);
						myWorkerThreads.Add(fpb.WorkingThread);
					}
				}
			}
			public Thread[] GetAllThreads()
			{
				return (Thread[]) myWorkerThreads.ToArray(typeof (Thread));
			}
		}
	}
}
