/*
 * Opens a lookup popup of insert-kind live templates at the caret and expands the template the
 * user picks. Execute takes the possible template prefix before the caret and opens the lookup
 * over the range from caret minus prefix length up to the caret. Each item writes its abbreviation
 * over that range, and TemplateCompletionHandler then has the live templates controller run the
 * template in the same editor.
 */
namespace MelbeTra
{
	using System;
	using System.Collections;
	using System.Drawing;
	using JetBrains.MelbeTra.Actions;
	using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
	using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
	using JetBrains.MelbeTra.Editor;
	using JetBrains.MelbeTra.Resources;
	using JetBrains.MelbeTra.UI;
	using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
	using JetBrains.MelbeTra.Util;
	using JetBrains.UI.RichText;

    public class InsertLiveTemplateAction : JetBrains.MelbeTra.Actions.Action
    {
		public InsertLiveTemplateAction()
		{
		}

		public override string Description
		{
			get
			{
				return Messages.GetMessage("IDS_ACTION_INSERTLIVETEMPLATE");
			}
		}

		public override void Execute(IDataContext invocationContext)
		{
			IEditor editor = (IEditor) invocationContext.GetData("editor");
			if (editor == null)
			{
				return;
			}

			// Virtual space is filled up to the caret here and again before the caret offset is
			// read, so the range below is built from the offset after filling.
			editor.FillVirtualSpaceUntilCaret();
			ILookupItem[] items = GetLookupItems(editor);
			string prefix = TemplateManager.Instance.GetPossiblePrefix(editor);
			editor.FillVirtualSpaceUntilCaret();
			int caret = editor.CaretModel.GetOffset();
			// With the caret at 120 and the prefix "fo", the range is 118 to 120, which is the
			// text the lookup replaces.
			ILookupWindow window = LookupWindowManager.Instance.CreateLookup(editor, new TextRange(caret - prefix.Length, caret), items);

			// CreateLookup may return null, in which case no popup is shown and no handler is
			// attached.
			if (window != null)
			{
				TemplateCompletionHandler handler = new TemplateCompletionHandler(editor);

				window.IsCaseSensitive       = true;
				window.ShowSignatures        = false;
				window.ShowParameterInfo     = false;
				window.StrongPrefix          = false;
				window.LeftAlignTypes        = true;

				// The handler keeps this editor, so the expansion runs in the editor where the
				// lookup was opened.
				window.ItemCompleted        += new CompletionHandler(handler.ItemCompleted);
				window.DoShow();
			}
		}
		
		/// <summary>
		/// Keeps only templates of kind Insert, in the order TemplateManager returns them.
		/// </summary>
		private ILookupItem[] GetLookupItems(IEditor editor)
		{
			ITemplate[] list = TemplateManager.Instance.GetTemplates(editor);
			ArrayList result = new ArrayList();
			for (int i = 0; i < list.Length; i++)
			{
				if (list[i].Kind == TemplateKind.Insert)
				{
					result.Add(new TemplateLookupItem(list[i]));
				}
			}
			return (ILookupItem[]) result.ToArray(typeof (ILookupItem));
		}

		public override bool IsAvailable(IDataContext context)
		{
			IEditor editor = (IEditor) context.GetData("editor");
			return editor != null;
		}

		private class TemplateLookupItem : ILookupItem
		{
			private ITemplate  myTemplate;
			private RichText   myDisplayName;
			private RichText   myTypeName;

			public ITemplate Template
			{
				get
				{
					return this.myTemplate;
				}
			}

			public TemplateLookupItem(ITemplate template)
			{
				this.myTemplate    = template;
				// The whole abbreviation is emphasized, and the description fills the type column.
				this.myDisplayName = LookupUtil.FormatLookupString(template.Abbreviation);
				LookupUtil.AddEmphasize(myDisplayName, new TextRange(0, template.Abbreviation.Length));

				this.myTypeName    = LookupUtil.FormatLookupString(template.Description);
			}

			public void Complete(IEditor editor, TextRange nameRange, CompletionType completionType, string suffix)
			{
				// Writes the full abbreviation over the typed prefix and ignores the completion
				// type and suffix.
				editor.Document.ReplaceText(nameRange, this.myTemplate.Abbreviation);
			}

			public TextRange GetVisualReplaceRange(IEditor editor, TextRange nameRange)
			{
				// Returns an empty range for the visual replace range and TextRange.InvalidRange
				// for the replace range below.
				return new TextRange();
			}

			public bool Shrink()
			{
				return false;
			}

			public RichText DisplayName
			{
				get
				{
					return this.myDisplayName;
				}
			}

			public void CancelShrink()
			{
			}

			public string TypeInName
			{
				get
				{
					return this.myTemplate.Abbreviation;
				}
			}

			public Image Image
			{
				get
				{
					return ResourceLoader.GetImage("templates.gif");
				}
			}

			public RichText DisplayTypeName
			{
				get
				{
					return this.myTypeName;
				}
			}

			public TextRange GetReplaceRange(CodeCompletionContext codeCompletionContext, CompletionType completionType)
			{
				return TextRange.InvalidRange;
			}

			public object GetData(string dataID)
			{
				return null;
			}
		}

		private class TemplateCompletionHandler
		{
			private IEditor myEditor;

			public TemplateCompletionHandler(IEditor editor)
			{
				this.myEditor = editor;
			}

			/// <summary>
			/// Ignores the completed item, suffix and completion type and passes only the stored
			/// editor to the live templates controller.
			/// </summary>
			public void ItemCompleted(object sender, ILookupItem lookupItem, string suffix, CompletionType completionType)
			{
				ILiveTemplatesController controller = LiveTemplatesController.Instance;
				controller.ExecuteTemplate(myEditor);
			}
		}
	}
}
