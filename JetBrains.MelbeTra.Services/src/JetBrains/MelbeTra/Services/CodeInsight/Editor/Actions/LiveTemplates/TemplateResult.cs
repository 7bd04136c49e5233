/*
 * Runs one live template session in an editor: it holds the Hotspots, orders them by the
 * template's field order, moves the caret between stops and reacts to document changes until the
 * session ends. Execute runs the context's Init, resets the index to -1, sorts, and calls
 * GoToNextHotspot, which ends the session as Finished once no stop is left. Before a change, an
 * edit that is not inside the current driver and covers the caret ends the session as Terminated.
 * After a change not made by a hotspot itself, an UpdateHotspotAction copies the driver's text to
 * the linked ranges and quick-evaluates the later hotspots. Dispose detaches both handlers and
 * raises Closed once, after which IsFinished is true.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class TemplateResult : ITemplateResult, IDisposable
  {
    private ITemplateContext myContext; 
    private ITemplateResultContext myTemplateResultContext; 
    /// <summary>
    /// Filled through SetHotspots and reordered in place by SortHotspots.
    /// </summary>
    private Hotspot[] myHotspots = new Hotspot[0];
    private Hotspot myCurrentHotspot;
    /// <summary>
    /// Index of the active stop in myHotspots, or -1 when there is none; UpdateHotspotAction
    /// quick-evaluates only the hotspots after it.
    /// </summary>
    private int myCurrentHotspotIndex;
    /// <summary>
    /// Set through HotspotBase.IsUpdating while a hotspot writes to the document, so both document
    /// handlers ignore those writes.
    /// </summary>
    private bool myIsUpdating;
    private bool myIsDisposed = false;

    public event EventHandler Closed;
    public event EventHandler HotspotUpdated;

    public TemplateResult(ITemplate template, ITemplateContext context)
    {
      myContext = context;
      myTemplateResultContext = new TemplateTemplateResultContext(template);
      context.Editor.Document.DocumentChanged += new DocumentChangedEventHandler(Document_DocumentChanged);
      context.Editor.Document.BeforeDocumentChanged += new DocumentChangedEventHandler(Document_BeforeDocumentChanged);
    }

    /// <summary>
    /// Asserts at least one field info and one range, joins every range of every info into one
    /// span, and uses that span's start as the context's StartOffset.
    /// </summary>
    public TemplateResult(TemplateFieldInfo[] templateFieldInfos, IEditor editor, TextRange endSelectionRange)
    {
      Logger.Assert(templateFieldInfos.Length > 0);
      myContext = new TemplateContext(editor);
      myTemplateResultContext = new TemplateFieldInfosTemplateResultContext(templateFieldInfos, endSelectionRange, editor);
      ArrayList rangesList = new ArrayList();
      foreach (TemplateFieldInfo info in templateFieldInfos)
        foreach (TextRange range in info.Ranges)
          rangesList.Add(range);
      Logger.Assert(rangesList.Count > 0);
      TextRange range1 = (TextRange)rangesList[0];
      for (int i=1; i<rangesList.Count; i++)
        range1 = range1.Join((TextRange)rangesList[i]);
      myContext.StartOffset = range1.StartOffset;
      myContext.Editor.Document.DocumentChanged += new DocumentChangedEventHandler(Document_DocumentChanged);
      myContext.Editor.Document.BeforeDocumentChanged += new DocumentChangedEventHandler(Document_BeforeDocumentChanged);
    }

    #region ITemplateResult Members

    public ITemplateResultContext TemplateResultContext
    {
      get
      {
        return myTemplateResultContext;
      }
    }

    public ITemplateContext Context
    {
      get
      {
        return myContext;
      }
    }

    public string GetVariableResult(string variableName)
    {
      Hotspot hotspot = GetHotspot(variableName);
      if (hotspot == null)
      {
        return null;
      }
      return hotspot.CurrentValue;
    }

    public bool IsFinished
    {
      get
      {
        return myIsDisposed;
      }
    }

    public void Execute()
    {
      Init();
      myCurrentHotspotIndex = -1;
      SortHotspots();
      GoToNextHotspot();
    }

    #endregion

    public JetBrains.MelbeTra.Editor.RangeMarkers.IRangeMarker CurrentMarker
    {
      get
      {
        if (myCurrentHotspot == null)
        {
          return null;
        }
        return myCurrentHotspot.RangeMarker;
      }
    }

    public TemplateField CurrentField
    {
      get
      {
        if (myCurrentHotspot == null)
        {
          return null;
        }
        return myCurrentHotspot.Field;
      }
    }

    /// <summary>
    /// Null unless there is a choice to offer: no current hotspot, no items or an empty list all
    /// give null. A single item also gives null unless the hotspot keeps existing text.
    /// </summary>
    public LookupItems CurrentLookupItems
    {
      get
      {
        if (myCurrentHotspot == null)
        {
          return null;
        }
        LookupItems items = myCurrentHotspot.LookupItems;
        if (items == null || items.Items == null)
        {
          return null;
        }
        if (items.Items.Count == 0)
        {
          return null;
        }
        if (!myCurrentHotspot.KeepExistingText && items.Items.Count == 1)
        {
          return null;
        }
        return items;
      }
    }

    /// <summary>
    /// Evaluates every hotspot after the current one, not just those up to the next stop, then
    /// activates the first of them that IsStopAt. On the first call prevIndex is -1, so hotspots
    /// with KeepExistingText are not evaluated and keep their text. With hotspots [A stop, B, C
    /// stop] and index 0, B and C are evaluated and C becomes current with index 2; with no stop
    /// left the session ends as Finished.
    /// </summary>
    public void GoToNextHotspot()
    {
      myCurrentHotspot = null;
      int prevIndex = myCurrentHotspotIndex;
      int i = myCurrentHotspotIndex + 1;
      myCurrentHotspotIndex = -1;
      Hotspot lastOne = null;
      int lastIndex = -1;
      while (i < myHotspots.Length)
      {
        Hotspot hotspot = myHotspots[i];
        if (prevIndex >= 0 || !hotspot.KeepExistingText)
        {
          hotspot.Evaluate();
        }
        if (lastOne == null && hotspot.IsStopAt)
        {
          lastOne = hotspot;
          lastIndex = i;
        }
        i++;
      }
      if (lastOne != null)
      {
        myCurrentHotspot = lastOne;
        myCurrentHotspot.Activate();
        myCurrentHotspotIndex = lastIndex;
      }
      if (myCurrentHotspotIndex == -1)
      {
        EndTemplate(TerminationType.Finished);
      }
    }


    /// <summary>
    /// Walks back without evaluating. If no earlier hotspot IsStopAt, the current hotspot becomes
    /// null and the index -1, and the session stays open.
    /// </summary>
    public void GoToPrevHotspot()
    {
      myCurrentHotspot = null;
      int i = myCurrentHotspotIndex - 1;
      myCurrentHotspotIndex = -1;
      Hotspot lastOne = null;
      int lastIndex = -1;
      while (i >= 0)
      {
        Hotspot hotspot = myHotspots[i];
        if (lastOne == null && hotspot.IsStopAt)
        {
          lastOne = hotspot;
          lastIndex = i;
        }
        i--;
      }
      if (lastOne != null)
      {
        myCurrentHotspot = lastOne;
        myCurrentHotspot.Activate();
        myCurrentHotspotIndex = lastIndex;
      }
    }

    internal void SetHotspots(Hotspot[] hotspots)
    {
      myHotspots = hotspots;
    }

    /// <summary>
    /// Returns the first hotspot whose field name equals variableName by case-sensitive string
    /// comparison, or null.
    /// </summary>
    private Hotspot GetHotspot(string variableName)
    {
      foreach (Hotspot hotspot in myHotspots)
      {
        if (hotspot.Field.Name.Equals(variableName))
        {
          return hotspot;
        }
      }
      return null;
    }

    private void Init()
    {
      myTemplateResultContext.Init(Context, this);
    }

    public void EndTemplate(TerminationType terminationType)
    {
      // Dispose runs first, so the handlers are detached and Closed is raised before the context's
      // Finalize.
      Dispose();
      myTemplateResultContext.Finalize(myContext, terminationType);
    }

    public void Dispose()
    {
      if (!myIsDisposed)
      {
        myIsDisposed = true;
        myContext.Editor.Document.DocumentChanged -= new DocumentChangedEventHandler(Document_DocumentChanged);
        myContext.Editor.Document.BeforeDocumentChanged -= new DocumentChangedEventHandler(Document_BeforeDocumentChanged);
        InvokeClosed();
      }
    }

    private void InvokeClosed()
    {
      if (Closed != null)
      {
        Closed(this, EventArgs.Empty);
      }
    }

    private void InvokeHotspotUpdated()
    {
      if (HotspotUpdated != null)
      {
        HotspotUpdated(this, EventArgs.Empty);
      }
    }

    private void Document_DocumentChanged(DocumentChangeEventArgs args)
    {
      CommandProcessor commandProcessor = CommandProcessor.Instance;
      // Changes made during undo or redo are not propagated.
      if (commandProcessor.IsRedoInProgress || commandProcessor.IsUndoInProgress)
      {
        return;
      }
      if (myCurrentHotspot != null && !myIsUpdating)
      {
        // The update is queued rather than run inside this handler: after the document change in a
        // test shell, and before the current command finishes otherwise.
        UpdateHotspotAction uha = new UpdateHotspotAction(this, myCurrentHotspot, args);
        if (Shell.Shell.Instance.IsTestShell)
        {
          args.Document.ExecuteAfterDocumentChanged(new Shell.Action(uha.Execute));
        }
        else
        {
          CommandProcessor.Instance.ExecuteBeforeCurrentCommandFinished(new Shell.Action(uha.Execute));
        }
      }
    }

    private void Document_BeforeDocumentChanged(DocumentChangeEventArgs args)
    {
      // An edit outside the current driver ends the session only when its replaced span contains
      // the caret. With a driver at 10 to 15 and the caret at 20, replacing 18 to 22 ends it as
      // Terminated.
      if (myCurrentHotspot != null && !myIsUpdating && !myCurrentHotspot.IsRelated(args))
      {
        if (new TextRange(args.StartOffset, args.StartOffset + args.OldLength).Contains(myContext.Editor.CaretModel.GetOffset()))
        {
          EndTemplate(TerminationType.Terminated);
        }
      }
    }

    private void SortHotspots()
    {
      // ArrayList.Adapter wraps the array itself, so Sort reorders myHotspots in place.
      ArrayList templateFieldsSortedList = ArrayList.Adapter(myHotspots);
      templateFieldsSortedList.Sort(new HotspotComparer(TemplateResultContext));
    }

    /// <summary>
    /// Orders hotspots by the position of their field name in the context's Fields. Field names
    /// must be unique, since Hashtable.Add throws on a repeated key, and every hotspot's name must
    /// appear there.
    /// </summary>
    private class HotspotComparer : IComparer
    {
      private Hashtable myIndices = new Hashtable();

      public HotspotComparer(ITemplateResultContext templateResultContext)
      {
        TemplateField[] fields = templateResultContext.Fields;
        for (int i=0; i<fields.Length; i++)
        {
          myIndices.Add(fields[i].Name, i);
        }
      }

      public int Compare(object x, object y)
      {
        Hotspot t1 = (Hotspot)x;
        Hotspot t2 = (Hotspot)y;
        return (int)(myIndices[t1.Field.Name]) - (int)(myIndices[t2.Field.Name]);
      }
    }

    /// <summary>
    /// Nested so that hotspots can read and set the private myIsUpdating flag of the TemplateResult
    /// they belong to.
    /// </summary>
    public class HotspotBase
    {
      protected TemplateResult myTemplateResult;

      protected bool IsUpdating
      {
        get
        {
          return myTemplateResult.myIsUpdating;
        }
        set
        {
          myTemplateResult.myIsUpdating = value;
        }
      }

      protected HotspotBase(TemplateResult templateResult)
      {
        myTemplateResult = templateResult;
      }
    }

    private class UpdateHotspotAction
    {
      private TemplateResult myTemplateResult;
      private Hotspot myHotspot;
      private DocumentChangeEventArgs myArgs;

      public UpdateHotspotAction(TemplateResult templateResult, Hotspot hotspot, DocumentChangeEventArgs args)
      {
        myTemplateResult = templateResult;
        myHotspot = hotspot;
        myArgs = args;
      }

      /// <summary>
      /// Runs the update as one "Typing" command, closed in finally even when a step throws.
      /// HotspotUpdated is raised only while the session is open, and the return skips the quick
      /// evaluation when the session was ended meanwhile.
      /// </summary>
      public void Execute()
      {
        CommandProcessor commandProcessor = CommandProcessor.Instance;
        commandProcessor.BeginCommand("Typing");
        try
        {
          myHotspot.Update(myArgs);

          if (!myTemplateResult.myIsDisposed)
          {
            myTemplateResult.InvokeHotspotUpdated();
          }
          if (myTemplateResult.IsFinished)
          {
            return;
          }

          for (int i = myTemplateResult.myCurrentHotspotIndex + 1; i < myTemplateResult.myHotspots.Length; i++)
          {
            myTemplateResult.myHotspots[i].QuickEvaluate();
          }
        }
        finally
        {
          commandProcessor.EndCommand();
        }
      }
    }
  }
}
