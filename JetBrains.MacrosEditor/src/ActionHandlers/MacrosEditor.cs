/*
 * Binds menu and shortcut action IDs to the shared MacrosManager instance. Each handler's Update
 * decides from the manager's current state whether the action is enabled, and its Execute forwards
 * to the manager, its Editor or its Runner. Before running a macro, handlers pass the IDE data
 * context to the Runner so that the macro sees the current solution and editor. Two handlers have
 * no action ID: they are created in code with a macro file path instead, and one of them raises an
 * event before it runs.
 */
using System;
using System.IO;

using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.UI.PopupWindowManager;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement;
using JetBrains.MacrosEditor.CodeStructure;
using DevExpress.XtraEditors;


namespace JetBrains.MacrosEditor.ActionHandlers {
	[ActionHandler(new string[] { "MacrosEditor.OpenAndAdd" })]
	class OpenAndAddActionHandler : IActionHandler {
		// Always enabled, since opening a macro file needs neither an editor nor a loaded macro;
		// the return value alone sets enablement.
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {
			MacrosManager.Instance.OpenAndAdd();
		}
	}
}

namespace JetBrains.MacrosEditor.src.ActionHandlers {
	[ActionHandler(new string[] { "MacrosEditor.RemoveClass" })]
	class RemoveClassActionHandler : IActionHandler {

		// Enabled only when a macro is loaded and has at least one class; the null check comes
		// first so ClassesCount is never read on a null Macros.
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			return (MacrosManager.Instance.Macros != null && MacrosManager.Instance.Macros.ClassesCount > 0);
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {
			MacrosManager.Instance.Editor.RemoveClass();
		}
	}
}

namespace JetBrains.MacrosEditor.ActionHandlers {
	[ActionHandler(new string[] { "MacrosEditor.Properties" })]
	class PropertiesActionHandler : IActionHandler {
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			return(MacrosManager.Instance.Macros != null);
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {
			MacrosManager.Instance.Editor.MacrosProperties();
		}
	}
}

namespace JetBrains.MacrosEditor.ActionHandlers {
	[ActionHandler(new string[] { "MacrosEditor.Resign" })]
	class ResignActionHandler : IActionHandler {
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			// Requires an open editor with a selected item; the Editor null check short-circuits
			// before ItemIsSelected is called.
			return (MacrosManager.Instance.Editor != null && MacrosManager.Instance.Editor.ItemIsSelected());
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {
			MacrosManager.Instance.Resign();
		}
	}
}

namespace JetBrains.MacrosEditor.ActionHandlers {
	[ActionHandler(new string[] { "MacrosEditor.Remove" })]
	class RemoveActionHandler : IActionHandler {
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			return (MacrosManager.Instance.Editor != null && MacrosManager.Instance.Editor.ItemIsSelected());
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {
			MacrosManager.Instance.Remove();
		}
	}
}

namespace JetBrains.MacrosEditor.ActionHandlers {
	[ActionHandler(new string[] {"MacrosEditor.Run"})]
	class RunActionHandler : IActionHandler {

		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			return (MacrosManager.Instance.Editor != null && MacrosManager.Instance.Macros != null);
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {
			// Sets the Runner's context and syncs namespaces before either run path, so both paths
			// see the current IDE state.
			MacrosManager.Instance.Runner.SetContext (context);
			MacrosManager.Instance.Editor.SyncNamespaces();
			// A loaded macro always runs through the Runner in GUI mode; otherwise a selected item
			// is run by the Editor, and with nothing selected the Runner runs in GUI mode.
			if (MacrosManager.Instance.Macros.IsLoaded) {
				MacrosManager.Instance.Runner.Run(RunMode.GUI);
			} else {
				if (MacrosManager.Instance.Editor.ItemIsSelected()) {
					MacrosManager.Instance.Editor.Run();
				} else {
					MacrosManager.Instance.Runner.Run(RunMode.GUI);
				}
			}
		}
	}
}

namespace JetBrains.MacrosEditor.ActionHandlers {
	[ActionHandler(new string[] { "MacrosEditor.Save" })]
	class SaveActionHandler : IActionHandler {

		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {

			MacrosManager.Instance.SaveMacros();
		}
	}
}

namespace JetBrains.MacrosEditor {
	/// <summary>
	/// Has no ActionHandler attribute, so this handler is created in code and bound to one macro
	/// file through Path.
	/// </summary>
	public class ShortcutActionHandler : IActionHandler {

		String myPath;

		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {
			MacrosManager.Instance.Runner.SetContext(context);

			// Loads the file silently and then runs it by the same path; Path must have been set
			// beforehand, because myPath is not checked here.
			MacrosManager.Instance.Runner.SilentLoad(myPath);

			MacrosManager.Instance.Runner.Run(myPath, RunMode.GUI);
		}

		public String Path {
			get {
				return myPath;
			}

			set {
				// The file's existence is checked only when Path is assigned; a missing file
				// throws ArgumentException and leaves the previous path in place.
				if (!File.Exists(value)) {
					throw new ArgumentException("File \"" + value + "\" doesn't exist");
				}
				myPath = value;
			}
		}
	}
}

namespace JetBrains.MacrosEditor {
	[ActionHandler(new string[] { "MacrosEditor.Show" })]
	public class MacrosEditorActionHandler : IActionHandler
	{
		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			ISolution solution = (ISolution) context.GetData(JetBrains.MelbeTra.DataConstants.SOLUTION);
			// Enabled only when no editor is open and a solution is loaded, so Start is not
			// offered while an editor already exists.
			if ((MacrosManager.Instance.Editor != null) || (solution == null))
				return false;
			else return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute)
		{
			MacrosManager.Instance.Start(context);
		}
	}
}

namespace JetBrains.MacrosEditor {
	[ActionHandler(new string[] { "MacrosEditor.NOGUI" })]
	public class SilentRunActionHandler : IActionHandler {

		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {
			// Asks for a .mcr file and runs it without GUI and with a null owner; cancelling the
			// dialog does nothing.
			System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
			op.Filter = "Macros files|*.mcr";
			if (op.ShowDialog(System.Windows.Forms.Form.ActiveForm) == System.Windows.Forms.DialogResult.OK) {
				MacrosManager.Instance.Run(null, RunMode.NOGUI, op.FileName);
			}
		}
	}
}


namespace JetBrains.MacrosEditor {
	/// <summary>
	/// Group entry for the recent-files list: it is always enabled and its Execute is empty.
	/// </summary>
	[ActionHandler(new string[] { "MacrosEditor.MRUList" })]
	public class MRUGroupActionHandler : IActionHandler {

		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			return true;
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {
		}
	}

	/// <summary>
	/// One recent-file entry, created in code with its path; MRUAction lets the owner react before
	/// the file runs.
	/// </summary>
	public class MRUListActionHandler : IActionHandler {

		String myPath;

		public event MRUActionHandler MRUAction;

		public MRUListActionHandler(String path) {
			myPath = path;
		}

		public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
			// Re-checked on each update, so the entry is disabled when its path is null or its
			// file no longer exists.
			return (myPath != null && File.Exists(myPath));
		}

		public void Execute(IDataContext context, DelegateExecute nextExecute) {
			// Listeners are raised with the path before the run; the file then runs without GUI,
			// owned by the active form.
			if (MRUAction != null) {
				MRUAction(this, myPath);
			}
			MacrosManager.Instance.Run(System.Windows.Forms.Form.ActiveForm, RunMode.NOGUI, myPath);
		}
	}
}
