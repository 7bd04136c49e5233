/*
 * Checks one control against a FormValidator and returns a boolean result. It also exposes a
 * message and a severity for reporting.
 */
using JetBrains.MelbeTra.UI;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public interface IValidator
  {
    string Message { get; }
    ValidatorSeverity Severity { get; }

    Control Control { get;}

    bool Validate( FormValidator validator );
  }
}
