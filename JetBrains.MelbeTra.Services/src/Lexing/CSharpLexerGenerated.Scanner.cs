/*
 * Implements a table-driven scanner over a character array that finds one token at a time by
 * longest match. The cursor shared with subclasses through protected properties is made of
 * yy_buffer_index as read position, yy_buffer_start and yy_buffer_end as the current token's
 * bounds, yy_eof_pos as exclusive end and yy_lexical_state. currTokenType caches the located token
 * and is -1 when none is located. The getters TokenType, TokenStart and TokenEnd call locateToken,
 * which scans only when nothing is cached. Advance locates a token and then clears the cache, so
 * the next getter scans from where that token ended. SaveState and RestoreState copy the cursor
 * out and back in, letting a caller scan ahead and return.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Lexing
{
    public partial class CSharpLexerGenerated : ILexer
    {
        private const int YY_EOF = 65535;

        /// <summary>
        /// Holds the fields SaveState copies; yy_at_bol and yy_last_was_cr are not part of it.
        /// </summary>
        internal struct TokenPosition {
            public short currTokenType;
            public int yy_buffer_index;
            public int yy_buffer_start;
            public int yy_buffer_end;
            public int yy_lexical_state;
        }

        /// <summary>
        /// -1 while no token is located; any value of 0 or more is a located token that the getters
        /// return without scanning again.
        /// </summary>
        protected short currTokenType;
        /// <summary>
        /// Maps word text to its token type; the Hashtable indexer gives null for an absent word,
        /// which case 6 of _locateToken turns into type 5.
        /// </summary>
        protected static Hashtable keywords;
        /// <summary>
        /// Indexed by token type, so GetKeywordTextByTokenType throws IndexOutOfRangeException for
        /// a type outside the array.
        /// </summary>
        protected static string[] ourTokenTypeToText;
        public static string GetKeywordTextByTokenType(short tokenType)
        {
            return ourTokenTypeToText[tokenType];
        }

        /// <summary>
        /// yy_buffer_start and yy_buffer_end bound the current token with an exclusive end.
        /// yy_buffer_index is the next character to read and may run ahead of the end while a token
        /// is being scanned.
        /// </summary>
        private int yy_buffer_index;
        private int yy_buffer_start;
        private int yy_buffer_end;   
        private char[] yy_buffer;
        /// <summary>
        /// Exclusive end of scanning; once the index reaches it, yy_advance returns YY_EOF.
        /// </summary>
        private int yy_eof_pos;
        private bool yy_last_was_cr = false;
        /// <summary>
        /// Starts true and is afterwards set by yy_to_mark from the last character of each matched
        /// token.
        /// </summary>
        private bool yy_at_bol;
        private int yy_lexical_state;

        /// <summary>
        /// Defaults that the public constructors reach through this(): an empty token at offset 0,
        /// lexical state 0, the line-start flag set and no located token.
        /// </summary>
        private CSharpLexerGenerated() {
            yy_buffer_index = 0;
            yy_buffer_start = 0;
            yy_buffer_end = 0;
            yy_at_bol = true;
            yy_lexical_state = 0;
            currTokenType = -1;
        }
    
        /// <summary>
        /// Stores the type as the located token and returns it, which lets actions write return
        /// makeToken(...).
        /// </summary>
        protected short makeToken(short type) {
            return currTokenType = type;
        }

        public void Start() {
            // endOffset is inclusive, so Length-1 puts yy_eof_pos at Length and the whole buffer
            // is scanned.
            Start(0, yy_buffer.Length-1, 0);
        }

        public void Start(int startOffset, int endOffset, short state) {
            // Repositions to an empty token at startOffset and drops any located token; for
            // Start(10, 19, 0), characters 10 to 19 are scanned and yy_eof_pos becomes 20.
            // yy_at_bol keeps its previous value.
            yy_buffer_index = startOffset;
            yy_buffer_start = startOffset;
            yy_buffer_end = startOffset;
            /* the present constructors always sets EOF to buffer length: this is not good in case of patching */
            yy_eof_pos = endOffset+1;
            yy_lexical_state = state;
            currTokenType = -1;
        }

        public void Advance() {
            // Locating first makes sure the current token is consumed even if no getter asked for
            // it. Clearing currTokenType afterwards makes the next getter scan from
            // yy_buffer_index, which then sits at this token's end.
            locateToken();
            currTokenType = -1;
        }

        private void yybegin (int state) {
            yy_lexical_state = state;
        }

        public short LexerState {
            get { return (short)yy_lexical_state; }
        }

        public object SaveState() {
            // The struct is boxed into the returned object, so the snapshot does not change as
            // scanning goes on.
            TokenPosition pos;

            pos.currTokenType = currTokenType;
            pos.yy_buffer_index = yy_buffer_index;
            pos.yy_buffer_start = yy_buffer_start;
            pos.yy_buffer_end = yy_buffer_end;
            pos.yy_lexical_state = yy_lexical_state;

            return pos;
        }

        public void RestoreState(object pos) {
            // Unboxing throws InvalidCastException for an object that is not a boxed
            // TokenPosition, and NullReferenceException for null.
            TokenPosition positionInBuffer = (TokenPosition)pos;
            currTokenType = positionInBuffer.currTokenType;
            yy_buffer_index = positionInBuffer.yy_buffer_index;
            yy_buffer_start = positionInBuffer.yy_buffer_start;
            yy_buffer_end = positionInBuffer.yy_buffer_end;
            yy_lexical_state = positionInBuffer.yy_lexical_state;
        }

        public short TokenType {
            get {
                // All three getters locate lazily, so whichever is read first scans the token, and
                // the others return the same cached bounds.
                locateToken();
                return currTokenType;
            }
        }

        public int TokenStart {
            get {
                locateToken();
                return yy_buffer_start;
            }
        }
        
        public int TokenEnd {
            get {
                locateToken ();
                return yy_buffer_end;
            }
        }
       
		public char[] Buffer {
			get { return yy_buffer; }
		}

        protected int BufferIndex {
            // These setters let a subclass place a token itself; unless it also calls makeToken,
            // currTokenType stays -1 and the next getter rescans from BufferIndex.
            get { return yy_buffer_index; }
            set { yy_buffer_index = value; }
        }

        protected int BufferStart {
            get { return yy_buffer_start; }
            set { yy_buffer_start = value; }
        }

        protected int BufferEnd {
            get { return yy_buffer_end; }
            set { yy_buffer_end = value; }
        }

        protected int EOFPos {
            get { return yy_eof_pos; }
            set { yy_eof_pos = value; }
        }

        protected int LexicalState {
            get { return yy_lexical_state; }
            set { yy_lexical_state = value; }
        }

        // checks if token located, called in any getter
        protected virtual void locateToken() {
            // A token located here stays cached until Advance, Start or RestoreState sets
            // currTokenType back to -1.
            if (currTokenType >= 0) return;
            _locateToken();
        }

        public CSharpLexerGenerated (char[] buffer) : this() {
            // A null buffer raises ApplicationException. Otherwise yy_eof_pos is set to the full
            // length, so the whole array is scanned.
            if (buffer == null) throw new ApplicationException("Error: Bad lexer buffer.");

            yy_buffer = buffer;
            yy_eof_pos = yy_buffer.Length;
        }

        public CSharpLexerGenerated(char[] buffer, int startOffset, int endOffset) : this(buffer) {
            // Same positioning as Start(startOffset, endOffset, state), but the lexical state
            // stays at 0 from the private constructor.
            yy_buffer_index = startOffset;
            yy_buffer_start = startOffset;
            yy_buffer_end = startOffset;
            /* the present constructors always sets EOF to buffer length: this is not good in case of patching */
            yy_eof_pos = endOffset+1;
        }

/* advance input by one character */

        private char yy_advance(){
            // At or past yy_eof_pos the index does not move, so repeated calls at the end keep
            // returning YY_EOF.
            if(yy_buffer_index<yy_eof_pos){
                return (yy_buffer[yy_buffer_index++]);
            }
            else {
                return (char)YY_EOF;
            }
        }
        /* move the end of token one position backward when token has to be
            reparsed (for example in comments) */
        private void yy_move_end(){
            // Removes one trailing LF and then one CR, never going before the token start:
            // "ab\r\n" loses two characters, while "ab\n\r" loses only the CR.
            if(yy_buffer_end>yy_buffer_start && '\n' == yy_buffer[yy_buffer_end-1])    yy_buffer_end--;
            if(yy_buffer_end>yy_buffer_start && '\r' == yy_buffer[yy_buffer_end-1])    yy_buffer_end--;
        }

        /* mark the start of current token */
        private void yy_mark_start(){
            yy_buffer_start = yy_buffer_index;
        }

        /* mark the end of current token */
        private void yy_mark_end(){
            yy_buffer_end = yy_buffer_index;
        }

        /* skip everething and return to marked end */
        private void yy_to_mark(){
            // Characters read past the last accepting position are given back and rescanned for
            // the next token. yy_at_bol becomes true only when the matched token is non-empty and
            // ends in CR or LF.
            yy_buffer_index = yy_buffer_end;
            yy_at_bol = (yy_buffer_end > yy_buffer_start)
                        && 
                        (yy_buffer[yy_buffer_end-1] == '\r' || yy_buffer[yy_buffer_end-1] == '\n');
        }

        /* returns current token as a string */
        internal string yytext(){
            // The length is yy_buffer_end - yy_buffer_start, so an empty token gives an empty
            // string.
            return (new String(yy_buffer,yy_buffer_start,yy_buffer_end-yy_buffer_start));
        }

        /* returns current tokens length */
        private int yylength(){
            return yy_buffer_end-yy_buffer_start;
        }

        /* resizes internal buffer if end of buffer is reached in phases when input should not be refilled */
        /* this should happend rarely but would be better alternative to lexical errors in such situations */
        private char[] yy_double(char[] buf){
            int i;
            char[] newbuf;
            newbuf = new char[2*buf.Length];
            for(i=0;i<buf.Length;i++)
                newbuf[i] = buf[i];

            return newbuf;
        }

        /* issues error messages to console */
        private void yy_error(int code,bool fatal) {
            Console.Write(yy_error_string[code]);
            if(fatal)
                throw new ApplicationException("Fatal Error.\n");
        }

        /* Returns the next token from the input stream
           Technically we can use returned token without locateToken() call
           again since all the processing was already done, this is not 
           recommended, as if for beforehand is not too costly if does not
           get too much abuse
         */
        public short _locateToken() {
            // Runs the automaton from the start state of the current lexical state one input at a
            // time, recording the last accepting state and the index just after it. When no
            // transition exists, the scan rewinds to that index and runs the action for that
            // state. Actions that return give the token type. The others discard the matched text,
            // and the loop starts a new token at the rewound position. Returns -1 when input ends
            // before any character of a token.
            char yy_lookahead;
            int yy_anchor = 4;
            int yy_state = yy_state_dtrans[yy_lexical_state];
            int yy_next_state = -1;
            int yy_last_accept_state = -1;
            bool yy_initial = true;
            int yy_this_accept;

            // The start state itself may accept, which records an empty match at the current
            // position before anything is read.
            yy_mark_start();
            yy_this_accept = yy_acpt[yy_state];
            if(0 != yy_this_accept){
                yy_last_accept_state = yy_state;
                yy_mark_end();
            }
            while(true){
                if(yy_initial && yy_at_bol) yy_lookahead = '\uFFFE';
                else                        yy_lookahead = yy_advance();
                yy_next_state = yy_nxt[yy_rmap[yy_state],yy_cmap[yy_lookahead]];
                // End of input is reported only when no transition has yet been taken for this
                // token; an EOF read later goes through the tables as ordinary input.
                if(YY_EOF == yy_lookahead && true == yy_initial)   {
                    return (currTokenType = -1);
                }
                // Scanning continues while transitions exist, and each accepting state reached
                // moves the end mark forward, so the longest accepted prefix wins.
                if(-1 != yy_next_state){
                    yy_state = yy_next_state;
                    yy_initial = false;
                    yy_this_accept = yy_acpt[yy_state];
                    if(0 != yy_this_accept){
                        yy_last_accept_state = yy_state;
                        yy_mark_end();
                    }
                }
                else{
                    // No accepting state has been passed since the token start. The exception
                    // leaves yy_buffer_index past the characters already read.
                    if(-1 == yy_last_accept_state){
                        throw new ApplicationException("Lexical Error: Unmatched Input.");
                    }
                    else{
                        yy_anchor = yy_acpt[yy_last_accept_state];
                        // When the accepted state's entry in yy_acpt has the 2 bit set, the
                        // trailing line break is trimmed before rewinding.
                        if(0 != (2 & yy_anchor)){
                            yy_move_end();
                        }
                        yy_to_mark();
                        if(yy_last_accept_state < 0){
                            if(yy_last_accept_state < 215) {
                                yy_error(0,false);
                            }
                        }
                        else{
                            object yyobject;
                            // Case labels are accepting-state numbers, not token types, and
                            // several states share a type: states 5, 9, 34 and 37 all give 135.
                            switch(yy_last_accept_state){
                                // These states match text that yields no token; break leaves the
                                // switch, and the restart code below begins a new token at the
                                // rewound position.
                                case 0:
                                    break;
                                case 1:
                                    break;
                                case 212:
                                    break;
                                case 213:
                                    break;
                                case 214:
                                    break;
                                case 2:
                                    { currTokenType = makeToken(2); yybegin(0); return currTokenType; }
                                case 3:
                                    { currTokenType = makeToken(108); return currTokenType; }
                                case 4:
                                    { currTokenType = makeToken(107); return currTokenType; }
                                case 5:
                                    { currTokenType = makeToken(135); return currTokenType; }
                                case 6:
                                    { yyobject = keywords[yytext()]; return currTokenType = makeToken((yyobject == null)? (short)5 : (short)yyobject);}
                                case 7:
                                    { currTokenType = makeToken(6); return currTokenType; }
                                case 8:
                                    { currTokenType = makeToken(1); return currTokenType; }
                                case 9:
                                    { currTokenType = makeToken(135); return currTokenType; }
                                case 10:
                                    { currTokenType = makeToken(97); return currTokenType; }
                                case 11:
                                    { currTokenType = makeToken(106); return currTokenType; }
                                case 12:
                                    { currTokenType = makeToken(91); return currTokenType; }
                                case 13:
                                    { currTokenType = makeToken(92); return currTokenType; }
                                case 14:
                                    { currTokenType = makeToken(93); return currTokenType; }
                                case 15:
                                    { currTokenType = makeToken(101); return currTokenType; }
                                case 16:
                                    { currTokenType = makeToken(112); return currTokenType; }
                                case 17:
                                    { currTokenType = makeToken(109); return currTokenType; }
                                case 18:
                                    { currTokenType = makeToken(89); return currTokenType; }
                                case 19:
                                    { currTokenType = makeToken(90); return currTokenType; }
                                case 20:
                                    { currTokenType = makeToken(105); return currTokenType; }
                                case 21:
                                    { currTokenType = makeToken(96); return currTokenType; }
                                case 22:
                                    { currTokenType = makeToken(104); return currTokenType; }
                                case 23:
                                    { currTokenType = makeToken(95); return currTokenType; }
                                case 24:
                                    { currTokenType = makeToken(100); return currTokenType; }
                                case 25:
                                    { currTokenType = makeToken(98); return currTokenType; }
                                case 26:
                                    { currTokenType = makeToken(99); return currTokenType; }
                                case 27:
                                    { currTokenType = makeToken(103); return currTokenType; }
                                case 28:
                                    { currTokenType = makeToken(94); return currTokenType; }
                                case 29:
                                    { currTokenType = makeToken(111); return currTokenType; }
                                case 30:
                                    { currTokenType = makeToken(110); return currTokenType; }
                                case 31:
                                    { currTokenType = makeToken(102); return currTokenType; }
                                case 32:
                                    { currTokenType = makeToken(2); yybegin(0); return currTokenType;}
                                case 33:
                                    { currTokenType = makeToken(3); yybegin(0); return currTokenType;}
                                case 34:
                                    { currTokenType = makeToken(135); return currTokenType; }
                                case 35:
                                    { currTokenType = makeToken(127); return currTokenType;}
                                case 36:
                                    { currTokenType = makeToken(126); return currTokenType;}
                                case 37:
                                    { currTokenType = makeToken(135); return currTokenType; }
                                case 38:
                                    { currTokenType = makeToken(8); return currTokenType; }
                                case 39:
                                    { yybegin(1); return currTokenType = makeToken(161);}
                                case 40:
                                    { currTokenType = makeToken(11); return currTokenType; }
                                case 41:
                                    { currTokenType = makeToken(120); return currTokenType; }
                                case 42:
                                    { currTokenType = makeToken(125); return currTokenType; }
                                case 43:
                                    { currTokenType = makeToken(134); return currTokenType; }
                                case 44:
                                    { currTokenType = makeToken(116); return currTokenType; }
                                case 45:
                                    { currTokenType = makeToken(131); return currTokenType; }
                                case 46:
                                    { currTokenType = makeToken(117); return currTokenType; }
                                case 47:
                                    { currTokenType = makeToken(128); return currTokenType; }
                                case 48:
                                    { currTokenType = makeToken(119); return currTokenType; }
                                case 49:
                                    { currTokenType = makeToken(124); return currTokenType; }
                                case 50:
                                    { currTokenType = makeToken(121); return currTokenType; }
                                case 51:
                                    { currTokenType = makeToken(114); return currTokenType; }
                                case 52:
                                    { currTokenType = makeToken(113); return currTokenType; }
                                case 53:
                                    { currTokenType = makeToken(115); return currTokenType; }
                                case 54:
                                    { currTokenType = makeToken(122); return currTokenType; }
                                case 55:
                                    { currTokenType = makeToken(130); return currTokenType; }
                                case 56:
                                    { currTokenType = makeToken(129); return currTokenType; }
                                case 57:
                                    { currTokenType = makeToken(118); return currTokenType; }
                                case 58:
                                    { currTokenType = makeToken(10); return currTokenType; }
                                case 59:
                                    { yybegin(2); return currTokenType = makeToken(139); }
                                case 60:
                                    { currTokenType = makeToken(132); return currTokenType; }
                                case 61:
                                    { currTokenType = makeToken(133); return currTokenType; }
                                case 62:
                                    { currTokenType = makeToken(4); return currTokenType; }
                                case 63:
                                    { yybegin(2); return currTokenType = makeToken(140);}
                                case 64:
                                    { yybegin(2); return currTokenType = makeToken(141);}
                                case 65:
                                    { yybegin(2); return currTokenType = makeToken(135);}
                                case 66:
                                    { yybegin(2); return currTokenType = makeToken(142);}
                                case 67:
                                    { yybegin(1); return currTokenType = makeToken(143);}
                                case 68:
                                    { yybegin(2); return currTokenType = makeToken(138); }
                                case 69:
                                    { yybegin(2); return currTokenType = makeToken(147); }
                                case 70:
                                    { yybegin(2);  return currTokenType = makeToken(145); }
                                case 71:
                                    { yybegin(2);  return currTokenType = makeToken(137); }
                                case 72:
                                    { yybegin(1); return currTokenType = makeToken(144);  }
                                case 73:
                                    { yybegin(2); return currTokenType = makeToken(146);  }
                                case 74:
                                    { return currTokenType = makeToken(149); }
                                case 75:
                                    { currTokenType = makeToken(2); yybegin(0);return currTokenType; }
                                case 76:
                                    { yybegin(0);currTokenType = makeToken(2);return currTokenType;}
                                case 77:
                                    { return currTokenType = makeToken(149); }
                                case 78:
                                    { return currTokenType = makeToken(159); }
                                case 79:
                                    { return currTokenType = makeToken(1); }
                                case 80:
                                    { return currTokenType = makeToken(154); }
                                case 81:
                                    { return currTokenType = makeToken(157); }
                                case 82:
                                    { return currTokenType = makeToken(158); }
                                case 83:
                                    { yybegin(0); return currTokenType = makeToken(2); }
                                case 84:
                                    { return currTokenType = makeToken(153); }
                                case 85:
                                    { return currTokenType = makeToken(151); }
                                case 86:
                                    { return currTokenType = makeToken(152); }
                                case 87:
                                    { return currTokenType = makeToken(150); }
                                case 88:
                                    { return currTokenType = makeToken(155); }
                                case 89:
                                    { return currTokenType = makeToken(156); }

							// Unterminated string, verbatim string and character literals.
							case 90: currTokenType = makeToken(11); return currTokenType;
							case 91: currTokenType = makeToken(2);yybegin(0);return currTokenType;
							case 92: currTokenType = makeToken(135); return currTokenType;
							case 93: currTokenType = makeToken(6); return currTokenType;
							case 94: currTokenType = makeToken(135); return currTokenType;
							case 95: currTokenType = makeToken(135); return currTokenType;
							case 96: currTokenType = makeToken(8); return currTokenType;
							case 97: currTokenType = makeToken(11); return currTokenType;
							// Cases 98 to 102 repeat the type and state switch of cases 67, 69,
							// 70, 72 and 73 for other accepting states.
							case 98: yybegin(1); return currTokenType = makeToken(143);
							case 99: { yybegin(2); return currTokenType = makeToken(147); }
							case 100: { yybegin(2); return currTokenType = makeToken(145); }
							case 101: { yybegin(1); return currTokenType = makeToken(144); }
							case 102: { yybegin(2); return currTokenType = makeToken(146); }
							case 103: return currTokenType = makeToken(149);
							case 104: currTokenType = makeToken(2); yybegin(0);return currTokenType;
							case 105: yybegin(0);currTokenType = makeToken(2);return currTokenType;
							case 106: return currTokenType = makeToken(149);
							case 107: return currTokenType = makeToken(159);

							case 108: currTokenType = makeToken(11); return currTokenType;
							case 109: currTokenType = makeToken(135); return currTokenType;
							case 110: currTokenType = makeToken(6); return currTokenType;
							case 111: currTokenType = makeToken(135); return currTokenType;
							case 112: currTokenType = makeToken(8); return currTokenType;
							case 113: return currTokenType = makeToken(149);
							case 114: return currTokenType = makeToken(159);
							case 115: currTokenType = makeToken(10); return currTokenType;
							case 116: currTokenType = makeToken(135); return currTokenType;
							case 117: currTokenType = makeToken(6); return currTokenType;
							case 118: return currTokenType = makeToken(149);
							case 120: currTokenType = makeToken(135); return currTokenType;
							case 121: currTokenType = makeToken(6); return currTokenType;
							case 122: return currTokenType = makeToken(149);
							case 124: currTokenType = makeToken(6); return currTokenType;
							case 125: return currTokenType = makeToken(149);
							case 127: currTokenType = makeToken(6); return currTokenType;
							case 128: return currTokenType = makeToken(149);
							case 130: currTokenType = makeToken(6); return currTokenType;
							case 187: return currTokenType = makeToken(159);
							case 189: currTokenType = makeToken(135); return currTokenType;
							case 196: return currTokenType = makeToken(159);
							case 200: return currTokenType = makeToken(159);
							case 203: return currTokenType = makeToken(159);
							case 211: return currTokenType = makeToken(159);
                            }
                        }
                        
                        // Reached after a discarded match, including any accepting state with no
                        // case in the switch, such as 119 or 123. Resetting yy_last_accept_state
                        // keeps the earlier match from being reused if the next token fails to
                        // match.
                        yy_initial = true;
                        yy_state = yy_state_dtrans[yy_lexical_state];
                        yy_next_state = -1;
                        yy_last_accept_state = -1;
                        yy_mark_start();
                        yy_this_accept = yy_acpt[yy_state];
                        if(0 != yy_this_accept){
                            yy_last_accept_state = yy_state;
                            yy_mark_end();
                        }
                    }
                }
            }
        }

	}
}
