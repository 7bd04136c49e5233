using System;
using System.Windows.Forms;

namespace MelbeTra.DataGridStyles {
  /// <summary>
  /// Custom Datagrid which treats the Enter key as an input key
  /// instead of passing it on as a dialog key.
  /// </summary>
  public class CustomDataGrid : DataGrid  {
    public CustomDataGrid() : base() {  }

    /// <summary>
    /// Treating Enter as an input key delivers it to the grid instead of the form's dialog
    /// handling.
    /// </summary>
    protected override bool IsInputKey(Keys keyData) {
      if (keyData == Keys.Enter ) {
        return true;
      }
      return base.IsInputKey(keyData);
    }

    protected override bool IsInputChar(char charCode) {
      KeysConverter keyConv=new KeysConverter();
      try {
        // ConvertFrom can throw NotSupportedException for some characters, and those fall through
        // to the base check.
        Keys inKey = (Keys)keyConv.ConvertFrom(charCode);
        if (inKey == Keys.Enter) {
          return true;
        }
      } catch(NotSupportedException) {}
      
      return base.IsInputChar(charCode);
    }

    protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m) {
      //Datagrid gets automatiC focus even on Control focus.      
      Keys keyValue = (Keys)((int)m.WParam & 0xFFFF);
      // 0x100 is WM_KEYDOWN and 0x101 is WM_KEYUP. Returning false leaves these messages unhandled
      // by the preview.
      if (m.Msg == 0x100 ||
        ( m.Msg==0x101 && (keyValue == Keys.Enter ))) {
        return false;
      }
      else {
        return base.ProcessKeyPreview(ref m);
      }    
    }

    protected override bool ProcessDialogKey(Keys keyData) {      
      // Returning false keeps Enter from being consumed as a dialog key.
      if (keyData == Keys.Enter ) {
        return false;
      }
      else {
        return base.ProcessDialogKey(keyData);
      }
    }
  }
}
