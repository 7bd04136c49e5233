/*
 * Walks the syntax tree of a committed VB file and reports to the daemon each parser error element
 * as an error and each inactive preprocessor branch as dead code. The stage hands out a process
 * only when IsSupported accepts the daemon's file. The process then runs ProcessFile, which fills
 * the highlight and range lists shared through the base class, and Execute packs those lists into
 * one result. Every highlight passes through AddHighlighting, which drops those with an invalid
 * range, INFO severity or no attribute id.
 */
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Psi;
using System;
using System.Collections;
using System.Drawing;
using IHighlighting = JetBrains.MelbeTra.Daemon.Impl.VB.IVBHighlighting;

namespace JetBrains.MelbeTra.Daemon.Impl.VB
{
	public abstract class VBDaemonStageBase : IDaemonStage
	{
		/// <summary>
		/// Shared empty array returned by stages that declare no stages to run before or after
		/// them.
		/// </summary>
		protected static readonly Key[] EMPTY_KEYS = new Key[] { };

		public abstract Key Key { get; }

		public virtual bool CanProduceErrors { get { return true; } }
		public abstract Key[] StagesBefore { get; }
		public abstract Key[] StagesAfter { get; }

		public abstract IDaemonStageProcess CreateProcess(IDaemonProcess process);

		/// <summary>
		/// True only when the process has a project file, that file's PSI is committed, and its PSI
		/// file is an IVBFile; in any other case the stage produces no process.
		/// </summary>
		protected bool IsSupported(IDaemonProcess process)
		{
			var projectFile = process.ProjectFile;
			if (projectFile == null)
				return false;
			var manager = PsiManager.GetInstance(projectFile.GetSolution());
			// An uncommitted file's tree may not match the document text, so no offsets are taken
			// from it.
			if (!manager.IsCommitted(projectFile))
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
		public override Key[] StagesAfter { get { return EMPTY_KEYS; } }

		public override IDaemonStageProcess CreateProcess(IDaemonProcess process)
		{
			// Returning null gives the daemon no process from this stage for an unsupported file.
			if (!IsSupported(process))
				return null;

			return new GlobalErrorStageProcess(process);
		}
	}

	public abstract class VBDaemonStageProcessBase : IDaemonStageProcess
	{
		private readonly IDaemonProcess myDaemonProcess = null;
		private bool myFullyRehighlighted = false;
		/// <summary>
		/// Filled by the derived ProcessFile during Execute and read once at its end.
		/// </summary>
		protected ArrayList myRehighlightedRanges = new ArrayList();
		protected ArrayList myHighlightingInfos = new ArrayList();
		private IVBFile myFile;

		protected VBDaemonStageProcessBase(IDaemonProcess daemonProcess)
		{
			myDaemonProcess = daemonProcess;
			// The file is fetched once, at construction; CreateProcess builds a process only after
			// IsSupported has seen an IVBFile.
			myFile = (IVBFile) PsiManager.PsiFile(myDaemonProcess.ProjectFile);
		}

		public IDaemonProcess DaemonProcess
		{
			get { return myDaemonProcess; }
		}

		public DaemonStageProcessResult Execute()
		{
			// This either throws ProcessCancelledException or yields false, so the early return is
			// never taken.
			if (ProcessingIsFinished)
				return null;

			ProcessFile(myFile);

			var result = new DaemonStageProcessResult();
			// An empty list becomes null rather than an empty array.
			result.Highlightings = myHighlightingInfos.Count == 0
															 ? null
															 : (IHighlightInfo[]) myHighlightingInfos.
																								 ToArray(typeof (IHighlightInfo));

			// Once FullyRehighlighted is set to true, no range list is sent in the result.
			if (!myFullyRehighlighted)
				result.RehighlightedRanges = (TextRange[]) myRehighlightedRanges.ToArray(typeof (TextRange));

			return result;
		}

		public abstract void ProcessFile(IVBFile file);

		public bool ProcessingIsFinished
		{
			get
			{
				if (myDaemonProcess.InterruptFlag)
					throw new ProcessCancelledException();

				return false;
			}
		}

		public void AddHighlighting(IHighlighting error)
		{
			// Highlights whose range is invalid are dropped silently.
			if (!error.OriginalRange.IsValid)
				return;

			var severity = error.Severity;
			var attributeId = error.AttributeId;
			// INFO severity, a null attribute id or an empty one all keep a highlight out of the
			// result; both highlight classes here have WARNING or ERROR severity and a non-empty
			// id, so both are kept.
			if (severity != Severity.INFO && attributeId != null && attributeId != String.Empty)
				myHighlightingInfos.Add(error);
		}

		public void AddRehighlightedRange(TextRange range)
		{
			// The tree's offsets are the document's.
			myRehighlightedRanges.Add(range);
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

		private int myFileLength;

		public override void ProcessFile(IVBFile file)
		{
			// Kept for ProcessNode, which needs the file's end to widen an empty error range.
			myFileLength = file.ToTreeNode().GetLength();
			ProcessNode(file.ToTreeNode());
			// The whole file's range is added after the walk, so the entire file is reported as
			// rehighlighted.
			myRehighlightedRanges.Add(file.ToTreeNode().GetRange());
		}

		/// <summary>
		/// Depth-first walk; an error node or an inactive branch is reported and its children are
		/// not visited.
		/// </summary>
		private void ProcessNode(ITreeNode node)
		{
			var error = node as IErrorElementNode;
			if (error != null)
			{
				TextRange range = node.GetRange();
				if (range.IsValid)
				{
					// A zero-length error is widened to one character so it can be seen: forward
					// when there is room, otherwise back.
					if (range.Length == 0)
					{
						// In a 50-character file an empty error at offset 10 becomes 10 to 11, and
						// one at offset 50 becomes 49 to 50; in an empty file the range stays
						// empty.
						if (range.StartOffset < myFileLength)
							range = new TextRange(range.StartOffset, range.StartOffset + 1);
						else if (range.StartOffset > 0)
							range = new TextRange(range.StartOffset - 1, range.StartOffset);
					}

					AddHighlighting(new SyntaxErrorHighlighting(error.ErrorDescription, range));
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

			// Children are visited in document order, from first child through each next sibling.
			for (ITreeNode treeNode = node.FirstChild; treeNode != null; treeNode = treeNode.NextSibling)
				ProcessNode(treeNode);
		}
	}

	/// <summary>
	/// What a VB stage reports: a highlight of the core's with its severity and attribute.
	/// </summary>
	public interface IVBHighlighting : IHighlightInfo
	{
		string ToolTip { get; }
		string AttributeId { get; }
		Severity Severity { get; }
	}

	/// <summary>
	/// Declared from least to most severe; AddHighlighting filters out only INFO.
	/// </summary>
	public enum Severity
	{
		INFO,
		HINT,
		SUGGESTION,
		WARNING,
		ERROR
	}

	/// <summary>
	/// A highlight whose tooltip is its fixed text.
	/// </summary>
	public abstract class VBHighlightingBase : IVBHighlighting, IRangeMarkerTipProvider
	{
		private readonly TextRange myRange;
		private readonly string myToolTip;

		protected VBHighlightingBase(TextRange range, string toolTip)
		{
			myRange = range;
			myToolTip = toolTip;
		}

		public TextRange OriginalRange { get { return myRange; } }
		public string ToolTip { get { return myToolTip; } }
		/// <summary>
		/// Each highlight is its own tip provider, and GetTipText ignores the marker and returns
		/// the fixed tooltip.
		/// </summary>
		public IRangeMarkerTipProvider ToolTipProvider { get { return this; } }
		public string GetTipText(IRangeMarker marker) { return myToolTip; }
		public abstract HighlightInfoType Type { get; }
		public abstract string AttributeId { get; }
		public abstract Severity Severity { get; }
	}

	/// <summary>
	/// An error element of the parser: its message, underlined as an error.
	/// </summary>
	public class SyntaxErrorHighlighting : VBHighlightingBase
	{
		public SyntaxErrorHighlighting(string message, TextRange range) : base(range, message)
		{
		}

		public override HighlightInfoType Type { get { return HighlightInfoType.ERROR; } }
		public override string AttributeId { get { return "MelbeTra Syntax Error"; } }
		public override Severity Severity { get { return Severity.ERROR; } }
	}

	/// <summary>
	/// The lines of an #If branch whose condition is false, shown as dead code.
	/// </summary>
	public class InactivePreprocessorBranchWarningError : VBHighlightingBase
	{
		private readonly IInactivePreprocessorBranchNode myNode;

		/// <summary>
		/// The highlight covers the branch node's whole range.
		/// </summary>
		public InactivePreprocessorBranchWarningError(IInactivePreprocessorBranchNode node)
			: base(node.GetRange(), "Inactive preprocessor branch")
		{
			myNode = node;
		}

		public IInactivePreprocessorBranchNode Node
		{
			get { return myNode; }
		}

		public override HighlightInfoType Type { get { return HighlightInfoType.DEADCODE; } }
		public override string AttributeId { get { return "MelbeTra Dead Code"; } }
		public override Severity Severity { get { return Severity.WARNING; } }
	}
}
