/*
 * Marks unit-test fixtures and test methods in an open editor document. Analysis maps the document
 * to a project file and gets the test-plugin code explorer for that file's project. It then
 * reaches the Visual Studio code model through the project hierarchy and walks every code element
 * recursively, collecting a highlighting for each class or function the explorer recognises.
 * CommitHighlightings then replaces this processor's earlier markers in the document markup. Each
 * highlighting is attached to its marker so the tooltip provider can show its text. Any guard that
 * fails returns early and leaves the existing markers untouched, and exceptions are logged rather
 * than rethrown.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell.Interop;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.UnitTestSupport.Integration;
using JetBrains.MelbeTra.UnitTestSupport.PluginInterface;
using JetBrains.MelbeTra.Util;
using JetBrains.VSAddin.ProjectModel;

namespace JetBrains.MelbeTra.UnitTestRunner.VSAddin
{
  [SolutionComponentImplementation]
  [SolutionComponentInterface(ProgramConfigurations.ALL)]
  public partial class UnitTestGutterMarkProcessor : ISolutionComponent
  {
    /// <summary>
    /// Used to reach the per-solution editor, document and project-model managers.
    /// </summary>
    private readonly ISolution mySolution;

    public UnitTestGutterMarkProcessor(ISolution solution)
    {
      mySolution = solution;
    }

    public void AfterSolutionOpened()
    {
    }

    public void BeforeSolutionClosed()
    {
    }

    private void OnTextControlBecameVisible(ITextControl textControl)
    {
      DoFileAnalysis(textControl);
    }

    /// <summary>
    /// Ignores the changed-range arguments and reanalyzes the whole active text control, which may
    /// be null.
    /// </summary>
    private void MyTextEditorEvents_OnLineChanged(EnvDTE.TextPoint StartPoint, EnvDTE.TextPoint EndPoint, int Hint)
    {
      JetBrains.MelbeTra.EditorManager.EditorManager editorManager = JetBrains.MelbeTra.EditorManager.EditorManager.GetInstance(mySolution);
      ITextControl textControl = editorManager.GetActiveTextControl();
      DoFileAnalysis(textControl);
    }

    /// <summary>
    /// Single-use collector: build it for one file's code model, call Run, then read Highlightings.
    /// </summary>
    private class CodeModelWalker
    {
      private readonly IUnitCodeExplorer myExplorer;
      private readonly IDocument myDocument;
      private readonly IProjectFile myProjectFile;
      private readonly EnvDTE.FileCodeModel myCodeModel;
      /// <summary>
      /// Accumulates across calls, so a second Run appends duplicates.
      /// </summary>
      private List<IHighlighting> myHighlightings = new List<IHighlighting>();

      public CodeModelWalker(IUnitCodeExplorer explorer, IDocument document, IProjectFile projectFile, EnvDTE.FileCodeModel codeModel)
      {
        myExplorer = explorer;
        myDocument = document;
        myProjectFile = projectFile;
        myCodeModel = codeModel;
      }

      public List<IHighlighting> Highlightings
      {
        get { return myHighlightings; }
      }

      public void Run()
      {
        foreach (EnvDTE.CodeElement element in myCodeModel.CodeElements)
          ProcessCodeElement(element);
      }

      private int GetOffset(EnvDTE.CodeElement element)
      {
        EnvDTE.TextPoint startPoint = element.GetStartPoint(EnvDTE.vsCMPart.vsCMPartHeader);
        int line = startPoint.Line;
        int charOffset = startPoint.LineCharOffset;
        DocumentCoords coords = new DocumentCoords(line - 1, charOffset - 1);
        return myDocument.GetOffsetByCoords(coords);
      }

      private void ProcessCodeElement(EnvDTE.CodeElement codeElement)
      {
        EnvDTE80.CodeClass2 codeClass = codeElement as EnvDTE80.CodeClass2;
        if (codeClass != null)
        {
          // Fixture marks carry the class's full name and the owning project.
          if (myExplorer.IsTestFixture(codeClass))
          {
            myHighlightings.Add(
              new UnitTestFixtureHighlighting(
                new DocumentRange(myProjectFile, GetOffset(codeElement)),
                myProjectFile.GetProject(), codeClass.FullName));
          }
        }

        EnvDTE80.CodeFunction2 codeFunction = codeElement as EnvDTE80.CodeFunction2;
        if (codeFunction != null)
        {
          if (myExplorer.IsTestMethod(codeFunction))
          {
            myHighlightings.Add(
              new UnitTestMethodHighlighting(
                new DocumentRange(myProjectFile, GetOffset(codeElement)),
                myProjectFile.GetProject(), codeFunction.FullName));
          }
        }

        // Children are visited for every element, so classes inside namespaces, methods inside
        // classes and nested types are all reached.
        foreach (EnvDTE.CodeElement childCodeElement in codeElement.Children)
          ProcessCodeElement(childCodeElement);
      }
    }

    /// <summary>
    /// Tags this processor's markers so RemoveHighlighters deletes only its own.
    /// </summary>
    private static readonly Key ourKey = new Key("UnitTestGutterMarkProcessor");
    private EnvDTE.TextEditorEvents myTextEditorEvents;

    private void DoFileAnalysis(ITextControl textControl)
    {
      try
      {
        // Each early return below skips CommitHighlightings, so markers from an earlier analysis
        // stay in place.
        if (textControl == null)
        {
          return;
        }

        JetBrains.MelbeTra.Editor.DocumentManager documentManager = JetBrains.MelbeTra.Editor.DocumentManager.GetInstance(mySolution);
        IProjectFile projectFile = documentManager.GetProjectFile(textControl.Document);
        if (projectFile == null)
        {
          return;
        }
  
        // Without an explorer for the project there is nothing to recognise, so no markers change.
        IUnitCodeExplorer explorer = UnitTestPlugInManager.Instance.GetCodeExplorer(projectFile.GetProject());
        if (explorer==null)
          return;

        IVsHierarchy hierarchy;
        uint itemId;
        ProjectModelSynchronizer.GetInstance(mySolution).GetHierarchyAndItemIDByProjectItem(projectFile, out hierarchy, out itemId);
        if (hierarchy == null)
          return;
        object extObject;
        // The returned HRESULT is not checked; the cast below rejects a missing or unexpected
        // object.
        hierarchy.GetProperty(itemId, (int)__VSHPROPID.VSHPROPID_ExtObject, out extObject);
        EnvDTE.ProjectItem vsProjectItem = extObject as EnvDTE.ProjectItem;
        if (vsProjectItem == null)
          return;
        EnvDTE.FileCodeModel codeModel = vsProjectItem.FileCodeModel;
        if (codeModel == null)
          return;

        CodeModelWalker walker = new CodeModelWalker(explorer, textControl.Document, projectFile, codeModel);
        walker.Run();
        List<IHighlighting> highlightings = walker.Highlightings;

        CommitHighlightings(textControl.Document, highlightings);
      }
      catch (Exception ex)
      {
        // Logged here so a failure during analysis does not propagate to the editor event that
        // triggered it.
        Logger.LogException(ex);
      }
    }

    private void CommitHighlightings(IDocument document, List<IHighlighting> highlightings)
    {
      // Clearing first keeps repeated analyses of the same document from stacking markers.
      RemoveHighlighters(document);

      IMarkupModel markupModel = DocumentMarkupManager.Instance.GetMarkupModel(document);

      foreach (IHighlighting highlighting in highlightings)
      {
        IHighlighter highlighter = markupModel.AddHighlighter(ourKey, highlighting.Range.TextRange,
          AreaType.EXACT_RANGE, -1,
          highlighting.AttributeId, ErrorStripeAttributes.Empty, myTooltipProvider);
        // AddHighlighter may return null; only markers actually added get their highlighting as
        // UserData.
        if (highlighter!=null)
        {
          highlighter.UserData = highlighting;
        }
      }
    }

    private static void RemoveHighlighters(IDocument document)
    {
      IMarkupModel markupModel = DocumentMarkupManager.Instance.GetMarkupModel(document);
      List<IHighlighter> highlitersToRemove = new List<IHighlighter>();
      // Markers are copied to a list first, so none are removed while the enumerator is still
      // walking the markup model.
      System.Collections.IEnumerator enumerator = markupModel.GetHighlighterEnumerator(ourKey);
      while (enumerator.MoveNext())
        highlitersToRemove.Add((IHighlighter) enumerator.Current);

      foreach (IHighlighter highlighter in highlitersToRemove)
      {
        markupModel.RemoveHighlighter(highlighter);
      }
    }

    private class TooltipProvider : IHighlighterTooltip
    {
      public string GetTooltip(IHighlighter highlighter)
      {
        // An invalid marker or one without a highlighting yields an empty tooltip.
        if (!highlighter.IsValid) return string.Empty;
        IHighlighting highlighting = highlighter.UserData as IHighlighting;
        return highlighting == null ? string.Empty : highlighting.ToolTip;
      }
    }
    /// <summary>
    /// One provider shared by every marker this processor adds.
    /// </summary>
    private readonly TooltipProvider myTooltipProvider = new TooltipProvider();
  }
}
