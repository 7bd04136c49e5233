using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  /// <summary>
  /// The validators of a form's controls: each time a validated control changes, every validator
  /// runs again, and a validator that fails shows its mark (ValidatorDisplay) beside its control on
  /// the form's validator pad, with its message as the mark's tooltip.
  /// </summary>
  public class FormValidator
  {
    private readonly Form myForm;
    private readonly List<IValidator> myValidators = new List<IValidator>();
    private readonly Dictionary<Control, IControlListener> myListeners = new Dictionary<Control, IControlListener>();
    private readonly Dictionary<IValidator, ValidatorDisplay> myDisplays = new Dictionary<IValidator, ValidatorDisplay>();

    public FormValidator(Form form)
    {
      myForm = form;
      if (ValidatorPad.Instance.GetTransparentForm(form) == null)
        ValidatorPad.Instance.AddForm(form);
    }

    public Form Form
    {
      get { return myForm; }
    }

    public IValidator[] Validators
    {
      get { return myValidators.ToArray(); }
    }

    public void AddValidator(IValidator validator)
    {
      myValidators.Add(validator);
      Control control = validator.Control;
      if (!myListeners.ContainsKey(control))
      {
        IControlListener listener = ControlListenerFactory.Instance.CreateControlListener(control);
        listener.ControlStateChanged += OnControlStateChanged;
        myListeners.Add(control, listener);
      }
      Validate();
    }

    private void OnControlStateChanged(IControlListener controlListener)
    {
      Validate();
    }

    /// <summary>
    /// Runs every validator; true when all pass. The marks shown follow the results.
    /// </summary>
    public bool Validate()
    {
      bool valid = true;
      foreach (IValidator validator in myValidators)
      {
        bool passed = validator.Validate(this);
        valid &= passed;
        ValidatorDisplay display;
        bool shown = myDisplays.TryGetValue(validator, out display);
        if (passed && shown)
        {
          myDisplays.Remove(validator);
          RemoveDisplay(display);
        }
        else if (!passed && !shown)
        {
          display = new ValidatorDisplay(validator);
          myDisplays.Add(validator, display);
          TransparentForm pad = ValidatorPad.Instance.GetTransparentForm(validator.Control);
          if (pad != null)
            pad.AddValidatorDisplay(display);
        }
      }
      return valid;
    }

    private static void RemoveDisplay(ValidatorDisplay display)
    {
      TransparentForm pad = ValidatorPad.Instance.GetTransparentForm(display.Validator.Control);
      if (pad != null)
        pad.RemoveValidatorDisplay(display);
    }
  }
}
