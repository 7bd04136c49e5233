using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.ActionManagement
{
    /// <summary>
    /// A toolbar button bound to one action; separators and drop-down groups get their own button
    /// styles.
    /// </summary>
    internal class ToolBarButtonWithAction : ToolBarButton, IActionTrigger
    {
        /// <summary>
        /// Action Binded to the button
        /// </summary>
        protected ActionBase myAction = null;
        
        /// <summary>
        /// Store button text for button tooltip
        /// </summary>
        private string myText = "";
				
		/// <summary>
		/// Store preview context menu 
		/// </summary>
		private ContextMenu myOnClickMenu = null;

        public ToolBarButtonWithAction( ActionBase a )
        {
			myAction = a;

            // adjust button style
            Separator separator = a as Separator;
            if (separator != null)
            {
                Style = ToolBarButtonStyle.Separator;
            }

			// Drop-down groups get a menu built without a data context; the context is supplied
			// when the menu is shown.
			ActionWithGroup ag = a as ActionWithGroup;
			if( ag != null )
			{
			    Style = ToolBarButtonStyle.DropDownButton;
				DropDownMenu = new ContextMenuWithAction( ag, null );
			}

            // Focus manager menu loop events keep the button pushed while its own popup menu is
            // open. myOnClickMenu is set only for that popup.
            FocusManager.Instance.MenuLoopEntered += OnMenuLoopEntered;
            FocusManager.Instance.MenuLoopExited += OnMenuLoopExited;
        }

	    private void OnMenuLoopExited(object sender, EventArgs e)
	    {
		    // Releasing the button and clearing the menu together means later menu loops from
		    // other menus leave this button alone.
		    if( myOnClickMenu != null )
		    {
			    Pushed = false;
			    myOnClickMenu = null;
		    }
	    }

	    private void OnMenuLoopEntered(object sender, EventArgs e)
	    {
		    if( myOnClickMenu != null )
		    {
			    Pushed = true;
		    }
	    }

        /// <summary>
        /// Update button state and appearance
        /// </summary>
        /// <param name="dataContext">DataContext for action</param>
        public void Update( IDataContext dataContext )
        {
            UpdatableAction act = myAction as UpdatableAction;
            if( act != null )
            {
                // DataContext is only updated when user is interacting with actions
                // This is done in status strip, shortcut and menuitems 
                // Do the same in toolbar
                // update action enable state
                Enabled = act.Update( dataContext );

                // Use the visible property
                ActionPresentation pres = act.Presentation;
                Visible = pres.Visible;

                // use picture
                System.Drawing.Image picture = pres.Image;


                ToolBarWithAction tbwa;
                // A picture is shown only once the button belongs to a toolbar, since the image
                // index comes from that toolbar's ImageList. Otherwise the text is shown.
                if( picture != null && Parent != null )
                {
                    tbwa = (ToolBarWithAction) Parent;
                    ImageIndex = tbwa.GetImageIndex( picture );
                    Text = null;
                }
                else
                {
                    ImageIndex = -1;
                    Text = pres.Text;
                }

                // Kept even when only the icon is shown, so the tooltip can still show the text.
                myText = pres.Text;

                //  Call for CheckedActionPresentation.Checked, for "toggle" action representation
                CheckedActionPresentation checkedPres = pres as CheckedActionPresentation;

                // Only toggle presentations set Pushed; other buttons keep their pushed state.
                if( checkedPres != null )
                {
                    Pushed = checkedPres.Checked;
                }
            }
        }

        /// <summary>
        /// Executes button action
        /// </summary>
        public void Execute( IDataContext dataContext )
        {
            IActionGroup ag = myAction as IActionGroup;
            // A popup group opens its menu below the button's left edge instead of being executed.
            if( ag != null && ag.IsPopup )
            {
                myOnClickMenu = new ContextMenuWithAction( ag, dataContext );
                myOnClickMenu.Show( (Control) Parent, new Point( Rectangle.Left, Rectangle.Bottom ) );
            }
            else
            {
                ActionManagerBase.Instance.ExecuteAction( myAction as IExecutableAction, dataContext );
            }
        }

        /// <summary>
        /// Get information from button
        /// </summary>
        public bool IsSeparator
        {
            get { return Style == ToolBarButtonStyle.Separator; }
        }

        /// <summary>
        /// return tooltip string for button
        /// </summary>
        public string TooltipString
        {
            get
            {
                // An empty or null text gives no tooltip at all, even if shortcuts exist.
                if (myText == null || myText == string.Empty)
                    return string.Empty;

                string strShortcuts = "";
                IExecutableAction ACT = myAction as IExecutableAction;
                if (ACT != null)
                    strShortcuts = ActionManager.Instance.GetShortcutsString(ACT);

                // Ampersands mark mnemonics in menu text and are removed for display; for example
                // "&Run" with a shortcut becomes "Run (shortcut)".
                string str = myText.Replace("&", "");
                if (strShortcuts != "")
                    str += " (" + ShortcutUtil.ConvertToBindingString(strShortcuts) + ")";

                return str;
            }
        }
    

        #region ToolBar button visibility algorithm
        bool IActionTrigger.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }
        #endregion
    }
}
