/*
 * Solution component that hosts find results in tool windows. AfterSolutionOpened docks an empty
 * tabbed container named "FindResults" at the bottom. Each ShowResults call fills a new view from
 * the provider and adds it as a temporary tab inside that container, and the tab's content is
 * mapped to its view so closing the tab disposes the view. BeforeSolutionClosed removes every tab
 * and then the container. Under the test shell no windows are created, but ShowResults still
 * returns the filled view.
 */
using System.Collections;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.FindResultsView.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.FindResultsView
{
  [SolutionComponentImplementation(ProgramConfigurations.ALL)]
  [SolutionComponentInterface(ProgramConfigurations.ALL)]
  public class FindResultsViewManager : ISolutionComponent
  {
    /// <summary>
    /// The id "FindResults" is the same name given to the container and to the tab layouts below.
    /// </summary>
    [ToolDescriptor(ProgramConfigurations.MELBETRA)]
    private class FindResultsWindowDescriptor : IToolDescriptor
    {
      public const string ID = "FindResults";

      public string Id
      {
        get { return ID; }
      }

      public System.Drawing.Image Image
      {
        get { return null; }
      }

      public string Name
      {
        get { return "Find Results"; }
      }

      public string ShortcutString
      {
        get { return "Control+Alt+U"; }
      }
    }

    private ToolContainer myContainer;
    /// <summary>
    /// Open tab contents in the order they were added, so BeforeSolutionClosed can remove them from
    /// the front.
    /// </summary>
    private ArrayList myContents = new ArrayList();
    /// <summary>
    /// Maps each tab content to its view so the view can be disposed when the tab closes.
    /// </summary>
    private Hashtable myViews = new Hashtable();

    public static FindResultsViewManager GetInstance(ISolution solution)
    {
      return (FindResultsViewManager) solution.GetComponent(typeof (FindResultsViewManager));
    }

    public IFindResultsView ShowResults(IFindResultsItemsProvider provider)
    {
      FindResultsView.Impl.FindResultsView view = new FindResultsView.Impl.FindResultsView(false);
      FindResultsViewPanel panel = view.Panel;
      view.SetResults(provider);

      if (!Shell.Shell.Instance.IsTestShell)
      {
        string contentId = WindowManager.Instance.RegisterTemporaryTool(provider.Title, null);
        ToolContent content = new ToolContent(contentId, true, null, panel);

        // Places the tab inside the "FindResults" container that AfterSolutionOpened created.
        InTabbedLayout layout = new InTabbedLayout("FindResults", false, new SingleToolContentLayout(contentId));
        WindowManager.Instance.AddTool(content, layout);

        myContents.Add(content);
        myViews.Add(content, view);

        // Subscribed before activation so that closing the tab always reaches OnContentClosed.
        content.ToolClosed += OnContentClosed;

        WindowManager.Instance.ActivateTool(content);
      }

      return view;
    }

    /// <summary>
    /// Unsubscribes, disposes the view and removes the content from both collections; the asserts
    /// expect a ToolContent that this manager registered.
    /// </summary>
    private void OnContentClosed(object closedObject)
    {
      if (!Shell.Shell.Instance.IsTestShell)
      {
        ToolContent content = closedObject as ToolContent;
        Logger.Assert(content != null);
        content.ToolClosed -= OnContentClosed;

        FindResultsView.Impl.FindResultsView view = (FindResultsView.Impl.FindResultsView) myViews[content];
        Logger.Assert(view != null, "view != null");
        view.Dispose();

        myViews.Remove(content);
        myContents.Remove(content);
      }
    }

    public void AfterSolutionOpened()
    {
      if (!Shell.Shell.Instance.IsTestShell)
      {
        TabbedLayout layout = new TabbedLayout();
        ContainerLayout containerLayout = new ContainerLayout("FindResults", layout);
        OnSideLayout onSideLayout = new OnSideLayout(ESide.BOTTOM, containerLayout,
          1.0, new System.Drawing.Point(300, 300), new System.Drawing.Size(400, 300));

        myContainer = new ToolContainer("FindResults", false, true, true);
        WindowManager.Instance.AddTool(myContainer, onSideLayout);
      }
    }

    public void BeforeSolutionClosed()
    {
      if (!Shell.Shell.Instance.IsTestShell)
      {
        // Nothing in this loop shrinks myContents itself; it ends only because each removal
        // reaches OnContentClosed, which drops myContents[0].
        while (myContents.Count > 0)
        {
          WindowManager.Instance.RemoveTool(myContents[0] as ToolContent);
        }

        if (myContainer != null)
        {
          WindowManager.Instance.RemoveTool(myContainer);
        }

        myViews.Clear();
      }
    }

    public void Init()
    {
    }

    public void Dispose()
    {
    }
  }
}
