using System.Windows.Forms;
using JetBrains.MelbeTra.OptionsUI;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi.CodeStyle;

namespace JetBrains.MelbeTra.OptionPages.CodeStyle
{
  /// <summary>
  /// The code style that the dialog's pages edit: a copy of the shell's, which OK makes the
  /// shell's and Cancel drops. The languages' pages edit their part of it in place. It shows
  /// nothing of its own.
  /// </summary>
  [OptionsPage("CodeStylePage", "Code Style", null, Selectable = false)]
  public class CodeStylePage : IOptionsPage
  {
    private static ISolution ourSolutionWithoutProjects;
    private readonly CodeStyleSettings myCodeStyleSettings = (CodeStyleSettings) CodeStyleSettingsComponent.Instance.CodeStyleSettings.Clone();

    public CodeStylePage(IOptionsUI optionsUI)
    {
    }

    public CodeStyleSettings CodeStyleSettings
    {
      get { return myCodeStyleSettings; }
    }

    /// <summary>
    /// The solution open; with none, a solution of no projects (made once), so that a preview
    /// always has one to parse and format in.
    /// </summary>
    public ISolution AnySolution
    {
      get
      {
        ISolution solution = SolutionManager.Instance.CurrentSolution;
        if (solution != null)
          return solution;
        if (ourSolutionWithoutProjects == null)
          ourSolutionWithoutProjects = new TestSolution("");
        return ourSolutionWithoutProjects;
      }
    }

    public Control Control
    {
      get { return null; }
    }

    public void InitializeUI()
    {
    }

    public void OnActivated(bool activated)
    {
    }

    public bool ValidatePage()
    {
      return true;
    }

    public bool OnOk()
    {
      CodeStyleSettingsComponent.Instance.CodeStyleSettings = myCodeStyleSettings;
      return true;
    }
  }
}
