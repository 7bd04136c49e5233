using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MacrosEditor.CodeStructure;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement;
using NUnit.Framework;
using IActionManager = JetBrains.MelbeTra.Actions.IActionManager;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MacrosEditor.Tests
{
  /// <summary>
  /// The macros editor in the add-in, behind the licence check as the add-in's tests do it: the
  /// add-in's test shell (AddInHost.HostShell) loads the newer assemblies and this one, the add-in's action manager
  /// makes their actions host commands, and the host's main window holds the main form. A solution
  /// is open (the context holds it, as an editor of one of its files would give it). One start for
  /// the fixture: the editor, once shown, stays open for the tests that follow, as in one session.
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public partial class MacrosEditorTest
  {
    private VisualStudio.Dte myDte;
    private VisualStudio.AddIn myAddIn;
    private Form myHostForm;
    private HostUser myUser;
    private string myFolder;
    private ISolution mySolution;

    [OneTimeSetUp]
    public void SetUp()
    {
      myFolder = Path.Combine(Path.GetTempPath(), "macros-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(myFolder, "JetBrains/MelbeTra"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", myFolder);
      // The user's one macro, listed when the editor starts.
      WriteMacro("Hello", "Output.Write(\"hello\");");

      myDte = new VisualStudio.Dte();
      myHostForm = new Form();
      myHostForm.StartPosition = FormStartPosition.Manual;
      myHostForm.Bounds = new Rectangle(0, 0, 1000, 700);
      myDte.MainForm = myHostForm;
      myHostForm.Show();
      myAddIn = new VisualStudio.AddIn(myDte, "MelbeTra", "MelbeTra.Connect");
      myAddIn.Object = new global::MelbeTra.Connect();

      VSConnectivity.Init(myDte, myAddIn);
      // The add-in's test shell with the components the engine's test shell has (its own solution model, documents and
      // editors), as the add-in's configuration names them, and the add-in's action manager.
      XmlDocument configuration = AddInHost.HostShell.ShellConfiguration();
      string engine = " RangeMarkersManager CodeCompletionController CodeStyleSettingsComponent HighlightingSettingsManager TemplateManager" +
        " IParameterInfoPopupController ITypeOracleSettings CommandProcessor SystemLibrariesContainer ElementPointerManager IModelIconsManager FontsManager" +
        " GlobalSettingsProvider IProjectManager IDocumentManager IEditorManager ";
      foreach (XmlElement component in configuration.SelectNodes("//ShellComponents/Component").Cast<XmlElement>().ToList())
      {
        string name = component["interface"].GetAttribute("type");
        if (engine.IndexOf(" " + name.Substring(name.LastIndexOf('.') + 1) + " ") < 0)
          component.ParentNode.RemoveChild(component);
      }
      string[] managers = {"ProjectModel.IProjectManager", "ProjectModel.Test.TestProjectManager", "Editor.IDocumentManager",
        "Editor.Test.TestDocumentManager", "Editor.IEditorManager", "Editor.Test.TestEditorManager", "Shell.CommandProcessor",
        "Shell.Test.TestCommandProcessor", "CodeInsight.Editor.Actions.IParameterInfoPopupController",
        "CodeInsight.Editor.Actions.Test.TestParameterInfoPopupController"};
      for (int i = 0; i < managers.Length; i += 2)
      {
        XmlElement implementation = (XmlElement) configuration.SelectSingleNode("//Component[interface/@type='JetBrains.MelbeTra." + managers[i] + "']/implementation");
        implementation.SetAttribute("type", "JetBrains.MelbeTra." + managers[i + 1]);
        implementation.SetAttribute("assembly", "JetBrains.MelbeTra.Services");
      }
      new AddInHost.HostShell(false, null, new Assembly[] {typeof (ActionManager).Assembly, typeof (MelbeTra.TabControl.TabControlX).Assembly,
        typeof (WindowManager).Assembly, typeof (MacrosManager).Assembly}, configuration);
      Type type = typeof (global::MelbeTra.Connect).Assembly.GetType("MelbeTra.VSActionManager");
      IActionManager manager = (IActionManager) Activator.CreateInstance(type, new object[] {MelbeTraShell.Instance});
      XmlDocument actions = new XmlDocument();
      actions.Load(ResourceLoader.GetFileAsStream("Actions.xml"));
      ((IXmlConfigurable) manager).ConfigureFromXml(actions.DocumentElement);
      typeof (ComponentContainer).GetMethod("SetInstance", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(MelbeTraShell.Instance, new object[] {typeof (IActionManager), manager});
      type.GetMethod("OnShellStartup").Invoke(manager, null);

      myUser = new HostUser();
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myUser.Dispose();
      // The shell's release disposes its components, the window and action managers among them.
      MelbeTraShell.Release();
      VSConnectivity.Clear();
      myHostForm.Dispose();
      Directory.Delete(myFolder, true);
    }

    private EnvDTE.vsCommandStatus QueryStatus(string command)
    {
      EnvDTE.vsCommandStatus status = 0;
      object text = null;
      ((EnvDTE.IDTCommandTarget) myAddIn.Object).QueryStatus(command, EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
      return status;
    }

    private bool Exec(string command)
    {
      object varIn = null, varOut = null;
      bool handled = false;
      ((EnvDTE.IDTCommandTarget) myAddIn.Object).Exec(command, EnvDTE.vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
      Application.DoEvents();
      return handled;
    }

    private void ShowEditor()
    {
      if (MacrosManager.Instance.Editor != null)
        return;
      mySolution = SolutionManager.Instance.CreateSolution(new FileSystemPath(Path.Combine(myFolder, "Macros.sln")));
      Assert.IsTrue(Exec("MelbeTra.MacrosEditor.Show"));
    }

    /// <summary>
    /// Runs the macro in the editor; the output pane is emptied first, as it keeps what earlier runs wrote.
    /// </summary>
    private bool Run()
    {
      WindowManager.Instance.ClearPane("Macro output");
      return Exec("MelbeTra.MacrosEditor.Run");
    }

    private static bool HasOutput
    {
      get { return !string.IsNullOrEmpty(Output) && Status == "Ready"; }
    }

    private static ListViewItem ListItem(string name)
    {
      foreach (ListViewItem item in MacrosList.Items)
        if (item.Text == name)
          return item;
      return null;
    }

    /// <summary>
    /// Until the condition holds, the program goes on (the macro compiles on a thread of its own and
    /// its run is queued to the window's thread).
    /// </summary>
    private void WaitFor(Func<bool> condition)
    {
      DateTime end = DateTime.Now.AddSeconds(60);
      while (!condition() && DateTime.Now < end)
      {
        Application.DoEvents();
        Thread.Sleep(20);
      }
      Assert.IsTrue(condition(), "waited a minute: " + Status + ": " + ErrorBoxText + " cancelled " + string.Join(",", (string[]) myUser.Cancelled.ToArray(typeof (string))));
    }

    private static IWinFormTextControl CodeBox
    {
      get { return (IWinFormTextControl) HostUser.Member(MacrosManager.Instance.Editor, "codeBox"); }
    }

    private static ListView MacrosList
    {
      get { return (ListView) HostUser.Member(HostUser.Member(MacrosManager.Instance.Editor, "myListControl"), "myMacrosList"); }
    }

    private static string Output
    {
      get
      {
        foreach (TextBox pane in ((System.Collections.Hashtable) HostUser.Member(WindowManager.Instance, "myPanes")).Values)
          return pane.Text;
        return null;
      }
    }

    /// <summary>
    /// A macro file as the editor saves one, and the list of macros (state.mst) naming it.
    /// </summary>
    private void WriteMacro(string name, string code)
    {
      string path = Path.Combine(myFolder, name + ".mcr");
      File.WriteAllText(path, "<macros compile_time=\"0\" change_time=\"0\" guid=\"" + Guid.NewGuid() + "\" name=\"" + name +
        "\" description=\"says hello\"><usings /><assembly_references /><code><main>" + SecurityElement.Escape(code) + "</main></code></macros>");
      File.WriteAllText(Path.Combine(myFolder, "JetBrains/MelbeTra/state.mst"),
        "<state><item name=\"" + name + "\" hotkey=\"\" path=\"" + path + "\"></item></state>");
    }

    private void SelectInList(string name)
    {
      foreach (ListViewItem item in MacrosList.Items)
        item.Selected = item.Text == name;
      MacrosList.Focus();
      Application.DoEvents();
    }

    /// <summary>
    /// The user chooses the row (double-click or Enter), which makes it the one that Assign,
    /// Remove Hotkey and Remove act on.
    /// </summary>
    private void ChooseInList(string name)
    {
      SelectInList(name);
      typeof (ListView).GetMethod("OnItemActivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(MacrosList, new object[] {EventArgs.Empty});
    }

    private void TypeCode(string code)
    {
      CodeBox.Document.InsertText(CodeBox.Document.GetTextLength(), code);
    }

    /// <summary>
    /// The editor's command is there once a solution is open; the tool window it opens lists the
    /// macros the user has, and Edit on one shows its code in the code box.
    /// </summary>
    [Test, Order(1)]
    public void ShowOpensTheEditorAndEditShowsTheCode()
    {
      Assert.AreEqual(EnvDTE.vsCommandStatus.vsCommandStatusSupported, QueryStatus("MelbeTra.MacrosEditor.Show"), "no solution");
      ShowEditor();
      Assert.AreSame(myHostForm, MacrosManager.Instance.Editor.TopLevelControl);
      Assert.AreEqual(1, MacrosList.Items.Count);
      Assert.AreEqual(EnvDTE.vsCommandStatus.vsCommandStatusSupported, QueryStatus("MelbeTra.MacrosEditor.Open"), "nothing selected");

      SelectInList("Hello");
      Assert.IsTrue(Exec("MelbeTra.MacrosEditor.Open"));
      Assert.AreEqual("Output.Write(\"hello\");", CodeBox.Document.GetText());
      Assert.AreEqual("says hello", MacrosManager.Instance.Macros.Description);
      HostUser.Screenshot();
    }

    private static string ErrorBoxText
    {
      get { return ((IWinFormTextControl) HostUser.Member(MacrosManager.Instance.Editor, "errorTextControl")).Document.GetText(); }
    }

    private static string Status
    {
      get { return ((StatusBarPanel) HostUser.Member(MacrosManager.Instance.Editor, "myReadyStatusBarPanel")).Text; }
    }

    /// <summary>
    /// A new macro joins the list; Run compiles what is typed into its code box and runs it in the
    /// program, where its context holds the solution, and its output goes to the output pane.
    /// </summary>
    [Test]
    public void RunShowsTheOutputOfANewMacro()
    {
      ShowEditor();
      Assert.IsTrue(Exec("MelbeTra.MacrosEditor.New"));
      string name = MacrosManager.Instance.Macros.Name;
      Assert.AreEqual(name, MacrosList.Items[MacrosList.Items.Count - 1].Text);
      TypeCode("Output.Write(\"solution \" + Context.Solution.Name);");

      Assert.IsTrue(Run());
      WaitFor(delegate { return HasOutput; });
      Assert.AreEqual("solution " + mySolution.Name, Output);
      Assert.IsFalse(MacrosManager.Instance.Macros.Changed, "compiled since the change");
    }

    /// <summary>
    /// The compiler's errors go to the error box, each at its line and column in the code box; Clear
    /// Output empties it.
    /// </summary>
    [Test]
    public void CompileErrorsAreShownInTheErrorBox()
    {
      ShowEditor();
      Exec("MelbeTra.MacrosEditor.New");
      TypeCode("int a = 1;\nint b = ;");
      Assert.IsTrue(Run());
      WaitFor(delegate { return Status == "Run failed"; });
      StringAssert.StartsWith("CS1525 in (2, ", ErrorBoxText);
      Assert.IsEmpty(Output ?? "");

      Assert.IsTrue(Exec("MelbeTra.MacrosEditor.ClearOutput"));
      Assert.AreEqual("", ErrorBoxText);
    }

    /// <summary>
    /// The user answers the next file dialog with the file: its name typed, then Save or Open pressed.
    /// </summary>
    private void AnswerFileDialog(string path)
    {
      myUser.Answer(typeof (Form).Assembly.GetType("System.Windows.Forms.CommonDialog+DialogForm", true), delegate(Form form)
      {
        object dialog = HostUser.Member(form, "owner");
        ((ComboBox) HostUser.Member(dialog, "fileNameComboBox")).Text = path;
        ((Button) HostUser.Member(dialog, "openSaveButton")).PerformClick();
      });
    }

    /// <summary>
    /// Save writes the new macro, its code with it, to the file the user names.
    /// </summary>
    [Test]
    public void SaveWritesTheMacroToTheChosenFile()
    {
      ShowEditor();
      Exec("MelbeTra.MacrosEditor.New");
      TypeCode("Output.Write(\"saved\");");
      string path = Path.Combine(myFolder, "Saved.mcr");
      AnswerFileDialog(path);
      Assert.IsTrue(Exec("MelbeTra.MacrosEditor.Save"));
      Assert.IsTrue(File.Exists(path));
      StringAssert.Contains("<main>Output.Write(\"saved\");</main>", File.ReadAllText(path));
    }

    private static Type EditorType(string name)
    {
      return typeof (MacrosManager).Assembly.GetType(name, true);
    }

    /// <summary>
    /// Add Class asks for a name and gives the class a tab of its own holding an empty class; what is
    /// written there compiles with the macro, which can call it. Remove Class takes it away again.
    /// </summary>
    [Test]
    public void AddedClassCompilesWithTheMacroAndIsRemoved()
    {
      ShowEditor();
      Exec("MelbeTra.MacrosEditor.New");
      Assert.AreEqual(EnvDTE.vsCommandStatus.vsCommandStatusSupported, QueryStatus("MelbeTra.MacrosEditor.RemoveClass"), "no class yet");
      myUser.Answer(EditorType("JetBrains.MacrosEditor.AddClassForm"), delegate(Form form)
      {
        HostUser.Type(form, "Greeter");
        form.DialogResult = DialogResult.OK;
      });
      Assert.IsTrue(Exec("MelbeTra.MacrosEditor.AddClass"));
      DevExpress.XtraTab.XtraTabControl tabs = (DevExpress.XtraTab.XtraTabControl) HostUser.Member(MacrosManager.Instance.Editor, "myCodeTabControl");
      Assert.AreEqual("Greeter", tabs.SelectedTabPage.Text);
      JetBrains.MelbeTra.Editor.IDocument classDocument = MacrosManager.Instance.Macros["Greeter"].AssociatedCodeDocument;
      Assert.AreEqual("public class Greeter\n{\n}\n", classDocument.GetText());

      classDocument.InsertText(classDocument.GetText().IndexOf('}'), "  public static string Hi() { return \"hi\"; }\n");
      TypeCode("Output.Write(Greeter.Hi());");
      Run();
      WaitFor(delegate { return HasOutput; });
      Assert.AreEqual("hi", Output);

      myUser.Answer(EditorType("JetBrains.MacrosEditor.UI.RemoveClassForm"), delegate(Form form)
      {
        ((ListBox) HostUser.Field(form, "myClassesListBox")).SelectedItem = "Greeter";
        ((Button) HostUser.Field(form, "myOkButton")).PerformClick();
      });
      Assert.IsTrue(Exec("MelbeTra.MacrosEditor.RemoveClass"));
      Assert.AreEqual(0, MacrosManager.Instance.Macros.ClassesCount);
      Assert.AreEqual(2, tabs.TabPages.Count, "the code and the references");
    }

    /// <summary>
    /// A hotkey assigned to a listed macro is an action of its own with that shortcut, which runs
    /// the macro's file; Remove Hotkey takes both away, Remove takes the macro off the list.
    /// </summary>
    [Test]
    public void AssignedHotkeyRunsTheMacro()
    {
      ShowEditor();
      myUser.Answer(EditorType("JetBrains.MacrosEditor.UI.AssignShortcutForm"), delegate(Form form)
      {
        HostUser.Type(form, "Ctrl+Alt+M");
        form.DialogResult = DialogResult.OK;
      });
      ChooseInList("Hello");
      Assert.IsTrue(Exec("MelbeTra.MacrosEditor.Assign"));
      Assert.AreEqual("Ctrl+Alt+M", ListItem("Hello").SubItems[1].Text);
      IExecutableAction hotkey = (IExecutableAction) ActionManager.Instance.GetAction("MacrosEditorRun.Hello");
      Assert.AreEqual(ShortcutUtil.BindingsToShortcut("Ctrl+Alt+M"), ActionManager.Instance.GetShortcuts(hotkey)[0]);

      WindowManager.Instance.ClearPane("Macro output");
      ActionManager.Instance.ExecuteAction(hotkey);
      WaitFor(delegate { return HasOutput; });
      Assert.AreEqual("hello", Output);

      ChooseInList("Hello");
      Assert.IsTrue(Exec("MelbeTra.MacrosEditor.Resign"));
      Assert.AreEqual("", ListItem("Hello").SubItems[1].Text);
      Assert.IsNull(ActionManager.Instance.GetAction("MacrosEditorRun.Hello"));
      ChooseInList("Hello");
      Assert.IsTrue(Exec("MelbeTra.MacrosEditor.Remove"));
      Assert.IsNull(ListItem("Hello"));
    }

    /// <summary>
    /// A second hotkey assigned to a macro replaces the first: the first action and its shortcut go.
    /// </summary>
    [Test]
    public void ReassignedHotkeyReplacesTheFirst()
    {
      ShowEditor();
      Exec("MelbeTra.MacrosEditor.New");
      string id = "MacrosEditorRun." + MacrosManager.Instance.Macros.Name.Replace(' ', 'Z');
      IExecutableAction[] hotkeys = new IExecutableAction[2];
      string[] keys = {"Ctrl+Alt+J", "Ctrl+Alt+K"};
      for (int i = 0; i < 2; i++)
      {
        string shortcut = keys[i];
        myUser.Answer(EditorType("JetBrains.MacrosEditor.UI.AssignShortcutForm"), delegate(Form form)
        {
          HostUser.Type(form, shortcut);
          form.DialogResult = DialogResult.OK;
        });
        ChooseInList(MacrosManager.Instance.Macros.Name);
        Assert.IsTrue(Exec("MelbeTra.MacrosEditor.Assign"));
        hotkeys[i] = (IExecutableAction) ActionManager.Instance.GetAction(id);
      }
      Assert.AreEqual(new[] {ShortcutUtil.BindingsToShortcut("Ctrl+Alt+K")}, ActionManager.Instance.GetShortcuts(hotkeys[1]).ToArray());
      Assert.IsEmpty(ActionManager.Instance.GetShortcuts(hotkeys[0]), "the first hotkey is gone");
    }

    /// <summary>
    /// A listed macro whose file is gone is left out when the list is read; the macros after it stay.
    /// </summary>
    [Test]
    public void RestoreSkipsAMacroWhoseFileIsGone()
    {
      ShowEditor();
      string kept = Path.Combine(myFolder, "Kept.mcr");
      File.WriteAllText(kept, "<macros />");
      string state = Path.Combine(myFolder, "restore.mst");
      File.WriteAllText(state, "<state><item name=\"Gone\" hotkey=\"\" path=\"" + Path.Combine(myFolder, "Gone.mcr") + "\"></item>" +
        "<item name=\"Kept\" hotkey=\"\" path=\"" + kept + "\"></item></state>");
      MacrosManager.Instance.ListManager.RestoreState(state);
      Assert.AreEqual(kept, MacrosManager.Instance.ListManager.GetMacrosPath("Kept"));
    }
  }
}
