// Part of the Visual Studio stand-in: the members of the editor's, the open documents' and the projects'
// interfaces (Editor.cs, Documents.cs, Hierarchies.cs) that the add-in and its core never call. They exist only
// because the interfaces declare them.
using System;

namespace VisualStudio
{
  public partial class CodeWindow
  {
    /// <summary>
    /// Each IVsCodeWindow member below throws NotImplementedException. Visual Studio's code window
    /// instead carries out the call and returns an HRESULT, for example closing the window or
    /// handing back its caption, secondary view or view class ID.
    /// </summary>
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsCodeWindow.Close() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsCodeWindow.GetEditorCaption(global::Microsoft.VisualStudio.TextManager.Interop.READONLYSTATUS @dwReadOnly, out string @pbstrEditorCaption) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsCodeWindow.GetSecondaryView(out global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView @ppView) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsCodeWindow.GetViewClassID(out global::System.Guid @pclsidView) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsCodeWindow.SetBaseEditorCaption(string[] @pszBaseEditorCaption) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsCodeWindow.SetBuffer(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines @pBuffer) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsCodeWindow.SetViewClassID(ref global::System.Guid @clsidView) { throw new NotImplementedException(); }
  }
  public partial class Document
  {
    /// <summary>
    /// Each EnvDTE.Document member below throws NotImplementedException. In Visual Studio these
    /// properties return the document's kind, language, tab and indent sizes and selection. Methods
    /// such as Undo, Redo, MarkText and ReplaceText act on the document there and report success as
    /// a bool.
    /// </summary>
    string global::EnvDTE.Document.Kind { get { throw new NotImplementedException(); } }
    string global::EnvDTE.Document.Language { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    public object get_Extender(string @ExtenderName) { throw new NotImplementedException(); }
    global::EnvDTE.Documents global::EnvDTE.Document.Collection { get { throw new NotImplementedException(); } }
    global::EnvDTE.Window global::EnvDTE.Document.NewWindow() { throw new NotImplementedException(); }
    global::EnvDTE.Windows global::EnvDTE.Document.Windows { get { throw new NotImplementedException(); } }
    bool global::EnvDTE.Document.MarkText(string @Pattern, int @Flags) { throw new NotImplementedException(); }
    bool global::EnvDTE.Document.Redo() { throw new NotImplementedException(); }
    bool global::EnvDTE.Document.ReplaceText(string @FindText, string @ReplaceText, int @Flags) { throw new NotImplementedException(); }
    bool global::EnvDTE.Document.Undo() { throw new NotImplementedException(); }
    int global::EnvDTE.Document.IndentSize { get { throw new NotImplementedException(); } }
    int global::EnvDTE.Document.TabSize { get { throw new NotImplementedException(); } }
    object global::EnvDTE.Document.ExtenderNames { get { throw new NotImplementedException(); } }
    object global::EnvDTE.Document.Object(string @ModelKind) { throw new NotImplementedException(); }
    object global::EnvDTE.Document.Selection { get { throw new NotImplementedException(); } }
    string global::EnvDTE.Document.ExtenderCATID { get { throw new NotImplementedException(); } }
    string global::EnvDTE.Document.Type { get { throw new NotImplementedException(); } }
    void global::EnvDTE.Document.ClearBookmarks() { throw new NotImplementedException(); }
    void global::EnvDTE.Document.PrintOut() { throw new NotImplementedException(); }
  }
  public partial class DocumentFrame
  {
    /// <summary>
    /// In Visual Studio these IVsWindowFrame members get or set the frame's position, GUID and
    /// other properties and report whether it is on screen, each returning an HRESULT; here each
    /// one throws NotImplementedException instead.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.GetFramePos(global::Microsoft.VisualStudio.Shell.Interop.VSSETFRAMEPOS[] @pdwSFP, out global::System.Guid @pguidRelativeTo, out int @px, out int @py, out int @pcx, out int @pcy) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.GetGuidProperty(int @propid, out global::System.Guid @pguid) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.IsOnScreen(out int @pfOnScreen) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.SetFramePos(global::Microsoft.VisualStudio.Shell.Interop.VSSETFRAMEPOS @dwSFP, ref global::System.Guid @rguidRelativeTo, int @x, int @y, int @cx, int @cy) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.SetGuidProperty(int @propid, ref global::System.Guid @rguid) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.SetProperty(int @propid, object @var) { throw new NotImplementedException(); }
  }
  public partial class ExtensibilityService
  {
    /// <summary>
    /// Each IVsExtensibility member below throws NotImplementedException. The Visual Studio service
    /// instead returns configuration managers, globals objects and text buffers, and it keeps the
    /// automation-function and suppress-UI state that these getters and setters read and change.
    /// </summary>
    global::EnvDTE.ConfigurationManager global::EnvDTE.IVsExtensibility.GetConfigMgr(object @pIVsProject, uint @itemid) { throw new NotImplementedException(); }
    global::EnvDTE.Globals global::EnvDTE.IVsExtensibility.GetGlobalsObject(object @ExtractFrom) { throw new NotImplementedException(); }
    global::EnvDTE.TextBuffer global::EnvDTE.IVsExtensibility.Get_TextBuffer(object @pVsTextStream, global::EnvDTE.IExtensibleObjectSite @pParent) { throw new NotImplementedException(); }
    global::EnvDTE.wizardResult global::EnvDTE.IVsExtensibility.RunWizardFile(string @bstrWizFilename, global::System.IntPtr @hwndOwner, ref object[] @vContextParams) { throw new NotImplementedException(); }
    bool global::EnvDTE.IVsExtensibility.TestForShutdown() { throw new NotImplementedException(); }
    int global::EnvDTE.IVsExtensibility.GetLockCount() { throw new NotImplementedException(); }
    int global::EnvDTE.IVsExtensibility.IsInAutomationFunction() { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.EnterAutomationFunction() { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.ExitAutomationFunction() { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.FireMacroReset() { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.get_Properties(global::EnvDTE.ISupportVSProperties @pParent, object @pdispPropObj, out global::EnvDTE.Properties @ppProperties) { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.GetSuppressUI(ref bool @pOut) { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.GetUserControl(out bool @fUserControl) { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.IsMethodDisabled(ref global::System.Guid @pGUID, int @dispid) { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.LockServer(bool @__MIDL_0010) { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.SetSuppressUI(bool @In) { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.SetUserControl(bool @fUserControl) { throw new NotImplementedException(); }
    void global::EnvDTE.IVsExtensibility.SetUserControlUnlatched(bool @fUserControl) { throw new NotImplementedException(); }
  }
  public partial class Hierarchy
  {
    /// <summary>
    /// These IVsHierarchy members throw NotImplementedException, where a Visual Studio project
    /// hierarchy returns an HRESULT together with its results, such as a cookie from
    /// AdviseHierarchyEvents or the site from GetSite. A caller that reaches them through the
    /// interface gets an exception rather than a failure code.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.AdviseHierarchyEvents(global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchyEvents @pEventSink, out uint @pdwCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.Close() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.GetGuidProperty(uint @itemid, int @propid, out global::System.Guid @pguid) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.GetNestedHierarchy(uint @itemid, ref global::System.Guid @iidHierarchyNested, out global::System.IntPtr @ppHierarchyNested, out uint @pitemidNested) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.GetSite(out global::Microsoft.VisualStudio.OLE.Interop.IServiceProvider @ppSP) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.QueryClose(out int @pfCanClose) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.SetGuidProperty(uint @itemid, int @propid, ref global::System.Guid @rguid) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.SetProperty(uint @itemid, int @propid, object @var) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.SetSite(global::Microsoft.VisualStudio.OLE.Interop.IServiceProvider @psp) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.UnadviseHierarchyEvents(uint @dwCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.Unused0() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.Unused1() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.Unused2() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.Unused3() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy.Unused4() { throw new NotImplementedException(); }
    /// <summary>
    /// The IVsUIHierarchy members repeat the IVsHierarchy ones and also throw for ExecCommand and
    /// QueryStatusCommand, which a Visual Studio hierarchy answers by running the command or by
    /// reporting command status.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.AdviseHierarchyEvents(global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchyEvents @pEventSink, out uint @pdwCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.Close() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.ExecCommand(uint @itemid, ref global::System.Guid @pguidCmdGroup, uint @nCmdID, uint @nCmdexecopt, global::System.IntPtr @pvaIn, global::System.IntPtr @pvaOut) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.GetGuidProperty(uint @itemid, int @propid, out global::System.Guid @pguid) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.GetNestedHierarchy(uint @itemid, ref global::System.Guid @iidHierarchyNested, out global::System.IntPtr @ppHierarchyNested, out uint @pitemidNested) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.GetSite(out global::Microsoft.VisualStudio.OLE.Interop.IServiceProvider @ppSP) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.QueryClose(out int @pfCanClose) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.QueryStatusCommand(uint @itemid, ref global::System.Guid @pguidCmdGroup, uint @cCmds, global::Microsoft.VisualStudio.OLE.Interop.OLECMD[] @prgCmds, global::System.IntPtr @pCmdText) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.SetGuidProperty(uint @itemid, int @propid, ref global::System.Guid @rguid) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.SetProperty(uint @itemid, int @propid, object @var) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.SetSite(global::Microsoft.VisualStudio.OLE.Interop.IServiceProvider @psp) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.UnadviseHierarchyEvents(uint @dwCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.Unused0() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.Unused1() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.Unused2() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.Unused3() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy.Unused4() { throw new NotImplementedException(); }
  }
  public partial class LangProject
  {
    /// <summary>
    /// These VSProject members throw NotImplementedException. A Visual Studio language project
    /// instead adds web references, copies the project, runs Exec commands, generates key pair
    /// files and exposes its BuildManager, Imports and template path.
    /// </summary>
    global::EnvDTE.ProjectItem global::VSLangProj.VSProject.AddWebReference(string @bstrUrl) { throw new NotImplementedException(); }
    global::EnvDTE.ProjectItem global::VSLangProj.VSProject.CreateWebReferencesFolder() { throw new NotImplementedException(); }
    global::EnvDTE.ProjectItem global::VSLangProj.VSProject.WebReferencesFolder { get { throw new NotImplementedException(); } }
    bool global::VSLangProj.VSProject.WorkOffline { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    string global::VSLangProj.VSProject.GetUniqueFilename(object @pDispatch, string @bstrRoot, string @bstrDesiredExt) { throw new NotImplementedException(); }
    string global::VSLangProj.VSProject.TemplatePath { get { throw new NotImplementedException(); } }
    global::VSLangProj.BuildManager global::VSLangProj.VSProject.BuildManager { get { throw new NotImplementedException(); } }
    global::VSLangProj.Imports global::VSLangProj.VSProject.Imports { get { throw new NotImplementedException(); } }
    void global::VSLangProj.VSProject.CopyProject(string @bstrDestFolder, string @bstrDestUNCPath, global::VSLangProj.prjCopyProjectOption @copyProjectOption, string @bstrUsername, string @bstrPassword) { throw new NotImplementedException(); }
    void global::VSLangProj.VSProject.Exec(global::VSLangProj.prjExecCommand @command, int @bSuppressUI, object @varIn, out object @pVarOut) { throw new NotImplementedException(); }
    void global::VSLangProj.VSProject.GenerateKeyPairFiles(string @strPublicPrivateFile, string @strPublicOnlyFile) { throw new NotImplementedException(); }
    void global::VSLangProj.VSProject.Refresh() { throw new NotImplementedException(); }
  }
  public partial class LangProjectEvents
  {
    /// <summary>
    /// Both event-source properties throw NotImplementedException, whereas a Visual Studio language
    /// project returns objects that raise build manager and imports events.
    /// </summary>
    global::VSLangProj.BuildManagerEvents global::VSLangProj.VSProjectEvents.BuildManagerEvents { get { throw new NotImplementedException(); } }
    global::VSLangProj.ImportsEvents global::VSLangProj.VSProjectEvents.ImportsEvents { get { throw new NotImplementedException(); } }
  }
  public partial class OpenDocument
  {
    /// <summary>
    /// Each IVsUIShellOpenDocument member below throws NotImplementedException. The Visual Studio
    /// service instead opens editors and previewers, reports whether a document is open or belongs
    /// to a project, and maps logical views to physical ones, returning an HRESULT.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.AddStandardPreviewer(string @pszExePath, string @pszDisplayName, int @fUseDDE, string @pszDDEService, string @pszDDETopicOpenURL, string @pszDDEItemOpenURL, string @pszDDETopicActivate, string @pszDDEItemActivate, uint @aspAddPreviewerFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.GetFirstDefaultPreviewer(out string @pbstrDefBrowserPath, out int @pfIsInternalBrowser, out int @pfIsSystemBrowser) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.GetStandardEditorFactory(uint @dwReserved, ref global::System.Guid @pguidEditorType, string @pszMkDocument, ref global::System.Guid @rguidLogicalView, out string @pbstrPhysicalView, out global::Microsoft.VisualStudio.Shell.Interop.IVsEditorFactory @ppEF) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.InitializeEditorInstance(uint @grfIEI, global::System.IntPtr @punkDocView, global::System.IntPtr @punkDocData, string @pszMkDocument, ref global::System.Guid @rguidEditorType, string @pszPhysicalView, ref global::System.Guid @rguidLogicalView, string @pszOwnerCaption, string @pszEditorCaption, global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy @pHier, uint @itemid, global::System.IntPtr @punkDocDataExisting, global::Microsoft.VisualStudio.OLE.Interop.IServiceProvider @pSPHierContext, ref global::System.Guid @rguidCmdUI, out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.IsDocumentInAProject(string @pszMkDocument, out global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy @ppUIH, out uint @pitemid, out global::Microsoft.VisualStudio.OLE.Interop.IServiceProvider @ppSP, out int @pDocInProj) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.IsDocumentOpen(global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy @pHierCaller, uint @itemidCaller, string @pszMkDocument, ref global::System.Guid @rguidLogicalView, uint @grfIDO, out global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy @ppHierOpen, uint[] @pitemidOpen, out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame, out int @pfOpen) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.IsSpecificDocumentViewOpen(global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy @pHierCaller, uint @itemidCaller, string @pszMkDocument, ref global::System.Guid @rguidEditorType, string @pszPhysicalView, uint @grfIDO, out global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy @ppHierOpen, out uint @pitemidOpen, out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame, out int @pfOpen) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.MapLogicalView(ref global::System.Guid @rguidEditorType, ref global::System.Guid @rguidLogicalView, out string @pbstrPhysicalView) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.OpenCopyOfStandardEditor(global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @pWindowFrame, ref global::System.Guid @rguidLogicalView, out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppNewWindowFrame) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.OpenDocumentViaProjectWithSpecific(string @pszMkDocument, uint @grfEditorFlags, ref global::System.Guid @rguidEditorType, string @pszPhysicalView, ref global::System.Guid @rguidLogicalView, out global::Microsoft.VisualStudio.OLE.Interop.IServiceProvider @ppSP, out global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy @ppHier, out uint @pitemid, out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.OpenSpecificEditor(uint @grfOpenSpecific, string @pszMkDocument, ref global::System.Guid @rguidEditorType, string @pszPhysicalView, ref global::System.Guid @rguidLogicalView, string @pszOwnerCaption, global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy @pHier, uint @itemid, global::System.IntPtr @punkDocDataExisting, global::Microsoft.VisualStudio.OLE.Interop.IServiceProvider @pSPHierContext, out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.OpenStandardEditor(uint @grfOpenStandard, string @pszMkDocument, ref global::System.Guid @rguidLogicalView, string @pszOwnerCaption, global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy @pHier, uint @itemid, global::System.IntPtr @punkDocDataExisting, global::Microsoft.VisualStudio.OLE.Interop.IServiceProvider @psp, out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.OpenStandardPreviewer(uint @ospOpenDocPreviewer, string @pszURL, global::Microsoft.VisualStudio.Shell.Interop.VSPREVIEWRESOLUTION @resolution, uint @dwReserved) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument.SearchProjectsForRelativePath(uint @grfRPS, string @pszRelPath, string[] @pbstrAbsPath) { throw new NotImplementedException(); }
  }
  public partial class Reference
  {
    /// <summary>
    /// These Reference members throw NotImplementedException. A Visual Studio reference instead
    /// reports its version numbers, culture, public key token, strong-name status and CopyLocal
    /// setting, and its Remove method takes the reference out of the project.
    /// </summary>
    public object get_Extender(string @ExtenderName) { throw new NotImplementedException(); }
    bool global::VSLangProj.Reference.CopyLocal { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    bool global::VSLangProj.Reference.StrongName { get { throw new NotImplementedException(); } }
    int global::VSLangProj.Reference.BuildNumber { get { throw new NotImplementedException(); } }
    int global::VSLangProj.Reference.MajorVersion { get { throw new NotImplementedException(); } }
    int global::VSLangProj.Reference.MinorVersion { get { throw new NotImplementedException(); } }
    int global::VSLangProj.Reference.RevisionNumber { get { throw new NotImplementedException(); } }
    object global::VSLangProj.Reference.ExtenderNames { get { throw new NotImplementedException(); } }
    string global::VSLangProj.Reference.Culture { get { throw new NotImplementedException(); } }
    string global::VSLangProj.Reference.Description { get { throw new NotImplementedException(); } }
    string global::VSLangProj.Reference.ExtenderCATID { get { throw new NotImplementedException(); } }
    string global::VSLangProj.Reference.PublicKeyToken { get { throw new NotImplementedException(); } }
    string global::VSLangProj.Reference.Version { get { throw new NotImplementedException(); } }
    void global::VSLangProj.Reference.Remove() { throw new NotImplementedException(); }
  }
  public partial class References
  {
    /// <summary>
    /// Each References method here throws NotImplementedException, whereas in Visual Studio Add,
    /// AddActiveX and AddProject add a reference to the project and return it, and Find looks one
    /// up by identity.
    /// </summary>
    global::VSLangProj.Reference global::VSLangProj.References.Add(string @bstrPath) { throw new NotImplementedException(); }
    global::VSLangProj.Reference global::VSLangProj.References.AddActiveX(string @bstrTypeLibGuid, int @lMajorVer, int @lMinorVer, int @lLocaleId, string @bstrWrapperTool) { throw new NotImplementedException(); }
    global::VSLangProj.Reference global::VSLangProj.References.AddProject(global::EnvDTE.Project @pProject) { throw new NotImplementedException(); }
    global::VSLangProj.Reference global::VSLangProj.References.Find(string @bstrIdentity) { throw new NotImplementedException(); }
  }
  public partial class TextBuffer
  {
    /// <summary>
    /// TextBuffer throws NotImplementedException for each IVsTextBuffer, IVsTextLines and
    /// IVsTextStream member below. Visual Studio's buffer instead returns its undo manager, reloads
    /// text, creates markers, edit points and text points, and copies line or stream text, all
    /// reported through an HRESULT.
    /// </summary>
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.GetUndoManager(out global::Microsoft.VisualStudio.OLE.Interop.IOleUndoManager @ppUndoManager) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reload(int @fUndoable) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reserved1() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reserved10() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reserved2() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reserved3() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reserved4() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reserved5() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reserved6() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reserved7() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reserved8() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer.Reserved9() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.AdviseTextLinesEvents(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLinesEvents @pSink, out uint @pdwCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.CanReplaceLines(int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, int @iNewLen) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.CopyLineText(int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, global::System.IntPtr @pszBuf, ref int @pcchBuf) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.CreateEditPoint(int @iLine, int @iIndex, out object @ppEditPoint) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.CreateLineMarker(int @iMarkerType, int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, global::Microsoft.VisualStudio.TextManager.Interop.IVsTextMarkerClient @pClient, global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLineMarker[] @ppMarker) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.CreateTextPoint(int @iLine, int @iIndex, out object @ppTextPoint) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.EnumMarkers(int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, int @iMarkerType, uint @dwFlags, out global::Microsoft.VisualStudio.TextManager.Interop.IVsEnumLineMarkers @ppEnum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.FindMarkerByLineIndex(int @iMarkerType, int @iStartingLine, int @iStartingIndex, uint @dwFlags, out global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLineMarker @ppMarker) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.GetLineData(int @iLine, global::Microsoft.VisualStudio.TextManager.Interop.LINEDATA[] @pLineData, global::Microsoft.VisualStudio.TextManager.Interop.MARKERDATA[] @pMarkerData) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.GetLineDataEx(uint @dwFlags, int @iLine, int @iStartIndex, int @iEndIndex, global::Microsoft.VisualStudio.TextManager.Interop.LINEDATAEX[] @pLineData, global::Microsoft.VisualStudio.TextManager.Interop.MARKERDATA[] @pMarkerData) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.GetMarkerData(int @iTopLine, int @iBottomLine, global::Microsoft.VisualStudio.TextManager.Interop.MARKERDATA[] @pMarkerData) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.GetPairExtents(global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pSpanIn, global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pSpanOut) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.GetUndoManager(out global::Microsoft.VisualStudio.OLE.Interop.IOleUndoManager @ppUndoManager) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.IVsTextLinesReserved1(int @iLine, global::Microsoft.VisualStudio.TextManager.Interop.LINEDATA[] @pLineData, int @fAttributes) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.ReleaseLineData(global::Microsoft.VisualStudio.TextManager.Interop.LINEDATA[] @pLineData) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.ReleaseLineDataEx(global::Microsoft.VisualStudio.TextManager.Interop.LINEDATAEX[] @pLineData) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.ReleaseMarkerData(global::Microsoft.VisualStudio.TextManager.Interop.MARKERDATA[] @pMarkerData) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reload(int @fUndoable) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.ReloadLines(int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, global::System.IntPtr @pszText, int @iNewLen, global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pChangedSpan) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.ReplaceLinesEx(uint @dwFlags, int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, global::System.IntPtr @pszText, int @iNewLen, global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pChangedSpan) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reserved1() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reserved10() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reserved2() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reserved3() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reserved4() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reserved5() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reserved6() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reserved7() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reserved8() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.Reserved9() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines.UnadviseTextLinesEvents(uint @dwCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.CanReplaceStream(int @iPos, int @iOldLen, int @iNewLen) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.CreateEditPoint(int @iPosition, out object @ppEditPoint) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.CreateTextPoint(int @iPosition, out object @ppTextPoint) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.EnumMarkers(int @iPos, int @iLen, int @iMarkerType, uint @dwFlags, out global::Microsoft.VisualStudio.TextManager.Interop.IVsEnumStreamMarkers @ppEnum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.FindMarkerByPosition(int @iMarkerType, int @iStartingPos, uint @dwFlags, out global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStreamMarker @ppMarker) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.GetStream(int @iPos, int @iLength, global::System.IntPtr @pszDest) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.GetUndoManager(out global::Microsoft.VisualStudio.OLE.Interop.IOleUndoManager @ppUndoManager) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reload(int @fUndoable) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.ReloadStream(int @iPos, int @iOldLen, global::System.IntPtr @pszText, int @iNewLen) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reserved1() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reserved10() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reserved2() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reserved3() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reserved4() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reserved5() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reserved6() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reserved7() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reserved8() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStream.Reserved9() { throw new NotImplementedException(); }
    /// <summary>
    /// EnumConnectionPoints throws here, whereas a Visual Studio text buffer hands back an
    /// enumerator over its connection points.
    /// </summary>
    void global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer.EnumConnectionPoints(out global::System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints @ppEnum) { throw new NotImplementedException(); }
  }
  public partial class TextMarker
  {
    /// <summary>
    /// TextMarker's IVsTextMarker and IVsTextStreamMarker members throw NotImplementedException. A
    /// Visual Studio marker instead draws its glyph, runs and describes its marker commands,
    /// reports its priority index and detaches its client.
    /// </summary>
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextMarker.DrawGlyph(global::System.IntPtr @hdc, global::Microsoft.VisualStudio.OLE.Interop.RECT[] @pRect) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextMarker.ExecMarkerCommand(int @iItem) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextMarker.GetMarkerCommandInfo(int @iItem, string[] @pbstrText, uint[] @pcmdf) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextMarker.GetPriorityIndex(out int @piPriorityIndex) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextMarker.UnadviseClient() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStreamMarker.DrawGlyph(global::System.IntPtr @hdc, global::Microsoft.VisualStudio.OLE.Interop.RECT[] @pRect) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStreamMarker.ExecMarkerCommand(int @iItem) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStreamMarker.GetMarkerCommandInfo(int @iItem, string[] @pbstrText, uint[] @pcmdf) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStreamMarker.GetPriorityIndex(out int @piPriorityIndex) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextStreamMarker.UnadviseClient() { throw new NotImplementedException(); }
  }
  public partial class TextView
  {
    /// <summary>
    /// TextView throws NotImplementedException for GetSelectionMode and for the IVsFindTarget,
    /// IVsLayeredTextView and IVsTextLayer members below. Visual Studio's text view instead runs
    /// find and replace, maps coordinates between text layers and returns its selection mode.
    /// </summary>
    global::Microsoft.VisualStudio.TextManager.Interop.TextSelMode global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.GetSelectionMode() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.Find(string @pszSearch, uint @grfOptions, int @fResetStartPoint, global::Microsoft.VisualStudio.TextManager.Interop.IVsFindHelper @pHelper, out uint @pResult) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.GetCapabilities(bool[] @pfImage, uint[] @pgrfOptions) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.GetCurrentSpan(global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pts) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.GetFindState(out object @ppunk) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.GetMatchRect(global::Microsoft.VisualStudio.OLE.Interop.RECT[] @prc) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.GetSearchImage(uint @grfOptions, global::Microsoft.VisualStudio.TextManager.Interop.IVsTextSpanSet[] @ppSpans, out global::Microsoft.VisualStudio.TextManager.Interop.IVsTextImage @ppTextImage) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.MarkSpan(global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pts) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.NavigateTo(global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pts) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.NotifyFindTarget(uint @notification) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.Replace(string @pszSearch, string @pszReplace, uint @grfOptions, int @fResetStartPoint, global::Microsoft.VisualStudio.TextManager.Interop.IVsFindHelper @pHelper, out int @pfReplaced) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsFindTarget.SetFindState(object @pUnk) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsLayeredTextView.GetRelativeSelectionState(uint @dwFlags, global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer @pReferenceLayer, global::Microsoft.VisualStudio.TextManager.Interop.SELECTIONSTATE[] @pSelState) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsLayeredTextView.GetSelectedAtom(uint @dwFlags, out object @ppunkAtom) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsLayeredTextView.SetRelativeSelectionState(uint @dwFlags, global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer @pReferenceLayer, global::Microsoft.VisualStudio.TextManager.Interop.SELECTIONSTATE[] @pSelState) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.CanReplaceLines(int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, int @iNewLen) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.CopyLineText(int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, global::System.IntPtr @pszBuf, ref int @pcchBuf) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.CreateTrackingPoint(int @iLine, int @iIndex, out global::Microsoft.VisualStudio.TextManager.Interop.IVsTextTrackingPoint @ppMarker) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.DeeperLayerLineIndexToLocal(uint @dwFlags, global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer @pTargetLayer, int @iLayerLine, int @iLayerIndex, out int @piLocalLine, out int @piLocalIndex) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.EnumLayerMarkers(int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, int @iMarkerType, uint @dwFlags, out global::Microsoft.VisualStudio.TextManager.Interop.IVsEnumLayerMarkers @ppEnum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.GetLineDataEx(uint @dwFlags, int @iLine, int @iStartIndex, int @iEndIndex, global::Microsoft.VisualStudio.TextManager.Interop.LINEDATAEX[] @pLineData, global::Microsoft.VisualStudio.TextManager.Interop.MARKERDATA[] @pMarkerData) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.GetMarkerData(int @iTopLine, int @iBottomLine, global::Microsoft.VisualStudio.TextManager.Interop.MARKERDATA[] @pMarkerData) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.LocalLineIndexToDeeperLayer(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer @pTargetLayer, int @iLocalLine, int @iLocalIndex, out int @piTargetLine, out int @piTargetIndex) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.LockBufferEx(uint @dwFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.MapLocalSpansToTextOriginatingLayer(uint @dwFlags, global::Microsoft.VisualStudio.TextManager.Interop.IVsEnumTextSpans @pLocalSpanEnum, out global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer @ppTargetLayer, out global::Microsoft.VisualStudio.TextManager.Interop.IVsEnumTextSpans @ppTargetSpanEnum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.ReleaseLineDataEx(global::Microsoft.VisualStudio.TextManager.Interop.LINEDATAEX[] @pLineData) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.ReleaseMarkerData(global::Microsoft.VisualStudio.TextManager.Interop.MARKERDATA[] @pMarkerData) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.ReplaceLines(int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, global::System.IntPtr @pszText, int @iNewLen, global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pChangedSpan) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.ReplaceLinesEx(uint @dwFlags, int @iStartLine, int @iStartIndex, int @iEndLine, int @iEndIndex, global::System.IntPtr @pszText, int @iNewLen, global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pChangedSpan) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLayer.UnlockBufferEx(uint @dwFlags) { throw new NotImplementedException(); }
    /// <summary>
    /// These IVsTextView members also throw. Visual Studio's view instead positions the caret,
    /// scrolls spans into view, returns the selection span and text, and sets its buffer.
    /// </summary>
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.CenterColumns(int @iLine, int @iLeftCol, int @iColCount) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.ClearSelection(int @fMoveToAnchor) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.EnsureSpanVisible(global::Microsoft.VisualStudio.TextManager.Interop.TextSpan @span) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.GetSelectionDataObject(out global::Microsoft.VisualStudio.OLE.Interop.IDataObject @ppIDataObject) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.GetSelectionSpan(global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pSpan) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.GetTextStream(int @iTopLine, int @iTopCol, int @iBottomLine, int @iBottomCol, out string @pbstrText) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.GetWordExtent(int @iLine, int @iCol, uint @dwFlags, global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @pSpan) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.HighlightMatchingBrace(uint @dwFlags, uint @cSpans, global::Microsoft.VisualStudio.TextManager.Interop.TextSpan[] @rgBaseSpans) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.Initialize(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines @pBuffer, global::System.IntPtr @hwndParent, uint @InitFlags, global::Microsoft.VisualStudio.TextManager.Interop.INITVIEW[] @pInitView) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.PositionCaretForEditing(int @iLine, int @cIndentLevels) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.RestrictViewRange(int @iMinLine, int @iMaxLine, global::Microsoft.VisualStudio.TextManager.Interop.IVsViewRangeClient @pClient) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.SetBuffer(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextLines @pBuffer) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.SetSelectionMode(global::Microsoft.VisualStudio.TextManager.Interop.TextSelMode @iSelMode) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.UpdateCompletionStatus(global::Microsoft.VisualStudio.TextManager.Interop.IVsCompletionSet @pCompSet, uint @dwFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.UpdateTipWindow(global::Microsoft.VisualStudio.TextManager.Interop.IVsTipWindow @pTipWindow, uint @dwFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextView.UpdateViewFrameCaption() { throw new NotImplementedException(); }
    /// <summary>
    /// Like TextBuffer's version, this EnumConnectionPoints throws instead of returning an
    /// enumerator over the view's connection points.
    /// </summary>
    void global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer.EnumConnectionPoints(out global::System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints @ppEnum) { throw new NotImplementedException(); }
  }
}
