/*
 * Holds process-wide settings read from and written to GlobalSettingsTable.
 */
using System;

namespace JetBrains.MelbeTra.Shell
{
  public static class GlobalSettings
  {
    public const string SHOW_MEMORY_USAGE = "showMemoryUsage";

    public static event EventHandler UseVsIconsChanged;

    public static bool UseVsIcons
    {
      // Defaults to true only when the shell runs as VS_ADDIN; the setter raises UseVsIconsChanged
      // with a null sender.
      get { return GlobalSettingsTable.Instance.GetBoolean("USE_VS_ICONS", (Shell.Instance.ProgramConfiguration == Component.ProgramConfigurations.VS_ADDIN)); }
      set
      {
        GlobalSettingsTable.Instance.SetBoolean("USE_VS_ICONS", value);
        if (UseVsIconsChanged != null)
          UseVsIconsChanged(null, EventArgs.Empty);
      }
    }
  }
}
