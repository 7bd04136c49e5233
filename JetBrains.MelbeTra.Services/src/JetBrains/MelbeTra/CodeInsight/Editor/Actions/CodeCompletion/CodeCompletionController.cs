/*
 * Drives code completion in the editor. It listens to every key press from the shell's editor
 * manager and schedules an automatic popup after '.', ' ' or '<' through a shared static Alarm. On
 * a user command, or when that alarm fires, it builds a completion context, fetches and filters
 * candidate items, and then either inserts a single match directly or opens a lookup window.
 * Options are persisted by reflection over the Externalizable-marked members, and one option hands
 * member and parameter lists back to the host, saving or restoring the host's language preferences
 * as it changes. The alarm, the last editor and its caret subscription are static and shared, and
 * a nested handler feeds each completed item into solution-level statistics.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using JetBrains.UI.RichText;
using System.Xml;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.MelbeTra.Util;
using Microsoft.VisualStudio.TextManager.Interop;
using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
  public class CodeCompletionController : IShellComponent, IXmlExternalizableComponent, IActiveEditorTracker
  {
    /// <summary>
    /// Global setting key set to true by ItemCompletionHandler once an item is completed with
    /// Replace; after that, ExecuteInternal no longer shows the tab-to-replace tooltip.
    /// </summary>
    public const string HINT_USED = "CodeCompletionController.HINT_USED";
    #region constants
    /// <summary>
    /// Language GUID placed in the preferences struct so the host text manager reads and writes the
    /// preferences of that one language.
    /// </summary>
    private readonly static Guid ourCSharpLanguageServiceGuid = new Guid("694DD9B6-B865-4C5B-AD85-86356E9C88DC");
    /// <summary>
    /// Shared timer for automatic popups; SetAutopopupAlaram cancels before adding, so it holds at
    /// most one pending PopupCompletion request from this class.
    /// </summary>
    private static Alarm ourAlarm = new Alarm();
    /// <summary>
    /// Editor the pending popup was scheduled for, and whose caret CaretModel_CaretMoved is
    /// attached to; CancelAll detaches the handler and sets this back to null.
    /// </summary>
    private static IEditor ourLastEditor;
    #endregion
    /// <summary>
    /// Context of the completion being prepared; GlobalKeyPressed only schedules automatic popups
    /// while the registered instance's value is null.
    /// </summary>
    private CodeCompletionContext myContext;
    // fields
    private ISolution mySolution;
    /// <summary>
    /// Completion type actually run by the last ExecuteInternal call; it differs from the requested
    /// type when an after-new popup forces SmartCompletion.
    /// </summary>
    private CodeCompletionType myCompletionType;
    /// <summary>
    /// Host text manager, taken in Init or ReadFromXml; GetCSharpLanguagePreferences and
    /// SetLanguagePreferences both call through it.
    /// </summary>
    private IVsTextManager myTextManager;
    #region option settingns
    private bool myCaseSensitiveCompletion = false;
    private bool myAutoCompleteBasicCompletion = true;
    private bool myAutoCompleteSmartCompletion = true;
    private bool myAutoCompleteClassNameCompletion = false;
    private bool myAutoPopupAfterDot = true;
    /// <summary>
    /// Delay handed to the alarm before PopupCompletion runs; the default of 0 schedules it without
    /// a wait.
    /// </summary>
    private int myAutoPopupDelay = 0;
    private int myLookupHeight = 11;
    private bool myAutocompleteCommonPrefix = true;
    private bool myKeywordCompletionEnabled = true;
    private int myKeywordCompletionMinLength = 4;
    private bool myAutoPopupAfterNew = true;
    private bool myShowSignatures = false;
    private bool myShowSummary = true;
    private bool myHighlightImmediateMembers = true;
    /// <summary>
    /// Backing field of UseVSCompletion; assigning it directly, as ReadFromXml does, skips the save
    /// and restore done in the property setter.
    /// </summary>
    [ReflectionUtil.Externalizable(DefaultValue = false)]
    private bool myUseVSCompletion = false;
    /// <summary>
    /// Host member-list flag remembered by SaveVSSettings and written back by RestoreVSSettings.
    /// </summary>
    [ReflectionUtil.Externalizable(DefaultValue = true)]
    private bool myVSAutoListMembers = true;
    [ReflectionUtil.Externalizable(DefaultValue = true)]
    private bool myVSAutoListParams = true;
    /// <summary>
    /// True once the host's list settings have been captured; ReadFromXml treats false as a first
    /// run and captures them there.
    /// </summary>
    [ReflectionUtil.Externalizable(DefaultValue = false)]
    private bool myHaveSavedVSSettings = false;
    #endregion
    // state
    private bool myIsFirstCaretMove = false;
    private bool myIsDotPressed = true;
    /// <summary>
    /// How the current completion was triggered; anything other than User turns off single-item
    /// auto-insert and common-prefix completion.
    /// </summary>
    private PopupType myPopupType = PopupType.User;
    private bool myAutoComplete = false;
    private bool myAutoPopup = false;


    /// <summary>
    /// When true, GlobalKeyPressed ignores all keys, so no automatic popups are scheduled.
    /// </summary>
    public bool UseVSCompletion
    {
      get
      {
        return myUseVSCompletion;
      }
      set
      {
        // Setting the same value again does nothing, so the host preferences are not touched
        // twice.
        if (myUseVSCompletion == value)
          return;
        
        // Turning this on restores the host lists only if they were captured earlier; turning it
        // off captures them and switches them off. The test shell skips both.
        if (value)
        {
          if (!Shell.Shell.Instance.IsTestShell && myHaveSavedVSSettings)
            RestoreVSSettings();
        }
        else
        {
          if (!Shell.Shell.Instance.IsTestShell)
            SaveVSSettings();
        }

        myUseVSCompletion = value;
      }
    }

    /// <summary>
    /// Reads the host preferences, remembers each list flag (1 means on), then writes both as 0 so
    /// the host's own lists stay hidden. Example: host 1/0 is stored as true/false and the host is
    /// left at 0/0; RestoreVSSettings later writes back 1/0.
    /// </summary>
    private void SaveVSSettings()
    {
      LANGPREFERENCES languagePreferences = GetCSharpLanguagePreferences();
      myVSAutoListMembers = languagePreferences.fAutoListMembers == 1;
      myVSAutoListParams = languagePreferences.fAutoListParams == 1;
      languagePreferences.fAutoListMembers = 0;
      languagePreferences.fAutoListParams = 0;
      SetLanguagePreferences(languagePreferences);
      myHaveSavedVSSettings = true;
    }

    /// <summary>
    /// Writes the remembered flags back without clearing myHaveSavedVSSettings, so repeated calls
    /// write the same values.
    /// </summary>
    private void RestoreVSSettings()
    {
      LANGPREFERENCES languagePreferences = GetCSharpLanguagePreferences();
      languagePreferences.fAutoListMembers =
        (uint)(myVSAutoListMembers ? 1 : 0);
      languagePreferences.fAutoListParams =
        (uint)(myVSAutoListParams ? 1 : 0);
      SetLanguagePreferences(languagePreferences);
    }

    [ReflectionUtil.Externalizable(DefaultValue = true)]
    public bool HighlightImmediateMembers
    {
      get
      {
        return myHighlightImmediateMembers; 
      }
      set
      {
        myHighlightImmediateMembers=value;
      }
    }

    [ReflectionUtil.Externalizable(DefaultValue = false)]
    public bool ShowSignatures
    {
      get
      {
        return myShowSignatures;
      }
      set
      {
        myShowSignatures = value;
      }
    }
    
    [ReflectionUtil.Externalizable(DefaultValue = true)]
    public bool ShowSummary
    {
      get
      {
        return myShowSummary;
      }
      set
      {
        myShowSummary=value;
      }
    }
    
    [ReflectionUtil.Externalizable(DefaultValue = true)]
    public bool AutoPopupAfterNew
    {
      get
      {
        return myAutoPopupAfterNew;
      }
      set
      {
        myAutoPopupAfterNew = value;
      }
    }

    [ReflectionUtil.Externalizable(DefaultValue = false)]
    public bool CaseSensitiveCompletion
    {
      get
      {
        return myCaseSensitiveCompletion;
      }
      set
      {
        myCaseSensitiveCompletion = value;
      }
    }

    [ReflectionUtil.Externalizable(DefaultValue = true)]
    public bool AutoCompleteBasicCompletion
    {
      get
      {
        return myAutoCompleteBasicCompletion;
      }
      set
      {
        myAutoCompleteBasicCompletion = value;
      }
    }

    [ReflectionUtil.Externalizable(DefaultValue = true)]
    public bool AutoCompleteSmartCompletion
    {
      get
      {
        return myAutoCompleteSmartCompletion;
      }
      set
      {
        myAutoCompleteSmartCompletion = value;
      }
    }

    [ReflectionUtil.Externalizable(DefaultValue = false)]
    public bool AutoCompleteClassNameCompletion
    {
      get
      {
        return myAutoCompleteClassNameCompletion;
      }
      set
      {
        myAutoCompleteClassNameCompletion = value;
      }
    }

    [ReflectionUtil.Externalizable(DefaultValue = true)]
    public bool AutoPopupAfterDot
    {
      get
      {
        return myAutoPopupAfterDot;
      }
      set
      {
        myAutoPopupAfterDot = value;
      }
    }

    /// <summary>
    /// Persisted under the setting name given here instead of the property name.
    /// </summary>
    [ReflectionUtil.Externalizable(DefaultValue = 0, SettingName = "AutoPopupDelay3")]
    public int AutoPopupDelay
    {
      get
      {
        return myAutoPopupDelay;
      }
      set
      {
        myAutoPopupDelay = value;
      }
    }

    [ReflectionUtil.Externalizable(DefaultValue = 11)]
    public int LookupHeight
    {
      get
      {
        return myLookupHeight;
      }
      set
      {
        myLookupHeight = value;
      }
    }

    [ReflectionUtil.Externalizable(DefaultValue = true)]
    public bool AutocompleteCommonPrefix
    {
      get
      {
        return myAutocompleteCommonPrefix;
      }
      set
      {
        myAutocompleteCommonPrefix = value;
      }
    }

    [ReflectionUtil.Externalizable(DefaultValue = true)]
    public bool KeywordCompletionEnabled
    {
      get
      {
        return myKeywordCompletionEnabled;
      }
      set
      {
        myKeywordCompletionEnabled = value;
      }
    }

    [ReflectionUtil.Externalizable(DefaultValue = 4)]
    public int KeywordCompletionMinLength
    {
      get
      {
        return myKeywordCompletionMinLength;
      }
      set
      {
        myKeywordCompletionMinLength = value;
      }
    }

    /// <summary>
    /// Each call adds another delegate to KeyPressed; OnShellStartup makes the call.
    /// </summary>
    public void SubscribeToEditorKeys()
    {
      Shell.Shell.Instance.EditorManager.KeyPressed += new KeyPressedEventHandler(GlobalKeyPressed);
    }

    /// <summary>
    /// Every key first cancels any pending popup and caret subscription, so a key pressed during
    /// the delay aborts the popup. Only then do '.', ' ' and '&lt;' schedule a new one. The '&lt;'
    /// case is gated by AutoPopupAfterDot.
    /// </summary>
    private void GlobalKeyPressed(object sender, KeyPressedEventArgs e) {
      if (UseVSCompletion) {
        return;
      }

      myIsDotPressed = false;

      CancelAll();

      if (e.IsChar) {
        char ch = e.Char;

        // The check reads myContext through Instance, the component registered in the shell
        // container.
        if (ch == '.' && AutoPopupAfterDot && Instance.myContext == null) {
          myPopupType = PopupType.AutomaticAfterDot;

          SetAutopopupAlaram(e.Editor);
        } else if (ch == ' ' && AutoPopupAfterNew && Instance.myContext == null) {
          myPopupType = PopupType.AutomaticAfterNew;

          SetAutopopupAlaram(e.Editor);
        } else if (ch == '<' && AutoPopupAfterDot && Instance.myContext == null) {
          myPopupType = PopupType.AutomaticXMLTag;

          SetAutopopupAlaram(e.Editor);
        }
      }
    }

    public void AutoPopupCompletionAfterDot(IEditor editor)
    {
      myPopupType = PopupType.AutomaticAfterDot;

      SetAutopopupAlaram(editor);
    }

    /// <summary>
    /// Replaces any pending request, records the editor and watches its caret. Example: typing '.'
    /// moves the caret once, and that move only clears myIsFirstCaretMove; a later arrow key moves
    /// it again and CancelAll drops the popup.
    /// </summary>
    private void SetAutopopupAlaram(IEditor editor) {
      ourAlarm.CancelAllRequests();
      ourAlarm.AddRequest(new AlarmRequest(PopupCompletion), AutoPopupDelay);
      ourLastEditor = editor;

      myIsFirstCaretMove = true;
      // The caret handler is not removed from an earlier ourLastEditor here; in GlobalKeyPressed,
      // CancelAll does that before this runs.
      ourLastEditor.CaretModel.CaretMoved +=
        new CaretMovedEventHandler(CaretModel_CaretMoved);
    }

    /// <summary>
    /// IActiveEditorTracker callbacks; Init registers this tracker, but every callback is empty.
    /// </summary>
    public void OnEditorChanged(IEditor editor) {
    }

    public void OnCaretMoved(CaretMovedEventArgs args) {
    }

    public void OnDocumentModified(DocumentChangeEventArgs args) {
    }

    public void OnVisibleAreaChanged(VisibleAreaChangedEventArgs args) {
    }

    public void OnSelectionChanged(SelectionChangedEventArgs args) {
    }

    /// <summary>
    /// The first move after scheduling is expected and kept; any later move cancels the popup.
    /// </summary>
    private void CaretModel_CaretMoved(CaretMovedEventArgs e)
    {
      if (!myIsFirstCaretMove)
        CancelAll();

      myIsFirstCaretMove = false;
    }

    /// <summary>
    /// Removing a new delegate works because C# delegates with the same target and method compare
    /// equal, so the handler added in SetAutopopupAlaram is detached.
    /// </summary>
    private void CancelAll()
    {
      ourAlarm.CancelAllRequests();
      if (ourLastEditor != null)
      {
        ourLastEditor.CaretModel.CaretMoved -= new CaretMovedEventHandler(CaretModel_CaretMoved);
        ourLastEditor = null;
      }
    }

    /// <summary>
    /// Runs when the alarm fires. Each branch commits the edited document so the PSI tree matches
    /// the typed text, then checks the context at the caret before opening anything.
    /// </summary>
    private void PopupCompletion()
    {
      if (myPopupType == PopupType.AutomaticAfterNew)
      {
        PsiManager.GetInstance(ourLastEditor.Document.ProjectItem.GetSolution()).Commit(ourLastEditor.Document.ProjectItem);

        IFileNode sourceFile = DataContextUtil.GetSourceFileFromEditor(ourLastEditor);
        if (sourceFile != null)
        {
          ITokenNode tokenBefore = sourceFile.FindTokenBefore(ourLastEditor.CaretModel.GetOffset());
          if (tokenBefore != null)
          {
            // Steps one token further back. Example: in "x = new " the token before the caret is
            // the typed space, and the one before it must be the new keyword.
            tokenBefore = tokenBefore.GetPrevToken();
            if (tokenBefore != null)
            {
              if (tokenBefore.GetTokenType() == CSharpTokenType.NEW_KEYWORD)
              {
                // Completion opens only when no lookup window is already showing.
                if (ourLastEditor != null && LookupWindowManager.Instance.CurrentLookupWindow == null)
                {
                  ExecuteInternal(ourLastEditor, CodeCompletionType.BasicCompletion);
                  return;
                }
              }
            }
          }
        }
      }
      else if (myPopupType == PopupType.AutomaticAfterDot)
      {
        PsiManager.GetInstance(ourLastEditor.Document.ProjectItem.GetSolution()).Commit(ourLastEditor.Document.ProjectItem);

        // The token check uses the active editor, while completion opens in ourLastEditor.
        IEditor editor = Shell.Shell.Instance.EditorManager.GetActiveEditor();

        IFileNode sourceFile = DataContextUtil.GetSourceFileFromEditor(editor);
        if (sourceFile != null)
        {
          ITokenNode tokenBefore = sourceFile.FindTokenBefore(editor.CaretModel.GetOffset());
          if (tokenBefore != null)
          {
            // Opens only if the token right before the caret is still a dot.
            if (tokenBefore.GetTokenType() == CSharpTokenType.DOT)
            {
              if (ourLastEditor != null && LookupWindowManager.Instance.CurrentLookupWindow == null)
              {
                ExecuteInternal(ourLastEditor, CodeCompletionType.BasicCompletion);
                return;
              }
            }
          }
        }
      }
      else if (myPopupType == PopupType.AutomaticXMLTag)
      {
        PsiManager.GetInstance(ourLastEditor.Document.ProjectItem.GetSolution()).Commit(ourLastEditor.Document.ProjectItem);

        IEditor editor = Shell.Shell.Instance.EditorManager.GetActiveEditor();

        IFileNode sourceFile = DataContextUtil.GetSourceFileFromEditor(editor);
        if (sourceFile != null)
        {
          // When any node at the caret is a doc comment, the host's Edit.CompleteWord command runs
          // instead of this controller's completion; failures of that command are swallowed.
          ITreeNode [] nodes = sourceFile.FindNodesAt(editor.CaretModel.GetOffset());

          foreach (ITreeNode node in nodes)
            if (node is IDocCommentNode)
              if (ourLastEditor != null && LookupWindowManager.Instance.CurrentLookupWindow == null)
              {
                try
                {
                  VSConnectivity.ApplicationObject.ExecuteCommand("Edit.CompleteWord", string.Empty);
                }
                catch
                {
                }
              }
        }
      }
    }

    /// <summary>
    /// Looks the component up in the shell container on every access; nothing is cached here.
    /// </summary>
    public static CodeCompletionController Instance
    {
      get
      {
        return (CodeCompletionController)((IComponentContainer)Shell.Shell.Instance).GetComponent(typeof(CodeCompletionController));
      }
    }

    #region Implementation of IComponent
    /// <summary>
    /// Empty; setup happens in Init, ReadFromXml and OnShellStartup.
    /// </summary>
    public CodeCompletionController()
    {
    }

    /// <summary>
    /// Outside the test shell, takes the host text manager from the service provider, then
    /// registers with the active editor tracker manager when one exists.
    /// </summary>
    public void Init()
    {
      if (!Shell.Shell.Instance.IsTestShell)
      {
        Microsoft.VisualStudio.VSIP.Helper.ServiceProvider serviceProvider = VSConnectivity.GetServiceProvider();
        myTextManager = (IVsTextManager)serviceProvider.GetService(typeof(SVsTextManager));
      }

      ActiveEditorTrackerManager instance = ActiveEditorTrackerManager.GetInstance();
      if (instance != null)
        instance.RegisterTracker(this);
    }

    public void Dispose()
    {
    }
    #endregion

    #region Implementation of IShellComponent
    public void OnShellStartup()
    {
      SubscribeToEditorKeys();
    }

    #endregion

    #region Public methods
    /// <summary>
    /// User entry point: resets the popup type to User, so auto-insert settings apply and the
    /// requested completion type is not overridden.
    /// </summary>
    public bool Execute(IEditor editor, CodeCompletionType completionType) {
      myPopupType = PopupType.User;

      return ExecuteInternal(editor, completionType);
    }

    /// <summary>
    /// Returns false when the document cannot be made writable or the context returns null items;
    /// otherwise it inserts a lone match or shows a lookup and returns true.
    /// </summary>
    public bool ExecuteInternal(IEditor editor, CodeCompletionType completionType)
    {
      EnsureWritableResult writableResult = Shell.Shell.Instance.DocumentManager.EnsureWritable(editor.Document);
      if (writableResult != EnsureWritableResult.SUCCESS)
      {
        return false;
      }

      // detach last context
      DetachContext();

      // Fills the line up to the caret so the contexts built below see real text at the caret
      // offset.
      editor.FillVirtualSpaceUntilCaret();
      IProjectItem projectItem = editor.Document.ProjectItem;
      // Commits all documents so completion contexts read up-to-date trees.
      PsiManager.GetInstance(projectItem.GetSolution()).CommitAllDocuments();
      IPreferenceManager preferenceManager = null;

      // An after-new popup always runs smart completion, whatever type was requested.
      myCompletionType = myPopupType == PopupType.AutomaticAfterNew
        ? CodeCompletionType.SmartCompletion
        : completionType;
      bool showSignatures = ShowSignatures;

      // Each branch builds its context, allows auto-complete only for user-triggered popups and
      // picks a preference manager; type-name completion gets none.
      switch (myCompletionType)
      {
        case CodeCompletionType.BasicCompletion:
          myContext = new CodeCompletionContext(editor, showSignatures);

          myAutoComplete = AutoCompleteBasicCompletion && myPopupType == PopupType.User;
          preferenceManager = new BasicPreferenceManager(new BasicCompletionPolicy(myContext));
          break;
        case CodeCompletionType.SmartCompletion:

          myContext = new SmartCodeCompletionContext(editor, showSignatures);

          myAutoComplete = AutoCompleteSmartCompletion && myPopupType == PopupType.User;
          preferenceManager =
            new BasicPreferenceManager(new SmartCompletionPolicy((SmartCodeCompletionContext)myContext));
          break;
        case CodeCompletionType.TypeNameCompletion:
          myContext = new TypeNameCompletionContext(editor, showSignatures);

          myAutoComplete = AutoCompleteClassNameCompletion && myPopupType == PopupType.User;
          preferenceManager = null;
          break;
      }

      mySolution = editor.Document.ProjectItem.GetSolution();
      IList items = myContext.GetResult();
      // After-new fallback: if smart completion yields nothing, it retries once with basic
      // completion, while myCompletionType stays SmartCompletion.
      if (items == null || items.Count == 0)
      {
        if (myPopupType == PopupType.AutomaticAfterNew)
        {
          myContext = new CodeCompletionContext(editor, showSignatures);

          myAutoComplete = AutoCompleteBasicCompletion && myPopupType == PopupType.User;
          preferenceManager = new BasicPreferenceManager(new BasicCompletionPolicy(myContext));

          items = myContext.GetResult();
        }
      }
      // Only a null result stops here; an empty list goes on to the lookup.
      if (items == null)
      {
        myContext = null;
        return false;
      }

      if (!Shell.Shell.Instance.IsTestShell)
      {
        if (myCompletionType == CodeCompletionType.BasicCompletion)
          TipsManager.Instance.FeatureIsUsed("BasicCompletion");
        else if (myCompletionType == CodeCompletionType.SmartCompletion)
          TipsManager.Instance.FeatureIsUsed("SmartCompletion");
        else if (myCompletionType == CodeCompletionType.TypeNameCompletion)
          TipsManager.Instance.FeatureIsUsed("TypeNameCompletion");
      }

      // Filters by the typed prefix. When smart completion then matches nothing and the reference
      // is a call argument, parameter info pops up, and processing continues.
      IList filteredItems = LookupUtil.GetFilteredItems(items, myContext.GetPrefix());
      if (filteredItems.Count == 0 && myCompletionType == CodeCompletionType.SmartCompletion)
      {
        IReference reference = myContext.Reference;
        if (reference != null)
        {
          IArgument argument = ArgumentNavigator.GetByValue(reference.GetElement() as IExpression);
          if (argument != null)
          {
            ParameterInfoPopupController.Instance.PopupParameterInfo(myContext.Editor);
          }
        }
      }
      // Single-match auto-insert. DenyAutoinsert and None defer to the item check when
      // myAutoComplete is set; AutoInsert and AutoReplace force insertion even for automatic
      // popups.
      if (filteredItems.Count == 1 && !myAutoPopup && myContext != null && (filteredItems[0] is LookupItemBase))
      {
        CompletionType autoinsertCompletionType = CompletionType.Insert;
        bool doAutoinsert = myAutoComplete;
        bool checkItem = false;
        switch (myContext.AutoinsertMode)
        {
          case ContextAutoinsertMode.DenyAutoinsert:
            doAutoinsert = false;
            checkItem = myAutoComplete;
            break;
          case ContextAutoinsertMode.None:
            checkItem = myAutoComplete;
            break;
          case ContextAutoinsertMode.AutoInsert:
            autoinsertCompletionType = CompletionType.Insert;
            doAutoinsert = true;
            break;
          case ContextAutoinsertMode.AutoReplace:
            autoinsertCompletionType = CompletionType.Replace;
            doAutoinsert = true;
            break;
        }
        if (checkItem)
        {
          LookupItemBase item = (LookupItemBase)filteredItems[0];
          if (item != null)
          {

            item.ForceBeforeComplete();
            // Accepted only when insert and replace give the same text and caret offset and the
            // ranges agree after shifting the insert range by the name end minus the prefix end.
            // Example: name end 14, prefix end 10 gives a shift of 4.
            if (item.InsertText == item.ReplaceText && item.InsertCaretOffset == item.ReplaceCaretOffset &&
              item.ReplaceRange == item.InsertRange.Move(
                                      myContext.NameRange.EndOffset - myContext.GetPrefixRange().EndOffset))
            {
              doAutoinsert = true;
            }
            else
              doAutoinsert = false;
          }
          else
          {
            doAutoinsert = false;
          }
        }
        if (doAutoinsert)
        {
          CommandProcessor.Instance.BeginCommand("Code Completion");
          try
          {
            // Insert replaces only the prefix range, Replace the whole name range, and a non-empty
            // selection overrides both.
            TextRange completionRange = autoinsertCompletionType == CompletionType.Insert
              ? myContext.GetPrefixRange()
              : myContext.NameRange;
            TextRange selection = editor.SelectionModel.GetSelection();
            if (selection.Length > 0)
            {
              completionRange = editor.SelectionModel.GetSelection();
            }
            ((ILookupItem)filteredItems[0]).Complete(editor, completionRange, autoinsertCompletionType, "");
            myContext = null;
          }
          finally
          {
            // EndCommand sits in finally so the command is closed even if Complete throws.
            CommandProcessor.Instance.EndCommand();
          }
          return true;
        }
      }
      // Hint condition: more than one item, and the first one would replace existing text.
      // Example: caret in "Foo|Bar" gives a prefix of length 3 and a name of length 6, so Tab
      // matters and the hint shows.
      bool showHint = false;
      if (filteredItems.Count > 1)
      {
        LookupItemBase item = filteredItems[0] as LookupItemBase;
        if (item != null)
        {
          item.ForceBeforeComplete();
          if (item.ReplaceRange.Length > 0 ||
            myContext.NameRange.Length >
            myContext.GetPrefixRange().Length)
          {
            showHint = true;
          }
        }
      }

      // The window gets the unfiltered items and the whole name range.
      ILookupWindow window = LookupWindowManager.Instance.CreateLookup(
          editor, myContext.NameRange, items);
      if (window != null)
      {
        // Stores the context on the window so ItemCompletionHandler can read it after myContext is
        // cleared below.
        window.PutData(ItemCompletionHandler.CONTEXT_KEY, myContext);

        ItemCompletionHandler itemCompletionHandler =
          new ItemCompletionHandler(mySolution);

        window.BeforeItemsShow += new ItemsHandler(BeforeItemsShown);
        window.PreferenceManager = preferenceManager;
        window.ItemCompleted += new CompletionHandler(
          itemCompletionHandler.ItemCompleted);
        window.IsCaseSensitive = CaseSensitiveCompletion;

        window.ShowSignatures = myContext.ShowSignatures;
        window.ShowParameterInfo = ShowSummary;
        // Uses the requested completionType, not myCompletionType.
        window.StrongPrefix = completionType == CodeCompletionType.TypeNameCompletion;

        window.AutocompleteCommonPrefix = AutocompleteCommonPrefix && myPopupType == PopupType.User;

        // Cleared before showing; from here on the window holds the context.
        myContext = null;
        window.DoShow();

        if (GlobalSettingsProvider.Instance.GetBoolean(HINT_USED) != true)
        {
          if (showHint)
          {
            RichText richText = new RichText(Resources.ResourcesMessages.GetHitTabToReplaceHighlightedRange(),
              new RichTextParameters(FontsManager.Instance.TipFont));

            Point position = editor.GetScreenPositionFromVisualPosition(editor.CaretModel.GetVisualPosition());
            UIManager.Instance.ShowToolTip(richText, editor, position, RelativeToolTipPosition.Top);
          }
        }

        // Highlighting is interrupted through the implementation type, and the test shell skips
        // this.
        if (!Shell.Shell.Instance.IsTestShell)
        {
          ((HighlightingManagerImpl)HighlightingManager.GetInstance(mySolution)).InterruptHighlighting();
        }
      }
      return true;
    }

    private void BeforeItemsShown(object sender, IList lookupItems)
    {
    }

    /// <summary>
    /// Hides any open lookup and forgets the context before a new completion starts.
    /// </summary>
    private void DetachContext()
    {
      LookupWindowManager.Instance.HideLookup();
      myContext = null;
    }
    #endregion

    #region Implementation of IXmlExternalizableComponent
    /// <summary>
    /// The form the component container calls: writes through the method below and tells
    /// whether anything was written.
    /// </summary>
    public bool WriteToXml(System.Xml.XmlElement element)
    {
      WriteToXml(element.OwnerDocument, element);
      // Counts both child elements and attributes, so settings written either way report true.
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    public void WriteToXml(XmlDocument document, XmlElement element)
    {
      // Writes every Externalizable-marked member of this object by reflection.
      ReflectionUtil.WriteSimpleXml(document, element, this);
    }

    /// <summary>
    /// After reading, a missing capture flag makes this capture the host settings and switch the
    /// host lists off. It then sets both remembered flags to true, replacing the captured values,
    /// so a later RestoreVSSettings turns both lists on.
    /// </summary>
    public void ReadFromXml(XmlElement element)
    {
      ReflectionUtil.ReadSimpleXml(element, this);

      if (!myHaveSavedVSSettings)
      {
        // The container reads saved settings before Init, so the host's text manager is taken here.
        myTextManager = (IVsTextManager)VSConnectivity.GetService(typeof(SVsTextManager));
        SaveVSSettings();
        myUseVSCompletion = false;
        myVSAutoListMembers = true;
        myVSAutoListParams = true;
        myHaveSavedVSSettings = true;
      }
    }

    public string TagName
    {
      get
      {
        return "CodeCompletionController";
      }
    }
    #endregion

    /// <summary>
    /// Fills a one-element array whose guidLang selects the language. Exceptions are logged, not
    /// rethrown, and the struct is returned as it stands, so a failed read can leave zeros that
    /// SaveVSSettings takes as both lists off.
    /// </summary>
    private LANGPREFERENCES GetCSharpLanguagePreferences()
    {
      LANGPREFERENCES[] preferences = new LANGPREFERENCES[1];
      preferences[0].guidLang = ourCSharpLanguageServiceGuid;
      try
      {
        myTextManager.GetUserPreferences(null, null, preferences, null);
      }
      catch (Exception e)
      {
        Logger.LogException(e); 
      }
      return preferences[0];
    }

    /// <summary>
    /// Writes the whole struct, including the guidLang set by the getter; exceptions are logged and
    /// not rethrown.
    /// </summary>
    private void SetLanguagePreferences(LANGPREFERENCES languagePreferences)
    {
      LANGPREFERENCES[] preferences = new LANGPREFERENCES[1];
      preferences[0] = languagePreferences;
      try
      {
        myTextManager.SetUserPreferences(null, null, preferences, null);
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    #region ItemCompletionHandler
    /// <summary>
    /// Created once per lookup window and bound to the solution whose statistics component receives
    /// completed items.
    /// </summary>
    private class ItemCompletionHandler
    {
      /// <summary>
      /// Window data key under which ExecuteInternal stores the completion context.
      /// </summary>
      public static readonly Key CONTEXT_KEY = new Key("CONTEXT");
      private ISolution mySolution;

      public ItemCompletionHandler(ISolution solution)
      {
        mySolution = solution;
      }

      /// <summary>
      /// The sender must be the ILookupWindow. A Replace completion marks the hint as used, and
      /// statistics are recorded only for LookupItemBase items, together with the stored context.
      /// </summary>
      public void ItemCompleted(object sender, ILookupItem lookupItem, string suffix, CompletionType completionType) {
        if (completionType == CompletionType.Replace)
          GlobalSettingsProvider.Instance.SetBoolean(HINT_USED, true);

        CodeCompletionContext context = (CodeCompletionContext)((ILookupWindow)sender).GetData(CONTEXT_KEY);

        CompletionStatisticsManager manager = (CompletionStatisticsManager)((IComponentContainer)mySolution).GetComponent(typeof(CompletionStatisticsManager));
        LookupItemBase p = lookupItem as LookupItemBase;
        if (p != null)
          manager.AddStatistics(context, p);
      }
    }
    #endregion

    /// <summary>
    /// User marks command-invoked completion; the three automatic kinds are set by GlobalKeyPressed
    /// or AutoPopupCompletionAfterDot and choose the check in PopupCompletion.
    /// </summary>
    private enum PopupType
    {
      User,
      AutomaticAfterDot,
      AutomaticAfterNew,
      AutomaticXMLTag
    }
  }
}
