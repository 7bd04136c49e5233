using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  internal class ErrorHighlightingAction : Action
  {
    public override string Description { get { return Messages.GetMessage("IDS_ACTION_HIGHLIGHTING"); } }

    public override void Execute(IDataContext invocationContext)
    {
      HighlightingSettings settings = HighlightingSettingsManager.Instance.Settings;
      // Toggles a shared setting, which affects every editor and not just the current one.
      settings.HighlightingEnabled = ! settings.HighlightingEnabled;
      // Handed back, so the solutions' highlighting starts or stops (and its markers go) at once.
      HighlightingSettingsManager.Instance.Settings = settings;
    }

    public override bool IsAvailable(IDataContext context)
    {
      return true;
    }
  }
}
