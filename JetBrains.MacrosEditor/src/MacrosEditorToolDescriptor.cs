/*
 * Describes the "Macros Editor" tool window to the window manager, with no image and no shortcut
 * string.
 */
using JetBrains.MelbeTra.WindowManagement;

using System.Drawing;
using JetBrains.MelbeTra.Component;

namespace JetBrains.MacrosEditor
{
	/// <summary>
	/// Custom macros editor tool window descriptor
	/// </summary>
	[ToolDescriptor(ProgramConfigurations.VS_ADDIN)]
	class MacrosEditorToolDescriptor : IToolDescriptor
	{
		/// <summary>
		/// Id returns this constant, so code that looks the window up by ID must use the same
		/// string.
		/// </summary>
		public const string ID = "MacrosEditorTool";

		#region IToolDescriptor Members

		public string Id	{
			get {
				return ID;
			}
		}

		public Image Image	{
			get {
				return null;
			}
		}

		public string Name	{
			get {
				return "Macros Editor";
			}
		}

		public string ShortcutString {
			get {
				return null;
			}
		}

		#endregion
	}
}
