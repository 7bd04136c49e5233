/*
 * Keeps one TransparentForm for each registered form and ties its life to that form. The overlay
 * is shown without activation when the form's handle is created, and it is closed and removed when
 * the form closes. GetTransparentForm finds the overlay for any control through the form that
 * contains it.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using JetBrains.UI.Interop;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  /// <summary>
  /// Class represents a pad for validators. Implements singleton pattern.
  /// </summary>
  public class ValidatorPad
  {
    #region Containment
    private Hashtable myFormToTransparentForm = new Hashtable();

    /// <summary>
    /// Win32 ShowWindow command that shows a window without activating it.
    /// </summary>
    private const int SW_SHOWNOACTIVATE = 4;

    #endregion

    #region Singleton

    public static ValidatorPad Instance = new ValidatorPad();

    public ValidatorPad()
    {
    }
    #endregion

    #region Properties

    public TransparentForm GetTransparentForm(Control control)
    {
      Form formControl = control.FindForm();
      if (formControl == null)
        return null;

      return (TransparentForm)myFormToTransparentForm[formControl];
    }

    #endregion

    public void AddForm(Form form)
    {
      // A form can be added only once; a second add also fails in Hashtable.Add.
      Logger.Assert(GetTransparentForm(form) == null);

      TransparentForm transp = new TransparentForm(form);
      myFormToTransparentForm.Add(form, transp);
      
      form.HandleCreated += new EventHandler(OnFormHandleCreated);
      form.Closed += new EventHandler(OnFormClosed);
    }

    #region Event Hanldlers

    private void OnFormClosed(object sender, EventArgs e)
    {
      Form formOfValidator = (Form)sender;
      
      // The new delegates match the added ones by target and method, so these lines really detach
      // the handlers from the closed form.
      formOfValidator.HandleCreated -= new EventHandler(OnFormHandleCreated);
      formOfValidator.Closed -= new EventHandler(OnFormClosed);

      TransparentForm form = GetTransparentForm(formOfValidator);
      form.Close();
      myFormToTransparentForm.Remove(formOfValidator);
    }

    private void OnFormHandleCreated(object sender, EventArgs e)
    {
      Form formOfValidator = (Form)sender;
      TransparentForm form = GetTransparentForm(formOfValidator); 
      
      // Runs once the form has a window handle, so the overlay appears without taking focus from
      // the form.
      Win32Declarations.ShowWindow(form.Handle, SW_SHOWNOACTIVATE);
    }
    #endregion
  }
}
