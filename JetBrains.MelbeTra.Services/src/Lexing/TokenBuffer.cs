/*
 * Keeps a cached list of lexer tokens for a character buffer, in offset order, and refreshes it
 * incrementally after edits. The constructors lex the buffer once. ReScan then updates the stored
 * buffer for an edit and relexes from a few tokens before the changed range. As soon as a new
 * token lines up with an old one, measured from the buffer's end, it reuses the remaining old
 * tokens shifted by the length change. Tokens live in TokenCollection, a growable array with
 * binary search by offset. CachingLexer replays that shared collection through the ILexer
 * interface without relexing.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Lexing
{
    using System;
    using System.Collections;
    
    public class TokenBuffer 
    {
        /// <summary>
        /// Expected characters per token. The constructors size the cache as buffer length divided
        /// by this, so a 6000-char buffer asks for 2000 slots; ArrayOfTokens raises anything under
        /// 1024 to 1024.
        /// </summary>
        private const int MAX = 3;
        
        /// <summary>
        /// One cached token: its type, the half-open offset range [Start, End) it covers, and the
        /// lexer state recorded with it, which ReScanInternal uses to restart lexing from a token's
        /// end.
        /// </summary>
        public struct Token
        {
            private short myType;
            private int myStart;
            private int myEnd;
            private byte myState;

            public int Start{
                get { return myStart; }
            }
            
            public int End
            {
                get { return myEnd; }
            }

            public short LexerState
            {
                get { return myState; }
            }

            public short Type
            {
                get { return myType; }
            }

            /// <summary>
            /// The state is kept in a byte, so LexerState returns the passed value unchanged only
            /// for 0 to 255.
            /// </summary>
            public Token(short type, int start, int end, short state )
            {
                myStart = start;
                myEnd = end;
                myType = type;
                myState = (byte)state;
            }
            
            public override string ToString ()
            {
                return "(token:(type:" + Type + ",start:" + Start + ",end:" + End+ "))";
            }
            
            /// <summary>
            /// Moves both offsets by delta; ReScanInternal uses this to relocate reused tokens
            /// after the text before them grew or shrank.
            /// </summary>
            public void Shift(int delta)
            {
                myStart += delta; myEnd += delta;
            }
        }

        /// <summary>
        /// Token list kept in increasing, non-overlapping offset order, which the binary search in
        /// FindTokenAt depends on.
        /// </summary>
        public class TokenCollection : ArrayOfTokens
        {
            public TokenCollection(int cap) : base(cap) {}
            public TokenCollection(Token[] array) : base(array) {}

            /// <summary>
            /// Returns the index of the token whose [Start, End) contains pos, or -1 when the list
            /// is empty or pos falls in a gap or outside all tokens. Example with tokens [0,3),
            /// [3,5), [5,9): pos 4 hits mid 1 and returns 1. For pos 9, lo moves to 2, the loop
            /// stops, and the final check rejects 9 because End is exclusive.
            /// </summary>
            public int FindTokenAt(int pos)
            {
                if (m_count == 0) return -1;

                Token beatch;
                int lo = 0, hi = m_count-1;
                while(lo < hi)
                {
                    int mid = (hi+lo)/2;
                    beatch = m_array[mid];
                    if(beatch.End <= pos) 
                        lo = mid+1; 
                    else if (beatch.Start > pos)
                        hi = mid -1;
                    else return mid;
                }

                // The loop can end with lo == hi or with hi below lo, so the candidate at lo still
                // has to be range-checked.
                beatch = m_array[lo];
                if (pos<beatch.Start || pos >= beatch.End) return -1;
                return lo;
            }
            
            /// <summary>
            /// Shifts length consecutive tokens starting at startToken; the indexes are not checked
            /// against Count.
            /// </summary>
            public void ShiftTokenBinding(int startToken, int length, int delta)
            {
                for(int i=startToken; i < startToken+length ; i++)
                    m_array[i].Shift(delta);
            }
        }

        /// <summary>
        /// Growable token array: m_array holds the storage and m_count the number of live entries,
        /// so slots from m_count up to Capacity hold leftover or default tokens.
        /// </summary>
        public class ArrayOfTokens : ICollection, IEnumerable, ICloneable 
        {
            /// <summary>
            /// Starts at index -1, so MoveNext must be called before Current; it reads the live
            /// collection, so changes made during the walk show through.
            /// </summary>
            public class Enumerator : IEnumerator
            {
                private ArrayOfTokens m_collection;
                private int m_index;
            
                public Enumerator(ArrayOfTokens tc) 
                {
                    m_collection = tc; m_index = -1;
                }
            
                public Token Current
                {
                    get { return m_collection[m_index]; }
                }
            
                public bool MoveNext()
                {
                    m_index++;
                    if (m_index >= m_collection.Count) return false;
                    return true;
                }
                public void Reset()
                {
                    m_index = -1;
                }
                
                object IEnumerator.Current
                {
                    get { return Current; }
                }
            }
            
            /// <summary>
            /// Floor on capacity, applied by the constructors and the Capacity setter, so even an
            /// empty collection allocates 1024 tokens.
            /// </summary>
            protected const int DefaultMinimumCapacity = 1024;
            protected Token[] m_array = null;
            protected int      m_count = 0;

            public ArrayOfTokens(int cap)
            {
                if (cap < DefaultMinimumCapacity) 
                    cap = DefaultMinimumCapacity;
                
                m_array = new Token[cap];
            }

            public ArrayOfTokens(ArrayOfTokens collection) : this(collection.Count)
            {
                AddRange(collection);
            }
            
            public ArrayOfTokens(Token[] array) : this(array.Length)
            {
                AddRange(array);
            }
            
            public int Count {
                get { return m_count; }
            }
            
            public void CopyTo(Token[] array)
            {
                CopyTo(array, 0);
            }
            
            /// <summary>
            /// Returns a fresh array, so later changes to the collection do not affect it.
            /// </summary>
            public Token[] GetRange(int index, int length)
            {
                Token[] res = new Token[length];
                Array.Copy(m_array, index, res, 0, length);
                return res;
            }
                
            public void CopyTo(Token[] array, int start)
            {
                // The room in the destination is its length minus start; all m_count tokens must
                // fit or ArgumentException is thrown.
                if (m_count > array.GetUpperBound(0) + 1 - start)
                {
                    throw new System.ArgumentException("Destination array was not long enough.");
                }
                Array.Copy(m_array, 0, array, start, m_count);
            }            
            
            /// <summary>
            /// The getter returns a copy of the struct, so calling Shift on this[i] would change
            /// only that copy; ShiftTokenBinding works on m_array elements, which changes the
            /// stored tokens.
            /// </summary>
            public Token this[int index] {
                get { return m_array[index]; }
                set { m_array[index] = value; }
            }
            /// <summary>
            /// Returns the index the token was stored at, which is the old Count.
            /// </summary>
            public int Add(TokenBuffer.Token item)
            {
                ProvideSpaceFor(1);
                m_array[m_count] = item; return m_count++;
            }
            
            /// <summary>
            /// Only resets the count; the array keeps its capacity and old entries, which later
            /// Adds overwrite.
            /// </summary>
            public void Clear()
            {
                m_count = 0;
            }
            
            public bool Contains(Token item)
            {
                if (IndexOf(item) != -1)
                    return true;
                
                return false;
            }
            
            /// <summary>
            /// Token is a struct, so Equals compares type, offsets and state field by field; the
            /// first match wins and -1 means none.
            /// </summary>
            public int IndexOf(TokenBuffer.Token item)
            {
                for (int i=0;i<m_count;i++)
                    if (m_array[i].Equals(item)) return i;
                return -1;
            }
            
            /// <summary>
            /// position may equal Count, which appends; otherwise the entries from position on move
            /// up one slot.
            /// </summary>
            public void Insert(int position, TokenBuffer.Token item)
            {            
                ValidateIndex(position, true);
                ProvideSpaceFor(1);
                
                Array.Copy(m_array, position, m_array, position+1, m_count - position);
                m_array[position] = item; m_count++;
            }
            
            public void Remove(Token item)
            {
                int index = IndexOf(item);
                
                if (index < 0)
                {
                    throw new ArgumentException("Cannot remove the specified item because it was not found " +
                                                "in the specified Collection.");
                }
                RemoveAt(index);
            }
            
            /// <summary>
            /// Count drops first so the copy moves exactly the entries after index: with 5 tokens
            /// and index 1, m_count becomes 4 and tokens 2–4 move to slots 1–3.
            /// </summary>
            public void RemoveAt(int index)
            {
                ValidateIndex(index);

                m_count--;
                
                Array.Copy(m_array, index+1, m_array, index, m_count - index);
                
                Trim();
            }
            
            /// <summary>
            /// Only index is validated, and the tail after index+length is copied down over the
            /// removed span. ReScanInternal calls it with length = Count - index, which leaves
            /// nothing to copy.
            /// </summary>
            public void RemoveRange(int index, int length)
            {
                ValidateIndex(index);
                
                m_count -= length;
                Array.Copy(m_array, index+length, m_array, index, m_count - index);
                Trim();
            }
            
            public Enumerator GetEnumerator()
            {
                return new Enumerator(this);
            }
            
            /// <summary>
            /// The result keeps this collection's capacity and holds a separate copy of its live
            /// tokens.
            /// </summary>
            public TokenCollection Clone()
            {
                TokenCollection res = new TokenCollection(Capacity);
                res.AddRange(this);
                return res;
            }
            
            /// <summary>
            /// Setting clamps the value to at least Count and at least 1024, and reallocates only
            /// when the size actually changes, copying the live entries.
            /// </summary>
            public int Capacity
            {
                get { return m_array.Length; }
                set 
                {
                    if (value < m_count) value = m_count;
                    if (value < DefaultMinimumCapacity) value = DefaultMinimumCapacity;
                    if (m_array.Length == value) return;

                    Token[] newArray = new Token[value];
                    Array.Copy(m_array, 0, newArray, 0, m_count);
                    m_array = newArray;
                }
            }
            
            public void AddRange(TokenBuffer.ArrayOfTokens collection)
            {
                AddRange(collection, 0, collection.Count);
            }
            
            /// <summary>
            /// Copies straight from the source's backing array, so srcindx and length refer to its
            /// slots; ReScanInternal uses this to move a tail between collections.
            /// </summary>
            public void AddRange(TokenBuffer.ArrayOfTokens collection, int srcindx, int length)
            {
                ProvideSpaceFor(length);
                
                Array.Copy(collection.m_array, srcindx, m_array, m_count, length);
                m_count += length;
            }

            public void AddRange(Token[] array)
            {
                ProvideSpaceFor(array.Length);
                
                Array.Copy(array, 0, m_array, m_count, array.Length);
                m_count += array.Length;
            }
            
            private void ValidateIndex(int index)
            {
                ValidateIndex(index, false);
            }
            
            /// <summary>
            /// allowEqualEnd admits index == Count, the append position Insert needs; every other
            /// caller requires an existing entry.
            /// </summary>
            private void ValidateIndex(int index, bool allowEqualEnd)
            {
                int max = (allowEqualEnd) ? (m_count) : (m_count - 1);
                if (index < 0 || index > max)
                {
                    throw new ArgumentOutOfRangeException("Index was out of range.  Must be " +
                                                          "non-negative and less than the size of the collection.",
                                                          index, "Specified argument was out of the range of " +
                                                          "valid values.");
                }
            }
            
            /// <summary>
            /// Grows when count plus nItems reaches the capacity: it doubles when that is enough
            /// and otherwise jumps to the exact need. With capacity 1024 and count 1023, adding one
            /// gives 1024, which is not below 1024, so capacity becomes 2048. Adding 3000 to an
            /// empty 1024 array gives 3000.
            /// </summary>
            private void ProvideSpaceFor(int nItems)
            {
                int oldCount = m_count;
                int oldCapacity = Capacity;

                int desiredCapacity = oldCount + nItems;

                if (desiredCapacity < oldCapacity) return;

                if (desiredCapacity < oldCapacity * 2)
                    Capacity = oldCapacity * 2;
                else
                    Capacity = desiredCapacity;
            }
            
            private void Trim()
            {
            }

            #region IClonable interface implementation
            
            bool ICollection.IsSynchronized
            {
                get { return m_array.IsSynchronized; }
            }
            
            object ICollection.SyncRoot
            {
                get { return m_array.SyncRoot; }
            }

            /// <summary>
            /// The untyped overload casts, so any array other than Token[] raises
            /// InvalidCastException.
            /// </summary>
            void ICollection.CopyTo(Array array, int start)
            {
                CopyTo((Token[])array, start);
            }
            
            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
            
            object ICloneable.Clone()
            {
                return Clone();
            }
            
            #endregion IClonable interface implementation
        }
        
        /// <summary>
        /// myCachedTokens is the current token list, shared with every CachingLexer; myTmpTokens is
        /// scratch space kept between rescans to hold the old tail while relexing.
        /// </summary>
        private TokenCollection myCachedTokens = null;
        private TokenCollection myTmpTokens = null;
        private ILexerFactory myFactory;
        private ILexer myLexer;
        /// <summary>
        /// When set, the next ReScan rebuilds myBuffer from the new buffer instead of replacing the
        /// changed range in place; ReScan clears it again.
        /// </summary>
        private bool myBufferLock = false;
        /// <summary>
        /// Null until the first ReScan; until then Buffer and BufferRange come from the lexer's
        /// buffer.
        /// </summary>
        private ArrayBuffer myBuffer = null;

        /// <summary>
        /// Lexes the whole buffer once, using the lexer as the factory returns it, with no Start
        /// call.
        /// </summary>
        public TokenBuffer(ILexerFactory factory, char[] buffer)
        {
            myCachedTokens = new TokenCollection(buffer.Length/MAX);
            myFactory = factory;
            myLexer = myFactory.CreateLexer (buffer);
            SimpleReScan();
        }

        /// <summary>
        /// Lexes only the given range, starting from state 0; the cache is sized from the range
        /// length.
        /// </summary>
        public TokenBuffer(ILexerFactory factory, char[] buffer, int start, int end)
        {
            myCachedTokens = new TokenCollection((end - start)/MAX);
            myFactory = factory;
            myLexer = myFactory.CreateLexer (buffer);
            myLexer.Start(start, end, 0);
            SimpleReScan();
        }
        
        /// <summary>
        /// Relexes from the lexer's current position to the end, replacing the whole cache; a
        /// negative TokenType marks the end of input.
        /// </summary>
        private void SimpleReScan()
        {
            myCachedTokens.Clear();
            while (myLexer.TokenType >= 0)
                AddToken();
        }
        
        private void AddToken ()
        {
            myCachedTokens.Add (new Token (myLexer.TokenType, myLexer.TokenStart, myLexer.TokenEnd, myLexer.LexerState));
            myLexer.Advance ();
        }
        
        /// <summary>
        /// Applies an edit, where changedRange is in old-buffer offsets and bufferRange carries the
        /// new text, then refreshes the tokens incrementally.
        /// </summary>
        public void ReScan (TextRange changedRange, BufferRange bufferRange)
        {
            // Read before myBuffer changes, because BufferRange reflects the current buffer and
            // ReScanInternal needs the old length to align old tokens with new ones.
            int oldBuffLength = BufferRange.EndOffset;
            Logger.Assert(changedRange.StartOffset >=0 && changedRange.EndOffset >= changedRange.StartOffset && !(changedRange.EndOffset > oldBuffLength));
            if (myBufferLock || myBuffer == null)
                myBuffer = new ArrayBuffer(bufferRange.Buffer);
            else
                myBuffer.Replace(changedRange.StartOffset, changedRange.Length, bufferRange);

            myBufferLock = false;
            // A new lexer over the updated array; ReScanInternal positions it itself.
            myLexer = myFactory.CreateLexer(myBuffer.Buffer);
            ReScanInternal(changedRange, oldBuffLength);
        }

        /// <summary>
        /// Keeps the tokens before the edit, relexes from three tokens earlier, and stops as soon
        /// as a new token matches an old one, reusing the rest.
        /// </summary>
        private void ReScanInternal(TextRange changedRange, int oldBufferLength)
        {
            int startOffset = changedRange.StartOffset;
            int endOffset = changedRange.EndOffset;

            // Erasing current tokens ending with token that touches the "dirty" region
            int currToken = myCachedTokens.FindTokenAt(startOffset);
            // Falls back to the last token when no token covers startOffset, for example an edit
            // at the end of the text; an empty cache gives -1.
            if (currToken<0) currToken = myCachedTokens.Count - 1;
            
            // Too close to the start to back up three tokens and still have a preceding token to
            // resume from, so everything is relexed from offset 0; this also covers the
            // empty-cache -1.
            if (currToken <= 3) 
            {
               myLexer.Start(0, myBuffer.Length - 1, 0);
               SimpleReScan();
               return;
            }

            // Backs up three tokens and resumes at the end of the token before them, with that
            // token's saved state. For an edit inside token 10, lexing restarts at token 6's End
            // with token 6's state, and tokens from 7 on are relexed or reused.
            currToken -= 3;
            myLexer.Start(myCachedTokens[currToken-1].End, myBuffer.Length - 1, myCachedTokens[currToken-1].LexerState);

            if (myTmpTokens == null)
                myTmpTokens = new TokenCollection(myCachedTokens.Count);
            else
                myTmpTokens.Clear();
                
            // Old tokens from currToken on move to myTmpTokens, keeping their old-buffer offsets,
            // and leave the cache. currToken is then reused as an index into myTmpTokens and only
            // ever moves forward.
            myTmpTokens.AddRange(myCachedTokens, currToken, myCachedTokens.Count - currToken);
            myCachedTokens.RemoveRange(currToken, myCachedTokens.Count - currToken);
            currToken = 0;
            
            while (myLexer.TokenType >= 0)
            {
                if (currToken < myTmpTokens.Count)
                {
                    Token tokenInfo = myTmpTokens[currToken];
                    
                    // The distance from the new token to the end of the new buffer. Old tokens are
                    // compared by their distance to the end of the old buffer, since text after
                    // the edit keeps that distance.
                    int currLength = myBuffer.Length - myLexer.TokenStart;
                    bool exhausted = false;
                    
                    // Skips old tokens lying further from the end than the current new token,
                    // which the new lexing has already passed. Running out means nothing more can
                    // be reused, and the rest is plain relexing.
                    while (oldBufferLength - tokenInfo.Start > currLength)
                    {
                        currToken ++;
                        if (currToken >= myTmpTokens.Count)
                        {
                            exhausted = true;
                            break;
                        }
                        
                        tokenInfo = myTmpTokens[currToken];
                    }

                    // An old token can stand in for the new one only if it starts after the edited
                    // range, sits at the same distance from the end, and has the same type and
                    // lexer state.
                    if (!exhausted &&
                        tokenInfo.Start > endOffset && 
                        oldBufferLength - tokenInfo.Start == currLength && 
                        myLexer.TokenType == tokenInfo.Type && 
                        myLexer.LexerState == tokenInfo.LexerState )
                    {
                        // Example: old length 100, new length 105. A new token at 60 matches an
                        // old token at 55, both 45 from the end, so it and every later old token
                        // shift by +5 and are appended.
                        myTmpTokens.ShiftTokenBinding(currToken, myTmpTokens.Count - currToken, myBuffer.Length - oldBufferLength);
                        myCachedTokens.AddRange(myTmpTokens, currToken, myTmpTokens.Count - currToken);

                        return;
                    }
                }
                
                // No match yet, so the freshly lexed token is kept and lexing moves on.
                AddToken ();
            }
        }
        
        /// <summary>
        /// Prefers the edited buffer once ReScan has run.
        /// </summary>
        public char[] Buffer
        {
            get
            {
                return (myBuffer != null)?myBuffer.Buffer:myLexer.Buffer;
            }
        }
        
        public TextRange BufferRange
        {
            get 
            {
                return new TextRange(0, myBuffer == null ? myLexer.Buffer.Length : myBuffer.Length);
            }
        }
        
        /// <summary>
        /// The returned lexer reads myCachedTokens itself, not a copy, so a later ReScan changes
        /// what it sees and saved positions may then point at different tokens.
        /// </summary>
        public CachingLexer CreateLexer()
        {
            return new CachingLexer(this, myCachedTokens);
        }
    
        /// <summary>
        /// Makes the next ReScan rebuild the buffer from bufferRange.Buffer.
        /// </summary>
        public void LockBuffer()
        {
            myBufferLock = true;
        }

        /// <summary>
        /// Relexes the whole buffer from state 0 and asserts that each cached token matches in
        /// type, offsets and state, and that no tokens are left over.
        /// </summary>
        public void Validate()
        {
            ILexer newLexer = myFactory.CreateLexer( Buffer );
            newLexer.Start( BufferRange.StartOffset, BufferRange.EndOffset - 1, 0 );
            int i;
            for (i=0;i<myCachedTokens.Count;i++)
            {
                Token tokenInfo = myCachedTokens[i];
                Logger.Assert(tokenInfo.Type == newLexer.TokenType);
                Logger.Assert(tokenInfo.Start == newLexer.TokenStart);
                Logger.Assert(tokenInfo.End == newLexer.TokenEnd);
                Logger.Assert(tokenInfo.LexerState == newLexer.LexerState);
                newLexer.Advance();
            }
            Logger.Assert(newLexer.TokenType < 0);
        }
    }
            
    /// <summary>
    /// An ILexer that replays a TokenBuffer's cached tokens instead of lexing; its position is a
    /// token index.
    /// </summary>
    public class CachingLexer: ILexer
    {
        private TokenBuffer myTokenBuffer;
        private TokenBuffer.TokenCollection myTokens;
        
        private short myCachedTokenType;
        private int myCachedTokenStart;
        private int myCachedTokenEnd;
        private int myCurrCachedToken = 0;
        
        public CachingLexer(TokenBuffer buffer, TokenBuffer.TokenCollection tokens)
        {
            myTokenBuffer = buffer;
            myTokens = tokens;
            Start();    
        }
        
        /// <summary>
        /// Any index outside the collection becomes the end marker, type -1 and offsets -1, which
        /// is the same negative type the lexing loops stop on.
        /// </summary>
        private void SetCurrToken(int tokenNum)
        {
            myCurrCachedToken = tokenNum;
            if (myCurrCachedToken >= myTokens.Count || myCurrCachedToken < 0)
            {
                myCachedTokenType = -1;
                myCachedTokenStart = myCachedTokenEnd = -1;
            }
            else
            {
                TokenBuffer.Token tokenInfo = myTokens[myCurrCachedToken];
                myCachedTokenType = tokenInfo.Type;
                myCachedTokenStart = tokenInfo.Start;
                myCachedTokenEnd = tokenInfo.End;
            }
        }
        
        public short TokenType {
            get
            {
                return myCachedTokenType;
            }
        }
        
        public int TokenStart {
            get
            {
                return myCachedTokenStart;
            }
        }

        public int TokenEnd
        {
            get 
            {
                return myCachedTokenEnd;
            }
        }

        public void Advance ()
        {
            SetCurrToken(myCurrCachedToken + 1);
        }
        
        public void Start ()
        {
            SetCurrToken(0);
        }
        
        public void Start (int startOffset, int endOffset, short state)
        {
            // Positions here are token indexes, not text offsets; FindTokenAt moves to an offset
            // instead.
            throw new System.InvalidOperationException("Cannot start caching lexer from random position");
        }
        
        /// <summary>
        /// Cached states are not exposed; callers always see 0.
        /// </summary>
        public short LexerState
        {
            get
            {
                return 0;
            }
        }
        
        /// <summary>
        /// The saved state is the token index boxed as an int, which RestoreState unboxes.
        /// </summary>
        public object SaveState ()
        {
            return myCurrCachedToken;
        }
        
        public void RestoreState (object pos)
        {
            SetCurrToken((int)pos);
        }
        
        public char[] Buffer
        {
            get 
            {
                return myTokenBuffer.Buffer;
            }
        }

        /// <summary>
        /// Moves to the token covering pos. On a miss the index becomes -1, so TokenType is -1 and
        /// a following Advance lands on token 0.
        /// </summary>
        public bool FindTokenAt (int pos)
        {
            SetCurrToken(myTokens.FindTokenAt(pos));
            return TokenType >= 0;
        }

        /// <summary>
        /// A relative move by any amount; leaving 0 to Count-1 yields the end marker.
        /// </summary>
        public void Advance (int deltha)
        {
            SetCurrToken(myCurrCachedToken + deltha);
        }
    }    
}
