/*
 * Decides when and where quick fixes are offered in the active editor. Editor, caret, document and
 * visible-area events cancel pending work, hide the UI and schedule a check 500 ms later. The
 * check gathers fixes from the error highlighters on screen, plus any available context actions.
 * It shows them at a point on the caret's line or at the error of a chosen popup fix. While an
 * editor is focused each check schedules the next, so the list is looked at again about every 600
 * ms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.TextControl;
using System.Drawing;
using System.Xml;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class QuickFixExternalizer : IXmlExternalizable
  {
    private Hashtable myQuickFixTable = new Hashtable();
    
    private bool myShowPopup;
    private bool myWasInitialized;

    /// <summary>
    /// Until ReadFromXml has run, the getter reports true whatever was set; after that it returns
    /// the stored value.
    /// </summary>
    [ReflectionUtil.Externalizable(DefaultValue = true)]
    public bool ShowPopup
    {
      get { return myWasInitialized ? myShowPopup : true; }
      set { myShowPopup = value; }
    }
    
    public bool ShowQuickFix(Type type)
    {
      return true;
    }
    
    public void SetShowQuickFix(Type type, bool value)
    {
      myQuickFixTable[type] = value;    
    }

    public void ReadFromXml(XmlElement element)
    {
      ReflectionUtil.ReadSimpleXml(element, this);
      // From here on, ShowPopup returns the stored value.
      myWasInitialized = true;
    }

    /// <summary>
    /// The form the component container calls: writes through the method below and tells
    /// whether anything was written.
    /// </summary>
    public bool WriteToXml(System.Xml.XmlElement element)
    {
      WriteToXml(element.OwnerDocument, element);
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    public void WriteToXml(XmlDocument document, XmlElement element)
    {
      ReflectionUtil.WriteSimpleXml(document, element, this);
    }

    public string TagName
    {
      get { return "QuickFixManager"; }
    }

  }

  internal class QuickFixManager : IShellComponent, IXmlExternalizableComponent, IActiveEditorTracker, ITypeLoadingHandler
  {
    internal static QuickFixManager Instance
    {
      get { return (QuickFixManager) Shell.Shell.Instance.GetComponent(typeof(QuickFixManager)); }
    }
    
    /// <summary>
    /// Drives every delayed check; scheduling and cancelling all go through this one alarm.
    /// </summary>
    private Alarm myAlarm = new Alarm();

    public QuickFixManager()
    {
    }

    /// <summary>
    /// Registers for active-editor events and for type loading, which fills myContextActionTypes.
    /// </summary>
    public void Init()
    {
      ActiveEditorTrackerManager.GetInstance().RegisterTracker(this);
      Shell.Shell.Instance.RegisterTypeLoadingHandler(this);
    }

    #region Context actions

    /// <summary>
    /// The [ContextAction] types of the loaded assemblies; one of each is made for the text control
    /// at the caret, and those available go on the list after the quick fixes of the errors there.
    /// </summary>
    private ArrayList myContextActionTypes = new ArrayList();

    public Type[] AttributeTypes
    {
      get { return new Type[] {typeof (ContextActionAttribute)}; }
    }

    /// <summary>
    /// Adds every type the shell passes in. Each must have a public constructor taking the solution
    /// and the text control, since AddContextActions creates instances that way.
    /// </summary>
    public void TypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types)
    {
      foreach (Type type in types)
        myContextActionTypes.Add(type);
    }

    public void TypesUnloaded(ICollection<Assembly> assemblies, ICollection<Type> types)
    {
      foreach (Type type in types)
        myContextActionTypes.Remove(type);
    }

    /// <summary>
    /// Context actions need a text control and a document that belongs to a solution; otherwise
    /// nothing is added. A new instance of every registered type is made on each call and kept only
    /// if it reports itself available.
    /// </summary>
    private void AddContextActions(IEditor editor, ArrayList quickFixes)
    {
      ITextControl textControl = editor as ITextControl;
      ISolution solution = editor.Document.ProjectItem == null ? null : editor.Document.ProjectItem.GetSolution();
      if (textControl == null || solution == null)
        return;
      foreach (Type type in myContextActionTypes)
      {
        IContextAction action = (IContextAction) Activator.CreateInstance(type, new object[] {solution, textControl});
        if (action.IsAvailable())
          quickFixes.Add(new ContextActionQuickFix(action, solution, textControl));
      }
    }

    #endregion

    public void OnShellStartup()
    {
      // Starts the loop: the first check runs 500 ms after startup.
      RePostRequest();
    }

    /// <summary>
    /// Only computes availability: Action(false) neither shows, hides nor schedules anything.
    /// </summary>
    public bool QuickFixesAvailable()
    {
      return Action(false);
    }

    /// <summary>
    /// myUIShown is set to true so that HideQuickFixes really hides, then to false so that the
    /// Action(true) right after it shows the list again even if it was already on screen.
    /// </summary>
    public void ForceShowQuickFixes(bool hide)
    {
      myAlarm.CancelAllRequests();
      myUIShown = true;
      if (hide)
        HideQuickFixes();
      myUIShown = false;
      Action(true);
    }

    /// <summary>
    /// Whether this manager believes the UI is showing. ShowQuickFixes does nothing while it is
    /// true, so the regular checks do not show an unchanged list a second time.
    /// </summary>
    private bool myUIShown = false;

    /// <summary>
    /// A weak reference, so the manager does not keep the per-editor handler alive; the getter
    /// yields null once the handler has been collected.
    /// </summary>
    private WeakReference myEscapeHandler;
    private EscapeHandler EscapeHandler
    {
      get { return myEscapeHandler.Target as EscapeHandler; }
      set { myEscapeHandler = new WeakReference(value); }
    }

    /// <summary>
    /// Schedules Action after 500 ms. Action schedules this method again after 100 ms, so a running
    /// loop checks about every 600 ms.
    /// </summary>
    private void RePostRequest()
    {
      myAlarm.AddRequest(new AlarmRequest(Action), 500);
    }


    private void ShowQuickFixes(IQuickFix[] quickFixes, Point screenPoint, IEditor editor, bool showPopup)
    {
      if(! myUIShown)
      {
        IQuickFixUI quickFixUI = UIManager.Instance.QuickFixUI;
        // When the UI declines to show, myUIShown stays false and the next check tries again.
        if(quickFixUI.DoNotShowUI)
          return;
        
        quickFixUI.ShowQuickFixes(quickFixes, new QuickFixContext(editor, screenPoint, this, showPopup));
        myUIShown = true;
      }
    }
    
    private void HideQuickFixes()
    {
      if(myUIShown)
      {
        IQuickFixUI quickFixUI = UIManager.Instance.QuickFixUI;
        // When the UI refuses to hide, myUIShown stays true.
        if(quickFixUI.DoNotHideUI)
          return;
        
        quickFixUI.HideQuickFixes();
        myUIShown = false;
      }
    }

    /// <summary>
    /// Runs for every editor event. It drops pending checks and hides the list. It also resets
    /// myUIShown even when hiding was refused, so the next check shows fresh results.
    /// </summary>
    private void PostRequest()
    {
      myAlarm.CancelAllRequests();
      HideQuickFixes();
      myUIShown = false;
      RePostRequest();
    }

    private static IQuickFix[] ourEmptyArray = new IQuickFix[0];

    /// <summary>
    /// Returns either a single popup fix, with popupRange set to its error's range, or the normal
    /// fixes of the errors containing the caret followed by available context actions. popupRange
    /// stays InvalidRange unless a popup fix was chosen.
    /// </summary>
    private IQuickFix[] GetAvailableQuickFixes(IEditor editor, int offset, out TextRange popupRange)
    {
      popupRange = TextRange.InvalidRange;

      ErrorEnumeration errorEnumeration = new ErrorEnumeration(editor);
      ArrayList resultList = new ArrayList();
      // With no errors in the editor, only context actions are offered.
      if (errorEnumeration.IsEmpty)
      {
        AddContextActions(editor, resultList);
        return (IQuickFix[]) resultList.ToArray(typeof(IQuickFix));
      }
      VisibleArea visibleArea = editor.ScrollingModel.VisibleArea;

      bool showPopup = myExternalizer.ShowPopup;

      IQuickFix popupQuickFix = null;
      int bestDistance = -1;

      EscapeHandler escapeHandler = EscapeHandler;

      foreach (IRangeHighlighter rangeHighlighter in errorEnumeration)
      {
        IQuickFixOwner owner = rangeHighlighter as IQuickFixOwner;
        if(owner == null || ! rangeHighlighter.IsValid)
          continue;
        
        TextRange errorTextRange = rangeHighlighter.Range;
        // Errors with neither end inside the visible area are skipped, including errors that span
        // the whole screen.
        bool visible =
          visibleArea.Contains(editor.GetVisualPosition(errorTextRange.StartOffset)) ||
          visibleArea.Contains(editor.GetVisualPosition(errorTextRange.EndOffset));

        if(! visible)
          continue;

        bool contains = errorTextRange.Contains(offset);
        // An error is looked at if it contains the caret, or if popups are on and the error may
        // carry popup fixes.
        if (! (showPopup && owner.CanHavePopupQuickFixes || contains))
          continue;

        foreach(IQuickFix quickFix in owner.QuickFixes)
        {
          if (showPopup && quickFix is IPopupQuickFix)
          {
            // Popup fixes of errors away from the caret are dropped once Escape has put their text
            // on the stop list; under the caret they are always candidates.
            if (contains || escapeHandler == null || !escapeHandler.IsInStopList((IPopupQuickFix) quickFix))
            {
              // Distance from the caret to the error, 0 inside it. With the caret at 50, an error
              // at 10..40 gives 10 and one at 55..70 gives 5, so the second wins. On a tie the one
              // found first is kept.
              int distance;
              if (contains)
                distance = 0;
              else if (offset > errorTextRange.EndOffset)
                distance = offset - errorTextRange.EndOffset;
              else
                distance = errorTextRange.StartOffset - offset;

              CodeInsightUtil.Assert(distance >= 0);
              if (bestDistance <= distance && bestDistance != -1)
                continue;
              popupRange = errorTextRange;
              popupQuickFix = quickFix;
              bestDistance = distance;
              // Popup candidates never go into resultList, whether they become the best or not.
              continue;
            }
          }
            
          // Reached for non-popup fixes, and for popup fixes when popups are off or the fix is on
          // the stop list. Either way they are kept only for an error under the caret.
          if (contains)
            resultList.Add(quickFix);
        }
      }

      // A chosen popup fix is offered alone; no context actions are added in that case.
      if (popupQuickFix != null)
        return new IQuickFix[] {popupQuickFix};
      AddContextActions(editor, resultList);
      if (resultList.Count > 0)
        return (IQuickFix[]) resultList.ToArray(typeof(IQuickFix));
      else
        return ourEmptyArray;
    }

    /// <summary>
    /// With action false it only reports whether fixes exist. With action true it also shows or
    /// hides the UI and schedules itself again.
    /// </summary>
    private bool Action(bool action)
    {
      if (action)
        myAlarm.CancelAllRequests();

      IShell shell = Shell.Shell.Instance;
      if (shell == null) return false;
      IEditor editor = shell.EditorManager.GetActiveEditor();

      // Without a focused editor the UI is hidden and no new check is scheduled until the next
      // editor event.
      if (editor == null || !editor.IsFocused)
      {
        if (action)
          HideQuickFixes();
        return false;
      }

      HighlightingManager manager = HighlightingManager.GetInstance(editor.Document.ProjectItem.GetSolution());
      // Fixes are not computed against stale highlighting. The check is tried again about 600 ms
      // later: 100 ms, then RePostRequest's 500 ms.
      if (manager == null || !manager.IsEditorUpToDate(editor))
      {
        if (action)
        {
          HideQuickFixes();
          myAlarm.AddRequest(new AlarmRequest(RePostRequest), 100);
        }
        return false;
      }

      int offset = editor.CaretModel.GetOffset();

      TextRange popupRange;
      IQuickFix[] quickFixes = GetAvailableQuickFixes(editor, offset, out popupRange);
      bool quickFixAvailable = quickFixes.Length != 0;
      if (quickFixAvailable)
      {
        VisualPosition visualPosition;
        // A popup goes at the start of its error. Otherwise the list goes on the caret's line at
        // the leftmost visible column.
        if (popupRange != TextRange.InvalidRange)
        {
          offset = popupRange.StartOffset;
          visualPosition = editor.GetVisualPosition(offset);
        }
        else
        {
          visualPosition = editor.GetVisualPosition(offset);
          visualPosition = new VisualPosition(visualPosition.VisualLine, editor.ScrollingModel.VisibleArea.TopLeftCorner.VisualColumn);
        }
        offset = editor.GetOffsetFromVisualPosition(visualPosition);
        // A negative offset leaves the UI as it is for this round.
        if (offset >= 0)
        {
          Point point = editor.GetScreenPositionFromOffset(offset);
          if (action)
            ShowQuickFixes(quickFixes, point, editor, popupRange != TextRange.InvalidRange);
        }
      }
      else
      {
        if(action)
          HideQuickFixes();
      }  

      if (action)
      {
        // Keeps the loop running while an editor is focused and highlighting is up to date.
        myAlarm.AddRequest(new AlarmRequest(RePostRequest), 100);
      }
      return quickFixAvailable;
    }

    private void Action()
    {
      Action(true);
    }

    #region Editor Events

    /// <summary>
    /// A null editor keeps the previous EscapeHandler reference.
    /// </summary>
    public void OnEditorChanged(IEditor editor)
    {
      if (editor != null)
        EscapeHandler = QuickFixes.Impl.EscapeHandler.GetEscapeHandler(editor, this); 

      PostRequest();
    }

    public void OnCaretMoved(CaretMovedEventArgs args)
    {
      PostRequest();
    }

    public void OnDocumentModified(DocumentChangeEventArgs args)
    {
      PostRequest();
    }

    public void OnVisibleAreaChanged(VisibleAreaChangedEventArgs args)
    {
      PostRequest();
    }

    /// <summary>
    /// Selection changes do not start a new check.
    /// </summary>
    public void OnSelectionChanged(SelectionChangedEventArgs args)
    {
    }

    #endregion


    /// <summary>
    /// Stops type-loading callbacks and any pending checks.
    /// </summary>
    public void Dispose()
    {
      Shell.Shell.Instance.UnregisterTypeLoadingHandler(this);
      myAlarm.CancelAllRequests();
    }

    private QuickFixExternalizer myExternalizer = new QuickFixExternalizer();

    #region Settings

    /// <summary>
    /// Looks the setting up by the fix's runtime type, so all instances of one fix class share it.
    /// </summary>
    public bool Enabled(IQuickFix fix)
    {
      return myExternalizer.ShowQuickFix(fix.GetType());
    }

    public void Disable(IQuickFix fix)
    {
      myExternalizer.SetShowQuickFix(fix.GetType(), false);
    }

    public void Enable(IQuickFix fix)
    {
      myExternalizer.SetShowQuickFix(fix.GetType(), true);
    }

    public bool ShowPopup
    {
      get { return myExternalizer.ShowPopup; }
      set { myExternalizer.ShowPopup = value; }
    }

    #endregion

    #region Popup QuickFixes

    /// <summary>
    /// Computes the fixes at the caret again and returns the first entry when it is a popup fix,
    /// otherwise null.
    /// </summary>
    internal IPopupQuickFix GetPopupFix(IEditor editor)
    {
      if (ShowPopup)
      {
        int offset = editor.CaretModel.GetOffset();
        TextRange popupRange;
        IQuickFix[] quickFixes = GetAvailableQuickFixes(editor, offset, out popupRange);
        if(quickFixes.Length >= 1)
          return quickFixes[0] as IPopupQuickFix;
      }

      return null;
    }

    #endregion
    #region Externalizable
    
    /// <summary>
    /// Only settings are read here; QuickFixExternalizer marks itself as read once ReflectionUtil
    /// has filled it.
    /// </summary>
    public void ReadFromXml(XmlElement element)
    {
      myExternalizer.ReadFromXml(element);
    }

    /// <summary>
    /// The form the component container calls: writes through the method below and tells
    /// whether anything was written.
    /// </summary>
    public bool WriteToXml(System.Xml.XmlElement element)
    {
      WriteToXml(element.OwnerDocument, element);
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    public void WriteToXml(XmlDocument document, XmlElement element)
    {
      myExternalizer.WriteToXml(document, element);
    }

    public string TagName
    {
      get { return myExternalizer.TagName; }
    }
    #endregion

  }
}
