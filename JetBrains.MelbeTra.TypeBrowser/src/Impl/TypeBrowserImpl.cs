/*
 * Solution-level component that opens the type browser tool window and can point it at a declared
 * element. Show asks TypeBrowserTool.Create for the window when none is known yet, then reads
 * myTool. Here myTool is only assigned through the internal Tool setter, so the window must have
 * been handed back through it by the time Create returns. When the solution closes, the window is
 * hidden if it exists.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.WindowManagement;
using JetBrains.MelbeTra.XmlDoc;
using JetBrains.UI.RichText;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.PopupWindowManager;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TypeBrowser.Impl
{
	[SolutionComponentImplementation(ProgramConfigurations.ALL)]
  public class TypeBrowserImpl : TypeBrowser, ISolutionComponent
	{
		readonly ISolution						mySolution;
    /// <summary>
    /// Tool window content; stays null until the Tool setter is called.
    /// </summary>
    ToolContent           myTool = null;

		public TypeBrowserImpl(ISolution solution)
		{
			mySolution	   		= solution;
		}

    public override void Show(IDeclaredElement declaredElement, bool activate)
    {
      if (myTool == null)
      {
        // Create returns nothing used here; myTool is expected to be filled in through the Tool
        // setter.
        TypeBrowserTool.Create(mySolution);
      }

      if (declaredElement != null)
      {
        // The tool's control is cast to TypeBrowserControl so it can be pointed at the element.
        TypeBrowserControl typeBrowserControl = (TypeBrowserControl) myTool.Control;
        typeBrowserControl.NavigateTo(declaredElement);
      }


      // The window is shown even when declaredElement is null; focus moves to it only when
      // activate is true.
      WindowManager.Instance.ShowTool(myTool);
      if (activate)
      {
        WindowManager.Instance.ActivateTool(myTool);
      }
    }

    internal ToolContent Tool
    {
      set
      {
        myTool = value;
      }
    }

    #region ISolutionComponent Members

    public void AfterSolutionOpened()
    {
    }

    /// <summary>
    /// Hides the window only if one was ever created.
    /// </summary>
    public void BeforeSolutionClosed()
    {
      if (myTool != null)
      {
        WindowManager.Instance.HideTool(myTool);
      }
    }

    public void Init()
    {
    }

    #endregion

    #region IComponent Members

    public void Dispose()
    {
    }

    #endregion
  }
}
