/*
 * Loads an XML configuration of actions and menus, turns each action into a named Visual Studio
 * command through EnvDTE, builds the command bars and buttons the menu section describes, and runs
 * actions against a data context taken from whatever has focus. ConfigureFromXml fills
 * myIDToActionMap from the actions section first, then walks the menu section (registering a
 * button's command on demand), then registers every action still without a command. OnShellStartup
 * joins the newer action system's actions and applies default key bindings once per core version,
 * or always when a registry flag asks for it. ExecuteAction shares a nesting counter and a
 * one-shot timer with the window event handlers. UnregisterControls disables or deletes only the
 * bars and controls recorded while reading elements marked deletable.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using EnvDTE;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Actions.Impl;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.Interop;
using JetBrains.MelbeTra.Util;
using Microsoft.Win32;
using stdole;
using Microsoft.Office.Core;
using Action = JetBrains.MelbeTra.Actions.Action;
using Shortcut = JetBrains.MelbeTra.Actions.Shortcut;
using Timer = System.Threading.Timer;
using Command = EnvDTE.Command;
using Resources = JetBrains.MelbeTra.Resources;
using ActionManagement = JetBrains.MelbeTra.ActionManagement;
using NewerActionManager = JetBrains.MelbeTra.ActionManagement.ActionManager;

namespace MelbeTra
{
  /// <summary>
  /// Action manager for the Visual Studio host; it is also configured from XML through
  /// IXmlConfigurable.ConfigureFromXml.
  /// </summary>
  internal class VSActionManager : ActionManager, IXmlConfigurable
  {
    /// <summary>
    /// Maps the ID attribute of a popup element to its command bar, so ShowPopupMenu can open it by
    /// ID.
    /// </summary>
    private Hashtable myMenuIDToCommandBarMap = new Hashtable();

    /// <summary>
    /// Action ID to ActionInfo. An entry can exist with a null Command until RegisterAction obtains
    /// one; IsAlreadyRegistered depends on that difference.
    /// </summary>
    private Hashtable myIDToActionMap = new Hashtable();

    /// <summary>
    /// Used as sets (the value is always true): the controls and bars that UnregisterControls
    /// disables or deletes. Only items from elements flagged deletable, directly or through an
    /// ancestor, are added.
    /// </summary>
    private Hashtable myControls = new Hashtable();
    private Hashtable myCommandBars = new Hashtable();

    /// <summary>
    /// The timer is created only by the outermost ExecuteAction call. It is disposed when the
    /// nesting level returns to zero, or earlier by OnUIEvent.
    /// </summary>
    private Timer      myLongActionTimer         = null;
    private int        myExecuteActionNestingLevel = 0;

    /// <summary>
    /// Passed by ref to AddNamedCommand, which is why it is an instance field rather than a
    /// constant.
    /// </summary>
    private object[] EMPTY_CONTEXT_GUIDS = new object[0];

    /// <summary>
    /// Element names of the menu section; the attribute and action-section names follow.
    /// </summary>
    private const string MENU_CONFIGURATION_TAG = "MenuConfiguration";
    private const string MENU_TAG = "menu";
    private const string POPUP_TAG = "popup";
    private const string TOOLBAR_TAG = "toolbar";
    private const string BUTTON_TAG = "button";
    private const string SEPARATOR_TAG = "separator";

    private const string ACTION_ATTR = "action";
    private const string NAME_ATTR = "name";
    private const string POSITION_ATTR = "position";
    private const string ICON_ATTR = "icon";
    private const string DELETABLE_ATTR = "delete";
    private const string CAPTION_ATTR = "caption";
    private const string BEFORE_ATTR = "before";
    private const string AFTER_ATTR = "after";
    private const string SHORTCUT_ATTR = "shortcut";

    private const string ACTIONS_TAG = "actions";
    private const string ACTION_TAG = "action";
    private const string ACTION_GROUP_TAG = "actionGroup";
    /// <summary>
    /// This one attribute name serves both as an action element's ID and as a popup's menu ID.
    /// </summary>
    private const string ACTION_ID_TAG = "ID";
    private const string INTERNAL_TAG = "internal";
    private const string AUTOMATION_ONLY = "automationOnly";

    /// <summary>
    /// Separates scope from keys in a binding string, as in "Global::Ctrl+K,Ctrl+C".
    /// </summary>
    private const string SCOPE_DELIM = "::";

    /// <summary>
    /// Due time in milliseconds for the long-action timer.
    /// </summary>
    private const int WAIT_CURSOR_TIMEOUT = 100;

    /// <summary>
    /// Key under HKEY_LOCAL_MACHINE whose InitializationRequired value forces shortcuts to be
    /// rewritten at startup.
    /// </summary>
    private const string ourRegistryRoot = @"SOFTWARE\JetBrains\MelbeTra";
    private const string ourInitRequiredValue = "InitializationRequired";
    private const string SHORTCUTS_SET_VERSION = "ShortcutsSetVersion";

    /// <summary>
    /// The shell argument is not used; all state comes from the field initializers.
    /// </summary>
    public VSActionManager(IShell shell)
    {
    }

    /// <summary>
    /// Wraps the base context in the UI, project and PSI layers. The PSI layer is outermost, so
    /// each layer is built on the one inside it.
    /// </summary>
    private IDataContext GetExtendedDataContext(IDataContext dataContext)
    {
      return new PsiDataContext(new ProjectDataContext(new UIDataContext(dataContext)));
    }

    /// <summary>
    /// Pairs an action with its host command and the default shortcut read from the XML. The
    /// command is null until RegisterAction sets it.
    /// </summary>
    class ActionInfo
    {
      private Action myAction;
      private Command myCommand;
      private KeyboardShortcut myShortcut;

      public ActionInfo(Action action, KeyboardShortcut shortcut)
      {
        myAction = action;
        myShortcut = shortcut;
        myCommand = null;
      }

      public ActionInfo(Action action, Command command, KeyboardShortcut shortcut)
      {
        myAction = action;
        myCommand = command;
        myShortcut = shortcut;
      }

      public Command Command
      {
        get
        {
          return myCommand;
        }
        set
        {
          myCommand = value;
        }
      }

      public Action Action
      {
        get
        {
          return myAction;
        }
      }

      public KeyboardShortcut Shortcut
      {
        get
        {
          return myShortcut;
        }
        set
        {
          myShortcut = value;
        }
      }
    }

    /// <summary>
    /// Finds a data provider in this order: a focused active editor, the focused WinForms control
    /// or its nearest container that is a provider, then the active Visual Studio window. Without
    /// any of them the result wraps an empty DataContext.
    /// </summary>
    private IDataContext GetCurrentContext()
    {
      IDataProvider dataProvider = null;

      IEditor editor = Shell.Instance.EditorManager.GetActiveEditor();

      if (editor != null && editor.IsFocused) dataProvider = editor as IDataProvider;

      if (dataProvider == null)
      {
        IntPtr handle = Win32Declarations.GetFocus();
        Control focusedControl = Control.FromHandle(handle);

        dataProvider = focusedControl as IDataProvider;

        Control container;
        // Climbs the container chain. A container control can return itself, so that case ends the
        // walk instead of looping forever.
        while (focusedControl != null && dataProvider == null)
        {
          container = focusedControl.GetContainerControl() as Control;
          // avoid circular referneces
          if (container == focusedControl)
            container = null;

          focusedControl = container;

          dataProvider = focusedControl as IDataProvider;
        }
      }

      if (dataProvider == null)
      {
        _DTE vs = VSConnectivity.ApplicationObject;
        Logger.Assert(vs != null);

        IWindow window = null;
        // Reading ActiveWindow or mapping it can throw, for example when no window is active; that
        // case counts as "no provider".
        try
        {
          window = VSConnectivity.GetWindow(vs.ActiveWindow);
        }
        catch
        {
        }

        dataProvider = window as IDataProvider;
      }

      if (dataProvider == null)
        return GetExtendedDataContext(new DataContext());
      else
        return GetExtendedDataContext(new DataContext(dataProvider));
    }

    /// <summary>
    /// "Registered" means a host command is attached; an entry from ReadActionElement alone does
    /// not count.
    /// </summary>
    private bool IsAlreadyRegistered(string actionID)
    {
      ActionInfo actionInfo = myIDToActionMap[actionID] as ActionInfo;

      return actionInfo != null && actionInfo.Command != null;
    }

    /// <summary>
    /// Example: "Text Editor::Ctrl+K,Ctrl+C" gives scope "Text Editor", first "Ctrl+K", second
    /// "Ctrl+C". A "::" at index 0 is not treated as a scope. Only the first delimiter is used, and
    /// any comma parts after the second are ignored.
    /// </summary>
    private KeyboardShortcut ParseShortcut(string shortcutString)
    {
      int index = shortcutString.IndexOf(SCOPE_DELIM);
      string scope = null;
      if (index > 0)
      {
        scope = shortcutString.Substring(0, index);
        shortcutString = shortcutString.Substring(index + SCOPE_DELIM.Length);
      }
      string[] split = shortcutString.Split(new char[] {','});
      return new KeyboardShortcut(scope, split[0], split.Length == 1 ? null : split[1]);
    }

    private KeyboardShortcut GetShortcut(XmlElement actionElement)
    {
      // A missing attribute reads as "", so an action without a shortcut attribute gets null.
      string shortcutString = actionElement.GetAttribute(SHORTCUT_ATTR);

      if (shortcutString == "")
        return null;

      return ParseShortcut(shortcutString);
    }

    /// <summary>
    /// The Controls indexer throws for an unknown name; that is reported as null.
    /// </summary>
    private static CommandBarControl FindControlInCommandBar(CommandBar commandBar, string controlName)
    {
      try {
          return commandBar.Controls[controlName];
      }
      catch {
          return null;
      }
    }

    /// <summary>
    /// Precedence runs as follows: a numeric position overrides before/after, and before is checked
    /// ahead of after. Example: after names a control at index 3, so the result is 4. With nothing
    /// resolved, the control is appended at Count+1, or at 1 when there is no bar. A non-numeric
    /// position makes int.Parse throw.
    /// </summary>
    private static int GetPosition(CommandBar commandBar, XmlElement controlElement)
    {
      string positionString = controlElement.GetAttribute(POSITION_ATTR);
      string beforeString   = controlElement.GetAttribute(BEFORE_ATTR);
      string afterString    = controlElement.GetAttribute(AFTER_ATTR);

      int position = -1;

      if (beforeString != "")
      {
        // Names in the XML use '_' for the mnemonic, so they are converted before matching the
        // bar's captions.
        CommandBarControl beforeControl = FindControlInCommandBar(commandBar, ReplaceMnemonics(beforeString));
        // A control found by name yields its index; if the name is not found the
        // element falls back to the default position.
        if (beforeControl != null) position = beforeControl.Index;
      }
      else if (afterString != "")
      {
        CommandBarControl afterControl = FindControlInCommandBar(commandBar, ReplaceMnemonics(afterString));
        if (afterControl != null) position = afterControl.Index + 1;
      }

      if (positionString != "")
        position = int.Parse(positionString);

      if (position == -1)
      {
        if (commandBar == null) return 1;
        return commandBar.Controls.Count + 1;
      }

      return position;
    }

    /// <summary>
    /// Turns the XML mnemonic marker into the Office one, for example "_Refactor" becomes
    /// "&amp;Refactor".
    /// </summary>
    private static string ReplaceMnemonics(string name)
    {
      StringBuilder buffer = new StringBuilder();

      foreach (char c in name)
        if (c == '_')
          buffer.Append('&');
        else
          buffer.Append(c);
      return buffer.ToString();
    }

    /// <summary>
    /// A button's name is its caption when one is given, otherwise its action's ButtonText. For an
    /// unknown action with no caption, action is null and the dereference is caught, so the result
    /// is null. Other elements use their name attribute.
    /// </summary>
    private string GetName(XmlElement element)
    {
      if (element.Name == VSActionManager.BUTTON_TAG)
      {
        string actionID = element.GetAttribute(ACTION_ATTR);
        string captionString = element.GetAttribute(CAPTION_ATTR);

        try
        {
          Action action = GetActionByID(actionID);
          if (captionString != string.Empty)
            return ReplaceMnemonics(captionString);
          else
            return action.ButtonText;
        }
        catch (Exception) {}
        return null;
      }
      else
        return ReplaceMnemonics(element.GetAttribute(NAME_ATTR));
    }

    static private IPictureDisp GetIcon(XmlElement element)
    {
      // GetAttribute returns "" rather than null when the attribute is missing, so the empty check
      // does the work.
      string iconPath = element.GetAttribute(ICON_ATTR);
      IPictureDisp icon = null;
      if (iconPath != null && iconPath != string.Empty)
      {
        Image menuImage = Resources.ResourceLoader.GetImage(iconPath);
        Logger.Assert(menuImage != null);
        // Converts the loaded image into the COM picture type that CommandBarButton.Picture
        // expects.
        icon = TransparentPicture.GetTransparentIPictureDispFromImage(menuImage);
      }
      return icon;
    }

    private static bool IsDeletable(XmlElement element)
    {
      // Compares without regard to case, so "Yes" and "YES" also mark the element deletable.
      return element.GetAttribute(DELETABLE_ATTR).ToUpper() == "yes".ToUpper();
    }

    /// <summary>
    /// Only menu, popup and toolbar are valid here; any other tag asserts and falls back to a menu.
    /// </summary>
    private static vsCommandBarType GetCommandBarType(XmlElement element)
    {
      switch (element.Name)
      {
        case VSActionManager.MENU_TAG:
          return vsCommandBarType.vsCommandBarTypeMenu;
        case VSActionManager.POPUP_TAG:
          return vsCommandBarType.vsCommandBarTypePopup;
        case VSActionManager.TOOLBAR_TAG:
          return vsCommandBarType.vsCommandBarTypeToolbar;
      }

      Logger.Assert(false);
      return vsCommandBarType.vsCommandBarTypeMenu;
    }

    /// <summary>
    /// Same lookup as FindControlInCommandBar but on a controls collection; an unknown name gives
    /// null.
    /// </summary>
    private CommandBarControl Find(CommandBarControls controls, string name)
    {
      try {
        return controls[name];
      }
      catch {
        return null;
      }
    }

    /// <summary>
    /// Creates a bar under the given parent and records popup IDs for ShowPopupMenu. For a nested
    /// bar the out control is the parent control that hosts it, so the caller can enable it and
    /// record it like a button. A top-level bar has no such control.
    /// </summary>
    private void AddCommandBar(XmlElement element, CommandBar parentCommandBar, int position,
      bool toplevel,
      out CommandBar commandBar, out CommandBarControl control)
    {
      string name   = GetName(element);
      string id     = element.GetAttribute(ACTION_ID_TAG);
      Commands commands = VSConnectivity.ApplicationObject.Commands;

      vsCommandBarType type = GetCommandBarType(element);
      
      commandBar = (CommandBar)commands.AddCommandBar(name, type, parentCommandBar, position);

      if (id != string.Empty && element.Name == POPUP_TAG)
        myMenuIDToCommandBarMap[id] = commandBar;

      if (!toplevel)
        control = (CommandBarControl)commandBar.Parent;
      else
        control = null;
    }

    /// <summary>
    /// Merges one menu element into the host UI. It reuses a bar or control that already has the
    /// same name, and otherwise creates one. Only when the element or an ancestor is deletable are
    /// the results enabled, given an icon and separator, and recorded for UnregisterControls. It
    /// then recurses into children, with the resolved bar as their parent.
    /// </summary>
    private void AddControlFromElement(XmlElement element, CommandBar parentCommandBar,
      bool afterSeparator, bool isDeletable)
    {
      string name  = GetName(element);

      // The deletable flag is inherited: once an ancestor sets it, every descendant is recorded
      // too.
      bool delete = IsDeletable(element) || isDeletable;
      bool toplevel = parentCommandBar == null;

      bool internalmode = element.HasAttribute(INTERNAL_TAG);
      // Elements marked internal are skipped entirely, children included, outside internal mode.
      if (internalmode && !Shell.Instance.IsInternalMode)
        return;

      CommandBar commandBar = null;
      CommandBarControl control = null;

      if (parentCommandBar == null)
      {
        if (element.Name == MENU_TAG)
        {
          // A top-level menu element is merged into the main menu bar rather than becoming a bar
          // of its own.
          parentCommandBar = ((CommandBars)VSConnectivity.ApplicationObject.CommandBars)["MenuBar"];
        }
        else
        {
          try {
            // Top-level toolbars and popups are looked up by name among existing bars. When the
            // name is absent, ArgumentException leaves commandBar null.
            commandBar = ((CommandBars)VSConnectivity.ApplicationObject.CommandBars)[name];
          }
          catch (ArgumentException) {}
        }
      }

      if (parentCommandBar != null)
      {
        control = Find(parentCommandBar.Controls, name);

        if (control != null)
        {
          // An existing popup is descended into, so the XML children are merged into the bar
          // already there.
          if (control.Type == MsoControlType.msoControlPopup)
            commandBar = ((CommandBarPopup) control).CommandBar;
        }
        else
        {
          int position = GetPosition(parentCommandBar, element);

          switch (element.Name)
          {
            case TOOLBAR_TAG:
            case POPUP_TAG:
            case MENU_TAG:

              AddCommandBar(element, parentCommandBar, position, toplevel,
                out commandBar, out control);
              break;

            case BUTTON_TAG:
              // Buttons need a registered command; the command is what gets placed on the bar, at
              // the computed position.
              string actionID   = element.GetAttribute(ACTION_ATTR);

              Action action = GetActionByID(actionID);
              try {
                if (action != null)
                {
                  // Fills in an empty button text with the element's name, so the command has a
                  // label when it is registered.
                  if (action.ButtonText == string.Empty)
                      action.ButtonText = name;
                  if (!IsAlreadyRegistered(actionID))
                    RegisterAction(actionID, action);

                  Command command = GetVSCommandByActionID(actionID);

                  control = (CommandBarButton)command.AddControl(parentCommandBar, position);
                }
              }
              catch (Exception) {}
              break;
          }
        }
      }
      else if (commandBar == null && delete)
      {
        // A top-level bar that does not exist yet is created only when deletable, so it can be
        // removed later.
        AddCommandBar(element, null, 0, toplevel, out commandBar, out control);
      }
      else if (commandBar != null && element.Name == POPUP_TAG && element.GetAttribute(ACTION_ID_TAG) != string.Empty)
      {
        // A bar found from an earlier load is the one ShowPopupMenu opens.
        myMenuIDToCommandBarMap[element.GetAttribute(ACTION_ID_TAG)] = commandBar;
      }


      if (delete)
      {
        if (commandBar != null)
        {
          // Enabled is set again because a bar that survived a previous session may still be
          // disabled by UnregisterControls(false).
          myCommandBars.Add(commandBar, true);
          commandBar.Enabled = true;
        }
        if (control != null)
        {
          control.Enabled = true;
          if (control is CommandBarButton)
          {
            IPictureDisp icon = GetIcon(element);
            if (icon != null)
              ((CommandBarButton)control).Picture = icon;
          }

          // BeginGroup makes the host draw a separator line before this control.
          if (afterSeparator)
            control.BeginGroup = true;
          myControls.Add(control, true);
        }
      }

      // Children of a popup or toolbar attach to the resolved bar. When commandBar is null, they
      // are treated as top-level.
      ReadMenuElementList(element.ChildNodes, commandBar, delete);
    }

    /// <summary>
    /// A separator is not a control; it only flags the next element. Consecutive separators
    /// collapse into one, and a trailing separator has no effect.
    /// </summary>
    private void ReadMenuElementList(XmlNodeList elements, CommandBar parentCommandBar, bool deletable)
    {
      bool afterSeparator = false;
      foreach (XmlNode child in elements)
      {
        XmlElement element = child as XmlElement;
        if (element != null)
        {
          if (element.Name == SEPARATOR_TAG)
          {
            afterSeparator = true;
            continue;
          }

          AddControlFromElement(element, parentCommandBar, afterSeparator, deletable);
          afterSeparator = false;
        }
      }
    }

    /// <summary>
    /// With permanently set, the recorded controls and bars are deleted from the host; otherwise
    /// they are only disabled, and AddControlFromElement re-enables them. Each failure is swallowed
    /// so one stale COM object does not stop the rest. Controls are processed before bars.
    /// </summary>
    internal void UnregisterControls(bool permanently)
    {
      foreach (CommandBarControl control in myControls.Keys)
      {
        try {
          if (permanently)
            control.Delete(Type.Missing);
          else
            control.Enabled = false;
        }
        catch (Exception) {}
      }

      foreach (CommandBar commandBar in myCommandBars.Keys)
      {
        try
        {
          if (permanently)
          {
            Commands commands = VSConnectivity.ApplicationObject.Commands;
            commands.RemoveCommandBar(commandBar);
          }
          else
            commandBar.Enabled = false;
        }
        catch (Exception) {}
      }
    }

    public override Action GetActionByID(string actionID)
    {
      // Unknown IDs yield null rather than throwing.
      ActionInfo actionInfo = myIDToActionMap[actionID] as ActionInfo;
      if (actionInfo != null)
        return actionInfo.Action;
      return null;
    }

    /// <summary>
    /// A command named with the add-in prefix and the action ID may already exist from an earlier
    /// session, so lookup comes before creation. When no command can be obtained, the map is left
    /// unchanged. A second call for an ID that already has a command throws
    /// DuplicateActionIDException.
    /// </summary>
    public override void RegisterAction(string actionID, Action action)
    {
      if (IsAlreadyRegistered(actionID))
        throw new DuplicateActionIDException(actionID);

      Commands commands = VSConnectivity.ApplicationObject.Commands;

      Command command = null;

      try
      {
        command = commands.Item(VSConnectivity.VSCommandPrefix + "." + actionID, -1);
      }
      catch (Exception)
      {
      }

      if (command == null)
      {
        try
        {
          command = commands.AddNamedCommand(
              VSConnectivity.AddInInstance, actionID,
              action.ButtonText, action.Description, false, -1, ref EMPTY_CONTEXT_GUIDS,
              (int)(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled));
        }
        catch (ArgumentException)
        {
          // command is already registered, ok!
        }
        catch (Exception e)
        {
          Logger.LogException(e);
        }
      }

      if (command != null)
      {
        // An existing entry keeps its Action and its XML shortcut; only the command is attached.
        ActionInfo actionInfo = myIDToActionMap[actionID] as ActionInfo;
        if (actionInfo != null)
          actionInfo.Command = command;
        else
          myIDToActionMap[actionID] = new ActionInfo(action, command, null);
      }
    }

    /// <summary>
    /// The host's bindings use the same "scope::keys" format, so only the first binding is parsed
    /// back. Unknown actions, missing commands and empty bindings all give null.
    /// </summary>
    public override Shortcut GetShortcut(string actionID)
    {
      ActionInfo actionInfo = (ActionInfo)myIDToActionMap[actionID];
      if (actionInfo == null)
        return null;

      Command command = actionInfo.Command;
      if (command == null)
        return null;

      Array bindings = GetBindings(command);
      if (bindings == null || bindings.Length == 0)
        return null;

      return ParseShortcut((string) bindings.GetValue(0));
    }

    public void ShowPopupMenu(string menuID, Point point)
    {
      // An unknown menu ID gives null from the Hashtable, so nothing is shown.
      CommandBar commandBar = (CommandBar)myMenuIDToCommandBarMap[menuID];

      if (commandBar != null)
      {
        try {
          commandBar.ShowPopup(point.X, point.Y);
        }
        catch (Exception e) {
          Logger.LogExceptionSilently(e);
        }
      }
    }

    public override void UnRegisterAction(string actionID)
    {
      // Only the map entry is removed. The host command and any controls for it remain.
      myIDToActionMap.Remove(actionID);
    }

    /// <summary>
    /// Returns false only for an unknown or unavailable action. Once the action runs, true is
    /// returned even if it threw, because exceptions are logged here. Nested calls share one timer
    /// through the nesting counter.
    /// </summary>
    public override bool ExecuteAction(string actionID, IDataContext dataContext)
    {
      Action action = GetActionByID(actionID);
      if (action == null)
        return false;

      if (!action.IsAvailable(dataContext))
        return false;

      if (myExecuteActionNestingLevel == 0)
        myLongActionTimer = new Timer(new TimerCallback(new LongActionExecutionHandler(new MethodInvoker(MyTimerCallback)).OnTimer), null, WAIT_CURSOR_TIMEOUT, 0);

      ++myExecuteActionNestingLevel;

      try
      {
        try
        {
          action.Prepare(dataContext);
          action.Execute(dataContext);
        }
        catch (UnavailableException)
        {
        }
        catch (Exception e)
        {
          Logger.LogException(e);
        }
      }
      finally
      {
        --myExecuteActionNestingLevel;

        // The null check matters because OnUIEvent may already have disposed the timer while the
        // action ran.
        if (myExecuteActionNestingLevel == 0 && myLongActionTimer != null)
        {
          myLongActionTimer.Dispose();
          myLongActionTimer = null;
        }
      }

      return true;
    }

    public override bool ExecuteActionInCurrentContext(string actionID)
    {
      // The context is computed from the current focus at call time.
      return ExecuteAction(actionID, GetCurrentContext());
    }

    private void MyTimerCallback()
    {
    }

    /// <summary>
    /// Unknown actions get ForceEnableDisable. An action that declines or fails while preparing is
    /// hidden: UnavailableException quietly, other exceptions with a log entry.
    /// </summary>
    public override UIStatus GetActionUIStatusInCurrentContext(string actionID)
    {
      Action action = GetActionByID(actionID);
      if (action == null)
        return UIStatus.ForceEnableDisable;

      IDataContext dataContext = GetCurrentContext();
      try
      {
        action.Prepare(dataContext);
        return action.GetUIStatus(dataContext);
      }
      catch (UnavailableException)
      {
        return UIStatus.Invisible;
      }
      catch (Exception e)
      {
        Logger.LogException(e);
        return UIStatus.Invisible;
      }
    }

    private string GetShortcutSettingID(string actionID)
    {
      // Example: "Rename" gives "RenameShortcut".
      return actionID + "Shortcut";
    }

    /// <summary>
    /// Reading Bindings can throw on the COM side; that is treated the same as having no bindings.
    /// </summary>
    private Array GetBindings(Command command)
    {
      try {
        return command.Bindings as Array;
      }
      catch { 
        return null;
      }
    }

    /// <summary>
    /// Forced, so existing user bindings are overwritten.
    /// </summary>
    public override bool SetShortcut(string actionID, Shortcut shortcut)
    {
      return SetShortcut(actionID, shortcut, true);
    }

    /// <summary>
    /// Returns false only when the host rejects the binding. No command, a non-keyboard shortcut,
    /// or a non-forced call on a command that already has bindings all return true without changing
    /// anything. Example: scope null, keys "Ctrl+Alt+F" and "F" give "Global::Ctrl+Alt+F, F".
    /// </summary>
    public bool SetShortcut(string actionID, Shortcut shortcut, bool force)
    {
      Command command = GetVSCommandByActionID(actionID);
      if (command != null)
      {
        Array bindings = GetBindings(command);
        if (!force && bindings != null && bindings.Length > 0)
          return true;

        KeyboardShortcut keyboardShortcut = shortcut as KeyboardShortcut;
        if (keyboardShortcut != null)
        {
          string bindingString = keyboardShortcut.Scope == null ? "Global" : keyboardShortcut.Scope;
          bindingString += SCOPE_DELIM + keyboardShortcut.FirstKeyCombination;
          if (keyboardShortcut.SecondKeyCombination != null)
            bindingString += ", " + keyboardShortcut.SecondKeyCombination;

          try
          {
            command.Bindings = bindingString;
            return true;
          }
          catch (Exception)
          { 
            return false;
          }
        }
      }

      return true;
    }

    private bool IsOneTimeInitializationRequired
    {
      get
      {
        // A key that cannot be opened means no forced initialization. A nonzero stored value means
        // it is required.
        RegistryKey rkey = GetRegistryRoot(false);
        if (rkey == null)
          return false;
        int initRequired = (int)rkey.GetValue(ourInitRequiredValue);
        return initRequired != 0;  
      }
    }
    /// <summary>
    /// HKEY_LOCAL_MACHINE access can fail, for example writable opening without rights; any failure
    /// gives null.
    /// </summary>
    private static RegistryKey GetRegistryRoot(bool writable)
    {
      RegistryKey root = null;
      try
      {
        root = Registry.LocalMachine.OpenSubKey(ourRegistryRoot, writable);
      }
      catch
      {
      }
      return root;
    }

    /// <summary>
    /// When the key cannot be opened writable the flag is left unchanged, so the forced rewrite
    /// would repeat on the next startup.
    /// </summary>
    private void SetOneTimeInitializationRequired(bool value)
    {
      RegistryKey rkey = GetRegistryRoot(true);
      if (rkey == null)
        return;
      rkey.SetValue(ourInitRequiredValue, (value ? 1 : 0));
    }

    private Command GetVSCommandByActionID(string actionID)
    {
      // Null both for unknown IDs and for actions whose command is not yet registered.
      ActionInfo actionInfo = myIDToActionMap[actionID] as ActionInfo;
      if (actionInfo != null)
        return actionInfo.Command;
      return null;
    }

    /// <summary>
    /// Skips actions marked internal or automationOnly unless the shell is in that mode. The type
    /// named by the element is instantiated by reflection. A repeated ID replaces the earlier
    /// entry. A class that is not an Action fails the cast, and that is logged.
    /// </summary>
    private void ReadActionElement(XmlElement actionElement)
    {
      string actionID = actionElement.GetAttribute(ACTION_ID_TAG);

      bool internalMode = actionElement.HasAttribute(INTERNAL_TAG);
      bool automationOnly = actionElement.HasAttribute(AUTOMATION_ONLY);

      if (internalMode && !Shell.Instance.IsInternalMode)
        return;

      if (automationOnly && !Shell.Instance.IsInAutomationMode)
        return;

      Type actionType = ReflectionUtil.GetType(actionElement);

      if (actionType == null)
        return;

      object action = ReflectionUtil.CreateInstance(actionType);
      KeyboardShortcut keyboardShortcut = GetShortcut(actionElement);

      if (action != null)
      {
        try
        {
          myIDToActionMap[actionID] = new ActionInfo((Action)action, keyboardShortcut);
        }
        catch (Exception e)
        {
          Logger.LogException(e);
        }
      }
    }

    /// <summary>
    /// Nested groups are read recursively; elements other than action and actionGroup are ignored.
    /// </summary>
    private void ReadActionGroupElement(XmlElement actionGroupElement)
    {
      foreach (XmlNode node in actionGroupElement.ChildNodes)
      {
        XmlElement childElement = node as XmlElement;
        if (childElement != null)
        {
          if (node.Name == ACTION_TAG)
            ReadActionElement(childElement);
          else if (node.Name == ACTION_GROUP_TAG)
            ReadActionGroupElement(childElement);
        }
      }
    }

    public void ConfigureFromXml(XmlElement element)
    {
      // Without an add-in instance no commands can be created, so nothing is read at all.
      if (VSConnectivity.AddInInstance == null)
        return;
      
      // Actions are read before menus so that buttons can find their actions by ID.
      XmlElement actionsElement = element.SelectSingleNode(ACTIONS_TAG) as XmlElement;
      ReadActionGroupElement(actionsElement);

      XmlElement menuConfigurationElement =
        element.SelectSingleNode(MENU_CONFIGURATION_TAG) as XmlElement;

      ReadMenuElementList(menuConfigurationElement.ChildNodes, null, false);

      // RegisterAction only sets Command on an existing ActionInfo here and never replaces a map
      // entry, so enumerating Keys stays valid.
      foreach (string actionID in myIDToActionMap.Keys)
      {
        if (!IsAlreadyRegistered(actionID))
          RegisterAction(actionID, GetActionByID(actionID));
      }
    }

    /// <summary>
    /// Runs once per core version unless forced, using the version stored in global settings. When
    /// not forced, it fills only commands without bindings, so bindings the user changed survive an
    /// upgrade. Any rejected binding produces one message box, except in automation mode. The
    /// version is recorded even after failures.
    /// </summary>
    public void SetShortcutsInternal(bool force)
    {
      GlobalSettingsProvider settings = GlobalSettingsProvider.Instance;

      if ((!force) && (Shell.GetCoreVersion().ToString() == settings.GetString(SHORTCUTS_SET_VERSION)))
          return;

      bool success = true;
      foreach (string actionID in myIDToActionMap.Keys)
      {
        ActionInfo actionInfo = (ActionInfo) myIDToActionMap[actionID];
        if (actionInfo != null)
        {
          // Only ActionInfo entries from XML carry a shortcut; entries created by RegisterAction
          // have null.
          KeyboardShortcut keyboardShortcut = (KeyboardShortcut) actionInfo.Shortcut;
          if (keyboardShortcut != null)
          {
            bool result = SetShortcut(actionID, keyboardShortcut, force);
            if (!result)
              success = false;
          }
        }
      }

      if (!success && !Shell.Instance.IsInAutomationMode)
      {
        WindowUtil.ShowMessageBox(Resources.ResourcesMessages.GetCannotChangeDefaultMapping(), "MelbeTra",
          MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      settings.SetString(SHORTCUTS_SET_VERSION, Shell.GetCoreVersion().ToString());
    }

    public override void OnShellStartup()
    {
      // Runs first so the newer actions' commands exist before bindings are applied. The registry
      // flag turns this run into a forced rewrite and is then cleared.
      JoinNewerActions();
      bool oneTimeInitializationRequired = IsOneTimeInitializationRequired;
      SetShortcutsInternal(oneTimeInitializationRequired);

      if (oneTimeInitializationRequired)
        SetOneTimeInitializationRequired(false);
    }

    /// <summary>
    /// The actions of the newer action system (the assemblies the shell loaded) become host commands
    /// beside those of Actions.xml; an id both name stays the command of Actions.xml. The newer typed
    /// data constants that have a string id here read it from the current context.
    /// </summary>
    private void JoinNewerActions()
    {
      NewerActionManager newer = NewerActionManager.Instance;
      // The newer system may not be present; in that case nothing is joined.
      if (newer == null)
        return;
      // Each rule answers a typed constant by reading the matching string ID from the current
      // older context when the data is requested.
      JoinDataConstant(newer, JetBrains.MelbeTra.DataConstants.SOLUTION, JetBrains.MelbeTra.DataConstants.SOLUTION.Id);
      JoinDataConstant(newer, JetBrains.MelbeTra.DataConstants.EDITOR, JetBrains.MelbeTra.DataConstants.EDITOR.Id);
      JoinDataConstant(newer, JetBrains.MelbeTra.DataConstants.DECLARED_ELEMENT, JetBrains.MelbeTra.DataConstants.DECLARED_ELEMENT.Id);
      JoinDataConstant(newer, JetBrains.MelbeTra.DataConstants.TYPE_OR_TYPE_MEMBER, JetBrains.MelbeTra.DataConstants.TYPE_OR_TYPE_MEMBER.Id);
      JoinDataConstant(newer, JetBrains.MelbeTra.DataConstants.TEXT_CONTROL, JetBrains.MelbeTra.DataConstants.TEXT_CONTROL.Id);
      JoinDataConstant(newer, JetBrains.MelbeTra.DataConstants.PROJECT_MODEL_ELEMENT, JetBrains.MelbeTra.DataConstants.PROJECT_MODEL_ELEMENT.Id);
      JoinDataConstant(newer, JetBrains.MelbeTra.DataConstants.PROJECT_MODEL_ELEMENTS, JetBrains.MelbeTra.DataConstants.PROJECT_MODEL_ELEMENTS.Id);
      // GetAllActions is reached through the ActionManagerBase cast. Actions that are not
      // executable are skipped, and an ID already in the map keeps the Actions.xml action.
      foreach (ActionManagement.IActionBase action in ((ActionManagement.ActionManagerBase) newer).GetAllActions())
      {
        ActionManagement.IExecutableAction executable = action as ActionManagement.IExecutableAction;
        if (executable != null && GetActionByID(executable.Id) == null)
          RegisterAction(executable.Id, new NewerActionCommand(executable));
      }
      // REFERENCE has no string ID, so it gets a dedicated rule instead of JoinDataConstant.
      newer.AddDataRule(JetBrains.MelbeTra.DataConstants.REFERENCE, new ActionManagement.DataRule(GetCurrentReference));
    }

    private void JoinDataConstant(NewerActionManager newer, ActionManagement.IDataConstant constant, string id)
    {
      // Each constant gets its own CurrentContextDatum holding its string ID, because the rule
      // delegate takes only the newer context.
      newer.AddDataRule(constant, new ActionManagement.DataRule(new CurrentContextDatum(this, id).GetData));
    }

    /// <summary>
    /// The reference at the caret of the current context's editor (the older context has no string id for it).
    /// </summary>
    private object GetCurrentReference(ActionManagement.IDataContext context)
    {
      // The newer context argument is ignored; focus is read again at call time.
      return DataContextUtil.GetSourceReference(GetCurrentContext());
    }

    /// <summary>
    /// One datum of the current context, by its string id.
    /// </summary>
    private class CurrentContextDatum
    {
      private VSActionManager myManager;
      private string myId;

      public CurrentContextDatum(VSActionManager manager, string id)
      {
        myManager = manager;
        myId = id;
      }

      /// <summary>
      /// The argument is ignored. The current context is rebuilt from focus on every call, so the
      /// value reflects focus at the moment of the request.
      /// </summary>
      public object GetData(ActionManagement.IDataContext context)
      {
        return myManager.GetCurrentContext().GetData(myId);
      }
    }

    public override void Init()
    {
      // All three window events route to OnUIEvent, which cancels a pending long-action callback.
      UIManager.Instance.WindowActivated += new WindowEventHandler(OnWindowActivated);
      UIManager.Instance.WindowCreated += new WindowEventHandler(OnWindowCreated);
      UIManager.Instance.WindowDestroyed += new WindowEventHandler(OnWindowDestroyed);
    }

    public static VSActionManager GetInstance()
    {
      // Throws InvalidCastException if the registered IActionManager component is a different
      // implementation.
      return (VSActionManager)(
        Shell.Instance.GetComponent(typeof(IActionManager)));
    }

    public override void Dispose()
    {
   }
   
    /// <summary>
    /// Any window activity counts as the UI responding, so the pending callback is dropped. The
    /// nesting level is left unchanged, so ExecuteAction's finally still balances it.
    /// </summary>
    void OnUIEvent()
    {
      // stop timer
      if (myLongActionTimer != null)
      {
        myLongActionTimer.Dispose();
        myLongActionTimer = null;
      }
    }

    private void OnWindowActivated(object sender, WindowEventArgs e)
    {
      OnUIEvent();
    }

    private void OnWindowCreated(object sender, WindowEventArgs e)
    {
      OnUIEvent();
    }

    private void OnWindowDestroyed(object sender, WindowEventArgs e)
    {
      OnUIEvent();
    }

    public override void SetShortcuts()
    {
      // Always forced, so existing user bindings are replaced by the XML defaults.
      SetShortcutsInternal(true);
    }

    /// <summary>
    /// Adapts a parameterless callback to TimerCallback. It runs on a thread-pool thread and calls
    /// the callback only when Form.ActiveForm is null, so it is skipped while a form of this
    /// process is active.
    /// </summary>
    class LongActionExecutionHandler
    {
      private MethodInvoker myCallback;

      public LongActionExecutionHandler(MethodInvoker callback)
      {
        myCallback = callback;
      }

      public void OnTimer(Object state)
      {
        if(Form.ActiveForm == null)
          myCallback();
      }
    }
  }
}
