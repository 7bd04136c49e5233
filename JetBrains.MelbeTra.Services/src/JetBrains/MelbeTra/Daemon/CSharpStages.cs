/*
 * Wires the engine's C# highlighting stages into the daemon as [DaemonStage] classes, each giving
 * its key, the keys it must follow and whether it can report errors. Their StagesBefore form one
 * chain: smart resolver, usage checking, global then type-member identifier highlighting, unused
 * members, global errors, type-member errors and finally unsafe-context checking. For each pass
 * the base class builds a Process that hands the stage's engine object to
 * DaemonProcess.RunHighlightingStage, which returns what that stage added. The resolver and
 * usage-checking stages return objects the DaemonProcess already holds, so what they record stays
 * there for the later stages.
 */
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;
using JetBrains.MelbeTra.Daemon.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Daemon.CSharp.Stages
{
	/// <summary>
	/// A C# daemon stage: one of the engine's highlighting stages, run on a DaemonProcess's file. The
	/// resolver and the usage checking go first; the later stages read what they found, each after the
	/// one before it in the editor's highlighting (HighlightingController).
	/// </summary>
	public abstract class CSharpDaemonStage : IDaemonStage
	{
		private Key myKey;
		private Key[] myStagesBefore;
		/// <summary>
		/// Passed true only by the stages that add error highlightings; the resolver,
		/// usage-checking and identifier stages pass false.
		/// </summary>
		private bool myCanProduceErrors;

		protected CSharpDaemonStage(Key key, Key[] stagesBefore, bool canProduceErrors)
		{
			myKey = key;
			myStagesBefore = stagesBefore;
			myCanProduceErrors = canProduceErrors;
		}

		public Key Key
		{
			get { return myKey; }
		}

		public Key[] StagesBefore
		{
			get { return myStagesBefore; }
		}

		public Key[] StagesAfter
		{
			// Order is declared only through StagesBefore; an empty array here adds no constraint
			// to DaemonStageManager's sort.
			get { return new Key[0]; }
		}

		public bool CanProduceErrors
		{
			get { return myCanProduceErrors; }
		}

		/// <summary>
		/// Null for a pass that is no DaemonProcess: the engine's stages report to their highlighter.
		/// </summary>
		public IDaemonStageProcess CreateProcess(IDaemonProcess process)
		{
			// Any other IDaemonProcess has no File or RunHighlightingStage to run on, and a pass
			// with no file has nothing to walk, so the pass skips this stage by getting null.
			DaemonProcess daemonProcess = process as DaemonProcess;
			if (daemonProcess == null || daemonProcess.File == null)
				return null;
			return new Process(daemonProcess, CreateStage(daemonProcess));
		}

		protected abstract IHighlightingStage CreateStage(DaemonProcess process);

		private class Process : IDaemonStageProcess
		{
			private DaemonProcess myProcess;
			private IHighlightingStage myStage;

			public Process(DaemonProcess process, IHighlightingStage stage)
			{
				myProcess = process;
				myStage = stage;
			}

			public DaemonStageProcessResult Execute()
			{
				// Runs the stage on the pass's file; the highlightings it adds through
				// AddHighlightInfo, and the ranges of its rehighlighted elements, come back as the
				// result.
				return myProcess.RunHighlightingStage(myStage);
			}
		}
	}

	[DaemonStage]
	public class SmartResolverStage : CSharpDaemonStage
	{
		public static readonly Key KEY = new Key("SmartResolverStage");

		public SmartResolverStage() : base(KEY, new Key[0], false)
		{
		}

		protected override IHighlightingStage CreateStage(DaemonProcess process)
		{
			// Not a new stage but the pass's own resolver, so what it resolves stays on the
			// DaemonProcess for the stages after it.
			return process.SmartResolver;
		}
	}

	[DaemonStage]
	public class TypeMemberUsageCheckingStage : CSharpDaemonStage
	{
		public static readonly Key KEY = new Key("TypeMemberUsageCheckingStage");

		public TypeMemberUsageCheckingStage() : base(KEY, new Key[] {SmartResolverStage.KEY}, false)
		{
		}

		protected override IHighlightingStage CreateStage(DaemonProcess process)
		{
			// Likewise the pass's own Checker, from which UnusedVariablesStage reads member states
			// through the highlighter.
			return process.Checker;
		}
	}

	[DaemonStage]
	public class UnusedMembersStage : CSharpDaemonStage
	{
		/// <summary>
		/// The same Key object as the engine stage, so both name one stage.
		/// </summary>
		public static readonly Key KEY = UnusedVariablesStage.KEY;

		/// <summary>
		/// Follows the identifier highlighting, which itself follows usage checking, so the member
		/// states are complete when this stage reads them.
		/// </summary>
		public UnusedMembersStage() : base(KEY, new Key[] {TypeMemberIdentifierHighlighterStage.KEY}, true)
		{
		}

		protected override IHighlightingStage CreateStage(DaemonProcess process)
		{
			return new UnusedVariablesStage(process);
		}
	}

	[DaemonStage]
	public class GlobalErrorStage : CSharpDaemonStage
	{
		public static readonly Key KEY = CodeInsight.Highlighting.Impl.GlobalErrorStage.KEY;

		public GlobalErrorStage() : base(KEY, new Key[] {UnusedMembersStage.KEY}, true)
		{
		}

		protected override IHighlightingStage CreateStage(DaemonProcess process)
		{
			return new CodeInsight.Highlighting.Impl.GlobalErrorStage(process);
		}
	}

	[DaemonStage]
	public class TypeMemberErrorStage : CSharpDaemonStage
	{
		public static readonly Key KEY = CodeInsight.Highlighting.Impl.TypeMemberErrorStage.KEY;

		public TypeMemberErrorStage() : base(KEY, new Key[] {GlobalErrorStage.KEY}, true)
		{
		}

		protected override IHighlightingStage CreateStage(DaemonProcess process)
		{
			return new TypeMemberStageAdapter(new CodeInsight.Highlighting.Impl.TypeMemberErrorStage(process));
		}
	}

	[DaemonStage]
	public class GlobalIdentifierHighlighterStage : CSharpDaemonStage
	{
		public static readonly Key KEY = GlobalIdentifierHighlighter.KEY;

		public GlobalIdentifierHighlighterStage() : base(KEY, new Key[] {TypeMemberUsageCheckingStage.KEY}, false)
		{
		}

		protected override IHighlightingStage CreateStage(DaemonProcess process)
		{
			return new GlobalIdentifierHighlighter(process);
		}
	}

	[DaemonStage]
	public class TypeMemberIdentifierHighlighterStage : CSharpDaemonStage
	{
		public static readonly Key KEY = TypeMemberIdentifierHighlighter.KEY;

		public TypeMemberIdentifierHighlighterStage() : base(KEY, new Key[] {GlobalIdentifierHighlighterStage.KEY}, false)
		{
		}

		protected override IHighlightingStage CreateStage(DaemonProcess process)
		{
			return new TypeMemberStageAdapter(new TypeMemberIdentifierHighlighter(process));
		}
	}

	/// <summary>
	/// Marks the pointer operations and fixed statements that stand outside an unsafe context: an
	/// unsafe statement, or a declaration with the unsafe modifier, around them.
	/// </summary>
	[DaemonStage]
	public class UnsafeContextCheckingStage : CSharpDaemonStage
	{
		public static readonly Key KEY = new Key("UnsafeContextCheckingStage");

		public UnsafeContextCheckingStage() : base(KEY, new Key[] {TypeMemberErrorStage.KEY}, true)
		{
		}

		protected override IHighlightingStage CreateStage(DaemonProcess process)
		{
			return new Checker(process);
		}

		private class Checker : AbstractErrorStage, IHighlightingStage
		{
			public Checker(IHighlighter highlighter) : base(highlighter)
			{
			}

			public override Key Key
			{
				get { return KEY; }
			}

			public void ProcessFile(IFile file)
			{
				ProcessElement(file);
				// Reporting the whole file as rehighlighted lets the pass drop stale
				// unsafe-context errors anywhere in it.
				myRehighlightedElements.Add(file);
			}

			public override void VisitElement(IElement element)
			{
				// Only the four pointer constructs are checked; any other element returns at once.
				if (!(element is IUnsafeCodePointerAccessExpression || element is IUnsafeCodePointerIndirectionExpression
					|| element is IUnsafeCodeAddressOfExpression || element is IUnsafeCodeFixedStatement))
					return;
				// Climbs from the parent to the root; the first unsafe statement, or modifiers
				// owner marked unsafe, ends the check with no error. For p->x inside an unsafe
				// block of a method without the modifier, the block is found before the method.
				for (ITreeNode node = element.ToTreeNode().Parent; node != null; node = node.Parent)
				{
					IModifiersOwner owner = node as IModifiersOwner;
					if (node is IUnsafeCodeUnsafeStatement || (owner != null && owner.IsUnsafe))
						return;
				}
				// Reached only when no ancestor is unsafe; the error spans the whole construct's
				// range.
				AddError(new UnsafeCodeError(element));
			}
		}

		private class UnsafeCodeError : CodeInsight.Highlighting.Impl.Error.Error
		{
			private IElement myElement;

			public UnsafeCodeError(IElement element)
			{
				myElement = element;
			}

			protected override string ToolTip
			{
				get { return "Pointers may only be used in an unsafe context"; }
			}

			public override TextRange OriginalRange
			{
				get { return myElement.ToTreeNode().GetRange(); }
			}

			public override HighlightInfoType Type
			{
				// Underlined as an error with no warning kind, since such code is not valid C#
				// outside an unsafe context.
				get { return HighlightInfoType.ERROR_UNDERLINED; }
			}

			public override WarningHighlightingKind WarningKind
			{
				get { return WarningHighlightingKind.NONE; }
			}
		}
	}
}
