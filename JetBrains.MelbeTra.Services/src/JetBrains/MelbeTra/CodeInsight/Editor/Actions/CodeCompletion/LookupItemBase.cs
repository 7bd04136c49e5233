/*
 * Holds what a completion item needs to show itself and to write itself into the document: a typed
 * name, display texts, insert and replace variants of text, range and caret offset, a tail and a
 * visual replace range marker. Most getters call OnInitialize on first use, which raises
 * Initialize so handlers can fill fields lazily; setters never trigger it. Complete writes the
 * typed name over the name range, then writes the chosen text after it, places the caret, adds
 * tail text, calls OnAfterComplete and scrolls. Ranges and caret offsets stored in the item are
 * relative to the end of the typed name. User data set through PutData lets event handlers keep
 * per-item state.
 */
using System;
using System.Drawing;
using JetBrains.UI.RichText;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public abstract class LookupItemBase: IUserDataHolder, ILookupItem, IDataProvider
	{
		/// <summary>
		/// Reading goes through OnInitialize once, so a value set by an Initialize handler is
		/// already present; the getters below follow the same pattern.
		/// </summary>
		public TailType TailType
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myTailType;
			}
			set
			{
				myTailType = value;
			}
		}

		public virtual RichText DisplayName
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myDisplayName;
			}
		}

		protected NodeType NodeType
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myNodeType;
			}

			set
			{
				myNodeType = value;
			}
		}

		public TextRange ReplaceRange
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myReplaceRange;
			}

			set
			{
				myReplaceRange = value;
			}
		}

		public TextRange InsertRange
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myInsertRange;
			}
			set
			{
				myInsertRange = value;
			}
		}

		public string ReplaceText
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myReplaceText;
			}
			set
			{
				myReplaceText = value;
			}
		}

		public string InsertText
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myInsertText;
			}
			set
			{
				myInsertText = value;
			}
		}

		public int ReplaceCaretOffset
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myReplaceCaretOffset;
			}
			set
			{
				myReplaceCaretOffset = value;
			}
		}

		public int InsertCaretOffset
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myInsertCaretOffset;
			}
			set
			{
				myInsertCaretOffset = value;
			}
		}

		public IRangeMarker VisualReplaceRangeMarker
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myVisualReplaceRangeMarker;
			}
			set
			{
				myVisualReplaceRangeMarker = value;
			}
		}

		/// <summary>
		/// The image comes from the icon manager by node type. This getter reads the node type
		/// field directly, so it does not raise Initialize.
		/// </summary>
		public virtual Image Image
		{
			get
			{
				if (myImageEvaluated)
					return myImage;

				NodeType nodeType = myNodeType;
				myImage = Shell.Shell.Instance.ModelIconsManager.GetImage(nodeType, true);
				return myImage;
			}
		}

		public string TypeInName
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myTypeInName;
			}
		}

		public virtual JetBrains.UI.RichText.RichText DisplayTypeName
		{
			get
			{
				if (!myIsInitialized)
					OnInitialize();

				return myDisplayTypeName;
			}
		}
		
		public void SetDisplayName(JetBrains.UI.RichText.RichText displayName)
		{
			myDisplayName = displayName;
		}

		public void SetDisplayTypeName(JetBrains.UI.RichText.RichText displayTypeName)
		{
			myDisplayTypeName = displayTypeName;
		}

		public void SetTypeInName(String typeInName)
		{
			myTypeInName = typeInName;
		}

		/// <summary>
		/// Backs the PutData and GetData(Key) members.
		/// </summary>
		private DefaultUserDataHolderImpl myUserDataHolderImpl = new DefaultUserDataHolderImpl();

		private TailType myTailType = TailType.None;

		private JetBrains.UI.RichText.RichText myDisplayName;
		private NodeType myNodeType = NodeType.Unknown;

		/// <summary>
		/// These stay invalid until a subclass or rule sets them. Complete uses only the variant
		/// that matches the completion type.
		/// </summary>
		private TextRange myReplaceRange = TextRange.InvalidRange;
		private TextRange myInsertRange = TextRange.InvalidRange;
		private string myReplaceText = string.Empty;
		private string myInsertText = string.Empty;
		private int myReplaceCaretOffset = 0;
		private int myInsertCaretOffset = 0;
		private IRangeMarker myVisualReplaceRangeMarker = null;

		private JetBrains.UI.RichText.RichText myDisplayTypeName;
		private String myTypeInName = String.Empty;
		 
		/// <summary>
		/// Set once by OnInitialize and never cleared, so Initialize fires at most once per item.
		/// </summary>
		private bool myIsInitialized = false;
		
		private Image myImage = null;
		private bool myImageEvaluated = false;
		/// <summary>
		/// Guards BeforeEvaluateVisualReplaceRange so it fires at most once.
		/// </summary>
		private bool myReplaceRangeEvaluated = false;

		/// <summary>
		/// Is fired once, the first time the item's data is needed, to let subclasses initialize their fields.
		/// </summary>
		public event EventHandler Initialize;

		/// <summary>
		/// Is fired before the item is completed into the document.
		/// </summary>
		public event EventHandler BeforeComplete;

		/// <summary>
		/// Is fired once, before the visual replace range is evaluated for the first time.
		/// </summary>
		public event EventHandler BeforeEvaluateVisualReplaceRange;

		public LookupItemBase()
		{
		}
		
		public virtual bool Shrink()
		{
			return false;
		}

		public virtual void CancelShrink()
		{
		}

		public virtual void Complete(IEditor editor, TextRange nameRange, CompletionType completionType, string suffix)
		{
			// A nonzero result from EnsureWritable stops completion before anything changes.
			if (Shell.Shell.Instance.DocumentManager.EnsureWritable(editor.Document) != 0)
				return;
			
			// Initialization runs before BeforeComplete so its handlers see initialized fields.
			if (!myIsInitialized)
				OnInitialize();
			
			if (BeforeComplete != null)
				BeforeComplete(this, EventArgs.Empty);

			// Insert completion uses the insert data, Replace completion the replace data;
			// the range is widened to start at 0.
			TextRange insertRange = (completionType == CompletionType.Insert) ? myInsertRange : myReplaceRange;
			insertRange = new TextRange(0, insertRange.EndOffset);

			string newText = (completionType == CompletionType.Insert) ? myInsertText : myReplaceText;
			int caretOffset = (completionType == CompletionType.Insert) ? myInsertCaretOffset : myReplaceCaretOffset;

			// The suffix is dropped when the new text or the evaluated tail already begins with
			// it, so the same character is not written twice. An empty suffix stays empty because
			// every string starts with "".
			if (newText.StartsWith(suffix) || (TailType != TailType.None && EndingTailEvaluator.EvaluateTail(TailType).StartsWith(suffix)))
				suffix = "";

			// A comma is not appended here; it is written below as a Comma tail. For other
			// suffixes, a caret at the end of the text moves past the appended suffix: text
			// "Foo()" with caret 5 and suffix "." gives "Foo()." with caret 6.
			if (suffix != ",")
			{
				if (caretOffset == newText.Length)
					caretOffset += suffix.Length;

				newText += suffix;
			}

			IDocument document = editor.Document;
			string nameText = document.GetText(nameRange);
			// Trailing CR and LF characters are trimmed from the name range, so "Foo\r\n" of
			// length 5 becomes length 3 and the line break after the name is not replaced.
			int newLength = nameRange.Length;
			for(int i = nameText.Length-1; i >= 0; i--)
			{
				if (nameText[i] != '\r' && nameText[i] != '\n')
					break;

				--newLength;
			}
			if (nameRange.Length > newLength)
				nameRange = new TextRange(nameRange.StartOffset, nameRange.StartOffset + newLength);

			// Item ranges and caret offsets are relative to the end of the typed name. With the
			// name starting at 10 and typed name "Foo", an insert range 0..2 becomes 13..15 and
			// caret offset 1 becomes 14.
			insertRange = insertRange.Move(myTypeInName.Length + nameRange.StartOffset);
			caretOffset += nameRange.StartOffset + myTypeInName.Length;

			// The name is replaced first, and the range shifted above is already expressed in
			// post-replacement coordinates.
			document.ReplaceText(nameRange, myTypeInName);

			// Clamped so the replaced range never runs past the document end.
			if (insertRange.EndOffset > document.GetTextLength())
				insertRange = new TextRange(insertRange.StartOffset, document.GetTextLength());

			document.ReplaceText(insertRange, newText);

			// For "." and ";" the caret goes after the inserted text instead of to the item's
			// caret offset.
			if (suffix == "." || suffix == ";")
			{
				editor.CaretModel.MoveToOffset(insertRange.StartOffset + newText.Length);
			}
			else
			{
				editor.CaretModel.MoveToOffset(caretOffset);
			}

			// The item's tail is written right after the new text. A comma suffix adds its own
			// Comma tail at the same offset.
			if (TailType != TailType.None)
				LookupUtil.InsertTailType(editor, insertRange.StartOffset + newText.Length, TailType);
			if (suffix == ",")
				LookupUtil.InsertTailType(editor, insertRange.StartOffset + newText.Length, TailType.Comma);
			
			// nameRange now covers the typed name as written. fullRange joins it with the span of
			// inserted text, and both are passed to OnAfterComplete.
			nameRange = new TextRange(nameRange.StartOffset, nameRange.StartOffset + myTypeInName.Length);
			TextRange fullRange = nameRange.Join(new TextRange(insertRange.StartOffset, insertRange.StartOffset + myTypeInName.Length + newText.Length));
			OnAfterComplete(editor, nameRange, fullRange, newText);

			int caretColumn = editor.CaretModel.GetVisualPosition().VisualColumn;
			int left = editor.ScrollingModel.VisibleArea.TopLeftCorner.VisualColumn;
			int right = editor.ScrollingModel.VisibleArea.BottomRightCorner.VisualColumn;

			// If the caret lands right of the visible area, the view scrolls so the caret sits
			// five columns inside the right edge; caret 120 with columns 0..100 visible gives a
			// new left of 25.
			if (caretColumn > right)
			{
				int newLeft = caretColumn + 5 - (right - left);
				editor.ScrollingModel.SetHorizontalScrollPosition(newLeft);
			}

			// A dot suffix reopens completion automatically when that option is on.
			if (suffix == "." && CodeCompletionController.Instance.AutoPopupAfterDot)
				CodeCompletionController.Instance.AutoPopupCompletionAfterDot(editor);
		}

		/// <summary>
		/// Hook that runs after the text, caret and tails are in place; the default does nothing.
		/// </summary>
		protected virtual void OnAfterComplete(IEditor editor, TextRange nameRange, TextRange fullRange, string text)
		{
		}

		public virtual TextRange GetVisualReplaceRange(IEditor editor, TextRange nameRange)
		{
			// Raises BeforeEvaluateVisualReplaceRange only on the first call, so handlers can set
			// the marker before it is read.
			if (!myReplaceRangeEvaluated)
			{
				if (BeforeEvaluateVisualReplaceRange != null)
					BeforeEvaluateVisualReplaceRange(this, EventArgs.Empty);

				myReplaceRangeEvaluated = true;
			}

			// The range runs from 0 to the marker's end, the same 0-based start Complete uses. A
			// missing or invalid marker gives InvalidRange.
			if (myVisualReplaceRangeMarker != null && myVisualReplaceRangeMarker.IsValid)
				return new TextRange(0, myVisualReplaceRangeMarker.Range.EndOffset);
			
			return TextRange.InvalidRange;
		}

		/// <summary>
		/// Raises BeforeComplete without the writability check, initialization or text changes that
		/// Complete performs.
		/// </summary>
		public void ForceBeforeComplete()
		{
			if (BeforeComplete != null)
				BeforeComplete(this, EventArgs.Empty);
		}

		public void PutData<T>(Key<T> key, T val) where T : class
		{
			myUserDataHolderImpl.PutData(key, val);
		}

		public T GetData<T>(Key<T> key) where T : class
		{
			return myUserDataHolderImpl.GetData(key);
		}

		public void PutData(Key key, object val)
		{
			myUserDataHolderImpl.PutData(key, val);
		}

		public object GetData(Key key)
		{
			object val = myUserDataHolderImpl.GetData(key);
			return val;
		}

		/// <summary>
		/// Returns null by default; DeclaredElementLookupItem extends this lookup.
		/// </summary>
		public virtual object GetData(string dataID)
		{
			return null;
		}

		/// <summary>
		/// The flag is set before the handlers run, so a getter used inside a handler does not
		/// raise Initialize again.
		/// </summary>
		protected virtual void OnInitialize()
		{
			myIsInitialized = true;

			if (Initialize != null)
				Initialize(this, EventArgs.Empty);
		}
	}
}
