/*
 * Picks the popup wrapper for a control. A Form, which must also implement IFocusControlledForm,
 * goes to PopupFormController, and any other control goes to PopupWindow; both receive the same
 * position provider and hide flags.
 */
namespace JetBrains.MelbeTra.UI.PopupManager.Impl
{
    using System.Windows.Forms;

    using JetBrains.MelbeTra.Util;

    public class PopupWindowManagerImpl: PopupWindowManager
    {

        public override IPopupWindow ShowPopupWindow(IConstrainableControl constrainableControl,
            IPositionProvider positionProvider, HideFlags hideFlags) 
        {
            // Null arguments are reported through Logger.Assert before they are used.
            Logger.Assert(constrainableControl != null);

            Control control = constrainableControl.Control;
            Logger.Assert(control != null);

            Logger.Assert(positionProvider != null);
            Form controlForm = control as Form;
            
            if (controlForm != null)
            {
                Logger.Assert(controlForm is IFocusControlledForm);
                return new PopupFormController(controlForm, positionProvider, hideFlags);
            }
            return new  PopupWindow(constrainableControl, positionProvider, hideFlags);
        }

    }

}
