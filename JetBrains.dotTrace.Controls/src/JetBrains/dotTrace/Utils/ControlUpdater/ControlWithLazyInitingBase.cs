using System;
using System.Windows.Forms;

namespace JetBrains.dotTrace.Utils.ControlUpdater
{
  /// <summary>
  /// A view that does its expensive work (LazyInit) once, the first time it is enabled: a view page enables only the
  /// view shown.
  /// </summary>
  public abstract class ControlWithLazyInitingBase : UserControl, IObjectWithEnablingState
  {
    private bool myIsInited;

    public abstract void LazyInit();

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      if (Enabled && !myIsInited)
      {
        myIsInited = true;
        LazyInit();
      }
    }
  }
}
