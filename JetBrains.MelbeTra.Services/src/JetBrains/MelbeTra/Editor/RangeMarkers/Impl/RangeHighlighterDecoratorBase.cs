/*
 * The decorator forwards every IRangeHighlighterImpl member to one wrapped highlighter, so a
 * subclass overrides only what it changes. RightGutterLineTextDecorator, for example, replaces
 * RightGutterText and inherits the rest.
 */
using System;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor.RangeMarkers.Impl
{
	/// <summary>
	/// Base decorator class for IRangeHighlighters
	/// </summary>
	public class RangeHighlighterDecoratorBase : IRangeHighlighterImpl
	{
        internal IRangeHighlighterImpl myUnderlyingHighlighter;

		public RangeHighlighterDecoratorBase( IRangeHighlighter undelyingHighlighter )
		{
            // The explicit cast throws InvalidCastException if the argument does not implement
            // IRangeHighlighterImpl. A null argument is stored as null, and every later member
            // call then throws NullReferenceException.
            myUnderlyingHighlighter = (IRangeHighlighterImpl)undelyingHighlighter;
		}

        #region implementation of base interfaces

        public virtual HighlightInfoType HighlightInfoType
        {
            get { return myUnderlyingHighlighter.HighlightInfoType; }
        }

        public virtual string ToolTipText
        {
            get { return myUnderlyingHighlighter.ToolTipText; }
        }

        public virtual string RightGutterText
        {
            get { return myUnderlyingHighlighter.RightGutterText; }
        }

        /// <summary>
        /// Range, Document, Key, Invalidate and the generic data methods are not virtual, so
        /// subclasses cannot change them.
        /// </summary>
        public TextRange Range
        {
            get { return myUnderlyingHighlighter.Range; }
        }

        public IDocument Document
        {
            get { return myUnderlyingHighlighter.Document; }
        }

        public virtual bool IsValid
        {
            get { return myUnderlyingHighlighter.IsValid; }
        }

        public virtual bool IsGreedyToLeft
        {
            get { return myUnderlyingHighlighter.IsGreedyToLeft; }
            set { myUnderlyingHighlighter.IsGreedyToLeft = value; }
        }

        public virtual bool IsGreedyToRight
        {
            get { return myUnderlyingHighlighter.IsGreedyToRight; }
            set { myUnderlyingHighlighter.IsGreedyToRight = value; }
        }

        public Key Key
        {
            get { return myUnderlyingHighlighter.Key; }
            set { myUnderlyingHighlighter.Key = value; }
        }

        public void Invalidate()
        {
            myUnderlyingHighlighter.Invalidate();
        }

        /// <summary>
        /// Overriding the virtual Key-based GetData or PutData does not affect these generic
        /// overloads, which still go straight to the wrapped highlighter.
        /// </summary>
        public void PutData<T>(Key<T> key, T val) where T : class
        {
            myUnderlyingHighlighter.PutData(key, val);
        }

        public T GetData<T>(Key<T> key) where T : class
        {
            return myUnderlyingHighlighter.GetData(key);
        }

        public virtual object GetData( Key key )
        {
            return myUnderlyingHighlighter.GetData( key );
        }

        public virtual void PutData( Key key, object val )
        {
            myUnderlyingHighlighter.PutData( key, val );
        }

        #endregion
	}
}
