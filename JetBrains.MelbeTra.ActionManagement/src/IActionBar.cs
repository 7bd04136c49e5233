/*
 * Bar of actions backed by an IActionGroup and hosted in a Windows Forms control, refreshed by
 * Update with a data context; custom strip items (combo box, label, separator, progress bar) are
 * inserted by index and removed one at a time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ActionManagement
{
  public interface IActionBar : IActionItemParent, IDisposable
  {
    IActionGroup ActionGroup { get; }
    Control Owner { get; }
    Control Control { get; }

    void Update(IDataContext context);
    int GetActionIndex(string actionID);

    ICustomStripComboBox InsertComboBox(int index);
    ICustomStripLabel InsertLabel(int index, string title, [Nullable] Image image);
    ICustomStripSeparator InsertSplitter(int index);
    ICustomStripProgressBar InsertProgressBar(int index);
    void RemoveCustomControl(ICustomStripItem customStripItem);
  }
}
