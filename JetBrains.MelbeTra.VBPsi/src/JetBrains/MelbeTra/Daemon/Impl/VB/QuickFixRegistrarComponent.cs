/*
 * Shell component for every program configuration; its Init only reads QuickFixTable.Instance, and
 * its Dispose does nothing.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Daemon.Impl.VB
{
  [ShellComponentImplementation(ProgramConfigurations.ALL)]
	public class QuickFixRegistrarComponent: IShellComponent
  {
    #region IShellComponent Members

    public void Init()
    {
      {
        var quickFixTable = QuickFixTable.Instance;
      }
    }

		public void Dispose() {}

    #endregion
  }
}
