/*
 * Compiles and runs the current macro through MacrosCompiler and reports the outcome through its
 * own events. A run sets the mode, reloads the macro from a path in NOGUI mode, raises RunStarted
 * and starts compiling; the compiler's events drive the rest. Errors are formatted with lines
 * relative to the user code, and a finished compile schedules the run. Finished execution reports
 * the output and saves the macro. These steps share the mode and the context that SetContext last
 * stored.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MacrosEditor.CodeStructure;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MacrosEditor
{
  public delegate void CompilationErrorsHandler(System.CodeDom.Compiler.CompilerErrorCollection errors, bool fatal);
  public delegate void CompilationFinishedHandler();
  public delegate void ExecutionFinishedHandler(string output);
  public delegate void RunFailedHandler(string errorText);
  public delegate void RunFinishedHandler(string output);
  public delegate void RunStartedHandler();

  public enum RunMode {GUI,NOGUI};

  public class MacrosRunner
  {
    #region Members
    
    private MacrosCompiler ourCompiler;    
    /// <summary>
    /// Set by each Run call and read by the later compiler callbacks, so the mode of one run
    /// applies until the next run.
    /// </summary>
    private RunMode ourMode;
     
    private Control ourControl;
    private MacrosContext ourContext;
    #endregion
    public MacrosRunner()
    {
      
      ourCompiler = new MacrosCompiler();      
      ourCompiler.CompilationErrors += new CompilationErrorsHandler(ourRunner_CompilationErrors);
      ourCompiler.CompilationFinished += new CompilationFinishedHandler(ourRunner_CompilationFinished);
      ourCompiler.ExecutionFinished += new ExecutionFinishedHandler(ourCompiler_ExecutionFinished);

      ourMode = RunMode.NOGUI;    
    }

    /// <summary>
    /// Loads the file only in NOGUI mode; in GUI mode the macro that MacrosManager already holds is
    /// compiled.
    /// </summary>
    public void Run(string path, RunMode mode)
    {
      ourMode = mode;
      if(ourMode == RunMode.NOGUI)
          SilentLoad(path);

      CompileAndRun();
    }

    private void CompileAndRun()
    {
      if(RunStarted != null)
        RunStarted();

      ourCompiler.StartCompile();
    }

    public void Run(RunMode mode)
    {
      ourMode = mode;      
      CompileAndRun();
    }

    /// <summary>
    /// Ensures a macro object exists, clears it and then loads the file into it.
    /// </summary>
    public void SilentLoad(string path)
    {
      MacrosManager.Instance.CreateMacrosIfNone();
      MacrosManager.Instance.Macros.Reset();
      MacrosManager.Instance.Macros.Load(path,true);
    }

    #region Events
    public event RunFinishedHandler RunFinished;
    public event RunStartedHandler RunStarted;
    public event RunFailedHandler RunFailed;
    #endregion


    #region Work with IDE

    public Control SyncControl
    {
      set{
        ourControl = value;
      }
    }

    #endregion

    #region Handlers

    private void ourRunner_CompilationErrors(System.CodeDom.Compiler.CompilerErrorCollection errors, bool fatal)
    {
      string errorText="";
      // The lines of the code box follow those of the generated head (usings, context class, class head).
      int headLines = MacrosManager.Instance.Macros.MainSourceCode.Substring(0, MacrosManager.Instance.Macros.BeforeSourceCodeLength).Split('\n').Length-1;

      foreach (System.CodeDom.Compiler.CompilerError e in errors)
        errorText += e.ErrorNumber+" in ("+(e.Line-headLines).ToString()+", "+
          e.Column+") "+e.ErrorText;
      
      // The message box appears only for fatal errors in NOGUI mode, while RunFailed is raised for
      // fatal errors in either mode; non-fatal errors are formatted but not reported.
      if(fatal && ourMode==RunMode.NOGUI)
        MessageBox.Show("There were errors during compilation: \n"+errorText,"Compilation Errors",MessageBoxButtons.OK,MessageBoxIcon.Error);

      if(fatal && RunFailed!=null)
        RunFailed(errorText);
    }
    
    private delegate void RunHandler();

    private void ourRunner_CompilationFinished()
    {
      // With a sync control the run is marshalled to its thread when InvokeRequired; without one,
      // or when it has no handle yet, the run is queued on the shell invocator.
      if(ourControl != null && ourControl.InvokeRequired)
      {
        ourControl.BeginInvoke(new RunHandler(Run));    
      }
      else
      {
        Invocator.QueueAction(new JetBrains.MelbeTra.Shell.Action(Run),ModalityState.EMPTY);
      }
    }
    /// <summary>
    /// Executes with the stored context; in NOGUI mode the silently loaded macro is then reset.
    /// </summary>
    private void Run()
    {      
      ourCompiler.Run(ourContext);
      
      if(ourMode==RunMode.NOGUI)
        MacrosManager.Instance.Macros.Reset();
    }
    #endregion

    public void Init()
    { 
    }
    public void Dispose()
    { 
    } 
    
    private void ourCompiler_ExecutionFinished(string output)
    {
      // In NOGUI mode, non-empty output goes to a message box instead of RunFinished; every other
      // case raises RunFinished. Either way the macro records the output and is saved.
      if(ourMode == RunMode.NOGUI && output != "" && output != null)
        MessageBox.Show(output,"Macros output",MessageBoxButtons.OK,MessageBoxIcon.Information);
      else if(RunFinished != null)
        RunFinished(output);
      
      MacrosManager.Instance.Macros.RunFinished(output);
      MacrosManager.Instance.Macros.Save();
    }

    /// <summary>
    /// If constructing the MacrosContext throws, the error is logged and the previous context stays
    /// in place.
    /// </summary>
    public void SetContext(IDataContext context)
    {
      try
      {
        ourContext = new MacrosContext(context);
      }
      catch(Exception e)
      {
        Logger.LogException("Failed to set context",e);
      }
    }

    public MacrosContext Context
    {
      get { return ourContext; }
    }
  }
}
