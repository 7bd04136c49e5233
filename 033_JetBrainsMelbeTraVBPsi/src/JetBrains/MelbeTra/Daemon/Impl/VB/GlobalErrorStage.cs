using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Psi;
using System;
using System.Collections;
using System.Drawing;

namespace JetBrains.MelbeTra.Daemon.Impl.VB
{
	/// <summary>
	/// Shared base for VB daemon stages: a stage runs only on committed files whose PSI file is a
	/// VB file.
	/// </summary>
	public abstract class VBDaemonStageBase : IDaemonStage
	{
		protected static readonly Key[] EMPTY_KEYS = new Key[] { };

		public abstract Key Key { get; }

		public virtual bool CanProduceErrors { get { return true; } }
		public abstract Key[] StagesBefore { get; }
		public abstract Key[] StagesAfter { get; }

		public abstract IDaemonStageProcess CreateProcess(IDaemonProcess process);

		protected bool IsSupported(IDaemonProcess process)
		{
			var manager = PsiManager.GetInstance(process.Solution);

			var projectFile = process.ProjectFile;
			// A null project file or one that is not committed gives false before any PSI file is
			// fetched.
			if (projectFile == null || !manager.IsCommitted(projectFile))
				return false;

			var psiFile = manager.GetPsiFile(projectFile);
			if (!(psiFile is IVBFile))
				return false;

			return true;
		}
	}

	[DaemonStage]
	class GlobalErrorStage : VBDaemonStageBase
	{
		public static readonly Key KEY = new Key("JetBrains.MelbeTra.Daemon.Impl.VB.GlobalErrorStage");

		public override Key Key { get { return KEY; } }

		public override Key[] StagesBefore { get { return EMPTY_KEYS; } }
		/// <summary>
		/// Ordered before the language-specific stage.
		/// </summary>
		public override Key[] StagesAfter { get { return new Key[] { LanguageSpecificDaemonStage.KEY}; } }

		public override IDaemonStageProcess CreateProcess(IDaemonProcess process)
		{
			// Returning null means no process is run for files that are not VB or not committed.
			if (!IsSupported(process))
				return null;

			return new GlobalErrorStageProcess(process);
		}
	}

	public abstract class VBDaemonStageProcessBase : IDaemonStageProcess
	{
		private readonly IDaemonProcess myDaemonProcess = null;
		private bool myFullyRehighlighted = false;
		protected ArrayList myRehighlightedRanges = new ArrayList();
		protected ArrayList myHighlightingInfos = new ArrayList();
		protected ArrayList myEmbeddedObjectInfos = new ArrayList();
		private IVBFile myFile;

		protected VBDaemonStageProcessBase(IDaemonProcess daemonProcess)
		{
			myDaemonProcess = daemonProcess;
			myFile = (IVBFile) PsiManager.GetInstance(myDaemonProcess.Solution).GetPsiFile(myDaemonProcess.Document);
		}

		public IDaemonProcess DaemonProcess
		{
			get { return myDaemonProcess; }
		}

		/// <summary>
		/// Each call checks for cancellation first, then collects highlightings for the whole file
		/// and packs them into the result.
		/// </summary>
		public DaemonStageProcessResult Execute()
		{
			if (ProcessingIsFinished)
				return null;

			ProcessFile(myFile);

			var result = new DaemonStageProcessResult();
			// An empty list becomes null, not an empty array.
			result.Highlightings = myHighlightingInfos.Count == 0
															 ? null
															 : (IHighlighting[]) myHighlightingInfos.
																								 ToArray(typeof (IHighlighting));

			result.EmbeddedObjects = myEmbeddedObjectInfos.Count == 0
															 ? null
															 : (EmbeddedObjectInfo[]) myEmbeddedObjectInfos.
																								 ToArray(typeof (EmbeddedObjectInfo));

			result.FullyRehighlighted = myFullyRehighlighted;

			// Ranges are passed on only when the file has not been marked fully rehighlighted.
			if (!myFullyRehighlighted)
				result.RehighlightedRanges = (TextRange[]) myRehighlightedRanges.ToArray(typeof (TextRange));

			return result;
		}

		public abstract void ProcessFile(IVBFile file);

		public bool ProcessingIsFinished
		{
			get
			{
				// A set interrupt flag throws ProcessCancelledException instead of returning true,
				// so the result is never built after cancellation.
				if (myDaemonProcess.InterruptFlag)
					throw new ProcessCancelledException();

				return false;
			}
		}

		public void AddHighlighting(IHighlighting error)
		{
			// Highlightings with an invalid range, INFO severity, or a null or empty attribute id
			// are dropped.
			if (!error.Range.IsValid)
				return;

			var severity = error.Severity;
			var attributeId = error.AttributeId;
			if (severity != Severity.INFO && attributeId != null && attributeId != String.Empty)
				myHighlightingInfos.Add(error);
		}

		public void AddEmbeddedObject(EmbeddedObjectInfo embeddedObject)
		{
			myEmbeddedObjectInfos.Add(embeddedObject);
		}

		public void AddRehighlightedRange(TextRange range)
		{
			// Only the parts of the range that map into this daemon's own document are recorded.
			DocumentRange[] documentRanges = myFile.GetIntersectingRanges(range);
			foreach (DocumentRange documentRange in documentRanges)
			{
				if (documentRange.Document == DaemonProcess.Document)
					myRehighlightedRanges.Add(documentRange.TextRange);
			}
		}

		public bool FullyRehighlighted
		{
			set { myFullyRehighlighted = value; }
		}
	}

	class GlobalErrorStageProcess : VBDaemonStageProcessBase
	{
		public GlobalErrorStageProcess(IDaemonProcess daemonProcess) : base(daemonProcess)
		{
		}

		public override void ProcessFile(IVBFile file)
		{
			ProcessNode(file.ToTreeNode());
			// The whole document counts as rehighlighted, so old marks from earlier runs are
			// replaced everywhere.
			myRehighlightedRanges.Add(new TextRange(0, DaemonProcess.Document.GetTextLength()));
		}

		/// <summary>
		/// Depth-first walk; error and inactive-branch nodes are marked and their children are not
		/// visited.
		/// </summary>
		private void ProcessNode(ITreeNode node)
		{
			var error = node as IErrorElementNode;
			if (error != null)
			{
				DocumentRange documentRange = error.GetDocumentRange();
				if (documentRange.IsValid)
				{
					// A zero-length error is widened to one character so it can be seen: forward
					// when there is room, otherwise back. With text length 10 and error at 9, the
					// range becomes 8..9.
					if (documentRange.TextRange.Length == 0)
					{
						if (documentRange.TextRange.StartOffset < DaemonProcess.Document.GetTextLength()-1)
							documentRange = new DocumentRange(documentRange.Document,
								new TextRange(documentRange.TextRange.StartOffset, documentRange.TextRange.StartOffset + 1));
						else
							documentRange = new DocumentRange(documentRange.Document,
								new TextRange(documentRange.TextRange.StartOffset-1, documentRange.TextRange.StartOffset));
					}

					AddHighlighting(new SyntaxError(error.ErrorDescription, documentRange));
				}
				
				return;
			}

			// Inactive preprocessor branch
			var inactiveBranchNode = node as IInactivePreprocessorBranchNode;
			if (inactiveBranchNode != null)
			{
				AddHighlighting(new InactivePreprocessorBranchWarningError(inactiveBranchNode));
				return;
			}

			for (ITreeNode treeNode = node.FirstChild; treeNode != null; treeNode = treeNode.NextSibling)
				ProcessNode(treeNode);
		}
	}

	public class InactivePreprocessorBranchWarningError : IHighlighting
	{
		private readonly IInactivePreprocessorBranchNode myNode;
		private readonly DocumentRange myDocumentRange;
		private const string MESSAGE = "Inactive preprocessor branch";

		public InactivePreprocessorBranchWarningError(IInactivePreprocessorBranchNode node)
		{
			myNode = node;
			myDocumentRange = node.GetDocumentRange();
		}

		public IInactivePreprocessorBranchNode Node
		{
			get { return myNode; }
		}

		public string ToolTip { get { return MESSAGE; } }
		public DocumentRange Range { get { return myDocumentRange; } }
		public string AttributeId { get { return "MelbeTra Dead Code"; } }
		public Severity Severity { get { return Severity.WARNING; } }

		/// <summary>
		/// Uses the obsolete-code overlap policy with the dead-code attribute, so the whole branch
		/// shows as dead code.
		/// </summary>
		public OverlapResolvePolicy OverlapResolvePolicy { get { return OverlapResolvePolicy.OBSOLETE_CODE; } }

		public Color ColorOnStripe
		{
			get { return Color.Empty; }
		}

		public int NavigationOffsetPatch
		{
			get { return 0; }
		}
	}
}
