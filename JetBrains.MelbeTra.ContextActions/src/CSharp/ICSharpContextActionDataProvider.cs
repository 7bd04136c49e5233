/*
 * Declares the read-only context that C# context actions are built from. It covers the solution,
 * project and file, the text control and document, the parsed C# file with its selected element
 * and control-flow graph, and the caret and selection ranges. Implementers supply only getters,
 * and IsValid reports whether the rest can be relied on.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ControlFlow2.CSharp;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  /// <summary>
  /// A parameterless callback that returns nothing.
  /// </summary>
  public delegate void ExecuteDelegate();

  public interface ICSharpContextActionDataProvider
  {
    ISolution Solution
    {
      get;
    }
    ITextControl TextControl
    {
      get;
    }
    IDocument Document
    {
      get;
    }
    TextRange TreeOffset
    {
      get;
    }
    TextRange SelectedRange
    {
      get;
    }
    IProjectFile ProjectFile
    {
      get;
    }
    ICSharpFile PsiFile
    {
      get;
    }
    IProject Project
    {
      get;
    }
    ICSharpElement SelectedElement
    {
      get;
    }
    PsiManager PsiManager
    {
      get;
    }
    ICSharpControlFlowGraf ControlFlowGraf
    {
      get;
    }

    bool IsValid
    {
      get;
    }
  }

}
