/*
 * Finds the unit test under the editor caret and sends Run and Debug commands to the solution's
 * UnitTestRunner. The base action maps the caret's document to a project file, then to its Visual
 * Studio hierarchy item and EnvDTE code model. It walks that model recursively, asking the
 * project's code explorer which classes and functions are tests. Inside a fixture, a test method
 * that holds the caret is chosen over the fixture. If no test is found, Execute falls back to the
 * projects that GetProjects returns.
 */
using System;
using EnvDTE;
using EnvDTE80;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UnitTestSupport.Integration;
using JetBrains.MelbeTra.UnitTestSupport.PluginInterface;
using JetBrains.MelbeTra.UnitTestSupport.UI;
using JetBrains.VSAddin.ProjectModel;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.MelbeTra.UnitTestRunner.VSAddin
{
  public class UnitTestVSAddinActionBase : UnitTestRunnerActionBase
  {
    /// <summary>
    /// Each link in the chain (text control, solution, project file, explorer, hierarchy,
    /// automation item, code model, element) can fail, and any failure returns false. The outputs
    /// are reset first, so callers see defaults unless a class or function was matched.
    /// </summary>
    protected bool GetTestUnderCursor(
            IDataContext context, out IProject project, out string qualifiedName, out UnitTestNode.Type nodeType)
    {
            project = null;
            qualifiedName = "";
            nodeType = UnitTestNode.Type.UnknownUnitTestElement;

            ITextControl textControl = context.GetData(DataConstants.TEXT_CONTROL);
            if (textControl == null)
              return false;

            JetBrains.MelbeTra.ProjectModel.ISolution solution = context.GetData(DataConstants.SOLUTION);
            if (solution == null)
              return false;

            IProjectFile projectFile = DocumentManager.GetInstance(solution).GetProjectFile(textControl.Document);
            if (projectFile == null)
              return false;
            // This is set before the explorer and code-model checks, so a false return can still
            // leave project non-null.
            project = projectFile.GetProject();

            IUnitCodeExplorer explorer = UnitTestPlugInManager.Instance.GetCodeExplorer(projectFile.GetProject());
            if (explorer == null)
              return false;

            // Get the EnvDTE project item corresponding to this document
            IVsHierarchy vsHierarchy;
            uint itemId;
            ProjectModelSynchronizer.GetInstance(projectFile.GetSolution()).GetHierarchyAndItemIDByProjectItem(
                    projectFile, out vsHierarchy, out itemId);
            if (vsHierarchy == null)
              return false;

            object obj;
            // VSHPROPID_ExtObject yields the automation object for the item. The HRESULT is
            // ignored, and the as-cast below returns false for anything that is not a ProjectItem.
            vsHierarchy.GetProperty(itemId, (int) __VSHPROPID.VSHPROPID_ExtObject, out obj);
            ProjectItem item = obj as ProjectItem;
            if (item == null)
              return false;

            // Find the test container AT AT THE CURRENT POSITION in this file.
            // We want to find what "Test Container" and/or "Test Method"
            // our caret is currently in
            FileCodeModel model = item.FileCodeModel;
            if (model == null)
              return false;

            // The search starts from the file's top-level elements, such as namespaces and
            // classes, using the FileCodeModel overload.
            CodeElement element = FindTestElementInChildren(textControl.Document, explorer, 
                                            textControl.CaretModel.Offset,
                                            model);
            if (element == null)
              return false;

            // Only classes and functions are returned by the search, so each of these two branches
            // maps one of them to its node type. A class yields UnitTestClass and a function
            // yields UnitTest.
            CodeClass2 codeClass = element as CodeClass2;
            if (codeClass != null)
            {
              qualifiedName = codeClass.FullName;
              nodeType = UnitTestNode.Type.UnitTestClass;
              return true;
            }

            CodeFunction2 codeFunction = element as CodeFunction2;
            if (codeFunction != null)
            {
              qualifiedName = codeFunction.FullName;
              nodeType = UnitTestNode.Type.UnitTest;
              return true;
            }

            return false;
    }      

    private static bool Contains(IDocument document, CodeElement codeElement, int offset)
    {
            TextPoint startPoint = codeElement.StartPoint;
            int start = document.GetOffsetByCoords(
                            new DocumentCoords(startPoint.Line - 1, startPoint.LineCharOffset - 1));

            if (offset < start)
              return false;

            TextPoint endPoint = codeElement.EndPoint;
            int end = document.GetOffsetByCoords(
                    new DocumentCoords(endPoint.Line - 1, endPoint.LineCharOffset - 1));
            if (offset > end)
              return false;

            return true;
    }

    /// <summary>
    /// A fixture that contains the caret is searched for a test method, and the fixture itself is
    /// returned if none matches. A test method containing the caret is returned directly. Any other
    /// element, such as a namespace or a non-test class, is descended into, which reaches nested
    /// fixtures.
    /// </summary>
    private static CodeElement GetTestCodeElementAtPoint(IDocument document, IUnitCodeExplorer explorer,
            CodeElement parent, int offset)
    {
            CodeClass2 codeClass = parent as CodeClass2;
            if (codeClass != null && explorer.IsTestFixture(codeClass) && Contains(document, parent, offset))
            {
              CodeElement child = FindTestElementInChildren(document, explorer, offset, parent);
              return child != null ? child : parent;
            }

            CodeFunction2 codeFunction = parent as CodeFunction2;
            if (codeFunction != null && explorer.IsTestMethod(codeFunction) && Contains(document, parent, offset))
            {
              return parent;
            }

            return FindTestElementInChildren(document, explorer, offset, parent);
    }
    
    /// <summary>
    /// The search is depth-first over the children in model order, and the first non-null match
    /// wins. It returns null when no child or descendant matches.
    /// </summary>
    private static CodeElement FindTestElementInChildren(IDocument document, IUnitCodeExplorer explorer,
            int offset, CodeElement parent)
    {
            foreach (CodeElement child in parent.Children)
            {
              CodeElement result = GetTestCodeElementAtPoint(document, explorer, child, offset);
              if (result != null)
                return result;
            }

            return null;
    }

    /// <summary>
    /// This overload exists because FileCodeModel exposes its top-level elements through
    /// CodeElements rather than Children.
    /// </summary>
    private static CodeElement FindTestElementInChildren(IDocument document, IUnitCodeExplorer explorer,
            int offset, FileCodeModel parent)
    {
            foreach (CodeElement child in parent.CodeElements)
            {
              CodeElement result = GetTestCodeElementAtPoint(document, explorer, child, offset);
              if (result != null)
                return result;
            }

            return null;
    }

    /// <summary>
    /// With an editor active, the action is enabled only when the caret is on a test. Without one,
    /// it is enabled if GetProjects yields at least one project. nextUpdate is not called.
    /// </summary>
    public override bool Update(IDataContext context, ActionPresentation presentation,
                                DelegateUpdate nextUpdate)
    {
            ITextControl textControl = context.GetData(DataConstants.TEXT_CONTROL);
            if (textControl != null)
            {
              JetBrains.MelbeTra.ProjectModel.IProject project;
              string qualifiedName;
              UnitTestNode.Type nodeType;
              return GetTestUnderCursor(context, out project, out qualifiedName, out nodeType);
            }

            return GetProjects(context).Length > 0;
    }
  }

  [ActionHandler("UnitTestRunner.Run")]
  public class UnitTestRunAction : UnitTestVSAddinActionBase, IActionHandler
  {
    /// <summary>
    /// A test or fixture under the caret is run alone. Otherwise every project from GetProjects is
    /// run.
    /// </summary>
    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
            JetBrains.MelbeTra.ProjectModel.ISolution solution = context.GetData(DataConstants.SOLUTION);

            string qualifiedName;
            UnitTestNode.Type nodeType;
            JetBrains.MelbeTra.ProjectModel.IProject project;
            if (GetTestUnderCursor(context, out project, out qualifiedName, out nodeType))
            {
              // The return that follows keeps the project-wide run below from also executing.
              UnitTestRunner.GetInstance(solution).Run(
                      project, qualifiedName, nodeType);
              return;
            }

            UnitTestRunner.GetInstance(solution).Run(GetProjects(context));
    }
  }

  [ActionHandler("UnitTestRunner.Debug")]
  public class UnitTestDebugAction : UnitTestVSAddinActionBase, IActionHandler
  {
    /// <summary>
    /// This mirrors UnitTestRunAction.Execute but calls the runner's Debug overloads.
    /// </summary>
    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
            JetBrains.MelbeTra.ProjectModel.ISolution solution = context.GetData(DataConstants.SOLUTION);

            string qualifiedName;
            UnitTestNode.Type nodeType;
            JetBrains.MelbeTra.ProjectModel.IProject project;
            if (GetTestUnderCursor(context, out project, out qualifiedName, out nodeType))
            {
              UnitTestRunner.GetInstance(solution).Debug(
                      project, qualifiedName, nodeType);
              return;
            }

            UnitTestRunner.GetInstance(solution).Debug(GetProjects(context));
    }
  }
}
