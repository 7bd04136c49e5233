using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.CodeStyle;
using MelbeTra.OptionsUI;

namespace JetBrains.MelbeTra.VB.CodeStyleUI
{
  /// <summary>
  /// Names a page of the options dialog: its id, its caption and its image. The dialog lists
  /// its pages in the shell's configuration (OptionPages), where these pages stand under a
  /// "Visual Basic" node.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class OptionsPageAttribute : Attribute
  {
    private readonly string myId;
    private readonly string myName;
    private readonly string myImage;
    private bool mySelectable = true;

    public OptionsPageAttribute(string id, string name, string image)
    {
      myId = id;
      myName = name;
      myImage = image;
    }

    public string Id { get { return myId; } }
    public string Name { get { return myName; } }
    public string Image { get { return myImage; } }

    public bool Selectable
    {
      get { return mySelectable; }
      set { mySelectable = value; }
    }
  }

  /// <summary>
  /// The VB code style the pages edit: the settings the formatter takes by default.
  /// </summary>
  public static class VBCodeStylePage
  {
    private static readonly VBCodeStyleSettings ourSettings = new VBCodeStyleSettings();

    public static VBCodeStyleSettings CodeStyleSettings
    {
      get { return ourSettings; }
    }
  }

  public class CodeStylePreviewData
  {
    public enum PreviewParseType
    {
      MEMBER,
      EXPRESSION,
      STMT
    }
  }

  /// <summary>
  /// Shows the preview text as the page's settings format it.
  /// </summary>
  public abstract class CodeStylePreview
  {
    public void Show(IDocument document, string text, object settings)
    {
      PrepareText(document, text, CodeStylePreviewData.PreviewParseType.MEMBER, settings);
    }

    protected abstract void PrepareText(IDocument document, string text, CodeStylePreviewData.PreviewParseType type, object settings);
  }

  /// <summary>
  /// A page of options from one section of the settings tree, each an editor of its field (a
  /// check box, a number or a choice), over a preview that the formatter lays out again with
  /// every change. OK writes the page's fields to the code style.
  /// </summary>
  public abstract class CodeStylePageWithPreview : UserControl, IOptionPage
  {
    private readonly string mySection;
    private readonly ArrayList myFields = new ArrayList();
    private object mySettings;
    private string myPreviewText = "";
    private IDocument myPreviewDocument;
    private IWinFormTextControl myPreviewControl;
    private CodeStylePreview myPreview;
    private TableLayoutPanel myOptions;

    protected CodeStylePageWithPreview(string section)
    {
      mySection = section;
      Size = new Size(560, 460);
    }

    protected abstract XmlDocument PageDataDocument { get; }

    /// <summary>
    /// The settings the code style holds now; the page edits a copy.
    /// </summary>
    protected abstract object SettingsStructure { get; }

    protected abstract CodeStylePreview CreateCodeStylePreview();

    public UserControl Control
    {
      get { return this; }
    }

    public void InitializeUI()
    {
      if (myOptions != null)
        return;
      mySettings = ((ICloneable) SettingsStructure).Clone();
      XmlElement section = (XmlElement) PageDataDocument.DocumentElement.SelectSingleNode(mySection);

      myOptions = new TableLayoutPanel();
      myOptions.ColumnCount = 2;
      myOptions.AutoScroll = true;
      myOptions.Dock = DockStyle.Fill;
      myOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70));
      myOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
      foreach (XmlElement option in section.SelectNodes("Option"))
      {
        FieldInfo field = mySettings.GetType().GetField(option.GetAttribute("field"));
        if (field == null)
          continue;
        myFields.Add(field);
        Label label = new Label();
        label.Text = option.GetAttribute("caption");
        label.AutoSize = true;
        label.Anchor = AnchorStyles.Left;
        myOptions.Controls.Add(label);
        myOptions.Controls.Add(CreateEditor(field));
      }
      XmlNode preview = section.SelectSingleNode("Preview");
      if (preview != null)
        myPreviewText = preview.InnerText;

      myPreviewDocument = DocumentFactory.Instance.CreateDocumentFromText("");
      myPreviewControl = TextControlManager.Instance.CreateTextControl(myPreviewDocument, TextControlScheme.SIMPLE_TEXT_CONTROL, null);
      myPreview = CreateCodeStylePreview();

      SplitContainer split = new SplitContainer();
      split.Orientation = Orientation.Horizontal;
      split.Dock = DockStyle.Fill;
      split.SplitterDistance = 200;
      split.Panel1.Controls.Add(myOptions);
      GroupBox previewBox = new GroupBox();
      previewBox.Text = "Preview";
      previewBox.Dock = DockStyle.Fill;
      myPreviewControl.ContentControl.Dock = DockStyle.Fill;
      previewBox.Controls.Add(myPreviewControl.ContentControl);
      split.Panel2.Controls.Add(previewBox);
      Controls.Add(split);
      UpdatePreview();
    }

    private Control CreateEditor(FieldInfo field)
    {
      object value = field.GetValue(mySettings);
      if (field.FieldType == typeof(bool))
      {
        CheckBox box = new CheckBox();
        box.Checked = (bool) value;
        box.CheckedChanged += delegate { SetValue(field, box.Checked); };
        return box;
      }
      if (field.FieldType == typeof(int))
      {
        NumericUpDown number = new NumericUpDown();
        number.Minimum = 0;
        number.Maximum = 20;
        number.Width = 60;
        number.Value = (int) value;
        number.ValueChanged += delegate { SetValue(field, (int) number.Value); };
        return number;
      }
      ComboBox choice = new ComboBox();
      choice.DropDownStyle = ComboBoxStyle.DropDownList;
      foreach (object item in Enum.GetValues(field.FieldType))
        choice.Items.Add(item);
      choice.SelectedItem = value;
      choice.SelectedIndexChanged += delegate { SetValue(field, choice.SelectedItem); };
      return choice;
    }

    private void SetValue(FieldInfo field, object value)
    {
      field.SetValue(mySettings, value);
      UpdatePreview();
    }

    private void UpdatePreview()
    {
      if (myPreview != null)
        myPreview.Show(myPreviewDocument, myPreviewText, mySettings);
      if (myPreviewControl != null)
        myPreviewControl.ContentControl.Invalidate();
    }

    /// <summary>
    /// The page's fields go to the code style; the other pages' fields are theirs to write.
    /// </summary>
    public void OnOk()
    {
      if (mySettings == null)
        return;
      object target = SettingsStructure;
      foreach (FieldInfo field in myFields)
        field.SetValue(target, field.GetValue(mySettings));
    }

    public void OnActivated(bool activated)
    {
    }

    /// <summary>
    /// The value the page shows for a field of the settings.
    /// </summary>
    public object GetValue(string field)
    {
      return mySettings.GetType().GetField(field).GetValue(mySettings);
    }

    public void SetValue(string field, object value)
    {
      SetValue(mySettings.GetType().GetField(field), value);
    }

    public IDocument PreviewDocument
    {
      get { return myPreviewDocument; }
    }
  }

  /// <summary>
  /// A VB page: its section of VBFormatSettingsTree.xml, the VB format settings, and a preview
  /// that parses the text, formats it and colors the keywords.
  /// </summary>
  public abstract class VBCodeStylePageWithPreview : CodeStylePageWithPreview
  {
    public VBCodeStylePageWithPreview(string xmlAttribute)
      : base(xmlAttribute)
    {
    }

    protected override XmlDocument PageDataDocument
    {
      get
      {
        var stream = typeof(VBCodeStylePageWithPreview).Assembly.GetManifestResourceStream(
          "JetBrains.MelbeTra.src.CodeStyleUI.VBFormatSettingsTree.xml");
        var document = new XmlDocument();
        document.Load(stream);
        return document;
      }
    }

    protected override object SettingsStructure
    {
      get { return VBCodeStylePage.CodeStyleSettings.FormatSettings; }
    }

    protected override CodeStylePreview CreateCodeStylePreview()
    {
      return new VBCodeStylePreview();
    }

    private class VBCodeStylePreview : CodeStylePreview
    {
      private static readonly Key KEYWORD_KEY = new Key("VB code style preview keywords");

      protected override void PrepareText(IDocument document, string text, CodeStylePreviewData.PreviewParseType type, object settings)
      {
        var langServ = LanguageServiceManager.Instance.GetLanguageService(LanguageType.VBASIC);
        var parser = (IVBParser) langServ.CreateParser(langServ.CreateLexer(text.ToCharArray()), null);
        ITreeNode file = ((JetBrains.MelbeTra.Parsing.IParser) parser).ParseFile();

        if (settings != null)
        {
          VBFormatSettings formatSettings = (VBFormatSettings) ((VBFormatSettings) settings).Clone();
          formatSettings.NEW_LINE = "\n";
          var vbFormatProfile = new VBFormatProfile(formatSettings, VBFormatProfile.ProfileOptions.FORMAT);
          VBCodeFormatter.GetInstance(null).Format(file, vbFormatProfile);
        }

        document.ReplaceText(new TextRange(0, document.GetTextLength()), file.GetText());

        // Keywords in blue, as the VB syntax highlighting draws them.
        IMarkupModel markupModel = DocumentMarkupManager.Instance.GetMarkupModel(document);
        markupModel.RemoveHighlighters(KEYWORD_KEY);
        var keywordAttributeId = new HighlighterAttributes(Color.Blue, HighlighterAttributes.UNDEFINED_COLOR);
        VBLexer lexer = new VBLexer(file.GetText().ToCharArray());
        for (lexer.Start(); lexer.TokenType > 0; lexer.Advance())
        {
          TokenNodeType tokenType = lexer.TokenType;
          if (VBTokenType.KEYWORDS[tokenType] || VBTokenType.COMPOUND_END_TOKEN[tokenType])
            markupModel.AddHighlighter(KEYWORD_KEY, new TextRange(lexer.TokenStart, lexer.TokenEnd), AreaType.EXACT_RANGE, 2000,
              keywordAttributeId, ErrorStripeAttributes.Empty, null);
        }
      }
    }
  }

  [OptionsPage("VBBlankLinesPage", "Blank Lines", "optionPages.blankLines.gif")]
  public class BlankLinesPage : VBCodeStylePageWithPreview
  {
    public BlankLinesPage()
      : base("BlankLines")
    {
    }
  }

  [OptionsPage("VBLineBreaksPage", "Line Breaks and Wrapping", "optionPages.lineBreaks.gif")]
  public class LineBreaksPage : VBCodeStylePageWithPreview
  {
    public LineBreaksPage()
      : base("LineBreaks") {}
  }

  [OptionsPage("VBSpacesPage", "Spaces", "optionPages.spaces.gif")]
  public class SpacesPage : VBCodeStylePageWithPreview
  {
    public SpacesPage()
      : base("Spaces") {}
  }
}
