/*
 * Contract for a disposable, user-data-holding rectangle anchor whose dependents listen to
 * AnchorChanged for updates.
 */
using System;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.UI {
    public interface IAnchoringRect : IDisposable, IUserDataHolder {
        System.Drawing.Rectangle Rectangle { get; }

        event EventHandler AnchorChanged;
    }
}
