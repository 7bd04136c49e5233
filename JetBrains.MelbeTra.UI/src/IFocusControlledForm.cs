/*
 * Contract for a form that exposes events raised before and after its activation.
 */
using System;

namespace JetBrains.MelbeTra.UI {
    public interface IFocusControlledForm {
        event EventHandler BeforeActivate;
        event EventHandler AfterActivate;
    }
}
