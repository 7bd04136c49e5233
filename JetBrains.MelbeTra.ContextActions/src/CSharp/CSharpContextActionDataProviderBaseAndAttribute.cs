/*
 * Lazily works out, for one solution and text control, the editor data that C# context actions ask
 * for: the document's project file, its C# PSI file, the caret and selection as tree ranges, the
 * token at the caret, the project, and a control flow graph of the enclosing function. Each
 * property computes its value at most once and then returns the stored result, even when that
 * result is null or invalid. The properties depend on each other in a chain: PsiFile needs
 * ProjectFile, TreeOffset and SelectedRange need PsiFile, SelectedElement needs TreeOffset, and
 * ControlFlowGraf needs SelectedElement.
 */
using System;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp {
  /// <summary>
  /// CSharpContextActionTable.Actions passes one instance to every action it checks, so each lookup
  /// here happens once per query rather than once per action.
  /// </summary>
  public class CachedCSharpContextActionDataProvider : ICSharpContextActionDataProvider {
    ISolution mySolution;
    ITextControl myTextControl;
    public CachedCSharpContextActionDataProvider(ISolution solution, ITextControl textControl) {
      mySolution = solution;
      myTextControl = textControl;
    }


    /// <summary>
    /// Each cached value has its own flag because null and InvalidRange are real results and cannot
    /// stand for "not computed yet".
    /// </summary>
    bool myIsProjectFileCached = false;
    IProjectFile myCachedProjectFile = null;

    bool myIsTreeOffsetCached = false;
    TextRange myCachedTreeOffset = TextRange.InvalidRange;
    /// <summary>
    /// Translates the caret's document offset into a range in the PSI tree. A missing file and a
    /// failed translation both cache InvalidRange.
    /// </summary>
    public TextRange TreeOffset {
      get {
        if (!myIsTreeOffsetCached) {
          myIsTreeOffsetCached = true;

          ICSharpFile file = PsiFile;
          if(file != null) {
            int offset = myTextControl.CaretModel.Offset;
            TextRange range = file.Translate(new DocumentRange(myTextControl.Document, offset));

            myCachedTreeOffset = range.IsValid ? range : TextRange.InvalidRange;
          }
          else {
            myCachedTreeOffset = TextRange.InvalidRange;
          }
        }
        return myCachedTreeOffset;
      }
    }

    bool myIsSelectedRangeCached = false;
    TextRange myCachedSelectedRange = TextRange.InvalidRange;
    /// <summary>
    /// With no selection, HasSelection is false and the cached result is InvalidRange, just as when
    /// there is no C# file.
    /// </summary>
    public TextRange SelectedRange {
      get {
        if (!myIsSelectedRangeCached) {
          myIsSelectedRangeCached = true;
          
          if (PsiFile != null && TextControl.SelectionModel.HasSelection) {
            var range = PsiFile.Translate(new DocumentRange(Document, TextControl.SelectionModel.Range));
            myCachedSelectedRange = (range.IsValid) ? range : TextRange.InvalidRange;
          }
          else {
            myCachedSelectedRange = TextRange.InvalidRange;
          }
        }
        return myCachedSelectedRange;
      }
    }

    /// <summary>
    /// Found through the solution's DocumentManager. A null result here makes
    /// ContextActionBase.IsAvailable return false for every action.
    /// </summary>
    public IProjectFile ProjectFile {
      get {
        if (!myIsProjectFileCached) {
          myIsProjectFileCached = true;
          JetBrains.MelbeTra.Editor.IDocument document = Document;
          if (document != null && Solution != null) {
            myCachedProjectFile = JetBrains.MelbeTra.Editor.DocumentManager.GetInstance(Solution).GetProjectFile(document);
          }
          else {
            myCachedProjectFile = null;
          }
        }
        return myCachedProjectFile;
      }
    }

    public JetBrains.MelbeTra.Editor.IDocument Document {
      get {
        return myTextControl.Document;
      }
    }

    bool myIsPsiFileCached = false;
    ICSharpFile myCachedCSharpFile = null;
    /// <summary>
    /// The as-cast gives null for a document that is not C#, so every property that depends on this
    /// one then ends up null or invalid.
    /// </summary>
    public ICSharpFile PsiFile {
      get {
        if (!myIsPsiFileCached) {
          myIsPsiFileCached = true;
          IProjectFile projFile = ProjectFile;
          if (projFile != null && projFile.GetSolution() != null && projFile.IsValid) {
            myCachedCSharpFile = PsiManager.PsiFile(projFile) as ICSharpFile;
          }
          else {
            myCachedCSharpFile = null;
          }
        }
        return myCachedCSharpFile;
      }
    }

    bool myIsSelectedElementCached = false;
    ICSharpElement myCachedSelectedElement = null;
    /// <summary>
    /// Uses the token at the start of the caret's tree range. The direct cast throws if the token
    /// found is not an ICSharpElement.
    /// </summary>
    public ICSharpElement SelectedElement {
      get {
        if (!myIsSelectedElementCached) {
          myIsSelectedElementCached = true;

          ICSharpFile file = PsiFile;
          if (file != null && TreeOffset.IsValid) {
            myCachedSelectedElement = (ICSharpElement) file.FindTokenAt(TreeOffset.StartOffset);
          }
          else {
            myCachedSelectedElement = null;
          }
        }
        return myCachedSelectedElement;
      }
    }

    bool myIsPsiManagerCached = false;
    JetBrains.MelbeTra.Psi.PsiManager myCachedPsiManager = null; 
    public PsiManager PsiManager {
      get {
        if (!myIsPsiManagerCached) {
          myIsPsiManagerCached = true;
          myCachedPsiManager = (Solution != null)? PsiManager.GetInstance(Solution) : null;
        }
        return myCachedPsiManager;
      }
    }

    bool myIsProjectCached = false;
    JetBrains.MelbeTra.ProjectModel.IProject myCachedProject = null;
    public JetBrains.MelbeTra.ProjectModel.IProject Project {
      get {
        if (!myIsProjectCached) {
          myIsProjectCached = true;
          IProjectFile file = ProjectFile;
          myCachedProject = (file != null && file.IsValid) ? file.GetProject() : null;
        }
        return myCachedProject;
      }
    }

    #region Control Flow

    bool myIsControlFlowGrafCached = false;
    JetBrains.MelbeTra.Psi.ControlFlow2.CSharp.ICSharpControlFlowGraf myCachedControlFlowGraf = null;
    /// <summary>
    /// Built from the function declaration that encloses the caret token, where the true argument
    /// lets the token itself count. Stays null when there is no token or no enclosing function.
    /// </summary>
    public JetBrains.MelbeTra.Psi.ControlFlow2.CSharp.ICSharpControlFlowGraf ControlFlowGraf {
      get {
        if (!myIsControlFlowGrafCached) {
          myIsControlFlowGrafCached = true;
          if (SelectedElement != null) {
            IFunctionDeclaration functionDeclaration = (IFunctionDeclaration)SelectedElement.GetContainingElement(typeof(IFunctionDeclaration), true);
            if (functionDeclaration != null) {
              myCachedControlFlowGraf = JetBrains.MelbeTra.Psi.ControlFlow2.CSharp.CSharpControlFlowBuilder.Build(functionDeclaration);
            }
          }
        }
        return myCachedControlFlowGraf;
      }
    }

    #endregion

    #region cache clearing 
    public ISolution Solution {
      get {
        return mySolution;
      }
    }

    public ITextControl TextControl {
      get {
        return myTextControl;
      }
    }

    /// <summary>
    /// Dispose sets every flag to true, so after this the cached properties keep returning null or
    /// InvalidRange and do not recompute.
    /// </summary>
    public void ClearCaches() {
      Dispose();
    }

    /// <summary>
    /// True while every object cached so far still reports itself valid. Values never computed are
    /// null and pass the check. Execute returns early when this is false.
    /// </summary>
    public bool IsValid {
      get {
        return 
          (myCachedProject == null || myCachedProject.IsValid) && 
          (myCachedCSharpFile == null || myCachedCSharpFile.IsValid()) && 
          (myCachedSelectedElement == null || myCachedSelectedElement.IsValid()) && 
          (myCachedProject == null || myCachedProject.IsValid);
      }
    }

    public void Dispose() {
      myIsProjectFileCached = true;
      myCachedProjectFile = null;

      myIsTreeOffsetCached = true;
      myCachedTreeOffset = TextRange.InvalidRange;

      myIsPsiFileCached = true;
      myCachedCSharpFile = null;

      myIsSelectedElementCached = true;
      myCachedSelectedElement = null;

      myIsPsiManagerCached = true;
      myCachedPsiManager = null;

      myIsProjectCached = true;
      myCachedProject = null;

      myIsControlFlowGrafCached = true;
      myCachedControlFlowGraf = null;
    }
    #endregion
  }

  /// <summary>
  /// Lets an action be its own single bulb item. Items returns the action itself, and Execute
  /// forwards to ContextActionBase.Execute with Text as the command caption.
  /// </summary>
  public abstract class OneItemContextActionBase: ContextActionBase, IBulbItem {
    public OneItemContextActionBase(ICSharpContextActionDataProvider provider) : base(provider) {
    }

    public abstract string Text { get; }
    public override IBulbItem[] Items {
      get {
        return new IBulbItem[] { this };
      }
    }

    #region ContextActionBase

    protected override void ExecuteInternal(params object[] param) {
      ExecuteInternal();
    }
    protected abstract void ExecuteInternal();			

    #endregion
    
    public void Execute(ISolution solution, ITextControl textControl) {
      Execute(solution, textControl, Text);
    }

    /// <summary>
    /// Runs the action again in the same solution and text control, passing data on as its
    /// parameters.
    /// </summary>
    protected void ExecuteAgain(object[] data) {
      Execute(Solution, TextControl, Text, data);
    }
  }

  /// <summary>
  /// Marks the classes that CSharpContextActionTable registers. When Internal is set, the class is
  /// skipped unless the shell runs in internal mode.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class CSharpContextActionAttribute: Attribute {
    bool myInternal = false;
    public bool Internal {
      get { return myInternal; }
      set { myInternal = value; }
    }

    public CSharpContextActionAttribute() {
    }
  }
}
