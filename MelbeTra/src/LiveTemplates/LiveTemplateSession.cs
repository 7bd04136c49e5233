/*
 * Runs one active live-template session in an editor. On construction it hooks the editor's key
 * presses and Escape handling, highlights the current hotspot, opens a choice lookup for it when
 * items exist, and may show a one-time hint. Tab or Enter (when no lookup is open) and Shift+Tab
 * move between hotspots inside a named command, then re-highlight and reopen the lookup;
 * completing a lookup item also advances. Escape, Finish or the template result closing all lead
 * to Detach, which unhooks everything and raises Cancelled so the owner can drop the session.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.UI.RichText;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra.LiveTemplates
{
	using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

	using JetBrains.MelbeTra.Editor.RangeMarkers;
	using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
	using JetBrains.MelbeTra.Settings;
	using JetBrains.MelbeTra.Shell;
	using JetBrains.MelbeTra.UI;
	using JetBrains.MelbeTra.UI.Fonts;

	public class LiveTemplateSession
	{
		/// <summary>
		/// Settings key: it is set true the first time the user moves forward with Tab or Enter,
		/// after which ShowHint shows nothing.
		/// </summary>
		public const string HINT_USED = "MelbeTra.LiveTemplateSession.HINT_USED";

		/// <summary>
		/// Raised from the finally block of Detach, so subscribers hear of it even if unhooking
		/// throws.
		/// </summary>
		public event EventHandler Cancelled;

		#region Fields

		private ITemplateResult myTemplateResult;
		/// <summary>
		/// The single hotspot highlight currently shown, replaced on each highlighting update.
		/// </summary>
		private IRangeHighlighter myRangeHighlighter;

		#endregion

		#region Constructors

		public LiveTemplateSession(ITemplateResult templateResult)
		{
			myTemplateResult = templateResult;

			templateResult.Context.Editor.KeyPressed += new KeyPressedEventHandler(Editor_KeyPressed);
			// Escape goes to the same handler as ordinary keys; Detach removes both registrations
			// with new delegates, which compare equal because they share target and method.
			EditorActionsManager.Instance.AddEscapeHandler(templateResult.Context.Editor, new EditorEscapeHandler(Editor_KeyPressed));

			UpdateHighlightingAndLookup();

			ShowHint();

			myTemplateResult.Closed += new EventHandler(OnTemplateResultClosed);
			myTemplateResult.HotspotUpdated += new EventHandler(OnHotspotUpdated);
		}

		#endregion

		#region Update state

		private void UpdateHighlightingAndLookup()
		{
			UpdateHighlighting(true);
		}

		private void UpdateHighlightingOnly()
		{
			UpdateHighlighting(false);
		}

		private void UpdateHighlighting(bool updateLookup)
		{
			// The old highlight is cleared first; if the current marker is null or invalid, no new
			// highlight and no lookup are added.
			RemoveHighlighter();
			IRangeMarker highlightedMarker = myTemplateResult.CurrentMarker;
			if(highlightedMarker!=null && highlightedMarker.IsValid)
			{
				IEditor editor = myTemplateResult.Context.Editor;
                myRangeHighlighter = editor.HighlightModel.AddHighlighter(highlightedMarker.Range, HighlightInfoType.TemporaryTemplateHotspot);

				if (updateLookup)
				{
					LookupItems currentLookupItems = myTemplateResult.CurrentLookupItems;
					if (currentLookupItems!=null && currentLookupItems.Items!=null)
					{
					    // CreateLookup may return null, in which case no lookup is shown for this
					    // hotspot.
					    ILookupWindow lookupWindow = LookupWindowManager.Instance.CreateLookup(myTemplateResult.Context.Editor, highlightedMarker.Range, currentLookupItems.Items);
                        if (lookupWindow != null) {
					        lookupWindow.AutocompleteCommonPrefix = false;
					        // Picking an item fires lookupWindow_ItemCompleted, which moves on to
					        // the next hotspot.
					        lookupWindow.ItemCompleted += new CompletionHandler(lookupWindow_ItemCompleted);
    					    lookupWindow.IsCaseSensitive = CodeCompletionController.Instance.CaseSensitiveCompletion;
					        lookupWindow.ShowSignatures = CodeCompletionController.Instance.ShowSignatures;
					        lookupWindow.ShowParameterInfo = CodeCompletionController.Instance.ShowSummary;
					        // When the template gives no preference manager, items are preferred
					        // by their order in the offered list.
					        lookupWindow.PreferenceManager = currentLookupItems.PreferenceManager!=null ? currentLookupItems.PreferenceManager : new LookupPreferenceManager(currentLookupItems.Items);
					        lookupWindow.IsChoiceList = true;
						    lookupWindow.DoShow();
					    }
				    }
			    }
		    }
		}

		private void ShowHint()
		{
			IEditor editor = myTemplateResult.Context.Editor;
			if (!GlobalSettingsProvider.Instance.GetBoolean(HINT_USED))
			{
				RichText richText = new RichText(Resources.ResourcesMessages.GetHintToMoveToNextField(), new RichTextParameters(FontsManager.Instance.TipFont));
				Point position = editor.GetScreenPositionFromVisualPosition(editor.CaretModel.GetVisualPosition());
				// The tip appears below-left of the caret's screen position.
				UIManager.Instance.ShowToolTip(richText, editor, position, RelativeToolTipPosition.BottomLeft);
			}
		}

		#endregion

		#region Dettach

		private void RemoveHighlighter()
		{
			if (myRangeHighlighter!=null)
			{
				myTemplateResult.Context.Editor.HighlightModel.RemoveHighlighter(myRangeHighlighter);
			}
		}

		/// <summary>
		/// Pass true when the session is ended from the editor side (Escape), so the template
		/// itself is cancelled. Finish and the Closed event pass false because the template is
		/// already ended.
		/// </summary>
		public void Detach(bool external)
		{
			try
			{
				RemoveHighlighter();
				if (external)
				{
					myTemplateResult.EndTemplate(TerminationType.Cancel);
				}
				myTemplateResult.Context.Editor.KeyPressed -= new KeyPressedEventHandler(Editor_KeyPressed);
				EditorActionsManager.Instance.RemoveEscapeHandler(myTemplateResult.Context.Editor, new EditorEscapeHandler(Editor_KeyPressed));
			}
			finally
			{
				InvokeCancelled();
			}
		}

		#endregion

		#region Move around hotspots

		private void MoveToNextHotspot()
		{
			// The move and the refresh run as one named command; finally closes it even if moving
			// throws.
			CommandProcessor.Instance.BeginCommand("Go to next hotspot");
			try
			{
                myTemplateResult.GoToNextHotspot();
				UpdateHighlightingAndLookup();
				ShowHint();
			}
			finally
			{
				CommandProcessor.Instance.EndCommand();
			}
		}

		private void MoveToPrevHotspot()
		{
            CommandProcessor.Instance.BeginCommand("Go to previous hotspot");
			try
			{
				myTemplateResult.GoToPrevHotspot();
				UpdateHighlightingAndLookup();
				ShowHint();
			}
			finally
			{
                CommandProcessor.Instance.EndCommand();
			}
		}

		#endregion

		#region Event handlers

		private void Editor_KeyPressed(object sender, KeyPressedEventArgs e)
		{
			if (!e.IsChar)
			{
				Keys key = e.Key;
				// Tab and Enter advance only while no lookup window is open, leaving those keys to
				// the lookup otherwise.
				if (key==Keys.Tab || key == Keys.Enter)
				{
                    if (LookupWindowManager.Instance.CurrentLookupWindow == null)
				    {
						GlobalSettingsProvider.Instance.SetBoolean(HINT_USED, true);
						MoveToNextHotspot();
						e.Handled = true;
					}
				}
				// The key value includes modifiers, so plain Tab never matches here and Shift+Tab
				// never matches the Tab check above.
				if (key == (Keys.Tab | Keys.Shift))
				{
					MoveToPrevHotspot();
					e.Handled = true;
				}
				if (key==Keys.Escape)
				{
					Detach(true);
					e.Handled = true;
				}
			}
		}

		private void InvokeCancelled()
		{
			if(Cancelled!=null)
			{
				Cancelled(this, System.EventArgs.Empty);
			}
		}

		#endregion

		#region Finish

		public void Finish()
		{
			// Accepts the template first, then detaches with false so it is not cancelled as well.
			myTemplateResult.EndTemplate(TerminationType.Accept);
			Detach(false);
		}

		#endregion

		#region Event handlers

		private void OnTemplateResultClosed(object sender, System.EventArgs e)
		{
			Detach(false);
		}

		private void OnHotspotUpdated(object sender, System.EventArgs e)
		{
			// Edits inside a hotspot refresh only the highlight and do not reopen the lookup.
			UpdateHighlightingOnly();
		}

        private void lookupWindow_ItemCompleted(object sender, ILookupItem lookupItem, string suffix, CompletionType completionType)
        {
            MoveToNextHotspot();
        }

		#endregion
        
		#region Nested type: LookupPreferenceManager

		private class LookupPreferenceManager : IPreferenceManager
		{
            System.Collections.ArrayList myLookupItems;

            public LookupPreferenceManager (System.Collections.IList lookupItems)
            {
                // The list is copied, so later changes to the caller's list do not change the
                // preference order.
                myLookupItems = new System.Collections.ArrayList(lookupItems);
            }

            /// <summary>
            /// Returns the given item that appears earliest in the stored list; starting at Count
            /// means an empty list yields null. Example: stored [a, b, c], items [c, b], index 1,
            /// returns b.
            /// </summary>
            public ILookupItem GetBestPreferredItem (System.Collections.IList items)
            {
                int index = myLookupItems.Count;
                foreach (ILookupItem item in items)
                {
                    int _index = myLookupItems.IndexOf(item);
                    if (_index < index)
                        index = _index;
                }
                if (index < myLookupItems.Count)
                    return (ILookupItem) myLookupItems [index];

                return null;
            }
        }

		#endregion
	}
}
