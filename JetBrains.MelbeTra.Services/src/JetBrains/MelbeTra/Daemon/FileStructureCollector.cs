using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Daemon.CSharp.Stages
{
	/// <summary>
	/// The stage that collects the member declarations of a file which an incremental pass must
	/// look at again.
	/// </summary>
	[DaemonStage]
	public class FileStructureCollectorStage : IDaemonStage
	{
		public static readonly Key KEY = new Key("FileStructureCollectorStage");

		public Key Key
		{
			get { return KEY; }
		}

		public Key[] StagesBefore
		{
			get { return new Key[0]; }
		}

		public Key[] StagesAfter
		{
			get { return new Key[0]; }
		}

		/// <summary>
		/// A pass of the whole file rescans every member declaration.
		/// </summary>
		public IDaemonStageProcess CreateProcess(IDaemonProcess process)
		{
			IFile file = PsiManager.PsiFile(process.ProjectFile);
			if (file == null)
				return null;
			ArrayList declarations = new ArrayList();
			Collect(file.ToTreeNode(), declarations);
			return new FileStructureCollectorProcess(declarations);
		}

		private static void Collect(ITreeNode node, ArrayList declarations)
		{
			for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
			{
				if (child is ITypeMemberDeclaration)
					declarations.Add(child);
				Collect(child, declarations);
			}
		}

		public bool CanProduceErrors
		{
			get { return false; }
		}
	}

	/// <summary>
	/// The collector's result for one pass: the ITypeMemberDeclarations to rescan.
	/// </summary>
	public class FileStructureCollectorProcess : IDaemonStageProcess
	{
		private ICollection myTypeMemberDeclarations;

		public FileStructureCollectorProcess(ICollection typeMemberDeclarations)
		{
			myTypeMemberDeclarations = typeMemberDeclarations;
		}

		public ICollection TypeMemberDeclarations
		{
			get { return myTypeMemberDeclarations; }
		}

		/// <summary>
		/// The declarations are the result; it highlights nothing.
		/// </summary>
		public DaemonStageProcessResult Execute()
		{
			return null;
		}
	}
}
