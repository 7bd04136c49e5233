/*
 * Adds a shell-wide lookup, shared setting key names and a per-user file location for global
 * settings; storing and reading the values themselves is left to the base settings store.
 */
using System.IO;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Settings
{

    public abstract class GlobalSettingsProvider : SettingsProvider, IShellComponent
    {
        /// <summary>
        /// Asks the shell for the component registered under this abstract type and casts it back
        /// to it.
        /// </summary>
        public static GlobalSettingsProvider Instance
        {
            get {
                return (GlobalSettingsProvider)Shell.Shell.Instance.GetComponent(typeof(GlobalSettingsProvider));
            }
        }

        /// <summary>
        /// Key names passed to the base class getters and setters; each becomes the name attribute
        /// of a saved setting element.
        /// </summary>
        public const string SKIP_FIND_RESULTS_IF_ONE_USAGE = "skipResultsForSingleUsage";
        public const string OPEN_FIND_RESULTS_IN_NEW_TAB   = "openFindResultsInNewTab";

        public const string SMART_PARENTHESES_INSERT = "smartParenthesesInsert";
        public const string SMART_BRACE_INSERT = "smartBraceInsert";
        public const string BRACKET_MATCH_HIGHLIGHTING = "bracketMatchHighlightingStyle";

        public const string SHOW_MEMORY_USAGE = "showMemoryUsage";

        internal static string GlobalSettingsPath
        {
            get
            {                
                // Resolves under the current user's local application data folder, combined with
                // the relative file path.
                return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "JetBrains/MelbeTra/UserSettings.xml");
            }
        }

        public void OnShellStartup() {}
        

    }

}
