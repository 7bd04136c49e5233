/*
 * Common base for quick fixes. Subclasses report whether they are valid and available and which
 * elements they will touch, and they make the edit in ExecuteEx. Execute is the single entry
 * point: it serialises all fixes on one static lock, checks availability again, makes the affected
 * documents writable and runs the edit under a write lock. Static helpers escape keyword
 * identifiers, test elements and references for validity, and find element factories and editors.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;

using JetBrains.MelbeTra.Psi;
using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal abstract class FixBase : IQuickFix, IQuickFixAction
  {
    protected const string ERROR = "<ERROR>";
    public abstract string Text { get; }
    protected abstract bool IsValid { get; }
    protected abstract bool IsAvailableEx();
    protected abstract void ExecuteEx(IEditor editor);

    /// <summary>
    /// Validity is checked first, so IsAvailableEx can assume the subclass's elements are still
    /// usable.
    /// </summary>
    public bool IsAvailable()
    {
      if (!IsValid)
        return false;
      return IsAvailableEx();
    }

    public string FamilyText
    {
      get { return Text; }
    }

    /// <summary>
    /// Static, so only one fix of any subclass executes at a time.
    /// </summary>
    private static object ourLock = new object();

    public void Execute(IEditor editor)
    {
      lock (ourLock)
      {
        // Availability is tested again here because the code may have changed since the fix was
        // offered. The edit runs only if every affected document could be made writable.
        if (IsAvailable() && EnsureWritable(editor))
        {
          using (WriteLockCookie.Create())
          {
            ExecuteEx(editor);
          }
        }
      }
    }

    public virtual IQuickFixAction[] Actions
    {
      get
      {
        return new IQuickFixAction[] {this};
      }
    }

    protected static string Escape(string name)
    {
      if (CSharpLexer.IsKeyword(name))
        name = "@" + name;
      return name;
    }

    protected static bool Valid(IReference reference)
    {
      return reference != null && reference.IsValid();
    }

    protected static bool Valid(IElement element)
    {
      return element != null && QuickFixUtil.IsValid(element);
    }

    /// <summary>
    /// With checkSource set, an element counts only if it has at least one declaration.
    /// </summary>
    protected static bool Valid(IDeclaredElement declaredElement, bool checkSource)
    {
      if (declaredElement == null || !declaredElement.IsValid())
        return false;

      if (checkSource)
        return declaredElement.GetDeclarations().Length > 0;

      return true;
    }

    protected static IElementFactory GetElementFactory(IElement element)
    {
      return element.GetManager().ElementFactory;
    }

    /// <summary>
    /// Each lookup step, from element to file to project item to document, is asserted non-null
    /// before the document's editor is opened.
    /// </summary>
    protected static IEditor GetEditor(IElement element)
    {
      CodeInsightUtil.Assert(element != null);
      IFile file = element.GetContainingFile();
      CodeInsightUtil.Assert(file != null);
      IProjectItem projectItem = file.ProjectItem;
      CodeInsightUtil.Assert(projectItem != null);
      IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
      CodeInsightUtil.Assert(document != null);
      return Shell.Shell.Instance.EditorManager.OpenEditor(document);
    }

    protected static IElementFactory GetElementFactory(IDeclaredElement element)
    {
      return element.GetManager().ElementFactory;
    }

    /// <summary>
    /// Collects the distinct documents of all affected elements (the set drops repeats when several
    /// elements share a file) and asks the document manager to make them writable; only SUCCESS
    /// counts. Afterwards the active editor is shown, activated and put back at its earlier caret
    /// offset, in case the check moved the focus or the caret.
    /// </summary>
    private bool EnsureWritable(IEditor activeEditor)
    {
      IDocumentManager documentManager = Shell.Shell.Instance.DocumentManager;
      ICollection affectedElements = AffectedElements();
      HashSet documentsInvolved = new HashSet(affectedElements.Count);
      int offset = activeEditor.CaretModel.GetOffset();
      foreach (IElement element in affectedElements)
        documentsInvolved.Add(documentManager.GetDocument(element.GetContainingFile().ProjectItem));
      bool result = documentManager.EnsureWritable((IDocument[]) documentsInvolved.ToArray(typeof(IDocument))) == EnsureWritableResult.SUCCESS;
      activeEditor.Show();
      activeEditor.Activate();
      activeEditor.CaretModel.MoveToOffset(offset);
      return result;
    }

    protected abstract ICollection AffectedElements();
  }
}
