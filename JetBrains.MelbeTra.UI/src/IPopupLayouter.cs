/*
 * Contract for a disposable popup layout source with a settable Size, a LayoutResult read through
 * Layout, and a LayoutChanged notification.
 */
using System;
using System.Drawing;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.UI {
    public interface IPopupLayouter : IDisposable, IUserDataHolder {
        Size Size { get; set; }

        LayoutResult Layout { get; }

        event EventHandler LayoutChanged;
    }
}
