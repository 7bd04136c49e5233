// Part of the Visual Studio stand-in: the members of the host's service interfaces (Services.cs) that the
// add-in and its core never call. They exist only because the interfaces declare them.
using System;

namespace VisualStudio
{
  public partial class ConnectionPoint
  {
    /// <summary>
    /// Explicit interface members like this one can be reached only through the interface, not
    /// through a ConnectionPoint reference. Every member below throws NotImplementedException, so
    /// the caller gets an exception instead of a returned HRESULT.
    /// </summary>
    void global::System.Runtime.InteropServices.ComTypes.IConnectionPoint.EnumConnections(out global::System.Runtime.InteropServices.ComTypes.IEnumConnections @ppEnum) { throw new NotImplementedException(); }
  }
  public partial class UIShell
  {
    /// <summary>
    /// In Visual Studio this returns an enumerator over the open tool window frames. In this stub
    /// any caller gets NotImplementedException and never receives an enumerator.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetToolWindowEnum(out global::Microsoft.VisualStudio.Shell.Interop.IEnumWindowFrames @ppenum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetDocumentWindowEnum(out global::Microsoft.VisualStudio.Shell.Interop.IEnumWindowFrames @ppenum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.FindToolWindow(uint @grfFTW, ref global::System.Guid @rguidPersistenceSlot, out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.CreateDocumentWindow(uint @grfCDW, string @pszMkDocument, global::Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy @pUIH, uint @itemid, global::System.IntPtr @punkDocView, global::System.IntPtr @punkDocData, ref global::System.Guid @rguidEditorType, string @pszPhysicalView, ref global::System.Guid @rguidCmdUI, global::Microsoft.VisualStudio.OLE.Interop.IServiceProvider @psp, string @pszOwnerCaption, string @pszEditorCaption, int[] @pfDefaultPosition, out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.SetErrorInfo(int @hr, string @pszDescription, uint @dwReserved, string @pszHelpKeyword, string @pszSource) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.ReportErrorInfo(int @hr) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetDialogOwnerHwnd(out global::System.IntPtr @phwnd) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.EnableModeless(int @fEnable) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.SaveDocDataToFile(global::Microsoft.VisualStudio.Shell.Interop.VSSAVEFLAGS @grfSave, object @pPersistFile, string @pszUntitledPath, out string @pbstrDocumentNew, out int @pfCanceled) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.SetupToolbar(global::System.IntPtr @hwnd, global::Microsoft.VisualStudio.Shell.Interop.IVsToolWindowToolbar @ptwt, out global::Microsoft.VisualStudio.Shell.Interop.IVsToolWindowToolbarHost @pptwth) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.SetForegroundWindow() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.TranslateAcceleratorAsACmd(global::Microsoft.VisualStudio.OLE.Interop.MSG[] @pMsg) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.UpdateCommandUI(int @fImmediateUpdate) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.UpdateDocDataIsDirtyFeedback(uint @docCookie, int @fDirty) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.RefreshPropertyBrowser(int @dispid) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.PostExecCommand(ref global::System.Guid @pguidCmdGroup, uint @nCmdID, uint @nCmdexecopt, ref object @pvaIn) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.ShowContextMenu(uint @dwCompRole, ref global::System.Guid @rclsidActive, int @nMenuId, global::Microsoft.VisualStudio.Shell.Interop.POINTS[] @pos, global::Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget @pCmdTrgtActive) { throw new NotImplementedException(); }
    /// <summary>
    /// Visual Studio shows a modal message box here and writes the pressed button to pnResult. This
    /// stub shows nothing, leaves pnResult unset and throws, so code that asks the user through the
    /// shell cannot run against it.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.ShowMessageBox(uint @dwCompRole, ref global::System.Guid @rclsidComp, string @pszTitle, string @pszText, string @pszHelpFile, uint @dwHelpContextID, global::Microsoft.VisualStudio.Shell.Interop.OLEMSGBUTTON @msgbtn, global::Microsoft.VisualStudio.Shell.Interop.OLEMSGDEFBUTTON @msgdefbtn, global::Microsoft.VisualStudio.Shell.Interop.OLEMSGICON @msgicon, int @fSysAlert, out int @pnResult) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.SetMRUComboText(ref global::System.Guid @pguidCmdGroup, uint @dwCmdID, string @lpszText, int @fAddToList) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.SetToolbarVisibleInFullScreen(global::System.Guid[] @pguidCmdGroup, uint @dwToolbarId, int @fVisibleInFullScreen) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.FindToolWindowEx(uint @grfFTW, ref global::System.Guid @rguidPersistenceSlot, uint @dwToolWinId, out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetAppName(out string @pbstrAppName) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetVSSysColor(global::Microsoft.VisualStudio.Shell.Interop.VSSYSCOLOR @dwSysColIndex, out uint @pdwRGBval) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.SetMRUComboTextW(global::System.Guid[] @pguidCmdGroup, uint @dwCmdID, string @pwszText, int @fAddToList) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.PostSetFocusMenuCommand(ref global::System.Guid @pguidCmdGroup, uint @nCmdID) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetCurrentBFNavigationItem(out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame, out string @pbstrData, out object @ppunk) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.AddNewBFNavigationItem(global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @pWindowFrame, string @bstrData, object @punk, int @fReplaceCurrent) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.OnModeChange(global::Microsoft.VisualStudio.Shell.Interop.DBGMODE @dbgmodeNew) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetErrorInfo(out string @pbstrErrText) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetOpenFileNameViaDlg(global::Microsoft.VisualStudio.Shell.Interop.VSOPENFILENAMEW[] @pOpenFileName) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetSaveFileNameViaDlg(global::Microsoft.VisualStudio.Shell.Interop.VSSAVEFILENAMEW[] @pSaveFileName) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetDirectoryViaBrowseDlg(global::Microsoft.VisualStudio.Shell.Interop.VSBROWSEINFOW[] @pBrowse) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.CenterDialogOnWindow(global::System.IntPtr @hwndDialog, global::System.IntPtr @hwndParent) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetPreviousBFNavigationItem(out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame, out string @pbstrData, out object @ppunk) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetNextBFNavigationItem(out global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame @ppWindowFrame, out string @pbstrData, out object @ppunk) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.GetURLViaDlg(string @pszDlgTitle, string @pszStaticLabel, string @pszHelpTopic, out string @pbstrURL) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.RemoveAdjacentBFNavigationItem(global::Microsoft.VisualStudio.Shell.Interop.RemoveBFDirection @rdDir) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsUIShell.RemoveCurrentNavigationDupes(global::Microsoft.VisualStudio.Shell.Interop.RemoveBFDirection @rdDir) { throw new NotImplementedException(); }
  }
  public partial class ToolWindowFrame
  {
    /// <summary>
    /// Visual Studio reports through the returned HRESULT whether the frame is visible. This stub
    /// throws instead, so visibility checks through IVsWindowFrame fail.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.IsVisible() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.CloseFrame(uint @grfSaveOptions) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.SetFramePos(global::Microsoft.VisualStudio.Shell.Interop.VSSETFRAMEPOS @dwSFP, ref global::System.Guid @rguidRelativeTo, int @x, int @y, int @cx, int @cy) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.GetFramePos(global::Microsoft.VisualStudio.Shell.Interop.VSSETFRAMEPOS[] @pdwSFP, out global::System.Guid @pguidRelativeTo, out int @px, out int @py, out int @pcx, out int @pcy) { throw new NotImplementedException(); }
    /// <summary>
    /// Visual Studio fills pvar with the frame property named by propid. This stub throws for every
    /// propid, including ones the real shell supports.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.GetProperty(int @propid, out object @pvar) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.SetProperty(int @propid, object @var) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.GetGuidProperty(int @propid, out global::System.Guid @pguid) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.SetGuidProperty(int @propid, ref global::System.Guid @rguid) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.QueryViewInterface(ref global::System.Guid @riid, out global::System.IntPtr @ppv) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame.IsOnScreen(out int @pfOnScreen) { throw new NotImplementedException(); }
  }
  public partial class TextManager
  {
    void global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer.EnumConnectionPoints(out global::System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints @ppEnum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.CreateSelectionAction(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer @pBuffer, out global::Microsoft.VisualStudio.TextManager.Interop.IVsTextSelectionAction @ppAction) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.MapFilenameToLanguageSID(string @pszFileName, out global::System.Guid @pguidLangSID) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.GetMarkerTypeInterface(int @iMarkerTypeID, out global::Microsoft.VisualStudio.TextManager.Interop.IVsTextMarkerType @ppMarkerType) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.SetFileChangeAdvise(string @pszFileName, int @fStart) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.SuspendFileChangeAdvise(string @pszFileName, int @fSuspend) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.NavigateToPosition(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer @pBuffer, ref global::System.Guid @guidDocViewType, int @iPos, int @iLen) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.NavigateToLineAndColumn(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer @pBuffer, ref global::System.Guid @guidDocViewType, int @iStartRow, int @iStartIndex, int @iEndRow, int @iEndIndex) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.GetBufferSccStatus(global::Microsoft.VisualStudio.TextManager.Interop.IVsUserData @pBufData, out int @pbNonEditable) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.RegisterBuffer(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer @pBuffer) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.UnregisterBuffer(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer @pBuffer) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.EnumBuffers(out global::Microsoft.VisualStudio.TextManager.Interop.IVsEnumTextBuffers @ppEnum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.GetPerLanguagePreferences(global::Microsoft.VisualStudio.TextManager.Interop.LANGPREFERENCES[] @pLangPrefs) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.SetPerLanguagePreferences(global::Microsoft.VisualStudio.TextManager.Interop.LANGPREFERENCES[] @pLangPrefs) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.AttemptToCheckOutBufferFromScc(global::Microsoft.VisualStudio.TextManager.Interop.IVsUserData @pBufData, out int @pfCheckoutSucceeded) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.GetShortcutManager(out global::Microsoft.VisualStudio.TextManager.Interop.IVsShortcutManager @ppShortcutMgr) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.RegisterIndependentView(object @pUnk, global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer @pBuffer) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.UnregisterIndependentView(object @pUnk, global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer @pBuffer) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.IgnoreNextFileChange(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer @pBuffer) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.AdjustFileChangeIgnoreCount(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer @pBuffer, int @fIgnore) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.GetBufferSccStatus2(string @pszFileName, out int @pbNonEditable, out int @piStatusFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.AttemptToCheckOutBufferFromScc2(string @pszFileName, out int @pfCheckoutSucceeded, out int @piStatusFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.EnumLanguageServices(out global::Microsoft.VisualStudio.TextManager.Interop.IVsEnumGUID @ppEnum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.TextManager.Interop.IVsTextManager.EnumIndependentViews(global::Microsoft.VisualStudio.TextManager.Interop.IVsTextBuffer @pBuffer, out global::Microsoft.VisualStudio.TextManager.Interop.IVsEnumIndependentViews @ppEnum) { throw new NotImplementedException(); }
  }
  public partial class RunningDocumentTable
  {
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.RegisterAndLockDocument(uint @grfRDTLockType, string @pszMkDocument, global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHier, uint @itemid, global::System.IntPtr @punkDocData, out uint @pdwCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.LockDocument(uint @grfRDTLockType, uint @dwCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.UnlockDocument(uint @grfRDTLockType, uint @dwCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.RenameDocument(string @pszMkDocumentOld, string @pszMkDocumentNew, global::System.IntPtr @pHier, uint @itemidNew) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.NotifyDocumentChanged(uint @dwCookie, uint @grfDocChanged) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.NotifyOnAfterSave(uint @dwCookie) { throw new NotImplementedException(); }
    /// <summary>
    /// Visual Studio returns an enumerator over the cookies of all open documents. This stub
    /// throws, so open documents cannot be listed through it.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.GetRunningDocumentsEnum(out global::Microsoft.VisualStudio.Shell.Interop.IEnumRunningDocuments @ppenum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.SaveDocuments(uint @grfSaveOpts, global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHier, uint @itemid, uint @docCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.NotifyOnBeforeSave(uint @dwCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.RegisterDocumentLockHolder(uint @grfRDLH, uint @dwCookie, global::Microsoft.VisualStudio.Shell.Interop.IVsDocumentLockHolder @pLockHolder, out uint @pdwLHCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.UnregisterDocumentLockHolder(uint @dwLHCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable.ModifyDocumentFlags(uint @docCookie, uint @grfFlags, int @fSet) { throw new NotImplementedException(); }
  }
  public partial class VsSolution
  {
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.CreateProject(ref global::System.Guid @rguidProjectType, string @lpszMoniker, string @lpszLocation, string @lpszName, uint @grfCreateFlags, ref global::System.Guid @iidProject, out global::System.IntPtr @ppProject) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GenerateUniqueProjectName(string @lpszRoot, out string @pbstrProjectName) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetProjectOfGuid(ref global::System.Guid @rguidProjectID, out global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @ppHierarchy) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetGuidOfProject(global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHierarchy, out global::System.Guid @pguidProjectID) { throw new NotImplementedException(); }
    /// <summary>
    /// Visual Studio writes the solution directory, the solution file path and the user options
    /// file path. This stub sets none of them and throws.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetSolutionInfo(out string @pbstrSolutionDirectory, out string @pbstrSolutionFile, out string @pbstrUserOptsFile) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.SaveSolutionElement(uint @grfSaveOpts, global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHier, uint @docCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.CloseSolutionElement(uint @grfCloseOpts, global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHier, uint @docCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetProjectOfProjref(string @pszProjref, out global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @ppHierarchy, out string @pbstrUpdatedProjref, global::Microsoft.VisualStudio.Shell.Interop.VSUPDATEPROJREFREASON[] @puprUpdateReason) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetProjrefOfProject(global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHierarchy, out string @pbstrProjref) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetProjectInfoOfProjref(string @pszProjref, int @propid, out object @pvar) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.AddVirtualProject(global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHierarchy, uint @grfAddVPFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetItemOfProjref(string @pszProjref, out global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @ppHierarchy, out uint @pitemid, out string @pbstrUpdatedProjref, global::Microsoft.VisualStudio.Shell.Interop.VSUPDATEPROJREFREASON[] @puprUpdateReason) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetProjrefOfItem(global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHierarchy, uint @itemid, out string @pbstrProjref) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetItemInfoOfProjref(string @pszProjref, int @propid, out object @pvar) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetProjectOfUniqueName(string @pszUniqueName, out global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @ppHierarchy) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetUniqueNameOfProject(global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHierarchy, out string @pbstrUniqueName) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetProperty(int @propid, out object @pvar) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.SetProperty(int @propid, object @var) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.OpenSolutionFile(uint @grfOpenOpts, string @pszFilename) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.QueryEditSolutionFile(out uint @pdwEditResult) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.CreateSolution(string @lpszLocation, string @lpszName, uint @grfCreateFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetProjectFactory(uint @dwReserved, global::System.Guid[] @pguidProjectType, string @pszMkProject, out global::Microsoft.VisualStudio.Shell.Interop.IVsProjectFactory @ppProjectFactory) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetProjectTypeGuid(uint @dwReserved, string @pszMkProject, out global::System.Guid @pguidProjectType) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.OpenSolutionViaDlg(string @pszStartDirectory, int @fDefaultToAllProjectsFilter) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.AddVirtualProjectEx(global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHierarchy, uint @grfAddVPFlags, ref global::System.Guid @rguidProjectID) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.QueryRenameProject(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, string @pszMkOldName, string @pszMkNewName, uint @dwReserved, out int @pfRenameCanContinue) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.OnAfterRenameProject(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, string @pszMkOldName, string @pszMkNewName, uint @dwReserved) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.RemoveVirtualProject(global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHierarchy, uint @grfRemoveVPFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.CreateNewProjectViaDlg(string @pszExpand, string @pszSelect, uint @dwReserved) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetVirtualProjectFlags(global::Microsoft.VisualStudio.Shell.Interop.IVsHierarchy @pHierarchy, out uint @pgrfAddVPFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GenerateNextDefaultProjectName(string @pszBaseName, string @pszLocation, out string @pbstrProjectName) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.GetProjectFilesInSolution(uint @grfGetOpts, uint @cProjects, string[] @rgbstrProjectNames, out uint @pcProjectsFetched) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsSolution.CanCreateNewProjectAtLocation(int @fCreateNewSolution, string @pszFullProjectFilePath, out int @pfCanCreate) { throw new NotImplementedException(); }
  }
  public partial class TrackProjectDocuments
  {
    /// <summary>
    /// Visual Studio takes BeginBatch and EndBatch as a pair that groups project document events.
    /// Here both throw, so no batch can be opened or closed.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.BeginBatch() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.EndBatch() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.Flush() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnQueryAddFiles(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cFiles, string[] @rgpszMkDocuments, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYADDFILEFLAGS[] @rgFlags, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYADDFILERESULTS[] @pSummaryResult, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYADDFILERESULTS[] @rgResults) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnAfterAddFilesEx(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cFiles, string[] @rgpszMkDocuments, global::Microsoft.VisualStudio.Shell.Interop.VSADDFILEFLAGS[] @rgFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnAfterAddFiles(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cFiles, string[] @rgpszMkDocuments) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnAfterAddDirectoriesEx(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cDirectories, string[] @rgpszMkDocuments, global::Microsoft.VisualStudio.Shell.Interop.VSADDDIRECTORYFLAGS[] @rgFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnAfterAddDirectories(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cDirectories, string[] @rgpszMkDocuments) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnAfterRemoveFiles(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cFiles, string[] @rgpszMkDocuments, global::Microsoft.VisualStudio.Shell.Interop.VSREMOVEFILEFLAGS[] @rgFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnAfterRemoveDirectories(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cDirectories, string[] @rgpszMkDocuments, global::Microsoft.VisualStudio.Shell.Interop.VSREMOVEDIRECTORYFLAGS[] @rgFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnQueryRenameFiles(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cFiles, string[] @rgszMkOldNames, string[] @rgszMkNewNames, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYRENAMEFILEFLAGS[] @rgFlags, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYRENAMEFILERESULTS[] @pSummaryResult, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYRENAMEFILERESULTS[] @rgResults) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnQueryRenameFile(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, string @pszMkOldName, string @pszMkNewName, global::Microsoft.VisualStudio.Shell.Interop.VSRENAMEFILEFLAGS @flags, out int @pfRenameCanContinue) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnAfterRenameFiles(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cFiles, string[] @rgszMkOldNames, string[] @rgszMkNewNames, global::Microsoft.VisualStudio.Shell.Interop.VSRENAMEFILEFLAGS[] @rgFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnAfterRenameFile(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, string @pszMkOldName, string @pszMkNewName, global::Microsoft.VisualStudio.Shell.Interop.VSRENAMEFILEFLAGS @flags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnQueryRenameDirectories(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cDirs, string[] @rgszMkOldNames, string[] @rgszMkNewNames, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYRENAMEDIRECTORYFLAGS[] @rgFlags, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYRENAMEDIRECTORYRESULTS[] @pSummaryResult, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYRENAMEDIRECTORYRESULTS[] @rgResults) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnAfterRenameDirectories(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cDirs, string[] @rgszMkOldNames, string[] @rgszMkNewNames, global::Microsoft.VisualStudio.Shell.Interop.VSRENAMEDIRECTORYFLAGS[] @rgFlags) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnQueryAddDirectories(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cDirectories, string[] @rgpszMkDocuments, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYADDDIRECTORYFLAGS[] @rgFlags, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYADDDIRECTORYRESULTS[] @pSummaryResult, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYADDDIRECTORYRESULTS[] @rgResults) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnQueryRemoveFiles(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cFiles, string[] @rgpszMkDocuments, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYREMOVEFILEFLAGS[] @rgFlags, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYREMOVEFILERESULTS[] @pSummaryResult, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYREMOVEFILERESULTS[] @rgResults) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnQueryRemoveDirectories(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cDirectories, string[] @rgpszMkDocuments, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYREMOVEDIRECTORYFLAGS[] @rgFlags, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYREMOVEDIRECTORYRESULTS[] @pSummaryResult, global::Microsoft.VisualStudio.Shell.Interop.VSQUERYREMOVEDIRECTORYRESULTS[] @rgResults) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTrackProjectDocuments2.OnAfterSccStatusChanged(global::Microsoft.VisualStudio.Shell.Interop.IVsProject @pProject, int @cFiles, string[] @rgpszMkDocuments, uint[] @rgdwSccStatus) { throw new NotImplementedException(); }
  }
  public partial class TaskList
  {
    /// <summary>
    /// Visual Studio returns an enumerator over the task list items. This stub throws rather than
    /// giving an empty enumerator.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTaskList.EnumTaskItems(out global::Microsoft.VisualStudio.Shell.Interop.IVsEnumTaskItems @ppenum) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTaskList.AutoFilter(global::Microsoft.VisualStudio.Shell.Interop.VSTASKCATEGORY @cat) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTaskList.UpdateProviderInfo(uint @dwProviderCookie) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTaskList.SetSilentOutputMode(int @fSilent) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTaskList.DumpOutput(uint @dwReserved, global::Microsoft.VisualStudio.Shell.Interop.VSTASKCATEGORY @cat, global::Microsoft.VisualStudio.OLE.Interop.IStream @pstmOutput, out int @pfOutputWritten) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTaskList.RegisterCustomCategory(ref global::System.Guid @guidCat, uint @dwSortOrder, global::Microsoft.VisualStudio.Shell.Interop.VSTASKCATEGORY[] @pCat) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTaskList.UnregisterCustomCategory(global::Microsoft.VisualStudio.Shell.Interop.VSTASKCATEGORY @catAssigned) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsTaskList.AutoFilter2(ref global::System.Guid @guidCustomView) { throw new NotImplementedException(); }
  }
  public partial class QueryEditQuerySave
  {
    /// <summary>
    /// Visual Studio pairs BeginQuerySaveBatch with EndQuerySaveBatch to group save queries. This
    /// stub throws on both calls.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsQueryEditQuerySave2.BeginQuerySaveBatch() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsQueryEditQuerySave2.EndQuerySaveBatch() { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsQueryEditQuerySave2.DeclareReloadableFile(string @pszMkDocument, uint @rgf, global::Microsoft.VisualStudio.Shell.Interop.VSQEQS_FILE_ATTRIBUTE_DATA[] @pFileInfo) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsQueryEditQuerySave2.DeclareUnreloadableFile(string @pszMkDocument, uint @rgf, global::Microsoft.VisualStudio.Shell.Interop.VSQEQS_FILE_ATTRIBUTE_DATA[] @pFileInfo) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsQueryEditQuerySave2.OnAfterSaveUnreloadableFile(string @pszMkDocument, uint @rgf, global::Microsoft.VisualStudio.Shell.Interop.VSQEQS_FILE_ATTRIBUTE_DATA[] @pFileInfo) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsQueryEditQuerySave2.IsReloadable(string @pszMkDocument, out int @pbResult) { throw new NotImplementedException(); }
    /// <summary>
    /// Visual Studio decides whether the file may be saved and writes that answer to pdwQSResult.
    /// This stub never writes a result and throws.
    /// </summary>
    int global::Microsoft.VisualStudio.Shell.Interop.IVsQueryEditQuerySave2.QuerySaveFile(string @pszMkDocument, uint @rgf, global::Microsoft.VisualStudio.Shell.Interop.VSQEQS_FILE_ATTRIBUTE_DATA[] @pFileInfo, out uint @pdwQSResult) { throw new NotImplementedException(); }
    int global::Microsoft.VisualStudio.Shell.Interop.IVsQueryEditQuerySave2.QuerySaveFiles(uint @rgfQuerySave, int @cFiles, string[] @rgpszMkDocuments, uint[] @rgrgf, global::Microsoft.VisualStudio.Shell.Interop.VSQEQS_FILE_ATTRIBUTE_DATA[] @rgFileInfo, out uint @pdwQSResult) { throw new NotImplementedException(); }
  }
}
