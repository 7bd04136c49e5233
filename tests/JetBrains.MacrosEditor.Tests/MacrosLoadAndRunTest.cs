using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using JetBrains.MacrosEditor.CodeStructure;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.WindowManagement;
using NUnit.Framework;

namespace JetBrains.MacrosEditor.Tests
{
  public partial class MacrosEditorTest
  {
    /// <summary>
    /// A macro with no main code yet, two classes with no code and one with code, as Save writes it
    /// (an element with no code closes itself) or as written by hand: Load gives it back as it was.
    /// </summary>
    [Test]
    public void LoadKeepsEmptyMainCodeAndEmptyClasses()
    {
      ShowEditor();
      string path = Path.Combine(myFolder, "Blanks.mcr");
      File.WriteAllText(path, "<macros compile_time=\"0\" change_time=\"0\" guid=\"" + Guid.NewGuid() + "\" name=\"Blanks\" description=\"\">" +
        "<usings /><assembly_references /><code><main /><class name=\"Blank\" /><class name=\"Spare\"></class><class name=\"Greeter\">public class Greeter {}</class></code></macros>");
      Macros macros = new Macros();
      macros.Load(path);
      Assert.AreEqual("", macros.SourceCode);
      CollectionAssert.AreEquivalent(new[] {"Blank", "Spare", "Greeter"}, macros.Classes);
      Assert.AreEqual("public class Greeter {}", macros["Greeter"].ClassSourceCode);
    }

    /// <summary>
    /// A session of its own, so that its hotkey runs before any macro is opened in the editor.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class BeforeAnyMacroIsOpened
    {
      private readonly MacrosEditorTest mySession = new MacrosEditorTest();

      [OneTimeSetUp]
      public void SetUp()
      {
        // The editor's toolbar of a session before stays in the list of local toolbars when its shell is released;
        // it goes first, as its layout would keep this session's window busy for minutes.
        foreach (Control toolBar in ((ArrayList) HostUser.Member(typeof (ActionManager).Assembly.GetType("JetBrains.MelbeTra.ActionManagement.LocalToolBarWithAction"), "ourToolBars")).ToArray())
          toolBar.Dispose();
        mySession.SetUp();
      }

      [OneTimeTearDown]
      public void TearDown()
      {
        mySession.TearDown();
      }

      /// <summary>
      /// A hotkey saved with the list of macros runs its macro once the editor has started.
      /// </summary>
      [Test]
      public void SavedHotkeyRunsTheMacro()
      {
        string state = Path.Combine(mySession.myFolder, "JetBrains/MelbeTra/state.mst");
        File.WriteAllText(state, File.ReadAllText(state).Replace("hotkey=\"\"", "hotkey=\"Ctrl+Alt+H\""));
        mySession.ShowEditor();
        Assert.IsNull(MacrosManager.Instance.Macros);

        WindowManager.Instance.ClearPane("Macro output");
        ActionManager.Instance.ExecuteAction((IExecutableAction) ActionManager.Instance.GetAction("MacrosEditorRun.Hello"));
        mySession.WaitFor(delegate { return HasOutput; });
        Assert.AreEqual("hello", Output);
      }
    }
  }
}
