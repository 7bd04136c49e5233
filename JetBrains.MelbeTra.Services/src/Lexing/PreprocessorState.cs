/*
 * Follows preprocessor directives as a parser feeds it tokens one at a time through Process,
 * building a tree element for each directive, keeping the defined symbols and tracking which
 * conditional sections are skipped. A directive token opens an element, inserts it at the caller's
 * parent and position, and redirects those ref arguments into it; later tokens of the line become
 * its leaves until a newline or a negative type closes it. On closing, an #if or #elif condition
 * queued in PPState is evaluated against the shared Symbols, the result goes to
 * ConditionProcessor, errors are attached, and the caller's position is restored.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl.Tree;


namespace JetBrains.MelbeTra.Lexing
{
  class PreprocessorState
  {
    public PreprocessorState()
    {
      // mySymbols comes from its field initializer, which runs before this body, so PPState reads
      // the same Symbols instance that #define and #undef update.
      myExpressionParserState = new PPState(mySymbols);
    }

    class Symbols
    {
      ArrayList defined = new ArrayList();

      public void DefineSymbol(string s)
      {
        if (defined.Contains(s)) return;
        defined.Add(s);
      }

      public void UndefSymbol(string s)
      {
        if (defined.Contains(s)) defined.Remove(s);
      }

      public bool Value(string s) 
      { 
        return defined.Contains(s);
      }
    }

    Symbols mySymbols = new Symbols();

    class ConditionProcessor
    {
      Stack s = new Stack();

      class StackEntry
      {
        /// <summary>
        /// wasInputSection records that a branch of this #if has been taken, or that the whole #if
        /// lies in a skipped section; isSkipSection says whether the current branch is skipped.
        /// </summary>
        public bool wasInputSection;
        public bool isSkipSection;

        public StackEntry(bool wasInputSection, bool isSkipSection)
        {
          this.wasInputSection = wasInputSection;
          this.isSkipSection = isSkipSection;
        }

        public override bool Equals(object obj)
        {
          StackEntry obj2 = (StackEntry)obj;
          return wasInputSection == obj2.wasInputSection && isSkipSection == obj2.isSkipSection;
        }

        public override int GetHashCode()
        {
          return (wasInputSection ? 1 : 0) + (isSkipSection ? 10 : 0);
        }

        /// <summary>
        /// The entry stackTop reports for an empty stack, taken and not skipped; it is only read,
        /// as Elif and Else return before changing anything when the stack is empty.
        /// </summary>
        static public StackEntry Null = new StackEntry(true, false);
      }

      StackEntry stackTop
      {
        get
        {
          if (this.s.Count <= 0)
            return StackEntry.Null;
          return (StackEntry)
            this.s.Peek();
        }
      }


      // is the current section a "skip" section ?
      public bool IsSkipSection 
      { 
        get
        {
          return stackTop.isSkipSection;
        }
      }

      public bool If(bool expression)
      {
        // inOuterInputSection holds whether the enclosing section is skipped. Outside any skip, a
        // true expression pushes (taken, not skipped) and a false one (not taken, skipped); inside
        // a skipped section both push (taken, skipped), so no later #elif or #else of this #if can
        // open.
        bool inOuterInputSection = IsSkipSection;

        this.s.Push(new StackEntry(expression ? true : inOuterInputSection, !expression ? true : inOuterInputSection));

        return IsSkipSection;
      }

      public bool Elif(bool expression)
      {
        if (this.s.Count == 0)
          return IsSkipSection;

        StackEntry top = (StackEntry)this.s.Peek();

        // Once a branch has been taken, each later #elif is skipped; otherwise its expression
        // decides. Example: #if false pushes (false, true), #elif true turns it into (true,
        // false), and any further #elif or #else is then skipped.
        if (top.wasInputSection)
          top.isSkipSection = true;
        else
        {
          top.wasInputSection = expression;
          top.isSkipSection = !expression;
        }

        return IsSkipSection;
      }

      public bool Else()
      {
        if (this.s.Count == 0)
          return IsSkipSection;
        
        StackEntry top = (StackEntry)this.s.Peek();

        if (top.wasInputSection)
          top.isSkipSection = true;
        else
        {
          top.wasInputSection = true;
          top.isSkipSection = false;
        }

        return IsSkipSection;
      }

      public bool Endif()
      {
        if (this.s.Count != 0)
          this.s.Pop();

        return IsSkipSection;
      }

      public bool IsEmpty 
      {
        get
        { 
          return this.s.Count == 0; 
        }
      }

      public override bool Equals(object obj)
      {
        ConditionProcessor another = obj as ConditionProcessor;

        if (another == null)
          return false;

        if (s.Count != another.s.Count)
          return false;
        
        object[] a1 = s.ToArray();
        object[] a2 = another.s.ToArray();
        if (a1 == null) return true;
        for(int i = 0; i < a1.Length; ++i) if (!a1[i].Equals(a2[i])) return false;
        return true;
      }

      public override int GetHashCode()
      {
        return s.Count;
      }
    }

    PPState myExpressionParserState       ;    

    PreprocessorElement  myState          ;
    CompositeElement     myStateParent    ;
    TreeElement          mySon            ;

    ConditionProcessor myConditionParser = new ConditionProcessor();

    public delegate string AssociatedTokenStringGetter();

    private void AttachElement(CompositeElement parent, TreeElement at, TreeElement what)
    {
      Logger.Assert(what != null && parent != null);
      if (at == null)
        parent.AppendNewChild(what);
      else
        parent.AddChildBefore(what, at);
    }

    private void AttachError(CompositeElement parent, TreeElement at, string details, Token token, char[] buffer)
    {
      PreprocessorElement error = new PreprocessorError(details, token, buffer);

      AttachElement(parent, at, error);
    }

    private void AttachParsingError(CompositeElement parent, TreeElement at, string details)
    {
      AttachElement(parent, at, TreeElementFactory.createErrorElement(details));
    }

    private void AttachEndOfFileError(CompositeElement parent, TreeElement at)
    {
      AttachParsingError(parent, at, "Unexpected end of file : unmatched preprocessor directive(s)");
    }

    /**
      @return true if currentToken was consumed
      */
    public bool Process(Token token, char[] lexerBuffer, Parsing.TokenText tokenText, ref CompositeElement parent, ref TreeElement at)
    {
      short tokenType = token.type;

      if (this.myState != null)
      { 
        if (tokenType == CSharpTokenType.NEW_LINE || tokenType < 0) 
        {
          // Only #if and #elif are evaluated here, once the whole line is queued; #else and #endif
          // already updated the condition stack when their directive opened.
          if (this.myState is IfDirective)
            myConditionParser.If(myExpressionParserState.Calculate());
          else if (this.myState is ElifDirective)
            myConditionParser.Elif(myExpressionParserState.Calculate());

          while(myExpressionParserState.HasErrors)
          {
            AttachParsingError(myState, null, myExpressionParserState.PopError());
          }

          // Restores the parent and insertion point saved when the directive opened, so the caller
          // continues where the directive was inserted.
          parent = myStateParent;
          at = mySon;

          myState = null;

          // At end of input with an #if still open, an error is added; myState is null by now, so
          // it goes at the end of the restored parent.
          if (tokenType < 0 && !myConditionParser.IsEmpty)
            AttachEndOfFileError(parent, myState);

          return false;
        }
      }
      else
      {
        if (tokenType < 0 && !myConditionParser.IsEmpty)
        {
          AttachEndOfFileError(parent, myState != null ? myState : at);
          return false;
        }
      }

      if (tokenType == CSharpTokenType.PP_SKIPPED_LINE)
      {
        Logger.Assert(false);
        return false;
      }

      if (this.myState == null)
      {
        // Only directive tokens open an element; any other token outside a directive returns false
        // and stays with the caller. #else and #endif update the stack at once, as they carry no
        // expression, and an invalid directive becomes an error element that still collects the
        // rest of its line.
        switch (tokenType)
        {
          case CSharpTokenType.PP_DEFINE_DECLARATION    : myState = new DefineDirective(token, lexerBuffer); break;
          case CSharpTokenType.PP_UNDEF_DECLARATION     : myState = new UndefDirective(token, lexerBuffer); break;
          case CSharpTokenType.PP_IF_SECTION            : myState = new IfDirective(token, lexerBuffer); break;
          case CSharpTokenType.PP_ELIF_SECTION          : myState = new ElifDirective(token, lexerBuffer); break;
          case CSharpTokenType.PP_ELSE_SECTION          : myState = new ElseDirective(token, lexerBuffer); myConditionParser.Else(); break;
          case CSharpTokenType.PP_ENDIF                 : myState = new EndifDirective(token, lexerBuffer); myConditionParser.Endif(); break;
          case CSharpTokenType.PP_START_REGION          : myState = new StartRegion(token, lexerBuffer); break;
          case CSharpTokenType.PP_END_REGION            : myState = new EndRegion(token, lexerBuffer); break;
          
          case CSharpTokenType.PP_WARNING_DIAGNOSTIC    : myState = new WarningDirective(token, lexerBuffer); break;
          case CSharpTokenType.PP_ERROR_DIAGNOSTIC      : myState = new ErrorDirective(token, lexerBuffer); break;

          case CSharpTokenType.PP_LINE                  : myState = new LineDirective(token, lexerBuffer); break;
          case CSharpTokenType.PP_BAD_DIRECTIVE         : myState = new PreprocessorError("Invalid preprocessor directive", token, lexerBuffer); break;
          default: return false;
        }

        // The element goes before at, or at the end of parent when at is null; the old position is
        // saved, and the ref arguments now point inside the element with at null, so following
        // children are appended.
        AttachElement(parent, at, myState);

        myStateParent = parent;
        mySon = at;

        parent = myState;
        at = null;
      }
      else
      {
        myState.AppendNewChild(TreeElementFactory.CreateLeafElement(token.type, lexerBuffer, token.start, token.end));

        if (CSharpTokenType.PP_DEFINE_DECLARATION <= tokenType && tokenType <= CSharpTokenType.PP_BAD_DIRECTIVE)
        { // current token is PP leaf element token
          if (myState is DefineDirective)
          {
            // Inside a skipped section #define and #undef change nothing; the name is the string
            // tokenText returns.
            if (!myConditionParser.IsSkipSection)
              mySymbols.DefineSymbol(tokenText());
          }
          else if (myState is UndefDirective)
          {
            if (!myConditionParser.IsSkipSection)
              mySymbols.UndefSymbol(tokenText());
          }
          else if (myState is ElifDirective || myState is IfDirective)
          {
            // Condition tokens are queued even inside skipped sections; ConditionProcessor then
            // keeps the whole #if skipped whatever the result.
            myExpressionParserState.Save(tokenType, tokenText());              
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Recursive-descent evaluator with precedence from lowest: ||, &amp;&amp;, == and !=, then
    /// prefix !. For A || !B &amp;&amp; C with only A defined, A reads true, then !B is true and C
    /// false, so the &amp;&amp; gives false, and true || false gives true.
    /// </summary>
    class PPState
    {
      class Pair
      {
        public string str;
        public int token;
        public Pair(int t, string s)
        {
          str = s;
          token = t;
        }
      }

      Symbols mySymbols;
      public PPState(Symbols symbols)
      {
        mySymbols = symbols;
      }


      Queue myTokens = new Queue();

      public void Save(int ppToken, string str)
      {
        myTokens.Enqueue(new Pair(ppToken, str));
      }

      Queue myErrors = new Queue();

      private bool parsePrimary()
      {
        Pair current = (Pair)myTokens.Dequeue();
        switch(current.token)
        {
          case CSharpTokenType.PP_CONDITIONAL_SYMBOL: return mySymbols.Value((string) current.str);
          case CSharpTokenType.PP_TRUE:           return true;
          case CSharpTokenType.PP_FALSE:          return false;
          case CSharpTokenType.PP_LPAR:           
          { 
            bool result = parseOr(); 
            if (myTokens.Count == 0 || ((Pair)myTokens.Dequeue()).token != CSharpTokenType.PP_RPAR)
            {
              myErrors.Enqueue("Unmatched parenthesis in preprocessor directive");
              return false;
            }
            return result;
          }
          default:                                 myErrors.Enqueue("Unexpected preprocessor token : " + current.str); return false;
        }
      }

      private bool parseUnary()
      {
        if (myTokens.Count == 0)             
        {
          myErrors.Enqueue("Unexpected end of directive condition");
          return false;
        }
        int currentToken = ((Pair)myTokens.Peek()).token;
        if (currentToken == CSharpTokenType.PP_NOT)
        {
          myTokens.Dequeue();
          return !parseUnary();
        }
        return parsePrimary();
      }

      private bool parseEquality()
      {
        bool result = parseUnary();
        if (myTokens.Count == 0)
          return result;
        int currentToken = ((Pair)myTokens.Peek()).token;
        while(currentToken == CSharpTokenType.PP_EQU || currentToken == CSharpTokenType.PP_NEQ)
        {
          myTokens.Dequeue();
          if (currentToken == CSharpTokenType.PP_EQU)
            result = result == parseUnary();
          else
            result = result != parseUnary();
          if (myTokens.Count == 0)
            return result;
          currentToken = ((Pair)myTokens.Peek()).token;
        }
        return result;
      }

      private bool parseAnd()
      {
        bool result = parseEquality();
        if (myTokens.Count == 0)
          return result;
        int currentToken = ((Pair)myTokens.Peek()).token;
        while(currentToken == CSharpTokenType.PP_AND)
        {
          myTokens.Dequeue();
          // &= and |= always evaluate the right side, with no short-circuit, so its tokens leave
          // the queue even when the result is already settled.
          result &= parseEquality();
          if (myTokens.Count == 0)
            return result;
          currentToken = ((Pair)myTokens.Peek()).token;
        }
        return result;
      }

      private bool parseOr()
      {
        bool result = parseAnd();
        if (myTokens.Count == 0)
          return result;
        int currentToken = ((Pair)myTokens.Peek()).token;
        while(currentToken == CSharpTokenType.PP_OR)
        {
          myTokens.Dequeue();
          result |= parseAnd();
          if (myTokens.Count == 0)
            return result;
          currentToken = ((Pair)myTokens.Peek()).token;
        }
        return result;
      }

      public bool Calculate()
      {
        if (myTokens.Count == 0) 
        {
          return false;
        }
        bool result = parseOr();
        // Leftover tokens are reported by the first of them and then all discarded, so the next
        // directive starts with an empty queue.
        if (myTokens.Count > 0)
        {
          myErrors.Enqueue("Unexpected tokens following directive condition : " + ((Pair)myTokens.Peek()).str);
          do{ myTokens.Dequeue(); } while (myTokens.Count > 0);
        }
        return result;
      }

      public bool HasErrors
      {
        get
        { 
          return myErrors.Count > 0;
        }
      }

      public string PopError()
      {
        return (string)myErrors.Dequeue();
      }
    }
  }
}
