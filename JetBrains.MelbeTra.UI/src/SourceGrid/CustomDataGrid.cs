/*
 * Makes a WinForms DataGrid treat the Enter key as ordinary input rather than a dialog key.
 * IsInputKey and IsInputChar claim Enter and ProcessDialogKey declines it. ProcessKeyPreview
 * passes on key-down messages and Enter key-up messages, leaving them to normal key handling.
 */
using System;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI.SourceGrid
{
  public class CustomDataGrid: DataGrid
  {
    public CustomDataGrid ()
    {
    }
  
    protected override bool IsInputKey (Keys keyData)
    {
      if (keyData == Keys.Return)
      {
        return true;
      }
      return base.IsInputKey(keyData);
    }

    protected override bool IsInputChar (char charCode)
    {
      KeysConverter keyconverter = new KeysConverter();
      try
      {
        Keys c = (Keys) keyconverter.ConvertFrom(charCode);
        if (c == Keys.Return)
        {
          return true;
        }
      }
      catch (NotSupportedException)
      {
      }

      return base.IsInputChar (charCode);
    }

    protected override bool ProcessKeyPreview (ref Message m)
    {
      // The low 16 bits of WParam hold the virtual-key code; 0x100 and 0x101 are WM_KEYDOWN and
      // WM_KEYUP, and returning false lets these messages reach the grid's own key processing.
      Keys keyData = (Keys)((int)(long)m.WParam & 0xFFFF);
      if (m.Msg == 0x100 || ((m.Msg == 0x101) && (keyData == Keys.Return)))
        return false;

      return base.ProcessKeyPreview (ref m);
    }

    protected override bool ProcessDialogKey (Keys keyData)
    {
      if (keyData == Keys.Return)
      {
        return false;
      }
      return base.ProcessDialogKey(keyData);
    }

  }//class
}//NS
