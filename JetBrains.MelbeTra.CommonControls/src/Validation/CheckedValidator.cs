/*
 * Checks that a control's public boolean Checked property, read through reflection, is set. When a
 * group name is given, it instead checks that at least one CheckedValidator in the same group in
 * the FormValidator's list is checked. The constructor rejects controls without such a property,
 * so later reads in IsChecked can cast the value to bool. Validate tests its own control first and
 * only then scans the form validator for group members.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;
using CanBeNull = JetBrains.MelbeTra.Util.NullableAttribute;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public class CheckedValidator : IValidator
  {
    private readonly Control myControl;
    private readonly ValidatorSeverity mySeverity;
    private readonly string myMessage;
    private readonly string myGroup;

    public CheckedValidator([NotNull] Control control, ValidatorSeverity severity, [NotNull] string message) : this(control, severity, message, string.Empty)
    {
    }

    public CheckedValidator([NotNull] Control control, ValidatorSeverity severity, [NotNull] string message, [NotNull] string group)
    {
      if (control == null) throw new ArgumentNullException("control");
      if (message == null) throw new ArgumentNullException("message");
      if (group == null) throw new ArgumentNullException("group");

      myControl = control;
      mySeverity = severity;
      myMessage = message;
      myGroup = group;

      // Fails at construction rather than at the first Validate call; a control type with no
      // public bool Checked property is rejected here.
      if (GetPropertyInfo() == null)
        throw new ArgumentException("GetPropertyInfo() != null");
    }

    public ValidatorSeverity Severity
    {
      get { return mySeverity; }
    }

    public Control Control
    {
      get { return myControl; }
    }

    public bool Validate(FormValidator validator)
    {
      bool isChecked = IsChecked();

      if (isChecked)
        return true;

      // An empty group, as the three-argument constructor sets, means the validator stands alone
      // and fails as soon as its own control is unchecked.
      if (myGroup.Length == 0)
        return false;

      // The scan also meets this validator itself, already known unchecked here. The first checked
      // peer with an equal group string makes the whole group pass.
      foreach (IValidator curValidator in validator.Validators)
      {
        CheckedValidator checkedValidator = curValidator as CheckedValidator;
        if (checkedValidator != null)
          if (checkedValidator.myGroup == myGroup && checkedValidator.IsChecked())
            return true;
      }

      return false;
    }

    private bool IsChecked()
    {
      var propertyInfo = GetPropertyInfo();
      Logger.Assert(propertyInfo != null, "propertyInfo != null");
      return (bool) propertyInfo.GetValue(myControl, null);
    }

    private PropertyInfo GetPropertyInfo()
    {
      return GetPropertyInfo(myControl);
    }

    [CanBeNull]
    public static PropertyInfo GetPropertyInfo([NotNull] Control control)
    {
      // Matches only a public instance property named Checked of exact type bool with no index
      // parameters; returns null for anything else.
      return control.GetType()
        .GetProperty("Checked", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null,
        typeof (bool),
        new Type[0], new ParameterModifier[0]);
    }

    public string Message
    {
      get { return myMessage; }
    }
  }
}
