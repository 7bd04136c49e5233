/*
 * Checks a control's Text with a caller-supplied string checker, reporting a fixed message and
 * severity when the check fails.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public class TextValidator : IValidator
  {
    private readonly Control myControl;
    private readonly ValidatorSeverity mySeverity;
    private readonly string myMessage;
    private readonly StringChecker myChecker;

    public TextValidator([NotNull] Control control, ValidatorSeverity severity, [NotNull] string message, [NotNull] StringChecker checker)
    {
      if (control == null) throw new ArgumentNullException("control");
      if (message == null) throw new ArgumentNullException("message");
      if (checker == null) throw new ArgumentNullException("checker");

      myControl = control;
      mySeverity = severity;
      myMessage = message;
      myChecker = checker;
    }

    public ValidatorSeverity Severity
    {
      get {
        return mySeverity;
      }
    }

    public Control Control
    {
      get { return myControl; }
    }

    public bool Validate(FormValidator validator)
    {
      // A disabled control always passes without the checker being called, so its text is ignored;
      // an enabled control passes only if the checker returns true for its current Text.
      return !myControl.Enabled || myChecker(myControl.Text);
    }
    public string Message
    {
      get { return myMessage; }
    }
  }
}
