/*
 * Attributes placed on a container control's fields each build an IValidator for the control
 * stored in that field. AutomaticValidatorAssigner reflects over the container's instance fields
 * and reads every ValidationAttribute on them. It passes the field's value and the container to
 * BuildValidator, and appends the results after any custom validators it was given. Most
 * attributes hand a string predicate to ValidatorFactory.Instance.CreateTextValidator, and each
 * validator carries its attribute's message and severity.
 */
namespace JetBrains.MelbeTra.CommonControls.Validation
{
  using System;
  using System.Collections;
  using System.Reflection;
  using System.Windows.Forms;
  using JetBrains.MelbeTra.Util;

  public abstract class ValidationAttribute : Attribute
  {
    private string myMessage;
    private ValidatorSeverity mySeverity;

    /// <summary>
    /// AutomaticValidatorAssigner passes the containing control as host, so subclasses can read the
    /// host's other members through GetFieldOrPropertyValue.
    /// </summary>
    public abstract IValidator BuildValidator (Control control, object host);

    public string Message { get { return myMessage; } }
    public ValidatorSeverity Severity { get { return mySeverity; } }

    protected ValidationAttribute (string message, ValidatorSeverity severity)
    {
      if (message == null)
        throw new ArgumentNullException ("message");
      myMessage = message;
      mySeverity = severity;
    }

    /// <summary>
    /// Looks up an instance field first and then a property, public or not, by exact name on the
    /// host's runtime type. Private members of base classes are not found. Returns null when
    /// neither exists, which callers cannot tell apart from a member whose value is null.
    /// </summary>
    protected static object GetFieldOrPropertyValue (object host, string fieldName)
    {
      if (host == null)
        throw new ArgumentNullException ("host");
      if (fieldName == null)
        throw new ArgumentNullException ("fieldName");

      FieldInfo fieldInfo = host.GetType().GetField (fieldName,
        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetField);
      if (fieldInfo != null)
        return fieldInfo.GetValue (host);

      PropertyInfo propertyInfo = host.GetType().GetProperty (fieldName,
        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty);
      if (propertyInfo != null)
        return propertyInfo.GetValue (host, new object[0]);
      return null;
    }
  }

  public class TextNotEmptyAttribute : ValidationAttribute
  {
    public TextNotEmptyAttribute (string message, ValidatorSeverity severity) :
      base (message, severity)
    {}

    public override IValidator BuildValidator (Control control, object host)
    {
      if (control == null)
        throw new ArgumentNullException ("control");
      // No predicate is passed here; the factory has a dedicated not-empty validator.
      return ValidatorFactory.Instance.CreateTextNotEmptyValidator (control, this.Severity, this.Message);
    }
  }

  public class TextNotEqualAttribute : ValidationAttribute 
  {
    private readonly string myText;

    public TextNotEqualAttribute (string message, string text, ValidatorSeverity severity) :
      base (message, severity)
    {
      myText = text;
    }

    public override IValidator BuildValidator(Control control, object host)
    {
      if (control == null)
        throw new ArgumentNullException ("control");
      return ValidatorFactory.Instance.CreateTextValidator(control, Severity, Message,
          new StringChecker(NotEqual));
    }

    /// <summary>
    /// Uses string inequality, which is an exact, case-sensitive ordinal comparison. A null myText
    /// lets every non-null text pass.
    /// </summary>
    private bool NotEqual (string s)
    {
      return s != myText;
    }
  }

  public class TextEndsWithAttribute : ValidationAttribute 
  {
    private readonly string myShouldEndWith;

    public TextEndsWithAttribute (string message, string shouldEndWith, ValidatorSeverity severity) :
      base (message, severity)
    {
      if (shouldEndWith == null)
        throw new ArgumentNullException ("shouldEndWith");
      myShouldEndWith = shouldEndWith;
    }

    public override IValidator BuildValidator(Control control, object host)
    {
      if (control == null)
        throw new ArgumentNullException ("control");
      return ValidatorFactory.Instance.CreateTextValidator(control, Severity, Message,
        new StringChecker (Checker));
    }

    private bool Checker (string s)
    {
      // String.EndsWith(string) compares using the current culture.
      return s.EndsWith (myShouldEndWith);
    }	
  }

  public class TextIsValidPathAttribute : ValidationAttribute
  {
    public TextIsValidPathAttribute (string message, ValidatorSeverity severity) :
      base (message, severity)
    {}

    public override IValidator BuildValidator (Control control, object host)
    {
      if (control == null)
        throw new ArgumentNullException ("control");
      return ValidatorFactory.Instance.CreateTextValidator(control, Severity, Message,
          new StringChecker (CheckIsValidPath));
    }

    /// <summary>
    /// Empty text fails, and text with any character from Path.GetInvalidPathChars fails.
    /// Everything else passes, because neither existence nor the path's structure is checked. A
    /// null s throws ArgumentNullException.
    /// </summary>
    private bool CheckIsValidPath (string s)
    {
      if (s == null)
        throw new ArgumentNullException ("s");
      if (s.Length == 0)
        return false;
      if (s.IndexOfAny (System.IO.Path.GetInvalidPathChars()) >= 0)
        return false;
      return true;
    }		
  }

  public class FileNotExistsAttribute : ValidationAttribute
  {
    public FileNotExistsAttribute (string message, ValidatorSeverity severity) :
      base (message, severity)
    {}

    public override IValidator BuildValidator (Control control, object host)
    {
      return ValidatorFactory.Instance.CreateTextValidator(control, Severity, Message,
          new StringChecker (FileNotExists));
    }

    /// <summary>
    /// Applies the same checks as TextIsValidPath, then passes only when File.Exists is false. For
    /// example, an existing directory's path passes, because File.Exists returns false for
    /// directories.
    /// </summary>
    private bool FileNotExists (string s)
    {
      if (s == null)
        throw new ArgumentNullException ("s");
      if (s.Length == 0)
        return false;
      if (s.IndexOfAny (System.IO.Path.GetInvalidPathChars()) >= 0)
        return false;
      return !System.IO.File.Exists (s);
    }
	
  }

  public class CheckedAttribute : ValidationAttribute
  {
    private string myGroup;

    public CheckedAttribute (string message, ValidatorSeverity severity, string group) :
      base (message, severity)
    {
      myGroup = group;
    }

    public override IValidator BuildValidator(Control control, object host)
    {
      // Builds a CheckedValidator directly rather than through ValidatorFactory, passing the group
      // string along.
      return new CheckedValidator (control, Severity, Message, myGroup);
    }
  }

  public sealed class AutomaticValidatorAssigner
  {
    private AutomaticValidatorAssigner() {}

    public static IValidator[] BuildValidators (Control control)
    {
      return BuildValidators (control, new IValidator[0]);
    }

    public static IValidator[] BuildValidators (Control control, params IValidator[] customValidators)
    {
      if (control == null)
        throw new ArgumentNullException ("control");
      if (customValidators == null)
        throw new ArgumentNullException ("customValidators");

      // Scans the fields of the control's runtime type. Private fields declared in base classes
      // are not returned.
      FieldInfo[] fieldInfos = control.GetType().GetFields (BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
      ArrayList validatorsList = new ArrayList (customValidators);
      foreach (FieldInfo fieldInfo in fieldInfos)
      {
        // A field carrying several validation attributes adds one validator for each of them.
        ValidationAttribute[] attributes = (ValidationAttribute[]) fieldInfo.GetCustomAttributes(typeof(ValidationAttribute), false);
        foreach (ValidationAttribute attribute in attributes)
        {
          // Reads the field's current value, so the child controls must already be assigned. A
          // field holding null or a non-Control gives null here. Attributes that check control
          // then throw ArgumentNullException from BuildValidator.
          Control validatedControl = fieldInfo.GetValue (control) as Control;
          Logger.Assert (validatedControl != null, "control != null");
          IValidator validator = attribute.BuildValidator (validatedControl, control);
          Logger.Assert (validator != null, "validator != null");
          validatorsList.Add (validator);
        }
      }

      // Custom validators come first in their given order, followed by the attribute-built ones in
      // the order reflection returned the fields.
      return (IValidator[]) validatorsList.ToArray (typeof (IValidator));
    }

    public static void AssignAutomaticValidators (FormValidator formValidator)
    {
      if (formValidator == null)
        throw new ArgumentNullException ("formValidator");
      
      // Scans the form held by formValidator and registers each resulting validator with
      // AddValidator.
      foreach (IValidator validator in BuildValidators (formValidator.Form))
        formValidator.AddValidator (validator);
    }
  }
}
