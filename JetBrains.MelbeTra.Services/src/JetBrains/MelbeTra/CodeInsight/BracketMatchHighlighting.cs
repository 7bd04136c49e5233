/*
 * Highlights the bracket or string-literal delimiter at the caret, together with its partner, in
 * the active editor. When a closing brace's opening brace is scrolled out of view, it also
 * schedules a delayed popup showing the code that leads up to that brace. Init registers the
 * tracker with ActiveEditorTrackerManager. After that, the caret, document, selection and
 * editor-change events record the caret offset and call ReHighlight, which clears old highlighters
 * and runs DoHighlighting when there is no selection. Every highlighter added is kept in
 * myHighlighters so the next pass can remove it from the same editor, and every event handler
 * cancels any pending brace hint.
 */
using System;
using System.Collections;
using System.Drawing;

using JetBrains.MelbeTra.CodeInsight.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.MelbeTra.UI.TipWindows;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;
using Math=System.Math;

namespace JetBrains.MelbeTra.CodeInsight {

    public class BracketMatchHighlighting : IActiveEditorTracker, IShellComponent {
        /// <summary>
        /// The tracked editor, or null when there is none; ReHighlight and the methods below it
        /// assume it is non-null.
        /// </summary>
        private IEditor myEditor = null;
        /// <summary>
        /// Highlighters this tracker added to myEditor's HighlightModel; each pass removes all of
        /// them before adding new ones.
        /// </summary>
        private ArrayList myHighlighters = new ArrayList();
        /// <summary>
        /// Caret offset used by ReHighlight; -1 while no editor is tracked.
        /// </summary>
        private int myEditorCaretOffset = -1;
        /// <summary>
        /// Name of the handler now running, or null between handlers; StartBlock asserts it is null
        /// so a nested event is reported with the outer handler's name.
        /// </summary>
        private string myReentrance = null;
        /// <summary>
        /// Schedules the brace hint; AddBraceHintRequest cancels all pending requests first, so at
        /// most one hint is waiting.
        /// </summary>
        private Alarm myAlarm = new Alarm();

        /// <summary>
        /// OUTER_SIDE styles only test the opening bracket at the caret and the closing bracket
        /// before it; BOTH_SIDES styles also test the neighbouring characters. COLOR marks each
        /// bracket character, OUTLINE draws one range spanning the matched pair, and DISABLED adds
        /// nothing.
        /// </summary>
        public enum BracketMatchType {
          DISABLED,
          OUTER_SIDE_COLOR,     
          OUTER_SIDE_OUTLINE,
          BOTH_SIDES_COLOR,     
          BOTH_SIDES_OUTLINE
        }

        /// <summary>
        /// Stored as an integer under "bracketMatchHighlightingStyle"; without a settings provider,
        /// reads return OUTER_SIDE_COLOR and writes are dropped. The stored integer is cast without
        /// a range check.
        /// </summary>
        public static BracketMatchType HighlightType {
          get {
            GlobalSettingsProvider gsp = GlobalSettingsProvider.Instance;
            return gsp == null ? BracketMatchType.OUTER_SIDE_COLOR :
              (BracketMatchType) (gsp.GetInteger("bracketMatchHighlightingStyle",
                                                 (int) BracketMatchType.OUTER_SIDE_COLOR));
          }
          set {
            GlobalSettingsProvider gsp = GlobalSettingsProvider.Instance;
            if (gsp != null)
              gsp.SetInteger("bracketMatchHighlightingStyle", (int) value);
          }
        }

        /// <summary>
        /// Paired with FinishBlock around the body of each handler that rehighlights.
        /// </summary>
        private void StartBlock(string text) {
          Logger.Assert(myReentrance == null, "ReEntranceDetected: " + myReentrance);
          myReentrance = text;
        }

        private void FinishBlock() {
          if (myReentrance == null)
            Logger.Assert(false, "");
          myReentrance = null;
        }

        /// <summary>
        /// Virtual; by default the lexer and the language check come from
        /// ActiveEditorTrackerManager for the active editor.
        /// </summary>
        protected virtual CachingLexer CachingLexer {
          get {
            return ActiveEditorTrackerManager.GetInstance().CachingLexer;
          }
        }

        protected virtual bool IsValidLanguage {
          get {
            return ActiveEditorTrackerManager.GetInstance().IsValidLanguageFile();
          }
        }

        #region IShellComponent implementation

        public BracketMatchHighlighting() { }

        public void Init() {
          ActiveEditorTrackerManager.GetInstance().RegisterTracker(this);
        }

        public void OnShellStartup() { }

        /// <summary>
        /// Clears this tracker's highlighters from the editor it is tracking.
        /// </summary>
        public void Dispose() {
          if (myEditor != null)
            RemoveHighlighters();
        }

        #endregion

        #region IActiveEditorTracker implementation

        public void OnEditorChanged(IEditor editor) {
          StartBlock("OnEditorChanged");
          CancelBraceHintRequest();
          // Highlighters must be removed before myEditor is replaced, because RemoveHighlighters
          // removes them through myEditor's HighlightModel; doing it after the swap would target
          // the new editor.
          if (myEditor != null)
            RemoveHighlighters();
          myEditor = editor;
          myEditorCaretOffset = -1;
          if (myEditor != null) {
            myEditorCaretOffset = myEditor.CaretModel.GetOffset();
            ReHighlight();
          }
          FinishBlock();
        }

        public void OnCaretMoved(JetBrains.MelbeTra.Editor.CaretMovedEventArgs args) {
          StartBlock("OnCaretMoved");
          CancelBraceHintRequest();
          if (myEditor != null) {
            // The event's new offset is expected to equal the caret model's offset.
            Logger.Assert(args.NewOffset == myEditor.CaretModel.GetOffset());
            myEditorCaretOffset = args.NewOffset;
            ReHighlight();
          }
          FinishBlock();
        }

        public void OnDocumentModified(DocumentChangeEventArgs args) {
          StartBlock("OnDocumentModified");
          CancelBraceHintRequest();
          if (myEditor != null) {
            myEditorCaretOffset = myEditor.CaretModel.GetOffset();
            ReHighlight();
          }
          FinishBlock();
        }

        public void OnVisibleAreaChanged(VisibleAreaChangedEventArgs args) {
          // Scrolling does not rehighlight; it only drops a hint that was queued for the old view.
          CancelBraceHintRequest();
        }

        public void OnSelectionChanged(SelectionChangedEventArgs args) {
          StartBlock("OnSelectionChanged");
          CancelBraceHintRequest();
          if (myEditor != null) {
            myEditorCaretOffset = myEditor.CaretModel.GetOffset();
            ReHighlight();
          }
          FinishBlock();
        }

        #endregion

        /// <summary>
        /// With a non-empty selection or the caret in virtual space, the old highlighters are
        /// cleared and nothing new is added.
        /// </summary>
        private void ReHighlight() {
          if (myEditor.SelectionModel.GetSelection().Length > 0 || IsVirtualSpace()) {
            RemoveHighlighters();
            return;
          }
          DoHighlighting(myEditorCaretOffset);
        }

        /// <summary>
        /// Compares the visual column that the caret's offset maps to with the caret's own visual
        /// column; e.g. offset maps to column 10 but the caret shows at column 14, so this returns
        /// true. A null caret also counts as virtual space.
        /// </summary>
        private bool IsVirtualSpace() {
          ICaretModel caret = myEditor.CaretModel;
          if (caret == null)
            return true;
          return !(myEditor.GetVisualPosition(caret.GetOffset()).
            VisualColumn == caret.GetVisualPosition().VisualColumn);
        }

        /// <summary>
        /// Captures the editor and the opening brace offset when the hint is queued. ShowBraceHint
        /// runs later from the alarm: it commits the PSI, builds the lines of the construct that
        /// the brace opens, and shows them in a popup tip.
        /// </summary>
        private class BraceHintContext {
          private class BraceHintPositionProvider : IPositionProvider {
            public event EventHandler PositionChanged;
            private EditorView myView;
            private IEditor myEditor;
            private int myOffset;

            /// <summary>
            /// offset is the tip painter's horizontal border width, which GetPosition subtracts
            /// from the line start's X.
            /// </summary>
            public BraceHintPositionProvider(IEditor editor, int offset) {
              myEditor = editor;
              myOffset = offset;
              myView = new EditorView(editor);
            }

            public IView View {
              get { return myView; }
            }

            /// <summary>
            /// The hint lies over the top of the editor, its text starting in the column where the
            /// caret line starts: the line start's X less the painter's border (myOffset).
            /// </summary>
            public Point GetPosition(ref Size size) {
              int line = myEditor.Document.GetCoordsByOffset(myEditor.CaretModel.GetOffset()).Line;
              Point lineStart = myEditor.GetScreenPositionFromOffset(myEditor.Document.GetLineStartOffset(line));
              return new Point(lineStart.X - myOffset, myEditor.Bounds.Top);
            }
          }

          private IEditor myEditor;
          private int myOpenBracePos;

          public BraceHintContext(IEditor editor, int openBracePos) {
            myEditor = editor;
            myOpenBracePos = openBracePos;
          }

          /// <summary>
          /// Shows nothing when GetText finds no construct to show for the brace.
          /// </summary>
          public void ShowBraceHint() {
            RichTextBlock rt = GetText();
            if (rt == null)
              return;
            RichTextTipPainter tipPainter = new RichTextTipPainter();
            tipPainter.RichTextBlock = rt;
            TipControl tipControl = new TipControl(tipPainter);
            BraceHintPositionProvider positionProvider = new BraceHintPositionProvider(myEditor, tipPainter.HBorderWidth);
            IPopupWindow popupWindow = PopupWindowManager.Instance.ShowPopupWindow(tipControl, positionProvider, HideFlags.AnyAction);
            popupWindow.Show();
          }

          /// <summary>
          /// Commits pending document changes to the PSI before the tree is read, so FindTokenAt
          /// sees current offsets; returns null when the document has no project item.
          /// </summary>
          private Psi.IFile CommitPSI() {
            IProjectItem pItem = myEditor.Document.ProjectItem;
            if (pItem == null)
              return null;
            Psi.PsiManager psiMgr = Psi.PsiManager.GetInstance(pItem.GetSolution());
            psiMgr.Commit(pItem);
            return psiMgr.GetPsiFile(pItem);
          }

          /// <summary>
          /// The text shown depends on the brace's parent node. A namespace body shows the
          /// namespace declaration. A property, indexer or event shows its own declaration. A type
          /// body shows the type declaration. A method or accessor block shows that declaration. A
          /// then-block or try block shows from its if or try, and a finally block shows from the
          /// finally keyword. Any other statement block shows from its enclosing statement.
          /// </summary>
          private RichTextBlock GetText() {
            Psi.IFile containingFile = CommitPSI();
            if (containingFile == null)
              return null;
            Psi.ITokenNode openBraceToken = (Psi.ITokenNode) containingFile.ToTreeNode().FindTokenAt(myOpenBracePos);
            Logger.Assert(openBraceToken != null && openBraceToken.GetTokenType() == CSharpTokenType.LBRACE);

            Psi.ITreeNode construct = openBraceToken.Parent;
            if (construct is Psi.INamespaceBodyNode)
              return GetText(construct.Parent, openBraceToken, true);
            if (construct is Psi.IPropertyDeclarationNode ||
                construct is Psi.IIndexerDeclarationNode || construct is Psi.IEventDeclarationNode)
              return GetText(construct, openBraceToken, true);
            if (construct.Parent is Psi.IMemberOwnerDeclarationNode &&
                ((Psi.IMemberOwnerDeclarationNode) construct.Parent).Body == construct)
              return GetText(construct.Parent, openBraceToken, true);
            if (construct is Psi.IBlockNode) {
              Psi.IBlock block = (Psi.IBlock) construct.ToElement();
              construct = construct.Parent;
              if (construct is Psi.ITypeMemberDeclarationNode || construct is Psi.IAccessorDeclarationNode) {
                return GetText(construct, openBraceToken, true);
              } else {
                // A block that is itself a statement inside another block gets no hint. So do an
                // if-block that is neither then nor else, and a try block that is neither try nor
                // finally.
                if (Psi.BlockNavigator.GetByStatement(block) == null) {
                  if (construct is Psi.IIfStatementNode) {
                    if (Psi.IfStatementNavigator.GetByThen(block) != null) {
                      return GetText(construct, openBraceToken, true);
                    } else if (Psi.IfStatementNavigator.GetByElse(block) != null) {
                      Psi.IIfStatementNode ifStatementNode = (Psi.IIfStatementNode) construct;
                      // The else case joins two ranges: the if header through its ')' with no
                      // highlight, then the lines from the else keyword to the brace with the
                      // brace highlighted.
                      RichTextBlock rt1 = GetText(construct, ifStatementNode.RPar, false);
                      RichTextBlock rt2 = GetText(ifStatementNode.ElseKeyword, openBraceToken, true);
                      rt1.AddLines(rt2);
                      return rt1;
                    }
                  } else if (construct is Psi.ITryStatementNode) {
                    if (Psi.TryStatementNavigator.GetByTry(block) != null) {
                      return GetText(construct, openBraceToken, true);
                    } else if (Psi.TryStatementNavigator.GetByFinallyBlock(block) != null) {
                      return GetText(((Psi.ITryStatementNode) construct).FinallyKeyword, openBraceToken, true);
                    }
                  } else {
                    return GetText(construct, openBraceToken, true);
                  }
                }
              }
            }

            return null;
          }

          /// <summary>
          /// Builds one rich-text line per document line, from the construct's first line to the
          /// stopper's line. On the stopper's line, the stopper's text gets the blue background
          /// when addStopperStyle is set. Tabs are expanded with the editor's tab size, and the
          /// text after the stopper is expanded from column stopperEnd.
          /// </summary>
          private RichTextBlock GetText(Psi.ITreeNode construct, Psi.ITreeNode stopperNode, bool addStopperStyle) {
            TextStyle normalStyle = new TextStyle(FontStyle.Regular, Color.Black, Color.Transparent);
            TextStyle stopperStyle = new TextStyle(FontStyle.Regular, Color.Black, Color.FromArgb(117, 189, 213));

            RichTextBlock rt = new RichTextBlock(new RichTextBlockParameters());
            if (construct.FirstChild is Psi.IDocCommentBlockNode)
              construct = construct.FirstChild.NextSibling.NextSibling; // doc comments can't contain curly braces, so . directly
            int startLine = myEditor.Document.GetCoordsByOffset(construct.GetStartOffset()).Line;
            DocumentCoords coords = myEditor.Document.GetCoordsByOffset(stopperNode.GetStartOffset());
            uint tabSize = Shell.Shell.Instance.EditorManager.EditorSettings.TabSize;
            for (int i = startLine; i <= coords.Line; i++) {
              RichText rtl = new RichText(null, new RichTextParameters(
                JetBrains.MelbeTra.UI.Fonts.FontsManager.Instance.EditorFont, normalStyle));
              string lineText = myEditor.Document.GetText(
                new TextRange(myEditor.Document.GetLineStartOffset(i), myEditor.Document.GetLineEndOffset(i)));
              // Removes CR and LF from both ends so each rich-text line carries no line break.
              lineText = lineText.Trim('\r', '\n');
              // coords.Column is used as a character index. For "  if (a) {" with '{' at column 9,
              // the prefix is the first 9 characters and the rest starts at index 10.
              if (i == coords.Line) {
                rtl.Append(StringUtil.ExpandTabs(lineText.Substring(0, coords.Column), 0, tabSize), normalStyle);
                rtl.Append(stopperNode.GetText(), addStopperStyle ? stopperStyle : normalStyle);
                int stopperEnd = coords.Column + stopperNode.GetText().Length;
                rtl.Append(StringUtil.ExpandTabs(lineText.Substring(stopperEnd), stopperEnd, tabSize),
                           normalStyle);
              } else {
                rtl.Append(StringUtil.ExpandTabs(lineText, 0, tabSize), normalStyle);
              }
              rt.AddLine(rtl);
            }

            return rt;
          }
        }

        private void CancelBraceHintRequest() {
          myAlarm.CancelAllRequests();
        }

        /// <summary>
        /// The context holds the editor as it is now; the alarm calls ShowBraceHint after a delay
        /// of 500.
        /// </summary>
        private void AddBraceHintRequest(int openBracePos) {
          CancelBraceHintRequest();
          BraceHintContext context = new BraceHintContext(myEditor, openBracePos);
          myAlarm.AddRequest(new AlarmRequest(context.ShowBraceHint), 500);
        }

        /// <summary>
        /// The right-hand test looks for an opening bracket or quote at the caret, and the
        /// left-hand test looks for a closing one before it. With BOTH_SIDES, in "()" with the
        /// caret at 1, the right-hand test at 1 sees ')' and fails, so it retries at 0 and matches
        /// 0 with 1. The left-hand test at 1 sees '(' and fails, so it retries at 2 and matches 1
        /// with 0.
        /// </summary>
        private void DoHighlighting(int caretPos) {
          RemoveHighlighters();
          if (!IsValidLanguage)
            return;

          BracketMatchType type = HighlightType;
          if (type == BracketMatchType.DISABLED)
            return;
          if (! TryHighlightToRight(caretPos))
            if (type == BracketMatchType.BOTH_SIDES_COLOR ||
                type == BracketMatchType.BOTH_SIDES_OUTLINE)
              TryHighlightToRight(caretPos-1);
          if (!TryHighlightToLeft(caretPos))
            if (type == BracketMatchType.BOTH_SIDES_COLOR ||
                type == BracketMatchType.BOTH_SIDES_OUTLINE)
              TryHighlightToLeft(caretPos+1);
        }
        
		    /// <summary>
		    /// Returns true once something is highlighted. The lexer token must start exactly at
		    /// the caret; a quote may also be the second character of a verbatim "@\"" token. A
		    /// bracket is paired with FindMatchingBracket's result, which may be unmatched. A
		    /// string literal is paired with its last character, TokenEnd-1.
		    /// </summary>
		    private bool TryHighlightToRight(int caretPos) {
          if (myEditor == null)
            return false;
          IBuffer buffer = myEditor.Document.Buffer;
          if (caretPos < 0 || caretPos >= buffer.Length)
            return false;
          char ch = buffer[caretPos];
          if (ch == '{' || ch == '(' || ch == '[' || ch == '\"') {
            CachingLexer lexer = CachingLexer;
            if (lexer.FindTokenAt(caretPos)) {
              int tokenStart = lexer.TokenStart;
              if (tokenStart == caretPos ||
                  (ch == '\"' && tokenStart == caretPos-1 && buffer[caretPos - 1] == '@')) {
                switch (lexer.TokenType) {
                  case CSharpTokenType.LBRACE :
                  case CSharpTokenType.LPARENTH :
                  case CSharpTokenType.LBRACKET :
                    int oppPos;
                    bool matched = FindMatchingBracket(lexer, out oppPos);
                    AddHighlighters(caretPos, oppPos, matched);
                    return true;
                  case CSharpTokenType.STRING_LITERAL:
                    AddHighlighters(caretPos, lexer.TokenEnd-1, true);
                    return true;
                }
              }
            }
          }
          return false;
        }

        /// <summary>
        /// The token found at caretPos-1 must end exactly at the caret. A closing bracket is paired
        /// with its match and highlighted. If the lexer's current token is then '{' and its start
        /// is not in the visible area, a brace hint is queued for that offset.
        /// </summary>
        private bool TryHighlightToLeft(int caretPos) {
          if (myEditor == null)
            return false;
          IBuffer buffer = myEditor.Document.Buffer;
          if (caretPos < 1 || caretPos > buffer.Length)
            return false;
          char ch = buffer[caretPos-1];
          if (ch == '}' || ch == ')' || ch == ']' || ch == '\"') {
            CachingLexer lexer = CachingLexer;
            if (lexer.FindTokenAt(caretPos-1) && lexer.TokenEnd == caretPos) {
              switch (lexer.TokenType) {
                case CSharpTokenType.LBRACE:
                case CSharpTokenType.LPARENTH:
                case CSharpTokenType.LBRACKET:
                  break;
                case CSharpTokenType.RBRACE:
                case CSharpTokenType.RPARENTH:
                case CSharpTokenType.RBRACKET:
                  int oppPos;
                  bool matched = FindMatchingBracket(lexer, out oppPos);
                  AddHighlighters(caretPos-1, oppPos, matched);
                  if (matched && lexer.TokenType == CSharpTokenType.LBRACE) {
                    int startPos = lexer.TokenStart;
                    VisualPosition startVPos = myEditor.GetVisualPosition(startPos);
                    if (! myEditor.ScrollingModel.VisibleArea.Contains(startVPos))
                      AddBraceHintRequest(startPos);
                  }
                  return true;
                case CSharpTokenType.STRING_LITERAL :
                  // For a verbatim string the start moves past '@', so the opening quote is the
                  // character marked.
                  int strStart = lexer.TokenStart;
                  if (buffer[strStart] == '@')
                    strStart++;
                  AddHighlighters(caretPos-1, strStart, true);
                  return true;
              }
            }
          }
          return false;
        }

        /// <summary>
        /// With no editor, the list is only cleared.
        /// </summary>
        private void RemoveHighlighters() {
          if (myEditor != null)
            foreach (IRangeHighlighter hl in myHighlighters)
              myEditor.HighlightModel.RemoveHighlighter(hl);
          myHighlighters.Clear();
        }

        /// <summary>
        /// pos2 is inclusive, so (5,5) becomes TextRange(5,6) covering one character. With no
        /// highlight model, nothing is added or tracked.
        /// </summary>
        protected virtual void AddHighlighter(int pos1, int pos2, HighlightInfoType type) {
          IHighlightModel hm = myEditor.HighlightModel;
          if (hm != null)
            myHighlighters.Add(hm.AddHighlighter(new TextRange(pos1, pos2+1), type));
        }

        /// <summary>
        /// A matched pair in an OUTLINE style gets one range from the lower to the higher position.
        /// Otherwise each non-negative position gets a one-character MATCHED_BRACKET or
        /// UNMATCHED_BRACKET highlighter, and a negative position is skipped.
        /// </summary>
        private void AddHighlighters(int pos1, int pos2, bool matched) {
          BracketMatchType type = HighlightType;
          if (matched) {
            if (type == BracketMatchType.BOTH_SIDES_OUTLINE || type == BracketMatchType.OUTER_SIDE_OUTLINE) {
              Logger.Assert(pos1 >= 0 && pos2 >= 0);
              AddHighlighter(Math.Min(pos1, pos2), Math.Max(pos1, pos2), HighlightInfoType.MATCHED_BRACKET_OUTLINE);
              return;
            }
          }
          HighlightInfoType unmatchedHilType = matched ? HighlightInfoType.MATCHED_BRACKET
                                                       : HighlightInfoType.UNMATCHED_BRACKET;
          if (pos1 >= 0)
            AddHighlighter(pos1, pos1, unmatchedHilType);
          if (pos2 >= 0)
            AddHighlighter(pos2, pos2, unmatchedHilType);
        }

        /// <summary>
        /// Delegates to BracketUtil with the lexer positioned on the bracket token.
        /// </summary>
        private bool FindMatchingBracket(CachingLexer lexer, out int pos) {
          return BracketUtil.FindMatchingBracket(lexer, out pos);
        }
    }
}
