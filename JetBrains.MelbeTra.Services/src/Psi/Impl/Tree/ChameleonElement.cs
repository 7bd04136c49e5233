/*
 * A leaf holding unparsed source text that can later be turned into a subtree. Parse() builds a C#
 * block: inside a file that has a token buffer it reuses the file's caching lexer through
 * ChameleonRangeLexer, which reports that lexer's tokens shifted into this leaf's own buffer
 * coordinates; otherwise it lexes the leaf's buffer range from scratch. The overload that takes a
 * delegate instead parses with the language service for the element's node type and lets the
 * caller choose which construct to parse.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using System;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.ProjectModel;
    using Tree;
    using JetBrains.MelbeTra.Parsing;
    using JetBrains.MelbeTra.Lexing;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

    public class ChameleonElement : LeafElement
    {
        private const short ChameleonElementType = 136;
        private const short LBraceTokenType = 91;

        public ChameleonElement(char[] buffer, int startOffset, int endOffset) : base(ChameleonElementType, buffer, startOffset, endOffset)
        {
        }

        /// <summary>
        /// The unparsed text of a construct of another language, whose parser the caller names.
        /// </summary>
        public ChameleonElement(NodeType type, char[] buffer, int startOffset, int endOffset) : base(type, buffer, startOffset, endOffset)
        {
        }

        /// <summary>
        /// Receives a parser over the element's text and returns the root of what it parsed, which
        /// Parse casts to CompositeElement.
        /// </summary>
        public delegate ITreeNode ParseChameleonElement(IParser parser);

        /// <summary>
        /// Parses the text with the parser of the element's language; parse picks the construct.
        /// </summary>
        public CompositeElement Parse(ParseChameleonElement parse)
        {
            LanguageService service = LanguageService.GetLanguageService(type.LanguageType);
            // The text is copied out, so the parser works on positions starting at zero.
            char[] text = GetText().ToCharArray();
            return (CompositeElement) parse(service.CreateParser(service.CreateCachingLexer(text)));
        }


        /// <summary>
        /// Adapts the file-wide caching lexer to one leaf's buffer: tokens outside myRangeInLexer
        /// read as type, start and end -1, and tokens inside have their positions shifted by
        /// myDelta.
        /// </summary>
        private class ChameleonRangeLexer : ILexer
        {
            private CachingLexer myLexer;
            private TextRange myRangeInLexer;
            private TextRange myRangeInBuffer;
            private char[] myBuffer;
            /// <summary>
            /// Difference between buffer and lexer coordinates; for example, range 100..120 in the
            /// lexer and 4..24 in the buffer give a delta of -96, so a token at lexer offset 100
            /// reports start 4.
            /// </summary>
            private int myDelta;

            private object myStartPosition;
            private short myTokenType;
            private int myTokenStart;
            private int myTokenEnd;

            private void Cache()
            {
                // A token counts as inside if it overlaps the range at all; a negative type from
                // the underlying lexer also ends the stream.
                if (myLexer.TokenType < 0 || myLexer.TokenStart >= myRangeInLexer.EndOffset || myLexer.TokenEnd <= myRangeInLexer.StartOffset)
                {
                    myTokenType = -1;
                    myTokenStart = -1;
                    myTokenEnd = -1;
                    return;
                }

                myTokenType = myLexer.TokenType;
                myTokenStart = myLexer.TokenStart + myDelta;
                myTokenEnd = myLexer.TokenEnd + myDelta;
            }

            public ChameleonRangeLexer(CachingLexer lexer, TextRange rangeLexer, TextRange rangeBuffer, char[] buffer)
            {
                myLexer = lexer;
                myRangeInLexer = rangeLexer;
                myRangeInBuffer = rangeBuffer;
                myBuffer = buffer;
                myDelta = myRangeInBuffer.StartOffset - myRangeInLexer.StartOffset;

                // The range must begin at an LBraceTokenType token; if it doesn't, the assertion
                // message records where the leaf's text actually occurs in the lexer buffer, and
                // construction goes on anyway.
                if (!myLexer.FindTokenAt(myRangeInLexer.StartOffset) || myLexer.TokenType != LBraceTokenType)
                {
                    int index = new string(lexer.Buffer).IndexOf(new string(buffer, myRangeInBuffer.StartOffset, myRangeInBuffer.Length));
                    Logger.Assert(false, "ChameleonRangeLexer syncronization failed! RangeInLexer:" + myRangeInLexer + " RangeInBuffer:" + myRangeInBuffer + " Lexer buffer length:" + lexer.Buffer.Length + " Actual IndexOf:" + index);
                }
                    
                // Start() with no arguments rewinds to this saved position rather than to the
                // start of the lexer's buffer.
                myStartPosition = myLexer.SaveState();
                Cache();
            }

            public void Start()
            {
                myLexer.RestoreState(myStartPosition);
                Cache();
            }

            public void Start(int startOffset, int endOffset, short state)
            {
                // Offsets given in buffer coordinates are converted back to lexer coordinates.
                myLexer.Start(startOffset - myDelta, endOffset - myDelta, state);
                Cache();
            }

            public void Advance()
            {
                myLexer.Advance();
                Cache();
            }

            /// <summary>
            /// Saved and restored states belong to the underlying lexer and are in its coordinates.
            /// </summary>
            public object SaveState()
            {
                return myLexer.SaveState();
            }

            public void RestoreState(object pos)
            {
                myLexer.RestoreState(pos);
                Cache();
            }

            public short LexerState
            {
                get
                {
                    return myLexer.LexerState;
                }
            }

            public short TokenType
            {
                get
                {
                    return myTokenType;
                }
            }

            public int TokenStart
            {
                get
                {
                    return myTokenStart;
                }
            }

            public int TokenEnd
            {
                get
                {
                    return myTokenEnd;
                }
            }

            public char[] Buffer
            {
                get
                {
                    return myBuffer;
                }
            }
        }

        public CompositeElement Parse()
        {
            // Locking the file element serializes use of the shared caching lexer, whose position
            // the range lexer moves.
            FileElement fileElement = GetContainingFile() as FileElement;
            if (fileElement != null && fileElement.TokenBuffer != null)
            {
                lock (fileElement)
                {
                    ILexer lexer = new ChameleonRangeLexer(fileElement.CachingLexer, GetRange(), new TextRange(Offset, Offset + Length), Buffer);
                    return new CSharpParser(lexer).ParseBlock() as CompositeElement;
                }
            }
            else
            {
                ILexer lexer = new TokenBuffer(LanguageService.GetLanguageService(LanguageType.CSHARP), Buffer, Offset, Offset + Length - 1).CreateLexer();
                return new CSharpParser(lexer).ParseBlock() as CompositeElement;
            }
        }
    }
}
