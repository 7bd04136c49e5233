using System.Collections;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Daemon.CSharp.Stages
{
	/// <summary>
	/// The stage that collects the member declarations of a file which an incremental pass must
	/// look at again.
	/// </summary>
	public class FileStructureCollectorStage
	{
		public static readonly Key KEY = new Key("FileStructureCollectorStage");
	}

	/// <summary>
	/// The collector's result for one pass: the ITypeMemberDeclarations to rescan.
	/// </summary>
	public class FileStructureCollectorProcess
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
	}
}
