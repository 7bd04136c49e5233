using System.Windows.Forms;

namespace JetBrains.UI.Components
{
  /// <summary>
  /// A check box that can be disabled with a forced state and later enabled with the state it had
  /// before (SetDisable, SetEnable).
  /// </summary>
  public class SaveStateCheckBox : CheckBox
  {
    private bool mySavedChecked;
    private bool myStateSaved;

    /// <summary>
    /// Disables the box showing forcedState; the state it had is kept for SetEnable. A box that is
    /// already disabled this way keeps the first saved state.
    /// </summary>
    public void SetDisable(bool forcedState)
    {
      if (!myStateSaved)
      {
        mySavedChecked = Checked;
        myStateSaved = true;
      }
      Checked = forcedState;
      Enabled = false;
    }

    /// <summary>
    /// Enables the box, giving it back the state saved by SetDisable, if any.
    /// </summary>
    public void SetEnable()
    {
      if (myStateSaved)
      {
        Checked = mySavedChecked;
        myStateSaved = false;
      }
      Enabled = true;
    }
  }
}
