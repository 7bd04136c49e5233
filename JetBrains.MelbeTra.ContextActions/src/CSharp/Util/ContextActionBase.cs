/*
 * Provides the common base for C# context actions, plus a helper for statement ranges.
 * ContextActionBase forwards its data properties to the provider it is given and runs an action in
 * fixed stages. Under a read lock, ExecuteBeforeTransaction may stop the run. Inside a named
 * command, ExecuteInternalEx runs in a PSI transaction, and ExecuteInternalPostPSITransaction runs
 * only if that transaction succeeded. ExecuteInternalFinally runs in every case. Each stage
 * receives the array returned by the stage before it. StatementsRangeWrapper tells whether an
 * element lies within a statement range, remembering the answer for every ancestor it checks.
 */
using System;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.ControlFlow2;
using JetBrains.MelbeTra.Psi.ControlFlow2.CSharp;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp.Util {
  /// <summary>
  /// Both sets are caches that grow with each query. The contained set starts out holding the
  /// range's top-level statements.
  /// </summary>
  public class StatementsRangeWrapper {
    private IStatementsRange myRange;
    private HashSet myContainedElements = new HashSet();
    private HashSet myNotContainedElements = new HashSet();
    public StatementsRangeWrapper(IStatementsRange range) {
      myRange = range;
      foreach (IStatement statement in range.Statements) {
        myContainedElements.Add(statement);
      }
    }
    public IStatementsRange StatementsRange {
      get { return myRange; }
    }
    /// <summary>
    /// Walks up through parents until it reaches a statement of the range (true) or the root
    /// (false), recording each ancestor's answer on the way back. For example, for an expression
    /// inside statement S, the walk reaches S and every element between them joins the contained
    /// set, so a later query for any of those elements stops at the first lookup.
    /// </summary>
    public bool Contains(ICSharpElement element) {
      if (myContainedElements.Contains(element)) return true;
      if (myNotContainedElements.Contains(element)) return false;
      element = (ICSharpElement) element.GetContainingElement(typeof(ICSharpElement), false);
      if (element == null) return false; // reached root
      bool result = Contains(element);
      if (result) {
        myContainedElements.Add(element);
      } else {
        myNotContainedElements.Add(element);
      }
      return result;
    }
  }
}
namespace JetBrains.MelbeTra.ContextActions.CSharp {
  public abstract class ContextActionBase: ICSharpContextAction, IBulbAction {
    #region Construction
    protected readonly static IBulbItem[] EMPTY_ITEMS = new IBulbItem[0];
    ICSharpContextActionDataProvider myProvider;
    public ContextActionBase(ICSharpContextActionDataProvider provider) {
      myProvider = provider;
    }    

    /// <summary>
    /// A test shell gets a SimpleTaskExecutor instead of a progress window.
    /// </summary>
    public static ITaskExecutor CreateTaskExecutor() {
      if (Shell.Shell.Instance.IsTestShell) {
        return new SimpleTaskExecutor();
      }
      else {
        return new ProgressWindow(true);
      }
    }

    protected void FormatWithDefaultProfile(IElement root) {
      CodeFormatter.Format(root.ToTreeNode());
    }

    /// <summary>
    /// Maps a tree offset back to the document and moves the caret there, scrolling it into view.
    /// Does nothing when there is no C# file or the offset has no valid document position.
    /// </summary>
    protected void SetCaretToTreeOffset(int offset) {
      ICSharpFile file = PsiFile;
      if (file == null) {
        return;
      }

      DocumentRange docRange = file.GetDocumentRange(new TextRange(offset));
      if (docRange.IsValid) {
        myProvider.TextControl.CaretModel.MoveTo(docRange.TextRange.StartOffset, TextControlScrollType.MakeVisible);
      }
    }
    #endregion

    #region Data Provider

    public ISolution Solution {
      get {
        return myProvider.Solution;
      }
    }
    public ITextControl TextControl {
      get {
        return myProvider.TextControl;
      }
    }
    protected JetBrains.MelbeTra.Editor.IDocument Document {
      get {
        return myProvider.Document;
      }
    }
    protected PsiManager PsiManager {
      get {
        return myProvider.PsiManager;
      }
    }
    protected JetBrains.MelbeTra.ProjectModel.IProject Project {
      get {
        return myProvider.Project;
      }
    }
    protected TextRange TreeOffset {
      get {
        return myProvider.TreeOffset;
      }
    }
    protected TextRange SelectedRange {
      get {
        return myProvider.SelectedRange;
      }
    }
    protected JetBrains.MelbeTra.ProjectModel.IProjectFile ProjectFile {
      get {
        return myProvider.ProjectFile;
      }
    }    
    protected ICSharpFile PsiFile {
      get {
        return myProvider.PsiFile;
      }
    }
    protected ICSharpElement SelectedElement {
      get {
        return myProvider.SelectedElement;
      }
    }
    // find first element with type t in selection that has valid document range
    protected ICSharpElement GetSelectedElement(Type t) {
      if (SelectedElement == null) return null;
      ICSharpElement result = (ICSharpElement)SelectedElement.GetContainingElement(t, true);
      if (result == null) return null;
      if (CheckDocumentRange) {
        if (!result.GetDocumentRange().IsValid)
          return null;
      }
      return result;
    }
    protected ICSharpControlFlowGraf ControlFlowGraf {
      get {
        return myProvider.ControlFlowGraf;
      }
    }
    /// <summary>
    /// Scans every graph element and compares statements by reference. Returns null when the
    /// statement, the graph or a match is missing.
    /// </summary>
    protected ICSharpControlFlowStatement FindControlFlowStatement(IStatement statement) {
      if (statement == null) {
        return null;
      }
      ICSharpControlFlowGraf graf = ControlFlowGraf;
      if (graf == null) {
        return null;
      }

      foreach (IControlFlowElement element in graf.AllElements) {
        if (element is ICSharpControlFlowStatement) {
          ICSharpControlFlowStatement controlFlowStatement = (ICSharpControlFlowStatement)element;
          if (controlFlowStatement.Statement == statement) {
            return controlFlowStatement;
          }
        }
      }
      // not found, should not happen normaly 
      return null;
    }

    #endregion

    #region execution logic
    
    // params - parameters passed to Execute method
    // returns array of objects that will be send to next 3 methods
    protected virtual object[] ExecuteInternalEx(params object[] param) {
      // The default for subclasses that override only ExecuteInternal: it runs that method and
      // passes the parameters on unchanged.
      ExecuteInternal(param);
      return param;
    }

    protected virtual object[] ExecuteInternalPostPSITransaction(params object[] data) {
      return data;
    }

    protected virtual object[] ExecuteInternalFinally(params object[] data) {
      return data;
    }

    /// <summary>
    /// Runs under the read lock before any command opens. Setting needContinue to false skips the
    /// transaction and the post stage, but ExecuteInternalFinally still runs.
    /// </summary>
    protected virtual object[] ExecuteBeforeTransaction(object[] data, out bool needContinue) {
      needContinue = true;
      return data;
    }
    #endregion

    #region ICSharpContextAction Members

    protected abstract bool IsAvailableInternal();

    /// <summary>
    /// Every action is unavailable without a project file, so IsAvailableInternal can rely on one
    /// being there.
    /// </summary>
    public bool IsAvailable() {
      if (ProjectFile == null) {
        return false;
      }
      return IsAvailableInternal();
    }

    protected abstract void ExecuteInternal(params object[] param);

    /// <summary>
    /// GetSelectedElement reads this flag. A subclass can clear it to accept elements whose
    /// document range is invalid.
    /// </summary>
    protected bool CheckDocumentRange = true;
    public void Execute(ISolution solution, ITextControl textControl, string caption, params object[] param) { // ICSharpContextAction
      Logger.Assert(solution == Solution && textControl == TextControl);
      Logger.Assert(PsiManager != null && ProjectFile != null && Document != null);

      // This return comes before the try block, so when a cached PSI object has gone invalid since
      // the availability check, not even the finally stage runs.
      if (!myProvider.IsValid)
        return;

      try {
        using(ReadLockCookie.Create()) {
          bool needContinue;
          param = ExecuteBeforeTransaction(param, out needContinue);

          if (needContinue) {
            using(CommandCookie.Create("Context Action " + caption)) {
        // The delegate assigns the captured param, which is how the array returned by
        // ExecuteInternalEx reaches the later stages.
        TransactionResult result = PsiManager.GetInstance(Solution).DoTransaction(delegate(object[] transactionParams) {
        param = ExecuteInternalEx(param);
        }, param);
        
              if (result.Succeded) {
                param = ExecuteInternalPostPSITransaction(param);
              }
              else {
                // In a normal shell, a failed commit is shown to the user and logged. In the test
                // shell it is thrown instead.
                if (!Shell.Shell.Instance.IsTestShell)
                {
                  JetBrains.MelbeTra.UI.WindowUtil.ShowMessageBox(
                    string.Format("Context Action '{0}' failed to modify file.", caption),
                    "Context Action",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error
                    );
                  Logger.LogMessage( "Context Acion: Unable to commit: {0}", result.FailureDescription );
                }
                else
                  throw new Exception("Unable to commit: " + result.FailureDescription );
              }
            }
          }
        }
      }
      catch {
        throw;
      }
      finally {
        // Runs with the latest param array whenever the try block was entered, including after
        // exceptions and failed commits.
        ExecuteInternalFinally(param);
      }
    }

    public abstract IBulbItem[] Items { get; }
    #endregion
  }
}
