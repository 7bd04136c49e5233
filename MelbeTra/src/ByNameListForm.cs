/*
 * Shows a list of name matches as a companion window to a GotoByNameForm, which must be set
 * through Initialize before any event arrives. Key presses go back to the holder, while picking an
 * item asks the holder to navigate and then hides both windows. Deactivation and mouse activity
 * schedule delayed checks on a shared Alarm, so the decision to hide or refocus is made only after
 * DELAY, once the active form has settled. Each scheduled action catches and logs its own
 * exceptions.
 */
using JetBrains.MelbeTra;
namespace MelbeTra
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using JetBrains.MelbeTra.UI;
  using JetBrains.MelbeTra.Util;

    public class ByNameListForm : ListForm, IReusableDialog
    {
        private Container components = null;
        private const int DELAY = 50;
        /// <summary>
        /// Shared timer queue for the delayed hide and refocus actions; InvokeHide and HideAction
        /// clear every pending request on it.
        /// </summary>
        private Alarm myAlarm;
        private GotoByNameForm myHolderForm;

        /// <summary>
        /// Stores the holder before base Initialize runs, then returns this form typed as
        /// ByNameListForm.
        /// </summary>
        public ByNameListForm Initialize(GotoByNameForm holder)
        {
            myHolderForm = holder;
            return (ByNameListForm)Initialize();
        }

        public ByNameListForm() : base(false, false)
        {
            InitializeComponent();
            myAlarm = new Alarm();
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(
                300, 
                300);
            this.Text = "ByNameListForm";
        }

        /// <summary>
        /// Sometimes form disappear/hide eachother
        /// This action happens in other thread
        /// </summary>
        private void ShowOwnerForm()
        {
            // user can hide owner form by hand
            if (myHolderForm.Visible == false)
            {
                myHolderForm.Visible = true;
            }
        }

        private void HideMeAndOwner()
        {
            myHolderForm.Hide();
            Hide();
        }

        private void HideAction()
        {
            // taken from Alt+Tab
            // we need to check after form will be activated if current active form isn't neither my form nor my owner form
            // Same with deactivating, to make gracefull splash,menus,notifications work 
            // Application needs some time to check for active forms, so no quick reactivity not needed
            try
            {
                // Both windows stay visible when focus only moved between them; any other active
                // form, or none, hides both.
                if (Form.ActiveForm != myHolderForm && Form.ActiveForm != this)
                {
                    Visible = false;
                    myHolderForm.Visible = false;
                }
                myAlarm.CancelAllRequests();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        private void LooseFocusAction()
        {
            try
            {
                // Focus goes back to the holder only if this list is still the active form when
                // the request fires.
                if (Form.ActiveForm == this)
                {
                    myHolderForm.Focus();
                }
                myAlarm.CancelRequest(new AlarmRequest(LooseFocusAction));
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        private void InvokeHide()
        {
            try
            {
                // Clears every pending request, including a queued refocus, so only the hide check
                // runs after DELAY.
                myAlarm.CancelAllRequests();
                myAlarm.AddRequest(new AlarmRequest(HideAction), DELAY);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        private void InvokeLooseFocus()
        {
            try
            {
                // Cancelling first restarts the delay, so a burst of mouse events leaves one
                // pending refocus request.
                myAlarm.CancelRequest(new AlarmRequest(LooseFocusAction));
                myAlarm.AddRequest(new AlarmRequest(LooseFocusAction), DELAY);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        protected override void OnDeactivate(EventArgs e)
        {
            InvokeHide();

            base.OnDeactivate (e);
        }

        public override void HandleMouseUp(MouseEventArgs e)
        {
            base.HandleMouseUp (e);
            InvokeLooseFocus();
            
        }

        public override void HandleKeyPress(KeyPressEventArgs e)
        {
            // give back control to owner form
            myHolderForm.HandleKeyPressed(null, e);
        }

        public override void HandleMouseMessage (ref Message m)
        {
            // The range 0xA0 to 0xA9 covers the Win32 non-client mouse messages, such as clicks on
            // the title bar or border; other messages are ignored here.
            if (m.Msg >= 0xA0 && m.Msg <= 0xA9)
            {
                InvokeLooseFocus();
            }
        }

        public override bool PerformActionOnSelectedItem()
        {
            object item = SelectedItem;
            if (item != null)
            {
                // The cast throws if the list holds anything but a NameListItemDescriptor; the
                // windows close only when the holder reports that navigation succeeded.
                if (myHolderForm.GotoThisSelectedItem((NameListItemDescriptor)item))
                {                
                    HideMeAndOwner();
                    return true;
                }
            }
            return false;
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            bool isHandled = base.HandleKeyDown(e);
            // Keys the list does not handle return false and make the holder visible again.
            if (!isHandled)
            {
                ShowOwnerForm();
                return false;
            }
            else
            {
                // After a handled Escape, only the holder is hidden here.
                if (e.KeyCode == Keys.Escape)
                {
                    myHolderForm.Visible = false;
                }
                return true;
            }
        }

        #region CS
        public void SelectDescriptor (NameListItemDescriptor descriptor)
        {
            this.SelectedItem = descriptor;
        }
        #endregion
        #region IReusableDialog
        void IReusableDialog.Initialize(object[] args)
        {
            // Expects exactly one argument, the holder form; any other type makes the cast throw
            // InvalidCastException.
            Logger.Assert(args.Length == 1);
            this.Initialize((GotoByNameForm)args[0]);
        }
        #endregion
    }
}
