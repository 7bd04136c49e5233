/*
 * Supplies fixed values describing a tool: an identifier, a display name, no image and an empty
 * shortcut.
 */
using System.Drawing;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.StackTraceExplorer
{
    /// <summary>
    /// Two configuration flags are combined with bitwise OR into one attribute argument.
    /// </summary>
    [ToolDescriptor(ProgramConfigurations.VS_ADDIN | ProgramConfigurations.TEST)]
    public class StackTraceExplorerDescriptor : IToolDescriptor
    {
        /// <summary>
        /// Being a constant, the identifier is readable without an instance; Id returns it.
        /// </summary>
        public const string ID = "StackTraceExplorer";

        public string Id
        {
            get { return ID; }
        }

        public string Name
        {
            get { return "Stack Trace Explorer"; }
        }

        public Image Image
        {
            get { return null; }
        }


        public string ShortcutString
        {
            get { return string.Empty; }
        }
    }
}
