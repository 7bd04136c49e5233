/*
 * Loads action definitions from XML resources embedded in assemblies and keeps the registry of
 * actions, groups, shortcuts and data rules. On a type load, TypesLoaded picks each
 * ActionsXmlAttribute whose configurations match the program, parses its resource and records the
 * ids it declares and references. It then sorts the documents by those dependencies and walks each
 * one, with LoadAction creating definitions and ProcessInsert splicing actions into existing
 * groups. While a document is processed, myCurrentActionsAssembly tags everything created or
 * inserted in myLoadedActions, which TypesUnloaded later uses to undo that assembly's
 * contributions. Init must run first, and outside the test shell a repeating 500 ms alarm calls
 * UpdateVisible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.ActionManagement.Impl;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// Base implementation of ActionManager; subclasses hook into loading and refreshing through the
  /// virtual members UpdateVisible, GetActionIndex, AddShortcut, ProcessInsert and
  /// OnBaseActionGroupNotFound.
  /// </summary>
  public abstract class ActionManagerBase : ActionManager, IShellComponent, IActionCollection, ITypeLoadingHandler
  {
    /// <summary>
    /// Created in Init; holds shortcut-to-action bindings and their scopes, and is internal so
    /// other types in the assembly can reach it.
    /// </summary>
    internal ShortcutManager myShortcutManager;
    /// <summary>
    /// Registry of every created action keyed by id; AddAction keeps the first definition of an id
    /// and rejects later ones.
    /// </summary>
    private ActionCollection myActions;
    /// <summary>
    /// Records, per ActionsAssembly, which actions were created and which were inserted into
    /// groups, so TypesUnloaded can remove exactly those.
    /// </summary>
    protected LoadedActionsInfo myLoadedActions;
    private ActionBarManagerImpl myActionBarManager;
    /// <summary>
    /// Handler information built from the loaded types; it is set only while TypesLoaded runs, and
    /// LoadAction, AddHandler and LoadDefaultPresentation read it, so they belong inside that
    /// window.
    /// </summary>
    private ActionInfoCollection myActionInfo;
    /// <summary>
    /// The assembly whose actions XML is being loaded or unloaded; it is null between documents and
    /// is the key for records in myLoadedActions.
    /// </summary>
    private ActionsAssembly myCurrentActionsAssembly;
    /// <summary>
    /// Null when the update timer is not running, which includes the whole lifetime in a test
    /// shell.
    /// </summary>
    private Alarm myUpdateAlarm;

    /// <summary>
    /// Rules consulted when GetLocalContext builds a data context for a control; AddDataRule and
    /// RemoveDataRule edit this set.
    /// </summary>
    protected DataRuleCollection myDataRules = new DataRuleCollection();

    /// <summary>
    /// Element names recognised in actions XML.
    /// </summary>
    private const string ACTION_TAG_NAME = "action";
    private const string ACTION_GROUP_TAG_NAME = "action-group";
    private const string ACTION_WITH_GROUP_TAG_NAME = "action-with-group";
    private const string SEPARATOR_TAG_NAME = "separator";
    private const string ACTION_REF_TAG_NAME = "action-ref";

    /// <summary>
    /// Attribute names; the protected ones are shared with subclasses that override ProcessInsert.
    /// </summary>
    private const string ATTR_ID = "id";
    protected const string ATTR_POSITION = "position";
    protected const string ATTR_INSERT_ANCHOR_ID = "anchor-id";
    protected const string ATTR_GROUP_ID = "group-id";

    /// <summary>
    /// Used as an attribute name on a nested group element, not as a tag.
    /// </summary>
    private const string ACTION_EMBED_TAG_NAME = "embed";

    private const string ATTR_INTERNAL = "internal";
    private const string ATTR_DESCRIPTION = "description";
    private const string ATTR_SHORTCUT = "shortcut";
    /// <summary>
    /// Also used by GetShortcuts as a child element name, as is ATTR_SHORTCUT.
    /// </summary>
    private const string ATTR_MOUSE_SHORTCUT = "mouse-shortcut";
    private const string ATTR_SCOPE = "scope";
    private const string ATTR_OVERRIDES = "overrides";
    private const string ATTR_TEXT = "text";
    private const string ATTR_IMAGE = "image";
    private const string ATTR_CHECKABLE = "checkable";
    private const string ATTR_CHECKED = "checked";
    private const string ATTR_RADIOCHECK = "radiocheck";

    private const string INSERT_TAG_NAME = "insert";

    /// <summary>
    /// Casts the registered manager, so it throws InvalidCastException if that manager does not
    /// derive from this class.
    /// </summary>
    public static ActionManagerBase Instance
    {
      get { return (ActionManagerBase)ActionManager.Instance; }
    }

    /// <summary>
    /// Builds the collections before registering as a type-loading handler, so they exist when the
    /// shell reports loaded types to TypesLoaded.
    /// </summary>
    public virtual void Init()
    {
      Logger.LogMessage(LoggingLevel.INFO, "ActionManagerBase::Init");

      myShortcutManager = new ShortcutManager();
      myActions = new ActionCollection();
      myLoadedActions = new LoadedActionsInfo();
      myActionBarManager = new ActionBarManagerImpl(this);

      Shell.Shell.Instance.RegisterTypeLoadingHandler(this);

      // A test shell gets no periodic refresh; Dispose applies the same check before stopping the
      // timer.
      if (!Shell.Shell.Instance.IsTestShell)
        StartUpdateTimer();
    }

    public IActionBase[] GetAllActions()
    {
      return myActions.Actions;
    }

    public virtual void Dispose()
    {
      if (!Shell.Shell.Instance.IsTestShell)
        StopUpdateTimer();

      Shell.Shell.Instance.UnregisterTypeLoadingHandler(this);
    }

    /// <summary>
    /// Used by ProcessInsert to find the anchor position; a negative result means the anchor is not
    /// in the group and the insert falls back to the end.
    /// </summary>
    protected virtual int GetActionIndex(IActionGroup actionGroup, IActionBase action)
    {
      return actionGroup.GetActionIndex(action);
    }

    /// <summary>
    /// Tells the type-loading machinery which attribute types this handler cares about.
    /// </summary>
    public Type[] AttributeTypes
    {
      get { return new Type[] {typeof(ActionHandlerAttribute)}; }
    }

    /// <summary>
    /// Pairs an assembly's actions resource with its parsed document; deriving from the sort entity
    /// lets TypesLoaded order documents by declared and referenced ids.
    /// </summary>
    protected class ActionsXmlInfo : DependentEntitiesSortUtil.Entity
    {
      public readonly ActionsAssembly ActionsAssembly;
      public readonly XmlDocument XmlDocument;

      public ActionsXmlInfo(ActionsAssembly actionsAssembly, XmlDocument xmlDocument)
      {
        ActionsAssembly = actionsAssembly;
        XmlDocument = xmlDocument;
      }
    }

    /// <summary>
    /// Builds the presentation from text, description, image and check attributes. The image is
    /// looked up in the handler's assembly if handler info exists, then in the assembly holding the
    /// XML, then in the configuration assembly, and the first assembly that has it wins.
    /// </summary>
    private ActionPresentation LoadDefaultPresentation(string actionId, XmlElement element,
      ActionsXmlInfo info)
    {
      bool isCheckable = GetBoolAttributeValue(element, ATTR_CHECKABLE, false);
      ActionPresentation presentation = isCheckable
        ? new CheckedActionPresentation()
        : new ActionPresentation();

      presentation.Text = GetStringAttributeValue(element, ATTR_TEXT);
      presentation.Description = GetStringAttributeValue(element, ATTR_DESCRIPTION);
      string image = GetStringAttributeValue(element, ATTR_IMAGE);
      // An empty or absent image attribute skips the lookup entirely and leaves no image.
      if ((image != null) && (image.Length > 0))
      {
        List<Assembly> assemblies = new List<Assembly>();
        ActionInfo ai = myActionInfo.GetActionInfoSafe(actionId);
        if (ai != null)
          assemblies.Add(ai.HandlerAssembly);
        assemblies.Add(info.ActionsAssembly.Assembly);
        assemblies.Add(Shell.Shell.Instance.ConfigurationAssembly);
        foreach (Assembly assembly in assemblies)
        {
          presentation.Image = LoadImage(assembly, image);
          if (presentation.Image != null)
            break;
        }

        if (presentation.Image == null)
          Logger.LogError("Failed to load image for action '{0}' from '{1}'", actionId, image);
      }

      // The radio-check and checked flags apply only when checkable is true, because only
      // CheckedActionPresentation carries them.
      if (isCheckable)
      {
        ((CheckedActionPresentation)presentation).RadioCheck =
          GetBoolAttributeValue(element, ATTR_RADIOCHECK, false);
        ((CheckedActionPresentation)presentation).Checked = GetBoolAttributeValue(element, ATTR_CHECKED, false);
      }
      return presentation;
    }

    public virtual string GetScope(ActionShortcut shortcut, IExecutableAction action)
    {
      return myShortcutManager.GetScope(shortcut, action);
    }

    /// <summary>
    /// A duplicate id keeps the earlier action. In a test shell it is logged as a plain message
    /// rather than an error, and in both cases the new object is not registered.
    /// </summary>
    private void AddAction(IActionBase action)
    {
      IUpdatableAction targetAction = action as IUpdatableAction;
      if (myActions[targetAction.Id] != null)
      {
        if (Shell.Shell.Instance.IsTestShell)
        {
          Logger.LogMessage("Duplicate definition of action '{0}'. Second definition ignored.", targetAction.Id);
          return;
        }

        Logger.LogError("Duplicate definition of action '{0}'", targetAction.Id);
        return;
      }

      myActions.AddAction(action);
    }

    /// <summary>
    /// Executable actions use the strict GetActionInfo lookup, while groups and other updatable
    /// actions use the safe lookup, which may find nothing and then attach no handler.
    /// </summary>
    private void AddHandler(IUpdatableAction action)
    {
      ActionInfo actionInfo;
      if (action is IExecutableAction)
      {
        actionInfo = myActionInfo.GetActionInfo(action.Id);
      }
      else
      {
        actionInfo = myActionInfo.GetActionInfoSafe(action.Id);
      }

      if (actionInfo != null)
        action.AddHandler(actionInfo.Handler);
    }

    /// <summary>
    /// Each tick re-queues itself with the same 500 ms delay, giving a repeating refresh until
    /// StopUpdateTimer cancels the pending request.
    /// </summary>
    private void OnTimer()
    {
      UpdateVisible();
      myUpdateAlarm.AddRequest(
        new JetBrains.MelbeTra.Shell.Action(OnTimer), 500, ModalityState.EMPTY);
    }

    protected void StartUpdateTimer()
    {
      myUpdateAlarm = new Alarm();
      myUpdateAlarm.AddRequest(
        new JetBrains.MelbeTra.Shell.Action(OnTimer), 500, ModalityState.EMPTY);
    }

    /// <summary>
    /// Safe to call when the timer never started, because the field is null then.
    /// </summary>
    protected void StopUpdateTimer()
    {
      if (myUpdateAlarm != null)
      {
        myUpdateAlarm.CancelAllRequests();
        myUpdateAlarm = null;
      }
    }

    /// <summary>
    /// Empty here; subclasses refresh visible UI. It is called by every timer tick and after each
    /// successful execution.
    /// </summary>
    protected internal virtual void UpdateVisible()
    {
    }

    /// <summary>
    /// Refreshes action bars through the bar manager, then every local toolbar.
    /// </summary>
    protected void UpdateToolbars(IDataContext dataContext)
    {
      myActionBarManager.Update(dataContext);
      LocalToolBarWithAction.UpdateAll();
    }

    internal IDataContext GetLocalContext(Control control)
    {
      return DataContextImpl.GetDataContext(control, myDataRules);
    }

    /// <summary>
    /// Returns null when the attribute is absent and the value as written otherwise, including an
    /// empty string.
    /// </summary>
    protected static string GetStringAttributeValue(XmlElement element, string attrId)
    {
      XmlAttribute attr = element.Attributes[attrId];
      if (attr != null)
        return attr.Value;

      return null;
    }

    /// <summary>
    /// Like GetStringAttributeValue, but a missing attribute is also logged as an error together
    /// with the element's XML.
    /// </summary>
    protected static string GetStringAttributeValueNotNull(XmlElement element, string attrId)
    {
      XmlAttribute attr = element.Attributes[attrId];
      if (attr == null)
      {
        Logger.LogError("Attribute '{0}' is not specified, xml node: '{1}'", attrId, element.OuterXml);
        return null;
      }

      if (attr != null)
        return attr.Value;

      return null;
    }

    /// <summary>
    /// The default is used only when the attribute is missing. A present but unparseable value
    /// returns false instead of the default, so popup="yes" gives false even though popup defaults
    /// to true.
    /// </summary>
    private static bool GetBoolAttributeValue(XmlElement element, string attrId, bool defaultValue)
    {
      try
      {
        string value = GetStringAttributeValue(element, attrId);
        if (value == null)
          return defaultValue;

        return bool.Parse(value);
      }
      catch(Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Loads each child element as an action. A child group marked with embed="true" contributes
    /// its own children flat into this group instead of being nested, yet the embedded group itself
    /// stays registered because LoadAction created it. Null results, such as internal-only items or
    /// unresolved refs, are skipped.
    /// </summary>
    private void LoadActionGroup(IActionGroup actionGroup, XmlElement element, ActionsXmlInfo info)
    {
      foreach (XmlElement childElement in element.SelectNodes("*"))
      {
        IActionBase subAction = LoadAction(childElement, info);
        if (subAction != null)
        {
          if ((subAction is IActionGroup) && GetStringAttributeValue(childElement, ACTION_EMBED_TAG_NAME) == "true")
          {
            foreach (IActionBase embededAction in ((IActionGroup)subAction).Actions)
              actionGroup.AddAction(embededAction);
          }
          else
          {
            actionGroup.AddAction(subAction);
          }
        }
      }
    }

    /// <summary>
    /// Resolves an element to an existing action without creating one; only a separator yields a
    /// new object.
    /// </summary>
    protected IActionBase GetAction(XmlElement element)
    {
      if (element.Name == SEPARATOR_TAG_NAME)
        return new Separator();

      string id = GetStringAttributeValueNotNull(element, ATTR_ID);
      return GetAction(id);
    }

    /// <summary>
    /// Dispatches on the element name. action-ref and separator return early without registering
    /// anything. Internal elements outside internal mode return null. The remaining tags create and
    /// register an action, a group or an action-with-group, attach its handler and record it under
    /// the current assembly.
    /// </summary>
    protected IActionBase LoadAction(XmlElement element, ActionsXmlInfo info)
    {
      if (element.Name == ACTION_REF_TAG_NAME)
      {
        string id = GetStringAttributeValueNotNull(element, ATTR_ID);
        UpdatableAction action = GetUpdatableAction(id);
        // A missing referenced action is logged except in a test shell, and null is returned so
        // the enclosing group skips it.
        if (action == null && !Shell.Shell.Instance.IsTestShell)
          Logger.LogError("Cannot find action '{0}', xml node: '{1}'", id, element.OuterXml);
        return action;
      }

      if (element.Name == SEPARATOR_TAG_NAME)
        return new Separator();

      bool isInternal = GetBoolAttributeValue(element, ATTR_INTERNAL, false);
      if (isInternal && !Shell.Shell.Instance.IsInInternalMode)
        return null;

      string actionId = GetStringAttributeValueNotNull(element, ATTR_ID);
      ActionPresentation defaultPresentation = LoadDefaultPresentation(actionId, element, info);

      IUpdatableAction targetAction = null;

      if (element.Name == ACTION_TAG_NAME)
      {
        targetAction = CreateAction(actionId, defaultPresentation);
        {
          // set overriden action
          string overridenAction = GetStringAttributeValue(element, ATTR_OVERRIDES);
          // The cast assumes CreateAction produced the concrete Action type, which the base
          // CreateAction does.
          if (overridenAction != null)
            ((Action)targetAction).OverridenAction = overridenAction;
        }

        // One scope attribute applies to every shortcut of this action.
        string scope = GetStringAttributeValue(element, ATTR_SCOPE);

        // add shortcuts for action
        ActionShortcut[] shortcuts = GetShortcuts(element);
        foreach (ActionShortcut shortcut in shortcuts)
        {
          // A failing shortcut is logged and does not stop the remaining shortcuts or the action's
          // creation.
          try
          {
            AddShortcut(shortcut, targetAction as ExecutableAction, scope, true);
          }
          catch (Exception e)
          {
            Logger.LogException("Error adding shortcuts for action '" + actionId + "'", e);
          }
        }
      }
      else if (element.Name == ACTION_GROUP_TAG_NAME)
      {
        bool isPopup = GetBoolAttributeValue(element, "popup", true);
        // The group is created and registered before its children are loaded from the same
        // element.
        IActionGroup actionGroup = CreateActionGroup(actionId, defaultPresentation, isPopup);
        LoadActionGroup(actionGroup, element, info);

        // set overriden action
        string overridenAction = GetStringAttributeValue(element, ATTR_OVERRIDES);
        if (overridenAction != null)
          ((ActionGroup)actionGroup).OverridenAction = overridenAction;

        targetAction = actionGroup;
      }
      else if (element.Name == ACTION_WITH_GROUP_TAG_NAME)
      {
        IActionWithGroup action = CreateActionWithGroup(actionId, defaultPresentation);
        LoadActionGroup(action, element, info);
        targetAction = action;
      }
      else
        Logger.LogError("{0} is not supported tag for action definition", element.Name);

      // targetAction stays null only for an unsupported tag, and then no handler is attached.
      if (targetAction != null)
        AddHandler(targetAction);

      IExecutableAction executableAction = targetAction as IExecutableAction;
      // The consumed handler entry is removed; after every document is loaded, TypesLoaded logs
      // the ids that GetUnused still returns.
      if (executableAction != null)
      {
        myActionInfo.RemoveActionInfo(executableAction.Id);
      }
      myLoadedActions.AddCreatedAction(myCurrentActionsAssembly, targetAction);
      return targetAction;
    }

    /// <summary>
    /// The root must be named actions, which is only asserted. Top-level definitions are registered
    /// but placed in no group; only insert elements attach actions to existing groups.
    /// </summary>
    protected void LoadActions(ActionsXmlInfo info)
    {
      XmlElement root = info.XmlDocument.DocumentElement;
      Logger.Assert(root.Name == "actions", "Root tag in actions-xml should be 'actions'");
      foreach (XmlElement rootElement in root.SelectNodes("*"))
      {
        if (rootElement.Name == INSERT_TAG_NAME)
          ProcessInsert(rootElement, info);
        else
        {
          LoadAction(rootElement, info);
        }
      }
    }

    private Image LoadImage(Assembly assembly, string resourceName)
    {
      if (!ResourceLoader.HasImage(resourceName, assembly))
        return null;

      return ResourceLoader.GetImage(resourceName, assembly);
    }

    /// <summary>
    /// The cast throws if the id names an action of another type; an unknown id passes through as
    /// null.
    /// </summary>
    internal UpdatableAction GetUpdatableAction(string actionId)
    {
      return (UpdatableAction)GetAction(actionId);
    }

    /// <summary>
    /// Collects the shortcut and mouse-shortcut attributes first, then child elements with those
    /// same names. For example, a shortcut attribute plus two shortcut child elements yields three
    /// entries, with the attribute's first.
    /// </summary>
    private static ActionShortcut[] GetShortcuts(XmlElement element)
    {
      ArrayList shortcuts = new ArrayList();

      string shortcutString = GetStringAttributeValue(element, ATTR_SHORTCUT);
      if (shortcutString != null)
        shortcuts.Add(ShortcutUtil.ParseKeyboardShortcut(shortcutString));

      string mouseShortcutString = GetStringAttributeValue(element, ATTR_MOUSE_SHORTCUT);
      if (mouseShortcutString != null)
        shortcuts.Add(MouseClickShortcut.Parse(mouseShortcutString));

      foreach (XmlElement shortcutElement in element.SelectNodes(ATTR_SHORTCUT))
      {
        ActionShortcut shortcut = ShortcutUtil.ParseKeyboardShortcut(shortcutElement.InnerText);
        shortcuts.Add(shortcut);
      }
      foreach (XmlElement shortcutElement in element.SelectNodes(ATTR_MOUSE_SHORTCUT))
      {
        ActionShortcut shortcut = MouseClickShortcut.Parse(shortcutElement.InnerText);
        shortcuts.Add(shortcut);
      }
      return (ActionShortcut[])shortcuts.ToArray(typeof(ActionShortcut));
    }

    public override void AddDataRule(IDataConstant dataConstant, DataRule rule)
    {
      myDataRules.AddValue(dataConstant, rule);
    }

    public override void RemoveDataRule(IDataConstant dataConstant, DataRule rule)
    {
      myDataRules.RemoveValue(dataConstant, rule);
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public override IUpdatableAction GetAction(string actionId)
    {
      return (IUpdatableAction)myActions[actionId];
    }

    /// <summary>
    /// An unknown id or a non-executable action becomes null, and the inner ExecuteAction then does
    /// nothing.
    /// </summary>
    public override void ExecuteAction(string actionId)
    {
      IExecutableAction action = myActions[actionId] as IExecutableAction;
      ExecuteAction(action);
    }

    public override void ExecuteAction(IExecutableAction action)
    {
      ExecuteAction(action, GetDataContext());
    }

    public override void ExecuteOverridenAction(IExecutableAction action)
    {
      // Overridden actions are not executed by this base class; the call only logs an error.
      Logger.LogError("ActionManagerBase::ExecuteOverridenAction should not be called");
    }

    public override event ExecuteActionHandler BeforeExecuteAction;
    public override event ExecuteActionHandler AfterExecuteAction;

    /// <summary>
    /// The explicit cast throws for executable actions that are not ExecutableAction, while null is
    /// ignored. BeforeExecuteAction fires first, and AfterExecuteAction fires in finally even if
    /// Execute or UpdateVisible throws. UpdateVisible runs only when Execute returns normally.
    /// </summary>
    internal void ExecuteAction(IExecutableAction action, IDataContext context)
    {
      ExecutableAction exAction = (ExecutableAction)action;
      if (exAction != null)
      {
        if (BeforeExecuteAction != null)
          BeforeExecuteAction(action);

        try
        {
          exAction.Execute(context);
          UpdateVisible();
        }
        finally
        {
          if (AfterExecuteAction != null)
            AfterExecuteAction(action);
        }
      }
    }

    public override bool UpdateAction(string actionId)
    {
      return UpdateAction(myActions[actionId] as IUpdatableAction);
    }

    public override bool UpdateAction(IUpdatableAction action)
    {
      UpdatableAction exAction = action as UpdatableAction;
      // Returns false for null or for actions that are not UpdatableAction; otherwise it returns
      // the action's own update result against the current data context.
      return exAction != null && exAction.Update(GetDataContext());
    }

    /// <summary>
    /// The action is registered immediately, but if its id is already taken AddAction only logs,
    /// and the returned object is left unregistered.
    /// </summary>
    public override IExecutableAction CreateAction(string actionId, ActionPresentation defaultPresentation)
    {
      Action action = new Action(actionId, defaultPresentation);
      AddAction(action);
      return action;
    }

    public override IActionGroup CreateActionGroup(string actionId, ActionPresentation defaultPresentation, bool isPopup)
    {
      ActionGroup group = new ActionGroup(actionId, defaultPresentation, isPopup);
      AddAction(group);
      return group;
    }

    public override IActionWithGroup CreateActionWithGroup(string actionId, ActionPresentation defaultPresentation)
    {
      ActionWithGroup group = new ActionWithGroup(actionId, defaultPresentation);
      AddAction(group);
      return group;
    }

    public override ISeparator CreateSeparator()
    {
      return new Separator();
    }

    public override void RemoveAction(string actionId)
    {
      IUpdatableAction action = (IUpdatableAction)myActions[actionId];
      RemoveAction(action);
    }

    /// <summary>
    /// Removing an action that is not registered is logged and ignored.
    /// </summary>
    public override void RemoveAction(IUpdatableAction action)
    {
      if (!myActions.Contains(action))
      {
        Logger.LogError("Attempt to remove action which is not in the list of actions, id = {0}", action.Id);
        return;
      }

      myActions.RemoveAction(action);
    }

    public override MainMenu CreateMainMenu(IActionGroup group)
    {
      return new MainMenuWithAction(group);
    }

    public override void AddShortcut(ActionShortcut shortcut, IExecutableAction action)
    {
      // Public shortcuts carry no scope and are marked as not coming from action creation.
      AddShortcut(shortcut, action, null, false);
    }

    /// <summary>
    /// actionCreated is true only when called while loading XML; the base version ignores it and
    /// passes the scope on.
    /// </summary>
    protected virtual void AddShortcut(ActionShortcut shortcut, IExecutableAction action, string scope,
      bool actionCreated)
    {
      myShortcutManager.AddShortcut(shortcut, action as ExecutableAction, scope);
    }

    public override void RemoveShortcut(ActionShortcut shortcut, IExecutableAction action)
    {
      myShortcutManager.RemoveShortcut(shortcut, action as ExecutableAction);
    }

    public override IList<ActionShortcut> GetShortcuts(IExecutableAction action)
    {
      return myShortcutManager.GetShortcuts(action as ExecutableAction);
    }

    /// <summary>
    /// Shows only the first shortcut; with none it returns an empty string.
    /// </summary>
    public override string GetShortcutsString(IExecutableAction action)
    {
      IList<ActionShortcut> shortcuts = GetShortcuts(action);
      if (shortcuts == null || shortcuts.Count == 0)
        return "";

      return shortcuts[0].ToString();
    }

    /// <summary>
    /// Subscriptions go straight to the registry, so they fire for every add or remove, including
    /// those made while loading and unloading.
    /// </summary>
    public event ActionsHandler ActionAdded
    {
      add { myActions.ActionAdded += value; }
      remove { myActions.ActionAdded -= value; }
    }

    public event ActionsHandler ActionRemoved
    {
      add { myActions.ActionRemoved += value; }
      remove { myActions.ActionRemoved -= value; }
    }

    /// <summary>
    /// Splices loaded child actions into an existing group, which must be the concrete ActionGroup
    /// type. The anchor decides before and after: with anchor index 2, before inserts at 2 and
    /// after at 3. A missing anchor, one not in the group, or before/after with no anchor falls
    /// back to last. first ignores any anchor. A missing or unknown position is logged and nothing
    /// is inserted.
    /// </summary>
    protected virtual void ProcessInsert(XmlElement e, ActionsXmlInfo info)
    {
      string groupId = GetStringAttributeValueNotNull(e, ATTR_GROUP_ID);

      ActionGroup group = GetAction(groupId) as ActionGroup;
      if (group == null)
      {
        // Subclasses may override this; the base version logs an error outside a test shell and
        // skips the insert, so its children are never loaded.
        OnBaseActionGroupNotFound(e, groupId);
        return;
      }

      ArrayList actions = new ArrayList();
      foreach (XmlElement childElement in e.SelectNodes("*"))
      {
        IActionBase action = LoadAction(childElement, info);
        if (action != null)
          actions.Add(action);
      }

      IActionBase[] actionsToInsert = (IActionBase[])actions.ToArray(typeof(IActionBase));

      string position = GetStringAttributeValueNotNull(e, ATTR_POSITION);

      int anchorIndex = -1;
      string anchorId = GetStringAttributeValue(e, ATTR_INSERT_ANCHOR_ID);
      if (anchorId != null)
      {
        IUpdatableAction anchorAction = GetAction(anchorId);
        if (anchorAction == null)
        {
          Logger.LogMessage(LoggingLevel.INFO, "Could not find action '{0}', xml node: '{1}'",
            anchorId, e.OuterXml);
          position = "last";
        }
        else
        {
          anchorIndex = GetActionIndex(group, anchorAction);
          if (anchorIndex < 0)
          {
            Logger.LogMessage(LoggingLevel.INFO,
              "Could not find action '{0}' in group '{1}', xml node: '{2}'", anchorId, group.Id,
              e.OuterXml);
            position = "last";
          }
        }
      }
      else if (position == "before" || position == "after")
        position = "last";

      switch (position)
      {
        case "last":
          group.InsertActions(group.ActionCount, actionsToInsert);
          break;

        case "first":
          group.InsertActions(0, actionsToInsert);
          break;

        case "before":
          group.InsertActions(anchorIndex, actionsToInsert);
          break;

        case "after":
          group.InsertActions(anchorIndex + 1, actionsToInsert);
          break;

        default:
          Logger.LogError("Invalid position '{0}', xml node: '{1}'", position, e.OuterXml);
          break;
      }
      myLoadedActions.AddInsertedActions(myCurrentActionsAssembly, group, actionsToInsert);
    }

    protected virtual void OnBaseActionGroupNotFound(XmlElement e, string groupId)
    {
      if (!Shell.Shell.Instance.IsTestShell)
      {
        Logger.LogError("Cannot find base action group '{0}' : xml node: '{1}'", groupId, e.OuterXml);
      }
    }

    /// <summary>
    /// Walks the whole element tree. Ids of definitions are added to DeclaredIds, and ids named by
    /// action-ref plus an insert's group and anchor go to ReferencedIds, which feed the dependency
    /// sort. GetAttribute returns an empty string for a missing attribute, and for insert elements
    /// that empty value is filtered out.
    /// </summary>
    private void PreprocessActionsXml(XmlElement element, ActionsXmlInfo info)
    {
      switch (element.Name)
      {
        case ACTION_TAG_NAME:
        case ACTION_GROUP_TAG_NAME:
        case ACTION_WITH_GROUP_TAG_NAME:
          info.DeclaredIds.Add(element.GetAttribute(ATTR_ID));
          break;

        case ACTION_REF_TAG_NAME:
          info.ReferencedIds.Add(element.GetAttribute(ATTR_ID));
          break;

        case INSERT_TAG_NAME:
          string groupId = element.GetAttribute(ATTR_GROUP_ID);
          if (groupId != "")
            info.ReferencedIds.Add(groupId);
          string anchorId = element.GetAttribute(ATTR_INSERT_ANCHOR_ID);
          if (anchorId != "")
            info.ReferencedIds.Add(anchorId);
          break;
      }

      foreach (XmlNode node in element.ChildNodes)
      {
        XmlElement element1 = node as XmlElement;
        if (element1 != null)
          PreprocessActionsXml(element1, info);
      }
    }

    /// <summary>
    /// Builds handler info from the new types, then gathers every matching actions resource, orders
    /// the documents by dependency and loads them one at a time. Finally it reports unused handler
    /// entries and drops the handler info.
    /// </summary>
    public virtual void TypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types)
    {
      myActionInfo = new ActionInfoCollection();
      myActionInfo.OnTypesLoaded(assemblies, types);

      ArrayList xmlInfos = new ArrayList();

      foreach (Assembly assembly in assemblies)
      {
        object[] attributes = assembly.GetCustomAttributes(typeof(ActionsXmlAttribute), true);
        if (attributes != null && attributes.Length > 0)
        {
          foreach (ActionsXmlAttribute attribute in attributes)
          {
            // Configurations are bit flags; the resource is used when it shares at least one flag
            // with the running program configuration.
            if ((attribute.Configurations & Shell.Shell.Instance.ProgramConfiguration) != 0)
            {
              string xmlResourceName = attribute.XmlResourceName;
              Stream resourceStream = assembly.GetManifestResourceStream(xmlResourceName);
              // A missing resource is logged and skipped, and the other attributes and assemblies
              // still load.
              if (resourceStream == null)
              {
                Logger.LogError("Cannot load actions-xml from assembly '{0}', path='{1}'", assembly.FullName,
                  xmlResourceName);
              }
              else
              {
                Logger.LogMessage(LoggingLevel.INFO, "Load actions from assembly '{0}', path='{1}'",
                  assembly.FullName,
                  xmlResourceName);
                XmlDocument document = new XmlDocument();
                document.Load(resourceStream);

                ActionsXmlInfo xmlInfo = new ActionsXmlInfo(new ActionsAssembly(assembly, attribute), document);
                PreprocessActionsXml(document.DocumentElement, xmlInfo);

                xmlInfos.Add(xmlInfo);
              }
            }
          }
        }
      }

      // A cycle is logged, but loading still proceeds over the list.
      if (!DependentEntitiesSortUtil.Sort(xmlInfos))
        Logger.LogError("Cyclic dependencies between action-xml's");

      foreach (ActionsXmlInfo xmlInfo in xmlInfos)
      {
        // Set around each document so every action created or inserted is recorded under its own
        // assembly.
        myCurrentActionsAssembly = xmlInfo.ActionsAssembly;
        LoadActions(xmlInfo);
        myCurrentActionsAssembly = null;
      }

      foreach (string unusedHandlerActionId in myActionInfo.GetUnused())
      {
        Logger.LogMessage("Unused action shortcut '{0}'", unusedHandlerActionId);
      }
      myActionInfo = null;
    }

    /// <summary>
    /// Undoes what each actions resource of the unloaded assemblies contributed. Inserted actions
    /// are first removed from groups that are still registered, then actions the resource created
    /// are unregistered, and finally the assembly's records are cleared.
    /// </summary>
    public virtual void TypesUnloaded(ICollection<Assembly> assemblies, ICollection<Type> types)
    {
      foreach (Assembly assembly in assemblies)
      {
        object[] attributes = assembly.GetCustomAttributes(typeof(ActionsXmlAttribute), true);
        if (attributes != null && attributes.Length > 0)
        {
          foreach (ActionsXmlAttribute attribute in attributes)
          {
            myCurrentActionsAssembly = new ActionsAssembly(assembly, attribute);

            IList<InsertedActionInfo> insertedActions = myLoadedActions.GetInsertedActions(myCurrentActionsAssembly); 
            foreach (InsertedActionInfo insertedAction in insertedActions)
            {
              IActionGroup modifiedActionGroup = insertedAction.ModifiedActionGroup;
              // A group already removed from the registry is left untouched.
              if (myActions.Contains(modifiedActionGroup))
                modifiedActionGroup.RemoveAction(insertedAction.InsertedAction);
            }

            // remove actions
            IList<IUpdatableAction> actions = myLoadedActions.GetCreatedActions(myCurrentActionsAssembly);
            foreach (IUpdatableAction action in actions)
            {
              RemoveAction(action);
            }

            myLoadedActions.ClearAssemblyActions(myCurrentActionsAssembly);

            myCurrentActionsAssembly = null;
          }
        }
      }
    }

    /// <summary>
    /// Serialises the registry as XML into the writer.
    /// </summary>
    public void Dump(StreamWriter writer)
    {
      XmlDocument document = new XmlDocument();
      myActions.WriteToXml(document);
      document.Save(writer);
    }

    public void RemoveAllActions()
    {
      // Always takes index 0, relying on each RemoveAction call to shrink the registry.
      while (myActions.Count > 0)
      {
        IUpdatableAction action = myActions[0] as IUpdatableAction;
        RemoveAction(action);
      }
    }

    /// <summary>
    /// A null id returns false without a menu. Otherwise the id must name a group, because the cast
    /// throws for other action types. A missing group is asserted, then returns false.
    /// </summary>
    protected bool PopupMenu(Control c, string contextMenuId, Point controlPoint, IDataContext context)
    {
      if (contextMenuId != null)
      {
        IActionGroup group = (IActionGroup)GetAction(contextMenuId);
        Logger.Assert(group != null, "Action group '{0}' should exist", contextMenuId);
        if (group == null)
          return false;

        IActionContextMenu menu = ActionBarManager.CreateActionContextMenu(group, c);
        menu.Update(context);
        menu.Show(c, controlPoint);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Builds the data context at the screen point and asks its context-menu provider for a menu id
    /// at the matching client point. It returns false when there is no provider or no id.
    /// </summary>
    protected bool ShowPopupMenu(Point screenPoint)
    {
      IDataContext context = GetDataContext(screenPoint);

      IContextMenuProvider contextMenuProvider = context.GetData<IContextMenuProvider>(
        CONTEXT_MENU_ID_DATA_CONSTANT);

      if (contextMenuProvider != null)
      {
        Control c = contextMenuProvider.Control;
        Point controlPoint = c.PointToClient(screenPoint);
        string contextMenuId = contextMenuProvider.GetContextMenuId(controlPoint);

        if (contextMenuId == null)
          return false;

        return PopupMenu(c, contextMenuId, controlPoint, context);
      }
      return false;
    }

    /// <summary>
    /// Variant without a point: the provider supplies both the menu id and the point, and a null id
    /// makes PopupMenu return false.
    /// </summary>
    protected bool ShowPopupMenu()
    {
      IDataContext context = GetDataContext();
      IContextMenuProvider contextMenuProvider = context.GetData<IContextMenuProvider>(
        CONTEXT_MENU_ID_DATA_CONSTANT);

      if (contextMenuProvider != null)
      {
        Control c = contextMenuProvider.Control;
        Point controlPoint;
        string contextMenuId = contextMenuProvider.GetContextMenuId(out controlPoint);

        return PopupMenu(c, contextMenuId, controlPoint, context);
      }
      return false;
    }

    public override ActionBarManager ActionBarManager
    {
      get { return myActionBarManager; }
    }
  }
}
