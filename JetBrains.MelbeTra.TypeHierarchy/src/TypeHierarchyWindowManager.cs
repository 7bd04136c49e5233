/*
 * Runs the type hierarchy tool window for one solution. AfterSolutionOpened adds a shared
 * right-docked container and subscribes to PSI cache changes; ShowTypeHierarchyWindow opens a tab
 * holding a new TypeHierarchyPanel; BeforeSolutionClosed removes all of it. Each tab's ToolContent
 * and panel sit in lists and in two hashtables that map each to the other, and closing a tab drops
 * all four entries. Cache-change events are debounced through an Alarm so that panels rebuild only
 * after changes pause. Init must run before any tab title is formatted, since it creates the
 * presenter.
 */
using System.Collections;
using System.Drawing;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy.Views;
using JetBrains.MelbeTra.TypeHierarchy.UI;
using JetBrains.MelbeTra.TypeHierarchy.Views;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement;
using Action = JetBrains.MelbeTra.Shell.Action;

namespace JetBrains.MelbeTra.TypeHierarchy
{
  [SolutionComponentImplementation(ProgramConfigurations.VS_ADDIN | ProgramConfigurations.TEST)]
  [SolutionComponentInterface(ProgramConfigurations.VS_ADDIN | ProgramConfigurations.TEST)]
  public class TypeHierarchyWindowManager : ISolutionComponent
  {
    /// <summary>
    /// Delay handed to the Alarm; each new cache change restarts it, so changes 100 apart cause one
    /// refresh, 400 after the last.
    /// </summary>
    private const int CACHE_UPDATE_DELAY = 400;

    private ToolContainer myContainer;
    private ISolution mySolution;
    private DeclaredElementPresenter presenter;
    private Alarm myAlarm;
    private ArrayList myContents = new ArrayList();
    private ArrayList myPanels = new ArrayList();
    /// <summary>
    /// Maps ToolContent to panel; myPanelsMapping below holds the reverse, and both must change
    /// together.
    /// </summary>
    private Hashtable myToolsMapping = new Hashtable();
    private Hashtable myPanelsMapping = new Hashtable();
    /// <summary>
    /// Pending refresh request, or null before the first cache change.
    /// </summary>
    private AlarmActionHandle myAlarmActionHandle = null;

    public TypeHierarchyWindowManager(ISolution solution)
    {
      mySolution = solution;
    }

    public static TypeHierarchyWindowManager GetInstance(ISolution solution)
    {
      return (TypeHierarchyWindowManager)solution.GetComponent(typeof(TypeHierarchyWindowManager));
    }

    public void Init()
    {
      presenter = new DeclaredElementPresenter();
      presenter.ShowName = NameStyle.SHORT;
      presenter.ShowTypeParameters = TypeParameterStyle.FULL;
    }

    public void Dispose()
    {
    }

    private string GetTabTitle(ITypeHierarchyView view)
    {
      // No separator is inserted, so any spacing must come from the view's TabTitle.
      return view.TabTitle + presenter.Format(view.HierarchyStartElement);
    }

    public void ShowTypeHierarchyWindow(ITypeElement element)
    {
      string toolId = WindowManager.Instance.RegisterTemporaryTool(null, null);
      ITypeHierarchyView view;
      // Interfaces open in a SubTypesHiererchyView; any other type element opens in a
      // ClassHierarchyView.
      if (element is IInterface)
      {
        view = new SubTypesHiererchyView(element);
      }
      else
      {
        view = new ClassHierarchyView(element);
      }

      TypeHierarchyPanel panel = new TypeHierarchyPanel(element);
      myPanels.Add(panel);

      ToolContent content = new ToolContent(toolId, true, null, panel);
      InTabbedLayout layout = new InTabbedLayout(TypeHierarchyToolDescriptor.ID, false, new SingleToolContentLayout(toolId));

      myContents.Add(content);
      // The mappings must exist before SetView below, because SetView calls back into SetTabTitle,
      // which looks the content up by panel.
      myToolsMapping[content] = panel;
      myPanelsMapping[panel] = content;
      content.ToolClosed += new ObjectClosedHandler(OnContentClosed);

      WindowManager.Instance.AddTool(content, layout);
      // Runs after AddTool and the mappings so the tab exists when its title is set.
      panel.SetView(view);
      WindowManager.Instance.ActivateTool(content);
    }

    private void OnContentClosed(object closedObject)
    {
      ToolContent content = closedObject as ToolContent;
      // Looked up first so both mappings can be cleared together.
      TypeHierarchyPanel panel = (TypeHierarchyPanel)myToolsMapping[content];
      myPanels.Remove(panel);
      myToolsMapping.Remove(content);
      myPanelsMapping.Remove(panel);
      Logger.Assert(content != null);
      // A new delegate for the same target and method compares equal, so this removes the handler
      // added in ShowTypeHierarchyWindow.
      content.ToolClosed -= new ObjectClosedHandler(OnContentClosed);
      // BeforeSolutionClosed's loop relies on this removal to shrink myContents.
      myContents.Remove(content);
    }

    public void SetTabTitle(TypeHierarchyPanel panel)
    {
      // Only panels registered by ShowTypeHierarchyWindow have an entry; any other panel yields
      // null here.
      ToolContent content = (ToolContent)myPanelsMapping[panel];
      content.Description = GetTabTitle(panel.CurrentView);
    }

    public void AfterSolutionOpened()
    {
      TabbedLayout tabbedLayout = new TabbedLayout(new AbsoluteLayout[0]);
      ContainerLayout containerLayout = new ContainerLayout(TypeHierarchyToolDescriptor.ID, tabbedLayout);
      ToolWindowLayout windowLayout = new OnSideLayout(ESide.RIGHT, containerLayout, 1d, new Point(300, 300), new Size(400, 300));

      myContainer = new ToolContainer(TypeHierarchyToolDescriptor.ID, false, true, true);
      WindowManager.Instance.AddTool(myContainer, windowLayout);

      // HandleCachesChanged and BeforeSolutionClosed both use this Alarm, so they depend on this
      // method having run.
      myAlarm = new Alarm();
      PsiManager psiManager = PsiManager.GetInstance(mySolution);
      psiManager.CachesChanged += new CachesChangedHandler(HandleCachesChanged);
    }

    private void OnCacheAlarm()
    {
      // One read lock covers the refresh of every open panel.
      using (ReadLockCookie.Create())
      {
        foreach (TypeHierarchyPanel panel in myPanels)
        {
          panel.OnCacheChanged();
        }
      }
    }

    private void HandleCachesChanged(IProjectFile file)
    {
      // Cancelling the pending request before adding a new one is what collapses a burst of
      // changes into one refresh.
      if (myAlarmActionHandle != null)
      {
        myAlarm.CancelRequest(myAlarmActionHandle);
      }
      myAlarmActionHandle = myAlarm.AddRequest(new Action(OnCacheAlarm), CACHE_UPDATE_DELAY);
    }

    public void BeforeSolutionClosed()
    {
      // Cancelled first so no queued refresh runs against windows being removed.
      myAlarm.CancelAllRequests();
      PsiManager psiManager = PsiManager.GetInstance(mySolution);
      psiManager.CachesChanged -= new CachesChangedHandler(HandleCachesChanged);

      // Always removes index 0; the loop ends only because closing a tab removes it from
      // myContents through OnContentClosed.
      while (myContents.Count > 0)
      {
        WindowManager.Instance.RemoveTool(myContents[0] as ToolContent);
      }
      WindowManager.Instance.RemoveTool(myContainer);
    }
  }
}
