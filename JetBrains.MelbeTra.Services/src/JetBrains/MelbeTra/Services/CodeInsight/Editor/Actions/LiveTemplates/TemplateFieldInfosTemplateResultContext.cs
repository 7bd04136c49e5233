/*
 * Drives a template run over field ranges given up front, rather than over a template's text. Init
 * snapshots the document and caret and installs one hotspot per field info. Finalize either rolls
 * the document back to that snapshot or selects the end range. The end range is tracked with a
 * range marker, so it follows edits made during the run.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.Editor.RangeMarkers;
  using JetBrains.MelbeTra.Util;

  public class TemplateFieldInfosTemplateResultContext : ITemplateResultContext
  {
    private TemplateField[] myTemplateFields;
    private TemplateFieldInfo[] myTemplateFieldInfos;
    private string myInitialDocumentState;
    private int myInitialCaretOffset;
    private IRangeMarker myRangeMarker;

    /// <summary>
    /// Fields keeps the order of templateFieldInfos. A range marker is created only for a valid end
    /// range.
    /// </summary>
    public TemplateFieldInfosTemplateResultContext(TemplateFieldInfo[] templateFieldInfos, TextRange endRange, IEditor editor)
    {
      myTemplateFields = new TemplateField[templateFieldInfos.Length];
      for (int i = 0; i < templateFieldInfos.Length; i++)
      {
        TemplateFieldInfo templateFieldInfo = templateFieldInfos[i];
        myTemplateFields[i] = templateFieldInfo.TemplateField;
      }
      myTemplateFieldInfos = templateFieldInfos;
      if (endRange != TextRange.InvalidRange)
        myRangeMarker = editor.Document.CreateRangeMarker(endRange);
    }

    public TemplateField[] Fields
    {
      get { return myTemplateFields; }
    }

    /// <summary>
    /// On Cancelled, it restores the caret and the text saved by Init, replacing the whole text
    /// only when it differs. On Finished, it selects the end range if its marker is still valid.
    /// Other termination types do nothing.
    /// </summary>
    public void Finalize(ITemplateContext context, TerminationType terminationType)
    {
      if (terminationType == TerminationType.Cancelled)
      {
        if (context.Editor.Document.GetText() != myInitialDocumentState)
          context.Editor.Document.ReplaceText(new TextRange(0, context.Editor.Document.GetTextLength()), myInitialDocumentState);
        context.Editor.CaretModel.MoveToOffset(myInitialCaretOffset);
        return;
      }
      if (terminationType == TerminationType.Finished && myRangeMarker != null && myRangeMarker.IsValid)
        context.Editor.SelectionModel.SelectText(myRangeMarker.Range);
    }

    /// <summary>
    /// Must run before Finalize, which relies on the snapshot taken here. Each hotspot carries its
    /// field's ranges and KeepExistingText setting, and all of them are handed to templateResult
    /// together.
    /// </summary>
    public void Init(ITemplateContext templateContext, TemplateResult templateResult)
    {
      myInitialDocumentState = templateContext.Editor.Document.GetText();
      myInitialCaretOffset = templateContext.Editor.CaretModel.GetOffset();
      Hotspot[] hotspots = new Hotspot[myTemplateFieldInfos.Length];
      for (int i = 0; i < myTemplateFieldInfos.Length; i++)
      {
        TemplateFieldInfo templateFieldInfo = myTemplateFieldInfos[i];
        hotspots[i] = new Hotspot(templateFieldInfo.TemplateField, templateFieldInfo.Ranges, templateContext, templateResult);
        hotspots[i].KeepExistingText = templateFieldInfo.KeepExistingText;
      }
      templateResult.SetHotspots(hotspots);
    }
  }
}
