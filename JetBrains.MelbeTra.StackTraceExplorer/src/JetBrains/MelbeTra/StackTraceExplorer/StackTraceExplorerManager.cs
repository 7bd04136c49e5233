using System.Drawing;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.WindowManagement;
using MelbeTra;

namespace JetBrains.MelbeTra.StackTraceExplorer {
  /// <summary>
  /// The stack trace explorer of an open solution: the tool content of StackTraceExplorerDescriptor,
  /// added hidden at the bottom of the main form when the solution opens (ActivateTool.StackTraceExplorer
  /// shows it) and removed when it closes. A link clicked in it opens the frame's file at its line.
  /// </summary>
  [SolutionComponentInterface(ProgramConfigurations.VS_ADDIN | ProgramConfigurations.TEST)]
  [SolutionComponentImplementation(ProgramConfigurations.VS_ADDIN | ProgramConfigurations.TEST)]
  public class StackTraceExplorerManager : ISolutionComponent {
    private readonly ISolution mySolution;
    private StackTraceExplorerControl myControl;
    private ToolContent myContent;

    public StackTraceExplorerManager(ISolution solution) {
      mySolution = solution;
    }

    public void Init() {
    }

    public void Dispose() {
    }

    public void AfterSolutionOpened() {
      WindowManager manager = WindowManager.Instance;
      if (manager == null)
        return;
      myControl = new StackTraceExplorerControl(mySolution);
      myControl.LinkClicked += new LinkClickedEventHandler(OnLinkClicked);
      myContent = new ToolContent(StackTraceExplorerDescriptor.ID, false, null, myControl);
      manager.AddTool(myContent, new OnSideLayout(ESide.BOTTOM, new SingleToolContentLayout(StackTraceExplorerDescriptor.ID), 1.0, Point.Empty, new Size(0, 200)));
      manager.HideTool(myContent);
    }

    public void BeforeSolutionClosed() {
      if (myContent == null)
        return;
      WindowManager.Instance.RemoveTool(myContent);
      myControl.Dispose();
      myContent = null;
      myControl = null;
    }

    private static void OnLinkClicked(object sender, LinkClickedEventArgs args) {
      HyperlinkNavigator.Navigate(args.Link);
    }
  }
}
