/*
 * Adapts a caller-supplied predicate and message source to the validator interface. Validate just
 * calls the predicate and ignores the form validator passed in, while Message calls the evaluator
 * on each read. A fixed message string is wrapped in a small evaluator object, so both
 * constructors fill the same delegate field.
 */
using System;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public class PredicateValidator : IValidator
  {
    private readonly Control myControl;
    private readonly ValidatorSeverity mySeverity;
    private readonly MessageEvaluator myMessageEvaluator;
    private readonly ValidationPredicate myPredicate;

    #region Implementation of IValidator

    public Control Control
    {
      get { return myControl; }
    }

    public ValidatorSeverity Severity
    {
      get { return mySeverity; }
    }

    /// <summary>
    /// Evaluated anew on every read, so an evaluator can reflect current state; virtual, so
    /// subclasses can replace it.
    /// </summary>
    public virtual string Message
    {
      get { return myMessageEvaluator(); }
    }

    public ValidationPredicate Predicate
    {
      get { return myPredicate; }
    }

    public PredicateValidator(Control control, ValidatorSeverity severity, string message, ValidationPredicate predicate)
    {
      myControl = control;
      mySeverity = severity;
      myMessageEvaluator = new DefaultMessageEvaluator(message).GetMessage;
      myPredicate = predicate;
    }

    public PredicateValidator(Control control, ValidatorSeverity severity, MessageEvaluator messageEvaluator,
                              ValidationPredicate predicate)
    {
      myControl = control;
      mySeverity = severity;
      myMessageEvaluator = messageEvaluator;
      myPredicate = predicate;
    }

    public bool Validate(FormValidator validator)
    {
      // The result depends only on the predicate; neither the control nor its enabled state is
      // consulted here.
      return myPredicate();
    }

    #endregion


    /// <summary>
    /// Captures the message string so its GetMessage method can serve as the MessageEvaluator
    /// delegate for the string constructor.
    /// </summary>
    private class DefaultMessageEvaluator
    {
      private string myMessage;

      public DefaultMessageEvaluator(string message)
      {
        myMessage = message;
      }
      public string GetMessage()
      {
        return myMessage;
      }
    }
  }
}
