/*
 * Intercepts typed characters and the Enter, Backspace and Delete keys in the active C# editor, so
 * that brackets, braces and quotes are paired, stepped over or removed as a pair. Init puts
 * OnCharTyped in place of the editor actions manager's char handler and keeps the earlier handler
 * to fall back on. It also registers the instance as an active-editor tracker, so OnEditorChanged
 * can move the KeyPressed subscription to the current editor. Each handler gets a CachingLexer
 * over the document and walks tokens with a bracket match stack to decide whether the bracket at
 * the caret is already matched. Enter handling also commits the PSI tree and reformats the block.
 * Two global settings, read through static properties, switch the behaviours on and off.
 */
using System;
using System.IO;
using System.Windows.Forms;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.CodeInsight.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;
using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;

namespace JetBrains.MelbeTra.CodeInsight.Editor
{
  public class SmartBracketInsert : IActiveEditorTracker, IShellComponent
  {
    /// <summary>
    /// Chooses when a closing brace is added automatically: never, right after '{' is typed, or
    /// when Enter is pressed after '{'. DISABLED also turns off stepping over '}' and all Enter
    /// handling.
    /// </summary>
    public enum SmartBraceInsertType
    {
      DISABLED = 0,
      ON_LBRACE = 1,
      ON_ENTER = 2
    }

    /// <summary>
    /// Handler that was installed before Init ran. Every character this class does not fully handle
    /// itself is passed on to it, so it has to be captured before the replacement is set.
    /// </summary>
    CharTypedHandler myOldCharTypedHandler;
    /// <summary>
    /// Editor that currently receives key events from this class. Typed characters from any other
    /// editor go straight to the saved handler.
    /// </summary>
    IEditor myEditor;

    /// <summary>
    /// Must run once before any character arrives, because OnCharTyped calls the saved handler
    /// without checking it for null.
    /// </summary>
    public void Init()
    {
      EditorActionsManager manager = (EditorActionsManager)Shell.Shell.Instance.GetComponent(typeof(EditorActionsManager));
      myOldCharTypedHandler = manager.CharTypedHandler;
      manager.CharTypedHandler = new CharTypedHandler(OnCharTyped);

      ActiveEditorTrackerManager.GetInstance().RegisterTracker(this);
    }

    /// <summary>
    /// Nothing to do at startup, since all hooking happens in Init.
    /// </summary>
    public void OnShellStartup()
    {
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Prefers the lexer that the tracker manager already caches for the active editor. Otherwise
    /// it picks a language service from the file extension of the document's project item location
    /// and builds a fresh lexer over the document characters. Returns null when there is no editor
    /// or no service matches the extension.
    /// </summary>
    CachingLexer GetCachingLexer(IEditor editor)
    {
      CachingLexer activeTokenCache = ActiveEditorTrackerManager.GetInstance().CachingLexer;
      if (activeTokenCache != null)
        return activeTokenCache;

      if (editor == null)
        return null;

      LanguageService service = LanguageService.GetLanguageService(LanguageService.GetLanguageTypeByFileExtension(Path.GetExtension(editor.Document.ProjectItem.Location)));
      if (service == null)
        return null;

      return new TokenBuffer(service, editor.Document.GetChars()).CreateLexer();
    }

    /// <summary>
    /// Switches smart pairing of parentheses, square brackets and quotes, stepping over ';', and
    /// smart Backspace. It reads as true when the setting is missing and as false when no settings
    /// provider exists. The setter is silently ignored without a provider.
    /// </summary>
    public static bool Enabled
    {
      get
      {
        GlobalSettingsProvider provider = GlobalSettingsProvider.Instance;
        if (provider == null)
          return false;
        return provider.GetBoolean("smartParenthesesInsert", true);
      }

      set
      {
        GlobalSettingsProvider provider = GlobalSettingsProvider.Instance;
        if (provider != null)
          provider.SetBoolean("smartParenthesesInsert", (bool) value);
      }
    }

    /// <summary>
    /// Stored as an integer and cast back with no range check, so any stored value other than 0
    /// counts as not DISABLED wherever that comparison is made.
    /// </summary>
    public static SmartBraceInsertType SmartBraceInsert
    {
      get
      {
        GlobalSettingsProvider provider = GlobalSettingsProvider.Instance;
        if (provider == null)
          return SmartBraceInsertType.ON_LBRACE;  // some dummy default value

        return (SmartBraceInsertType) provider.GetInteger("smartBraceInsert", (int) SmartBraceInsertType.ON_LBRACE);
      }

      set
      {
        GlobalSettingsProvider provider = GlobalSettingsProvider.Instance;
        if (provider != null)
          provider.SetInteger("smartBraceInsert", (int) value);
      }
    }

    /// <summary>
    /// Runs before the closing-character handlers, which may step over existing text instead of
    /// inserting, so that selected text is still removed the way ordinary typing would replace it.
    /// </summary>
    void DeleteSelection(IEditor editor)
    {
      TextRange selection = editor.SelectionModel.GetSelection();
      if (selection.Length > 0)
        editor.Document.DeleteText(selection);
    }

    /// <summary>
    /// Central dispatcher for every typed character. Opening characters are typed first and then
    /// examined. Closing characters and ';' are examined first and typed only when the handler
    /// declines. Anything else goes straight to the saved handler.
    /// </summary>
    void OnCharTyped(IEditor editor, char charTyped)
    {
      if (editor == myEditor && ActiveEditorTrackerManager.GetInstance().IsValidLanguageFile())
      {
        // If the document cannot be made writable, the method returns without calling the saved
        // handler, so the character is not typed at all.
        if (Shell.Shell.Instance.DocumentManager.EnsureWritable(editor.Document) != EnsureWritableResult.SUCCESS)
          return;

        CommandProcessor commandProcessor = CommandProcessor.Instance;
        // The saved handler inserts '{' first, so that the lexer sees it just before the caret.
        // Both steps run inside one named command, which keeps the brace and its automatic partner
        // together as a single action.
        if (charTyped == '{' && SmartBraceInsert == SmartBraceInsertType.ON_LBRACE)
        {
          try
          {
            commandProcessor.BeginCommand("smart brace");
            myOldCharTypedHandler(editor, charTyped);
            HandleLeftBraceTyped(editor, GetCachingLexer(editor));
          }
          finally
          {
            commandProcessor.EndCommand();
          }
        }
        else if ((charTyped == '(' || charTyped == '[') && Enabled)
        {
          try
          {
            commandProcessor.BeginCommand("smart bracket");
            myOldCharTypedHandler(editor, charTyped);
            HandleLeftBracketorParenthTyped(editor, GetCachingLexer(editor), charTyped);
          }
          finally
          {
            commandProcessor.EndCommand();
          }
        }
        else if (charTyped == '}' && SmartBraceInsert != SmartBraceInsertType.DISABLED)
        {
          // Unlike the opening cases, the closing characters are not wrapped in a command. The
          // handler either moves the caret over an existing closer or declines, and then the
          // character is typed normally.
          DeleteSelection(editor);
          if (!HandleRightBraceTyped(editor, GetCachingLexer(editor)))
            myOldCharTypedHandler(editor, charTyped);
        }
        else if ((charTyped == ')' || charTyped == ']') && Enabled)
        {
          DeleteSelection(editor);
          if (!HandleRightBracketTyped(editor, GetCachingLexer(editor), charTyped))
            myOldCharTypedHandler(editor, charTyped);
        }
        else if ((charTyped == '\'' || charTyped == '"') && Enabled)
        {
          // Wrapped in a command because HandleQuoteTyped may type the quote itself and then add a
          // second one.
          try
          {
            commandProcessor.BeginCommand("smart quote");
            DeleteSelection(editor);
            if (!HandleQuoteTyped(editor, GetCachingLexer(editor), charTyped))
              myOldCharTypedHandler(editor, charTyped);
          }
          finally
          {
            commandProcessor.EndCommand();
          }
        }
        else if (charTyped == ';' && Enabled)
        {
          DeleteSelection(editor);
          if (!HandleSemicolonTyped(editor, GetCachingLexer(editor)))
            myOldCharTypedHandler(editor, charTyped);
        }
        else
          myOldCharTypedHandler(editor, charTyped);
      }
      else
        myOldCharTypedHandler(editor, charTyped);
    }

    /// <summary>
    /// By this point the '{' has been typed, so it sits at caret minus one. The method acts only if
    /// a lexer token of type L_BRACE starts exactly there.
    /// </summary>
    void HandleLeftBraceTyped(IEditor editor, CachingLexer cachingLexer)
    {
      int startPos = editor.CaretModel.GetOffset() - 1;
      if (!cachingLexer.FindTokenAt(startPos) ||
          cachingLexer.TokenStart != startPos ||
          cachingLexer.TokenType != CSharpTokenType.L_BRACE)
        return;    // no caching token under cursor

      if (NeedAutoinsertCloseBracket(cachingLexer))
      {
        AutoinsertRBrace(editor, cachingLexer);
        // Inserting the partner can move the caret, so it is put back just after '{'.
        editor.CaretModel.MoveToOffset(startPos + 1);   // restore caret position
      }
    }

    /// <summary>
    /// Brings the PSI tree in line with the document text so that tree offsets match the edits just
    /// made. Returns null when the document has no project item.
    /// </summary>
    IFile CommitPSI(IEditor editor)
    {
      IProjectItem projectItem = editor.Document.ProjectItem;
      if (projectItem == null)
        return null;

      PsiManager psiManager = PsiManager.GetInstance(projectItem.GetSolution());
      psiManager.Commit(projectItem);
      return psiManager.GetPsiFile(projectItem);
    }

    /// <summary>
    /// Skips whitespace and comment tokens from pos while they stay on pos's visual line. It
    /// returns null if the first significant token lies on a later line or does not exist.
    /// Otherwise it climbs from that token through parents that start at or after pos and returns
    /// the outermost statement among them.
    /// </summary>
    IStatementNode FindNextStatementOnSameLine(IEditor editor, IFileNode fileNode, int pos)
    {
      int visualLine = editor.GetVisualPosition(pos).VisualLine;
      ITokenNode curToken = fileNode.FindTokenAt(pos);
      while (curToken != null && editor.GetVisualPosition(curToken.GetStartOffset()).VisualLine == visualLine)
      {
        if (!(curToken is IWhitespaceNode) &&
            !(curToken is ICommentNode))
          break;
        curToken = curToken.GetNextToken();
      }
      if (curToken == null || editor.GetVisualPosition(curToken.GetStartOffset()).VisualLine != visualLine)
        return null;

      IStatementNode statementNode = null;
      for (ITreeNode parentNode = curToken; parentNode != null && parentNode.GetStartOffset() >= pos; parentNode = parentNode.Parent)
        if (parentNode is IStatementNode)
          statementNode = (IStatementNode) parentNode;
      return statementNode;
    }

    /// <summary>
    /// Expects the lexer to sit on an L_BRACE. It puts a temporary '}' right after '{', commits
    /// PSI, looks for a better spot, and moves the brace there. Returns false if no brace is
    /// needed, or if no PSI file exists, in which case the temporary brace has already been
    /// inserted. HandleEnterPressed uses the result to skip its same-line check.
    /// </summary>
    bool AutoinsertRBrace(IEditor editor, CachingLexer cachingLexer)
    {
      // assert we're on L_BRACE
      int insertOffset = cachingLexer.TokenEnd;
      // Assumes the brace token is one character wide.
      int lBraceOffset = insertOffset - 1;
      Logger.Assert(cachingLexer.TokenType == CSharpTokenType.L_BRACE);

      // if we need rbrace
      if (!NeedAutoinsertCloseBracket(cachingLexer))
        return false;

      // insert R_BRACE right after L_BRACE
      editor.Document.InsertText(lBraceOffset+1, "}");

      // find corresponding node
      IFile file = CommitPSI(editor);
      if (file == null)
        return false;
      IFileNode fileNode = (IFileNode) file.ToTreeNode();
      // Position just after the temporary '}'. Later it also serves as the marker for "no better
      // spot found".
      int bestInsertionPos = lBraceOffset+2;

      // The token at lBraceOffset+1 is the '}' just inserted. Its parent shows whether the '{'
      // opens an array initializer.
      ITokenNode lBrace = fileNode.FindTokenAt(lBraceOffset+1);
      Logger.Assert(lBrace != null && lBrace.GetTokenType() == CSharpTokenType.R_BRACE);
      // For an initializer in a local declaration, the method walks the following sibling
      // statements while they are expression statements. Each one without a semicolon pushes the
      // position to its own end. The first one with a semicolon puts the brace just before that
      // semicolon.
      if (lBrace.Parent is IArrayInitializerNode)
      {
        //-------- calculate best insertion position (for array initializer case) --------
        ILocalVariableDeclaration lvd = LocalVariableDeclarationNavigator.GetByInitial((IVariableInitializer) ((IArrayInitializerNode) lBrace.Parent).ToElement());
        if (lvd != null)
        {
          IDeclarationStatement ds = DeclarationStatementNavigator.GetByVariableDeclaration(lvd);
          if (ds != null)
          {
            CompositeElement statementsContainer = (CompositeElement) ds.ToTreeNode().Parent;
            TreeElement statementElement = (TreeElement) ds.ToTreeNode();
            while (true)
            {
              statementElement = statementsContainer.GetNextFilteredChild(statementElement);
              IExpressionStatementNode es = statementElement as IExpressionStatementNode;
              // Also ends the walk when there is no further sibling, because the as-cast of null
              // yields null.
              if (es == null)
                break;
              ITokenNode semi = es.Semicolon;
              if (semi != null)
              {
                bestInsertionPos = semi.GetStartOffset();
                break;
              }
              else
                bestInsertionPos = es.GetStartOffset() + es.GetLength();
            }
          }
        }
      }
      else
      {
        //-------- calculate best insertion position (for other cases) --------
        int visualLineNumber = editor.GetVisualPosition(lBraceOffset).VisualLine;
        do
        {
          // next statement at the same line as initializer
          IStatementNode nextStatement = FindNextStatementOnSameLine(editor, fileNode, bestInsertionPos);

          // correct bestInsertionPos
          if (nextStatement != null)
            bestInsertionPos = nextStatement.GetStartOffset() + nextStatement.GetLength();

          if (nextStatement == null)
            break;
        }
        while (editor.GetVisualPosition(bestInsertionPos).VisualLine == visualLineNumber);
      }
    
      // if insert position has been found
      if (bestInsertionPos != lBraceOffset + 2)
      {
        editor.Document.InsertText(bestInsertionPos, "}");
        editor.Document.DeleteText(new TextRange(lBraceOffset+1, lBraceOffset+2));
      }

      return true;
    }

    /// <summary>
    /// Walks backward from the opening token, recording the earliest opener of the same type met
    /// while the stack is empty, and stops at buffer start or when Proceed refuses a token. It then
    /// matches forward from that outermost opener. Example: typing '(' in "f(x)" gives "f((x)". The
    /// walk records the new '(' and then the '(' after f. Matching from that outer '(' fails, so a
    /// ')' is needed. Matching from the inner one would have wrongly found ")".
    /// </summary>
    bool NeedAutoinsertCloseBracket(CachingLexer cachingLexer)
    {
      object startState = cachingLexer.SaveState();
      short startBracketType = cachingLexer.TokenType;
      BracketUtil.BracketMatchStack matchStack = new BracketUtil.BracketMatchStack();

      short tokenType = startBracketType;
      object bestState = cachingLexer.SaveState();
      while (tokenType >= 0)
      {
        if (tokenType == startBracketType && matchStack.IsEmpty())
          bestState = cachingLexer.SaveState();
        else if (!matchStack.Proceed(tokenType))
          break;

        cachingLexer.Advance(-1);
        tokenType = cachingLexer.TokenType;
      }

      cachingLexer.RestoreState(bestState);
      bool needInsertion = !BracketUtil.FindMatchingBracket(cachingLexer);

      // Puts the lexer back where the caller left it, because callers go on to use its current
      // token.
      cachingLexer.RestoreState(startState);
      return needInsertion;
    }

    /// <summary>
    /// The opener has already been typed, so the token must start at caret minus one.
    /// </summary>
    void HandleLeftBracketorParenthTyped(IEditor editor, CachingLexer cachingLexer, char charTyped)
    {
      // check that the token starts right before the caret
      int startPos = editor.CaretModel.GetOffset() - 1;
      if (!cachingLexer.FindTokenAt(startPos) || cachingLexer.TokenStart != startPos)
        return;    // no caching token under cursor

      // only for L_BRACKET or L_PAREN
      if (cachingLexer.TokenType != CSharpTokenType.L_BRACKET && cachingLexer.TokenType != CSharpTokenType.L_PAREN)
        return;

      // insert only if followed by whitespace, comment, delimiter or closing bracket
      short nextTokenType = LexingService.LookaheadToken(cachingLexer, 1);
      // A closer is added only when the next token is the end of the buffer, whitespace, a
      // newline, a comment, type code 95 or 96, or a closing bracket. Typing '(' right in front of
      // an identifier therefore adds nothing.
      if (nextTokenType >= 0 && nextTokenType != CSharpTokenType.WHITESPACE &&
        nextTokenType != CSharpTokenType.NEW_LINE && nextTokenType != CSharpTokenType.C_STYLE_COMMENT &&
        nextTokenType != CSharpTokenType.END_OF_LINE_COMMENT && nextTokenType != 95 && nextTokenType != 96 &&
        nextTokenType != CSharpTokenType.R_BRACKET && nextTokenType != CSharpTokenType.R_BRACE &&
        nextTokenType != CSharpTokenType.R_PAREN
      )
        return;

      // we need to find matched brace bracket in current nearest context and don't consider
      // any other syntax or semantic structures
      if (NeedAutoinsertCloseBracket(cachingLexer))
      {
        // else insert matched bracket
        startPos++;
        // Inserting after the opener and then setting the caret to that offset leaves the caret
        // between the pair.
        editor.Document.InsertText(startPos,  charTyped == '[' ? "]" : charTyped == '(' ? ")" : "}");
        editor.CaretModel.MoveToOffset(startPos);
      }
    }

    /// <summary>
    /// Recognises a caret inside a block that holds only whitespace and newlines, such as "{", a
    /// blank line with the caret, then "}". The backward walk must reach '{' and the forward walk
    /// from there must reach '}'. pos receives the end of that '}'. The result is true only if that
    /// '}' is already matched.
    /// </summary>
    bool CheckSpecialRightBraceCase(IEditor editor, CachingLexer cachingLexer, out int pos)
    {
      pos = -1;

      int curPos = editor.CaretModel.GetOffset();
      if (!cachingLexer.FindTokenAt(curPos))
        return false;

      short tokenType = cachingLexer.TokenType;
      if (tokenType != CSharpTokenType.WHITESPACE && tokenType != CSharpTokenType.NEW_LINE)
        return false;
      while (tokenType == CSharpTokenType.WHITESPACE || tokenType == CSharpTokenType.NEW_LINE)        
      {
        cachingLexer.Advance(-1);
        tokenType = cachingLexer.TokenType;
      }
      if (tokenType != CSharpTokenType.L_BRACE)
        return false;

      do
      {
        cachingLexer.Advance();
        tokenType = cachingLexer.TokenType;
      }
      while (tokenType == CSharpTokenType.WHITESPACE || tokenType == CSharpTokenType.NEW_LINE);
      if (tokenType != CSharpTokenType.R_BRACE)
        return false;

      pos = cachingLexer.TokenEnd;

      return NeedSkipCloseBracket(cachingLexer, '}');
    }

    /// <summary>
    /// A '}' typed in an otherwise empty block jumps past the existing '}', even across lines. Any
    /// other case falls back to stepping over a '}' right at the caret.
    /// </summary>
    bool HandleRightBraceTyped(IEditor editor, CachingLexer cachingLexer)
    {
      int tokenEnd;
      if (CheckSpecialRightBraceCase(editor, cachingLexer, out tokenEnd))
      {
        editor.CaretModel.MoveToOffset(tokenEnd);
        return true;
      }
      else
      {
        return HandleRightBracketTyped(editor, cachingLexer, '}');
      }
    }

    /// <summary>
    /// The token at the lexer must be the same kind of closer as the typed character. The backward
    /// walk starts from the token before it and records the earliest same-type opener met with an
    /// empty stack. If that opener finds its match, the closer is already paired, so typing should
    /// step over it instead of adding another. The lexer is left where the walk stopped.
    /// </summary>
    bool NeedSkipCloseBracket(CachingLexer cachingLexer, char charTyped)
    {
      bool needSkipCloseBracket = false;

      short startTokenType = cachingLexer.TokenType;
      // determine is characters in buffer correspond to char actually typed
      if (charTyped == ')' && startTokenType != CSharpTokenType.R_PAREN ||
        charTyped == ']' && startTokenType != CSharpTokenType.R_BRACKET ||
        charTyped == '}' && startTokenType != CSharpTokenType.R_BRACE)
        return false;

      BracketUtil.BracketMatchStack matchStack = new BracketUtil.BracketMatchStack();

      short startingBracketType = charTyped == ']' ? CSharpTokenType.L_BRACKET : charTyped == ')' ? CSharpTokenType.L_PAREN : CSharpTokenType.L_BRACE;
      short tokenType;
      object bestState = null;
      cachingLexer.Advance(-1);
      while ((tokenType = cachingLexer.TokenType) >= 0)
      {
        if (tokenType == startingBracketType && matchStack.IsEmpty())
          bestState = cachingLexer.SaveState();
        else if (!matchStack.Proceed(tokenType))
          break;

        cachingLexer.Advance(-1);
      }

      if (bestState == null)
        return false;   // no miror matched bracket in current nearest context

      cachingLexer.RestoreState(bestState);
      needSkipCloseBracket = BracketUtil.FindMatchingBracket(cachingLexer);

      return needSkipCloseBracket;
    }

    /// <summary>
    /// Here the character has not been typed yet, so the closer has to start exactly at the caret.
    /// </summary>
    bool HandleRightBracketTyped(IEditor editor, CachingLexer cachingLexer, char charTyped)
    {
      int startPos = editor.CaretModel.GetOffset();
      if (!cachingLexer.FindTokenAt(startPos) || cachingLexer.TokenStart != startPos)
        return false;    // no caching token under cursor

      if (NeedSkipCloseBracket(cachingLexer, charTyped))
      {
        editor.CaretModel.MoveToOffset(editor.CaretModel.GetOffset() + 1);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Decides among typing the quote normally, stepping over a closing quote, and typing it with a
    /// paired closing quote. A false result makes the caller type it normally.
    /// </summary>
    bool HandleQuoteTyped(IEditor editor, CachingLexer cachingLexer, char charTyped)
    {
      // Buffer taken before the quote is typed. Later it is read only at offsets before the
      // insertion point.
      char[] charBuffer = cachingLexer.Buffer;
      int startPos = editor.CaretModel.GetOffset();
      short bracketTokenType = charTyped == '\'' ? CSharpTokenType.CHARACTER : CSharpTokenType.STRING;

      if (!cachingLexer.FindTokenAt(startPos))
        return false;
      short startTokenType = cachingLexer.TokenType;

      // if the starting token is that type of we inseted, don't process it
      if (bracketTokenType == CSharpTokenType.CHARACTER || charBuffer[cachingLexer.TokenStart] != '@')
      {
        int quoteCounter = startPos - 1;
        while (quoteCounter >= 0 && charBuffer[quoteCounter] == '\\')
          quoteCounter--;
        if ((startPos - quoteCounter) % 2 == 0 && startTokenType == bracketTokenType)
          return false;
      }

      // if typed bracket is also present after caret and in approriate portion of lexer (string or char) 
      // just skip close bracket instead of insertion second
      if (startPos < charBuffer.Length &&
        charBuffer[startPos] == charTyped &&
        startTokenType == bracketTokenType &&
        cachingLexer.TokenStart != startPos)
      {
        editor.CaretModel.MoveToOffset(startPos + 1);
        return true;
      }

      // to insert the close bracket we need place to insert
      // it should be tested string or char literal
      // or end of line
      // or statement/initializer delimiter
      if (startTokenType >= 0 &&
        startTokenType != CSharpTokenType.END_OF_LINE_COMMENT &&
        startTokenType != CSharpTokenType.C_STYLE_COMMENT &&
        startTokenType != CSharpTokenType.NEW_LINE &&
        startTokenType != CSharpTokenType.WHITESPACE &&
        startTokenType != 96 &&
        startTokenType != CSharpTokenType.R_BRACE &&
        startTokenType != CSharpTokenType.R_BRACKET &&
        startTokenType != CSharpTokenType.R_PAREN &&
        startTokenType != 95 &&
        startTokenType != CSharpTokenType.STRING &&
        startTokenType != CSharpTokenType.CHARACTER)
        return false;

      // Types the quote through the saved handler. The text has now changed, so a new lexer is
      // needed.
      myOldCharTypedHandler(editor, charTyped);

      // autoinsert rather tokanization or bracket maching isn't nesessary 
      // as we don't need to check is char typed miror matched or not
      cachingLexer = GetCachingLexer(editor);
      startPos = editor.CaretModel.GetOffset() - 1;
      if (!cachingLexer.FindTokenAt(startPos))
        return true;

      // The token has to start at the typed quote, or one character earlier at '@' for a verbatim
      // string opening.
      if (cachingLexer.TokenStart != startPos)
      {
        // compensate @ symbols
        if (!(bracketTokenType == CSharpTokenType.STRING &&
          cachingLexer.TokenStart == startPos - 1 &&
          charBuffer[cachingLexer.TokenStart] == '@'))
          return true;
      }

      // Scans forward to the end of the line or a line comment. It looks for a token of type code
      // 135 whose first character is the typed quote, or '@' for strings. Only such a token
      // triggers a closing quote right after the caret.
      bool needInsertion = false;
      short tokenType = cachingLexer.TokenType;
      while (tokenType >= 0 && tokenType != CSharpTokenType.NEW_LINE && tokenType != CSharpTokenType.END_OF_LINE_COMMENT)
      {
        if (tokenType == 135)
        {
          if (cachingLexer.Buffer[cachingLexer.TokenStart] == charTyped ||
            bracketTokenType == CSharpTokenType.STRING && cachingLexer.Buffer[cachingLexer.TokenStart] == '@')
          {
            needInsertion = true;
            break;
          }
        }
        cachingLexer.Advance();
        tokenType = cachingLexer.TokenType;
      }

      // if there is need to insert
      if (needInsertion)
      {
        startPos++;
        editor.Document.InsertText(startPos, charTyped == '\'' ? "'" : "\"");
        editor.CaretModel.MoveToOffset(startPos);
      }

      // Returns true even when no partner was added, because the quote itself has already been
      // typed here and the caller must not type it again.
      return true;
    }

    /// <summary>
    /// If a ';' already sits at the caret, typing ';' only steps over it.
    /// </summary>
    bool HandleSemicolonTyped(IEditor editor, CachingLexer cachingLexer)
    {
      int startPos = editor.CaretModel.GetOffset();
      if (!cachingLexer.FindTokenAt(startPos) ||
        cachingLexer.TokenStart != startPos ||
        cachingLexer.TokenType != CSharpTokenType.SEMICOLON)
        return false;    // no caching token under cursor

      editor.CaretModel.MoveToOffset(startPos + 1);
      return true;
    }

    /// <summary>
    /// Handles Enter right after '{', allowing one whitespace token between them. If the matching
    /// '}' is on the same visual line, or was just added, the block is split across lines,
    /// reformatted, and the caret is placed on the new inner line. A true result marks the key as
    /// handled.
    /// </summary>
    bool HandleEnterPressed(CachingLexer cachingLexer, IEditor editor)
    {
      int curPos = editor.CaretModel.GetOffset();
      // Guards the curPos-1 lookup at the start of the document.
      if (curPos == 0)
        return false;
      if (!cachingLexer.FindTokenAt(curPos-1))
        return false;

      // check is on L_BRACE
      if (cachingLexer.TokenType == CSharpTokenType.WHITESPACE)
        cachingLexer.Advance(-1);
      if (cachingLexer.TokenType != CSharpTokenType.L_BRACE)
        return false;

      int lBraceOffset = cachingLexer.TokenStart;

      // Tree edits and formatting below run under a write lock.
      using(WriteLockCookie.Create())
      {
        //-------- check need of additional brace insertion --------
        bool insertedRBrace = false;
        if (SmartBraceInsert == SmartBraceInsertType.ON_ENTER)
        {
          insertedRBrace = AutoinsertRBrace(editor, cachingLexer);
          // AutoinsertRBrace changed the text, so the lexer is rebuilt and placed back on the '{'.
          cachingLexer = GetCachingLexer(editor);
          cachingLexer.FindTokenAt(lBraceOffset);
          Logger.Assert(cachingLexer.TokenType == CSharpTokenType.L_BRACE);
        }

        // check whether matching brace is at the same line
        int rBracePos;
        if (!BracketUtil.FindMatchingBracket(cachingLexer, out rBracePos))
          return false;
        // A freshly added '}' may sit anywhere on the line, so the same-line test applies only to
        // a brace that was already there.
        if (!insertedRBrace)
        {
          int visualLineNumber = editor.GetVisualPosition(lBraceOffset).VisualLine;
          if (visualLineNumber != editor.GetVisualPosition(rBracePos).VisualLine)
            return false;
        }
      
        // optain correct PSI tree
        IFile file = CommitPSI(editor);
        if (file == null)
          return false;
        IFileNode fileNode = (IFileNode) file.ToTreeNode();
        // The PSI tree was just committed, so offsets from the lexer now map to tree tokens.
        ITokenNode lBrace = fileNode.FindTokenAt(lBraceOffset);
        if (lBrace == null)
          return false;
        Logger.Assert(lBrace.GetTokenType() == CSharpTokenType.L_BRACE);
        ITokenNode rBrace = fileNode.FindTokenAt(rBracePos);
        if (rBrace == null)
          return false;
        Logger.Assert(rBrace.GetTokenType() == CSharpTokenType.R_BRACE);

        //-------- determine how to split block by first newline --------
        ITokenNode firstToken = lBrace.GetNextToken();
        // Finds the first non-whitespace content inside the block. If that is the '}' itself, the
        // block is empty.
        while (firstToken != rBrace && firstToken is IWhitespaceNode)
          firstToken = firstToken.GetNextToken();
        ITreeNode firstInsertNode = null;

        // if we need to add newline
        if (firstToken != rBrace)
        {
          TextRange blockRange = new TextRange(lBraceOffset+1, rBracePos);
          firstInsertNode = firstToken;
          // climb up while the parent still lies within the block
          while (firstInsertNode.Parent.GetRange().ContainedIn(blockRange))
            firstInsertNode = firstInsertNode.Parent;
        }

        //-------- split block contents --------

        // anyway prepare format settings, force some to no new line formatting
        FormatSettings versionIndependentSettings = (FormatSettings) CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.Clone();
        versionIndependentSettings.PLACE_ABSTRACT_ACCESSORHOLDER_ON_SINGLE_LINE = false;
        versionIndependentSettings.PLACE_SIMPLE_ACCESSOR_ON_SINGLE_LINE = false;
        versionIndependentSettings.PLACE_SIMPLE_ACCESSORHOLDER_ON_SINGLE_LINE = false;
        versionIndependentSettings.PLACE_EMPTY_BRACES_TOGETHER = false;
        versionIndependentSettings.INDENT_FIRST_COLUMN_COMMENT = true;
        versionIndependentSettings.KEEP_USER_LINEBREAKS = true;
        versionIndependentSettings.FORCE_ATTRIBUTE_STYLE = ForceAttributeStyle.DO_NOT_CHANGE;
        versionIndependentSettings.FORCE_FIXED_BRACES_STYLE = ForceBraceStyle.DO_NOT_CHANGE;
        versionIndependentSettings.FORCE_FOR_BRACES_STYLE = ForceBraceStyle.DO_NOT_CHANGE;
        versionIndependentSettings.FORCE_FOREACH_BRACES_STYLE = ForceBraceStyle.DO_NOT_CHANGE;
        versionIndependentSettings.FORCE_IFELSE_BRACES_STYLE = ForceBraceStyle.DO_NOT_CHANGE;
        versionIndependentSettings.FORCE_USING_BRACES_STYLE = ForceBraceStyle.DO_NOT_CHANGE;
        versionIndependentSettings.FORCE_WHILE_BRACES_STYLE = ForceBraceStyle.DO_NOT_CHANGE;

        CodeFormatter.FormatProfile formatProfile = new CodeFormatter.FormatProfile(versionIndependentSettings, CodeFormatter.ProfileOptions.FORMAT);

        // attempt to reformat previous. if we have empty block additionally attempt to reformat empty block itself (when exact insert position is known)
        ITokenNode reformatFrom = lBrace.GetPrevToken();
        while (reformatFrom != null && reformatFrom is IWhitespaceNode)
          reformatFrom = reformatFrom.GetPrevToken();
        ITreeNode firstTreeNode;

        // if we need to split first
        if (firstInsertNode != null)
        {
          // split lBrace and first
          if (!(firstInsertNode is IWhitespaceNode && ((IWhitespaceNode) firstInsertNode).IsNewLine))
          {
            char[] newLine = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.NewLine.ToCharArray();
            ITreeNode ws = TreeElementFactory.CreateLeafElement(CSharpTokenType.NEW_LINE, newLine, 0, newLine.Length);
            TreeChangeUtil.AddChildBefore(firstInsertNode, ws);
          }
          firstTreeNode = firstInsertNode;

          // reformat (first+last) with nl/nl
          CodeFormatter.Format(reformatFrom, firstTreeNode, formatProfile);
          // Also reformats from where formatting has to begin to the left of '}' up to '}', so the
          // closing brace gets its own line.
          CodeFormatter.Format(CodeFormatter.FindFormattingRangeToLeft(rBrace), rBrace, formatProfile);
        }
        else
        {
          // reformat everything
          CodeFormatter.Format(reformatFrom, rBrace, formatProfile);
        }

        //-------- if we need, make documenting comment --------

        formatProfile = new CodeFormatter.FormatProfile(versionIndependentSettings, CodeFormatter.ProfileOptions.NONE);

        // if empty block
        if (firstInsertNode == null)
        {
          char[] newLine = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.NewLine.ToCharArray();
          ITreeNode ws = TreeElementFactory.CreateLeafElement(CSharpTokenType.NEW_LINE, newLine, 0, newLine.Length);
          char[] asteriskComment = new char[]{'/', '*', '*', '/'};
          ITreeNode commentAsterisk = TreeElementFactory.CreateLeafElement(CSharpTokenType.C_STYLE_COMMENT, asteriskComment, 0, asteriskComment.Length);
          TreeChangeUtil.AddChildAfter(lBrace, ws, commentAsterisk);

          // format comment
          CodeFormatter.Format(commentAsterisk, formatProfile);

          // clean asterisk comment
          int delOffset = commentAsterisk.GetStartOffset();
          editor.Document.DeleteText(new TextRange(delOffset, delOffset+asteriskComment.Length));

          // place the cursor in middle
          editor.CaretModel.MoveToOffset(delOffset);
        }
        else
        {
          CodeFormatter.Format(firstInsertNode, formatProfile);
          editor.CaretModel.MoveToOffset(firstInsertNode.GetStartOffset());
        }
      }

      // we need to make own caret transition,
      // otherwise we'll run in VS transition call back that erased space previous brace bracket
      // we have to process backspace and delete actions too
      return true;
    }

    /// <summary>
    /// Works only with an empty selection and only when the character before the caret is a quote
    /// or an opening bracket. Every path ends the "Smart backspace" command in the finally block.
    /// </summary>
    bool HandleBackspacePressed(CachingLexer cachingLexer, IEditor editor)
    {
      // only for already empty selection
      if (editor.SelectionModel.GetSelection().Length > 0)
        return false;
      int curPos = editor.CaretModel.GetOffset();
      if (curPos == 0)
        return false;

      // check opposite char
      char charTyped = editor.Document.Buffer[curPos-1];
      switch(charTyped) 
      {
        case '\'':
        case '"':
        case '(':
        case '[':
        case '{':
          break;

        default:
          return false;
      }

      if (!cachingLexer.FindTokenAt(curPos))
        return false;

      CommandProcessor commandProcessor = CommandProcessor.Instance;
      try
      {
        commandProcessor.BeginCommand("Smart backspace");

        // try process single quote cases
        if (cachingLexer.TokenType == CSharpTokenType.STRING)
        {
          // find the upper bounds of token and compary what was typed into editor with max token length
          if (curPos == cachingLexer.TokenEnd - 1)
          {
            string tokenContents = LexingService.GetCurrTokenText(cachingLexer);
            if (tokenContents == "@\"\"" || tokenContents == "\"\"")
            {
              editor.CaretModel.MoveToOffset(curPos - 1);
              editor.Document.DeleteText(new TextRange(curPos - 1, curPos + 1));
              return true;
            }
          }
        }
        // try process closed brace/bracket cases
        // going forward before backward order - we need to search next closed brace first
        // also starting token type should be located before end token type in token collection
        if (cachingLexer.TokenStart != curPos)
          return false;
        short bracketEnd = cachingLexer.TokenType;
        cachingLexer.Advance(-1);
        short bracketStart = cachingLexer.TokenType;
        // Example: "(|)" walks back to the only '(', finds it matched, and deletes both
        // characters. "((|)" records the outer '(', which is unmatched in "(()", so only the inner
        // '(' is deleted, leaving "()".
        if (
          bracketStart == CSharpTokenType.L_BRACE && bracketEnd == CSharpTokenType.R_BRACE ||
          bracketStart == CSharpTokenType.L_BRACKET && bracketEnd == CSharpTokenType.R_BRACKET ||
          bracketStart == CSharpTokenType.L_PAREN && bracketEnd == CSharpTokenType.R_PAREN
        )
        {
          BracketUtil.BracketMatchStack matchStack = new BracketUtil.BracketMatchStack();

          short tokenType = bracketStart;
          object bestState = cachingLexer.SaveState();
          while (tokenType >= 0)
          {
            if (tokenType == bracketStart && matchStack.IsEmpty())
              bestState = cachingLexer.SaveState();
            else if (!matchStack.Proceed(tokenType))
              break;

            cachingLexer.Advance(-1);
            tokenType = cachingLexer.TokenType;
          }

          cachingLexer.RestoreState(bestState);

          // move one step back
          editor.CaretModel.MoveToOffset(--curPos);

          // red start position with calculated matched flag
          editor.Document.DeleteText(new TextRange(curPos, curPos + (BracketUtil.FindMatchingBracket(cachingLexer) ? 2 : 1 )));
          return true;
        }

        // process text string escape
        char[] charBuffer = cachingLexer.Buffer;
        // Two adjacent tokens of type code 135 with a quote on each side of the caret. Both quotes
        // are removed.
        if (
          bracketStart == 135 && 
          charBuffer[curPos] == '\'' &&
          bracketEnd == 135 &&
          charBuffer[curPos - 1] == '\''
        )
        {
          // move one step back
          editor.CaretModel.MoveToOffset(--curPos);

          // red start position
          editor.Document.DeleteText(new TextRange(curPos, curPos+2));
          return true;
        }

        return false;
      }
      finally
      {
        commandProcessor.EndCommand();
      }
    }

    /// <summary>
    /// Applies when the caret is on a line break at a column other than 0, possibly in virtual
    /// space. The caret's virtual space is filled first so its offset is real text. Then the line
    /// break and the following spaces and tabs are deleted, joining the next line without its
    /// indentation.
    /// </summary>
    bool HandleDelPressed(CachingLexer cachingLexer, IEditor editor)
    {
      // only for already empty selection
      if (editor.SelectionModel.GetSelection().Length > 0)
        return false;

      int startPos = editor.CaretModel.GetOffset();
      if (!cachingLexer.FindTokenAt(startPos) || cachingLexer.TokenType != CSharpTokenType.NEW_LINE)
        return false;    // no caching token under cursor
      if (editor.CaretModel.GetLogicalPosition().Column == 0)
        return false;

      // fill virtual spaces
      editor.FillVirtualSpaceUntilCaret();
      startPos = editor.CaretModel.GetOffset();

      // seek all whitespaces symbols except new lines from current position forward
      int endPos = startPos + 2;
      while (endPos < editor.Document.GetTextLength())
      {
        char charTyped = editor.Document.Buffer[endPos];
        if (!char.IsWhiteSpace(charTyped) || charTyped == '\r' || charTyped == '\n')
          break;
        ++endPos;
      }

      // reformat with delete of found whitespaces range
      editor.Document.DeleteText(new TextRange(startPos, endPos));
      return true;
    }

    /// <summary>
    /// Handles key presses from the tracked editor only. Enter depends on SmartBraceInsert and
    /// Backspace on Enabled, while Delete is not controlled by either setting. If the document
    /// cannot be made writable, Handled stays false, so the editor's default key action still runs.
    /// </summary>
    void KeyPressedEventHandler(object sender, KeyPressedEventArgs e)
    {
      if (myEditor == null || e.Editor != myEditor)
        return;
      if (!ActiveEditorTrackerManager.GetInstance().IsValidLanguageFile())
        return;

      switch (e.Key)
      {
        case (Keys.Enter):
          if (SmartBraceInsert != SmartBraceInsertType.DISABLED)
          {
            CachingLexer cachingLexer = GetCachingLexer(e.Editor);
            if (Shell.Shell.Instance.DocumentManager.EnsureWritable(e.Editor.Document) != EnsureWritableResult.SUCCESS)
              return;
            if (HandleEnterPressed(cachingLexer, e.Editor))
            {
              e.Handled = true;
              return;
            }
          }
          break;
        case (Keys.Back):
          if (Enabled)
          {
            CachingLexer cachingLexer = GetCachingLexer(e.Editor);
            if (Shell.Shell.Instance.DocumentManager.EnsureWritable(e.Editor.Document) != EnsureWritableResult.SUCCESS)
              return;
            if (HandleBackspacePressed(cachingLexer, e.Editor))
            {
              e.Handled = true;
              return;
            }
          }
          break;
        case (Keys.Delete):
          CachingLexer cachingLexerForDel = GetCachingLexer(e.Editor);
          if (Shell.Shell.Instance.DocumentManager.EnsureWritable(e.Editor.Document) != EnsureWritableResult.SUCCESS)
            return;
          if (HandleDelPressed(cachingLexerForDel, e.Editor))
            e.Handled = true;
          break;
        default:
          return;
      }
    }

    /// <summary>
    /// Unsubscribes from the previous editor before subscribing to the new one, so key events come
    /// from one editor at a time. A null editor leaves nothing tracked. The new delegate instance
    /// in the unsubscribe still removes the handler, because delegates compare by target and
    /// method.
    /// </summary>
    public void OnEditorChanged(IEditor editor)
    {
      if (myEditor != null)
        myEditor.KeyPressed -= new KeyPressedEventHandler(KeyPressedEventHandler);

      myEditor = editor;

      if (myEditor != null)
        myEditor.KeyPressed += new KeyPressedEventHandler(KeyPressedEventHandler);
    }

    /// <summary>
    /// These tracker callbacks stay empty, since nothing here reacts to caret, document,
    /// visible-area or selection changes.
    /// </summary>
    public void OnCaretMoved(CaretMovedEventArgs args)
    {
    }

    public void OnDocumentModified(DocumentChangeEventArgs args)
    {
    }

    public void OnVisibleAreaChanged(VisibleAreaChangedEventArgs args)
    {
    }

    public void OnSelectionChanged(SelectionChangedEventArgs args)
    {
    }
  }
}
