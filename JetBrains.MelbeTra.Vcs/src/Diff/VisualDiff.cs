/*
 * Shows an old and a new document side by side in two text controls, colours their differences,
 * and keeps their scroll positions linked. The constructor creates both editors and a SyncMarker
 * between them, runs ReDiff once, and only then subscribes to document edits and scroll events.
 * ReDiff removes the highlighters it added last time, reruns DocumentDiff with the two checkbox
 * options, adds word or line highlighters plus whole-line block highlighters, and rebuilds the
 * DiffSegments shared with the marker. When either editor scrolls, the other editor's top is
 * clamped into a range that CalcPairViewportRange derives from those segments. VisualDiffForm
 * wraps one instance in a dialog.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Data;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.TextControl.Graphics;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.CommonUI;
using JetBrains.MelbeTra.Vcs.Diff.Impl;

namespace JetBrains.MelbeTra.Vcs.Diff {
  public class VisualDiff : UserControl {
    /// <summary>
    /// Word highlighters and line-block highlighters are kept on two adjacent layer numbers, with
    /// words one above blocks.
    /// </summary>
    const int DiffWordLayer = 4999;
    const int DiffBlockLayer = 4998;

    /// <summary>
    /// Used for exact-range word or fragment highlights; only a background colour is set and the
    /// foreground is left undefined.
    /// </summary>
    static readonly HighlighterAttributes ourAddedAttribute = new HighlighterAttributes(HighlighterAttributes.UNDEFINED_COLOR, DiffColor.Added);
    static readonly HighlighterAttributes ourDeletedAttribute = new HighlighterAttributes(HighlighterAttributes.UNDEFINED_COLOR, DiffColor.Deleted);
    static readonly HighlighterAttributes ourModifiedAttribute = new HighlighterAttributes(HighlighterAttributes.UNDEFINED_COLOR, DiffColor.Modified);

    /// <summary>
    /// Used for LINES_IN_RANGE block highlights over whole changed lines.
    /// </summary>
    static readonly HighlighterAttributes ourAddedLinesAttribute = new HighlighterAttributes(HighlighterAttributes.UNDEFINED_COLOR, DiffColor.AddedBlock);
    static readonly HighlighterAttributes ourDeletedLinesAttribute = new HighlighterAttributes(HighlighterAttributes.UNDEFINED_COLOR, DiffColor.DeletedBlock);
    static readonly HighlighterAttributes ourModifiedLinesAttribute = new HighlighterAttributes(HighlighterAttributes.UNDEFINED_COLOR, DiffColor.ModifiedBlock);

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.Panel panelEditorLeft;
    private System.Windows.Forms.Panel panelEditorRight;
    private IDocument myOldDocument;
    private IDocument myNewDocument;
    private IWinFormTextControl myOldEditor;
    private IWinFormTextControl myNewEditor;
    private System.Windows.Forms.Panel panelMain;
    private System.Windows.Forms.Panel panelLeft;
    private System.Windows.Forms.Label labelLeft;
    private System.Windows.Forms.Panel panelRight;
    private System.Windows.Forms.Label labelRight;
    private System.Windows.Forms.Label labelMiddle;
    private System.Windows.Forms.CheckBox checkBoxIgnoreSpaces;
    private Legend panelLegend;
    /// <summary>
    /// Every highlighter ReDiff adds to each editor is recorded here, so the next ReDiff can remove
    /// exactly those before adding new ones.
    /// </summary>
    private ArrayList myOldEditorHighlighters = new ArrayList();
    private ArrayList myNewEditorHighlighters = new ArrayList();
    private GroupBox groupBoxLegend;
    private CheckBox checkBoxIgnoreBlankLines;
    private SyncMarker mySyncMarker = null;
    /// <summary>
    /// Start as empty arrays so CalcPairViewportRange and the loops in ReDiff work before any diff
    /// result is stored.
    /// </summary>
    private LineDiffFragment[] myDiffFragments = new LineDiffFragment[0];
    private DiffSegment[] myDiffSegments = new DiffSegment[0];

    /// <summary>
    /// Order matters here. The editors and mySyncMarker must exist before ReDiff, which adds
    /// highlighters to both editors and ends by handing segments to the marker. Event handlers are
    /// attached only after the first diff, and layout runs last because it reads the old editor's
    /// content control.
    /// </summary>
    public VisualDiff(IDocument docOld, string labelOld, IDocument docNew, string labelNew) {
      InitializeComponent();

      panelLegend.AddItem(JetBrains.MelbeTra.Vcs.Diff.DiffColor.Added, "Added");
      panelLegend.AddItem(DiffColor.Deleted, "Deleted");
      panelLegend.AddItem(DiffColor.Modified, "Modified");

      labelLeft.Text = labelOld;
      labelRight.Text = labelNew;

      myOldEditor = CreateEditor( panelEditorLeft, myOldDocument = docOld);
      myNewEditor = CreateEditor(panelEditorRight, myNewDocument = docNew);

      mySyncMarker = new SyncMarker(myOldEditor, myNewEditor);
      labelMiddle.Controls.Add(mySyncMarker);
      mySyncMarker.Dock = DockStyle.Fill;

      // This first diff fills myDiffFragments and myDiffSegments, which the scroll handler later
      // relies on.
      ReDiff();

      myOldDocument.DocumentChanged += new DocumentChangedEventHandler(OnDocumentChanged);
      myNewDocument.DocumentChanged += new DocumentChangedEventHandler(OnDocumentChanged);

      myOldEditor.ScrollingModel.VisibleAreaChanged += new VisibleAreaChangedEventHandler(OnVisualAreaChanged);
      myNewEditor.ScrollingModel.VisibleAreaChanged += new VisibleAreaChangedEventHandler(OnVisualAreaChanged);

      // Runs the panel layout once by hand so the middle column is positioned before any resize
      // happens.
      OnMainPanelSizeChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Any edit to either document reruns the whole diff and rebuilds every highlighter.
    /// </summary>
    private void OnDocumentChanged(DocumentChangeEventArgs d) {
      ReDiff();
    }

    /// <summary>
    /// This guard stops re-entry, because scrolling the paired editor raises its own
    /// VisibleAreaChanged, which would otherwise scroll the first editor again.
    /// </summary>
    private bool myInVisualAreaChanged = false;

    private void OnVisualAreaChanged(object sender, VisibleAreaChangedEventArgs change) {
      if (myInVisualAreaChanged) {
        return;
      }
      myInVisualAreaChanged = true;

      DiffSide side = sender == myOldEditor ? DiffSide.OLD : DiffSide.NEW;
      TextRange viewport = CalcPairViewportRange(side);
      ITextControl pairEditor = sender == myOldEditor ? myNewEditor : myOldEditor;
      ITextControl pairVisibleArea = pairEditor;

      // The paired editor keeps its current top unless that top falls outside the allowed range.
      // For example, with a range of 120 to 180, a top of 200 becomes 180, while a top of 150 is
      // left as it is.
      Rect area = pairVisibleArea.ScrollingModel.GetVisibleArea();
      float newPos = area.Top.Value;
      
      if (newPos < viewport.StartOffset) {
        newPos = viewport.StartOffset;
      }
      if (newPos > viewport.EndOffset) {
        newPos = viewport.EndOffset;
      }

      // The horizontal position is copied from the editor that scrolled, and the vertical position
      // is the clamped value.
      pairVisibleArea.ScrollingModel.ScrollTo(new JetBrains.MelbeTra.TextControl.Graphics.Point(((ITextControl) sender).ScrollingModel.GetVisibleArea().Left, new Y(newPos)));

      mySyncMarker.Refresh();

      myInVisualAreaChanged = false;
    }

    /// <summary>
    /// Wraps the document in a new text control and docks its content control so it fills the given
    /// panel.
    /// </summary>
    private IWinFormTextControl CreateEditor(System.Windows.Forms.Panel panel, IDocument document) {
      IWinFormTextControl editor = TextControlManager.Instance.CreateTextControl(document);
      System.Windows.Forms.Control content = editor.ContentControl;
      panel.Controls.Add(content);
      content.Dock = DockStyle.Fill;
      content.TabStop = true;
      return editor;
    }

    /// <summary>
    /// Detaches the document handlers, so later edits to either document no longer call ReDiff on
    /// this control.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if( disposing ) {
        myOldDocument.DocumentChanged -= new DocumentChangedEventHandler(OnDocumentChanged);
        myNewDocument.DocumentChanged -= new DocumentChangedEventHandler(OnDocumentChanged);

        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.panelEditorLeft = new System.Windows.Forms.Panel();
      this.panelEditorRight = new System.Windows.Forms.Panel();
      this.panelMain = new System.Windows.Forms.Panel();
      this.labelMiddle = new System.Windows.Forms.Label();
      this.panelRight = new System.Windows.Forms.Panel();
      this.labelRight = new System.Windows.Forms.Label();
      this.panelLeft = new System.Windows.Forms.Panel();
      this.labelLeft = new System.Windows.Forms.Label();
      this.checkBoxIgnoreSpaces = new System.Windows.Forms.CheckBox();
      this.checkBoxIgnoreBlankLines = new System.Windows.Forms.CheckBox();
      this.panelLegend = new JetBrains.MelbeTra.Vcs.CommonUI.Legend();
      this.groupBoxLegend = new System.Windows.Forms.GroupBox();
      this.panelMain.SuspendLayout();
      this.panelRight.SuspendLayout();
      this.panelLeft.SuspendLayout();
      this.groupBoxLegend.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelEditorLeft
      // 
      this.panelEditorLeft.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
      this.panelEditorLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelEditorLeft.Location = new System.Drawing.Point(0, 24);
      this.panelEditorLeft.Name = "panelEditorLeft";
      this.panelEditorLeft.Size = new System.Drawing.Size(312, 200);
      this.panelEditorLeft.TabIndex = 1;
      // 
      // panelEditorRight
      // 
      this.panelEditorRight.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
      this.panelEditorRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelEditorRight.Location = new System.Drawing.Point(0, 24);
      this.panelEditorRight.Name = "panelEditorRight";
      this.panelEditorRight.Size = new System.Drawing.Size(328, 200);
      this.panelEditorRight.TabIndex = 2;
      // 
      // panelMain
      // 
      this.panelMain.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
      this.panelMain.Controls.Add(this.labelMiddle);
      this.panelMain.Controls.Add(this.panelRight);
      this.panelMain.Controls.Add(this.panelLeft);
      this.panelMain.Location = new System.Drawing.Point(0, 24);
      this.panelMain.Name = "panelMain";
      this.panelMain.Size = new System.Drawing.Size(704, 224);
      this.panelMain.TabIndex = 3;
      this.panelMain.SizeChanged += new System.EventHandler(this.OnMainPanelSizeChanged);
      // 
      // labelMiddle
      // 
      this.labelMiddle.Location = new System.Drawing.Point(312, 24);
      this.labelMiddle.Name = "labelMiddle";
      this.labelMiddle.Size = new System.Drawing.Size(64, 200);
      this.labelMiddle.TabIndex = 5;
      // 
      // panelRight
      // 
      this.panelRight.Controls.Add(this.labelRight);
      this.panelRight.Controls.Add(this.panelEditorRight);
      this.panelRight.Location = new System.Drawing.Point(376, 0);
      this.panelRight.Name = "panelRight";
      this.panelRight.Size = new System.Drawing.Size(328, 224);
      this.panelRight.TabIndex = 4;
      // 
      // labelRight
      // 
      this.labelRight.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.labelRight.Location = new System.Drawing.Point(0, 0);
      this.labelRight.Name = "labelRight";
      this.labelRight.Size = new System.Drawing.Size(328, 23);
      this.labelRight.TabIndex = 3;
      this.labelRight.Text = "label1";
      this.labelRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panelLeft
      // 
      this.panelLeft.Controls.Add(this.labelLeft);
      this.panelLeft.Controls.Add(this.panelEditorLeft);
      this.panelLeft.Location = new System.Drawing.Point(0, 0);
      this.panelLeft.Name = "panelLeft";
      this.panelLeft.Size = new System.Drawing.Size(312, 224);
      this.panelLeft.TabIndex = 3;
      // 
      // labelLeft
      // 
      this.labelLeft.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.labelLeft.Location = new System.Drawing.Point(0, 0);
      this.labelLeft.Name = "labelLeft";
      this.labelLeft.Size = new System.Drawing.Size(312, 23);
      this.labelLeft.TabIndex = 2;
      this.labelLeft.Text = "label1";
      this.labelLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // checkBoxIgnoreSpaces
      // 
      this.checkBoxIgnoreSpaces.Location = new System.Drawing.Point(0, 0);
      this.checkBoxIgnoreSpaces.Name = "checkBoxIgnoreSpaces";
      this.checkBoxIgnoreSpaces.Size = new System.Drawing.Size(144, 24);
      this.checkBoxIgnoreSpaces.TabIndex = 4;
      this.checkBoxIgnoreSpaces.Text = "&Ignore whitespaces";
      this.checkBoxIgnoreSpaces.CheckedChanged += new System.EventHandler(this.OnIgnoreSpacesCheckedChanged);
      // 
      // checkBoxIgnoreBlankLines
      // 
      this.checkBoxIgnoreBlankLines.Location = new System.Drawing.Point(144, 0);
      this.checkBoxIgnoreBlankLines.Name = "checkBoxIgnoreBlankLines";
      this.checkBoxIgnoreBlankLines.Size = new System.Drawing.Size(136, 24);
      this.checkBoxIgnoreBlankLines.TabIndex = 6;
      this.checkBoxIgnoreBlankLines.Text = "Ignore Blank &Lines";
      this.checkBoxIgnoreBlankLines.CheckedChanged += new System.EventHandler(this.OnIgnoreBlankLinesCheckedChanged);
      // 
      // panelLegend
      // 
      this.panelLegend.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelLegend.Location = new System.Drawing.Point(3, 16);
      this.panelLegend.Name = "panelLegend";
      this.panelLegend.Size = new System.Drawing.Size(698, 37);
      this.panelLegend.TabIndex = 6;
      // 
      // groupBoxLegend
      // 
      this.groupBoxLegend.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right))));
      this.groupBoxLegend.Controls.Add(this.panelLegend);
      this.groupBoxLegend.Location = new System.Drawing.Point(0, 256);
      this.groupBoxLegend.Name = "groupBoxLegend";
      this.groupBoxLegend.Size = new System.Drawing.Size(704, 56);
      this.groupBoxLegend.TabIndex = 5;
      this.groupBoxLegend.TabStop = false;
      this.groupBoxLegend.Text = "Legend";
      // 
      // VisualDiff
      // 
      this.Controls.Add(this.checkBoxIgnoreBlankLines);
      this.Controls.Add(this.groupBoxLegend);
      this.Controls.Add(this.checkBoxIgnoreSpaces);
      this.Controls.Add(this.panelMain);
      this.Name = "VisualDiff";
      this.Size = new System.Drawing.Size(704, 320);
      this.panelMain.ResumeLayout(false);
      this.panelRight.ResumeLayout(false);
      this.panelLeft.ResumeLayout(false);
      this.groupBoxLegend.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Splits panelMain into three columns. The left panel gets half of the width left over after
    /// the middle column, and the right panel gets the rest. With a width of 704 and a middle width
    /// of 64, the left panel is 320 wide, the middle column starts at 320, and the right panel
    /// starts at 384 and is 320 wide.
    /// </summary>
    void OnMainPanelSizeChanged(object sender, EventArgs e) {
      int w = panelMain.Width;
      int h = panelMain.Height;

      panelLeft.Bounds = new Rectangle( 
        0, 0, 
        (w - labelMiddle.Width) / 2, h
        );
      // Converts the old editor's content origin to panelMain coordinates via screen coordinates.
      // The middle column then starts level with the editor content and matches the height of its
      // visible area.
      System.Drawing.Point editorLocationOnScreen = myOldEditor.ContentControl.PointToScreen(myOldEditor.ContentControl.ClientRectangle.Location);
      System.Drawing.Point editorLocation = panelMain.PointToClient(editorLocationOnScreen);
      labelMiddle.Bounds = new Rectangle(
        panelLeft.Width, editorLocation.Y, 
        labelMiddle.Width, (int) myOldEditor.ScrollingModel.GetVisibleArea().Height.Value
        );
      panelRight.Bounds = new Rectangle(
        panelLeft.Width + labelMiddle.Width, 0,
        w - (panelLeft.Width + labelMiddle.Width), h
        );
    }

    /// <summary>
    /// Toggling either ignore option reruns the diff with the new IgnoreType.
    /// </summary>
    void OnIgnoreSpacesCheckedChanged(object sender, EventArgs e) {
      ReDiff();
    }

    void OnIgnoreBlankLinesCheckedChanged(object sender, EventArgs e) {
      ReDiff();
    }

    ////////////////////////////////
    // DIFF

    /// <summary>
    /// ReDiffs and updates highlighters
    /// </summary>
    void ReDiff() {
      // Only highlighters that are still valid are removed from the markup model, but the list is
      // cleared in full afterwards.
      foreach( IHighlighter hl in myOldEditorHighlighters ) {
        if( hl.IsValid )
          myOldEditor.MarkupModel.RemoveHighlighter( hl );
      }
      myOldEditorHighlighters.Clear();

      foreach( IHighlighter hl in myNewEditorHighlighters ) {
        if( hl.IsValid )
          myNewEditor.MarkupModel.RemoveHighlighter( hl );
      }
      myNewEditorHighlighters.Clear();

      IgnoreType ignore = new IgnoreType(checkBoxIgnoreSpaces.Checked, checkBoxIgnoreBlankLines.Checked);
      DocumentDiff diff = new DocumentDiff( myOldDocument, myNewDocument, ignore );

      myDiffFragments = diff.Run();

      // A line fragment that has word fragments is coloured word by word; otherwise the whole
      // fragment is coloured as one exact range. Any non-EQUAL line also gets a block highlight on
      // each side whose line range is not empty.
      foreach( LineDiffFragment line in myDiffFragments ) {
        if (line.WordFragments.Length > 0) {
          foreach( WordDiffFragment word in line.WordFragments ) {
            AddFragmentHighliters(word);
          }
        } else {
          AddFragmentHighliters(line);
        }

        if( line.Type != DiffFragmentType.EQUAL ) {
          // Only ADDED, DELETED and MODIFIED choose block attributes here.
          HighlighterAttributes attrs = null;
          switch( line.Type ) {
            case DiffFragmentType.ADDED:    attrs = ourAddedLinesAttribute; break;
            case DiffFragmentType.DELETED:  attrs = ourDeletedLinesAttribute; break;
            case DiffFragmentType.MODIFIED: attrs = ourModifiedLinesAttribute; break;
          }

          if( line.OldLineRange.Length > 0 ) {
            myOldEditorHighlighters.Add(
              myOldEditor.MarkupModel.AddHighlighter(
                null, line.Range(DiffSide.OLD), 
                AreaType.LINES_IN_RANGE, DiffBlockLayer, 
                attrs, ErrorStripeAttributes.Empty, null
              )
            );
          }
          if( line.NewLineRange.Length > 0 ) {
            myNewEditorHighlighters.Add(
              myNewEditor.MarkupModel.AddHighlighter(
                null, line.Range(DiffSide.NEW), 
                AreaType.LINES_IN_RANGE, DiffBlockLayer, 
                attrs,  ErrorStripeAttributes.Empty, null
              )
           );
          }
        }
      }

      // Segments are built from the fragments and the two editors' layout. They are stored for
      // CalcPairViewportRange and passed to the marker that draws between the editors.
      DiffSegmentBuilder segmentBuilder = new DiffSegmentBuilder(myOldEditor, myNewEditor, myDiffFragments);
      segmentBuilder.Execute();
      mySyncMarker.SetDiffSegments(myDiffSegments = segmentBuilder.Segments);

    }

    /// <summary>
    /// An ADDED fragment is marked only in the new editor and a DELETED fragment only in the old
    /// one. A MODIFIED fragment is marked in both, and any other type adds nothing.
    /// </summary>
    void AddFragmentHighliters(DiffFragment fragment) {
      switch (fragment.Type) {
        case DiffFragmentType.ADDED:
          myNewEditorHighlighters.Add(
            myNewEditor.MarkupModel.AddHighlighter(
              null, fragment.Range(DiffSide.NEW),
              AreaType.EXACT_RANGE, DiffWordLayer,
              ourAddedAttribute, ErrorStripeAttributes.Empty, null
            )
          );
          break;
        case DiffFragmentType.DELETED:
          myOldEditorHighlighters.Add(
            myOldEditor.MarkupModel.AddHighlighter(
              null, fragment.Range(DiffSide.OLD),
              AreaType.EXACT_RANGE, DiffWordLayer,
              ourDeletedAttribute, ErrorStripeAttributes.Empty, null
            )
          );
          break;
        case DiffFragmentType.MODIFIED:
          myNewEditorHighlighters.Add(
            myNewEditor.MarkupModel.AddHighlighter(
              null, fragment.Range(DiffSide.NEW),
              AreaType.EXACT_RANGE, DiffWordLayer,
              ourModifiedAttribute, ErrorStripeAttributes.Empty, null
            )
          );
          myOldEditorHighlighters.Add(
            myOldEditor.MarkupModel.AddHighlighter(
              null, fragment.Range(DiffSide.OLD),
              AreaType.EXACT_RANGE, DiffWordLayer,
              ourModifiedAttribute, ErrorStripeAttributes.Empty, null
            )
          );
          break;
      }      
    }

    /// <summary>
    /// Maps a side to its editor; any other value returns null.
    /// </summary>
    ITextControl Control(DiffSide side) {
      switch( side ) {
        case DiffSide.OLD:
          return myOldEditor;
        case DiffSide.NEW:
          return myNewEditor;
      }
      return null;
    }

    /// <summary>
    /// Returns a canvas Y range in the paired editor within which its top may lie. When this editor
    /// is at the very top, the range collapses to 0, so the paired editor snaps to its top as well.
    /// Otherwise, segments whose canvas range on this side overlaps the visible area decide the
    /// result.
    /// </summary>
    TextRange CalcPairViewportRange(DiffSide side) {
      ITextControl control = Control(side);
      Rect area = control.ScrollingModel.GetVisibleArea();

      if (area.Top.Value == 0) {
        return new TextRange(0);
      }

      // 1. fetch the diffsegments 

      DiffSide pairSide = side == DiffSide.NEW ? DiffSide.OLD : DiffSide.NEW;
      ITextControl pairControl = Control(pairSide);

      TextRange viewSegmentRange;
      ArrayList viewSegments = new ArrayList();
      foreach (DiffSegment diffSegment in myDiffSegments) {
        viewSegmentRange = diffSegment.CanvasRange(side);
        if (viewSegmentRange.EndOffset >= area.Top.Value &&
            viewSegmentRange.StartOffset <= area.Bottom.Value) {
          viewSegments.Add(diffSegment);
        }
      }

      // 2.a if viewSegments.Count == 0 or 1 => use control.Position + ScrollOffset (TestDiffIgnoreSpaces:29 -> 39)
      int viewportPos = control.VisualToLogical(control.CanvasToNearestVisual(new JetBrains.MelbeTra.TextControl.Graphics.Point(area.Left, area.Top))).Offset;
      // With no segment in view, the code finds the fragment that contains the top offset and
      // keeps the same distance below that fragment's start on the paired side. For example, with
      // a top of 250, a fragment starting at canvas Y 200, and the paired fragment starting at
      // 320, the result is 370.
      if (viewSegments.Count == 0) {
        foreach (DiffFragment diffFragment in myDiffFragments) {
          TextRange fragRange = diffFragment.Range(side);
          if (viewportPos >= fragRange.StartOffset && viewportPos < fragRange.EndOffset) {
            // This asserts that a top position outside every visible segment lies in an EQUAL
            // fragment.
            Logger.Assert(diffFragment.Type == DiffFragmentType.EQUAL);
            float controlTop = area.Top.Value;
            float rangeStartControlTop = control.VisualToCanvas(control.LogicalToVisual(control.OffsetToLogical(fragRange.StartOffset))).Y.Value;
            float rangeTopOffset = controlTop - rangeStartControlTop;
            float pairStartControlTop =pairControl.VisualToCanvas(pairControl.LogicalToVisual(pairControl.OffsetToLogical(diffFragment.Range(pairSide).StartOffset))).Y.Value;
            int res = (int) (pairStartControlTop + rangeTopOffset);
            TextRange result = new TextRange(res);
            return result;
          }
        }

        // When no fragment contains the offset, an empty diff gives 0. Otherwise the result is the
        // bottom of the paired editor's line at the end of the last fragment.
        if (myDiffFragments.Length == 0) {
          return new TextRange(0);
        }

        LineDiffFragment lastLineFragment = myDiffFragments[myDiffFragments.Length - 1];
        Rect a = pairControl.VisualToCanvasRect(pairControl.LogicalToVisual(pairControl.OffsetToLogical(lastLineFragment.Range(pairSide).EndOffset)));
        int lastLinePairControlVisualBottom = (int)a.Bottom.Value;
        return new TextRange(lastLinePairControlVisualBottom);
      }

      // 2.b else calculate the non-enclosed part of the smallest enclosing DiffSegment 
      
      TextRange result2 = TextRange.InvalidRange;
      // For each visible segment, two candidate pair tops come from aligning the segment's start,
      // then its end, at the same distance from the top. For example, with this side at 200 to
      // 260, the pair at 300 to 400, and a top of 230, the candidates are 330 and 370. The final
      // range joins these candidates across all visible segments.
      foreach (DiffSegment diffSegment in viewSegments) {
        int sPosInPair = diffSegment.CanvasRange(pairSide).StartOffset;
        int sPosInThis = diffSegment.CanvasRange(side).StartOffset;
        int sStartInPair = sPosInPair - (sPosInThis - ((int) area.Top.Value));

        int ePosInPair = diffSegment.CanvasRange(pairSide).EndOffset;
        int ePosInThis = diffSegment.CanvasRange(side).EndOffset;
        int eStartInPair = ePosInPair - (ePosInThis - ((int) area.Top.Value));

        TextRange range = new TextRange(Math.Min(sStartInPair, eStartInPair), Math.Max(sStartInPair, eStartInPair));

        if (!result2.IsValid) {
          result2 = range;
        } else {
          result2 = result2.Join(range);
        }
      }
      return result2;
    }
  }  
      
  /// <summary>
  /// A dialog that holds a single VisualDiff filling its client area; the designer code sets its
  /// title, size and centred start position.
  /// </summary>
  public class VisualDiffForm : Form {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public VisualDiffForm(IDocument docOld, string labelOld, IDocument docNew, string labelNew ) {
      InitializeComponent();

      // All diff behaviour lives in the child control, which receives the same documents and
      // labels this form was given.
      VisualDiff c = new VisualDiff(docOld, labelOld, docNew, labelNew);
      c.Dock = DockStyle.Fill;
      Controls.Add(c);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }


    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(808, 483);
      this.MinimizeBox = false;
      this.Name = "LocalChangesForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Local Changes Diff";
    }
    #endregion
  }
}
