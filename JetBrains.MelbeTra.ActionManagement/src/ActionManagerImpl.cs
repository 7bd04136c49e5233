/*
 * Connects WinForms menus to the action system. ActionManagerImpl registers itself as an
 * application message filter: shortcuts get the first chance at each message, and right-button
 * release or a context-menu key opens a popup menu. A data context finds a requested datum by
 * walking from the focused or pointed-at control outward, then falling back to registered rules.
 * Main, context and sub-menus are built from action groups and updated against a data context
 * before they are shown; after the update, separators and mnemonics are recomputed for that menu
 * level. Presentation, shortcut and assembly-record types supply the value equality these
 * structures compare with.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.DataStructures;
using Win = System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// Action manager for the VS_ADDIN configuration. myInitialized gates UpdateVisible, so refresh
  /// requests that arrive before Init completes are ignored.
  /// </summary>
  [ShellComponentImplementation(ProgramConfigurations.VS_ADDIN)]
  class ActionManagerImpl : ActionManagerBase, IMessageFilter
  {
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_RBUTTONUP = 0x0205;

    protected bool myInitialized;

    /// <summary>
    /// Runs for every message the application pumps, and returning true swallows the message. The
    /// shortcut manager is asked first, so a key it handles never reaches the popup-menu checks
    /// below.
    /// </summary>
    public bool PreFilterMessage(ref Message m)
    {
      if (myShortcutManager.ProcessMessage(ref m)) return true;
      if (m.Msg==WM_RBUTTONUP)
      {
        // A right-button release shows a popup at the current cursor position; ShowPopupMenu's
        // return value decides whether the message is consumed.
        return ShowPopupMenu(Control.MousePosition);
      }
      else if (m.Msg == WM_KEYDOWN && (int)m.WParam == 93)
      {
        // A key-down whose key code is 93 shows the popup through the parameterless overload,
        // which takes no mouse point.
        return ShowPopupMenu();
      }
      return false;
    }

    /// <summary>
    /// Builds a fresh context rooted at the control under the given screen point, so lookups start
    /// there rather than at the focused control.
    /// </summary>
    public override IDataContext GetDataContext(Point screenPoint)
    {
      return DataContextImpl.GetDataContext(screenPoint, myDataRules);
    }

    public override IDataContext GetDataContext()
    {
      return DataContextImpl.GetDataContext(myDataRules);
    }

    public override void Init()
    {
      Logger.LogMessage(LoggingLevel.INFO, "ActionManagerImpl::Init");
      // Base initialization runs first, so the filter receives messages only after the base state
      // exists.
      base.Init();
      // add message filtering to handle ContextMenu key
      Application.AddMessageFilter(this);
      // Set last, so UpdateVisible stays a no-op until base initialization and filter registration
      // are both done.
      myInitialized = true;
    }

    public override void Dispose()
    {
      // The filter is removed before base disposal, so no message is routed here while the base is
      // being torn down.
      Application.RemoveMessageFilter(this);
      base.Dispose();
    }

    public override void ShowContextMenu(IActionGroup group, Control control, Point screenPoint)
    {
      // The context is built from the focused control, not from screenPoint; the point is only
      // converted to client coordinates to place the menu.
      IDataContext dataContext = GetDataContext();
      PopupMenu(control, group.Id, control.PointToClient(screenPoint), dataContext);
    }

    /// <summary>
    /// Builds one context from the focused control and uses it to refresh the main window's menu
    /// (only when that menu is a MainMenuWithAction) and the toolbars.
    /// </summary>
    protected internal override void UpdateVisible()
    {
      if (!myInitialized)
        return;

      IDataContext ctx = this.GetDataContext();
      Form mainWindow = UIApplicationShell.Instance.MainWindow as Form;
      if (mainWindow != null)
      {
        MainMenuWithAction mainMenu = mainWindow.Menu as MainMenuWithAction;
        if (mainMenu != null)
          mainMenu.Update(ctx);
      }
      UpdateToolbars(ctx);
    }

    public override void RemoveAction(IUpdatableAction action)
    {
      base.RemoveAction(action);
      // Refreshes menu and toolbar state once the action has been removed.
      UpdateVisible();
    }
  }
  
  /// <summary>
  /// Records that an action was inserted into an existing group; LoadedActionsInfo stores these
  /// records per assembly.
  /// </summary>
  public class InsertedActionInfo
  {
    public readonly IActionGroup  ModifiedActionGroup;
    public readonly IActionBase InsertedAction;
    
    public InsertedActionInfo(IActionGroup  modifiedActionGroup, IActionBase  insertedAction)
    {
      ModifiedActionGroup = modifiedActionGroup;
      InsertedAction = insertedAction;
    }
  }

  /// <summary>
  /// Key that identifies one actions XML resource inside one assembly. ActionsXmlAttribute allows
  /// several instances per assembly, so the assembly and the resource name together form the
  /// identity.
  /// </summary>
  public class ActionsAssembly
  {
    public readonly Assembly Assembly;
    public readonly string ActionsXml;
    
    public ActionsAssembly(Assembly assembly, ActionsXmlAttribute actionsXml)
    {
      Assembly = assembly;
      ActionsXml = actionsXml.XmlResourceName;
    }

    public override bool Equals(object obj)
    {
      ActionsAssembly that = obj as ActionsAssembly;
      return that != null && that.Assembly == Assembly && that.ActionsXml == ActionsXml;
    }
    
    public override int GetHashCode()
    {
      // Equal instances hash alike because both parts are combined; a null ActionsXml makes this
      // call throw.
      return Assembly.GetHashCode() * 137 + ActionsXml.GetHashCode();
    }
  }

  /// <summary>
  /// Keeps, per ActionsAssembly, the actions created from it and the actions it inserted into
  /// groups, so they can be listed or dropped together.
  /// </summary>
  public class LoadedActionsInfo
  {
    OneToListMap<ActionsAssembly,IUpdatableAction> myCreatedActions = new OneToListMap<ActionsAssembly,IUpdatableAction>();
    OneToListMap<ActionsAssembly,InsertedActionInfo> myInsertedActions = new OneToListMap<ActionsAssembly,InsertedActionInfo>();

    public void AddCreatedAction(ActionsAssembly assembly, IUpdatableAction action)
    {
      myCreatedActions.AddValue(assembly, action);
    }

    public void AddInsertedActions(ActionsAssembly assembly, IActionGroup group, IActionBase[] actions)
    {
      foreach (IActionBase action in actions)
      {
        InsertedActionInfo insertedInfo = new InsertedActionInfo(group, action);
        myInsertedActions.AddValue(assembly, insertedInfo);
      }
    }

    /// <summary>
    /// Removes both lists for the key; the ContainsKey guards make this a no-op for an assembly
    /// that registered nothing.
    /// </summary>
    public void ClearAssemblyActions(ActionsAssembly assembly)
    {
      if (myCreatedActions.ContainsKey(assembly))
        myCreatedActions.RemoveKey(assembly);
      if (myInsertedActions.ContainsKey(assembly))
        myInsertedActions.RemoveKey(assembly);
    }
    
    public IList<IUpdatableAction> GetCreatedActions(ActionsAssembly assembly)
    {
      return myCreatedActions[assembly];
    }
    
    public IList<InsertedActionInfo> GetInsertedActions(ActionsAssembly assembly)
    {
      return myInsertedActions[assembly];
    }
  }

  /// <summary>
  /// ActionPresentation contains presentation info of the action and its options:
  /// text, image, visible, description.
  /// </summary>
  public class ActionPresentation
  {
    private string myText;
    private Image myImage;
    /// <summary>
    /// Defaults to true, so a presentation made by the parameterless constructor is visible.
    /// </summary>
    private bool myVisible = true;
    private string myDescription;
    
    public string Text
    {
      get { return myText; }
      set { myText = value; }
    }
    
    public Image Image
    {
      get { return myImage; }
      set { myImage = value; }
    }
    
    public bool Visible
    {
      get { return myVisible; }
      set { myVisible = value; }
    }
    
    public string Description
    {
      get { return myDescription; }
      set { myDescription = value; }
    }
    
    /// <summary>
    /// This single instance is shared and mutable, so setting a property on it changes it for every
    /// holder; Clone gives an independent copy.
    /// </summary>
    public static readonly ActionPresentation Empty = new ActionPresentation(string.Empty /* for correct toolbar loading*/, null, true);
    
    public ActionPresentation() { }
    
    public ActionPresentation(string text, Image image) : this(text, image, true) { }
    
    public ActionPresentation(string text, Image image, bool visible) 
    {
      myText = text;
      myImage = image;
      myVisible = visible;
    }

    public ActionPresentation(string text, Image image, bool visible, string description) : this(text, image, visible) 
    {
      myDescription = description;
    }
    
    /// <summary>
    /// Virtual so that subclasses can copy their extra state; CheckedActionPresentation overrides
    /// it to keep its own type and flags.
    /// </summary>
    public virtual ActionPresentation Clone()
    {
      return new ActionPresentation(Text, Image, Visible, Description);
    }

    public override bool Equals(object obj)
    {
      ActionPresentation that = obj as ActionPresentation;
      if (that == null) return false;
      // Image is compared by reference, so two separately loaded images that look identical are
      // not equal.
      return myText == that.Text && myImage == that.Image && myVisible == that.Visible && myDescription == that.Description;
    }

    protected static int GetObjectHashCode(object obj)
    {
      // Null fields contribute 0 to the hash.
      return obj == null ? 0 : obj.GetHashCode();
    }

    public override int GetHashCode()
    {
      // A weighted sum of the field hashes. For example, new ActionPresentation() has null text,
      // image and description and Visible true, so it hashes to 0 + 0 + 1*357 + 0 = 357.
      return GetObjectHashCode(myText)*731 + GetObjectHashCode(myImage)*113 + GetObjectHashCode(myVisible)*357 + GetObjectHashCode(myDescription)*431;
    }
  }
  
  /// <summary>
  /// CheckedActionPresentation used for checked actions i.e. menu or toolbar items with appropriate state.
  /// The same as ActionPresentation, and also adds properites Checked and RadioCheck.
  /// </summary>
  public class CheckedActionPresentation: ActionPresentation
  {
    private bool myChecked;
    private bool myRadioCheck;
    
    /// <summary>Whether menu item (or toolbar button) is checked</summary>
    public bool Checked
    {
      get { return myChecked; }
      set { myChecked = value; }
    }
    
    /// <summary>Defines the type of the item is menu item is checked (using std Win CheckMark or RadioMark)</summary>
    public bool RadioCheck
    {
      get { return myRadioCheck; }
      set { myRadioCheck = value; }
    }
    
    public CheckedActionPresentation()
    {
    }
    
    public CheckedActionPresentation(string text, Image image, bool visible, bool _checked, bool radioCheck) 
     : base(text, image, visible)
    {
      myChecked = _checked;
      myRadioCheck = radioCheck;
    }

    public CheckedActionPresentation(string text, Image image, bool visible, string description, bool _checked, bool radioCheck) 
      : base(text, image, visible, description)
    {
      myChecked = _checked;
      myRadioCheck = radioCheck;
    }

    /// <summary>
    /// Keeps the runtime type, so a clone of a checked presentation still carries Checked and
    /// RadioCheck.
    /// </summary>
    public override ActionPresentation Clone()
    {
      return new CheckedActionPresentation(Text, Image, Visible, Description, Checked, RadioCheck);
    }
    
    public override bool Equals(object obj)
    {
      CheckedActionPresentation that = obj as CheckedActionPresentation;
      if (that == null) return false;
      // Both sides must be checked presentations; the base compares the four shared fields, then
      // the two flags are compared here.
      return base.Equals(obj) && myChecked == that.Checked && myRadioCheck == that.RadioCheck;
    }
    
    public override int GetHashCode()
    {
      // Adds the flag hashes to the base hash. For example, a visible, unchecked, non-radio
      // presentation with no other fields gives 357 + 0*511 + 0*841 = 357.
      return base.GetHashCode() + myChecked.GetHashCode() * 511 + myRadioCheck.GetHashCode() * 841;
    }
  }

  /// <summary>
  /// Base for handlers that act on the IExpandCollapseProvider found in the context. The action is
  /// enabled only while a provider is present, and nextUpdate is never consulted.
  /// </summary>
  abstract class ExpandCollapseActionHandler : IActionHandler
  {
    public abstract void Execute(IDataContext context, DelegateExecute nextExecute);

    public IExpandCollapseProvider GetProvider(IDataContext context)
    {
      return context.GetData(ActionManager.EXPAND_COLLAPSE_PROVIDER);
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return GetProvider(context) != null;
    }
  }

  [ActionHandler("Expand")]
  class ExpandActionHandler : ExpandCollapseActionHandler
  {
    public override void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      IExpandCollapseProvider provider = GetProvider(context);
      // Looks the provider up again from this context. nextExecute is not called, so later
      // handlers in the chain do not run.
      provider.Expand();
    }
  }

  [ActionHandler("Collapse")]
  class CollapseActionHandler : ExpandCollapseActionHandler
  {
    public override void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      IExpandCollapseProvider provider = GetProvider(context);
      // Same lookup as Expand; the chain also stops here.
      provider.Collapse();
    }
  }

  /// <summary>
  /// Assembly-level marker that names an embedded actions XML resource. Several can be applied to
  /// one assembly, and each applies only to the configurations in Configurations, which default to
  /// ALL.
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly,AllowMultiple=true)]
  public class ActionsXmlAttribute: Attribute
  {
    private string myXmlResourceName;
    private ProgramConfigurations myConfigurations = ProgramConfigurations.ALL;
    
    public ActionsXmlAttribute(string xmlResourceName)
    {
      myXmlResourceName = xmlResourceName;
    }
    
    public ProgramConfigurations Configurations
    {
      get { return myConfigurations; }
      set { myConfigurations = value; }
    }
    
    public string XmlResourceName
    {
      get { return myXmlResourceName; }
    }
  }

  /// <summary>
  /// DataContext implementation
  /// </summary>
  public class DataContextImpl: IDataContext
  {
    /// <summary>
    /// Starting point of the control walk. When it is null, only the rules are consulted.
    /// </summary>
    private Control myActiveControl;
    /// <summary>
    /// Constants this instance is currently resolving through rules, used to stop a rule that asks
    /// for the same constant again.
    /// </summary>
    private ArrayList myDataConstantsInUse = new ArrayList();
    private DataRuleCollection myDataRules;

    public DataContextImpl(Control activeControl, DataRuleCollection dataRules)
    {
      myActiveControl = activeControl;
      myDataRules = dataRules;
    }

    /// <summary>
    /// Resolution order: first, the nearest IDataProvider on the chain outward from the active
    /// control that returns non-null; then the first rule for the constant that returns non-null. A
    /// constant already being resolved by rules yields null at once, which breaks cycles such as
    /// rule A asking for B while B's rule asks for A.
    /// </summary>
    private object DoGetData(IDataConstant dataConstant)
    {
      if (myDataConstantsInUse.Contains(dataConstant)) return null;

      // search for data provider
      for(Control control = myActiveControl; control != null; )
      {
        IDataProvider dataProvider = control as IDataProvider;
        if (dataProvider != null)
        {
          object o = dataProvider.GetData(dataConstant);
          if (o != null) return o;
        }
        IParentProvider parentProvider = control as IParentProvider;
        // IParentProvider lets a control name a logical parent other than its WinForms Parent, and
        // that parent is where the walk continues.
        control = parentProvider != null ? parentProvider.GetParent() : control.Parent;
      }

      // query from rules
      object result = null;
      // Marked before the rules run, so a nested GetData for the same constant made from inside a
      // rule returns null; the mark is removed after the loop.
      myDataConstantsInUse.Add(dataConstant);
      // Rules are tried in the order the collection enumerates them; the first non-null result
      // wins and the remaining rules are skipped.
      foreach (DataRule rule in myDataRules[dataConstant])
      {
        result = rule(this);
        if (result != null)
          break;
      }
      myDataConstantsInUse.Remove(dataConstant);

      return result;
    }

    public T GetData<T>(DataConstant<T> dataConstant) where T: class
    {
      // A direct cast: a provider or rule that returns a non-T object for this constant throws
      // InvalidCastException, while null passes through.
      return (T) DoGetData(dataConstant);
    }

    public object GetData(IDataConstant dataConstant)
    {
      return DoGetData(dataConstant);
    }

    /// <summary>
    /// Stops at the first constant that resolves to null. For example, with three constants where
    /// the second is missing, the third is never queried. An empty array returns true.
    /// </summary>
    public bool CheckAllNotNull(params IDataConstant[] dataConstants)
    {
      bool result = true;
      for (int i=0; result && i<dataConstants.Length; i++)
        result &= DoGetData(dataConstants[i]) != null;
      return result;
    }

    /// <summary>
    /// The three factories differ only in which control starts the walk: the control under a screen
    /// point, the focused control, or a control passed in.
    /// </summary>
    internal static IDataContext GetDataContext(Point screenPoint, DataRuleCollection dataRules)
    {
      return new DataContextImpl(ControlUtil.FromPoint(screenPoint), dataRules);
    }

    internal static IDataContext GetDataContext(DataRuleCollection dataRules)
    {
      return new DataContextImpl(FocusManager.Instance.GetFocus(), dataRules);
    }

    internal static IDataContext GetDataContext(Control control, DataRuleCollection dataRules)
    {
      return new DataContextImpl(control, dataRules);
    }
  }

  // This is unordered collection which preserves multiple keys.
  public class DataRuleCollection: OneToListMap<IDataConstant, DataRule>
  {
  }

  /// <summary>
  /// Typed key for a datum. There is no Equals override, so each instance is a distinct key by
  /// reference; T fixes what GetData&lt;T&gt; casts the result to.
  /// </summary>
  public sealed class DataConstant<T>: IDataConstant where T: class
  {
    private readonly string myId;

    /// <summary>
    /// Without an id, Id stays null.
    /// </summary>
    public DataConstant()
    {
    }

    public DataConstant(string id)
    {
      myId = id;
    }

    /// <summary>
    /// The core's string id of the same datum (JetBrains.MelbeTra.Actions.DataConstants), or null.
    /// </summary>
    public string Id
    {
      get { return myId; }
    }
  }

  /// <summary>
  /// One-shot handler for the "Escape" action. Subscribe attaches it, and an Execute that does the
  /// work detaches it, so each subscription handles at most one escape.
  /// </summary>
  public abstract class EscapeActionHandlerBase : IActionHandler
  {
    bool myIsSubscribed = false;
    
    public virtual bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      Logger.Assert(myIsSubscribed);
      // When this handler is not available, the decision passes down the chain so that later
      // handlers can still enable the action.
      return IsAvailable(context) || nextUpdate();
    }
    
    public virtual void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      Logger.Assert(myIsSubscribed);
      if (IsAvailable(context))
      {
        // The finally block unsubscribes even if Execute throws, and the flag check allows for an
        // Execute that already unsubscribed itself.
        try
        {
          Execute(context);
        }
        finally
        {
          if (myIsSubscribed)
            Unsubscribe(true);
        }
      }
      else
      {
        // Not available here, so control passes to the next handler in the chain.
        nextExecute();
      }
    }
    
    protected abstract bool IsAvailable(IDataContext dataContext);

    protected abstract void Execute(IDataContext dataContext);

    public void Subscribe()
    {
      // Subscribe must not be called twice without an Unsubscribe in between.
      Logger.Assert(!myIsSubscribed);
      myIsSubscribed = true;
      IUpdatableAction action = ActionManager.Instance.GetAction("Escape");
      Logger.Assert(action != null, "Escape action not found");
      action.AddHandler(this);
    }

    public void Unsubscribe()
    {
      Unsubscribe(false);
    }
    
    /// <summary>
    /// True turns a missing subscription into a quiet no-op, as after Execute; false asserts that a
    /// subscription exists.
    /// </summary>
    private void Unsubscribe(bool mayBeUnsibscribed)
    {
      if (!mayBeUnsibscribed)
        Logger.Assert(myIsSubscribed, "myIsSubscribed");
      if (myIsSubscribed)
      {
        IUpdatableAction action = ActionManager.Instance.GetAction("Escape");
        Logger.Assert(action != null);
        action.RemoveHandler(this);
        myIsSubscribed = false;
      }
    }
  }

  /// <summary>
  /// Context menu tied to one data context fixed at construction. Its items are built once from the
  /// group and refreshed each time the menu pops up.
  /// </summary>
  public class ContextMenuWithAction: Win.ContextMenu, IDataContextHolder
  {
    private IDataContext myDataContext;

    public IDataContext DataContext
    {
      get { return myDataContext; }
    }

    public ContextMenuWithAction(IActionGroup actionGroup, IDataContext dataContext)
    {
      myDataContext = dataContext;
      MenuUtil.RebuildMenuItems(MenuItems, actionGroup);
    }

    protected override void OnPopup(EventArgs e)
    {
      // The update runs before base.OnPopup, so state, separators and mnemonics are current when
      // the menu shows. UpdateMenuItemWithChildren also refreshes each item's direct children.
      MenuUtil.UpdateMenuItems(MenuItems, myDataContext, MenuUtil.UpdateMenuItemWithChildren);
      base.OnPopup(e);
    }
  }

  /// <summary>
  /// Main menu that rebuilds its items whenever the group's contents change. It keeps the last
  /// context passed to Update, and its items read that context through their Parent.
  /// </summary>
  class MainMenuWithAction: Win.MainMenu, IDataContextHolder
  {
    private IActionGroup myActionGroup;

    private IDataContext myDataContext;
    public IDataContext DataContext
    {
      get { return myDataContext; }
    }

    public MainMenuWithAction(IActionGroup actionGroup)
    {
      myActionGroup = actionGroup;
      // The handler is attached before the first build; Dispose detaches it so the group stops
      // holding a reference to this menu.
      actionGroup.ContentsChanged += OnActionGroupChanged;
      RebuildMenu();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        myActionGroup.ContentsChanged -= OnActionGroupChanged;
        myActionGroup = null;
      }
      base.Dispose(disposing);
    }
    
    private void RebuildMenu()
    {
      MenuUtil.RebuildMenuItems(MenuItems, myActionGroup);
    }

    private void OnActionGroupChanged(IActionGroup group, IActionBase[] oldContents, IActionBase[] addedActions, IActionBase[] removedActions)
    {
      Logger.Assert(group == myActionGroup);
      RebuildMenu();
    }

    /// <summary>
    /// The context is stored first because top-level items read it through Parent when they are
    /// clicked or popped up.
    /// </summary>
    public void Update(IDataContext dataContext)
    {
      myDataContext = dataContext;
      MenuUtil.UpdateMenuItems(MenuItems, dataContext, MenuUtil.UpdateMenuItem);
    }
  }

  /// <summary>
  /// Menu item for one action. A group action gets child items built from its contents and rebuilt
  /// when they change. The item has no context of its own and borrows its parent's.
  /// </summary>
  class MenuItemWithAction: Win.MenuItem, IMenuItem, IActionTrigger, IDataContextHolder
  {
    protected ActionBase myAction;

    public bool IsSeparator
    {
      get { return myAction is Separator; }
    }

    public IDataContext DataContext
    {
      get
      {
        // Parent must implement IDataContextHolder. Nested items reach the root menu's context by
        // passing through each MenuItemWithAction parent in turn.
        IDataContextHolder owner = Parent as IDataContextHolder;
        Logger.Assert(owner != null);
        return owner.DataContext;
      }
    }

    public MenuItemWithAction(ActionBase action)
    {
      myAction = action;
      ActionGroup actionGroup = action as ActionGroup;
      if (actionGroup != null)
      {
        RebuildMenuItems();
        // Attached after the first build; Dispose detaches it.
        actionGroup.ContentsChanged += OnActionGroupChanged;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        ActionGroup actionGroup = myAction as ActionGroup;
        if (actionGroup != null)
          actionGroup.ContentsChanged -= OnActionGroupChanged;
        myAction = null;
      }
      base.Dispose(disposing);
    }
    
    private void RebuildMenuItems()
    {
      MenuUtil.RebuildMenuItems(MenuItems, myAction as ActionGroup);
    }

    private void OnActionGroupChanged(IActionGroup group, IActionBase[] oldContents, IActionBase[] addedActions, IActionBase[] removedActions)
    {
      Logger.Assert(myAction == group);
      RebuildMenuItems();
    }

    /// <summary>
    /// Only executable actions run on click; groups and separators get just the base click
    /// handling.
    /// </summary>
    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);

      // action
      ExecutableAction action = myAction as ExecutableAction;
      if (action != null)
      {
        action.Execute(DataContext);
      }
    }

    public void Update(IDataContext context)
    {
      // Updates this item, then its direct children; deeper levels are updated when their own
      // parent pops up.
      UpdateSelf(context);
      UpdateChildItems(context);
    }

    public void UpdateSelf(IDataContext context)
    {
      UpdatableAction action = myAction as UpdatableAction;

      if (action != null)
      {
        // update menu status
        Enabled = action.Update(context);

        // update menu text
        ActionPresentation presentation = action.Presentation;

        // When a shortcut is appended below, the stored text never matches the plain presentation
        // text, so it is reset and the shortcut is appended again on every update.
        MenuUtil.UpdateMenuItemText(this, presentation.Text);

        Visible = presentation.Visible;

        // Check state is copied only for checked presentations; other items keep whatever Checked
        // value they already had.
        CheckedActionPresentation checkedPresentation = presentation as CheckedActionPresentation;
        if (checkedPresentation != null)
        {
          Checked = checkedPresentation.Checked;
          RadioCheck = checkedPresentation.RadioCheck;
        }

        IExecutableAction exAction = myAction as IExecutableAction;

        if (exAction != null)
        {
          // The shortcut goes after a tab, which WinForms menus draw in a separate right-hand
          // column; each "Control" in it becomes "Ctrl".
          string shortcutString = ActionManager.Instance.GetShortcutsString(exAction);
          if (shortcutString != null && shortcutString != string.Empty)
            Text += "\t" + shortcutString.Replace("Control", "Ctrl") + "";
        }
      }
      else
      {
        // separator
        Logger.Assert(myAction is ISeparator, "Only separator allowed here");
        // Actions that are not updatable are treated as separators, and the text "-" makes
        // WinForms draw a separator line.
        Text = "-";
        Visible = true;
      }
    }

    protected void UpdateChildItems(IDataContext dataContext)
    {
      // update subitems
      MenuUtil.UpdateMenuItems(MenuItems, dataContext, MenuUtil.UpdateMenuItem);
    }

    protected override void OnPopup(EventArgs e)
    {
      UpdateChildItems(DataContext);
      base.OnPopup(e);
    }
    
    /// <summary>
    /// The explicit interface members forward to the WinForms properties, so MnemonicProcessor and
    /// Separator can work through IMenuItem and IActionTrigger.
    /// </summary>
    string IMenuItem.Text
    {
      get { return Text; }
      set { Text = value; }
    }
    
    bool IActionTrigger.Visible
    {
      get { return Visible; }
      set { Visible = value; }
    }
  }

  /// <summary>
  /// Static helpers shared by the context, main and sub-menu classes; the private constructor
  /// prevents instances.
  /// </summary>
  sealed class MenuUtil
  {
    private MenuUtil()
    {
    }

    public static void RebuildMenuItems(Win.Menu.MenuItemCollection menuItems, IActionGroup actionGroup)
    {
      // Items are not reused: the collection is cleared and new MenuItemWithAction objects are
      // created for the current contents.
      menuItems.Clear();
      BuildMenuItems(menuItems, actionGroup);
    }

    /// <summary>
    /// Non-popup groups are flattened into the same level, while popup groups and plain actions
    /// become one item each. For example, [A, G(non-popup)[B, C], P(popup)[D]] gives the items A,
    /// B, C and P, with D under P.
    /// </summary>
    private static void BuildMenuItems(Win.Menu.MenuItemCollection menuItems, IActionGroup actionGroup)
    {
      int actionCount = actionGroup.ActionCount;
      for (int i=0; i<actionCount; i++)
      {
        // The cast requires every action in a group to derive from ActionBase; any other type
        // throws InvalidCastException.
        ActionBase action = (ActionBase) actionGroup.GetAction(i);
        ActionGroup groupAction = action as ActionGroup;
        if (groupAction != null && !groupAction.IsPopup)
        {
          BuildMenuItems(menuItems, groupAction);
        }
        else
        {
          Win.MenuItem item = new MenuItemWithAction(action);
          menuItems.Add(item);
        }
      }
    }

    public delegate void UpdateMenuItemDelegate(MenuItemWithAction menuItem, IDataContext dataContext);

    public static void UpdateMenuItem(MenuItemWithAction menuItem, IDataContext dataContext)
    {
      menuItem.UpdateSelf(dataContext);
    }

    public static void UpdateMenuItemWithChildren(MenuItemWithAction menuItem, IDataContext dataContext)
    {
      menuItem.Update(dataContext);
    }

    /// <summary>
    /// Three passes over one level: each item is updated through the given delegate, then separator
    /// visibility is set from the resulting triggers, then mnemonics are reassigned for this level.
    /// </summary>
    public static void UpdateMenuItems(Win.Menu.MenuItemCollection menuItems, IDataContext dataContext, UpdateMenuItemDelegate updater)
    {
      int count = menuItems.Count;

      IActionTrigger[] actionTriggers = new IActionTrigger[count];

      // update state of each menu item
      int i;
      for(i = 0; i < count; i++)
      {
        // Expects every item at this level to be a MenuItemWithAction, as RebuildMenuItems
        // creates; any other item would reach updater as null.
        MenuItemWithAction menuItem = menuItems[i] as MenuItemWithAction;

        updater(menuItem, dataContext);

        actionTriggers[i] = menuItem;
      }

      // update separators
      Separator.UpdateSeparators(actionTriggers);

      // update mnemonics
      MnemonicProcessor processor = new MnemonicProcessor();
      processor.UpdateMnemonics(menuItems);
    }

    public static void UpdateMenuItemText(Win.MenuItem item, string newText)
    {
      // Comparison ignores '&', so a mnemonic marker does not count as a change. For example,
      // current "&Open" and new "Open" keep "&Open", but "&Open\tCtrl+O" against "Open" differs
      // and is replaced.
      string currentText = item.Text.Replace("&", "");
      if (newText != currentText)
      {
        item.Text = newText;
      }
    }
  }

  /// <summary>
  /// Responsible for assignment of mnemonics for individual IMenuItems.
  /// Items whose existing mnemonic doesn't conflict with other items keep it.
  /// All other items get the first free character, tried in this order:
  /// the first letter and the consonants of the first word, the first letters
  /// of the other words, the consonants of the other words, and then the
  /// remaining letters and digits of all words.
  /// </summary>
  public class MnemonicProcessor
  {
    /// <summary>
    /// Upper-cased mnemonics taken so far in the current UpdateMnemonics call. The list is reset at
    /// the start of each call, so one call handles one menu level.
    /// </summary>
    private ArrayList myMnemonics;
    private const char NO_MNEMONIC = '\0';

    /// <summary>
    /// Lower-case consonants, without 'y', used to rank candidate letters after the first letters
    /// of words.
    /// </summary>
    private static ArrayList CONSONANTS = 
      new ArrayList("bcdfghjklmnpqrstvwxz".ToCharArray());
    
    public MnemonicProcessor()
    {
    }

    #region Utility methods
    
    /// <summary>
    /// Case-insensitive through invariant upper-casing: once 'o' is taken, 'O' is refused.
    /// </summary>
    private bool TryUseMnemonic(char c)
    {
      char mnemonic = Char.ToUpper(c, System.Globalization.CultureInfo.InvariantCulture);
      if(myMnemonics.Contains(mnemonic))
        return false;
      else
      {
        myMnemonics.Add(mnemonic);
        return true;
      }
    }

    private static bool IsConsonant(char c)
    {
      return CONSONANTS.Contains(Char.ToLower(c, System.Globalization.CultureInfo.InvariantCulture));
    }

    private static void SplitWord(string word, out char firstChar, out char[] consonants,
      out char[] other)
    {
      // The first character is taken as-is, even if it is not a letter, and the word must be
      // non-empty. Among the rest, consonants go to consonants, other letters or digits go to
      // other, and punctuation is dropped. For example, "Save" gives 'S', [v] and [a, e].
      char[] chars = word.ToCharArray();
      firstChar = chars[0];

      ArrayList cons = new ArrayList();
      ArrayList other_ = new ArrayList();

      for(int iChar = 1; iChar < chars.Length; iChar ++)
      {
        char theChar = chars[iChar];
        if(IsConsonant(theChar))
          cons.Add(theChar);
        else
          if(Char.IsLetterOrDigit(theChar))
          other_.Add(theChar);
      }

      consonants = (char[]) cons.ToArray(typeof(char));
      other = (char[]) other_.ToArray(typeof(char));
    }

    /// <summary>
    /// Removes '&amp;' and everything from the first tab, so appended shortcut text never supplies
    /// a candidate. For example, "Save All\tCtrl+S" gives the words Save and All and the candidates
    /// S, v, A, l, l, a, e.
    /// </summary>
    private static char[] GetPossibleMnemonics(string text)
    {
      text = text.Replace("&", "");
      int tabPos = text.IndexOf("\t");
      if (tabPos>=0)
      {
        text = text.Substring(0, tabPos);
      }

      if (text==string.Empty) 
        return new char[0];

      string[] words = text.Split(' ');
      int wordCount = words.Length;

      char[] firstChars = new char[wordCount];
      char[][] consonants = new char[wordCount][];
      char[][] other = new char[wordCount][];

      int realWordCount = 0;
      for(int iWord = 0; iWord < wordCount; iWord ++)
      {
        // Empty entries from consecutive spaces are skipped and the arrays are compacted, so
        // realWordCount can be smaller than words.Length.
        if (words[iWord] != string.Empty)
        {
          SplitWord(words[iWord], out firstChars[realWordCount],
            out consonants[realWordCount], out other[realWordCount]);
          realWordCount ++;
        }
      }

      if (realWordCount == 0)
      {
        return EmptyArray<char>.Instance; 
      }

      List<char> result = new List<char>();

      // first letter and consonants of the first word
      result.Add(firstChars[0]);
      result.AddRange(consonants[0]);
      
      // first letters of the other words
      for(int iWord = 1; iWord < realWordCount; iWord ++)
        result.Add(firstChars[iWord]);
      
      // consonants of the other words
      for(int iWord = 1; iWord < realWordCount; iWord ++)
        result.AddRange(consonants[iWord]);

      // remaining letters and digits of all words
      for(int iWord = 0; iWord < realWordCount; iWord ++)
        result.AddRange(other[iWord]);
      
      return result.ToArray();
    }

    /// <summary>
    /// Only the first '&amp;' counts. A trailing '&amp;', or one followed by a character that is
    /// not a letter or digit, means no mnemonic: "Fi&amp;le" gives 'l', and "A&amp;&amp;B" gives
    /// none.
    /// </summary>
    private static char GetMnemonic(IMenuItem item)
    {
      string text = item.Text;

      int andPos = text.IndexOf('&');
      if(andPos < 0 || andPos + 1 >= text.Length)
        return NO_MNEMONIC;
      char mnemonic = text.ToCharArray()[andPos + 1];
      if(!Char.IsLetterOrDigit(mnemonic))
        return NO_MNEMONIC;
      return mnemonic;
    }

    #endregion

    /// <summary>
    /// Two passes. First, items whose valid '&amp;' does not conflict keep it, and the first item
    /// in menu order to claim a character wins. Then each remaining item takes its first free
    /// candidate. Separators and entries that are not IMenuItem are ignored.
    /// </summary>
    public void UpdateMnemonics(ICollection menuItems)
    {
      myMnemonics = new ArrayList();
      ArrayList itemsWithoutMnemonics = new ArrayList();

      // menu items with existing French mnemonics are checked first
      foreach (object obj in menuItems)
      {
        IMenuItem item = obj as IMenuItem;
        if (item == null)
          continue;
        if(item.IsSeparator)
          continue;
        char mnemonic = GetMnemonic(item);
        // A duplicate existing mnemonic sends the later item to reassignment. If none of its
        // candidates is free, its text, including the old '&', stays unchanged.
        if(mnemonic == NO_MNEMONIC || !TryUseMnemonic(mnemonic))
          itemsWithoutMnemonics.Add(item);
      }

      // all menu items without French mnemonics are given mnemonics
      foreach(IMenuItem item in itemsWithoutMnemonics)
      {
        char[] possibleMnemonics = GetPossibleMnemonics(item.Text);
        foreach(char mnemonic in possibleMnemonics)
        {
          if(TryUseMnemonic(mnemonic))
          {
            string text = item.Text;
            text = text.Replace("&", "");
            // The '&' goes before the first occurrence of that exact character. For example, with
            // 'S' taken by "Save", "Save As" gets 'v' and becomes "Sa&ve As".
            int pos = text.IndexOf(mnemonic);
            item.Text = text.Insert(pos, "&");
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// A key binding made of one or more keyboard shortcuts; both subclasses build a new
  /// KeyboardShortcuts array on each call.
  /// </summary>
  public abstract class ActionShortcut
  {
    public abstract KeyboardShortcut[] KeyboardShortcuts { get; }
  }

  public class SingleShortcut : ActionShortcut
  {
    KeyboardShortcut myShortcut;

    public KeyboardShortcut Shortcut
    {
      get { return myShortcut; }
    }
    
    public SingleShortcut(KeyboardShortcut keyboardShortcut)
    {
      myShortcut = keyboardShortcut;
    }

    public override int GetHashCode()
    {
      return myShortcut.GetHashCode();
    }
      
    public override bool Equals(object obj)
    {
      SingleShortcut that = obj as SingleShortcut;
      return that != null && myShortcut == that.Shortcut;
    }

    public override string ToString()
    {
      return myShortcut.ToString();
    }

    public override KeyboardShortcut[] KeyboardShortcuts
    {
      get { return new KeyboardShortcut[] {myShortcut}; }
    }
  }

  /// <summary>
  /// An ordered pair of shortcuts. Equality and hash both depend on order, so (A, B) and (B, A) are
  /// different bindings; ToString joins the two with a space.
  /// </summary>
  public class DoubleShortcut : ActionShortcut
  {
    KeyboardShortcut myFirstShortcut;
    KeyboardShortcut mySecondShortcut;

    public KeyboardShortcut FirstShortcut
    {
      get { return myFirstShortcut; }
    }
    
    public KeyboardShortcut SecondShortcut
    {
      get { return mySecondShortcut; }
    }
    
    public DoubleShortcut(KeyboardShortcut firstShortcut, KeyboardShortcut secondShortcut)
    {
      myFirstShortcut = firstShortcut;
      mySecondShortcut = secondShortcut;
    }

    public override KeyboardShortcut[] KeyboardShortcuts
    {
      get { return new KeyboardShortcut[] {FirstShortcut, SecondShortcut}; }
    }
    
    public override bool Equals(object obj)
    {
      if (this == obj) return true;
      DoubleShortcut that = obj as DoubleShortcut;
      if (that == null) return false;
      // Static object.Equals treats two nulls as equal and otherwise defers to KeyboardShortcut's
      // own Equals.
      return Equals(myFirstShortcut, that.myFirstShortcut) && Equals(mySecondShortcut, that.mySecondShortcut);
    }
    
    public override int GetHashCode()
    {
      // Order-sensitive: hashes 1 and 2 give 1 + 29*2 = 59, and swapped they give 2 + 29*1 = 31.
      return myFirstShortcut.GetHashCode() + 29*mySecondShortcut.GetHashCode();
    }

    public override string ToString()
    {
      return myFirstShortcut.ToString() + " " + mySecondShortcut.ToString();
    }
  }
}
