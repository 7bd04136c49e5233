using EnvDTE;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.TextControl.Markup;

namespace JetBrains.MelbeTra.UnitTestRunner.VSAddin
{
  /// <summary>
  /// The start and end of the processor: it marks the tests of each editor the solution opens, and
  /// again when the host tells that a line of the active one changed; and the marks it puts.
  /// </summary>
  public partial class UnitTestGutterMarkProcessor
  {
    public void Init()
    {
      JetBrains.MelbeTra.EditorManager.EditorManager.GetInstance(mySolution).TextControlOpened += OnTextControlBecameVisible;
      if (VSConnectivity.ApplicationObject != null)
      {
        myTextEditorEvents = VSConnectivity.ApplicationObject.Events.get_TextEditorEvents(null);
        myTextEditorEvents.LineChanged += MyTextEditorEvents_OnLineChanged;
      }
    }

    public void Dispose()
    {
      JetBrains.MelbeTra.EditorManager.EditorManager.GetInstance(mySolution).TextControlOpened -= OnTextControlBecameVisible;
      if (myTextEditorEvents != null)
        myTextEditorEvents.LineChanged -= MyTextEditorEvents_OnLineChanged;
      myTextEditorEvents = null;
    }

    /// <summary>
    /// The mark of a test class or method at the start of its declaration: the project and the
    /// qualified name of the test, which its tooltip names.
    /// </summary>
    private abstract class UnitTestHighlighting : IHighlighting
    {
      private readonly DocumentRange myRange;
      private readonly IProject myProject;
      private readonly string myQualifiedName;

      protected UnitTestHighlighting(DocumentRange range, IProject project, string qualifiedName)
      {
        myRange = range;
        myProject = project;
        myQualifiedName = qualifiedName;
      }

      public DocumentRange Range
      {
        get { return myRange; }
      }

      public abstract string AttributeId { get; }

      public abstract string ToolTip { get; }

      public IProject Project
      {
        get { return myProject; }
      }

      public string QualifiedName
      {
        get { return myQualifiedName; }
      }
    }

    private class UnitTestFixtureHighlighting : UnitTestHighlighting
    {
      public UnitTestFixtureHighlighting(DocumentRange range, IProject project, string qualifiedName)
        : base(range, project, qualifiedName)
      {
      }

      public override string AttributeId
      {
        get { return "UnitTestRunner.TestFixture"; }
      }

      public override string ToolTip
      {
        get { return "Test fixture " + QualifiedName; }
      }
    }

    private class UnitTestMethodHighlighting : UnitTestHighlighting
    {
      public UnitTestMethodHighlighting(DocumentRange range, IProject project, string qualifiedName)
        : base(range, project, qualifiedName)
      {
      }

      public override string AttributeId
      {
        get { return "UnitTestRunner.Test"; }
      }

      public override string ToolTip
      {
        get { return "Test " + QualifiedName; }
      }
    }
  }
}
