/*
 * Splits C# source into tokens, scanning the common cases directly and passing the rest to the
 * table-driven scanner it extends. A static constructor fills a 65536-slot table that maps a
 * 16-bit rolling hash of each keyword to its token type, with 5 in every empty slot. The
 * locateToken override is reached through the base class's token getters. It handles whitespace
 * runs, ASCII words and comments itself when no token is pending and the lexical state is 0. A
 * word whose hash lands on a keyword slot gets that keyword's type only after its characters match
 * the keyword text.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Lexing
{
    public class CSharpLexer : CSharpLexerGenerated
    {
        /// <summary>
        /// 5 is both the empty-slot marker and the type the fast path gives a word that is not a
        /// keyword.
        /// </summary>
        static short[] ourHash;

        static CSharpLexer() {
            ourHash = new short[65536];
            for(int i=0; i < ourHash.Length; i++)
                ourHash[i] = 5;
            foreach(System.Collections.DictionaryEntry tableEntry in keywords) {
                string key = (string)tableEntry.Key;
                short val = (short)tableEntry.Value;
                ushort hashValue = CalcHash(key.ToCharArray());
                // Each slot holds a single type, so two keywords with the same hash would trip
                // this assert.
                Logger.Assert(ourHash[hashValue] == 5);
                ourHash[hashValue] = val;
            }            
        }

        public CSharpLexer(char[] buffer) : base(buffer) {
        }

        public CSharpLexer(char[] buffer, int startOffset, int endOffset) : base(buffer, startOffset, endOffset) {
        }

        /// <summary>
        /// Returns -1 for a string missing from the keyword table.
        /// </summary>
        public static short GetKeyword(string str) {
            if (!keywords.ContainsKey(str))
                return -1;
            return (short) keywords[str];
        }

        public static bool IsKeyword(string str) {
            return CSharpTokenType.IsKeyword(GetKeyword(str));
        }

        /// <summary>
        /// Each step doubles the hash and adds the character, and the ushort cast truncates to 16
        /// bits: "as" gives 97, then 97*2 + 115 = 309.
        /// </summary>
        private static ushort CalcHash(char[] str) {
            ushort hash = 0;
            for(int i=0; i< str.Length; i++)
                hash = IncHash(hash, str[i]);
            return hash;
        } 

        private static ushort IncHash(ushort hash, char c) {
            return (ushort) ((hash << 1) + System.Convert.ToUInt16(c));
        }

        private static bool CompareIdentifier(string text, char[] buffer, int indx, int len) {
            if (text.Length != len)
                return false;
            for(int i=0; i<len; i++) {
                if (text[i] != buffer[indx]) 
                    return false;
                indx++;
            }
            return true;
        }

        protected override void locateToken() {
            char[] buffer = Buffer;
            int eofpos = EOFPos;
            // Two characters must remain so the '/' branch can read the next one without a bounds
            // check. A single remaining character, an already located token or a lexical state
            // other than 0 all go to the base scanner.
            if (currTokenType == -1 && LexicalState == 0 && BufferIndex+1 < eofpos) { 
                char c = buffer[BufferIndex];
                if (c == ' ' || c == '\t' || c == '\f' || c == '\u0009' || c == '\u000B' || c == '\u000C') {
                    int i = BufferIndex + 1;
                    for(; i < eofpos; i++) {
                        c = buffer[i];
                        if (c != ' ' && c != '\t' && c != '\f' && c != '\u0009' && c != '\u000B' && c != '\u000C') 
                            break;
                    }
                    // Setting start, end and index together and then calling makeToken caches the
                    // token, so later getters return it without rescanning.
                    BufferStart = BufferIndex;
                    BufferEnd = i;
                    BufferIndex = i;
                    makeToken(1);
                    return;
                }
                if (c >= 'a' && c <= 'z' || (c >= 'A' && c <= 'Z') || c == '_') {
                    int i = BufferIndex + 1;
                    // The hash uses the IncHash formula so that it equals what CalcHash stored for
                    // the keyword in the static table.
                    ushort hash = IncHash(0, c);
                    for (; i < eofpos; i++) {
                        c = buffer[i];
                        if ((c < 'a' || c > 'z') && (c < 'A' || c > 'Z') && (c != '_') && (c < '0' || c > '9'))
                            break;
                        hash = (ushort) ((hash << 1) + System.Convert.ToUInt16(c));
                    }    
                    // A non-ASCII character or a unicode escape right after the ASCII part may
                    // continue the identifier, so the whole token goes to the table scanner, which
                    // starts from the unchanged BufferIndex.
                    if (i < eofpos && (c > 127 || c == '\\')) {
                        base.locateToken();
                        return;
                    }
                    BufferStart = BufferIndex;
                    BufferEnd = i;
                    BufferIndex = i;
                    short fastCheckType = ourHash[hash];
                    // A filled slot can also be reached by a different word with the same hash, so
                    // the text is compared before the keyword's type is used.
                    if (fastCheckType != 5 && CompareIdentifier(ourTokenTypeToText[fastCheckType], buffer, BufferStart, i-BufferStart)) {
                        makeToken(fastCheckType);
                        return;
                    }
                    makeToken(5);
                    return;
                }
                if (c == '/') {
                    c = buffer[BufferIndex+1];
                    if (c == '/') {
                        // Scanning stops at CR, LF, NEL, LS or PS, and the terminator is not part
                        // of the comment token.
                        int i = BufferIndex + 2;
                        for(; i < eofpos; i++) {
                            c = buffer[i];
                            if (c == '\r' || c == '\n' || c == '\u0085' || c == '\u2028' || c == '\u2029')
                                break;
                        }
                        BufferStart = BufferIndex;
                        BufferEnd = i;
                        BufferIndex = i;
                        makeToken(3);
                        return;
                    } else
                    if (c == '*') {
                        int i = BufferIndex + 2;
                        bool flag = false;
                        while (i < eofpos) {
                            c = buffer[i++];
                            if (c == '*')
                                flag = true;
                            else {
                                if (flag && c == '/')
                                    break;
                                flag = false;
                            }
                        }
                        BufferStart = BufferIndex;
                        BufferEnd = i;
                        BufferIndex = i;
                        makeToken(4);
                        return;
                    }
                }
            }
            base.locateToken();
        }

    }
}
