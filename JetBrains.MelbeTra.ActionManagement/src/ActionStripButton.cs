/*
 * Presents one UpdatableAction as a tool strip button whose state is pulled from the action on
 * each Update and whose clicks run the action. Update stores the context, asks the action whether
 * it is enabled, and copies its presentation onto the button. A click executes an ExecutableAction
 * with that stored context and then has the manager refresh all actions. A checked presentation is
 * kept in step with the button's Checked state in both directions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.ActionManagement
{
    internal class ActionStripButton : ToolStripButton, IActionBarItem
    {
        #region Member variables

        private readonly UpdatableAction myAction;
        private IDataContext myCurrentContext;
        private readonly ActionBarManagerImpl myManager;

        #endregion

        #region ctors

        public ActionStripButton(UpdatableAction action)
        {
            myAction = action;
            // Taken from the ActionManager singleton; the cast requires its bar manager to be an
            // ActionBarManagerImpl.
            myManager = (ActionBarManagerImpl) ActionManager.Instance.ActionBarManager;
            ImageTransparentColor = Color.Magenta;
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            Margin = new Padding(0, 0, 1, 0);

            // With a null context the button starts disabled but already shows the presentation's
            // text, image and visibility.
            Update(null);
        }
        #endregion

        #region IActionBarItem Members

        public IActionBase Action
        {
            get { return myAction; }
        }

        public void Update(IDataContext context)
        {
            myCurrentContext = context;
            // The action's Update runs before its presentation is read, so the presentation
            // reflects this context.
            Enabled = context != null ? myAction.Update(myCurrentContext) : false;

            var presentation = myAction.Presentation;

            Available = presentation.Visible;
            Image = presentation.Image;
            Text = presentation.Text;
            ToolTipText = presentation.Description;
            // No image gives text only. With an image, a button inside a drop-down shows image and
            // text, and a button on the strip shows the image only.
            DisplayStyle = Image == null ? ToolStripItemDisplayStyle.Text : IsOnDropDown ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;

            var chackedPresentation = myAction.Presentation as CheckedActionPresentation;
            if (chackedPresentation != null)
            {
                // CheckOnClick lets a click toggle Checked, and OnCheckedChanged writes the new
                // state back to the presentation.
                CheckOnClick = true;
                Checked = chackedPresentation.Checked;
            }
        }

        #endregion

        #region Overrides
        protected override void OnClick(EventArgs e)
        {
            // base.OnClick performs the CheckOnClick toggle, so the presentation already holds the
            // new checked state when Execute runs.
            base.OnClick(e);

            var asChecked = myAction as ExecutableAction;
            if (asChecked != null)
            {
                asChecked.Execute(myCurrentContext);
                // Executing can change other actions' state, so every action is refreshed.
                myManager.UpdateAll();
            }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            var checkedpresentation = myAction.Presentation as CheckedActionPresentation;
            if (checkedpresentation != null)
            {
                checkedpresentation.Checked = Checked;
            }
        }

        #endregion

    }
}
