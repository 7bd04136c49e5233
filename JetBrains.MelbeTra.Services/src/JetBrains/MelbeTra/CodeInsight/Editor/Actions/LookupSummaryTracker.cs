/*
 * Shows a documentation tip beside a code completion lookup for the item the user is on, and keeps
 * it in step as the selection and the item list change. The constructor subscribes to the lookup's
 * events and shows a tip at once. Selection changes and list refreshes reschedule the tip on a
 * shared alarm, cancelling any pending request first so only the latest one waits. Items that
 * offer invocables go to the parameter info popup instead of a tip. Closing the lookup, or Escape
 * when enabled, unhooks the selection and close handlers and hides the current tip.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.MelbeTra.UI.TipWindows;
using System;

using System.Collections;
using System.Drawing;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using System.Xml;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public class LookupSummaryTracker
	{

		ILookupWindow myLookupWindow;
	
		/// <summary>
		/// When true, Escape in the host editor detaches the tracker; set once by the constructor.
		/// </summary>
		bool myHideByEscape;
		/// <summary>
		/// The tip last shown by the static overload; null when the item had no tip or went to the
		/// parameter info popup.
		/// </summary>
		IPopupWindow myPopupWindow;
		const int UPDATE_INTERVAL_ON_ESCAPE = 2000;
		const int UPDATE_INTERVAL_ON_FOCUS = 500;
		Alarm myAlarm = new Alarm();
	
		/// <summary>
		/// Set on a list refresh so the selection change that follows is ignored and the longer
		/// refresh delay is not replaced by the shorter focus delay.
		/// </summary>
		bool myIsExpectedUpdate = false;
	
		
		/// <summary>
		/// Formats the tip heading with the qualified name, the element kind, the type before the
		/// name and qualified type names.
		/// </summary>
		static DeclaredElementPresenter ourPresenter;

		
		static LookupSummaryTracker()
		{
			ourPresenter = new DeclaredElementPresenter();
			ourPresenter.ShowName = NameStyle.QUALIFIED;
			ourPresenter.ShowEntityKind = EntityKindForm.NORMAL;
			ourPresenter.ShowType = TypeStyle.BEFORE;
			ourPresenter.ShowTypesQualified = true;
		}
		
		
		public LookupSummaryTracker(ILookupWindow lookupWindow, bool hideByEscape)
		{
			this.myLookupWindow = lookupWindow;
		
			lookupWindow.CurrentItemChanged += new EventHandler(ItemChanged);
			lookupWindow.BeforeWindowClosed += new EventHandler(WindowClosed);
			lookupWindow.BeforeItemsShow += new ItemsHandler(BeforeItemsShow);
		
			myHideByEscape = hideByEscape;
			if (myHideByEscape)
			{
				EditorActionsManager.Instance.AddEscapeHandler(myLookupWindow.HostEditor, new EditorEscapeHandler(EscapePressed));
			}
			// Shows the tip for the item current at creation, without waiting for a selection
			// change.
			ShowParameterInfo();
		}

		void BeforeItemsShow(object sender, IList items)
		{
			myAlarm.CancelAllRequests();
			// A refresh waits 2000, against 500 for a plain selection change.
			myAlarm.AddRequest(new AlarmRequest(ShowParameterInfo), UPDATE_INTERVAL_ON_ESCAPE);
			myIsExpectedUpdate = true;
		}

		void EscapePressed(object sender, KeyPressedEventArgs e)
		{
			Detach();
		}

		void WindowClosed(object sender, EventArgs e)
		{
			myAlarm.CancelAllRequests();
			// A new delegate over the same method and target compares equal to the registered one,
			// so this removes it.
			EditorActionsManager.Instance.RemoveEscapeHandler(myLookupWindow.HostEditor, new EditorEscapeHandler(EscapePressed));
			Detach();
		}

		void Detach()
		{
			this.myLookupWindow.CurrentItemChanged -= new EventHandler(this.ItemChanged);
			this.myLookupWindow.BeforeWindowClosed -= new EventHandler(this.WindowClosed);
			if (myPopupWindow != null)
			{
				myPopupWindow.HideWindow();
			}
		}
	
		void ItemChanged(object sender, EventArgs e)
		{
			if (myLookupWindow.CurrentItem== null )
			{
				return;
			}
			// Consumes the flag set by BeforeItemsShow, so the first non-null selection after a
			// refresh keeps the pending refresh request.
			if (myIsExpectedUpdate)
			{
				myIsExpectedUpdate= false;
				return;
			}
			myAlarm.CancelAllRequests();
			myAlarm.AddRequest(new AlarmRequest(ShowParameterInfo), UPDATE_INTERVAL_ON_FOCUS);
		}
		
		void ShowParameterInfo()
		{
			myPopupWindow = ShowParameterInfo(myLookupWindow);
		}

		/// <summary>
		/// Returns the shown tip, or null when the item went to the parameter info popup or any
		/// link from item to declared element is missing.
		/// </summary>
		public static IPopupWindow ShowParameterInfo(ILookupWindow window)
		{
			if (window.CurrentItem is IParameterInfoProvider)
			{
				IParameterInfoProvider provider = (IParameterInfoProvider) window.CurrentItem;
				if (provider.Invocables != null)
				{
					ParameterInfoPopupController.Instance.PopupParameterInfo(window);
					return null;
				}
			}
			IDeclaredElementLookupItem lookupItem = window.CurrentItem as IDeclaredElementLookupItem;
			if (lookupItem != null)
			{
				IDeclaredElementInfo info = lookupItem.ElementInfo;
				if (info != null)
				{
					PsiManager manager = info.GetManager();
					if (manager != null)
					{
						// Documents are committed before the element is fetched, so it comes from
						// committed documents.
						manager.CommitAllDocuments();
						IDeclaredElement declared = info.GetDeclaredElement();
						if (declared != null)
						{
							//documentation
							XmlNode xml= declared.GetXMLDescriptionSummary(true);
							RichTextTipPainter textTip = new RichTextTipPainter();
							RichTextBlock richTextBlock = new RichTextBlock(new RichTextBlockParameters(1));
							string text = ourPresenter.Format(declared);
							text = StringUtil.Capitalize(text);

							JetBrains.UI.RichText.RichText richText = new JetBrains.UI.RichText.RichText(text, new RichTextParameters(FontsManager.Instance.TipFont));
							richText.SetColors(SystemColors.InfoText, Color.Transparent);
							richTextBlock.AddLine(richText);
							// Elements without XML documentation get only the heading line;
							// documentation lines are switched to the tip font to match it.
							if (xml != null)
							{
								RichTextBlock documentation = Psi.Impl.XMLDocUtil.RichTextPresenter(xml);
								foreach (JetBrains.UI.RichText.RichText line in documentation.Lines)
								{
									line.Parameters.Font = FontsManager.Instance.TipFont;
								}
								richTextBlock.AddLines(documentation);
							}
							textTip.RichTextBlock = richTextBlock;
							TipControl documenation = new TipControl(textTip);
							// The tip sits right of the lookup, or left where the right lacks room, and hides once
							// the selection changes.
							IPopupWindow window2 = PopupWindowManager.Instance.ShowPopupWindow(documenation, new LookupPositionProvider(new LookupView(window), RelativeLookupPosition.Right | RelativeLookupPosition.Choose), HideFlags.SelectionChanged);
							window2.Show();
							return window2;
						}
					}
				}
			}
			return null;
		}
	}
}
