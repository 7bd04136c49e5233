/*
 * Option pages for VB code style. VBCodeStylePage has no control of its own; it serves the VB
 * settings it looks up from the general "CodeStylePage". The four preview pages share a base that
 * loads their option tree from an embedded XML resource and binds it to the VB format settings.
 * The base also renders a sample by parsing its text, formatting it with the chosen settings,
 * writing it into the preview document and painting keywords blue. Pages find one another through
 * the options UI by id, so the ids in the attributes must match those passed to GetPage.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.OptionPages.CodeStyle;
using JetBrains.MelbeTra.OptionPages.CodeStyle.Impl;
using JetBrains.MelbeTra.OptionsUI;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.CodeStyle;
using System.Reflection;
using JetBrains.MelbeTra.Util;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.VB.CodeStyleUI
{
	/// <summary>
	/// Not selectable, and its Control is null: other pages reach it by this id only to read the
	/// settings.
	/// </summary>
	[OptionsPage("VBCodeStylePage", "Visual Basic", null, Selectable = false)]
	public class VBCodeStylePage : IOptionsPage
	{
		private readonly IOptionsUI myOptionsUI;

		public VBCodeStyleSettings CodeStyleSettings
		{
			get
			{
				var page = (CodeStylePage)myOptionsUI.GetPage("CodeStylePage");
				// The VB settings are fetched from the general page's settings collection by their
				// type on every get.
				return (VBCodeStyleSettings)page.CodeStyleSettings.Get(typeof (VBCodeStyleSettings));
			}
		}

		public VBCodeStylePage(IOptionsUI optionsUI)
		{
			myOptionsUI = optionsUI;
		}

		/// <summary>
		/// Accepts every time without doing anything, and ValidatePage below does the same.
		/// </summary>
		public bool OnOk()
		{
			return true;
		}

		public bool ValidatePage()
		{
			return true;
		}

		public void OnActivated(bool activated) {}

		public void InitializeUI() { }

		public Control Control
		{
			get
			{
				return null;
			}
		}
	}

	internal abstract class VBCodeStylePageWithPreview : CodeStylePageWithPreview
	{
		/// <summary>
		/// xmlAttribute is the section name each derived page passes, such as "BlankLines".
		/// </summary>
		public VBCodeStylePageWithPreview(IOptionsUI optionsUI, string xmlAttribute)
			: base(optionsUI, xmlAttribute)
		{
		}

		protected override XmlDocument PageDataDocument
		{
			get
			{
				// Each get loads a new XmlDocument from the assembly resource with this exact
				// name.
				var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
					"JetBrains.MelbeTra.src.CodeStyleUI.VBFormatSettingsTree.xml");
				var document = new XmlDocument();
				document.Load(stream);
				return document;
			}
		}

		protected override object SettingsStructure
		{
			get
			{
				var page = (VBCodeStylePage)myOptionsUI.GetPage("VBCodeStylePage");
				// The options tree is bound to the FormatSettings object of the VB settings,
				// reached through VBCodeStylePage.
				return page.CodeStyleSettings.FormatSettings;
			}
		}

		protected override CodeStylePreview CreateCodeStylePreview()
		{
			var page = (CodeStylePage)myOptionsUI.GetPage("CodeStylePage");
			return new VBCodeStylePreview(page.AnySolution);
		}

		private class VBCodeStylePreview : CodeStylePreview
		{
			private readonly ISolution mySolution;

			public VBCodeStylePreview(ISolution solution)
			{
				mySolution = solution;
			}

			/// <summary>
			/// The parse type picks the parser entry point: MEMBER parses a whole file, EXPRESSION
			/// an expression and STMT a block.
			/// </summary>
			protected override void PrepareText(IDocument document,
				string text, CodeStylePreviewData.PreviewParseType type, object settings)
			{
				// Parse file
				ITreeNode file = null;
				var langServ = LanguageServiceManager.Instance.GetLanguageService(LanguageType.VBASIC);
				var parser = (IVBParser) langServ.CreateParser(langServ.CreateCachingLexer(text.ToCharArray()), null);
				switch (type)
				{
					case CodeStylePreviewData.PreviewParseType.MEMBER:
						file = parser.ParseFile();
						break;
					case CodeStylePreviewData.PreviewParseType.EXPRESSION:
						file = parser.ParseExpression();
						break;
					case CodeStylePreviewData.PreviewParseType.STMT:
						file = parser.ParseBlock();
						break;
				}
				
				// Formatting and the preview text both use the dummy holder that wraps the parsed
				// tree.
				file = PsiManager.GetInstance(mySolution).ElementFactory.CreateDummyHolder(file);

				// Format file
				if (settings != null)
				{
					var vbFormatProfile =
						new VBFormatProfile((VBFormatSettings) settings,
						                    VBFormatProfile.ProfileOptions.FORMAT | VBFormatProfile.ProfileOptions.DECORATE_MODIFIERS);
					VBCodeFormatter.GetInstance(mySolution).Format(file, vbFormatProfile);
				}

				// Attach file to document, but do not commit
				document.ReplaceText(new TextRange(0, document.GetTextLength()), file.GetText());

				// Highlight keywords
				IMarkupModel markupModel = DocumentMarkupManager.Instance.GetMarkupModel(document);
				// Blue foreground with an undefined background color.
				var keywordAttributes = new HighlighterAttributes(Color.Blue, HighlighterAttributes.UNDEFINED_COLOR);
				// Walks every token from offset 0 to the end, in order.
				for (ITokenNode token = file.FindTokenAt(0);
				     token != null; token = token.GetNextToken())
				{
					var tokenType = token.GetTokenType();
					if (VBTokenType.KEYWORDS[tokenType] || VBTokenType.COMPOUND_END_TOKEN[tokenType])
					{
						// Each keyword and compound End token gets an exact-range highlighter on
						// layer 2000, with no tooltip and no error stripe mark.
						markupModel.AddHighlighter(null,
							token.GetTreeTextRange(), AreaType.EXACT_RANGE, 2000,
							keywordAttributes, ErrorStripeAttributes.Empty, null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Each page differs from the others only in its id, title, icon and the section name it passes
	/// to the base.
	/// </summary>
	[OptionsPage("VBBlankLinesPage", "Blank Lines", "optionPages.blankLines.gif")]
	internal class BlankLinesPage : VBCodeStylePageWithPreview
	{
		public BlankLinesPage(IOptionsUI optionsUI)
			: base(optionsUI, "BlankLines")
		{
		}
	}

	[OptionsPage("VBLineBreaksPage", "Line Breaks and Wrapping", "optionPages.lineBreaks.gif")]
	internal class LineBreaksPage : VBCodeStylePageWithPreview
	{
		public LineBreaksPage(IOptionsUI optionsUI)
			: base(optionsUI, "LineBreaks") {}
	}

	[OptionsPage("VBSpacesPage", "Spaces", "optionPages.spaces.gif")]
	internal class SpacesPage : VBCodeStylePageWithPreview
	{
		public SpacesPage(IOptionsUI optionsUI)
			: base(optionsUI, "Spaces") {}
	}

	[OptionsPage("VBOtherPage", "Other", "optionPages.others.gif")]
	internal class OthersPage : VBCodeStylePageWithPreview
	{
		public OthersPage(IOptionsUI optionsUI)
			: base(optionsUI, "Others") {}
	}
}
