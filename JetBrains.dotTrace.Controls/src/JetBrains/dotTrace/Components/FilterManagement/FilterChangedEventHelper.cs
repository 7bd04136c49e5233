using System;
using System.Collections;
using System.Windows.Forms;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.dotTrace.Components.FilterManagement
{
  /// <summary>
  /// The views told of a filter change. A view is held weakly and is no longer told once it is gone or disposed.
  /// </summary>
  public class FilterChangedEventHelper
  {
    private static readonly ArrayList ourListeners = new ArrayList();

    private FilterChangedEventHelper()
    {
    }

    public static void SubscribeControl(IFilterListenerControl control)
    {
      ourListeners.Add(new WeakReference(control));
    }

    /// <summary>
    /// Tells every live view, each with its share of the progress.
    /// </summary>
    internal static void RaiseFilterChanged(ISnapshotNodeFilter filter, IProgressIndicator progress)
    {
      ArrayList listeners = new ArrayList();
      double total = 0;
      foreach (WeakReference reference in ourListeners.ToArray())
      {
        IFilterListenerControl listener = (IFilterListenerControl) reference.Target;
        Control control = listener as Control;
        if (listener == null || (control != null && control.IsDisposed))
          ourListeners.Remove(reference);
        else
        {
          listeners.Add(listener);
          total += listener.FilterChangingPresumablyTime;
        }
      }
      progress.Start(100);
      foreach (IFilterListenerControl listener in listeners)
      {
        double share = total > 0 ? 100 * listener.FilterChangingPresumablyTime / total : 0;
        listener.OnFilterChanged(filter, new SubProgressIndicator(progress, share));
      }
      progress.Stop();
    }
  }
}
