namespace JetBrains.MacrosEditor.UI
{
  /// <summary>
  /// Asks for the shortcut that runs the selected macro, in the form "Ctrl+Alt+N" or, for two
  /// keystrokes, "Ctrl+K, Ctrl+M".
  /// </summary>
  internal class AssignShortcutForm : TextPromptForm
  {
    public AssignShortcutForm()
      : base("AssignShortcutForm", "Assign Hotkey", "Shortcut (Ctrl+Alt+N, or Ctrl+K, Ctrl+M):")
    {
    }

    public string Shortcut
    {
      get
      {
        return Answer;
      }
    }
  }
}
