// Part of the Visual Studio stand-in: the members of the host's automation interfaces that the add-in,
// its core and its installer never call. They exist only because the interfaces declare them.
using System;

namespace VisualStudio
{
    public partial class Dte
    {
      /// <summary>
      /// Each member of Dte below throws NotImplementedException in this stub, unlike Visual
      /// Studio, whose DTE answers them: for example, Documents gives the open documents, Find
      /// gives the find and replace object, and GetObject gives the automation object registered
      /// under the name.
      /// </summary>
      public object GetObject(string @Name) { throw new NotImplementedException(); }
      public EnvDTE.Window OpenFile(string @ViewKind, string @FileName) { throw new NotImplementedException(); }
      public EnvDTE.wizardResult LaunchWizard(string @VSZFile, ref object[] @ContextParams) { throw new NotImplementedException(); }
      public string SatelliteDllPath(string @Path, string @Name) { throw new NotImplementedException(); }
      public string FileName { get { throw new NotImplementedException(); } }
      public EnvDTE.vsDisplay DisplayMode { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.Properties get_Properties(string @Category, string @Page) { throw new NotImplementedException(); }
      public string CommandLineArguments { get { throw new NotImplementedException(); } }
      public bool get_IsOpenFile(string @ViewKind, string @FileName) { throw new NotImplementedException(); }
      public int LocaleID { get { throw new NotImplementedException(); } }
      public EnvDTE.WindowConfigurations WindowConfigurations { get { throw new NotImplementedException(); } }
      public EnvDTE.Documents Documents { get { throw new NotImplementedException(); } }
      public EnvDTE.Globals Globals { get { throw new NotImplementedException(); } }
      public EnvDTE.ObjectExtenders ObjectExtenders { get { throw new NotImplementedException(); } }
      public EnvDTE.Find Find { get { throw new NotImplementedException(); } }
      public EnvDTE.ItemOperations ItemOperations { get { throw new NotImplementedException(); } }
      public EnvDTE.Macros Macros { get { throw new NotImplementedException(); } }
      public object ActiveSolutionProjects { get { throw new NotImplementedException(); } }
      public EnvDTE.DTE MacrosIDE { get { throw new NotImplementedException(); } }
      public EnvDTE.ContextAttributes ContextAttributes { get { throw new NotImplementedException(); } }
      public EnvDTE.SourceControl SourceControl { get { throw new NotImplementedException(); } }
      public string Edition { get { throw new NotImplementedException(); } }
    }

    public partial class Commands
    {
      /// <summary>
      /// In this stub Commands.Add throws NotImplementedException, unlike Visual Studio, where it
      /// adds a command.
      /// </summary>
      public void Add(string @Guid, int @ID, ref object @Control) { throw new NotImplementedException(); }
      public void CommandInfo(object @CommandBarControl, out string @Guid, out int @ID) { throw new NotImplementedException(); }
    }

    public partial class Command
    {
    }

    public partial class AddIn
    {
      public EnvDTE.AddIns Collection { get { throw new NotImplementedException(); } }
    }

    public partial class Windows
    {
      public EnvDTE.Window CreateToolWindow(EnvDTE.AddIn @AddInInst, string @ProgID, string @Caption, string @GuidPosition, ref object @DocObj) { throw new NotImplementedException(); }
      public EnvDTE.Window CreateLinkedWindowFrame(EnvDTE.Window @Window1, EnvDTE.Window @Window2, EnvDTE.vsLinkedWindowType @Link) { throw new NotImplementedException(); }
    }

    public partial class Window
    {
      /// <summary>
      /// Every member of Window here throws NotImplementedException in this stub, unlike Visual
      /// Studio, where SetFocus moves the focus to the window and Left, Top, Width and Height read
      /// and set its place and size.
      /// </summary>
      public void SetFocus() { throw new NotImplementedException(); }
      public void SetKind(EnvDTE.vsWindowType @eKind) { throw new NotImplementedException(); }
      public void Detach() { throw new NotImplementedException(); }
      public void Attach(System.IntPtr @lWindowHandle) { throw new NotImplementedException(); }
      public void SetSelectionContainer(ref object[] @Objects) { throw new NotImplementedException(); }
      public void SetTabPicture(object @Picture) { throw new NotImplementedException(); }
      public int Left { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public int Top { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public int Width { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public int Height { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.vsWindowState WindowState { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.LinkedWindows LinkedWindows { get { throw new NotImplementedException(); } }
      public EnvDTE.Window LinkedWindowFrame { get { throw new NotImplementedException(); } }
      public object get_DocumentData(string @bstrWhichData) { throw new NotImplementedException(); }
      public EnvDTE.ProjectItem ProjectItem { get { throw new NotImplementedException(); } }
      public EnvDTE.Project Project { get { throw new NotImplementedException(); } }
      public object Selection { get { throw new NotImplementedException(); } }
      public bool Linkable { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public bool IsFloating { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public bool AutoHides { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.ContextAttributes ContextAttributes { get { throw new NotImplementedException(); } }
    }

    public partial class Solution
    {
      /// <summary>
      /// In this stub SaveAs and IsDirty throw NotImplementedException, unlike Visual Studio, where
      /// SaveAs saves the solution under the given file name and IsDirty tells whether it has
      /// unsaved changes.
      /// </summary>
      public void SaveAs(string @FileName) { throw new NotImplementedException(); }
      public EnvDTE.Project AddFromTemplate(string @FileName, string @Destination, string @ProjectName, bool @Exclusive) { throw new NotImplementedException(); }
      public string ProjectItemsTemplatePath(string @ProjectKind) { throw new NotImplementedException(); }
      public EnvDTE.Properties Properties { get { throw new NotImplementedException(); } }
      public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public string get_TemplatePath(string @ProjectType) { throw new NotImplementedException(); }
      public EnvDTE.AddIns AddIns { get { throw new NotImplementedException(); } }
      public object get_Extender(string @ExtenderName) { throw new NotImplementedException(); }
      public object ExtenderNames { get { throw new NotImplementedException(); } }
      public string ExtenderCATID { get { throw new NotImplementedException(); } }
      public EnvDTE.SolutionBuild SolutionBuild { get { throw new NotImplementedException(); } }
    }

    public partial class Projects
    {
      public EnvDTE.Properties Properties { get { throw new NotImplementedException(); } }
    }

    public partial class Project
    {
      /// <summary>
      /// In this stub Save, SaveAs and Delete throw NotImplementedException, unlike Visual Studio,
      /// where they save or remove the project.
      /// </summary>
      public void SaveAs(string @NewFileName) { throw new NotImplementedException(); }
      public void Save(string @FileName) { throw new NotImplementedException(); }
      public void Delete() { throw new NotImplementedException(); }
      public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.Properties Properties { get { throw new NotImplementedException(); } }
      public object get_Extender(string @ExtenderName) { throw new NotImplementedException(); }
      public object ExtenderNames { get { throw new NotImplementedException(); } }
      public string ExtenderCATID { get { throw new NotImplementedException(); } }
      public EnvDTE.Globals Globals { get { throw new NotImplementedException(); } }
      public EnvDTE.CodeModel CodeModel { get { throw new NotImplementedException(); } }
    }

    public partial class ProjectItems
    {
      public EnvDTE.ProjectItem AddFromTemplate(string @FileName, string @Name) { throw new NotImplementedException(); }
      public EnvDTE.ProjectItem AddFromDirectory(string @Directory) { throw new NotImplementedException(); }
      public EnvDTE.ProjectItem AddFromFileCopy(string @FilePath) { throw new NotImplementedException(); }
    }

    public partial class ProjectItem
    {
      /// <summary>
      /// In this stub each member of ProjectItem here throws NotImplementedException, unlike Visual
      /// Studio, where SaveAs and Save write the item to disk.
      /// </summary>
      public bool SaveAs(string @NewFileName) { throw new NotImplementedException(); }
      public void ExpandView() { throw new NotImplementedException(); }
      public void Save(string @FileName) { throw new NotImplementedException(); }
      public void Delete() { throw new NotImplementedException(); }
      public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.Properties Properties { get { throw new NotImplementedException(); } }
      public object get_Extender(string @ExtenderName) { throw new NotImplementedException(); }
      public object ExtenderNames { get { throw new NotImplementedException(); } }
      public string ExtenderCATID { get { throw new NotImplementedException(); } }
      public EnvDTE.ConfigurationManager ConfigurationManager { get { throw new NotImplementedException(); } }
    }

    public partial class Globals
    {
    }

    public partial class Events
    {
      /// <summary>
      /// Each event source here throws NotImplementedException in this stub, unlike Visual Studio,
      /// which hands back an event object that handlers can be attached to.
      /// </summary>
      public EnvDTE.CommandBarEvents get_CommandBarEvents(object @CommandBarControl) { throw new NotImplementedException(); }
      public EnvDTE.SelectionEvents SelectionEvents { get { throw new NotImplementedException(); } }
      public EnvDTE.WindowEvents get_WindowEvents(EnvDTE.Window @WindowFilter) { throw new NotImplementedException(); }
      public EnvDTE.OutputWindowEvents get_OutputWindowEvents(string @Pane) { throw new NotImplementedException(); }
      public EnvDTE.FindEvents FindEvents { get { throw new NotImplementedException(); } }
      public EnvDTE.TaskListEvents get_TaskListEvents(string @Filter) { throw new NotImplementedException(); }
      public EnvDTE.DTEEvents DTEEvents { get { throw new NotImplementedException(); } }
      public EnvDTE.DocumentEvents get_DocumentEvents(EnvDTE.Document @Document) { throw new NotImplementedException(); }
      public EnvDTE.ProjectItemsEvents SolutionItemsEvents { get { throw new NotImplementedException(); } }
      public EnvDTE.ProjectItemsEvents MiscFilesEvents { get { throw new NotImplementedException(); } }
      public EnvDTE.DebuggerEvents DebuggerEvents { get { throw new NotImplementedException(); } }
    }

    public partial class CommandEvents
    {
    }

    public partial class BuildEvents
    {
    }

    public partial class SolutionEvents
    {
    }

    public partial class SelectedItems
    {
      public EnvDTE.SelectionContainer SelectionContainer { get { throw new NotImplementedException(); } }
    }

    public partial class SelectedItem
    {
      public short InfoCount { get { throw new NotImplementedException(); } }
      public object get_Info(short @Index) { throw new NotImplementedException(); }
    }

    public partial class OutputWindow
    {
      public EnvDTE.OutputWindowPane ActivePane { get { throw new NotImplementedException(); } }
    }

    public partial class OutputWindowPanes
    {
    }

    public partial class OutputWindowPane
    {
      public void ForceItemsToTaskList() { throw new NotImplementedException(); }
      public void OutputTaskItemString(string @Text, EnvDTE.vsTaskPriority @Priority, string @SubCategory, EnvDTE.vsTaskIcon @Icon, string @FileName, int @Line, string @Description, bool @Force) { throw new NotImplementedException(); }
      public EnvDTE.TextDocument TextDocument { get { throw new NotImplementedException(); } }
    }

    public partial class StatusBar
    {
      public void Animate(bool @On, object @AnimationType) { throw new NotImplementedException(); }
      /// <summary>
      /// In this stub Progress throws NotImplementedException, unlike Visual Studio, where it shows
      /// or clears a progress meter on the status bar.
      /// </summary>
      public void Progress(bool @InProgress, string @Label, int @AmountCompleted, int @Total) { throw new NotImplementedException(); }
      public void SetXYWidthHeight(int @X, int @Y, int @Width, int @Height) { throw new NotImplementedException(); }
      public void SetLineColumnCharacter(int @Line, int @Column, int @Character) { throw new NotImplementedException(); }
      public bool ShowTextUpdates(bool @TextUpdates) { throw new NotImplementedException(); }
    }

    public partial class UndoContext
    {
      /// <summary>
      /// In this stub SetAborted throws NotImplementedException, unlike Visual Studio, where it
      /// marks the open undo context as aborted.
      /// </summary>
      public void SetAborted() { throw new NotImplementedException(); }
      public EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
      public EnvDTE.DTE Parent { get { throw new NotImplementedException(); } }
      public bool IsStrict { get { throw new NotImplementedException(); } }
      public bool IsAborted { get { throw new NotImplementedException(); } }
    }

    public partial class ConfigurationManager
    {
      public EnvDTE.Configurations AddConfigurationRow(string @NewName, string @ExistingName, bool @Propagate) { throw new NotImplementedException(); }
      public EnvDTE.Configurations AddPlatform(string @NewName, string @ExistingName, bool @Propagate) { throw new NotImplementedException(); }
      public EnvDTE.Configurations ConfigurationRow(string @Name) { throw new NotImplementedException(); }
      public void DeleteConfigurationRow(string @Name) { throw new NotImplementedException(); }
      public void DeletePlatform(string @Name) { throw new NotImplementedException(); }
      /// <summary>
      /// In this stub GetEnumerator and Count throw NotImplementedException, unlike Visual Studio,
      /// where they walk and count the configurations.
      /// </summary>
      public System.Collections.IEnumerator GetEnumerator() { throw new NotImplementedException(); }
      public EnvDTE.Configuration Item(object @index, string @Platform) { throw new NotImplementedException(); }
      public EnvDTE.Configurations Platform(string @Name) { throw new NotImplementedException(); }
      public object ConfigurationRowNames { get { throw new NotImplementedException(); } }
      public int Count { get { throw new NotImplementedException(); } }
      public EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
      public object Parent { get { throw new NotImplementedException(); } }
      public object PlatformNames { get { throw new NotImplementedException(); } }
      public object SupportedPlatforms { get { throw new NotImplementedException(); } }
    }

    public partial class Configuration
    {
      public EnvDTE.ConfigurationManager Collection { get { throw new NotImplementedException(); } }
      public string ConfigurationName { get { throw new NotImplementedException(); } }
      public EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
      public object get_Extender(string @ExtenderName) { throw new NotImplementedException(); }
      public string ExtenderCATID { get { throw new NotImplementedException(); } }
      public object ExtenderNames { get { throw new NotImplementedException(); } }
      public bool IsBuildable { get { throw new NotImplementedException(); } }
      public bool IsDeployable { get { throw new NotImplementedException(); } }
      public bool IsRunable { get { throw new NotImplementedException(); } }
      public object Object { get { throw new NotImplementedException(); } }
      public object Owner { get { throw new NotImplementedException(); } }
      public string PlatformName { get { throw new NotImplementedException(); } }
      public EnvDTE.Properties Properties { get { throw new NotImplementedException(); } }
      public EnvDTE.vsConfigurationType Type { get { throw new NotImplementedException(); } }
    }

    public partial class OutputGroups
    {
      public EnvDTE.OutputGroup Item(object @index) { throw new NotImplementedException(); }
      public EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
      public EnvDTE.Configuration Parent { get { throw new NotImplementedException(); } }
    }

    public partial class OutputGroup
    {
      public EnvDTE.OutputGroups Collection { get { throw new NotImplementedException(); } }
      public string Description { get { throw new NotImplementedException(); } }
      public string DisplayName { get { throw new NotImplementedException(); } }
      public EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
      public object FileNames { get { throw new NotImplementedException(); } }
    }

    public partial class Debugger
    {
      /// <summary>
      /// Each member of Debugger here throws NotImplementedException in this stub, unlike Visual
      /// Studio, where Go starts or resumes the debugged program and Stop ends debugging.
      /// </summary>
      public void Break(bool @WaitForBreakMode) { throw new NotImplementedException(); }
      public void DetachAll() { throw new NotImplementedException(); }
      public void ExecuteStatement(string @Statement, int @Timeout, bool @TreatAsExpression) { throw new NotImplementedException(); }
      public EnvDTE.Expression GetExpression(string @ExpressionText, bool @UseAutoExpandRules, int @Timeout) { throw new NotImplementedException(); }
      public void Go(bool @WaitForBreakOrEnd) { throw new NotImplementedException(); }
      public void RunToCursor(bool @WaitForBreakOrEnd) { throw new NotImplementedException(); }
      public void SetNextStatement() { throw new NotImplementedException(); }
      public void StepInto(bool @WaitForBreakOrEnd) { throw new NotImplementedException(); }
      public void StepOut(bool @WaitForBreakOrEnd) { throw new NotImplementedException(); }
      public void StepOver(bool @WaitForBreakOrEnd) { throw new NotImplementedException(); }
      public void Stop(bool @WaitForDesignMode) { throw new NotImplementedException(); }
      public void TerminateAll() { throw new NotImplementedException(); }
      public EnvDTE.Breakpoints AllBreakpointsLastHit { get { throw new NotImplementedException(); } }
      public EnvDTE.Breakpoint BreakpointLastHit { get { throw new NotImplementedException(); } }
      public EnvDTE.Breakpoints Breakpoints { get { throw new NotImplementedException(); } }
      public EnvDTE.dbgDebugMode CurrentMode { get { throw new NotImplementedException(); } }
      public EnvDTE.Process CurrentProcess { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.Program CurrentProgram { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.StackFrame CurrentStackFrame { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.Thread CurrentThread { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.Processes DebuggedProcesses { get { throw new NotImplementedException(); } }
      public EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
      public bool HexDisplayMode { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public bool HexInputMode { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
      public EnvDTE.Languages Languages { get { throw new NotImplementedException(); } }
      public EnvDTE.dbgEventReason LastBreakReason { get { throw new NotImplementedException(); } }
      public EnvDTE.DTE Parent { get { throw new NotImplementedException(); } }
    }

    public partial class Processes
    {
      public EnvDTE.Process Item(object @index) { throw new NotImplementedException(); }
      public EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
      public EnvDTE.Debugger Parent { get { throw new NotImplementedException(); } }
    }

    public partial class Process
    {
      /// <summary>
      /// In this stub Break, Detach and Terminate throw NotImplementedException, unlike Visual
      /// Studio, where they act on the debugged process.
      /// </summary>
      public void Break(bool @WaitForBreakMode) { throw new NotImplementedException(); }
      public void Detach(bool @WaitForBreakOrEnd) { throw new NotImplementedException(); }
      public void Terminate(bool @WaitForBreakOrEnd) { throw new NotImplementedException(); }
      public EnvDTE.Processes Collection { get { throw new NotImplementedException(); } }
      public EnvDTE.DTE DTE { get { throw new NotImplementedException(); } }
      public string Name { get { throw new NotImplementedException(); } }
      public EnvDTE.Debugger Parent { get { throw new NotImplementedException(); } }
      public EnvDTE.Programs Programs { get { throw new NotImplementedException(); } }
    }
}
