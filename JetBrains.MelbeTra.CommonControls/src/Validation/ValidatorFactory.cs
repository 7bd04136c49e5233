using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
    /// <summary>
    /// Validator factory.
    /// </summary>
  public class ValidatorFactory
    {
        
    #region Constructor and static instance

    private ValidatorFactory() 
    {
    }

    private static readonly ValidatorFactory ourInstance = new ValidatorFactory();

    /// <summary>
    /// Returns the only instance of the class.
    /// </summary>
    public static ValidatorFactory Instance
    {
      get { return ourInstance; }
    }
    #endregion

    #region Create validator    methods

    /// <summary>
    /// Creates new validator.
    /// </summary>
    /// <param name="severity">Validation severity.</param>
    /// <param name="message">Validation message.</param>
    /// <param name="predicate">Validation predicate.</param>
    /// <returns>Validator object.</returns>
    public IValidator CreateValidator(Control control, ValidatorSeverity severity, string message, ValidationPredicate predicate)
    {
      // Explicit check for null arguments.
      if (control    == null) throw new ArgumentNullException("control");

      // Unlike the checks below, severity is not validated; any enum value is passed through to
      // the validator.
      if (message    == null) throw new ArgumentNullException("message");
      if (predicate  == null) throw new ArgumentNullException("predicate");

      // The control is stored with the validator so its result can be shown next to that control.
      return new PredicateValidator(control, severity, message, predicate);
    }

    /// <summary>
    /// Creates new text non-empty validator. S validator has two possible validation results: text is empty and 
    /// text is not empty string.
    /// Validation fails when text is empty.
    /// </summary>
    /// <param name="severity">Validation severity.</param>
    /// <param name="message">Validation message.</param>
    /// <returns>Validator object.</returns>
    public IValidator CreateTextNotEmptyValidator(Control control, ValidatorSeverity severity, string message)
    {
      // The checker is bound to this instance's private method, which is possible because the
      // factory is a singleton.
      return CreateTextValidator(control, severity, message, new StringChecker(TextNotEmptyChecker));
    }

    /// <summary>
    /// Creates new text validator that checks the control's text with the given checker.
    /// Validation fails when the checker rejects the text.
    /// </summary>
    /// <param name="severity">Validation severity.</param>
    /// <param name="message">Validation message.</param>
    /// <param name="checker">Checker to test text with.</param>
    /// <returns>Validator object.</returns>
    public IValidator CreateTextValidator(Control control, ValidatorSeverity severity, string message, StringChecker checker)
    {
      // Explicit checks for null values.
      if (control == null) throw new ArgumentNullException("control");

      // The message is required because it is what the validator shows when the check fails.
      if (message == null) throw new ArgumentNullException("message");
      if (checker == null) throw new ArgumentNullException("checker");

      // The checker receives the control's text; a null result from the check counts as whatever
      // the checker decides, so it must handle null itself.
      return new TextValidator(control, severity, message, checker);
    }
    #endregion

    #region Invariant replacement

    /// <summary>
    /// Empty means null or zero length; a string of spaces passes this check.
    /// </summary>
    private bool TextNotEmptyChecker(string s)
    {
      return (s != null && s.Length > 0);
    }

    #endregion
  }
}
