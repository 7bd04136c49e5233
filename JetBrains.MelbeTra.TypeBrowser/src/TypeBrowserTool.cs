/*
 * Opens a type browser window for a solution and registers it with the window manager under the
 * descriptor's id. The created tool content is stored on the solution's TypeBrowserImpl and
 * cleared there when the tool closes. Create is the only entry point because the constructor is
 * private.
 */
using System.Windows.Forms;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.WindowManagement;
using JetBrains.MelbeTra.WindowManagement.Controls;
using JetBrains.MelbeTra.TypeBrowser.Impl;

namespace JetBrains.MelbeTra.TypeBrowser
{
  internal class TypeBrowserTool
  {
    private readonly ISolution mySolution;

    private TypeBrowserTool(ISolution solution)
    {
      mySolution = solution;

      TypeBrowserControl browserControl = new TypeBrowserControl(mySolution);
      ToolContent toolContent = new ToolContent(TypeBrowserDescriptor.ID, true, null, browserControl);
      toolContent.ToolClosed += new ObjectClosedHandler(OnToolClosed);

      // The window starts at (200, 200) with the control's initial size of 672 by 464, which is
      // set in InitializeComponent.
      EditorTabLayout layout = new EditorTabLayout(new SingleToolContentLayout(toolContent.Id), 0, new System.Drawing.Point(200, 200), browserControl.Size);
      WindowManager.Instance.AddTool(toolContent, layout);
      ((TypeBrowserImpl)TypeBrowser.GetInstance(mySolution)).Tool = toolContent;
    }

    private void OnToolClosed(object closedObject)
    {
      ((TypeBrowserImpl)TypeBrowser.GetInstance(mySolution)).Tool = null;
    }

    public static void Create(ISolution solution)
    {
      new TypeBrowserTool(solution);
    }
  }
}
