using JetBrains.MacrosEditor.UI;

namespace JetBrains.MacrosEditor
{
  /// <summary>
  /// Asks for the name of a class to add to the macro.
  /// </summary>
  internal class AddClassForm : TextPromptForm
  {
    public AddClassForm()
      : base("AddClassForm", "Add Class", "Class name:")
    {
    }

    public string ClassName
    {
      get
      {
        return Answer;
      }
    }
  }
}
