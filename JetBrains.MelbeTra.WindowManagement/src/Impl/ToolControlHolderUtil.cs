/*
 * Finds the nearest ancestor that implements IToolControlHolder. The search starts at the parent,
 * so the control itself is never returned, and the result is null when no ancestor qualifies.
 */
using JetBrains.MelbeTra.CommonControls;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  sealed class ToolControlHolderUtil
  {
    private ToolControlHolderUtil()
    { }

    public static IToolControlHolder ParentToolControlHolder( Control control)
    {
      for( Control c = control.Parent; c != null; c = c.Parent )
      {
        IToolControlHolder holder = c as IToolControlHolder;
        if( holder != null ) {
            return holder;
        }
      }

      return null;
    }
  }
}
