/*
 * Expands one snippet's text into the editor and turns its $name$ markers into hotspots and
 * positions. Init cuts any selection, inserts the text with CRLF line endings and scans it for
 * markers. It uses range markers so offsets stay correct while text is replaced, deleted and
 * reformatted. Field names become hotspots, each gathering every occurrence, while END, SELECTION,
 * SELSTART and SELEND set the caret target, the paste point for the cut selection and the final
 * selection. Finalize reads the two stored markers to place the caret or the selection once the
 * snippet ends.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public class TemplateTemplateResultContext : ITemplateResultContext
	{
		private ITemplate myTemplate;

	  public ITemplate Template
	  {
	    get
	    {
	      return myTemplate;
	    }
	  }

		/// <summary>
		/// Set at the end of Init. It marks where the caret goes when no final selection exists.
		/// </summary>
		private IRangeMarker myEndRangeMarker;
		/// <summary>
		/// Stays null unless the text contains both $SELSTART$ and $SELEND$.
		/// </summary>
		private IRangeMarker mySelectionRangeMarker = null;

		public TemplateTemplateResultContext(ITemplate template)
		{
			myTemplate = template;
		}

		#region ITemplateResultHandlerInstance Members

		public TemplateField[] Fields
		{
			get { return myTemplate.Fields; }
		}

		/// <summary>
		/// Only Finished and Terminated move anything. The selection span wins over the end
		/// position, and a marker that is no longer valid is skipped.
		/// </summary>
		public void Finalize(ITemplateContext context, TerminationType terminationType)
		{
			if (terminationType == TerminationType.Finished || terminationType == TerminationType.Terminated)
			{
				if (mySelectionRangeMarker != null && mySelectionRangeMarker.IsValid)
				{
					context.Editor.SelectionModel.SelectText(mySelectionRangeMarker.Range);
				} else if (myEndRangeMarker != null && myEndRangeMarker.IsValid)
				{
					context.Editor.CaretModel.MoveToOffset(myEndRangeMarker.Range.StartOffset);
				}
			}
		}

		#endregion

		#region TemplateTemplateResultContext Init

		public void Init(ITemplateContext templateContext, TemplateResult templateResult)
		{
			TextRange selectedText = templateContext.Editor.SelectionModel.GetSelection();
			IDocument document = templateContext.Editor.Document;
			document.GetCoordsByOffset(selectedText.EndOffset);

			String selectedString = "";
			// A non-empty selection is cut, and the snippet is inserted where the selection
			// started. The cut text is kept for $SELECTION$.
			if (selectedText.Length > 0)
			{
				selectedString = templateContext.Editor.Document.GetText(selectedText);
				templateContext.Editor.Document.DeleteText(selectedText);
				templateContext.StartOffset = selectedText.StartOffset;
			}

			IRangeMarker wholeRangeMarker = null;
			IRangeMarker selectionRangeMarker = null;

			ArrayList variables = new ArrayList();
			IRangeMarker endRangeMarker = null;
			string text = myTemplate.Text;
			// CRLF is first reduced to LF so the second step does not double it. Example:
			// "a\r\nb\nc" becomes "a\nb\nc" and then "a\r\nb\r\nc".
			text = text.Replace("\r\n", "\n").Replace("\n", "\r\n");
			templateContext.Editor.Document.InsertText(templateContext.StartOffset, text);
			wholeRangeMarker = templateContext.Editor.Document.CreateRangeMarker(new TextRange(templateContext.StartOffset, templateContext.StartOffset + text.Length));

			// Matching runs on the normalized inserted text, so StartOffset plus match.Index is a
			// document offset. Example: with StartOffset 100 and "$END$" at index 4, the range is
			// 104..109.
			MatchCollection matchCollection = VARIABLE_REGEX.Matches(text);
			int endOffset = -1;
			ArrayList removeRanges = new ArrayList();

			IRangeMarker selStartRangeMarker = null;
			IRangeMarker selEndRangeMarker = null;

			foreach (Match match in matchCollection)
			{
				Group group = match.Groups["Variable"];
				String variable = group.Value;
				TextRange matchRange = new TextRange(templateContext.StartOffset + match.Index, templateContext.StartOffset + match.Index + match.Length);
				// A name that is a field of the snippet wins over the reserved names. A name that
				// is neither stays in the text as literal text.
				TemplateField templateField = TemplateUtil.GetFieldByName(this, variable);
				if (templateField != null)
				{
					Hotspot newVariable = null;
					// One Hotspot per field name; repeated occurrences become extra ranges of the
					// same hotspot.
					foreach (Hotspot variableInstance in variables)
					{
						if (variableInstance.Field.Name.Equals(variable))
						{
							newVariable = variableInstance;
							break;
						}
					}
					if (newVariable == null)
					{
						newVariable = new Hotspot(templateField, templateContext, templateResult);
						variables.Add(newVariable);
					}

					newVariable.AddRange(matchRange);
				}
				else if (variable == "END")
				{
					// A zero-width marker keeps the END position, and the marker text is queued
					// for deletion. If END appears more than once, the last occurrence wins.
					endOffset = matchRange.StartOffset;
					endRangeMarker = templateContext.Editor.Document.CreateRangeMarker(new TextRange(endOffset));
					IRangeMarker matchRangeMarker = templateContext.Editor.Document.CreateRangeMarker(matchRange);
					removeRanges.Add(matchRangeMarker);
				}
				else if (variable == "SELECTION")
				{
					// Greedy on both sides so the marker keeps covering the cut selection after
					// ReplaceText puts it there.
					selectionRangeMarker = templateContext.Editor.Document.CreateRangeMarker(matchRange);
					selectionRangeMarker.IsGreedyToLeft = true;
					selectionRangeMarker.IsGreedyToRight = true;
				}
				else if (variable == "SELSTART")
				{
					selStartRangeMarker = templateContext.Editor.Document.CreateRangeMarker(new TextRange(matchRange.StartOffset));
					IRangeMarker matchRangeMarker = templateContext.Editor.Document.CreateRangeMarker(matchRange);
					removeRanges.Add(matchRangeMarker);
				}
				else if (variable == "SELEND")
				{
					selEndRangeMarker = templateContext.Editor.Document.CreateRangeMarker(new TextRange(matchRange.StartOffset));
					IRangeMarker matchRangeMarker = templateContext.Editor.Document.CreateRangeMarker(matchRange);
					removeRanges.Add(matchRangeMarker);
				}
			}

			// Built from markers rather than raw offsets, so the span still fits after the queued
			// marker texts are deleted.
			if (selStartRangeMarker != null && selEndRangeMarker != null)
			{
				mySelectionRangeMarker = templateContext.Editor.Document.CreateRangeMarker(new TextRange(selStartRangeMarker.Range.StartOffset, selEndRangeMarker.Range.EndOffset));
			}

			if (selectionRangeMarker != null)
			{
				// An empty selection gives an empty string here, so $SELECTION$ simply disappears.
				templateContext.Editor.Document.ReplaceText(selectionRangeMarker.Range, selectedString);
			}

			//remove all SELSTART, SELEND and END
			foreach (IRangeMarker matchRangeMarker in removeRanges)
			{
				// Deletion goes through markers after all markers exist, so earlier deletions do
				// not shift later ranges out of place.
				templateContext.Editor.Document.DeleteText(matchRangeMarker.Range);
			}

			if (endRangeMarker == null)
			{
				// Without $END$, the caret target is the end of the inserted text.
				endRangeMarker = templateContext.Editor.Document.CreateRangeMarker(new TextRange(wholeRangeMarker.Range.EndOffset));
			}

			//we set hotspot of this template result
			templateResult.SetHotspots((Hotspot[]) variables.ToArray(typeof (Hotspot)));
			// Initialize hotspots
			foreach (Hotspot hotspot in variables)
			{
				hotspot.Initialize();
			}

			// If the end position lies inside the text, a placeholder "a" is inserted there. Real
			// text then holds that position while the range is reformatted, and the placeholder is
			// deleted afterwards.
			bool endsAtTheEnd = endRangeMarker.Range.EndOffset == wholeRangeMarker.Range.EndOffset;
			if (!endsAtTheEnd)
			{
				templateContext.Editor.Document.InsertText(endRangeMarker.Range.StartOffset, "a");
				endRangeMarker = templateContext.Editor.Document.CreateRangeMarker(new TextRange(endRangeMarker.Range.StartOffset, endRangeMarker.Range.StartOffset + 1));
			}

			foreach (Hotspot hotspot in variables)
			{
				// Hotspots stay frozen only while formatting and shortening run, and they are
				// evaluated only after unfreezing.
				hotspot.Freeze();
			}

			ReformatAndShorten(templateContext, wholeRangeMarker, selectionRangeMarker);

			foreach (Hotspot hotspot in variables)
			{
				hotspot.UnFreeze();
			}

			if (!endsAtTheEnd)
			{
				templateContext.Editor.Document.DeleteText(endRangeMarker.Range);
			}
			else
			{
				// The end marker is rebuilt at the end of the whole range because formatting may
				// have changed its length.
				endRangeMarker = document.CreateRangeMarker(new TextRange(wholeRangeMarker.Range.EndOffset));
			}

			foreach (Hotspot hotspot in variables)
			{
				hotspot.Evaluate();
			}

			this.myEndRangeMarker = endRangeMarker;
		}

	  /// <summary>
	  /// Matches a dollar-delimited run of word characters, capturing the name. Example: "$VAR1$"
	  /// yields VAR1, while "$a b$" does not match.
	  /// </summary>
	  public static readonly Regex VARIABLE_REGEX = new Regex(@"\$(?<Variable>(\w)+)\$", RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.Multiline);
		/// <summary>
		/// The four names Init treats specially when no field of that name exists.
		/// </summary>
		public static readonly string[] RESERVED_NAMES = new string[] {"END", "SELSTART", "SELEND", "SELECTION"};

		/// <summary>
		/// Commits documents first so the syntax tree matches the inserted text. With reformatting
		/// on, a pasted selection is only re-indented while the text around it is formatted. With
		/// reformatting off, the whole range is only indented. References are always shortened over
		/// the whole range.
		/// </summary>
		private void ReformatAndShorten(ITemplateContext templateContext, IRangeMarker wholeRangeMarker, IRangeMarker selectionRangeMarker)
		{
			IDocument document = templateContext.Editor.Document;
			//Code formatting
      PsiManager.GetInstance(document.ProjectItem.GetSolution()).CommitAllDocuments();
			if (myTemplate.Reformat)
			{
				if (selectionRangeMarker == null || !selectionRangeMarker.IsValid)
				{
					CodeFormatter.Format(document, wholeRangeMarker.Range, CodeFormatter.SOFT_PROFILE);
				}
				else
				{
					TextRange range1 = new TextRange(wholeRangeMarker.Range.StartOffset, selectionRangeMarker.Range.StartOffset);
					CodeFormatter.Format(document, range1, CodeFormatter.SOFT_PROFILE);

					TextRange range2 = new TextRange(selectionRangeMarker.Range.EndOffset, wholeRangeMarker.Range.EndOffset);
					CodeFormatter.Format(document, range2, CodeFormatter.SOFT_PROFILE);

					CodeFormatter.Indent(document, selectionRangeMarker.Range);
				}
			}
			else
			{
				CodeFormatter.Indent(document, wholeRangeMarker.Range);
			}

      ReferenceUtil.ShortenReferences(document, wholeRangeMarker.Range);
		}

		#endregion
	}
}
